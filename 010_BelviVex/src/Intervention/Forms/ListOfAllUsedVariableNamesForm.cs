/*
 * A static opener builds the dialog from a name-to-category map, adds one row per entry and shows
 * it modally. The Close button, or Escape through CancelButton, ends it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Base_Lib.UserControls;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    /// <summary>
    /// Shows the variable names already used by other categories of the schema, each with the
    /// title of the category that uses it.
    /// </summary>
    public class ListOfAllUsedVariableNamesForm : FormBase
    {
        private ListView listView_VariableNames;
        private NorvovikButton button_Close;

        protected ListOfAllUsedVariableNamesForm(SortedDictionary<string, IntervPlanQuestCategorySchema> usedVariableNames)
        {
            InitializeComponent();
            // A SortedDictionary enumerates in key order, so the rows come sorted by variable
            // name, and each name appears once because keys are unique.
            foreach (KeyValuePair<string, IntervPlanQuestCategorySchema> pair in usedVariableNames)
            {
                listView_VariableNames.Items.Add(new ListViewItem(new string[] { pair.Key, pair.Value.Title }));
            }
        }

        private void InitializeComponent()
        {
            this.listView_VariableNames = new ListView();
            this.button_Close = new NorvovikButton();
            this.SuspendLayout();
            this.listView_VariableNames.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listView_VariableNames.Location = new System.Drawing.Point(12, 12);
            this.listView_VariableNames.Size = new System.Drawing.Size(460, 300);
            this.listView_VariableNames.View = View.Details;
            this.listView_VariableNames.FullRowSelect = true;
            this.listView_VariableNames.Columns.Add("Variable name", 150);
            this.listView_VariableNames.Columns.Add("Category", 290);
            this.button_Close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button_Close.Location = new System.Drawing.Point(382, 320);
            this.button_Close.Size = new System.Drawing.Size(90, 28);
            this.button_Close.Text = "Close";
            this.button_Close.Click += new EventHandler(this.button_Close_Click);
            this.CancelButton = this.button_Close;
            this.ClientSize = new System.Drawing.Size(484, 360);
            this.Controls.Add(this.listView_VariableNames);
            this.Controls.Add(this.button_Close);
            this.Text = "Variable names used in other categories";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        protected override Boolean ShouldHideOpeningForm
        {
            get { return false; }
        }

        /// <summary>
        /// Blocks until the dialog closes and returns nothing, since the list is read-only.
        /// </summary>
        public static void OpenListOfAllUsedVariableNamesForm(SortedDictionary<string, IntervPlanQuestCategorySchema> usedVariableNames)
        {
            ListOfAllUsedVariableNamesForm form = new ListOfAllUsedVariableNamesForm(usedVariableNames);
            form.ShowDialog();
        }

        private void button_Close_Click(Object sender, EventArgs e)
        {
            Close();
        }
    }
}
