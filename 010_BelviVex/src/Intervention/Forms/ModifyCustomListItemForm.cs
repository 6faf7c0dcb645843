/*
 * Opens modally through the static opener and shows the list value's current text under a caption
 * naming its data type. On OK it writes the trimmed text back into the same list item object;
 * Cancel or closing the window writes nothing. The caller reads DialogResult on the returned form
 * to learn which happened.
 */
using System;
using System.Windows.Forms;
using Base_Lib.UserControls;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    /// <summary>
    /// Dialog that edits the text of one list value of a custom data type. The item takes the new
    /// text only when OK is pressed.
    /// </summary>
    public class ModifyCustomListItemForm : FormBase
    {
        private NorvovikLabel_M label_ListItemName;
        private NorvovikSingleLineTextBox textBox_ListItemName;
        private NorvovikButton button_Ok;
        private NorvovikButton button_Cancel;

        protected CustomDataType _customDataType;
        protected CustomDataType.CustomListItem _customListItem;

        protected ModifyCustomListItemForm(CustomDataType customDataType, CustomDataType.CustomListItem customListItem)
        {
            _customDataType = customDataType;
            _customListItem = customListItem;
            InitializeComponent();
            Text = String.Format("Value of {0}", customDataType.DisplayName);
            textBox_ListItemName.Text = customListItem.ListItemName;
        }

        private void InitializeComponent()
        {
            this.label_ListItemName = new NorvovikLabel_M();
            this.textBox_ListItemName = new NorvovikSingleLineTextBox();
            this.button_Ok = new NorvovikButton();
            this.button_Cancel = new NorvovikButton();
            this.SuspendLayout();
            this.label_ListItemName.AutoSize = true;
            this.label_ListItemName.Location = new System.Drawing.Point(12, 15);
            this.label_ListItemName.Text = "Value:";
            this.textBox_ListItemName.Location = new System.Drawing.Point(70, 12);
            this.textBox_ListItemName.Size = new System.Drawing.Size(300, 20);
            this.button_Ok.Location = new System.Drawing.Point(180, 50);
            this.button_Ok.Size = new System.Drawing.Size(90, 28);
            this.button_Ok.Text = "OK";
            this.button_Ok.Click += new EventHandler(this.button_Ok_Click);
            this.button_Cancel.Location = new System.Drawing.Point(280, 50);
            this.button_Cancel.Size = new System.Drawing.Size(90, 28);
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new EventHandler(this.button_Cancel_Click);
            this.AcceptButton = this.button_Ok;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(384, 90);
            this.Controls.Add(this.label_ListItemName);
            this.Controls.Add(this.textBox_ListItemName);
            this.Controls.Add(this.button_Ok);
            this.Controls.Add(this.button_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override Boolean ShouldHideOpeningForm
        {
            get { return false; }
        }

        /// <summary>
        /// Returns only after the dialog closes.
        /// </summary>
        public static ModifyCustomListItemForm OpenModifyCustomListItemForm(CustomDataType customDataType, CustomDataType.CustomListItem customListItem)
        {
            ModifyCustomListItemForm form = new ModifyCustomListItemForm(customDataType, customListItem);
            form.ShowDialog();
            return form;
        }

        private void button_Ok_Click(Object sender, EventArgs e)
        {
            // Blank or space-only input is refused and the dialog stays open.
            if (textBox_ListItemName.Text.Trim().Length == 0)
            {
                CustomMessageBox.Show("Please enter the value!", "Value missing...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Unlike the checkbox row title, the value is stored trimmed: "  High " becomes
            // "High".
            _customListItem.ListItemName = textBox_ListItemName.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_Cancel_Click(Object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
