#region Using Directives
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Xml.XPath;
using DordeRo.Plumbing;
using DordeRo.Interop;
#endregion

namespace DordeRo
{
    ///<summary>
    ///A class for the manipulation and storage of DordeRo license data.
    ///</summary>
    public sealed class License
    {
        #region Private Fields
        string name = null;
        string email = null;
        string organization = null;
        string code = null;
        string applicationCode = null;
        string licenseType = null;
        bool validated = false;
        LicenseType type = LicenseType.Unknown;
        LicensePermissions permissions = LicensePermissions.None;
        #endregion

        #region Public Methods
        /// <summary>
        /// Determine if this license object is equal to another object.
        /// </summary>
        /// <param name="obj">Another object.</param>
        /// <returns>A Boolean indicating equality.</returns>
        public override bool Equals(object obj)
        {
            License other = obj as License;
            if (other == null)
                return false;
            // Equality compares the five identity strings only. The cached type, validation state
            // and permissions are ignored.
            return other.name == this.name &&
                other.email == this.email &&
                other.organization == this.organization &&
                other.code == this.code &&
                other.applicationCode == this.applicationCode;
        }

        /// <summary>
        /// Get the HashCode for the object.
        /// </summary>
        /// <returns>An int representing the hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        ///<summary>
        ///Activates a license that can be used in Visual Studio design mode to see how the 
        ///control will operate at with the default size restriction.
        ///</summary>
        public static void ActivateDeveloperLicense()
        {
            // This goes through the five-argument Import, so the application code is set to
            // "NOCALL" directly instead of being found during validation.
            Import("Generic Developer License", "developer@vendor.example", "Example Vendor", "<DEVELOPER_UNLOCK_CODE>", "NOCALL");
        }

        /// <summary>
        /// Parse an XPathDocument and populate the fields in the object.
        /// </summary>
        /// <param name="doc">XPathDocument</param>
        private void Parse(XPathDocument doc)
        {
            XPathNavigator nav = doc.CreateNavigator();
            // Only the root element is looked at. If it is not named License, the fields stay null
            // and CheckParse rejects the licence.
            nav.MoveToFirstChild();
            if (nav.Name == "License")
            {
                if (nav.HasAttributes)
                {
                    this.name = nav.GetAttribute("UserName", "");
                    // Email is lowercased and the codes uppercased at parse time. Validation
                    // compares against these normalised forms, so the two must stay consistent.
                    this.email = nav.GetAttribute("Email", "").ToLower(CultureInfo.InvariantCulture);
                    this.organization = nav.GetAttribute("Organization", "");
                    this.code = nav.GetAttribute("UnlockCode", "").ToUpper(CultureInfo.InvariantCulture);
                    this.applicationCode = nav.GetAttribute("AppCode", "").ToUpper(CultureInfo.InvariantCulture);
                }
            }
            // Missing attributes come back as empty strings. An empty name, email or code is
            // rejected, while an empty organization or application code is allowed.
            CheckParse(this.name, this.email, this.organization, this.code, this.applicationCode);
        }

