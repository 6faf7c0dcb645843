using Base_Lib.UserControls;

namespace BelviVex.Intervention.Forms
{
    partial class CreateModifyValueDataTypeForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox_CategoryValues = new Base_Lib.UserControls.NorvovikGroupBox();
            this.groupBox_Values = new Base_Lib.UserControls.NorvovikGroupBox();
            this.tabControl_CustomDataTypeDetails = new System.Windows.Forms.TabControl();
            this.tabPage_ListItems = new System.Windows.Forms.TabPage();
            this.panel_ListOfChoices = new System.Windows.Forms.Panel();
            this.button_AddListItem = new Base_Lib.UserControls.NorvovikButton();
            this.button_MoveListItemDown = new Base_Lib.UserControls.NorvovikButton();
            this.button_MoveListItemUp = new Base_Lib.UserControls.NorvovikButton();
            this.gridView_CustomDataTypeListItems = new ValueDataTypeListItemsGridView();
            this.tabPage_NumericRange = new System.Windows.Forms.TabPage();
            this.panel_NumericRange = new System.Windows.Forms.Panel();
            this.listBox_Range = new Base_Lib.UserControls.NorvovikListBox();
            this.label_NumericRange = new Base_Lib.UserControls.NorvovikLabel_M();
            this.numericTextbox_Step = new Base_Lib.UserControls.NorvovikMaskedNumericTextBox();
            this.label_Step = new Base_Lib.UserControls.NorvovikLabel_M();
            this.numericTextbox_MaxValue = new Base_Lib.UserControls.NorvovikMaskedNumericTextBox();
            this.label_MaxValue = new Base_Lib.UserControls.NorvovikLabel_M();
            this.numericTextbox_MinValue = new Base_Lib.UserControls.NorvovikMaskedNumericTextBox();
            this.label_MinValue = new Base_Lib.UserControls.NorvovikLabel_M();
            this.label_TypeOfValues = new Base_Lib.UserControls.NorvovikLabel_M();
            this.comboBox_TypeOfValues = new Base_Lib.UserControls.NorvovikComboBox();
            this.textBox_Description = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_Description = new Base_Lib.UserControls.NorvovikLabel_M();
            this.button_Ok = new Base_Lib.UserControls.NorvovikButton();
            this.button_Cancel = new Base_Lib.UserControls.NorvovikButton();
            this.groupBox_CategoryValues.SuspendLayout();
            this.tabControl_CustomDataTypeDetails.SuspendLayout();
            this.tabPage_ListItems.SuspendLayout();
            this.panel_ListOfChoices.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView_CustomDataTypeListItems)).BeginInit();
            this.tabPage_NumericRange.SuspendLayout();
            this.panel_NumericRange.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_CategoryValues
            // 
            this.groupBox_CategoryValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_CategoryValues.Controls.Add(this.groupBox_Values);
            this.groupBox_CategoryValues.Controls.Add(this.tabControl_CustomDataTypeDetails);
            this.groupBox_CategoryValues.Controls.Add(this.label_TypeOfValues);
            this.groupBox_CategoryValues.Controls.Add(this.comboBox_TypeOfValues);
            this.groupBox_CategoryValues.Controls.Add(this.textBox_Description);
            this.groupBox_CategoryValues.Controls.Add(this.label_Description);
            this.groupBox_CategoryValues.Location = new System.Drawing.Point(6, 5);
            this.groupBox_CategoryValues.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox_CategoryValues.Name = "groupBox_CategoryValues";
            this.groupBox_CategoryValues.Padding = new System.Windows.Forms.Padding(0);
            this.groupBox_CategoryValues.Size = new System.Drawing.Size(469, 428);
            this.groupBox_CategoryValues.TabIndex = 1;
            this.groupBox_CategoryValues.TabStop = false;
            this.groupBox_CategoryValues.Text = "Category Values";
            // 
            // groupBox_Values
            // 
            this.groupBox_Values.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_Values.Location = new System.Drawing.Point(9, 78);
            this.groupBox_Values.Name = "groupBox_Values";
            this.groupBox_Values.Size = new System.Drawing.Size(448, 97);
            this.groupBox_Values.TabIndex = 5;
            this.groupBox_Values.TabStop = false;
            this.groupBox_Values.Text = "Values";
            // 
            // tabControl_CustomDataTypeDetails
            // 
            this.tabControl_CustomDataTypeDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl_CustomDataTypeDetails.Controls.Add(this.tabPage_ListItems);
            this.tabControl_CustomDataTypeDetails.Controls.Add(this.tabPage_NumericRange);
            this.tabControl_CustomDataTypeDetails.Location = new System.Drawing.Point(9, 181);
            this.tabControl_CustomDataTypeDetails.Name = "tabControl_CustomDataTypeDetails";
            this.tabControl_CustomDataTypeDetails.SelectedIndex = 0;
            this.tabControl_CustomDataTypeDetails.Size = new System.Drawing.Size(452, 239);
            this.tabControl_CustomDataTypeDetails.TabIndex = 4;
            // 
            // tabPage_ListItems
            // 
            this.tabPage_ListItems.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage_ListItems.Controls.Add(this.panel_ListOfChoices);
            this.tabPage_ListItems.Location = new System.Drawing.Point(4, 22);
            this.tabPage_ListItems.Margin = new System.Windows.Forms.Padding(1);
            this.tabPage_ListItems.Name = "tabPage_ListItems";
            this.tabPage_ListItems.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_ListItems.Size = new System.Drawing.Size(444, 213);
            this.tabPage_ListItems.TabIndex = 0;
            this.tabPage_ListItems.Text = "List of Choices";
            // 
            // panel_ListOfChoices
            // 
            this.panel_ListOfChoices.AutoSize = true;
            this.panel_ListOfChoices.Controls.Add(this.button_AddListItem);
            this.panel_ListOfChoices.Controls.Add(this.button_MoveListItemDown);
            this.panel_ListOfChoices.Controls.Add(this.button_MoveListItemUp);
            this.panel_ListOfChoices.Controls.Add(this.gridView_CustomDataTypeListItems);
            this.panel_ListOfChoices.Location = new System.Drawing.Point(3, 3);
            this.panel_ListOfChoices.Name = "panel_ListOfChoices";
            this.panel_ListOfChoices.Size = new System.Drawing.Size(438, 207);
            this.panel_ListOfChoices.TabIndex = 0;
            // 
            // button_AddListItem
            // 
            this.button_AddListItem.Location = new System.Drawing.Point(38, 3);
            this.button_AddListItem.Name = "button_AddListItem";
            this.button_AddListItem.Size = new System.Drawing.Size(97, 30);
            this.button_AddListItem.TabIndex = 3;
            this.button_AddListItem.Text = "Add List Item";
            this.button_AddListItem.Click += new System.EventHandler(this.button_AddListItem_Click);
            // 
            // button_MoveListItemDown
            // 
            this.button_MoveListItemDown.Image = Resource.down_arrow;
            this.button_MoveListItemDown.Location = new System.Drawing.Point(4, 80);
            this.button_MoveListItemDown.Name = "button_MoveListItemDown";
            this.button_MoveListItemDown.Size = new System.Drawing.Size(29, 36);
            this.button_MoveListItemDown.TabIndex = 2;
            this.button_MoveListItemDown.Click += new System.EventHandler(this.button_MoveListItemUpDown_Click);
            // 
            // button_MoveListItemUp
            // 
            this.button_MoveListItemUp.Image = Resource.up_arrow;
            this.button_MoveListItemUp.Location = new System.Drawing.Point(4, 38);
            this.button_MoveListItemUp.Name = "button_MoveListItemUp";
            this.button_MoveListItemUp.Size = new System.Drawing.Size(29, 36);
            this.button_MoveListItemUp.TabIndex = 1;
            this.button_MoveListItemUp.Click += new System.EventHandler(this.button_MoveListItemUpDown_Click);
            // 
            // gridView_CustomDataTypeListItems
            // 
            this.gridView_CustomDataTypeListItems.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.gridView_CustomDataTypeListItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridView_CustomDataTypeListItems.Location = new System.Drawing.Point(38, 39);
            this.gridView_CustomDataTypeListItems.Name = "gridView_CustomDataTypeListItems";
            this.gridView_CustomDataTypeListItems.Size = new System.Drawing.Size(397, 165);
            this.gridView_CustomDataTypeListItems.TabIndex = 0;
            this.gridView_CustomDataTypeListItems.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridView_CustomDataTypeListItems_CellClick);
            this.gridView_CustomDataTypeListItems.SelectionChanged += new System.EventHandler(this.gridView_CustomDataTypeListItems_SelectionChanged);
            // 
            // tabPage_NumericRange
            // 
            this.tabPage_NumericRange.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage_NumericRange.Controls.Add(this.panel_NumericRange);
            this.tabPage_NumericRange.Location = new System.Drawing.Point(4, 22);
            this.tabPage_NumericRange.Name = "tabPage_NumericRange";
            this.tabPage_NumericRange.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_NumericRange.Size = new System.Drawing.Size(444, 213);
            this.tabPage_NumericRange.TabIndex = 1;
            this.tabPage_NumericRange.Text = "Numeric Range";
            // 
            // panel_NumericRange
            // 
            this.panel_NumericRange.AutoSize = true;
            this.panel_NumericRange.Controls.Add(this.listBox_Range);
            this.panel_NumericRange.Controls.Add(this.label_NumericRange);
            this.panel_NumericRange.Controls.Add(this.numericTextbox_Step);
            this.panel_NumericRange.Controls.Add(this.label_Step);
            this.panel_NumericRange.Controls.Add(this.numericTextbox_MaxValue);
            this.panel_NumericRange.Controls.Add(this.label_MaxValue);
            this.panel_NumericRange.Controls.Add(this.numericTextbox_MinValue);
            this.panel_NumericRange.Controls.Add(this.label_MinValue);
            this.panel_NumericRange.Location = new System.Drawing.Point(3, 3);
            this.panel_NumericRange.Name = "panel_NumericRange";
            this.panel_NumericRange.Size = new System.Drawing.Size(370, 207);
            this.panel_NumericRange.TabIndex = 1;
            // 
            // listBox_Range
            // 
            this.listBox_Range.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listBox_Range.FormattingEnabled = true;
            this.listBox_Range.ItemHeight = 17;
            this.listBox_Range.Location = new System.Drawing.Point(10, 97);
            this.listBox_Range.Name = "listBox_Range";
            this.listBox_Range.Size = new System.Drawing.Size(216, 106);
            this.listBox_Range.TabIndex = 8;
            // 
            // label_NumericRange
            // 
            this.label_NumericRange.AutoSize = true;
            this.label_NumericRange.Location = new System.Drawing.Point(8, 68);
            this.label_NumericRange.Name = "label_NumericRange";
            this.label_NumericRange.Size = new System.Drawing.Size(114, 17);
            this.label_NumericRange.TabIndex = 6;
            this.label_NumericRange.Text = "Numeric Range:";
            // 
            // numericTextbox_Step
            // 
            this.numericTextbox_Step.AllowsEmptyValues = false;
            this.numericTextbox_Step.DisplayErrorMessageIfNonNumericValue = true;
            this.numericTextbox_Step.DisplayErrorMessageIfOutMinMaxRange = true;
            this.numericTextbox_Step.Location = new System.Drawing.Point(258, 29);
            this.numericTextbox_Step.MaxValue = 100000D;
            this.numericTextbox_Step.MinValue = -100000D;
            this.numericTextbox_Step.Name = "numericTextbox_Step";
            this.numericTextbox_Step.NumericValuesType = Base_Lib.UserControls.NorvovikMaskedNumericTextBox.NumericValueType.Double;
            this.numericTextbox_Step.Size = new System.Drawing.Size(109, 24);
            this.numericTextbox_Step.TabIndex = 5;
            this.numericTextbox_Step.PerformAdditionalValidation += new Base_Lib.UserControls.NorvovikMaskedNumericTextBox.PerformAdditionalValidationDelegate(this.numericTextbox_AdditionalValidation);
            this.numericTextbox_Step.Validated += new System.EventHandler(this.textbox_Leave);
            this.numericTextbox_Step.InvalidValueEnteredTextNeeded += new Base_Lib.UserControls.NorvovikMaskedNumericTextBox.InvalidValueEnteredTextNeededDelegate(this.numericTextbox_InvalidValueEnteredTextNeeded);
            // 
            // label_Step
            // 
            this.label_Step.AutoSize = true;
            this.label_Step.Location = new System.Drawing.Point(255, 9);
            this.label_Step.Name = "label_Step";
            this.label_Step.Size = new System.Drawing.Size(42, 17);
            this.label_Step.TabIndex = 4;
            this.label_Step.Text = "Step:";
            // 
            // numericTextbox_MaxValue
            // 
            this.numericTextbox_MaxValue.AllowsEmptyValues = false;
            this.numericTextbox_MaxValue.DisplayErrorMessageIfNonNumericValue = true;
            this.numericTextbox_MaxValue.DisplayErrorMessageIfOutMinMaxRange = true;
            this.numericTextbox_MaxValue.Location = new System.Drawing.Point(134, 29);
            this.numericTextbox_MaxValue.MaxValue = 100000D;
            this.numericTextbox_MaxValue.MinValue = 0D;
            this.numericTextbox_MaxValue.Name = "numericTextbox_MaxValue";
            this.numericTextbox_MaxValue.NumericValuesType = Base_Lib.UserControls.NorvovikMaskedNumericTextBox.NumericValueType.Double;
            this.numericTextbox_MaxValue.Size = new System.Drawing.Size(109, 24);
            this.numericTextbox_MaxValue.TabIndex = 3;
            this.numericTextbox_MaxValue.PerformAdditionalValidation += new Base_Lib.UserControls.NorvovikMaskedNumericTextBox.PerformAdditionalValidationDelegate(this.numericTextbox_AdditionalValidation);
            this.numericTextbox_MaxValue.Validated += new System.EventHandler(this.textbox_Leave);
            this.numericTextbox_MaxValue.InvalidValueEnteredTextNeeded += new Base_Lib.UserControls.NorvovikMaskedNumericTextBox.InvalidValueEnteredTextNeededDelegate(this.numericTextbox_InvalidValueEnteredTextNeeded);
            // 
            // label_MaxValue
            // 
            this.label_MaxValue.AutoSize = true;
            this.label_MaxValue.Location = new System.Drawing.Point(132, 9);
            this.label_MaxValue.Name = "label_MaxValue";
            this.label_MaxValue.Size = new System.Drawing.Size(111, 17);
            this.label_MaxValue.TabIndex = 2;
            this.label_MaxValue.Text = "Maximum Value";
            // 
            // numericTextbox_MinValue
            // 
            this.numericTextbox_MinValue.AllowsEmptyValues = false;
            this.numericTextbox_MinValue.DisplayErrorMessageIfNonNumericValue = true;
            this.numericTextbox_MinValue.DisplayErrorMessageIfOutMinMaxRange = true;
            this.numericTextbox_MinValue.Location = new System.Drawing.Point(10, 29);
            this.numericTextbox_MinValue.MaxValue = 100000D;
            this.numericTextbox_MinValue.MinValue = 0D;
            this.numericTextbox_MinValue.Name = "numericTextbox_MinValue";
            this.numericTextbox_MinValue.NumericValuesType = Base_Lib.UserControls.NorvovikMaskedNumericTextBox.NumericValueType.Double;
            this.numericTextbox_MinValue.Size = new System.Drawing.Size(109, 24);
            this.numericTextbox_MinValue.TabIndex = 1;
            this.numericTextbox_MinValue.PerformAdditionalValidation += new Base_Lib.UserControls.NorvovikMaskedNumericTextBox.PerformAdditionalValidationDelegate(this.numericTextbox_AdditionalValidation);
            this.numericTextbox_MinValue.Validated += new System.EventHandler(this.textbox_Leave);
            this.numericTextbox_MinValue.InvalidValueEnteredTextNeeded += new Base_Lib.UserControls.NorvovikMaskedNumericTextBox.InvalidValueEnteredTextNeededDelegate(this.numericTextbox_InvalidValueEnteredTextNeeded);
            // 
            // label_MinValue
            // 
            this.label_MinValue.AutoSize = true;
            this.label_MinValue.Location = new System.Drawing.Point(7, 9);
            this.label_MinValue.Name = "label_MinValue";
            this.label_MinValue.Size = new System.Drawing.Size(107, 17);
            this.label_MinValue.TabIndex = 0;
            this.label_MinValue.Text = "Minimum Value";
            // 
            // label_TypeOfValues
            // 
            this.label_TypeOfValues.AutoSize = true;
            this.label_TypeOfValues.Location = new System.Drawing.Point(6, 20);
            this.label_TypeOfValues.Name = "label_TypeOfValues";
            this.label_TypeOfValues.Size = new System.Drawing.Size(104, 17);
            this.label_TypeOfValues.TabIndex = 3;
            this.label_TypeOfValues.Text = "Type of Values";
            // 
            // comboBox_TypeOfValues
            // 
            this.comboBox_TypeOfValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_TypeOfValues.FormattingEnabled = true;
            this.comboBox_TypeOfValues.Location = new System.Drawing.Point(120, 17);
            this.comboBox_TypeOfValues.Name = "comboBox_TypeOfValues";
            this.comboBox_TypeOfValues.Size = new System.Drawing.Size(149, 25);
            this.comboBox_TypeOfValues.TabIndex = 2;
            this.comboBox_TypeOfValues.SelectedIndexChanged += new System.EventHandler(this.comboBox_TypeOfValues_SelectedIndexChanged);
            // 
            // textBox_Description
            // 
            this.textBox_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Description.Location = new System.Drawing.Point(120, 47);
            this.textBox_Description.Name = "textBox_Description";
            this.textBox_Description.Size = new System.Drawing.Size(337, 24);
            this.textBox_Description.TabIndex = 1;
            this.textBox_Description.Leave += new System.EventHandler(this.textbox_Leave);
            // 
            // label_Description
            // 
            this.label_Description.AutoSize = true;
            this.label_Description.Location = new System.Drawing.Point(6, 50);
            this.label_Description.Name = "label_Description";
            this.label_Description.Size = new System.Drawing.Size(86, 17);
            this.label_Description.TabIndex = 0;
            this.label_Description.Text = "Description:";
            // 
            // button_Ok
            // 
            this.button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Ok.Location = new System.Drawing.Point(293, 439);
            this.button_Ok.Name = "button_Ok";
            this.button_Ok.Size = new System.Drawing.Size(87, 30);
            this.button_Ok.TabIndex = 2;
            this.button_Ok.Text = "Ok";
            this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.Location = new System.Drawing.Point(384, 439);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(87, 30);
            this.button_Cancel.TabIndex = 3;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // CreateModifyValueDataTypeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(483, 475);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Ok);
            this.Controls.Add(this.groupBox_CategoryValues);
            this.MaximumSize = new System.Drawing.Size(900, 700);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(491, 509);
            this.Name = "CreateModifyValueDataTypeForm";
            this.Text = "Create/Modify Category Values";
            this.groupBox_CategoryValues.ResumeLayout(false);
            this.groupBox_CategoryValues.PerformLayout();
            this.tabControl_CustomDataTypeDetails.ResumeLayout(false);
            this.tabPage_ListItems.ResumeLayout(false);
            this.tabPage_ListItems.PerformLayout();
            this.panel_ListOfChoices.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridView_CustomDataTypeListItems)).EndInit();
            this.tabPage_NumericRange.ResumeLayout(false);
            this.tabPage_NumericRange.PerformLayout();
            this.panel_NumericRange.ResumeLayout(false);
            this.panel_NumericRange.PerformLayout();
            this.ResumeLayout(false);
        }

        private Base_Lib.UserControls.NorvovikGroupBox groupBox_CategoryValues;
        private Base_Lib.UserControls.NorvovikButton button_Ok;
        private Base_Lib.UserControls.NorvovikButton button_Cancel;
        private Base_Lib.UserControls.NorvovikLabel_M label_Description;
        private Base_Lib.UserControls.NorvovikSingleLineTextBox textBox_Description;
        private Base_Lib.UserControls.NorvovikLabel_M label_TypeOfValues;
        private Base_Lib.UserControls.NorvovikComboBox comboBox_TypeOfValues;
        private System.Windows.Forms.TabControl tabControl_CustomDataTypeDetails;
        private System.Windows.Forms.TabPage tabPage_NumericRange;
        private System.Windows.Forms.TabPage tabPage_ListItems;
        private System.Windows.Forms.Panel panel_ListOfChoices;
        private System.Windows.Forms.Panel panel_NumericRange;
        private Base_Lib.UserControls.NorvovikLabel_M label_MinValue;
        private Base_Lib.UserControls.NorvovikMaskedNumericTextBox numericTextbox_MinValue;
        private Base_Lib.UserControls.NorvovikMaskedNumericTextBox numericTextbox_MaxValue;
        private Base_Lib.UserControls.NorvovikLabel_M label_MaxValue;
        private Base_Lib.UserControls.NorvovikMaskedNumericTextBox numericTextbox_Step;
        private Base_Lib.UserControls.NorvovikLabel_M label_Step;
        private Base_Lib.UserControls.NorvovikLabel_M label_NumericRange;
        private Base_Lib.UserControls.NorvovikListBox listBox_Range;
        private Base_Lib.UserControls.NorvovikGroupBox groupBox_Values;
        private ValueDataTypeListItemsGridView gridView_CustomDataTypeListItems;
        private Base_Lib.UserControls.NorvovikButton button_MoveListItemUp;
        private Base_Lib.UserControls.NorvovikButton button_MoveListItemDown;
        private Base_Lib.UserControls.NorvovikButton button_AddListItem;
    }
}
