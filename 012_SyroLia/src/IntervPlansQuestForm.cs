/*
 * Runs a Windows Forms window that opens one request file as an MS Access database, shows its
 * plans and questionnaires, and lets the user print it, copy it or find it on disk. Main passes
 * the first command-line argument to the constructor. The constructor loads settings and may ask
 * the user to copy that file into a request folder; if the user refuses or the copy fails, the
 * Load handler closes the form instead of building its controls. LoadRequests builds a session
 * manager and a SessionPlansQuestControl from the file. OnRequestsLoadedStatusChanged then swaps
 * the panel between a status label and that control, and turns the menu items on or off to match.
 * The session manager and control are form state shared by the print, info, save and send
 * handlers, and closing runs the folder check again before settings are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Base_Lib;
using Base_Lib.Settings;
using Base_Lib.DB;
using Base_Lib.ExceptionHandling;
using Base_Lib.UserControls;

using BelviVex.DB;
using BelviVex.Settings;
using BelviVex.Intervention.Forms;
using BelviVex.Intervention.Forms.Session;
using BelviVex.Intervention.BOL.Session;

using SyroLia.DAL;
using SyroLia.BOL;
using SyroLia.Printing;

namespace SyroLia
{
    /// <summary>
    /// The constructor is protected, so Main or a derived form must create instances.
    /// </summary>
    public class IntervPlansQuestForm : FormBase
    {
        /// <summary>
        /// Chooses where LoadRequests gets its path. LoadInitialFile uses the constructor's file.
        /// The other two values show an open-file dialog that starts in the local requests folder.
        /// LoadFromCustomFolder starts in the loaded file's folder instead when a file is loaded.
        /// </summary>
        protected enum LoadRequestsMode
        {
            LoadInitialFile = 1, LoadFromDefaultFolder = 2, LoadFromCustomFolder = 3
        }

        /// <summary>
        /// Display state passed to OnRequestsLoadedStatusChanged. Only Loaded shows the session
        /// control and enables the request-dependent menu items; every other value shows the status
        /// label. Canceled has no text of its own and shows the same 'No requests loaded' message
        /// as NotLoaded.
        /// </summary>
        public enum RequestsLoadStatus
        {
            NotLoaded = 0, Loading = 1, Canceled = 2, FailedToLoad = 3, Loaded = 4
        }

        private Base_Lib.UserControls.NorvovikGroupBox groupBox_LoadedIntervPlansQuest;
        private Panel panel_IntervPlansQuestList;

        private MenuStrip menuStrip_Main;
        private ToolStripMenuItem menuItem_File;
        private ToolStripMenuItem menuItem_LoadRequestsFromDefaultFolder;

        private NorvovikButton button_LocateSentRequestsFile;
        private NorvovikButton button_Close;
        private ToolStripMenuItem menuItem_OpenDefaultFolder;

        private ToolStripMenuItem menuItem_Print;
        private ToolStripMenuItem menuItem_Exit;
        private ToolStripMenuItem menuItem_PrintPreviewRequests;
        private ToolStripMenuItem menuItem_PrintRequests;
        private ToolStripMenuItem menuItem_Info;
        private ToolStripMenuItem menuItem_SessionInfo;
        private ToolStripMenuItem menuItem_SaveCurrentFileAs;

        private ToolStripMenuItem menuItem_Help;
        private ToolStripMenuItem menuItem_UserManual;
        private ToolStripMenuItem menuItem_printQuestionnaire;
        private ToolStripMenuItem menuItem_SaveCurrentFileToDefaultLocationAs;
        private ToolStripMenuItem menuItem_Settings;
        private ToolStripMenuItem menuItem_DefaultFolderForRequests;

       

        /// <summary>
        /// Full path of the file given on the command line. It is null when no path was given, the
        /// file does not exist, or saving it to a request folder at start-up was refused or failed.
        /// While no session is loaded, SaveCurrentFile replaces it with the path of the copy.
        /// </summary>
        protected string _initialFilePath;

        /// <summary>
        /// Shown in panel_IntervPlansQuestList whenever no request is loaded. The same instance is
        /// added and removed; it is never recreated.
        /// </summary>
        protected NorvovikLabel_M _label_RequestsLoadedStatus = new NorvovikLabel_M();

        /// <summary>
        /// Written only by OnRequestsLoadedStatusChanged.
        /// </summary>
        private RequestsLoadStatus _requestsLoadStatus = RequestsLoadStatus.NotLoaded;

        /// <summary>
        /// Static, so it is shared by every instance through the static property.
        /// InitControlsAtRuntime assigns a new manager on each call.
        /// </summary>
        protected static IntervPlansQuestPrintManager _intervPlansQuestPrintManager;

        /// <summary>
        /// Set only after LoadRequests has loaded the session successfully, and cleared whenever
        /// the status leaves Loaded. CurrentlyLoadedFilePath is derived from it.
        /// </summary>
        protected SessionManager _plansQuestSessionManager;

        /// <summary>
        /// Set together with the session manager and hosted in the panel while the status is
        /// Loaded. The print and info handlers call it directly; their menu items are enabled only
        /// while it is set.
        /// </summary>
        protected SessionPlansQuestControl _sessionPlansQuestControl;

        /// <summary>
        /// Set when the start-up save was canceled or failed. The Load handler then closes the form
        /// instead of initializing its controls.
        /// </summary>
        private bool formShouldBeClosedOnLoad = false;

        private System.ComponentModel.IContainer components = null;

        #region Initialization

        /// <summary>
        /// The order matters. Designer controls are created first, then the run check and the
        /// settings load. Settings must be loaded before CheckIfFileShouldBeSavedToDefaultFolder
        /// reads the request folder paths.
        /// </summary>
        protected IntervPlansQuestForm(string initialFilePath)
        {
            this.InitializeComponent();

            BelviVex.SpirolaCanExecuteValidator.CheckIfApplicationCanRun();
            Settings_NORVOVIK.InitAndLoadNorvovikSettings();
            Base_Lib.Settings.Settings.SetAndLoadCurrSettings(new Settings(), true);

            Base_Lib.DB.SpirolaDBConnection.InitDatabaseValidator(new BelviVex.DB.SpirolaDBValidator());

            // A null or missing path leaves _initialFilePath null. The start-up check then returns
            // at once, and InitControlsAtRuntime loads nothing.
            if (initialFilePath != null && File.Exists(initialFilePath))
            {
                _initialFilePath = Path.GetFullPath(initialFilePath);
            }
            else
            {
                _initialFilePath = null;
            }


            bool failedToSaveFile;
            // Passing true makes the check use _initialFilePath and the start-up wording, since no
            // session exists yet.
            this.CheckIfFileShouldBeSavedToDefaultFolder(true, out failedToSaveFile);

            // Failure here also covers the user choosing Cancel, which the check reports in the
            // same way.
            if (failedToSaveFile)
            {
                CustomMessageBox.Show("Failed to save the request file into default folder for requests!", "Failed to save the file");
                _initialFilePath = null;
                this.formShouldBeClosedOnLoad = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks that the requests file is in the default folder for Norvovik requests, 
        /// if not, asks the user if the file should be saved to that folder.
        /// </summary>
        /// <param name="failedToSaveFile">True if there was an attempt to save the file and the saving failed.</param>
        public void CheckIfFileShouldBeSavedToDefaultFolder(bool isOnApplicationStarted, out bool failedToSaveFile)
        {
            // Cleared first so that every early return reports no failure.
            failedToSaveFile = false;

            // Find requests file
            string filePath;
            // At start-up no session is loaded yet, so the constructor's file is used. At closing,
            // the session's data source is used, which is an empty string when nothing is loaded.
            if (isOnApplicationStarted)
            {
                filePath = _initialFilePath;
            }
            else
            {
                filePath = this.CurrentlyLoadedFilePath;
            }

            // Nothing to check when no file is known, for example when closing with no request
            // loaded.
            if (string.IsNullOrEmpty(filePath)) return;

            filePath = Path.GetFullPath(filePath);

            // The two calls differ only in their boolean argument. This first result decides
            // whether the admin-database folders are checked at all, and it is the target of the
            // SaveToSpriolaFolderForRequests button.
            string folderForRequests = Settings_NORVOVIK.CurrSettings.GetSpirolaFolderForSendReceivedRequests(Settings_NORVOVIK.NorvovikAdminDBPath, true);

            string requestsDefaultFolderFromAdminDB = Settings_NORVOVIK.CurrSettings.GetSpirolaFolderForSendReceivedRequests(Settings_NORVOVIK.NorvovikAdminDBPath, false);

            string specialFolderForRequestsFromAdminDB = null;

            // Prefix test: a file anywhere under the local requests folder, subfolders included,
            // returns here. This IndexOf overload compares using the current culture and is
            // case-sensitive, unlike the admin-folder tests below.
            if (filePath.IndexOf(Settings.CurrSettings.RequestsDatabaseFolderPath) == 0)
            {
                // The file is in the default folder, all is a ok, we have nothing to do
                return;
            }

                // We are here that means the file is not in the default folder for requests. 
                // We have to do the check in the folder saved in the adminDB
            if (!string.IsNullOrEmpty(folderForRequests))
            {
                specialFolderForRequestsFromAdminDB = folderForRequests;

                // If the file's path starts with either admin-database folder, case ignored, the
                // file is already in place.
                if (filePath.IndexOf(folderForRequests, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                    filePath.IndexOf(requestsDefaultFolderFromAdminDB, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // The file is in one of the folders from adminDB, so we have nothing to do
                    return;
                }

                // A configured admin folder that does not exist is dropped. The dialog's second
                // flag is then false, and that folder cannot be the save target.
                if (!Directory.Exists(specialFolderForRequestsFromAdminDB))
                {
                    specialFolderForRequestsFromAdminDB = null;
                }
            }

            #region Show query what to do and save the file if needed

            // Mono has no such folder and returns "", which must not count as a prefix of every path.
            string internetCacheFolder = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);

            // Asks again after a closed dialog or a failed save. It stops on a successful save or
            // on Cancel. Any other button leaves without saving and without reporting failure.
            while (true)
            {
                failedToSaveFile = false;

                // The second flag is true only when the admin folder exists and differs from the
                // local requests folder, case ignored. The third flag is true when the file lies
                // under the internet cache folder.
                SaveAssessmentRequestsToDefaultFolderMessageBox.Buttons btn = SaveAssessmentRequestsToDefaultFolderMessageBox.ShowSaveRequestsToDefaultFolderMessageBox(
                    isOnApplicationStarted ? SaveAssessmentRequestsToDefaultFolderMessageBox.Mode.ApplicationStarts :
                    SaveAssessmentRequestsToDefaultFolderMessageBox.Mode.ApplicationCloses,
                    specialFolderForRequestsFromAdminDB != null && string.Compare(Settings.CurrSettings.RequestsDatabaseFolderPath, specialFolderForRequestsFromAdminDB, true) != 0,
                    internetCacheFolder != string.Empty && filePath.IndexOf(internetCacheFolder) == 0,
                    Path.GetFileName(filePath));

                if (btn == SaveAssessmentRequestsToDefaultFolderMessageBox.Buttons.SaveToSpriolaFolderForRequests ||
                    btn == SaveAssessmentRequestsToDefaultFolderMessageBox.Buttons.SaveToSpriolaRequestsDefaultFolder)
                {
                    // User wants to save the files to default folder

                    string pathToSaveFileTo = (btn == SaveAssessmentRequestsToDefaultFolderMessageBox.Buttons.SaveToSpriolaFolderForRequests ? specialFolderForRequestsFromAdminDB :
                        Settings.CurrSettings.RequestsDatabaseFolderPath);
                    // SaveCurrentFile shows a save dialog starting in the chosen folder, or in the
                    // current file's folder when that folder is null. It returns false when the
                    // user cancels that dialog as well as on copy errors, so closing the save
                    // dialog brings this query back.
                    failedToSaveFile = !this.SaveCurrentFile(pathToSaveFileTo);

                    if (failedToSaveFile)
                    {
                        // Repeat until success or "Cancel"
                        continue;
                    }

                    break;
                }
                else if (btn == SaveAssessmentRequestsToDefaultFolderMessageBox.Buttons.Cancel)
                {
                    // Reported as failure: the constructor then marks the form for closing, and
                    // OnClosing cancels the close.
                    failedToSaveFile = true;
                    break;
                }
                else if (btn == SaveAssessmentRequestsToDefaultFolderMessageBox.Buttons.None) // form closed, ask again
                {
                    continue;
                }
                else break;
            }

            #endregion Show query what to do and save the file if needed
        }

        /// <summary>
        /// Inits controls that depend on runtime data.
        /// Because InitializeComponents() method is part of a .designer.cs class, we have to have here another method that
        /// inits the form's controls, so that in case the InitializeComponents() method is regenerated, we still have a place to
        /// init the controls.
        /// </summary>
        protected void InitControlsAtRuntime()
        {
            // The title comes from the entry assembly's product attribute and replaces the
            // designer's text.
            this.Text = HelperFunctions.GetAssemblyAttributeInfo(HelperFunctions.AssemblyInfoType.Product, System.Reflection.Assembly.GetEntryAssembly());

            // The print manager is rebuilt here, so the static IntervPlansQuestPrintManager
            // property returns null until a form has loaded.
            _intervPlansQuestPrintManager = new IntervPlansQuestPrintManager();
            _intervPlansQuestPrintManager.InitPrintManeger();

            // The location must be set before the first status change, because the label's size is
            // computed from its Left and Top.
            _label_RequestsLoadedStatus.Location = new System.Drawing.Point(5, 10);
            _label_RequestsLoadedStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // Shows the empty state first. LoadRequests then moves the status through Loading to
            // Loaded or FailedToLoad.
            OnRequestsLoadedStatusChanged(RequestsLoadStatus.NotLoaded);
            
            if(_initialFilePath != null) LoadRequests(LoadRequestsMode.LoadInitialFile);
        }

        protected override bool ShouldHideOpeningForm
        {
            get { return false; }
        }

        #endregion Initialization

        /// <summary>
        /// Static: it returns the manager created by whichever form most recently ran
        /// InitControlsAtRuntime.
        /// </summary>
        public static IntervPlansQuestPrintManager IntervPlansQuestPrintManager
        {
            get { return _intervPlansQuestPrintManager; }
        }

        public SessionManager PlansQuestSessionManager
        {
            get { return _plansQuestSessionManager; }
        }

        /// <summary>
        /// Gets the path to the currently loaded file.
        /// Returns an empty string if no file is loaded.
        /// </summary>
        public string CurrentlyLoadedFilePath
        {
            // Returns an empty string, not null, when no session is loaded; callers compare the
            // result against string.Empty.
            get { return (this._plansQuestSessionManager == null ? string.Empty : this._plansQuestSessionManager.SessionDBConnectionOptions.DataSource); }
        }

        /// <summary>
        /// Keeps the panel content, group box title and menu state in step with the load status.
        /// </summary>
        protected void OnRequestsLoadedStatusChanged(RequestsLoadStatus requestsLoadStatus)
        {
            _requestsLoadStatus = requestsLoadStatus;

            // Any status other than Loaded tears down the current session. The control is removed,
            // both references are dropped, and the label is shown with text that matches the
            // status.
            if (_requestsLoadStatus != RequestsLoadStatus.Loaded)
            {
                this.menuItem_SaveCurrentFileAs.Enabled = false;
                this.menuItem_SaveCurrentFileToDefaultLocationAs.Enabled = false;
                this.menuItem_PrintRequests.Enabled = false;
                this.menuItem_PrintPreviewRequests.Enabled = false;
                this.menuItem_printQuestionnaire.Enabled = false;
                this.menuItem_SessionInfo.Enabled = false;
                this.button_LocateSentRequestsFile.Enabled = false;

                this.groupBox_LoadedIntervPlansQuest.Text = "Norvovik Request";

                // Removes the control only if it is still hosted in this panel.
                if (_sessionPlansQuestControl != null && _sessionPlansQuestControl.Parent == panel_IntervPlansQuestList)
                {
                    panel_IntervPlansQuestList.Controls.Remove(_sessionPlansQuestControl);
                }

                if (_plansQuestSessionManager != null)
                {
                    _plansQuestSessionManager = null;
                }
                _sessionPlansQuestControl = null;

                // The label is sized to fill the panel less its offset on each side. A 876 x 533
                // panel with the label at (5, 10) gives a label of 866 x 513. The label is added
                // only when it is not already shown.
                if (_label_RequestsLoadedStatus.Parent != panel_IntervPlansQuestList)
                {
                    _label_RequestsLoadedStatus.Size = new System.Drawing.Size(panel_IntervPlansQuestList.Width - 2 * _label_RequestsLoadedStatus.Left,
                        panel_IntervPlansQuestList.Height - 2 * _label_RequestsLoadedStatus.Top);
                    panel_IntervPlansQuestList.Controls.Add(_label_RequestsLoadedStatus);
                }

                if (_requestsLoadStatus == RequestsLoadStatus.Loading)
                    this._label_RequestsLoadedStatus.Text = "Loading worksite assessment request ...";
                else if (_requestsLoadStatus == RequestsLoadStatus.FailedToLoad)
                    this._label_RequestsLoadedStatus.Text = string.Format("Failed to load worksite assessment request ...");
                else
                    this._label_RequestsLoadedStatus.Text = "No requests loaded. Please use 'File' menu, to open a file with Syrolia request.";
            }
            else
            {
                // Loaded requires _plansQuestSessionManager and _sessionPlansQuestControl to be
                // set already; LoadRequests assigns both before it calls this.
                this.groupBox_LoadedIntervPlansQuest.Text = SessionRequestsTexts.GetText(_plansQuestSessionManager.SessionRequestsType, Base_Lib.HelperFunctions.TextFormat.TitleCase, true, false);

                // The label is removed before the session control is docked to fill the panel.
                panel_IntervPlansQuestList.Controls.Remove(_label_RequestsLoadedStatus);
                _sessionPlansQuestControl.Dock = DockStyle.Fill;
                panel_IntervPlansQuestList.Controls.Add(_sessionPlansQuestControl);

                this.menuItem_SaveCurrentFileAs.Enabled = true;
                this.menuItem_SaveCurrentFileToDefaultLocationAs.Enabled = true;
                this.menuItem_PrintRequests.Enabled = true;
                this.menuItem_PrintPreviewRequests.Enabled = true;
                this.menuItem_printQuestionnaire.Enabled = true;
                this.menuItem_SessionInfo.Enabled = true;
                this.button_LocateSentRequestsFile.Enabled = true;
            }
        }

        /// <summary>
        /// Loads one request file into a new session. It returns early and keeps the current
        /// session when no path is chosen or the file yields no session info. Once an info is
        /// found, the current session is cleared before the new one loads.
        /// </summary>
        protected void LoadRequests(LoadRequestsMode loadRequestsMode)
        {
            SessionPlansQuestControl sessionPlansQuestControl = null;
            IntervPlanQuestSessionInfo intervPlanQuestSessionInfo = null;
            string filePathToLoad = null;

            if (loadRequestsMode == LoadRequestsMode.LoadInitialFile)
            {
                if (_initialFilePath == null) return;
                filePathToLoad = _initialFilePath;
            }
            else if (loadRequestsMode == LoadRequestsMode.LoadFromCustomFolder || loadRequestsMode == LoadRequestsMode.LoadFromDefaultFolder)
            {
                string initialDirectory = null;
                string defaultFileName = null;

                // The File menu calls this only with LoadFromDefaultFolder, so the dialog starts
                // in the local requests folder.
                if (loadRequestsMode == LoadRequestsMode.LoadFromCustomFolder && this.CurrentlyLoadedFilePath != string.Empty)
                {
                    initialDirectory = Path.GetDirectoryName(this.CurrentlyLoadedFilePath);
                }
                else
                {
                    initialDirectory = Settings.CurrSettings.RequestsDatabaseFolderPath;
                }

                DialogResult dialogResult;
                OpenFileDialog openFileDialog = HelperFunctions.ShowOpenFileDialog("Select SyroLia Request", initialDirectory,
                    defaultFileName, HelperFunctions.FileDialogFilter.SPIROLARequestFiles, false, out dialogResult);

                if (dialogResult != DialogResult.OK)
                {
                    return;
                }

                filePathToLoad = openFileDialog.FileName;
            }

            // A path of only whitespace becomes empty and ends the load.
            if (filePathToLoad == null) filePathToLoad = string.Empty; else filePathToLoad = filePathToLoad.Trim();
            if (filePathToLoad == string.Empty) return;

            // Process the file and if there is a request in it, init the session manager with that request
            SpirolaDataProviderBase.DB.DBConnectionOptions sessionDBConnectionOptions = SpirolaDataProviderBase.DB.DBConnectionOptions.CreateMSAccessDBConnOptions(filePathToLoad);

            AbstrIntervPlanQuestSessionManager sessionManager;
            // The DAL returns the session infos, and the manager through its out parameter. Only
            // the first info is used; a null or empty list ends the load without changing the
            // screen.
            List<IntervPlanQuestSessionInfo> sessionInfos = SyroLia_DAL.LoadSpirolaRequestsSessionInfos(sessionDBConnectionOptions, out sessionManager);

            if (sessionInfos != null && sessionInfos.Count > 0) intervPlanQuestSessionInfo = sessionInfos[0];
            if (intervPlanQuestSessionInfo == null)
            {
                return;
            }

            // From this point the old session is gone even if loading fails, because any status
            // other than Loaded clears it.
            OnRequestsLoadedStatusChanged(RequestsLoadStatus.Loading);

            // The manager is cast with as, so the DAL's manager must be a SessionManager for the
            // next call to work.
            SessionManager sessionManager2 = sessionManager as SessionManager;
            sessionManager2.InitSessionManager(this, false, intervPlanQuestSessionInfo);

            sessionPlansQuestControl = new SessionPlansQuestControl();
            sessionPlansQuestControl.InitControlsAtRuntime(sessionManager2, SessionPlansQuestControl.Mode.CreatingNewOrLoadingExistingSession);

            // On success the new manager and control become current before the status changes to
            // Loaded, because that status needs both.
            if (sessionPlansQuestControl.LoadSessionIntervPlansQuest(false))
            {
                _plansQuestSessionManager = sessionManager2;
                _sessionPlansQuestControl = sessionPlansQuestControl;

                // The session id and file path are stored in the current settings; OnClosing
                // writes those settings to the app config.
                Settings.CurrSettings.RequestsSessionId = sessionManager2.SessionInfo.SessionId;
                Settings.CurrSettings.MostRecentlyLoadedRequestsFilePath = sessionManager2.SessionDBConnectionOptions.DataSource;

                OnRequestsLoadedStatusChanged(RequestsLoadStatus.Loaded);
            }
            else
            {
                OnRequestsLoadedStatusChanged(RequestsLoadStatus.FailedToLoad);
            }
        }

        #region Controls Events Handlers

        /// <summary>
        /// Each click flips the plan's IsIncludedInSession flag.
        /// </summary>
        private void sessionIntervPlansControl_IntervPlanIsIncludedInSessionClickedEvent(object sender,
            BelviVex.Intervention.Forms.PlansQuestionnairesListControls.IntervPlanQuestGridEventArgs eventArgs)
        {
            eventArgs.IntervPlanQuest.IsIncludedInSession = !eventArgs.IntervPlanQuest.IsIncludedInSession;
        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button_SendRequestsFile_Click(object sender, EventArgs e)
        {
            SendRequestsFile();
        }

        private void button_OpenRequestsFolder_Click(object sender, EventArgs e)
        {
            HelperFunctions.OpenFileFolder(Settings.CurrSettings.RequestsDatabaseFolderPath, false);
        }

        /// <summary>
        /// Uses the loaded session's data source; the Send File button is enabled only while the
        /// status is Loaded. It shows the file name, then opens the folder through the file path
        /// with true, where the folder handlers pass a folder path with false. It returns true on
        /// every path.
        /// </summary>
        protected bool SendRequestsFile()
        {
            // Display a message to the user telling him where the file was saved
            StringBuilder sb = new StringBuilder(2000);

            sb.Append("Please locate the file '");
            sb.Append(System.IO.Path.GetFileName(this._plansQuestSessionManager.SessionDBConnectionOptions.DataSource));
            sb.Append("' in the windows folder that opens next, and send it to the physician.");

            CustomMessageBox.Show(sb.ToString(), "File saved ...", MessageBoxButtons.OK, MessageBoxIcon.Information);

            HelperFunctions.OpenFileFolder(_plansQuestSessionManager.SessionDBConnectionOptions.DataSource, true);

            return true;
        }

        #endregion Controls Events Handlers

        /// <summary>
        /// The Exit button, the Exit menu item and the window's close box all lead here. The folder
        /// check uses the closing wording. A canceled or failed save cancels the close; otherwise
        /// settings are saved before the base class closes the form.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            bool failedToSaveFile;
            CheckIfFileShouldBeSavedToDefaultFolder(false, out failedToSaveFile);

            if (failedToSaveFile) e.Cancel = true;
            else
            {
                Settings.CurrSettings.SaveSettingsToAppConfig();
                base.OnClosing(e);
            }
        }

        #region AppMainMenu

        private void menuItem_LoadRequestsFromDefaultFolder_Click(object sender, EventArgs e)
        {
            this.LoadRequests(LoadRequestsMode.LoadFromDefaultFolder);
        }

        private void menuItem_OpenDefaultFolder_Click(object sender, EventArgs e)
        {
            HelperFunctions.OpenFileFolder(Settings.CurrSettings.RequestsDatabaseFolderPath, false);
        }

        /// <summary>
        /// When the start-up save was refused, closing from here ends the application, because Main
        /// runs this form.
        /// </summary>
        private void IntervPlansQuestForm_Load(object sender, EventArgs e)
        {
            if (formShouldBeClosedOnLoad) this.Close();
            else this.InitControlsAtRuntime();
        }

        #region windows form designer

        private void InitializeComponent()
        {
            this.groupBox_LoadedIntervPlansQuest = new Base_Lib.UserControls.NorvovikGroupBox();
            this.panel_IntervPlansQuestList = new System.Windows.Forms.Panel();
            this.menuStrip_Main = new System.Windows.Forms.MenuStrip();
            this.menuItem_File = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_LoadRequestsFromDefaultFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_SaveCurrentFileAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_SaveCurrentFileToDefaultLocationAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_OpenDefaultFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_Print = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_PrintPreviewRequests = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_PrintRequests = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_printQuestionnaire = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_Info = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_SessionInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_Settings = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_DefaultFolderForRequests = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_Help = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_UserManual = new System.Windows.Forms.ToolStripMenuItem();
            this.button_LocateSentRequestsFile = new Base_Lib.UserControls.NorvovikButton();
            this.button_Close = new Base_Lib.UserControls.NorvovikButton();
            this.groupBox_LoadedIntervPlansQuest.SuspendLayout();
            this.menuStrip_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_LoadedIntervPlansQuest
            // 
            this.groupBox_LoadedIntervPlansQuest.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_LoadedIntervPlansQuest.Controls.Add(this.panel_IntervPlansQuestList);
            this.groupBox_LoadedIntervPlansQuest.Location = new System.Drawing.Point(5, 27);
            this.groupBox_LoadedIntervPlansQuest.Name = "groupBox_LoadedIntervPlansQuest";
            this.groupBox_LoadedIntervPlansQuest.Size = new System.Drawing.Size(882, 558);
            this.groupBox_LoadedIntervPlansQuest.TabIndex = 2;
            this.groupBox_LoadedIntervPlansQuest.TabStop = false;
            this.groupBox_LoadedIntervPlansQuest.Text = "SyroLia Request";
            // 
            // panel_IntervPlansQuestList
            // 
            this.panel_IntervPlansQuestList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_IntervPlansQuestList.Location = new System.Drawing.Point(3, 22);
            this.panel_IntervPlansQuestList.Name = "panel_IntervPlansQuestList";
            this.panel_IntervPlansQuestList.Size = new System.Drawing.Size(876, 533);
            this.panel_IntervPlansQuestList.TabIndex = 11;
            // 
            // menuStrip_Main
            // 
            this.menuStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_File,
            this.menuItem_Print,
            this.menuItem_Info,
            this.menuItem_Settings,
            this.menuItem_Help});
            this.menuStrip_Main.Location = new System.Drawing.Point(0, 0);
            this.menuStrip_Main.Name = "menuStrip_Main";
            this.menuStrip_Main.Size = new System.Drawing.Size(892, 24);
            this.menuStrip_Main.TabIndex = 3;
            // 
            // menuItem_File
            // 
            this.menuItem_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_LoadRequestsFromDefaultFolder,
            this.menuItem_SaveCurrentFileAs,
            this.menuItem_SaveCurrentFileToDefaultLocationAs,
            this.menuItem_OpenDefaultFolder,
            this.menuItem_Exit});
            this.menuItem_File.Name = "menuItem_File";
            this.menuItem_File.Size = new System.Drawing.Size(37, 20);
            this.menuItem_File.Text = "File";
            // 
            // menuItem_LoadRequestsFromDefaultFolder
            // 
            this.menuItem_LoadRequestsFromDefaultFolder.Name = "menuItem_LoadRequestsFromDefaultFolder";
            this.menuItem_LoadRequestsFromDefaultFolder.Size = new System.Drawing.Size(230, 22);
            this.menuItem_LoadRequestsFromDefaultFolder.Text = "&Open File from Default Folder";
            this.menuItem_LoadRequestsFromDefaultFolder.Click += new System.EventHandler(this.menuItem_LoadRequestsFromDefaultFolder_Click);
            // 
            // menuItem_SaveCurrentFileAs
            // 
            this.menuItem_SaveCurrentFileAs.Enabled = false;
            this.menuItem_SaveCurrentFileAs.Name = "menuItem_SaveCurrentFileAs";
            this.menuItem_SaveCurrentFileAs.Size = new System.Drawing.Size(230, 22);
            this.menuItem_SaveCurrentFileAs.Text = "Save &As...";
            this.menuItem_SaveCurrentFileAs.Visible = false;
            this.menuItem_SaveCurrentFileAs.Click += new System.EventHandler(this.menuItem_SaveCurrentFileAs_Click);
            // 
            // menuItem_SaveCurrentFileToDefaultLocationAs
            // 
            this.menuItem_SaveCurrentFileToDefaultLocationAs.Enabled = false;
            this.menuItem_SaveCurrentFileToDefaultLocationAs.Name = "menuItem_SaveCurrentFileToDefaultLocationAs";
            this.menuItem_SaveCurrentFileToDefaultLocationAs.Size = new System.Drawing.Size(230, 22);
            this.menuItem_SaveCurrentFileToDefaultLocationAs.Text = "Save to &Default Folder";
            this.menuItem_SaveCurrentFileToDefaultLocationAs.Click += new System.EventHandler(this.menuItem_SaveCurrentFileToDefaultLocationAs_Click);
            // 
            // menuItem_OpenDefaultFolder
            // 
            this.menuItem_OpenDefaultFolder.Name = "menuItem_OpenDefaultFolder";
            this.menuItem_OpenDefaultFolder.Size = new System.Drawing.Size(230, 22);
            this.menuItem_OpenDefaultFolder.Text = "Default &Folder";
            this.menuItem_OpenDefaultFolder.Click += new System.EventHandler(this.menuItem_OpenDefaultFolder_Click);
            // 
            // menuItem_Exit
            // 
            this.menuItem_Exit.Name = "menuItem_Exit";
            this.menuItem_Exit.Size = new System.Drawing.Size(230, 22);
            this.menuItem_Exit.Text = "E&xit";
            this.menuItem_Exit.Click += new System.EventHandler(this.menuItem_Exit_Click);
            // 
            // menuItem_Print
            // 
            this.menuItem_Print.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_PrintPreviewRequests,
            this.menuItem_PrintRequests,
            this.menuItem_printQuestionnaire});
            this.menuItem_Print.Name = "menuItem_Print";
            this.menuItem_Print.Size = new System.Drawing.Size(44, 20);
            this.menuItem_Print.Text = "Print";
            // 
            // menuItem_PrintPreviewRequests
            // 
            this.menuItem_PrintPreviewRequests.Enabled = false;
            this.menuItem_PrintPreviewRequests.Name = "menuItem_PrintPreviewRequests";
            this.menuItem_PrintPreviewRequests.Size = new System.Drawing.Size(305, 22);
            this.menuItem_PrintPreviewRequests.Text = "Print Pre&view";
            this.menuItem_PrintPreviewRequests.Click += new System.EventHandler(this.menuItem_PrintPreviewRequests_Click);
            // 
            // menuItem_PrintRequests
            // 
            this.menuItem_PrintRequests.Enabled = false;
            this.menuItem_PrintRequests.Name = "menuItem_PrintRequests";
            this.menuItem_PrintRequests.Size = new System.Drawing.Size(305, 22);
            this.menuItem_PrintRequests.Text = "&Print";
            this.menuItem_PrintRequests.Click += new System.EventHandler(this.menuItem_PrintRequests_Click);
            // 
            // menuItem_printQuestionnaire
            // 
            this.menuItem_printQuestionnaire.Enabled = false;
            this.menuItem_printQuestionnaire.Name = "menuItem_printQuestionnaire";
            this.menuItem_printQuestionnaire.Size = new System.Drawing.Size(305, 22);
            this.menuItem_printQuestionnaire.Text = "Print &Questionnaire(Never make this visible)";
            this.menuItem_printQuestionnaire.Visible = false;
            this.menuItem_printQuestionnaire.Click += new System.EventHandler(this.menuItem_printQuestionnaire_Click);
            // 
            // menuItem_Info
            // 
            this.menuItem_Info.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_SessionInfo});
            this.menuItem_Info.Name = "menuItem_Info";
            this.menuItem_Info.Size = new System.Drawing.Size(40, 20);
            this.menuItem_Info.Text = "Info";
            // 
            // menuItem_SessionInfo
            // 
            this.menuItem_SessionInfo.Enabled = false;
            this.menuItem_SessionInfo.Name = "menuItem_SessionInfo";
            this.menuItem_SessionInfo.Size = new System.Drawing.Size(152, 22);
            this.menuItem_SessionInfo.Text = "&Info";
            this.menuItem_SessionInfo.Click += new System.EventHandler(this.menuItem_SessionInfo_Click);
            // 
            // menuItem_Settings
            // 
            this.menuItem_Settings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_DefaultFolderForRequests});
            this.menuItem_Settings.Name = "menuItem_Settings";
            this.menuItem_Settings.Size = new System.Drawing.Size(61, 20);
            this.menuItem_Settings.Text = "Settings";
            // 
            // menuItem_DefaultFolderForRequests
            // 
            this.menuItem_DefaultFolderForRequests.Name = "menuItem_DefaultFolderForRequests";
            this.menuItem_DefaultFolderForRequests.Size = new System.Drawing.Size(281, 22);
            this.menuItem_DefaultFolderForRequests.Text = "Default Folder for Assessment Requests";
            this.menuItem_DefaultFolderForRequests.Click += new System.EventHandler(this.menuItem_DefaultFolderForRequests_Click);
            // 
            // menuItem_Help
            // 
            this.menuItem_Help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_UserManual});
            this.menuItem_Help.Name = "menuItem_Help";
            this.menuItem_Help.Size = new System.Drawing.Size(44, 20);
            this.menuItem_Help.Text = "Help";
            // 
            // menuItem_UserManual
            // 
            this.menuItem_UserManual.Name = "menuItem_UserManual";
            this.menuItem_UserManual.Size = new System.Drawing.Size(152, 22);
            this.menuItem_UserManual.Text = "User &Manual";
            this.menuItem_UserManual.Click += new System.EventHandler(this.menuItem_UserManual_Click);
            // 
            // button_LocateSentRequestsFile
            // 
            this.button_LocateSentRequestsFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_LocateSentRequestsFile.Location = new System.Drawing.Point(682, 591);
            this.button_LocateSentRequestsFile.Name = "button_LocateSentRequestsFile";
            this.button_LocateSentRequestsFile.Size = new System.Drawing.Size(115, 30);
            this.button_LocateSentRequestsFile.TabIndex = 4;
            this.button_LocateSentRequestsFile.Text = "Send File";
            this.button_LocateSentRequestsFile.Click += new System.EventHandler(this.button_SendRequestsFile_Click);
            // 
            // button_Close
            // 
            this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Close.Location = new System.Drawing.Point(803, 591);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(86, 30);
            this.button_Close.TabIndex = 5;
            this.button_Close.Text = "Exit";
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // IntervPlansQuestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 626);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.button_LocateSentRequestsFile);
            this.Controls.Add(this.groupBox_LoadedIntervPlansQuest);
            this.Controls.Add(this.menuStrip_Main);
            this.MainMenuStrip = this.menuStrip_Main;
            this.MinimumSize = new System.Drawing.Size(708, 150);
            this.Name = "IntervPlansQuestForm";
            this.Text = "SyroLia V2.x";
            this.Load += new System.EventHandler(this.IntervPlansQuestForm_Load);
            this.groupBox_LoadedIntervPlansQuest.ResumeLayout(false);
            this.menuStrip_Main.ResumeLayout(false);
            this.menuStrip_Main.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion windows form designer

        #endregion AppMainMenu

        /// <summary>
        /// Windows Forms requires a single-threaded apartment for its common dialogs. Only the
        /// first argument is used as the request file path.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            string firstArg = null;
            if (args != null && args.Length > 0)
            {
                firstArg = args[0];
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ExceptionProcessor.ProcessExceptionsLeavingEventHandlers();

            Application.Run(new IntervPlansQuestForm(firstArg));
        }

        private void menuItem_Exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// true asks the control for a preview, while the Print item passes false to print
        /// directly.
        /// </summary>
        private void menuItem_PrintPreviewRequests_Click(object sender, EventArgs e)
        {
            _sessionPlansQuestControl.PrintOrPreviewRequests(true);
        }

        private void menuItem_PrintRequests_Click(object sender, EventArgs e)
        {
            _sessionPlansQuestControl.PrintOrPreviewRequests(false);
        }

        private void menuItem_SessionInfo_Click(object sender, EventArgs e)
        {
            // Shows session details through the control; this item is enabled only while a request
            // is loaded.
            this._sessionPlansQuestControl.ShowSessionInfo();
        }

        /// <summary>
        /// Only the Save As item is wired to this handler, so the sender test passes null, and
        /// SaveCurrentFile starts in the current file's folder.
        /// </summary>
        private void menuItem_SaveCurrentFileAs_Click(object sender, EventArgs e)
        {
            SaveCurrentFile(sender == menuItem_SaveCurrentFileToDefaultLocationAs ? Settings.CurrSettings.RequestsDatabaseFolderPath : null);
        }

        /// <param name="initialFolderForFileSaveDialog">If it is null or empty string, current file's folder will be used as initial folder.</param>
        private bool SaveCurrentFile(string initialFolderForFileSaveDialog)
        {
            try
            {
                // Find current file path

                string currentFilePath;
                // The loaded session's path comes first. Before any load, the constructor's file
                // can still be saved, which the start-up check needs.
                if (this.CurrentlyLoadedFilePath != string.Empty)
                {
                    currentFilePath = this.CurrentlyLoadedFilePath;
                }
                else if (!string.IsNullOrEmpty(_initialFilePath))
                {
                    currentFilePath = _initialFilePath;
                }
                else return false;

                // A null or empty folder falls back to the folder of the file being copied.
                if (string.IsNullOrEmpty(initialFolderForFileSaveDialog))
                {
                    initialFolderForFileSaveDialog = Path.GetDirectoryName(currentFilePath);
                }

                string newFilePath = null;
                DialogResult dialogResult;
                SaveFileDialog saveFileDialog = HelperFunctions.ShowSaveFileDialog("Save As", initialFolderForFileSaveDialog,
                    currentFilePath, HelperFunctions.FileDialogFilter.SPIROLARequestFiles, true, out dialogResult);

                if (dialogResult != DialogResult.OK)
                {
                    return false;
                }

                newFilePath = saveFileDialog.FileName;

                // Trimmed so the comparison below and the empty check see the same text.
                if (newFilePath == null) newFilePath = string.Empty; else newFilePath = newFilePath.Trim();
                // If user is trying to save it to the same file, we ignore that (actually we report success of the save operation). 
                if (string.Compare(newFilePath, currentFilePath, true) == 0)
                {
                    // Saving onto the same path, case ignored, reports success without copying, so
                    // the folder check accepts it and stops asking.
                    return true;
                }
                if (newFilePath == string.Empty)
                {
                    return false;
                }

                // true overwrites an existing file at the target path.
                System.IO.File.Copy(currentFilePath, newFilePath, true);

                // Clear the read only flag in case the file we were copying from was a "Send to..." file
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(newFilePath);
                // Clears the read-only attribute on the copy, whatever the source's attribute.
                fileInfo.IsReadOnly = false;
                fileInfo.Refresh();

                // With a session, its connection is pointed at the copy, keeping the user name and
                // both passwords, so later saves and the closing check use the new path. Without a
                // session, _initialFilePath moves to the copy instead.
                if (this._plansQuestSessionManager != null)
                {
                    this._plansQuestSessionManager.SessionDBConnectionOptions = SpirolaDataProviderBase.DB.DBConnectionOptions.CreateMSAccessDBConnOptions(this._plansQuestSessionManager.SessionDBConnectionOptions.UserName,
                        this._plansQuestSessionManager.SessionDBConnectionOptions.Password, newFilePath, this._plansQuestSessionManager.SessionDBConnectionOptions.MSAccessDBPassword);

                    // The settings now record the copy as the most recently loaded file.
                    Settings.CurrSettings.MostRecentlyLoadedRequestsFilePath = this._plansQuestSessionManager.SessionDBConnectionOptions.DataSource;
                }
                else
                {
                    _initialFilePath = newFilePath;
                }

                return true;
            }
            catch (Exception exc)
            {
                // Any exception is passed to ExceptionProcessor and reported as a failed save,
                // which makes the folder check ask again.
                ExceptionProcessor.ProcessException(exc, false);
                return false;
            }
        }

        private void menuItem_UserManual_Click(object sender, EventArgs e)
        {
            // The manual is looked up in the application's startup folder.
            string userManualPath = Path.Combine(Application.StartupPath, "User Manual.pdf");
            // Mono (6.6 and later) opens no document through the shell, it only starts executables
            // (mono/mono#17204); there the desktop's opener, xdg-open, is asked.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", "\"" + userManualPath + "\"");
            else
                System.Diagnostics.Process.Start(userManualPath);

        }

        private void menuItem_printQuestionnaire_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Starts the save dialog in the local requests folder; like Save As, it copies the file
        /// and then follows the copy.
        /// </summary>
        private void menuItem_SaveCurrentFileToDefaultLocationAs_Click(object sender, EventArgs e)
        {
            SaveCurrentFile(Settings.CurrSettings.RequestsDatabaseFolderPath);
        }

        /// <summary>
        /// Shown modally. Its result is not read here; any change of folder is left to that form.
        /// </summary>
        private void menuItem_DefaultFolderForRequests_Click(object sender, EventArgs e)
        {
            SelectDefaultRequestsFolderForm f = new SelectDefaultRequestsFolderForm();
            f.ShowDialog();
        }
    }
}