        /// <summary>
        /// Checks the parameters to ensure no empty or null strings are allowed.
        /// </summary>
        /// <param name="name">User's name.</param>
        /// <param name="email">Email: unique identifier.</param>
        /// <param name="organization">User's oragnization.</param>
        /// <param name="code">Unique code.</param>
        /// <param name="applicationCode">The customer defined application code.</param>
        private void CheckParse(string name, string email, string organization, string code, string applicationCode)
        {
            // Name, email and code must be non-empty, but organization and applicationCode only
            // need to be non-null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", Properties.Resources.ArgumentNull);
            }
            if (string.IsNullOrEmpty(email))
            {
                throw new ArgumentNullException("email", Properties.Resources.ArgumentNull);
            }
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentNullException("code", Properties.Resources.ArgumentNull);
            }
            if (organization == null)
            {
                throw new ArgumentNullException("organization", Properties.Resources.ArgumentNull);
            }
            if (applicationCode == null)
            {
                throw new ArgumentNullException("applicationCode", Properties.Resources.ArgumentNull);
            }
        }

        private License(string xml)
        {
            TextReader reader = new StringReader(xml);
            XPathDocument doc = new XPathDocument(reader);
            this.Parse(doc);
        }

        private License(StreamReader stream)
        {
            XPathDocument doc = new XPathDocument(stream);
            this.Parse(doc);
        }

        private License(string name, string email, string organization, string code)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", Properties.Resources.ArgumentNull);
            }
            if (string.IsNullOrEmpty(email))
            {
                throw new ArgumentNullException("email", Properties.Resources.ArgumentNull);
            }
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentNullException("code", Properties.Resources.ArgumentNull);
            }
            if (organization == null)
            {
                throw new ArgumentNullException("organization", Properties.Resources.ArgumentNull);
            }
            this.name = name;
            this.email = email.ToLower(CultureInfo.InvariantCulture);
            this.organization = organization;
            this.code = code.ToUpper(CultureInfo.InvariantCulture);
            // The four-argument form stores an empty application code. Permissions then also tries
            // the "NOCALL" variant for this licence.
            this.applicationCode = "";
        }

        /// <summary>
        /// Get the e-mail.
        /// </summary>
        internal string Email
        {
            get
            {
                return email;
            }
        }

        /// <summary>
        /// Get the name.
        /// </summary>
        internal string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Get the organization.
        /// </summary>
        internal string Organization
        {
            get
            {
                return organization;
            }
        }

        /// <summary>
        /// Get the unlock code.
        /// </summary>
        internal string Code
        {
            get
            {
                return code;
            }
        }

        /// <summary>
        /// Get the application code.
        /// </summary>
        internal string AppCode
        {
            get
            {
                return applicationCode;
            }
        }

        private License(string name, string email, string organization, string code, string applicationCode)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", Properties.Resources.ArgumentNull);
            }
            if (string.IsNullOrEmpty(email))
            {
                throw new ArgumentNullException("email", Properties.Resources.ArgumentNull);
            }
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentNullException("code", Properties.Resources.ArgumentNull);
            }
            if (organization == null)
            {
                throw new ArgumentNullException("organization", Properties.Resources.ArgumentNull);
            }
            if (applicationCode == null)
            {
                throw new ArgumentNullException("applicationCode", Properties.Resources.ArgumentNull);
            }
            this.name = name;
            this.email = email.ToLower(CultureInfo.InvariantCulture);
            this.organization = organization;
            this.code = code.ToUpper(CultureInfo.InvariantCulture);
            // An application code of "" passes the null check and behaves like the four-argument
            // form during validation.
            this.applicationCode = applicationCode.ToUpper(CultureInfo.InvariantCulture);
        }

        ///<summary>
        ///Creates a new XPathDoument from the input string, and populates a new
        ///License object with it.
        ///</summary>
        ///<param name="xml">An XML string.</param>
        public static void Import(string xml)
        {
            // Each Import adds to the shared collection, and a parse or argument failure throws
            // before anything is added.
            CynoLio.LicenseCollection.Add(new License(xml));
        }

        ///<summary>
        ///Sets the name, email, organization and unlock code in a new License object.
        ///</summary>
        ///<param name="name">Name.</param>
        ///<param name="email">Email address.</param>
        ///<param name="organization">Organization.</param>
        ///<param name="code">Unique code.</param>
        public static void Import(string name, string email, string organization, string code)
        {
            CynoLio.LicenseCollection.Add(new License(name, email, organization, code));
        }

        ///<summary>
        ///Sets the name, email, organization, unlock code and application code in a new License object.
        ///</summary>
        ///<param name="name">Name.</param>
        ///<param name="email">Email address.</param>
        ///<param name="organization">Organization.</param>
        ///<param name="code">Unique code.</param>
        ///<param name="applicationCode">Application licensing code.</param>
        public static void Import(string name, string email, string organization, string code, string applicationCode)
        {
            CynoLio.LicenseCollection.Add(new License(name, email, organization, code, applicationCode));
        }

        ///<summary>
        ///Creates a new XPathDoument from the input stream reader, and populates a new
        ///License object with it.
        ///</summary>
        ///<param name="stream">An StreamReader object pointing to XML.</param>
        public static void Import(StreamReader stream)
        {
            CynoLio.LicenseCollection.Add(new License(stream));
        }
        #endregion
        #region Properties
        ///<summary>
        ///Gets an enumerated type of LicenseType that can be created. This represents the type, not permissions
        ///of the current license.
        ///</summary>
        public LicenseType Type
        {
            get
            {
                // The result is cached once resolved. It stays Unknown until Permissions has
                // validated the licence and set licenseType, because nothing else assigns it.
                if (type == LicenseType.Unknown)
                {
                    string type2 = string.Empty;
                    // check for the new versions for validation
                    type2 = Plumbing.Utilities.ConvertToMD5String(email + "DordeRoPub<LICENSE_SALT>");
                    if (type2 == this.licenseType)
                    {
                        this.type = LicenseType.Professional;
                        return this.type;
                    }
                    type2 = Plumbing.Utilities.ConvertToMD5String(email + "DordeRoPro<LICENSE_SALT>");
                    if (type2 == this.licenseType)
                    {
                        this.type = LicenseType.Professional;
                        return this.type;
                    }
                    type2 = Plumbing.Utilities.ConvertToMD5String(email + "DordeRoTools<LICENSE_SALT>");
                    if (type2 == this.licenseType)
                    {
                        this.type = LicenseType.Tools;
                        return this.type;
                    }
                    type2 = Plumbing.Utilities.ConvertToMD5String(email + "DordeRoTrial<LICENSE_SALT>");
                    if (type2 == this.licenseType)
                    {
                        this.type = LicenseType.Developer;
                        return this.type;
                    }
                    type2 = Plumbing.Utilities.ConvertToMD5String(email + "DordeRoFree<LICENSE_SALT>");
                    if (type2 == this.licenseType)
                    {
                        this.type = LicenseType.Free;
                        return this.type;
                    }
                }
                return this.type;
            }
        }
        #endregion

        internal static string MeasureStrings(string a)
        {
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // The mask clears the sign bit, so the value is non-negative. Both the value and its
            // derived quiz are passed to both native calls so the native side can pair them.
            int randomInt = (BitConverter.ToInt32(randomBytes, 0) & int.MaxValue) % int.MaxValue;
            int quiz = Utilities.QuizEgo(randomInt);
            int b = 0;
            NativeError err = NativeMethods.Lorem(a, randomInt, quiz, ref b);
            if (err != NativeError.Success)
                throw new InvalidOperationException(Properties.Resources.FrameworkError);
            string retVal = string.Empty;
            IntPtr ptr = IntPtr.Zero;
            err = NativeMethods.Ipsum(b, randomInt, quiz, ref ptr);
            // The returned pointer is converted before err is checked, so it is read even when the
            // call failed.
            retVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
            if (err != NativeError.Success)
                throw new InvalidOperationException(Properties.Resources.FrameworkError);
            return retVal;
        }

        internal static string AppendStrings(string applicationName, string appCode, string email)
        {
            // new unlock codes 2.1
            StringBuilder builder = new StringBuilder();
            if(!string.IsNullOrEmpty(appCode))
                builder.Append(appCode);
            builder.Append(applicationName);
            builder.Append(email);
            return builder.ToString().ToLower(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The list order decides which product is tried first. The first product whose code
        /// matches is the one recorded.
        /// </summary>
        internal static List<string> Products()
        {
            // all possible DordeRo products for validation routine
            List<string> l = new List<string>();
            l.Add("DordeRoTools");
            l.Add("DordeRoPro");
            l.Add("DordeRoPub");
            l.Add("DordeRoFree");
            l.Add("DordeRoTrial");
            return l;
        }

        #region Private Methods

        ///<summary>
        ///Determines an enumerated LicensePermissions for the current license. This will determine what
        ///kind of action the control can perform.
        ///</summary>
        public LicensePermissions Permissions
        {
            get
            {
                // Validation runs only until it succeeds. A failed licence is re-validated on
                // every read, and each attempt costs several native calls.
                if(!validated && code.Length > 0)
                {
                    List<string> products = Products();
                    string foundProduct = string.Empty;
                    foreach (string p in products)
                    {
                        string candidate = AppendStrings(p, applicationCode, email);
                        string result = MeasureStrings(candidate);
                        validated = (result == code);
                        if (validated)
                        {
                            foundProduct = p;
                            break;
                        }
                        else
                        {
                            // Licences with no application code also accept a code made with
                            // "NOCALL". On a match applicationCode is rewritten, and the licence
                            // keeps that value from then on.
                            if (string.IsNullOrEmpty(applicationCode))
                            {
                                candidate = AppendStrings(p, "NOCALL", email);
                                result = MeasureStrings(candidate);
                                validated = (result == code);
                                if (validated)
                                {
                                    foundProduct = p;
                                    // we set this for validation of app name
                                    applicationCode = "NOCALL";
                                    break;
                                }
                            }
                        }
                    }
                    if (validated)
                    {
                        // This stores the same hash form that Type compares against, so Type
                        // resolves to the matched product.
                        licenseType = Utilities.ConvertToMD5String(email + foundProduct + "<LICENSE_SALT>");
                    }

                    // next we set permissions if applicationCode is empty or "NOCALL"
                    permissions = LicensePermissions.None;
                    // A licence tied to a specific application code gets no permissions from here,
                    // even when it validates.
                    if (string.IsNullOrEmpty(applicationCode) || applicationCode == "NOCALL")
                    {
                        if (validated)
                        {
                            // Reading Type here fills the cached type from the licenseType just
                            // stored. Professional and Developer receive all three permissions,
                            // Tools receives two, and Free receives one.
                            switch (Type)
                            {
                                case LicenseType.Professional:
                                case LicenseType.Developer:
                                    permissions |= LicensePermissions.PdfToWord;
                                    permissions |= LicensePermissions.PdfTools;
                                    permissions |= LicensePermissions.PdfFree;
                                    break;
                                case LicenseType.Tools:
                                    permissions |= LicensePermissions.PdfTools;
                                    permissions |= LicensePermissions.PdfFree;
                                    break;
                                case LicenseType.Free:
                                    permissions |= LicensePermissions.PdfFree;
                                    break;
                            }
                        }
                    }
                }
                return permissions;
            }
        }
        #endregion
    }
}
