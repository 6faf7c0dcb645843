/*
 * Shows a modal confirmation dialog with two message lines and five answer buttons, and returns
 * the answer that was clicked. The static show method builds the form: the constructor sets the
 * title and both texts, then re-lays out the form. The labels wrap to the window width, the
 * controls below them shift down by their designer spacing, and the window height is fitted to the
 * buttons and then locked. All buttons share one click handler that stores the answer and closes
 * the form. Closing is refused while no answer is stored, so the caller reads the answer once
 * ShowDialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Base_Lib.UserControls
{
	public class ConfirmOverwritingItemForm : FormBase
	{
		public enum YesNoDialogResult
		{
			Undefined,
			Cancel,
			Yes,
			No,
			YesToAll,
			NoToAll
		};

		protected YesNoDialogResult YesNoResult
		{
			get
			{
				return _yesNoResult;
			}
		}

		/// <summary>
		/// Stays Undefined until a button is clicked, and OnClosing relies on that to block
		/// closing.
		/// </summary>
		protected YesNoDialogResult _yesNoResult = YesNoDialogResult.Undefined;

		private System.ComponentModel.IContainer components = null;

		private NorvovikLabelValue_M label_ItemExistsMessage;
		private NorvovikLabelValue_M label_OverwriteItemConfirmMessage;
		private NorvovikButton button_Yes;
		private NorvovikButton button_No;
		private NorvovikButton button_YesToAll;
		private NorvovikButton button_NoToAll;
		private System.Windows.Forms.PictureBox pictureBox_Warning;
		private NorvovikButton button_Cancel;
	
		protected ConfirmOverwritingItemForm( string itemExistsText, string overwriteItemConfirmMessage, string title )
		{
			InitializeComponent();

			this.Text = title;

			label_ItemExistsMessage.Text = itemExistsText;
			label_OverwriteItemConfirmMessage.Text = overwriteItemConfirmMessage;

			InitControlsAtRuntime();
		}

		protected void InitControlsAtRuntime()
		{
			// A trick to make the window wrap the controls:
			// Unlock Size temporarily:
			this.MinimumSize = new System.Drawing.Size( 0, 0 );
			this.MaximumSize = new System.Drawing.Size( 0, 0 );


			// The gaps are measured before the labels resize so they can be reapplied after
			// wrapping; with the designer positions, the gap between the labels is 36 - (9 + 17) =
			// 10 px.
			int dsHidden = label_OverwriteItemConfirmMessage.Top - label_ItemExistsMessage.Bottom;
			int doButs = button_Yes.Top - label_OverwriteItemConfirmMessage.Bottom;
			int dcHidden = ClientRectangle.Bottom - button_Yes.Bottom;

			// Caps each label at the client width minus its left offset and a 10 px margin; a
			// height of 0 sets no height cap, so long text wraps onto more lines.
			label_ItemExistsMessage.MaximumSize = new Size( ClientSize.Width - label_ItemExistsMessage.Left - 10, 0 );
			label_OverwriteItemConfirmMessage.MaximumSize = new Size( ClientSize.Width - label_OverwriteItemConfirmMessage.Left - 10, 0 );
			HelperFunctions.SizeLabelToWrappedText( label_ItemExistsMessage );
			HelperFunctions.SizeLabelToWrappedText( label_OverwriteItemConfirmMessage );

			// Keep the original spacing below the wrapped labels:
			label_OverwriteItemConfirmMessage.Top = label_ItemExistsMessage.Bottom + dsHidden;

			// All buttons take the Yes button's top so the row moves as one.
			button_Yes.Top = label_OverwriteItemConfirmMessage.Bottom + doButs;
			button_No.Top = button_Yes.Top;
			button_YesToAll.Top = button_Yes.Top;
			button_NoToAll.Top = button_Yes.Top;
			button_Cancel.Top = button_Yes.Top;

			// Keeps the width and sets the height to the button bottom plus the original bottom
			// margin.
			ClientSize = new System.Drawing.Size( ClientSize.Width, button_Yes.Bottom + dcHidden );

			// Fix size in runtime:
			this.MinimumSize = Size;
			// Equal minimum and maximum sizes stop the user resizing the window.
			this.MaximumSize = Size;

		}

		public static YesNoDialogResult ShowConfirmOverwritingItemSialog( string itemExistsText, string overwriteItemConfirmMessage, string title )
		{
			ConfirmOverwritingItemForm form = new ConfirmOverwritingItemForm( itemExistsText, overwriteItemConfirmMessage, title );

			// Blocks until the form closes, which only a button click permits.
			form.ShowDialog();
            
			return form.YesNoResult;
		}

		protected override bool ShouldHideOpeningForm
		{
			get { return false; }
		}

		protected override void OnClosing( CancelEventArgs e )
		{
			// Undefined means no button has chosen an answer, for example a title-bar close, so
			// the close is cancelled.
			if ( _yesNoResult == YesNoDialogResult.Undefined )
			{
				e.Cancel = true;
			}
			else
				base.OnClosing( e );
		}

		private void button_Button_Click( object sender, EventArgs e )
		{
			// Any sender other than the four answer buttons, which here is the Cancel button, maps
			// to Cancel.
			if ( sender == button_Yes )
				_yesNoResult = YesNoDialogResult.Yes;
			else if ( sender == button_No )
				_yesNoResult = YesNoDialogResult.No;
			else if ( sender == button_YesToAll )
				_yesNoResult = YesNoDialogResult.YesToAll;
			else if ( sender == button_NoToAll )
				_yesNoResult = YesNoDialogResult.NoToAll;
			else
				_yesNoResult = YesNoDialogResult.Cancel;

			Close();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
            this.label_ItemExistsMessage = new NorvovikLabelValue_M();
            this.label_OverwriteItemConfirmMessage = new NorvovikLabelValue_M();
            this.button_Yes = new NorvovikButton();
            this.button_No = new NorvovikButton();
            this.button_YesToAll = new NorvovikButton();
            this.button_NoToAll = new NorvovikButton();
            this.pictureBox_Warning = new System.Windows.Forms.PictureBox();
            this.button_Cancel = new NorvovikButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Warning)).BeginInit();
            this.SuspendLayout();
            // 
            // label_ItemExistsMessage
            // 
            this.label_ItemExistsMessage.AutoSize = true;
            this.label_ItemExistsMessage.Location = new System.Drawing.Point(68, 9);
            this.label_ItemExistsMessage.Name = "label_ItemExistsMessage";
            this.label_ItemExistsMessage.Size = new System.Drawing.Size(143, 17);
            this.label_ItemExistsMessage.TabIndex = 12;
            this.label_ItemExistsMessage.Text = "Item exists message";
            // 
            // label_OverwriteItemConfirmMessage
            // 
            this.label_OverwriteItemConfirmMessage.AutoSize = true;
            this.label_OverwriteItemConfirmMessage.Location = new System.Drawing.Point(68, 36);
            this.label_OverwriteItemConfirmMessage.Name = "label_OverwriteItemConfirmMessage";
            this.label_OverwriteItemConfirmMessage.Size = new System.Drawing.Size(252, 17);
            this.label_OverwriteItemConfirmMessage.TabIndex = 13;
            this.label_OverwriteItemConfirmMessage.Text = "Overwrite item confirmation message";
            // 
            // button_Yes
            // 
            this.button_Yes.Location = new System.Drawing.Point(70, 68);
            this.button_Yes.Name = "button_Yes";
            this.button_Yes.Size = new System.Drawing.Size(88, 25);
            this.button_Yes.TabIndex = 14;
            this.button_Yes.Text = "Yes";
            this.button_Yes.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // button_No
            // 
            this.button_No.Location = new System.Drawing.Point(162, 68);
            this.button_No.Name = "button_No";
            this.button_No.Size = new System.Drawing.Size(88, 25);
            this.button_No.TabIndex = 15;
            this.button_No.Text = "No";
            this.button_No.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // button_YesToAll
            // 
            this.button_YesToAll.Location = new System.Drawing.Point(254, 68);
            this.button_YesToAll.Name = "button_YesToAll";
            this.button_YesToAll.Size = new System.Drawing.Size(118, 25);
            this.button_YesToAll.TabIndex = 16;
            this.button_YesToAll.Text = "Yes to All";
            this.button_YesToAll.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // button_NoToAll
            // 
            this.button_NoToAll.Location = new System.Drawing.Point(376, 68);
            this.button_NoToAll.Name = "button_NoToAll";
            this.button_NoToAll.Size = new System.Drawing.Size(118, 25);
            this.button_NoToAll.TabIndex = 17;
            this.button_NoToAll.Text = "No to All";
            this.button_NoToAll.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // pictureBox_Warning
            // 
            this.pictureBox_Warning.Location = new System.Drawing.Point(12, 12);
            this.pictureBox_Warning.Name = "pictureBox_Warning";
            this.pictureBox_Warning.Size = new System.Drawing.Size(50, 50);
            this.pictureBox_Warning.TabIndex = 18;
            this.pictureBox_Warning.TabStop = false;
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(498, 68);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(106, 25);
            this.button_Cancel.TabIndex = 19;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // ConfirmOverwritingItemForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(617, 98);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.pictureBox_Warning);
            this.Controls.Add(this.button_NoToAll);
            this.Controls.Add(this.button_YesToAll);
            this.Controls.Add(this.button_No);
            this.Controls.Add(this.button_Yes);
            this.Controls.Add(this.label_OverwriteItemConfirmMessage);
            this.Controls.Add(this.label_ItemExistsMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmOverwritingItemForm";
            this.Text = "Confirm Replace";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Warning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
