/*
 * A modal dialog that creates or edits a CustomDataType whose values are either a list of named
 * choices or a numeric range. The static Open methods build the form, show it with ShowDialog and
 * return CreatedOrModifiedDataType, which only the Ok handler assigns. The constructor sets up the
 * list and numeric working objects, and InitControlsAtRuntime moves the panels out of the tab
 * control into the Values group box. OnTypeOfValuesChanged then shows whichever panel matches
 * _currCustomDataType and resizes the form around it. The handlers edit the working objects, and
 * _tempDisableEvents keeps handlers from running while the code itself is filling controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Base_Lib;
using Base_Lib.UserControls;
using Base_Lib.UserControls.GridViews;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    public partial class CreateModifyValueDataTypeForm : FormBase
    {
        /// <summary>
        /// True for create mode, where both value kinds can be chosen; false for modify mode, where
        /// the combo box is disabled and only the incoming kind is edited.
        /// </summary>
        protected bool _isCreateCustomDataTypeOper;
        /// <summary>
        /// The object passed in for modification, never edited here; the Ok handler compares the
        /// edited clone against it to decide whether to return a result.
        /// </summary>
        protected CustomDataType _modifiedCustomDataType_Original;
        /// <summary>
        /// Working object for the numeric-range kind; in modify mode it stays null unless the
        /// incoming type does not use custom list items.
        /// </summary>
        protected CustomDataType _numericCustomDataType;
        protected CustomDataType _listItemsCustomDataType;
        /// <summary>
        /// Always refers to the same object as either _listItemsCustomDataType or
        /// _numericCustomDataType, and the code tells the two kinds apart by comparing references.
        /// </summary>
        protected CustomDataType _currCustomDataType;

        /// <summary>
        /// Null after Cancel, after closing the window, or after Ok in modify mode with no detected
        /// change; set only by button_Ok_Click.
        /// </summary>
        public CustomDataType CreatedOrModifiedDataType
        {
            get { return _createdOrModifiedDataType; }
        }

        protected CustomDataType _createdOrModifiedDataType = null;

        /// <summary>
        /// Set while code fills controls or sets SelectedIndex, so the change and validation
        /// handlers return early instead of reacting to their own updates.
        /// </summary>
        protected bool _tempDisableEvents = false;

        protected CreateModifyValueDataTypeForm(bool isCreateCustomDataTypeOper, CustomDataType modifiedCustomDataType, bool shouldHideOpeningForm)
            : base(shouldHideOpeningForm)
        {
            InitializeComponent();

            _isCreateCustomDataTypeOper = isCreateCustomDataTypeOper;
            _modifiedCustomDataType_Original = modifiedCustomDataType;
            if (_isCreateCustomDataTypeOper)
            {
                // Create mode prepares both kinds up front, so switching the combo box back and
                // forth keeps each kind's edits; the list kind starts with two choices ordered 0
                // and 1.
                _listItemsCustomDataType = new CustomDataType(HelperFunctions.GenerateID(), 1000000, "Choices: Choice 1; Choice 2", CustomDataType.DataTypeEnum.UNNUMBERED_LIST_TYPE, CustomDataType.ControlTypeEnum.LIST_CNTRL, false, true, null);
                _listItemsCustomDataType.CustomListItems.Add(new CustomDataType.CustomListItem(HelperFunctions.GenerateID(), "Choice 1", 0));
                _listItemsCustomDataType.CustomListItems.Add(new CustomDataType.CustomListItem(HelperFunctions.GenerateID(), "Choice 2", 1));
                // The NumericDataTypeInfo arguments are minimum 0, maximum 1 and step 0.5, in the
                // same order that textbox_Leave uses when it rebuilds this object.
                _numericCustomDataType = new CustomDataType(HelperFunctions.GenerateID(), 1000000, "Numeric Range: 0; 0.5; 1", CustomDataType.DataTypeEnum.FLOAT_TYPE, CustomDataType.ControlTypeEnum.LIST_CNTRL, false, false, new CustomDataType.NumericDataTypeInfo(0, 1, 0.5));
                _currCustomDataType = _listItemsCustomDataType;
            }
            else
            {
                // Modify mode accepts only list-type data and throws for anything else.
                if (!modifiedCustomDataType.IsListType) throw new Exception("Wrong parameter type!");
                // Edits go to a clone, so Cancel leaves the caller's object untouched and the
                // original stays available for the change check in button_Ok_Click.
                _currCustomDataType = modifiedCustomDataType.Clone() as CustomDataType;
                if (_currCustomDataType.UsesCustomListItems) _listItemsCustomDataType = _currCustomDataType;
                else _numericCustomDataType = _currCustomDataType;
            }
            InitControlsAtRuntime();
        }

        public static CustomDataType OpenCreateValueDataTypeForm(bool shouldHideOpeningForm)
        {
            // Returns null when the dialog is cancelled.
            return OpenCrateOrModifyValueDataTypeForm(true, null, shouldHideOpeningForm);
        }

        public static CustomDataType OpenModifyValueDataTypeForm(CustomDataType modifiedCustomDataType, bool shouldHideOpeningForm)
        {
            return OpenCrateOrModifyValueDataTypeForm(false, modifiedCustomDataType, shouldHideOpeningForm);
        }

        protected static CustomDataType OpenCrateOrModifyValueDataTypeForm(bool isOpenCreateDataType, CustomDataType modifiedCustomDataType, bool shouldHideOpeningForm)
        {
            // Shared by both public entry points; the form is shown modally, so the property read
            // below sees whatever the Ok handler stored.
            CreateModifyValueDataTypeForm form = new CreateModifyValueDataTypeForm(isOpenCreateDataType, modifiedCustomDataType, shouldHideOpeningForm);

            form.ShowDialog();

            return form.CreatedOrModifiedDataType;
        }

        protected void InitControlsAtRuntime()
        {
            // Guards the combo box fill so that SelectedIndexChanged does nothing here; index 0
            // means list of choices and index 1 means numeric range throughout this class.
            _tempDisableEvents = true;

            comboBox_TypeOfValues.Items.Add("List of Choices");
            comboBox_TypeOfValues.Items.Add("Numeric Range");

            _tempDisableEvents = false;

            // The grid is set up only when a list working object exists, which is always true in
            // create mode and true in modify mode only for list-type data.
            if (_isCreateCustomDataTypeOper || _currCustomDataType == _listItemsCustomDataType)
            {
                gridView_CustomDataTypeListItems.InitCustomDataTypeListItemsGridView();
                PopulateCustomListItems();
            }

            groupBox_CategoryValues.SuspendLayout();
            groupBox_Values.SuspendLayout();
            // The bottom is read before the tab control is removed, so the Values group box can be
            // stretched down to where the tab control ended; with the designer layout that is 181
            // + 239 = 420, giving a height of 420 - 78 = 342.
            int tabControlBottom = tabControl_CustomDataTypeDetails.Bottom;
            groupBox_CategoryValues.Controls.Remove(tabControl_CustomDataTypeDetails);
            tabControl_CustomDataTypeDetails.Controls.Remove(panel_ListOfChoices);
            tabControl_CustomDataTypeDetails.Controls.Remove(panel_NumericRange);
            groupBox_Values.Height = tabControlBottom - groupBox_Values.Top;
            groupBox_Values.ResumeLayout();
            groupBox_CategoryValues.ResumeLayout();

            // Places the matching panel inside groupBox_Values and sizes the form; this must run
            // after the layout above has been rearranged.
            OnTypeOfValuesChanged();

            if (!_isCreateCustomDataTypeOper)
            {
                // Switching kinds is allowed only during creation; the SelectedIndexChanged
                // handler also returns early in modify mode.
                comboBox_TypeOfValues.Enabled = false;
            }
        }

        protected void PopulateNumericRangeList()
        {
            // Null in modify mode when a list-type object is being edited, so there is nothing to
            // show.
            if (_numericCustomDataType == null) return;

            listBox_Range.SuspendLayout();
            listBox_Range.Items.Clear();

            // Each item in the numeric object's list is cast to NumericListItem, and only its
            // NumericValue is displayed.
            foreach (CustomDataType.NumericListItem numItem in _numericCustomDataType.CustomListItems)
            {
                listBox_Range.Items.Add(numItem.NumericValue);
            }

            listBox_Range.ResumeLayout();
        }

        /// <summary>
        /// Appends to the grid without clearing it, so callers must start from an empty DataSource;
        /// the move handler clears it first.
        /// </summary>
        protected void PopulateCustomListItems()
        {
            for (int i = 0; i < _listItemsCustomDataType.NumOfListItems; i++)
            {
                CustomDataType.CustomListItem customListItem = _listItemsCustomDataType.CustomListItems.GetItemAt(i);
                gridView_CustomDataTypeListItems.DataSource.Add(customListItem);
            }
        }

        protected void OnTypeOfValuesChanged()
        {
            // Setting SelectedIndex below raises SelectedIndexChanged, and this flag keeps that
            // handler from calling back into this method.
            _tempDisableEvents = true;

            this.SuspendLayout();

            groupBox_CategoryValues.SuspendLayout();
            groupBox_Values.SuspendLayout();
            panel_ListOfChoices.SuspendLayout();
            panel_NumericRange.SuspendLayout();

            Size maxSize = this.MaximumSize;
            // The size limits are released first so that the form size can be changed below; at
            // the end both limits are set to the final size.
            this.MinimumSize = new Size(0, 0);
            this.MaximumSize = new Size(0, 0);

            textBox_Description.Text = _currCustomDataType.DisplayName;

            Panel showPanel;
            Panel hidePanel;
            // Reference equality picks the panel: the list working object shows the choices grid,
            // and anything else shows the numeric range.
            if (_currCustomDataType == _listItemsCustomDataType)
            {
                comboBox_TypeOfValues.SelectedIndex = 0;
                showPanel = panel_ListOfChoices;
                hidePanel = panel_NumericRange;
            }
            else
            {
                comboBox_TypeOfValues.SelectedIndex = 1;
                showPanel = panel_NumericRange;
                hidePanel = panel_ListOfChoices;
            }

            // Anchoring only left and top while the form is resized keeps the panel at its own
            // size; right and bottom anchors are added after the resize.
            showPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            showPanel.Location = new Point(5, 20);

            // Only one panel sits in groupBox_Values at a time, so the other panel is removed
            // before the chosen one is added.
            if (hidePanel.Parent == groupBox_Values)
            {
                groupBox_Values.Controls.Remove(hidePanel);
            }
            if (showPanel.Parent != groupBox_Values)
            {
                groupBox_Values.Controls.Add(showPanel);
            }

            // The needed width is the panel width plus equal margins on both sides (Left shifted
            // by 1 means times two). For example, a 438-wide panel at Left 5 needs 448, which
            // matches the designer width of groupBox_Values, so the form width stays the same.
            int addWidth = showPanel.Width + (showPanel.Left << 1);
            // The needed height is the panel height plus its top offset and 10 pixels; for
            // example, 207 + 20 + 10 = 237. The form then grows or shrinks by the difference from
            // the current group box height.
            int addHeight = showPanel.Height + showPanel.Top + 10;
            this.Size = new Size(this.Width + (addWidth - groupBox_Values.Width), this.Height + (addHeight - groupBox_Values.Height));

            showPanel.Anchor |= AnchorStyles.Right | AnchorStyles.Bottom;

            // The three boxes are filled only for the numeric kind, and they are filled while
            // events are off, so textbox_Leave does not rebuild the object from half-set values.
            if (_currCustomDataType == _numericCustomDataType)
            {
                numericTextbox_MinValue.Text = _numericCustomDataType.NumDataTypeInfo.MinValue.ToString();
                numericTextbox_MaxValue.Text = _numericCustomDataType.NumDataTypeInfo.MaxValue.ToString();
                numericTextbox_Step.Text = _numericCustomDataType.NumDataTypeInfo.Step.ToString();

                PopulateNumericRangeList();
            }

            panel_NumericRange.ResumeLayout();
            panel_ListOfChoices.ResumeLayout();
            groupBox_Values.ResumeLayout();
            groupBox_CategoryValues.ResumeLayout();
            this.ResumeLayout();

            maxSize = new Size(Math.Max(this.Size.Width, maxSize.Width), Math.Max(this.Size.Height, maxSize.Height));
            // With the minimum and maximum both set to the current size, the user cannot resize
            // the form; each later type switch releases and then resets these limits.
            this.MinimumSize = this.Size;
            this.MaximumSize = this.Size;

            _tempDisableEvents = false;
        }

        private void comboBox_TypeOfValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler returns when events are suppressed, when in modify mode, or when the
            // selected index already matches the current kind, so it only acts on a real switch.
            if (_tempDisableEvents || !_isCreateCustomDataTypeOper || ((_currCustomDataType == _listItemsCustomDataType && comboBox_TypeOfValues.SelectedIndex == 0) || (_currCustomDataType == _numericCustomDataType && comboBox_TypeOfValues.SelectedIndex == 1))) return;

            if (comboBox_TypeOfValues.SelectedIndex == 0)
            {
                _currCustomDataType = _listItemsCustomDataType;
            }
            else
            {
                _currCustomDataType = _numericCustomDataType;
            }
            OnTypeOfValuesChanged();
        }

        private string numericTextbox_InvalidValueEnteredTextNeeded(object sender, EventArgs e)
        {
            // Only the step box accepts negative values (its designer minimum is -100000, while
            // the minimum and maximum boxes start at 0), so it gets a different message.
            if (sender == numericTextbox_Step)
            {
                return "This field should contain numeric value!";
            }
            else
            {
                return "This field should contain non-negative numeric value!";
            }
        }

        private void numericTextbox_AdditionalValidation(object sender, NorvovikMaskedNumericTextBox.AdditionalValidationEventArgs e)
        {
            // The check applies only while the numeric kind is active, so edits on the hidden
            // numeric panel have no effect.
            if (_tempDisableEvents || _currCustomDataType != _numericCustomDataType) return;

            NorvovikMaskedNumericTextBox senderTextbox = sender as NorvovikMaskedNumericTextBox;
            if (senderTextbox == null) return;

            double numericValue = (double)senderTextbox.NumericValue;

            object minValueObj = numericTextbox_MinValue.NumericValue;
            object maxValueObj = numericTextbox_MaxValue.NumericValue;

            // Both box values are read here rather than only the sender's value, so a conflict is
            // found whichever box changed; for example, minimum 5 with maximum 2 cancels
            // validation with this message.
            if ((minValueObj != null && maxValueObj != null) && (double)minValueObj > (double)maxValueObj)
            {
                e.Cancel = true;
                e.ErrorMessage = "'Minimum Value' cannot be greater than the 'Maximum Value'!";
                return;
            }
        }

        private void textbox_Leave(object sender, EventArgs e)
        {
            if (_tempDisableEvents) return;

            // Both the Validated event of the three numeric boxes and the Leave event of the
            // description box come here; the type of the sender decides which branch runs.
            NorvovikMaskedNumericTextBox senderTextbox = sender as NorvovikMaskedNumericTextBox;

            if (senderTextbox != null)
            {
                if (_currCustomDataType != _numericCustomDataType) return;
                double minValue = (double)numericTextbox_MinValue.NumericValue;
                double maxValue = (double)numericTextbox_MaxValue.NumericValue;
                double stepValue = (double)numericTextbox_Step.NumericValue;

                // The numeric object is rebuilt only when at least one of minimum, maximum or step
                // differs from the stored values, keeping its Id, ordering value, display name,
                // data type and control type.
                if (_numericCustomDataType.NumDataTypeInfo.MinValue != minValue || _numericCustomDataType.NumDataTypeInfo.MaxValue != maxValue || _numericCustomDataType.NumDataTypeInfo.Step != stepValue)
                {
                    _numericCustomDataType = new CustomDataType(_numericCustomDataType.Id, _numericCustomDataType.OrderingValue, _numericCustomDataType.DisplayName, _numericCustomDataType.DataType, _numericCustomDataType.ControlType, false, _numericCustomDataType.UsesCustomListItems, new CustomDataType.NumericDataTypeInfo(minValue, maxValue, stepValue));
                    // The current reference is reassigned because the rebuilt object is new, and
                    // the reference comparisons elsewhere depend on _currCustomDataType being the
                    // same object as _numericCustomDataType.
                    _currCustomDataType = _numericCustomDataType;
                    PopulateNumericRangeList();
                }
            }
            else
            {
                TextBox senderTextbox2 = sender as TextBox;

                string descriptionText = textBox_Description.Text.Trim();

                // An empty or whitespace-only description is rejected: the box is highlighted and
                // focused, a warning is shown, the colour is restored, and DisplayName keeps its
                // previous value.
                if (String.IsNullOrEmpty(descriptionText))
                {
                    Color tempControlColor = textBox_Description.BackColor;
                    textBox_Description.BackColor = Base_Lib.Styles.ControlStyles.InvalidInputControlBackColor;
                    textBox_Description.Focus();
                    CustomMessageBox.Show(String.Format("The field '{0}' cannot be empty!", label_Description.Text), "Invalid value...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    textBox_Description.BackColor = tempControlColor;
                }
                else _currCustomDataType.DisplayName = descriptionText;
            }
        }

        protected void SetEnabledStateOfValueUpDownButtons()
        {
            // With 3 rows, selecting row 0 disables Up and enables Down, selecting row 2 does the
            // reverse, and with no selection both buttons are disabled.
            if (gridView_CustomDataTypeListItems.SelectedRows.Count == 0)
            {
                button_MoveListItemUp.Enabled = false;
                button_MoveListItemDown.Enabled = false;
            }
            else
            {
                int selIndex = gridView_CustomDataTypeListItems.SelectedRows[0].Index;
                button_MoveListItemUp.Enabled = selIndex > 0;
                button_MoveListItemDown.Enabled = selIndex < gridView_CustomDataTypeListItems.DataSource.Count - 1;
            }
        }

        private void button_MoveListItemUpDown_Click(object sender, EventArgs e)
        {
            if ((sender != button_MoveListItemUp && sender != button_MoveListItemDown) || gridView_CustomDataTypeListItems.SelectedRows.Count == 0) return;

            bool isUpArrow = sender == button_MoveListItemUp;

            int firstSelIndex = gridView_CustomDataTypeListItems.SelectedRows[0].Index;
            // Up targets the row above and Down the row below; for example, row 1 moved up swaps
            // with row 0.
            int secondSelIndex = firstSelIndex + (isUpArrow ? -1 : 1);

            // Return if out of range
            if (secondSelIndex < 0 || secondSelIndex >= _listItemsCustomDataType.NumOfListItems) return;

            CustomDataType.CustomListItem firstListItem = gridView_CustomDataTypeListItems.DataSource[firstSelIndex];
            CustomDataType.CustomListItem secondListItem = gridView_CustomDataTypeListItems.DataSource[secondSelIndex];

            // Now can remove, add and select the items.
            gridView_CustomDataTypeListItems.DataSource.Clear();

            _listItemsCustomDataType.CustomListItems.SwapListItems(firstListItem, secondListItem);

            PopulateCustomListItems();

            // The selection follows the moved item to its new row, and the buttons are then
            // updated for that position.
            gridView_CustomDataTypeListItems.SelectRow(secondSelIndex);

            SetEnabledStateOfValueUpDownButtons();
        }

        private void button_AddListItem_Click(object sender, EventArgs e)
        {
            if (_currCustomDataType != _listItemsCustomDataType) return;
            CustomDataType.CustomListItem lastItem = null;
            // A new item is ordered one after the last item, so a last ordering value of 4 gives
            // 5, and an empty list gives 0.
            int orderingValue = 0;
            if (_currCustomDataType.NumOfListItems > 0)
            {
                lastItem = _currCustomDataType.CustomListItems.GetItemAt(_currCustomDataType.NumOfListItems - 1);
                orderingValue = lastItem.OrderingValue + 1;
            }
            CustomDataType.CustomListItem newItem = new CustomDataType.CustomListItem(HelperFunctions.GenerateID(), "Type value here...", orderingValue);
            ModifyCustomListItemForm form = ModifyCustomListItemForm.OpenModifyCustomListItemForm(_currCustomDataType, newItem);

            // The new item is added to the model and to the grid only when the edit dialog returns
            // OK, so a cancelled dialog leaves no placeholder behind.
            if (form.DialogResult == DialogResult.OK)
            {
                _currCustomDataType.CustomListItems.Add(newItem);

                gridView_CustomDataTypeListItems.DataSource.Add(newItem);
                gridView_CustomDataTypeListItems.SelectRow(gridView_CustomDataTypeListItems.DataSource.Count - 1);
                gridView_CustomDataTypeListItems.Invalidate();
            }
        }

        private void gridView_CustomDataTypeListItems_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have a negative row or column index and are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;

            // Clicking column 2 deletes the row and clicking column 1 opens the edit dialog for
            // that item; other columns do nothing.
            if (e.ColumnIndex == 2 || e.ColumnIndex == 1)
            {
                CustomDataType.CustomListItem selListItem = gridView_CustomDataTypeListItems.DataSource[e.RowIndex];

                if (e.ColumnIndex == 2)
                {
                    DialogResult result = DialogResult.No;
                    // The list must keep at least two items, so with 2 or fewer rows only a notice
                    // is shown; the Yes/No question is asked only when 3 or more rows remain.
                    if (gridView_CustomDataTypeListItems.DataSource.Count <= 2)
                    {
                        result = CustomMessageBox.Show("Value cannot be deleted, since the list of values should contain at least two elements!", "The value cannot be deleted...");
                    }
                    else
                    {
                        result = CustomMessageBox.Show(
                        String.Format("Are you sure you want to delete this value?{0}Note, if you click Yes, this value will be deleted from all interventions and questionnaires.",
                        Environment.NewLine),
                        "Deleting value...", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }

                    if (result == DialogResult.Yes)
                    {
                        // The model and the grid are removed at the same row index, which relies
                        // on the grid rows matching the order of CustomListItems.
                        _currCustomDataType.CustomListItems.RemoveAt(e.RowIndex);

                        gridView_CustomDataTypeListItems.DataSource.RemoveAt(e.RowIndex);
                        gridView_CustomDataTypeListItems.Invalidate();
                    }
                }
                else
                {
                    ModifyCustomListItemForm form = ModifyCustomListItemForm.OpenModifyCustomListItemForm(_currCustomDataType, selListItem);
                    // The item is passed by reference and may be edited in the dialog, so the grid
                    // is redrawn whatever the dialog result.
                    gridView_CustomDataTypeListItems.Invalidate();
                }
            }
        }

        private void gridView_CustomDataTypeListItems_SelectionChanged(object sender, EventArgs e)
        {
            SetEnabledStateOfValueUpDownButtons();
        }

        private void button_Ok_Click(object sender, EventArgs e)
        {
            if (_isCreateCustomDataTypeOper)
            {
                // In create mode the active kind is returned as it is, even if the user did not
                // change anything.
                _createdOrModifiedDataType = _currCustomDataType;
            }
            else
            {
                bool isModified = false;
                // A change is detected if the name differs case-sensitively or the item count
                // differs; only when both match are the kind-specific details compared.
                if (String.Compare(_modifiedCustomDataType_Original.DisplayName, _currCustomDataType.DisplayName, false) != 0 ||
                    _modifiedCustomDataType_Original.CustomListItems.Count != _currCustomDataType.CustomListItems.Count)
                {
                    isModified = true;
                }
                else
                {
                    if (_currCustomDataType == _numericCustomDataType)
                    {
                        if (_currCustomDataType.NumDataTypeInfo.MinValue != _modifiedCustomDataType_Original.NumDataTypeInfo.MinValue ||
                        _currCustomDataType.NumDataTypeInfo.MaxValue != _modifiedCustomDataType_Original.NumDataTypeInfo.MaxValue ||
                        _currCustomDataType.NumDataTypeInfo.Step != _modifiedCustomDataType_Original.NumDataTypeInfo.Step)
                        {
                            isModified = true;
                        }
                    }
                    else
                    {
                        // The same index is compared in both lists, so reordering, renaming or
                        // replacing an item counts as a change; this runs only when the counts are
                        // already equal.
                        for (int i = 0; i < _currCustomDataType.CustomListItems.Count; i++)
                        {
                            CustomDataType.CustomListItem customListItem1 = _modifiedCustomDataType_Original.CustomListItems.GetItemAt(i);
                            CustomDataType.CustomListItem customListItem2 = _currCustomDataType.CustomListItems.GetItemAt(i);

                            if (String.Compare(customListItem1.ListItemName, customListItem2.ListItemName, false) != 0 ||
                                customListItem1.Id != customListItem2.Id ||
                                customListItem1.OrderingValue != customListItem2.OrderingValue)
                            {
                                isModified = true;
                                break;
                            }
                        }
                    }
                }

                // If nothing differs, the property stays null, so the caller sees the same result
                // as after Cancel.
                if (isModified)
                {
                    _createdOrModifiedDataType = _currCustomDataType;
                }
            }
            this.Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
