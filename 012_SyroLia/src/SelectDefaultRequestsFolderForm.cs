using System;
using Base_Lib.Settings;
using Base_Lib;
using System.Windows.Forms;
using Base_Lib.UserControls;

namespace SyroLia {
    //Form contructors and destructor
    public partial class SelectDefaultRequestsFolderForm : Base_Lib.UserControls.FormBase {
        //must implement here
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The text box starts with the stored path, so Ok without browsing saves the same value
        /// again.
        /// </summary>
        public SelectDefaultRequestsFolderForm() {
            InitializeComponent();

            //Add additional initialization that could not be performed in InitializeComponent(); These are outside Framework initialization
            InitControlsAtRuntime();
        }

        //Runtime public methods
        public void InitControlsAtRuntime() {
            //setup controls that will depend on variables at run time, and this method need to be called at run time
            textBox_DefaultFolderForRequestsFiles.Text = Settings.CurrSettings.RequestsDatabaseFolderPath;
        }

        //Overriders
        protected override bool ShouldHideOpeningForm {
            get {
                return false;
            }
        }

        //Form events
        private void button_Ok_Click(object sender, EventArgs e) {
            // Ok stores the text box contents and writes them to the app config. Exit closes
            // without saving.
            Settings.CurrSettings.RequestsDatabaseFolderPath = textBox_DefaultFolderForRequestsFiles.Text;
            Settings.CurrSettings.SaveSettingsToAppConfig();
            this.Close();
        }

        private void button_SelectDefaultFolderForRequestsFiles_Click(object sender, EventArgs e) {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            DialogResult fdlRes = folderDlg.ShowDialog();

            // Cancelling the browser, or an empty selection, keeps the previous path.
            if (fdlRes == DialogResult.OK && !string.IsNullOrEmpty(folderDlg.SelectedPath)) {
                textBox_DefaultFolderForRequestsFiles.Text = folderDlg.SelectedPath;
            }
        }

        private void button_Exit_Click(object sender, EventArgs e) {
            this.Close();
        }

        //Must overrides protected override methods
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
