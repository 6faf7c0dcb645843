/*
 * Designer layout for the save-location dialog: a message label above a bottom-anchored button
 * panel whose four buttons share one click handler; InitControlsAtRuntime later filters and
 * repositions them.
 */
using System.Windows.Forms;
using System;

namespace SyroLia {
    partial class SaveAssessmentRequestsToDefaultFolderMessageBox : Base_Lib.UserControls.FormBase {

        private Base_Lib.UserControls.NorvovikButton button_OpenFromCurrentFolder;
        private Base_Lib.UserControls.NorvovikButton button_SaveToNorvovikRequestsFolder;
        private Base_Lib.UserControls.NorvovikButton button_SaveToNorvovikFolder;
        private Base_Lib.UserControls.NorvovikButton button_Cancel;
        private Base_Lib.UserControls.NorvovikLabel_M label_MessageBoxText;
        private System.Windows.Forms.Panel panel_Buttons;


        private void InitializeComponent() {
            this.label_MessageBoxText = new Base_Lib.UserControls.NorvovikLabel_M();
            this.panel_Buttons = new System.Windows.Forms.Panel();
            this.button_Cancel = new Base_Lib.UserControls.NorvovikButton();
            this.button_OpenFromCurrentFolder = new Base_Lib.UserControls.NorvovikButton();
            this.button_SaveToNorvovikRequestsFolder = new Base_Lib.UserControls.NorvovikButton();
            this.button_SaveToNorvovikFolder = new Base_Lib.UserControls.NorvovikButton();
            this.panel_Buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_MessageBoxText
            // 
            this.label_MessageBoxText.AutoSize = true;
            this.label_MessageBoxText.Location = new System.Drawing.Point(16, 9);
            this.label_MessageBoxText.Name = "label_MessageBoxText";
            this.label_MessageBoxText.Size = new System.Drawing.Size(121, 17);
            this.label_MessageBoxText.TabIndex = 0;
            this.label_MessageBoxText.Text = "Message box text";
            // 
            // panel_Buttons
            // 
            this.panel_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.panel_Buttons.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.panel_Buttons.Controls.Add(this.button_Cancel);
            this.panel_Buttons.Controls.Add(this.button_OpenFromCurrentFolder);
            this.panel_Buttons.Controls.Add(this.button_SaveToNorvovikRequestsFolder);
            this.panel_Buttons.Controls.Add(this.button_SaveToNorvovikFolder);
            this.panel_Buttons.Location = new System.Drawing.Point(5, 46);
            this.panel_Buttons.Name = "panel_Buttons";
            this.panel_Buttons.Size = new System.Drawing.Size(735, 38);
            this.panel_Buttons.TabIndex = 4;
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.Location = new System.Drawing.Point(636, 4);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(93, 30);
            this.button_Cancel.TabIndex = 7;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // button_OpenFromCurrentFolder
            // 
            this.button_OpenFromCurrentFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_OpenFromCurrentFolder.Location = new System.Drawing.Point(451, 4);
            this.button_OpenFromCurrentFolder.Name = "button_OpenFromCurrentFolder";
            this.button_OpenFromCurrentFolder.Size = new System.Drawing.Size(182, 30);
            this.button_OpenFromCurrentFolder.TabIndex = 6;
            this.button_OpenFromCurrentFolder.Text = "Open from Current Folder";
            this.button_OpenFromCurrentFolder.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // button_SaveToNorvovikRequestsFolder
            // 
            this.button_SaveToNorvovikRequestsFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_SaveToNorvovikRequestsFolder.Location = new System.Drawing.Point(255, 4);
            this.button_SaveToNorvovikRequestsFolder.Name = "button_SaveToNorvovikRequestsFolder";
            this.button_SaveToNorvovikRequestsFolder.Size = new System.Drawing.Size(192, 30);
            this.button_SaveToNorvovikRequestsFolder.TabIndex = 5;
            this.button_SaveToNorvovikRequestsFolder.Text = "Save into Default Folder";
            this.button_SaveToNorvovikRequestsFolder.Click += new System.EventHandler(this.button_Button_Click);
            // 
            // button_SaveToNorvovikFolder
            // 
            this.button_SaveToNorvovikFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_SaveToNorvovikFolder.Location = new System.Drawing.Point(75, 4);
            this.button_SaveToNorvovikFolder.Name = "button_SaveToNorvovikFolder";
            this.button_SaveToNorvovikFolder.Size = new System.Drawing.Size(176, 30);
            this.button_SaveToNorvovikFolder.TabIndex = 4;
            this.button_SaveToNorvovikFolder.Text = "Save into Norvovik Folder";
            this.button_SaveToNorvovikFolder.Click += new System.EventHandler(this.button_Button_Click);
            //
            // SaveAssessmentRequestsToDefaultFolderMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(744, 88);
            this.Controls.Add(this.panel_Buttons);
            this.Controls.Add(this.label_MessageBoxText);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(585, 112);
            this.Name = "SaveAssessmentRequestsToDefaultFolderMessageBox";
            this.Text = "Save Request into Default Folder...";
            this.panel_Buttons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
