/*
 * Base installer for setup custom actions. Install reads the main assembly path from the
 * DP_MainAssembly context parameter and records it in the saved state. After commit and after
 * uninstall, that path is read back, the shared InstallationInfo is loaded from the assembly, and
 * ConfigureInstallationFiles runs with true or false respectively. Subclasses override
 * ConfigureInstallationFiles to add their own work; the base version's only action, deleting
 * settings folders, is guarded by a local flag set to false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using InstallerActtionsLib.Exceptions;
// ReSharper disable once CheckNamespace
namespace InstallerActtionsLib {
    public class InstallerActionsBase : Installer {
        #region "Constructors & Destructors"
        public InstallerActionsBase()
            : base() {
            InitializeComponent();
        }

        #endregion // Constructors

        #region "Internal component settings metadata"

        protected const string MAIN_ASSEMBLY_PATH_KEY = "DP_MainAssembly";
        /// <summary>
        /// Static, so every installer instance in the process shares one object, and each
        /// LoadFromAssembly call overwrites its contents. InstallInfo exposes it to other code.
        /// </summary>
        protected static InstallationInfo _installationInfo = new InstallationInfo();
        protected string _mainAssemblyPath;

        #endregion

        #region "Getters"

        public static InstallationInfo InstallInfo {
            get {
                return _installationInfo;
            }
        }

        #endregion

        #region "Installer overrices"

        /// <summary>
        /// base.Install runs first; a missing parameter then throws, which fails the install. The
        /// path is stored under the same key because later phases receive only the saved state, not
        /// this context parameter.
        /// </summary>
        public override void Install(System.Collections.IDictionary stateSaver) {
            base.Install(stateSaver);
            this._mainAssemblyPath = this.Context.Parameters[MAIN_ASSEMBLY_PATH_KEY];
            if (_mainAssemblyPath == null) {
                throw new SetupException(_installationInfo, "Error: Installation failed, since no value is specified for parameter 'DP_MainAssembly' in deployment project!");
            }
            stateSaver.Add(MAIN_ASSEMBLY_PATH_KEY, _mainAssemblyPath);
        }

        protected override void OnAfterInstall(System.Collections.IDictionary savedState) {
            base.OnAfterInstall(savedState);
        }

        public override void Commit(System.Collections.IDictionary savedState) {
            base.Commit(savedState);
        }

        protected override void OnCommitted(System.Collections.IDictionary savedState) {
            // Read with "as", so a missing or non-string entry yields null. That null makes the
            // load fail and report an error, and then the exception at the end of this method is
            // thrown.
            _mainAssemblyPath = savedState[MAIN_ASSEMBLY_PATH_KEY] as string;
            base.OnCommitted(savedState);
            _installationInfo.LoadFromAssembly(_mainAssemblyPath);
            // A successful load runs the install-side hook; a failed load aborts the commit with a
            // SetupException.
            if (_installationInfo.AssemblyInfoIsLoaded == true) {
                this.ConfigureInstallationFiles(true);
                return;
            }
            throw new SetupException(_installationInfo, "Installation failed!");
        }

        public override void Uninstall(System.Collections.IDictionary savedState) {
            base.Uninstall(savedState);
        }

        protected override void OnAfterUninstall(System.Collections.IDictionary savedState) {
            base.OnAfterUninstall(savedState);
            // Unlike commit, uninstall tolerates a missing path by returning quietly. A failed
            // load also just skips the hook instead of throwing.
            _mainAssemblyPath = savedState[MAIN_ASSEMBLY_PATH_KEY] as string;
            if (_mainAssemblyPath == null) {
                return;
            }
            _installationInfo.LoadFromAssembly(_mainAssemblyPath);
            if (_installationInfo.AssemblyInfoIsLoaded == true) {
                this.ConfigureInstallationFiles(false);
            }
        }
        #endregion

        #region "Custimized actions"

        /// <summary>
        /// isOnInstall is true after commit and false after uninstall; the base implementation does
        /// not read it.
        /// </summary>
        protected virtual void ConfigureInstallationFiles(bool isOnInstall) {
            // Remove application settings folder 
            bool removeSettingsFolders = false;
            if (removeSettingsFolders) {
                DeleteSettingsFolders();
            }
        }

        /// <summary>
        /// Deletes each candidate folder recursively if it exists. Errors are swallowed per folder
        /// so the remaining folders are still tried. It relies on the list created by a prior
        /// LoadFromAssembly call.
        /// </summary>
        protected void DeleteSettingsFolders() {
            foreach (string folderPath in _installationInfo.UserSettingsDirectoryPaths) {
                try {
                    if (Directory.Exists(folderPath) == true) {
                        Directory.Delete(folderPath, true);
                    }
                }
                catch (Exception) {
                }
            }
        }

        #endregion

        #region "Compnent overrides"

        private IContainer components;

        protected override void Dispose(bool disposing) {
            if ((disposing) && (this.components != null)) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
        }
        #endregion
    }
}
