/*
 * Shows a modal dialog where the user enters or edits one instruction line, prefilled with a given
 * value. The static opener builds the form, copies the initial value into the text box, shows it
 * modally and returns the form so the caller can read InstructionLine afterwards. Ok trims
 * trailing whitespace and rejects empty input before storing the result and setting
 * DialogResult.OK, while Cancel just closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Base_Lib;
using Base_Lib.UserControls;

namespace BelviVex.Intervention.Forms
{
    public class AddModifyInstrLineToCoverPageForm : FormBase
    {
        private NorvovikButton button_Cancel;
        private NorvovikButton button_Ok;
        private NorvovikGroupBox groupBox_Main;
        private NorvovikLabel_M label_InstructionLine;
        private NorvovikMultiLineTextBox textBox_InstructionLine;
        private System.ComponentModel.IContainer components = null;

        protected string _currInstrLine;
        /// <summary>
        /// Stays empty unless Ok passes validation, so callers get an empty string after Cancel or
        /// closing the window.
        /// </summary>
        protected string _finalInstrLine = string.Empty;

        protected AddModifyInstrLineToCoverPageForm(string initialInstrLine)
        {
            InitializeComponent();

            // Must be set before InitControlsAtRuntime, which copies it into the text box.
            _currInstrLine = initialInstrLine;

            InitControlsAtRuntime();
        }

        public static AddModifyInstrLineToCoverPageForm OpenAddModifyInstrLineToCoverPageForm(string initialInstrLine)
        {
            AddModifyInstrLineToCoverPageForm instrLineForm = new AddModifyInstrLineToCoverPageForm(initialInstrLine);

            // Blocks until the dialog closes, after which the returned form still exposes
            // InstructionLine and DialogResult.
            instrLineForm.ShowDialog();

            return instrLineForm;
        }

        protected void InitControlsAtRuntime()
        {
            textBox_InstructionLine.Text = _currInstrLine;
        }

        protected override bool ShouldHideOpeningForm
        {
            get { return false; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            button_Cancel = new NorvovikButton();
            button_Ok = new NorvovikButton();
            groupBox_Main = new NorvovikGroupBox();
            label_InstructionLine = new NorvovikLabel_M();
            textBox_InstructionLine = new NorvovikMultiLineTextBox();
            groupBox_Main.SuspendLayout();
            SuspendLayout();
            // 
            // button_Cancel
            // 
            button_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button_Cancel.Location = new Point(307, 188);
            button_Cancel.Name = "button_Cancel";
            button_Cancel.Size = new Size(98, 30);
            button_Cancel.TabIndex = 65;
            button_Cancel.Text = "Cancel";
            button_Cancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // button_Ok
            // 
            button_Ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button_Ok.Location = new Point(199, 188);
            button_Ok.Name = "button_Ok";
            button_Ok.Size = new Size(98, 30);
            button_Ok.TabIndex = 64;
            button_Ok.Text = "Ok";
            button_Ok.Click += new EventHandler(buttonOk_Click);
            // 
            // groupBox_Main
            // 
            groupBox_Main.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox_Main.Controls.Add(label_InstructionLine);
            groupBox_Main.Controls.Add(textBox_InstructionLine);
            groupBox_Main.Location = new Point(4, 1);
            groupBox_Main.Name = "groupBox_Main";
            groupBox_Main.Size = new Size(559, 181);
            groupBox_Main.TabIndex = 66;
            groupBox_Main.TabStop = false;
            // 
            // label_InstructionLine
            // 
            label_InstructionLine.AutoSize = true;
            label_InstructionLine.Location = new Point(11, 18);
            label_InstructionLine.Name = "label_InstructionLine";
            label_InstructionLine.Size = new Size(98, 17);
            label_InstructionLine.TabIndex = 65;
            label_InstructionLine.Text = "Intruction Line";
            // 
            // textBox_InstructionLine
            // 
            textBox_InstructionLine.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox_InstructionLine.Location = new Point(8, 43);
            textBox_InstructionLine.MinimumSize = new Size(400, 20);
            textBox_InstructionLine.Name = "textBox_InstructionLine";
            textBox_InstructionLine.ScrollBars = ScrollBars.Both;
            textBox_InstructionLine.Size = new Size(545, 132);
            textBox_InstructionLine.TabIndex = 64;
            // 
            // AddModifyInstrLineToCoverPageForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(566, 224);
            Controls.Add(groupBox_Main);
            Controls.Add(button_Cancel);
            Controls.Add(button_Ok);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(574, 258);
            Name = "AddModifyInstrLineToCoverPageForm";
            Text = "Instruction Line";
            groupBox_Main.ResumeLayout(false);
            groupBox_Main.PerformLayout();
            ResumeLayout(false);
        }

        // Properties

        public string InstructionLine
        {
            get
            {
                return _finalInstrLine;
            }
        }

        // Event Handlers

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Only trailing whitespace is removed, so "  text \n" becomes "  text"; writing it
            // back shows the user what will be saved.
            _currInstrLine = textBox_InstructionLine.Text.TrimEnd();
            textBox_InstructionLine.Text = _currInstrLine;

            // Input of only spaces or newlines trims to empty and is rejected here, keeping the
            // dialog open.
            if (_currInstrLine == string.Empty)
            {
                CustomMessageBox.Show("The 'Instruction Line' text box cannot be empty", "Invalid input...");
                textBox_InstructionLine.Focus();
                return;
            }

            _finalInstrLine = _currInstrLine;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Leaves the stored line empty and does not set DialogResult.OK.
            Close();
        }
    }
}
