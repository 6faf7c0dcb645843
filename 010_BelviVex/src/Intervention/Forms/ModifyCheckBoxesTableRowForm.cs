/*
 * Opens modally through the static opener and loads the row's current values into the controls. On
 * OK it writes them back into the same category schema object the caller passed. Cancel, or
 * closing the window, leaves that schema unchanged, and the caller tells the two apart by the
 * returned form's DialogResult.
 */
using System;
using System.Windows.Forms;
using Base_Lib.UserControls;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    /// <summary>
    /// Dialog that adds or modifies one row (subcategory) of a checkbox table: its title, whether
    /// it starts on a new page and its distance from the category above. The row takes the values
    /// only when OK is pressed.
    /// </summary>
    public class ModifyCheckBoxesTableRowForm : FormBase
    {
        private NorvovikLabel_M label_Title;
        private NorvovikSingleLineTextBox textBox_Title;
        private NorvovikLabel_M label_DistFromCategoryAbove;
        private NumericUpDown numericUpDown_DistFromCategoryAbove;
        private CheckBox checkBox_StartOnNewPage;
        private NorvovikButton button_Ok;
        private NorvovikButton button_Cancel;

        protected IntervPlanQuestCategorySchema _rowCategorySchema;

        protected ModifyCheckBoxesTableRowForm(IntervPlanQuestCategorySchema rowCategorySchema, bool isNewRow)
        {
            _rowCategorySchema = rowCategorySchema;
            InitializeComponent();
            // The label is as wide as its bold text; the box stands 5 pixels right of it.
            numericUpDown_DistFromCategoryAbove.Left = label_DistFromCategoryAbove.Right + 5;
            Text = isNewRow ? "Add checkbox table row" : "Modify checkbox table row";
            textBox_Title.Text = rowCategorySchema.Title;
            checkBox_StartOnNewPage.Checked = rowCategorySchema.StartCategoryOnNewPage;
            // The schema keeps -1 until a distance is set.
            if (rowCategorySchema.DistanceFromCategoyAbove > 0)
            {
                // Value rejects numbers above Maximum (1000), so a stored 1500 shows as 1000. A
                // stored 0 or -1 leaves the box at its Minimum of 0.
                numericUpDown_DistFromCategoryAbove.Value = Math.Min(rowCategorySchema.DistanceFromCategoyAbove, (int)numericUpDown_DistFromCategoryAbove.Maximum);
            }
        }

        private void InitializeComponent()
        {
            this.label_Title = new NorvovikLabel_M();
            this.textBox_Title = new NorvovikSingleLineTextBox();
            this.label_DistFromCategoryAbove = new NorvovikLabel_M();
            this.numericUpDown_DistFromCategoryAbove = new NumericUpDown();
            this.checkBox_StartOnNewPage = new CheckBox();
            this.button_Ok = new NorvovikButton();
            this.button_Cancel = new NorvovikButton();
            this.SuspendLayout();
            this.label_Title.AutoSize = true;
            this.label_Title.Location = new System.Drawing.Point(12, 15);
            this.label_Title.Text = "Title:";
            this.textBox_Title.Location = new System.Drawing.Point(170, 12);
            this.textBox_Title.Size = new System.Drawing.Size(300, 20);
            this.label_DistFromCategoryAbove.AutoSize = true;
            this.label_DistFromCategoryAbove.Location = new System.Drawing.Point(12, 47);
            this.label_DistFromCategoryAbove.Text = "Distance from category above:";
            this.numericUpDown_DistFromCategoryAbove.Location = new System.Drawing.Point(170, 44);
            this.numericUpDown_DistFromCategoryAbove.Size = new System.Drawing.Size(80, 20);
            this.numericUpDown_DistFromCategoryAbove.Minimum = 0;
            this.numericUpDown_DistFromCategoryAbove.Maximum = 1000;
            this.checkBox_StartOnNewPage.AutoSize = true;
            this.checkBox_StartOnNewPage.Location = new System.Drawing.Point(15, 76);
            this.checkBox_StartOnNewPage.Text = "Start on new page";
            this.button_Ok.Location = new System.Drawing.Point(280, 110);
            this.button_Ok.Size = new System.Drawing.Size(90, 28);
            this.button_Ok.Text = "OK";
            this.button_Ok.Click += new EventHandler(this.button_Ok_Click);
            this.button_Cancel.Location = new System.Drawing.Point(380, 110);
            this.button_Cancel.Size = new System.Drawing.Size(90, 28);
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new EventHandler(this.button_Cancel_Click);
            this.AcceptButton = this.button_Ok;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(484, 150);
            this.Controls.Add(this.label_Title);
            this.Controls.Add(this.textBox_Title);
            this.Controls.Add(this.label_DistFromCategoryAbove);
            this.Controls.Add(this.numericUpDown_DistFromCategoryAbove);
            this.Controls.Add(this.checkBox_StartOnNewPage);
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
        /// Returns the closed form so the caller can check DialogResult.
        /// </summary>
        public static ModifyCheckBoxesTableRowForm OpenAddModifyCheckBoxesTableRowForm(IntervPlanQuestCategorySchema rowCategorySchema, bool isNewRow)
        {
            ModifyCheckBoxesTableRowForm form = new ModifyCheckBoxesTableRowForm(rowCategorySchema, isNewRow);
            form.ShowDialog();
            return form;
        }

        private void button_Ok_Click(Object sender, EventArgs e)
        {
            // A title of only spaces is refused and the dialog stays open. A valid title is stored
            // as typed, spaces included.
            if (textBox_Title.Text.Trim().Length == 0)
            {
                CustomMessageBox.Show("Please enter the title of the row!", "Title missing...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            _rowCategorySchema.Title = textBox_Title.Text;
            _rowCategorySchema.StartCategoryOnNewPage = checkBox_StartOnNewPage.Checked;
            // Saving always writes a distance of at least 0, so an unset -1 becomes 0 once OK is
            // pressed.
            _rowCategorySchema.DistanceFromCategoyAbove = (int)numericUpDown_DistFromCategoryAbove.Value;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_Cancel_Click(Object sender, EventArgs e)
        {
            // Leaves the schema untouched, because nothing is written before OK.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
