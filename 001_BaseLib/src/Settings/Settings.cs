/*
 * Manages application settings stored in an app.config-style XML file under a per-user folder or
 * the executable's folder. SetAndLoadCurrSettings stores the instance as the static CurrSettings,
 * then Init creates an in-memory document holding only the configuration and appSettings skeleton
 * and resolves the folder and file path. If asked, LoadSettings then reads the file into a
 * separate document and hands each key/value pair to the virtual OnNewSettingIsRead. Property
 * setters write values back into the in-memory document through SetAppConfigValue, and
 * SaveSettingsToAppConfig writes that document to disk. Nested ComplexAppSetting types store
 * structured settings as child elements, such as the per-type database connection options.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using SpirolaDataProviderBase.DB;
using Base_Lib.ExceptionHandling;
using Base_Lib.DB;

namespace Base_Lib.Settings
{
    public class Settings
    {
        /// <summary>
        /// String keys of the add elements under appSettings that this base class reads in
        /// OnNewSettingIsRead and writes through SetAppConfigValue.
        /// </summary>
        public class KEYS
        {
            public const string SETTINGS_REVISION_DATE_KEY = "SETTINGS_REVISION_DATE";
            public const string CURR_RACE_FORMAT_KEY = "CURR_RACE_FORMAT";
        }
        public enum RaceFormats
        {
            /// <summary>
            /// The Description attributes carry display text. The members' names, not these texts,
            /// are what CurrRaceFormat stores in the file.
            /// </summary>
            [Description("US Format")]
            US,
            [Description("European Format")]
            European,
        };

        /// <summary>
        /// Base for a setting stored as a subtree of elements rather than a single key/value pair.
        /// The public load and save methods wrap abstract hooks that subclasses implement to read
        /// and write the subtree's contents.
        /// </summary>
        public abstract class ComplexAppSetting
        {
            /// <summary>
            /// Name of the setting's element, or its add key when placed directly under
            /// appSettings. It is fixed by the constructor.
            /// </summary>
            protected string _nodeNameInXml = string.Empty;
            public string NodeNameInXml { get { return _nodeNameInXml; } }

            public ComplexAppSetting(string nodeNameInXml)
            {
                _nodeNameInXml = nodeNameInXml;
            }

            public void LoadSettingFromXml(XmlNode settingNode)
            {
                LoadSettingFromXml_Abstr(settingNode);
            }
            protected abstract void LoadSettingFromXml_Abstr(XmlNode settingNode);

            /// <summary>
            /// Writes this setting under the given parent and replaces any existing node of the
            /// same name, so repeated saves do not pile up duplicates. Only the first matching node
            /// is removed. The parent must belong to a document, because OwnerDocument is used to
            /// create the new nodes.
            /// </summary>
            public void AddSettingToXml(XmlNode parentNodeOfSettingNode)
            {
                XmlDocument appConfigXmlDoc = parentNodeOfSettingNode.OwnerDocument;
                XmlNode appSettingsNode = Settings.GetAppSettings_XmlNode(appConfigXmlDoc);
                XmlNode settingsNode;
                // Directly under appSettings the setting is stored as an add element with a key
                // attribute, so it is located with the key-based XPath. Anywhere else it is an
                // element named after the setting.
                if (parentNodeOfSettingNode == appSettingsNode)
                    settingsNode = Settings.GetXmlNodeInAppConfig(appConfigXmlDoc, _nodeNameInXml);
                else
                    settingsNode = parentNodeOfSettingNode.SelectSingleNode(_nodeNameInXml);
                if (settingsNode != null)
                    parentNodeOfSettingNode.RemoveChild(settingsNode);
                if (parentNodeOfSettingNode == appSettingsNode)
                {
                    // An add element with key="ConnectionOptions" (for example) keeps the
                    // appSettings section in the usual add/key form that LoadSettings iterates.
                    // LoadSettings passes this node to OnNewSettingIsRead.
                    settingsNode = appConfigXmlDoc.CreateElement("add");
                    XmlAttribute XmlAttr = appConfigXmlDoc.CreateAttribute("key");
                    XmlAttr.Value = _nodeNameInXml;
                    settingsNode.Attributes.Append(XmlAttr);
                }
                else
                    settingsNode = parentNodeOfSettingNode.OwnerDocument.CreateElement(_nodeNameInXml);
                parentNodeOfSettingNode.AppendChild(settingsNode);

                // The node is already attached when the subclass fills it in, so the subclass can
                // create nodes through its OwnerDocument.
                ConfigureElementAfterAddedToXml(settingsNode);
            }
            protected abstract void ConfigureElementAfterAddedToXml(XmlNode settingsNode);

            public static void AddChildNodeToXmlNode(XmlNode currNode, string addedNodeName, string attributeName, object attributeValue)
            {
                AddChildNodeToXmlNode(currNode, addedNodeName, new string[] { attributeName }, new object[] { attributeValue });
            }
            /// <summary>
            /// Appends one child element whose attributes are paired by index. Name i gets value i,
            /// so the values list must be at least as long as the names list. A null value becomes
            /// an empty string, and other values are converted with ToString and trimmed.
            /// </summary>
            public static void AddChildNodeToXmlNode(XmlNode currNode, string addedNodeName, IList<string> attributeNames, IList<object> attributeValues)
            {
                XmlDocument appConfigXmlDoc = currNode.OwnerDocument;
                XmlNode ownedXmlNode = appConfigXmlDoc.CreateElement(addedNodeName);
                currNode.AppendChild(ownedXmlNode);
                for (int i = 0; i < attributeNames.Count; i++)
                {
                    string attributeName = attributeNames[i];
                    object value = attributeValues[i];
                    string strAttributeValue = (value == null ? string.Empty : value.ToString().Trim());
                    XmlAttribute XmlAttr = appConfigXmlDoc.CreateAttribute(attributeName);
                    XmlAttr.Value = strAttributeValue;
                    ownedXmlNode.Attributes.Append(XmlAttr);
                }
            }

            /// <summary>
            /// Returns the trimmed attribute value. Both a missing attribute and a blank or
            /// whitespace-only value give null, so callers need only a null check.
            /// </summary>
            public static string ReadXmlAttributeValue(XmlNode xmlNode, string attributeName)
            {
                if ((xmlNode.Attributes[attributeName] != null) && (xmlNode.Attributes[attributeName].Value != null))
                {
                    string attributeValue = xmlNode.Attributes[attributeName].Value.Trim();
                    return (attributeValue != string.Empty ? attributeValue : null);
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Keeps one DBConnectionOptions object per supported connection type plus a marker for
        /// which type is current. It saves them all under one ConnectionOptions element, with a
        /// child element per type and a grandchild per option.
        /// </summary>
        public class DBConnOptionsSettings : ComplexAppSetting
        {
            /// <summary>
            /// Indexed by the integer value of Connection_Type. Lookups rely on the entry at
            /// position n being the options for the enum member whose value is n.
            /// </summary>
            protected List<DBConnectionOptions> _listOfCachedDBConnOptions;
            /// <summary>
            /// -1 is the "no current connection type" marker. Getters return null while it is set.
            /// </summary>
            protected DBConnectionOptions.Connection_Type _currDBConnType = (DBConnectionOptions.Connection_Type)(-1);

            public DBConnOptionsSettings() : base("ConnectionOptions")
            {
                // Builds defaults in enum order so that list positions line up with enum values.
                // Types other than MSAccess, SqlServer and ODBC get no entry.
                DBConnectionOptions.Connection_Type[] dbConnTypes = (DBConnectionOptions.Connection_Type[])Enum.GetValues(typeof(DBConnectionOptions.Connection_Type));
                _listOfCachedDBConnOptions = new List<DBConnectionOptions>(dbConnTypes.Length);
                foreach (DBConnectionOptions.Connection_Type connType in dbConnTypes)
                {
                    DBConnectionOptions dbConnOptions;
                    if (connType == DBConnectionOptions.Connection_Type.MSAccess)
                        dbConnOptions = DBConnectionOptions.CreateMSAccessDBConnOptions(string.Empty);
                    else if (connType == DBConnectionOptions.Connection_Type.SqlServer)
                        dbConnOptions = DBConnectionOptions.CreateSQLServerDBConnOptions(string.Empty, string.Empty, string.Empty, string.Empty, true, false);
                    else if (connType == DBConnectionOptions.Connection_Type.ODBC)
                        dbConnOptions = DBConnectionOptions.CreateOdbcDBConnOptions(string.Empty, string.Empty, string.Empty, DBConnectionOptions.ODBC_DatasourceType.Excel);
                    else
                        continue;
                    _listOfCachedDBConnOptions.Add(dbConnOptions);
                }
            }

            public void SetConnectionType(DBConnectionOptions.Connection_Type connection_Type)
            {
                _currDBConnType = connection_Type;
            }
            public DBConnectionOptions GetCachedDBConnOptions(DBConnectionOptions.Connection_Type connectionType)
            {
                // A -1 marker returns null. Any other type indexes the list directly, so a type
                // with no cached entry has no slot.
                return (connectionType == (DBConnectionOptions.Connection_Type)(-1) ? null : _listOfCachedDBConnOptions[(int)connectionType]);
            }
            public DBConnectionOptions CurrDBConnectionOptions
            {
                get
                {
                    return (_currDBConnType == ((DBConnectionOptions.Connection_Type)(-1)) ? null : _listOfCachedDBConnOptions[(int)_currDBConnType]);
                }
                // Assigning options both makes their type current and replaces the cached entry
                // for that type. Assigning null clears only the current type and keeps the cached
                // entries.
                set
                {
                    if (value == null)
                        _currDBConnType = ((DBConnectionOptions.Connection_Type)(-1));
                    else
                    {
                        // Set before the index is used below, so the slot replaced is the one for
                        // the incoming options' own type.
                        _currDBConnType = value.ConnectionType;
                        _listOfCachedDBConnOptions[(int)_currDBConnType] = value;
                    }
                }
            }

            /// <summary>
            /// Reads the subtree written by ConfigureElementAfterAddedToXml. The currConnType
            /// attribute selects the current type. Each child element named after a connection type
            /// holds elements whose value attribute updates the cached options for that type in
            /// place. Unknown or missing values leave the defaults unchanged.
            /// </summary>
            protected override void LoadSettingFromXml_Abstr(XmlNode settingNode)
            {
                XmlAttribute objAttr;
                object enumValue = null;

                objAttr = settingNode.Attributes["currConnType"];
                if ((objAttr != null) && (objAttr.Value != null))
                {
                    // A name that does not match a Connection_Type leaves the current type as it
                    // was.
                    enumValue = HelperFunctions.GetEnumValueByName(objAttr.Value, typeof(DBConnectionOptions.Connection_Type));
                    if (enumValue != null)
                        SetConnectionType((DBConnectionOptions.Connection_Type)enumValue);
                }

                foreach (XmlNode dbTypeNode in settingNode.ChildNodes)
                {
                    enumValue = HelperFunctions.GetEnumValueByName(dbTypeNode.Name, typeof(DBConnectionOptions.Connection_Type));
                    if (enumValue == null)
                        continue; // Ignore node with a wrong DB type name.
                    DBConnectionOptions.Connection_Type dbConnType = (DBConnectionOptions.Connection_Type)enumValue;
                    if (dbConnType == (DBConnectionOptions.Connection_Type)(-1))
                        continue;
                    DBConnectionOptions dbConnOptions = _listOfCachedDBConnOptions[(int)dbConnType];

                    // Option names are matched case-insensitively. An option element without a
                    // value attribute is skipped.
                    foreach (XmlNode childNode in dbTypeNode.ChildNodes)
                    {
                        string settingName = childNode.Name;
                        objAttr = childNode.Attributes["value"];
                        if ((objAttr == null) || (objAttr.Value == null))
                            continue;
                        string settingValue = objAttr.Value;
                        if (string.Compare(settingName, "UserName", true) == 0)
                            dbConnOptions.UserName = settingValue;
                        else if (string.Compare(settingName, "DataSource", true) == 0)
                            dbConnOptions.DataSource = settingValue;
                        else if (string.Compare(settingName, "DatabaseName", true) == 0)
                        {
                            // DatabaseName and the other SQL Server options below are ignored when
                            // they appear under a non-SqlServer type node.
                            if (dbConnType == DBConnectionOptions.Connection_Type.SqlServer)
                                dbConnOptions.DatabaseName = settingValue;
                        }
                        else if (string.Compare(settingName, "SQLServerAuthentication", true) == 0)
                        {
                            if (dbConnType == DBConnectionOptions.Connection_Type.SqlServer)
                                dbConnOptions.UseSQLServerAuthentication = (settingValue == "1");
                        }
                        else if (string.Compare(settingName, "EncryptConnection", true) == 0)
                        {
                            if (dbConnType == DBConnectionOptions.Connection_Type.SqlServer)
                                dbConnOptions.EncryptSQLServerConnection = (settingValue == "1");
                        }
                        else if (string.Compare(settingName, "NetworkProtocol", true) == 0)
                        {
                            if (dbConnType == DBConnectionOptions.Connection_Type.SqlServer)
                            {
                                enumValue = HelperFunctions.GetEnumValueByName(settingValue, typeof(DBConnectionOptions.NetworkProtocol));
                                if (enumValue != null)
                                    dbConnOptions.SqlConnNetworkProtocol = (DBConnectionOptions.NetworkProtocol)enumValue;
                            }
                        }
                        else if (string.Compare(settingName, "DatasourceType", true) == 0)
                        {
                            // Unlike the SQL Server options, DatasourceType is applied under
                            // whichever type node it appears.
                            enumValue = HelperFunctions.GetEnumValueByName(settingValue, typeof(DBConnectionOptions.ODBC_DatasourceType));
                            if (enumValue != null)
                                dbConnOptions.OdbcDatasourceType = (DBConnectionOptions.ODBC_DatasourceType)enumValue;
                        }
                    }
                }
            }
            /// <summary>
            /// Fills the freshly created ConnectionOptions node. It records the current type as an
            /// attribute, then writes every cached options object as an element named after its
            /// ConnectionType with one child element per option holding a value attribute. For
            /// example, an SqlServer entry produces UserName, DataSource, DatabaseName,
            /// SQLServerAuthentication, EncryptConnection and NetworkProtocol children.
            /// </summary>
            protected override void ConfigureElementAfterAddedToXml(XmlNode settingsNode)
            {
                DBConnectionOptions.Connection_Type[] dbConnTypes = (DBConnectionOptions.Connection_Type[])Enum.GetValues(typeof(DBConnectionOptions.Connection_Type));
                XmlDocument appConfigXmlDoc = settingsNode.OwnerDocument;

                XmlAttribute XmlAttr = appConfigXmlDoc.CreateAttribute("currConnType");
                // The -1 marker is written through the enum's ToString, which gives the numeric
                // text because -1 has no named member.
                XmlAttr.Value = _currDBConnType.ToString();
                settingsNode.Attributes.Append(XmlAttr);
                foreach (DBConnectionOptions dbConnOptions in _listOfCachedDBConnOptions)
                {
                    XmlNode dbConnTypeNode = appConfigXmlDoc.CreateElement(dbConnOptions.ConnectionType.ToString());
                    settingsNode.AppendChild(dbConnTypeNode);
                    List<string> attributeNames = new List<string>(10);
                    List<string> attributeValues = new List<string>(10);
                    attributeNames.Add("UserName");
                    attributeValues.Add(dbConnOptions.UserName);
                    attributeNames.Add("DataSource");
                    attributeValues.Add(dbConnOptions.DataSource);
                    if (dbConnOptions.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
                    {
                        attributeNames.Add("DatabaseName");
                        attributeValues.Add(dbConnOptions.DatabaseName);

                        attributeNames.Add("SQLServerAuthentication");
                        // Booleans are stored as "1"/"0" so that LoadSettingFromXml_Abstr's
                        // comparison with "1" restores them.
                        attributeValues.Add(dbConnOptions.UseSQLServerAuthentication ? "1" : "0");

                        attributeNames.Add("EncryptConnection");
                        attributeValues.Add(dbConnOptions.EncryptSQLServerConnection ? "1" : "0");

                        attributeNames.Add("NetworkProtocol");
                        attributeValues.Add(dbConnOptions.SqlConnNetworkProtocol.ToString());
                    }
                    else if (dbConnOptions.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
                    {
                        attributeNames.Add("DatasourceType");
                        attributeValues.Add(dbConnOptions.OdbcDatasourceType.ToString());
                    }

                    for (int i = 0; i < attributeNames.Count; i++)
                    {
                        string attrName = attributeNames[i];
                        string attrValue = attributeValues[i];
                        // A null option such as an unset UserName is written as an empty value so
                        // the attribute is always present.
                        if (attrValue == null)
                            attrValue = string.Empty;
                        XmlElement dbConnSettingNode = appConfigXmlDoc.CreateElement(attrName);
                        XmlAttr = appConfigXmlDoc.CreateAttribute("value");
                        XmlAttr.Value = attrValue;
                        dbConnSettingNode.Attributes.Append(XmlAttr);
                        dbConnTypeNode.AppendChild(dbConnSettingNode);
                    }
                }
            }
        }

        public const int MIN_VALID_YEAR = 1900;
        public const int MAX_VALID_YEAR = 2150;

        public const int DEFAULT_FONT_SIZE = 11;
        public const int MIN_FONT_SIZE = 8;
        public const int MAX_FONT_SIZE = 28;

        public const int MIN_NUM_OF_RECORDS_PER_GRID_VIEW_PAGE = 3;
        public const int NUM_OF_RECORDS_PER_GRID_VIEW_PAGE = 100;

        public const string NOT_AVAILABLE_TEXT = "N/A";

        /// <summary>
        /// Static, but filled in by each Settings constructor from the entry assembly's location.
        /// It stays null until the first instance is created.
        /// </summary>
        private static string _EXECUTING_ASSEMBLY_DIRECTORY_PATH = null;
        public static string EXECUTING_ASSEMBLY_DIRECTORY_PATH
        {
            get
            {
                return _EXECUTING_ASSEMBLY_DIRECTORY_PATH;
            }
        }

        protected static DateTime _DEFAULT_MIN_DATE_TIME_PICKER_DATE = new DateTime(1974, 1, 1);
        public static DateTime DEFAULT_MIN_DATE_TIME_PICKER_DATE
        {
            get
            {
                return _DEFAULT_MIN_DATE_TIME_PICKER_DATE;
            }
        }

        /// <summary>
        /// The MSAccess handler is the default. The setter below ignores null, so assigning null
        /// keeps whatever handler is current.
        /// </summary>
        protected DBMSQueryHandler _adminDBQueryHandler = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSAccess);

        /// <summary>
        /// Culture-derived date settings are static and computed once per process by
        /// InitCultureInfo. Until then they hold the US defaults below.
        /// </summary>
        private static bool _cultureSettingsAreInitialized = false;
        private static char _dateSeparator = '/';
        private static string _shortDateFormat = "MM/DD/YYYY";
        protected static US_European_DateFormat _displayedDateFormat = US_European_DateFormat.US_MM_DD_YYYY;

        public DBMSQueryHandler AdminDBQueryHandler
        {
            set
            {
                if (value != null)
                    _adminDBQueryHandler = value;
            }
            get
            {
                return _adminDBQueryHandler;
            }
        }

        private bool _useWhiteBackgroundForCharts = false;
        protected RaceFormats _currRaceFormat = RaceFormats.US;

        /// <summary>
        /// These defaults apply until a setter changes them. This class does not read them from the
        /// config file.
        /// </summary>
        protected HeightFormat _displayedHeightFormat = HeightFormat.Centimeters; // Default value for Height.
        protected WeightFormat _displayedWeightFormat = WeightFormat.Kilograms; // Default value for Weight.

        /// <summary>
        /// Captured when the Settings type is initialized, so it is whichever thread first touches
        /// the class.
        /// </summary>
        protected static Thread _APPLICATION_MAIN_THREAD = Thread.CurrentThread;
        public static Thread APPLICATION_MAIN_THREAD
        {
            get
            {
                return _APPLICATION_MAIN_THREAD;
            }
        }

        /// <summary>
        /// Assembly.GetEntryAssembly can be null when the process was not started from a managed
        /// executable. In that case the Location access throws.
        /// </summary>
        public Settings()
        {
            _EXECUTING_ASSEMBLY_DIRECTORY_PATH =
                System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        /// <summary>
        /// Creates the empty in-memory document that later setters write into and that
        /// SaveSettingsToAppConfig saves. It then resolves the settings folder and file path. It
        /// must run before LoadSettings or any SetAppConfigValue call, since both rely on the
        /// document and the path.
        /// </summary>
        public virtual void Init()
        {
            _appConfigXMLDoc = CreateAppConfigXMLDoc(false, null);
            ConfigureUserSettingsFolder();
        }

        /// <summary>
        /// Revision date found in the loaded file. It stays null when the key is absent or its
        /// value does not parse as a date.
        /// </summary>
        protected DateTime? _loadedSettingsRevisionDate = null;
        protected DateTime? LoadedSettingsRevisionDate
        {
            get
            {
                return _loadedSettingsRevisionDate;
            }
        }
        /// <summary>
        /// The base returns null, so the base class writes no revision date on save. Subclasses
        /// override this to stamp the file.
        /// </summary>
        protected virtual DateTime? MostRecentSettingsRevisionDate
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Order matters: CurrSettings is set first because the error message built on a failed
        /// save reads CurrSettings, and Init must precede LoadSettings so the file path and target
        /// document exist.
        /// </summary>
        public static void SetAndLoadCurrSettings(Settings settings, bool loadSettingsFromConfigFile)
        {
            _currSettings = settings;
            _currSettings.Init();
            if (loadSettingsFromConfigFile)
                _currSettings.LoadSettings();
        }
        protected static Settings _currSettings = null;
        public static Settings CurrSettings
        {
            get
            {
                return _currSettings;
            }
        }

        /// <summary>
        /// Reads the file at AppConfigFilePath into a separate document. A missing or unreadable
        /// file yields an empty skeleton, so the loop simply finds nothing. Each add element with a
        /// non-blank key is passed to OnNewSettingIsRead, and that handler, usually through
        /// property setters, copies values into the in-memory document.
        /// </summary>
        public void LoadSettings()
        {
            InitCultureInfo();
            BeforeSettingsReadingStarts();
            XmlDocument appConfigXmlDoc = LoadAppConfigFileToXML(_appConfigFilePath);
            XmlNode appSettingsNode = GetAppSettings_XmlNode(appConfigXmlDoc);
            foreach (XmlNode appSettingNode in appSettingsNode)
            {
                string value = null;
                // Comment and text nodes under appSettings have no attributes and are skipped
                // here, as are elements without a key.
                XmlAttribute XmlAttr = (appSettingNode.Attributes == null ? null : appSettingNode.Attributes["key"]);
                if ((XmlAttr == null) || (XmlAttr.Value == null))
                    continue;
                string key = XmlAttr.Value.Trim();
                if (key == string.Empty)
                    continue;
                // The value is trimmed. A missing value attribute passes null, which the handlers
                // must accept.
                XmlAttr = appSettingNode.Attributes["value"];
                if ((XmlAttr != null) && (XmlAttr.Value != null))
                    value = XmlAttr.Value.Trim();
                OnNewSettingIsRead(key, value, appSettingNode);
            }
            // The loaded document is not kept after this call, so this hook is the last chance to
            // read structured nodes from it.
            OnSettingsReadingOver(appConfigXmlDoc);
        }

        /// <summary>
        /// Returns false instead of throwing. Any exception from the hook or from writing the file
        /// is wrapped with a message naming the file and folder and handed to ExceptionProcessor.
        /// </summary>
        public bool SaveSettingsToAppConfig()
        {
            bool success = false;
            try
            {
                // The revision date is written with the current culture's short date format, and
                // the load side reads it back with DateTime.TryParse.
                if (MostRecentSettingsRevisionDate.HasValue)
                    SetAppConfigValue(KEYS.SETTINGS_REVISION_DATE_KEY, MostRecentSettingsRevisionDate.Value.ToShortDateString());
                BeforeSettingsSavedConfigFile();
                _appConfigXMLDoc.Save(_appConfigFilePath); // App path or local data folder.
                success = true;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessException(
                    new ExceptionWithAdditionalInfo(
                        GenerateLoadSaveConfigFileErrorMessage(false), ex), false);
            }
            return success;
        }

        /// <summary>
        /// Derives the separator and a normalized short date format from the current thread's
        /// culture. Each unit is reduced to two-letter day or month and four-letter year. For
        /// "M/d/yyyy" the loop emits MM, then /dd, then /yyyy, giving "MM/dd/yyyy" with month=0,
        /// day=1, year=2, which is the US format. "dd.MM.yyyy" gives day=0, month=1, which is
        /// European.
        /// </summary>
        private void InitCultureInfo()
        {
            if (_cultureSettingsAreInitialized)
                return;
            // Set before the work, so this runs only once per process even if parsing finds fewer
            // than three units.
            _cultureSettingsAreInitialized = true;
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            if ((cultureInfo.DateTimeFormat.DateSeparator != null) && (cultureInfo.DateTimeFormat.DateSeparator.Length > 0))
                _dateSeparator = cultureInfo.DateTimeFormat.DateSeparator[0];
            if ((cultureInfo.DateTimeFormat.ShortDatePattern != null) && (cultureInfo.DateTimeFormat.ShortDatePattern.Length > 0))
            {
                StringBuilder sbShortDateFormat = new StringBuilder(50);
                char prevChar = '\0';
                int numOfDateUnits = 0; // Valid values are until 3.
                int indexOfDay = -1;
                int indexOfMonth = -1;
                int indexOfYear = -1;
                for (int i = 0; i < cultureInfo.DateTimeFormat.ShortDatePattern.Length; i++)
                {
                    char currChar = cultureInfo.DateTimeFormat.ShortDatePattern[i];
                    // A unit letter that repeats the previous unit letter is skipped, so "dd"
                    // counts once. Separators do not update prevChar, so they do not break a run.
                    if ((!currChar.Equals(prevChar)) && ((currChar.Equals('d')) || (currChar.Equals('M')) || (currChar.Equals('y')))) 
                    {
                        if (numOfDateUnits > 0)
                            sbShortDateFormat.Append(_dateSeparator);
                        if (currChar.Equals('y'))
                        {
                            sbShortDateFormat.Append("yyyy");
                            indexOfYear = numOfDateUnits;
                        }
                        else
                        {
                            if (currChar.Equals('d'))
                                indexOfDay = numOfDateUnits;
                            else
                                indexOfMonth = numOfDateUnits;
                            sbShortDateFormat.Append(currChar);
                            sbShortDateFormat.Append(currChar);
                        }
                        numOfDateUnits++;
                        if (numOfDateUnits == 3)
                            break;
                        prevChar = currChar;
                    }
                }
                // With fewer than three recognized units the defaults are kept. Any three-unit
                // order other than month-day-year or day-month-year, such as "yyyy-MM-dd", maps to
                // the year-first format.
                if (numOfDateUnits == 3)
                {
                    if ((indexOfMonth == 0) && (indexOfDay == 1) && (indexOfYear == 2))
                        _displayedDateFormat = US_European_DateFormat.US_MM_DD_YYYY;
                    else if ((indexOfDay == 0) && (indexOfMonth == 1) && (indexOfYear == 2))
                        _displayedDateFormat = US_European_DateFormat.EUROPEAN_DD_MM_YYYY;
                    else
                        _displayedDateFormat = US_European_DateFormat.EUROPEAN_YYYY_MM_DD;
                    _shortDateFormat = sbShortDateFormat.ToString();
                }
            }
        }

        /// <summary>
        /// Handles the keys known to the base class and returns true for them even when the value
        /// fails to parse. Overrides can call this first and process the key themselves when it
        /// returns false.
        /// </summary>
        protected virtual bool OnNewSettingIsRead(string key, string value, XmlNode settingNode)
        {
            bool handled = false;
            int intVal = -1;
            object objVal = null;
            if (key == KEYS.SETTINGS_REVISION_DATE_KEY)
            {
                DateTime dtTemp;
                // DateTime.TryParse returns false for a null value, which leaves the revision date
                // unset.
                if (DateTime.TryParse(value, out dtTemp))
                    _loadedSettingsRevisionDate = dtTemp;
                handled = true;
            }
            else if (key == KEYS.CURR_RACE_FORMAT_KEY)
            {
                objVal = HelperFunctions.GetEnumValueByName(value, typeof(RaceFormats));
                if (objVal != null)
                    CurrRaceFormat = (RaceFormats)objVal;
                handled = true;
            }
            else
                handled = false;
            return handled;
        }
        protected virtual void BeforeSettingsReadingStarts()
        {
        }
        protected virtual void OnSettingsReadingOver(XmlDocument loadedAppConfigXmlDoc)
        {
        }
        protected virtual bool SettingsSavedInExeLocalFolder
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the executable's directory when settings live beside the exe, otherwise the
        /// entry assembly's Product attribute. The product value may be null, in which case
        /// ConfigureUserSettingsFolder leaves the folder unresolved.
        /// </summary>
        protected virtual string GetSettingsFolderName()
        {
            if (SettingsSavedInExeLocalFolder)
                return Path.GetDirectoryName(Application.ExecutablePath);
            return AssemblyProductAttributeValue;
        }
        protected virtual void BeforeSettingsSavedConfigFile()
        {
        }

        public RaceFormats CurrRaceFormat
        {
            get
            {
                return _currRaceFormat;
            }
            // Changes only the in-memory document. Nothing reaches disk until
            // SaveSettingsToAppConfig runs.
            set
            {
                _currRaceFormat = value;
                SetAppConfigValue(KEYS.CURR_RACE_FORMAT_KEY, CurrRaceFormat.ToString());
            }
        }

        /// <summary>
        /// Instance property over a static field, so setting it changes the format for every
        /// Settings instance. The first LoadSettings may overwrite it with the culture-derived
        /// value.
        /// </summary>
        public US_European_DateFormat DisplayedDateFormat
        {
            get
            {
                return _displayedDateFormat;
            }
            set
            {
                _displayedDateFormat = value;
            }
        }

        public HeightFormat DisplayedHeightFormat
        {
            get
            {
                return _displayedHeightFormat;
            }
            set
            {
                _displayedHeightFormat = value;
            }
        }
        
        public WeightFormat DisplayedWeightFormat
        {
            get
            {
                return _displayedWeightFormat;
            }
            set
            {
                _displayedWeightFormat = value;
            }
        }
        
        /// <summary>
        /// These hold the US defaults until InitCultureInfo runs during the first LoadSettings.
        /// </summary>
        public char DateSeparator
        {
            get
            {
                return _dateSeparator;
            }
        }
        
        public string ShortDateFormat
        {
            get 
            {
                return _shortDateFormat;
            }
        }

        private static XmlDocument LoadAppConfigFileToXML(string appConfigFilePath)
        {
            return CreateAppConfigXMLDoc(true, appConfigFilePath);
        }

        /// <summary>
        /// Returns a document that has a configuration element with an appSettings child, whether
        /// it is loaded from disk or freshly created. A load failure of any kind is swallowed, and
        /// a fresh document replaces any partially loaded one.
        /// </summary>
        private static XmlDocument CreateAppConfigXMLDoc(bool loadFromSettingsFile, string appConfigFilePath)
        {
            XmlDocument appConfigXMLDoc = new XmlDocument();
            bool errorLoadingFile = false;
            if (loadFromSettingsFile)
            {
                try
                {
                    // A null XmlResolver stops the loader from fetching external resources
                    // referenced by the file, such as a DTD.
                    appConfigXMLDoc.XmlResolver = null;
                    appConfigXMLDoc.Load(appConfigFilePath);
                }
                catch
                {
                    errorLoadingFile = true;
                }
            }
            if ((!loadFromSettingsFile) || errorLoadingFile)
            {
                if (errorLoadingFile)
                    appConfigXMLDoc = new XmlDocument();
                // Create <?xml version="1.0" encoding="unicode" ?> node.
                XmlDeclaration xmldecl;
                xmldecl = appConfigXMLDoc.CreateXmlDeclaration("1.0", "unicode", null);
                // In a new document DocumentElement is null, so InsertBefore appends the
                // declaration as the first node, before the configuration root added below.
                appConfigXMLDoc.InsertBefore(xmldecl, appConfigXMLDoc.DocumentElement);
            }

            XmlNode configurationNode = null;
            XmlNode appSettingsNode = null;
            // Create <configuration> XML node.
            XmlNodeList configurationNodeList = appConfigXMLDoc.GetElementsByTagName(@"configuration");
            if ((configurationNodeList != null) && (configurationNodeList.Count > 0))
                configurationNode = configurationNodeList[0];
            if (configurationNode == null)
            {
                configurationNode = appConfigXMLDoc.CreateElement(@"configuration");
                // Append <configuration> XML node to appConfigXMLDoc.
                appConfigXMLDoc.AppendChild(configurationNode);
            }
            // Create <appSettings> XML node.
            appSettingsNode = configurationNode.SelectSingleNode(@"appSettings");
            if (appSettingsNode == null)
            {
                appSettingsNode = appConfigXMLDoc.CreateElement(@"appSettings");
                // Append <appSettings> XML node as a child of <configuration> node.
                configurationNode.AppendChild(appSettingsNode);
            }
            return appConfigXMLDoc;
        }
        /// <summary>
        /// Reads the path and folder from CurrSettings, not from the calling instance, so
        /// CurrSettings must already be set.
        /// </summary>
        private static string GenerateLoadSaveConfigFileErrorMessage(bool generateLoadErrorMessage)
        {
            return string.Format("Failed to {0} the configuration file '{1}'." +
                "{2}Please contact the system administrator, to make sure the folder '{3}' exists, and that you have read/write permissions on it!",
                generateLoadErrorMessage ? "load the settings from" : "save the settings to",
                CurrSettings.AppConfigFilePath, Environment.NewLine, CurrSettings.UserSettingsFolder);
        }

        protected void SetAppConfigValue(string key, object value)
        {
            SetAppConfigValue(key, value, false);
        }
        /// <summary>
        /// A null object is stored as an empty string. Other values go through ToString.
        /// </summary>
        protected void SetAppConfigValue(string key, object value, bool saveAfterSetting)
        {
            SetAppConfigValue(key, value == null ? string.Empty : value.ToString(), saveAfterSetting);
        }
        protected void SetAppConfigValue(string key, string value)
        {
            SetAppConfigValue(key, value, false);
        }
        /// <summary>
        /// Updates or creates the add element for the key in the in-memory document, creating its
        /// value attribute if needed. If the document has no appSettings section the call returns
        /// without storing anything. Passing true also saves the whole document to disk.
        /// </summary>
        protected void SetAppConfigValue(string key, string value, bool saveAfterSetting)
        {
            XmlAttribute XmlAttr = null;
            XmlNode settingsNode = _appConfigXMLDoc.SelectSingleNode(@"/configuration/appSettings/add[@key = '" + key + "']");
            if (settingsNode == null)
            {
                XmlNode appSettingsNode = AppConfigXMLDoc.SelectSingleNode(@"/configuration/appSettings");
                if (appSettingsNode == null)
                    return;
                settingsNode = _appConfigXMLDoc.CreateElement("add");
                appSettingsNode.AppendChild(settingsNode);
                XmlAttr = AppConfigXMLDoc.CreateAttribute("key");
                XmlAttr.Value = key;
                settingsNode.Attributes.Append(XmlAttr);
            }
            XmlAttr = settingsNode.Attributes["value"];
            if (XmlAttr == null)
            {
                XmlAttr = AppConfigXMLDoc.CreateAttribute("value");
                settingsNode.Attributes.Append(XmlAttr);
            }
            XmlAttr.Value = value;
            if (saveAfterSetting)
                SaveSettingsToAppConfig();
        }

        public XmlNode GetXmlNodeInAppConfig(string key)
        {
            return GetXmlNodeInAppConfig(AppConfigXMLDoc, key);
        }
        /// <summary>
        /// The key is placed inside single quotes in the XPath expression. Only the first matching
        /// add element is returned.
        /// </summary>
        public static XmlNode GetXmlNodeInAppConfig(XmlDocument appConfigXmlDoc, string key)
        {
            return appConfigXmlDoc.SelectSingleNode(@"/configuration/appSettings/add[@key = '" + key + "']");
        }

        public string GetAppConfigValue(string key)
        {
            return GetAppConfigValue(AppConfigXMLDoc, key);
        }

        public string GetAppConfigValue(string key, string defaultValue)
        {
            return GetAppConfigValue(AppConfigXMLDoc, key, defaultValue);
        }
        public static string GetAppConfigValue(XmlDocument appConfigXmlDoc, string key)
        {
            return GetAppConfigValue(appConfigXmlDoc, key, null);
        }
        /// <summary>
        /// Returns defaultValue when the key is absent or its element has no value attribute. A
        /// present value is returned untrimmed, unlike the trimmed values LoadSettings passes to
        /// handlers.
        /// </summary>
        public static string GetAppConfigValue(XmlDocument appConfigXmlDoc, string key, string defaultValue)
        {
            XmlNode settingsNode = GetXmlNodeInAppConfig(appConfigXmlDoc, key);

            if (settingsNode != null)
            {
                XmlAttribute XmlAttr = settingsNode.Attributes["value"];
                if (XmlAttr == null)
                    return defaultValue;
                return XmlAttr.Value;
            }
            else
                return defaultValue;
        }

        private string _userSettingsFolder;
        public string UserSettingsFolder
        {
            get
            {
                return _userSettingsFolder;
            }
        }

        private string _appConfigFilePath;
        public string AppConfigFilePath
        {
            get
            {
                return _appConfigFilePath;
            }
        }

        /// <summary>
        /// Lazily read from the entry assembly. An empty result is stored as null, and since the
        /// getter tests for null, an empty product name is read again on each access.
        /// </summary>
        private static string _assemblyProductAttributeValue;
        public static string AssemblyProductAttributeValue
        {
            get
            {
                if (_assemblyProductAttributeValue == null)
                {
                    _assemblyProductAttributeValue =
                        HelperFunctions.GetAssemblyAttributeInfo(HelperFunctions.AssemblyInfoType.Product, Assembly.GetEntryAssembly());
                    if (_assemblyProductAttributeValue == string.Empty) // Just a paranoid check..
                        _assemblyProductAttributeValue = null; // Signal to the config-file-loading function that we don't know the attribute value.
                }
                //else: no need to re-read the attribute value.
                return _assemblyProductAttributeValue;
            }
        }

        /// <summary>
        /// Picks the settings folder and the app.config path inside it. Unless settings live beside
        /// the exe, it tries the local application data folder first and then the roaming
        /// application data folder, creating the subfolder when needed.
        /// </summary>
        protected void ConfigureUserSettingsFolder()
        {
            if (SettingsSavedInExeLocalFolder)
                _userSettingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
            else
            {
                string settingsFolderName = GetSettingsFolderName();
                // With no folder name, the method returns before setting either the folder or the
                // file path, so both stay null.
                if (settingsFolderName == null)
                    return;
                int i = 0;
                string firstFolderPath = string.Empty;
                do
                {
                    string rootFolderPath;
                    Environment.SpecialFolder currSpecialFolder;
                    if (i == 0)
                        currSpecialFolder = Environment.SpecialFolder.LocalApplicationData;
                    else
                        currSpecialFolder = Environment.SpecialFolder.ApplicationData;
                    rootFolderPath = Environment.GetFolderPath(currSpecialFolder);
                    _userSettingsFolder = Path.Combine(rootFolderPath, settingsFolderName);

                    try
                    {
                        if (!Directory.Exists(_userSettingsFolder))
                            Directory.CreateDirectory(_userSettingsFolder);
                    }
                    catch (Exception)
                    { // Unable to access current folder!
                        // Trace: if the local folder fails, its path is remembered and the loop
                        // continues with i=1 (roaming). If roaming also fails, the folder falls
                        // back to the first, local path and the condition 1 < 1 ends the loop. The
                        // folder is therefore never left empty, even when neither could be
                        // created.
                        if (i == 0)
                            firstFolderPath = _userSettingsFolder;
                        else
                            _userSettingsFolder = firstFolderPath;
                        // Try another folder.
                        continue;
                    }
                    break;
                } while (i++ < 1);
            }
            // The file is always named app.config, joined with a backslash separator.
            _appConfigFilePath = string.Format("{0}\\app.config", _userSettingsFolder);
        }

        public static XmlNode GetAppSettings_XmlNode(XmlDocument appConfigXMLDoc)
        {
            return appConfigXMLDoc.SelectSingleNode(@"/configuration/appSettings");
        }
        public XmlNode GetAppSettings_XmlNode()
        {
            return Settings.GetAppSettings_XmlNode(AppConfigXMLDoc);
        }

        public bool UseWhiteBackgroundForCharts
        {
            get
            {
                return _useWhiteBackgroundForCharts;
            }
            set
            {
                _useWhiteBackgroundForCharts = value;
            }
        }

        private XmlDocument _appConfigXMLDoc;
        /// <summary>
        /// The document that SetAppConfigValue edits and SaveSettingsToAppConfig writes. It is null
        /// until Init runs.
        /// </summary>
        public XmlDocument AppConfigXMLDoc
        {
            get
            {
                return _appConfigXMLDoc;
            }
        }
    }
}
