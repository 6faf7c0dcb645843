/*
 * Gathers product details from an application's main assembly for installer custom actions: its
 * path, file name, folder, product name, version and candidate per-user settings folders.
 * LoadFromAssembly fills every field in one pass and returns whether it succeeded. The getters
 * only return what the last call stored, so they are null before any load. Failures are reported
 * in message boxes rather than rethrown. ShowInstallerActionsInfo displays the loaded values for
 * inspection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using InstallerActtionsLib.Exceptions;
using System.Diagnostics;

namespace InstallerActtionsLib {
    [Serializable]
    public class InstallationInfo {

        #region "Constructors & destructors"
        public InstallationInfo() {
        }

        #endregion
        #region " Setttings Metadata"

        public const string INSTALLER_ACTIONS_SUBFOLDER = "Installation";
        public const string APPLICATION_SETTINGS_FILE_NAME = "app.config";

        #endregion

        #region "Internal component variables"

        protected bool _assemblyInfoIsLoaded;
        protected string _mainAssemblyPath;
        protected string _mainAssemblyFileName;
        protected string _installationFolderPath;
        protected string _productName;
        protected string _productVersion;
        protected List<string> _userSettingsDirectoryPaths;

        #endregion

        #region "Methods"

        /// <summary>
        /// Returns true only when every step completes. Any exception, including a missing
        /// attribute thrown below, is caught and shown to the user, and leaves the flag false.
        /// Fields assigned before the failure keep their new values.
        /// </summary>
        public bool LoadFromAssembly(string mainAssemblyPath) {
            try {
                // Cleared first so that a failed reload never reports data from an earlier
                // successful load as current.
                _assemblyInfoIsLoaded = false;
                this._mainAssemblyPath = mainAssemblyPath;
                this._mainAssemblyFileName = Path.GetFileName(_mainAssemblyPath);
                this._installationFolderPath = Path.GetDirectoryName(_mainAssemblyPath);
          
                // Loads the file into the running process; a missing path or a file that is not an
                // assembly throws here, and the outer catch handles it.
                Assembly mainAssembly = Assembly.LoadFrom(_mainAssemblyPath);

                // The product attribute is required because the product name also names the
                // settings folders. Without it, the exception thrown here is caught below, and its
                // text is what the user sees.
                Object[] attributes = mainAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes == null || attributes.Length == 0) {
                    throw new AssemblyAttributeValueMissingException(this, "AssemblyProductAttribute");
                }
                _productName = ((AssemblyProductAttribute)attributes[0]).Product.Trim();

                Version assemblyVersion = mainAssembly.GetName().Version;
                if (assemblyVersion != null && assemblyVersion != new Version(0, 0, 0, 0)) {
                    _productVersion = assemblyVersion.ToString();
                }
                else {
                    attributes = mainAssembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                    if (attributes == null || attributes.Length == 0) {
                        throw new AssemblyAttributeValueMissingException(this, "AssemblyFileVersionAttribute");
                    }
                    _productVersion = ((AssemblyFileVersionAttribute)attributes[0]).Version.Trim();
                }

                // Get User application Settings Folders
                _userSettingsDirectoryPaths = new List<string>(5);
                List<string> appSettingsPaths = new List<string>(5);
                // Two passes: local application data first, then roaming application data. Each
                // existing base folder adds one candidate, so the list ends with zero to two
                // entries in that order.
                for (int i = 0; i < 2; i++) {
                    string folderPath;
                    Environment.SpecialFolder folder;
                    if (i == 0) {
                        folder = Environment.SpecialFolder.LocalApplicationData;
                    }
                    else {
                        folder = Environment.SpecialFolder.ApplicationData;
                    }
                    folderPath = Environment.GetFolderPath(folder);

                    // Errors while probing one base folder are ignored so the other can still be
                    // added. Only the base folder is checked; the product subfolder may not exist.
                    try {
                        if (Directory.Exists(folderPath) == true) {
                            // For example, a local data folder of C:\Data\Local and a product name
                            // of Tools gives C:\Data\Local\Tools.
                            string applicationSettingsFolder = string.Format(@"{0}\{1}", folderPath, _productName);
                            _userSettingsDirectoryPaths.Add(applicationSettingsFolder);
                        }
                    }
                    catch (Exception) {
                    }
                }
                _assemblyInfoIsLoaded = true;
            }
            catch (Exception ex) {
                // Shows two dialogs, the stack trace first and then the message titled
                // "Installation error". Nothing is rethrown, so callers must check the return
                // value.
                MessageBox.Show(ex.StackTrace);
                MessageBox.Show(ex.Message, "Installation error");
            }
            return _assemblyInfoIsLoaded;
        }
        #endregion

        #region "Getters"

        public bool AssemblyInfoIsLoaded {
            get {
                return _assemblyInfoIsLoaded;
            }
        }

        public string MainAssemblyPath {
            get {
                return _mainAssemblyPath;
            }
        }

        public string MainAssemblyFileName {
            get {
                return _mainAssemblyFileName;
            }
        }

        public string InstallationFolderPath {
            get {
                return _installationFolderPath;
            }

        }

        public string ProductVersion {
            get {
                return _productVersion;
            }
        }

        public string ProductName {
            get {
                return _productName;
            }
        }

        public List<string> UserSettingsDirectoryPaths {
            get {
                return _userSettingsDirectoryPaths;
            }
        }
        #endregion

        #region "Utilities"

        /// <summary>
        /// Shows a single message box: either a not-loaded notice or one name=value line per
        /// property followed by the settings paths. The foreach runs only when the flag is true,
        /// which means the list was created during that same load.
        /// </summary>
        public void ShowInstallerActionsInfo() {
            StringBuilder sm = new StringBuilder(2000);
            if (AssemblyInfoIsLoaded == false) {
                sm.Append("Assembly is not loaded!");
            }
            else {
                sm.Append("AssemblyInfoIsLoaded=" + this.AssemblyInfoIsLoaded + Environment.NewLine);
                sm.Append("MainAssemblyPath=" + this.MainAssemblyPath + Environment.NewLine);
                sm.Append("MainExeFileName=" + MainAssemblyFileName + Environment.NewLine);
                sm.Append("InstallationFolderPath=" + this.InstallationFolderPath + Environment.NewLine);
                sm.Append("ProductName=" + this.ProductName + Environment.NewLine);
                sm.Append("ProductVersion=" + this.ProductVersion + Environment.NewLine);

                sm.Append("<Settings paths>" + Environment.NewLine);
                foreach (string path in UserSettingsDirectoryPaths) {
                    sm.Append("   Settings path:" + path + Environment.NewLine);
                }
                sm.Append("</Settings paths>" + Environment.NewLine);
            }
            MessageBox.Show(sm.ToString());
        }
        #endregion
    }
}
