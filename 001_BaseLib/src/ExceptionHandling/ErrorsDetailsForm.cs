/*
 * Shows a modal dialog for a NorvovikErrorInfo with the general message always visible, the
 * detailed message in a lower panel that can be collapsed, and an option to save both messages to
 * an XML file. The constructor fills in the texts and decides whether there are details to offer.
 * On Load the designer height is taken as the expanded height, a collapsed height is computed from
 * it, and the form starts collapsed. The Details button toggles between the two heights through
 * ShowHideDetails. NorvovikErrorInfo carries the exception, both messages, the error time and
 * whether it counts as a database error.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Base_Lib.UserControls;

namespace Base_Lib.ExceptionHandling
{
	public class ErrorsDetailsForm : FormBase
	{
		private bool _shouldDisplayErrorDetails;
		private string _buttonTextIfShowDetails;
		private string _buttonTextIfHideDetails;
		private int _formsHeight_NoDetails;
		private int _formsHeight_WithDetails;
        private NorvovikErrorInfo _norvovikError;

        private NorvovikButtonErrorMessages button_Details;
        private NorvovikButtonErrorMessages button_SaveErrors;
        private Panel panel_GeneralErrors;
        private NorvovikErrorMessageTextBox textBox_GeneralErrorMessage;
        private Panel panel_DetailedErrors;
        private NorvovikErrorMessageTextBox textBox_DetailedErrorMessage;
        private System.ComponentModel.IContainer components = null;

        public class NorvovikErrorInfo 
        {
            protected Exception _thrownException;
            protected System.Data.OleDb.OleDbException _dbException;
            protected bool _isDatabaseError;

            protected string _detailedErrorMessage;
            protected string _generalErrorMessage;
            protected DateTime _errorTime;

            public NorvovikErrorInfo(Exception thrownException, string errorMessage, DateTime errorTime)
                : this(thrownException, null, errorMessage, errorTime)
            {
            }

            public NorvovikErrorInfo(Exception thrownException, string generalErrorMessage, string detailedErrorMessage,
                                    DateTime errorTime)
            {
                _thrownException = thrownException;
                // The as-cast leaves DBException null for anything other than an OleDbException.
                _dbException = _thrownException as System.Data.OleDb.OleDbException;

                // With no general message, the detailed text becomes the general one and the
                // details stay null; the three-argument constructor always takes this path.
                if (generalErrorMessage == null)
                {
                    _generalErrorMessage = detailedErrorMessage;
                }
                else
                {
                    _generalErrorMessage = generalErrorMessage;
                    _detailedErrorMessage = detailedErrorMessage;
                }

                _errorTime = errorTime;
            }

            public Exception ThrownException
            {
                get { return _thrownException; }
            }

            public System.Data.OleDb.OleDbException DBException
            {
                get { return _dbException; }
            }

            public string DetailedErrorMessage
            {
                get { return _detailedErrorMessage; }
            }

            public string GeneralErrorMessage
            {
                get { return _generalErrorMessage; }
            }

            public DateTime ErrorTime
            {
                get { return _errorTime; }
            }

            public bool IsDatabaseError
            {
                get
                {
                    // An OleDbException makes this true whatever the stored flag says.
                    if (_dbException != null)
                        return true;

                    return _isDatabaseError;
                }
                set
                {
                    // Once true it cannot be set back: assigning false to an error that is already
                    // a database error keeps it true.
                    if(IsDatabaseError)
                        _isDatabaseError = true;
                    else
                        _isDatabaseError = value;
                }
            }
        }

		protected ErrorsDetailsForm(NorvovikErrorInfo norvovikError)
		{
			InitializeComponent();

			_norvovikError = norvovikError;

			// Details are offered only when the detailed text is neither null nor empty.
			_shouldDisplayErrorDetails =
				_norvovikError.DetailedErrorMessage != null &&
				_norvovikError.DetailedErrorMessage != string.Empty;

			InitControlsAtRuntime();
		}
        
        public override FormBase OpeningForm
        {
            get
            {
                // If the opening form is hidden, that form's own OpeningForm is returned instead.
                FormBase ofb = base.OpeningForm;
                if(ofb == null)
                    return null;

                if (ofb.Visible)
                    return ofb;
                else
                    return ofb.OpeningForm;
            }
        }

		protected override bool ShouldHideOpeningForm
		{
            get { return false; }
		}

        public static void Show(NorvovikErrorInfo norvovikError)
        {
            ErrorsDetailsForm edf = new ErrorsDetailsForm(norvovikError);
            edf.ShowDialog();
        }

		#region Init UI

		private void InitControlsAtRuntime()
		{
			Text = _norvovikError.IsDatabaseError ? "Database Operation Error" : "Error";

			_buttonTextIfShowDetails = "Show Details";
			_buttonTextIfHideDetails = "Hide Details";

			button_Details.Text = _buttonTextIfShowDetails;

			textBox_GeneralErrorMessage.Text = _norvovikError.GeneralErrorMessage;
			textBox_DetailedErrorMessage.Text = _norvovikError.DetailedErrorMessage;

			if (!_shouldDisplayErrorDetails)
			{
				button_Details.Visible = false;
                // With no details, the Save button moves into the hidden Details button's place at
                // (6, 248).
                button_SaveErrors.Location = button_Details.Location;
			}
		}

		private void button_Details_Click(object sender, EventArgs e)
		{
			// The button's caption doubles as the toggle state.
			ShowHideDetails(button_Details.Text == _buttonTextIfShowDetails);
		}


		/// <param name="showDetails">True  - show error details
		/// False - Hide error details
		/// </param>
		protected void ShowHideDetails(bool showDetails)
		{
			int newHeight;

			if (showDetails && _shouldDisplayErrorDetails)
			{
				button_Details.Text = _buttonTextIfHideDetails;
				newHeight = _formsHeight_WithDetails;
			}
			else
			{
				button_Details.Text = _buttonTextIfShowDetails;
				newHeight = _formsHeight_NoDetails;
			}

			panel_DetailedErrors.Visible = showDetails;

			// Setting the minimum and maximum to the same size stops the user from resizing the
			// dialog at either height.
			Size newSize = new Size(Size.Width, newHeight);
			Size = newSize;
			MinimumSize = newSize;
			MaximumSize = newSize;
		}


		private void DBErrorsDetailsForm_Load(object sender, EventArgs e)
		{
			// This reads the designer layout as the expanded height, so it must run before the
			// first ShowHideDetails shrinks the form.
			_formsHeight_WithDetails = Height;
            // Removes the client area from the details panel's top downward: with the designer's
            // 424 client height and the panel at 284, the form loses 140 pixels.
            _formsHeight_NoDetails = Height - (ClientSize.Height - panel_DetailedErrors.Top); 
			
			ShowHideDetails(false);
		}
		#endregion


		private void button_SaveErrors_Click(object sender, EventArgs e)
		{
			XmlDocument xmlDoc = new XmlDocument();

			// xml decliration
			XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "unicode", null);
			xmlDoc.InsertBefore(xmlDeclaration, xmlDoc.DocumentElement);

			// root element
			XmlElement rootElem = xmlDoc.CreateElement("DBError");
			xmlDoc.AppendChild(rootElem);

			XmlAttribute timeAttr = xmlDoc.CreateAttribute("ErrorTime");
			// The time is written with the current culture's default DateTime format.
			timeAttr.Value = _norvovikError.ErrorTime.ToString();
			rootElem.Attributes.Append(timeAttr);

			XmlElement errorSection = null;

            if(_norvovikError.GeneralErrorMessage != null)
            {
                errorSection = xmlDoc.CreateElement("GeneralErrorDescription");
                // A newline before and after each message puts the text on its own lines inside
                // the element.
                errorSection.InnerText = string.Format("{0}{1}{0}", Environment.NewLine, _norvovikError.GeneralErrorMessage);
                rootElem.AppendChild(errorSection);
            }

			if (_norvovikError.DetailedErrorMessage != null)
			{
				errorSection = xmlDoc.CreateElement("DetailedErrorDescription");
				errorSection.InnerText = string.Format("{0}{1}{0}", Environment.NewLine, _norvovikError.DetailedErrorMessage);
				rootElem.AppendChild(errorSection);
			}

			SaveFileDialog saveFD = new SaveFileDialog();
			saveFD.Filter = "XML Files ( *.xml )| *.xml";
			saveFD.FilterIndex = 1;
			saveFD.OverwritePrompt = true;

			// Nothing is written if the dialog is cancelled; a failed save is reported in a
			// message box and not rethrown.
			if (saveFD.ShowDialog() == DialogResult.OK)
			{
				string fileName = saveFD.FileName;

				try
				{
					xmlDoc.Save(fileName);
					CustomMessageBox.Show("The file was saved!", "File saved...");
				}
				catch (Exception ex)
				{
					CustomMessageBox.Show(ex.Message, "Error details...");
				}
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

		#region Windows Form Designer code

		private void InitializeComponent()
		{
			this.button_Details = new Base_Lib.UserControls.NorvovikButtonErrorMessages();
			this.button_SaveErrors = new Base_Lib.UserControls.NorvovikButtonErrorMessages();
			this.panel_GeneralErrors = new System.Windows.Forms.Panel();
			this.textBox_GeneralErrorMessage = new Base_Lib.UserControls.NorvovikErrorMessageTextBox();
			this.panel_DetailedErrors = new System.Windows.Forms.Panel();
			this.textBox_DetailedErrorMessage = new Base_Lib.UserControls.NorvovikErrorMessageTextBox();
			this.panel_GeneralErrors.SuspendLayout();
			this.panel_DetailedErrors.SuspendLayout();
			this.SuspendLayout();
			// 
			// button_Details
			// 
			this.button_Details.Location = new System.Drawing.Point(6, 248);
			this.button_Details.Name = "button_Details";
			this.button_Details.Size = new System.Drawing.Size(112, 30);
			this.button_Details.TabIndex = 2;
			this.button_Details.Tag = "";
			this.button_Details.Text = "View details";
			this.button_Details.Click += new System.EventHandler(this.button_Details_Click);
			// 
			// button_SaveErrors
			// 
			this.button_SaveErrors.Location = new System.Drawing.Point(124, 248);
			this.button_SaveErrors.Name = "button_SaveErrors";
			this.button_SaveErrors.Size = new System.Drawing.Size(112, 30);
			this.button_SaveErrors.TabIndex = 3;
			this.button_SaveErrors.Text = "Save to a file";
			this.button_SaveErrors.Click += new System.EventHandler(this.button_SaveErrors_Click);
			// 
			// panel_GeneralErrors
			// 
			this.panel_GeneralErrors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel_GeneralErrors.Controls.Add(this.textBox_GeneralErrorMessage);
			this.panel_GeneralErrors.Location = new System.Drawing.Point(6, 12);
			this.panel_GeneralErrors.Name = "panel_GeneralErrors";
			this.panel_GeneralErrors.Size = new System.Drawing.Size(737, 230);
			this.panel_GeneralErrors.TabIndex = 4;
			// 
			// textBox_GeneralErrorMessage
			// 
			this.textBox_GeneralErrorMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox_GeneralErrorMessage.Location = new System.Drawing.Point(0, 0);
			this.textBox_GeneralErrorMessage.Name = "textBox_GeneralErrorMessage";
			this.textBox_GeneralErrorMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_GeneralErrorMessage.Size = new System.Drawing.Size(737, 230);
			this.textBox_GeneralErrorMessage.TabIndex = 1;
			// 
			// panel_DetailedErrors
			// 
			this.panel_DetailedErrors.Controls.Add(this.textBox_DetailedErrorMessage);
			this.panel_DetailedErrors.Location = new System.Drawing.Point(6, 284);
			this.panel_DetailedErrors.Name = "panel_DetailedErrors";
			this.panel_DetailedErrors.Size = new System.Drawing.Size(737, 135);
			this.panel_DetailedErrors.TabIndex = 5;
			// 
			// textBox_DetailedErrorMessage
			// 
			this.textBox_DetailedErrorMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox_DetailedErrorMessage.Location = new System.Drawing.Point(0, 0);
			this.textBox_DetailedErrorMessage.Name = "textBox_DetailedErrorMessage";
			this.textBox_DetailedErrorMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_DetailedErrorMessage.Size = new System.Drawing.Size(737, 135);
			this.textBox_DetailedErrorMessage.TabIndex = 2;
			// 
			// ErrorsDetailsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(748, 424);
			this.Controls.Add(this.panel_DetailedErrors);
			this.Controls.Add(this.panel_GeneralErrors);
			this.Controls.Add(this.button_SaveErrors);
			this.Controls.Add(this.button_Details);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ErrorsDetailsForm";
			this.Text = "Error";
			this.TopMost = false;
			this.Load += new System.EventHandler(this.DBErrorsDetailsForm_Load);
			this.panel_GeneralErrors.ResumeLayout(false);
			this.panel_GeneralErrors.PerformLayout();
			this.panel_DetailedErrors.ResumeLayout(false);
			this.panel_DetailedErrors.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
