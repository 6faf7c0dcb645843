/*
 * Asks where an assessment request file should live and returns the clicked button as a flag. The
 * static Show method builds the form, and its constructor turns the mode, the temp-folder state
 * and a caller flag into a set of button flags. InitControlsAtRuntime then lays out only those
 * buttons right to left, writes the matching message, and locks the form to the size the wrapped
 * text needs. A click records its flag and closes the form, and the static method reads it once
 * the modal call returns.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Drawing;

namespace SyroLia {
    public partial class SaveAssessmentRequestsToDefaultFolderMessageBox : Base_Lib.UserControls.FormBase {

        /// <summary>
        /// Bit flags let the constructor combine buttons into one set, and their numeric order
        /// fixes the right-to-left layout order.
        /// </summary>
        [Flags]
        public enum Buttons {
            None = 0,
            SaveToSpriolaFolderForRequests = 0x1,
            SaveToSpriolaRequestsDefaultFolder = 0x2,
            LeaveFileInCurrentFolder = 0x4,
            Cancel = 0x8
        }

        public enum Mode {
            ApplicationStarts,
            ApplicationCloses
        }

        protected Buttons _buttonsToDisplay = Buttons.None;
        /// <summary>
        /// Stays None unless one of the four buttons is clicked, so closing the form any other way
        /// returns None.
        /// </summary>
        protected Buttons _selectedButton = Buttons.None;

        protected Mode _mode;
        protected bool _isFileInTempFolder;
        protected string _openedFileName;

        public Buttons SelectedButton {
            get { return _selectedButton; }
        }

        private System.ComponentModel.IContainer components = null;

        protected SaveAssessmentRequestsToDefaultFolderMessageBox(Mode mode, bool displaySaveToNorvovikFolderButton,
                                                                    bool isFileInTempFolder, string openedFileName) {
            InitializeComponent();

            this._mode = mode; this._isFileInTempFolder = isFileInTempFolder; this._openedFileName = openedFileName;

            _buttonsToDisplay = Buttons.None;
            // Cancel replaces the leave/open button only when starting with the file in the temp
            // folder; every other case offers keeping the file where it is.
            if (_mode == Mode.ApplicationStarts && _isFileInTempFolder) {
                _buttonsToDisplay |= Buttons.Cancel;
            } else {
                _buttonsToDisplay |= Buttons.LeaveFileInCurrentFolder;
            }
            _buttonsToDisplay |= Buttons.SaveToSpriolaRequestsDefaultFolder;
            if (displaySaveToNorvovikFolderButton) {
                _buttonsToDisplay |= Buttons.SaveToSpriolaFolderForRequests;
            }

            InitControlsAtRuntime();
        }

        public static Buttons ShowSaveRequestsToDefaultFolderMessageBox(Mode mode, bool displaySaveToNorvovikFolderButton, bool isFileInTempFolder,
                                                                        string openedFileName) {
            SaveAssessmentRequestsToDefaultFolderMessageBox mb = new SaveAssessmentRequestsToDefaultFolderMessageBox(mode, displaySaveToNorvovikFolderButton,
                                                                                                                    isFileInTempFolder, openedFileName);
            // Blocks until a click handler closes the form; SelectedButton then holds the choice.
            mb.ShowDialog();
            return mb.SelectedButton;
        }

        public void InitControlsAtRuntime() {
            Array buttonValues = Enum.GetValues(typeof(Buttons));

            int spacingBetweenButtons;
            int newX;

            //setup buttons
            panel_Buttons.Controls.Clear();
            // Layout starts from the designer positions: the right edge is 50 px left of Cancel's
            // right edge (729 - 50 = 679), and the gap is the designer gap 636 - 633 = 3 px.
            newX = button_Cancel.Right;
            spacingBetweenButtons = button_Cancel.Left - button_OpenFromCurrentFolder.Right;
            int cancelFlashMessageButtonX = newX - 50;
            // Walks flags from highest to lowest; None matches no bit and is skipped. Example,
            // start-from-temp with the Norvovik button: Cancel lands at 586, default folder at
            // 391, Norvovik folder at 212, leaving the edge at 209.
            for (int i = buttonValues.Length-1;i>=0;i--) {
                Buttons bt = (Buttons)buttonValues.GetValue(i);
                if ((_buttonsToDisplay & bt) > 0) {
                    string bText = null;
                    Button currButton;
                    if (bt == Buttons.Cancel) {
                        currButton = button_Cancel;
                    } else if (bt == Buttons.LeaveFileInCurrentFolder) {
                        currButton = button_OpenFromCurrentFolder;
                        // The designer text suits opening; on close the same button offers leaving
                        // the file instead.
                        if (_mode == Mode.ApplicationCloses) {
                            bText = "Leave File in Current Folder";
                        }
                    } else if (bt == Buttons.SaveToSpriolaFolderForRequests) {
                        currButton = button_SaveToNorvovikFolder;
                    } else {
                        currButton = button_SaveToNorvovikRequestsFolder;
                    }
                    if (bText != null) {
                        currButton.AutoSizeMode = AutoSizeMode.GrowAndShrink; currButton.Text = bText; }
                    currButton.Location = new System.Drawing.Point(cancelFlashMessageButtonX - currButton.Size.Width, currButton.Location.Y);
                    panel_Buttons.Controls.Add(currButton);
                    cancelFlashMessageButtonX = currButton.Location.X - spacingBetweenButtons;
                }
            }
            // Width spans Cancel's right edge to the leftmost button plus 50 px, never under 600;
            // in the example 729 - 209 + 50 = 570, so 600 is used.
            this.Width = Math.Max(newX - cancelFlashMessageButtonX + 50, 600);

            StringBuilder messageText = new StringBuilder(2000);
            if (_mode == Mode.ApplicationStarts && _isFileInTempFolder) {
                messageText.Append("Before the assessment request is opened, you have to save the file into a default folder!");
            } else {
                messageText.Append("File '"); messageText.Append(_openedFileName); messageText.Append("' is not in default folder for assessment requests."); messageText.Append(Environment.NewLine);
                if (_mode == Mode.ApplicationStarts) {
                    messageText.Append("You can either open the file from current location, or or you can save the file into a default folder for assessment requests (recommended), after which the file will open!");
                } else {
                    messageText.Append("You can either leave the file in current location, or you can save the file into a default folder for assessment requests (recommended), before the application is closed!");
                }
            }

            // Pins the width before the label wraps, so the wrap width is known, while the height
            // stays free up to 3000.
            this.MinimumSize = new Size(this.Width, 0) ; this.MaximumSize = new Size(this.Width, 3000);
            label_MessageBoxText.AutoSize = true; label_MessageBoxText.MaximumSize = new Size(this.Width - label_MessageBoxText.Left - 50, 3000);
            label_MessageBoxText.Text = messageText.ToString();
            Base_Lib.HelperFunctions.SizeLabelToWrappedText(label_MessageBoxText);
            // Fits the client height so the bottom-anchored button panel sits 10 px below the
            // wrapped text, then freezes the size so it cannot be resized.
            this.SetClientSizeCore(this.ClientSize.Width, label_MessageBoxText.Bottom + 10 + panel_Buttons.Height);
            this.MaximumSize = this.Size; this.MinimumSize = this.Size;
        }

        //Overriders

        protected override bool ShouldHideOpeningForm {
            get {
                return false;
            }
        }

        //Form events
        private void button_Button_Click(object sender, EventArgs e) {
            // Maps the clicked control back to its flag; this must match the mapping in
            // InitControlsAtRuntime.
            if (sender == button_Cancel) {
                _selectedButton = Buttons.Cancel;
            } else if (sender == button_OpenFromCurrentFolder) {
                _selectedButton = Buttons.LeaveFileInCurrentFolder;
            } else if (sender == button_SaveToNorvovikFolder) {
                _selectedButton = Buttons.SaveToSpriolaFolderForRequests;
            } else if (sender == button_SaveToNorvovikRequestsFolder) {
                _selectedButton = Buttons.SaveToSpriolaRequestsDefaultFolder;
            } else {
                // Any other sender leaves the form open and the selection unchanged.
                return;
            }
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
