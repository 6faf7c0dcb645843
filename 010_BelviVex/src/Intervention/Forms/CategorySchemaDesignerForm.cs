/*
 * Modal dialog that edits one plan or questionnaire category schema on a working clone and copies
 * the result back to the caller's object only when Ok is pressed. The constructor clones the
 * opened schema, the Load handler runs InitControlsAtRuntime to copy the subcategories into the
 * clone and fill the controls, and each control handler then writes into the clone and refreshes
 * the preview panel through RefreshCategorySchemaPreview. OnCategorySchemaModified keeps the
 * dependent controls in step with the clone, while _temporarilyDisableEvents holds back the
 * handlers that its own assignments would fire. Text boxes are checked on Leave in a validation
 * pass followed by a commit pass. buttonOk_Click copies the clone back, reuses the caller's
 * subcategory objects matched by ID, and DeletedSubcategorySchemas exposes the removed
 * subcategories that already exist in the database.
 */
namespace BelviVex.Intervention.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BelviVex.Intervention.BOL;
    using Base_Lib;
    using Base_Lib.Styles;
using System.Data;
    using BelviVex.Intervention.BOL.Questionnaires;
    using BelviVex.Intervention.BOL.IntervPlans;
    using Base_Lib.UserControls;
    using Base_Lib.UserControls.FontControls;
using Base_Lib.UserControls.GridViews;


    /// <summary>
    /// Also acts as the CategorySchemaPanelUser for its own preview panel; the explicit interface
    /// members near the end answer the panel's questions with fixed values, except
    /// DisplaySubcategories.
    /// </summary>
    public class CategorySchemaDesignerForm : FormBase, CategorySchemaPanel.CategorySchemaPanelUser
    {
        /// <summary>
        /// The caller's options object. HideUnusedControlsOnInit writes to it for root-level
        /// schemas, so the caller's instance is changed as well.
        /// </summary>
        protected CategorySchemaDesignerFormParams _categorySchemaDesignerFormParams;
        
        /// <summary>
        /// The caller's schema. It is written only in buttonOk_Click, so closing the form any other
        /// way leaves it as it was.
        /// </summary>
        protected IntervPlanQuestCategorySchema _categorySchema_OnOpen = null;
        protected IntervPlanQuestCategorySchema _parentCateorySchema;
        protected IntervPlanQuestSchema _intervPlanQuestSchema;
        /// <summary>
        /// Working clone that every handler edits. buttonOk_Click copies it onto
        /// _categorySchema_OnOpen.
        /// </summary>
        protected IntervPlanQuestCategorySchema _categorySchema_Curr = null;
        
        /// <summary>
        /// Only the field that matches the runtime type of the opened schema is set, and the other
        /// stays null. Code throughout the form tests _planCategorySchema != null to choose the
        /// plan branch.
        /// </summary>
        protected IntervPlanCategorySchema _planCategorySchema = null;
        protected IntervQuestionnaireCategorySchema _questCategorySchema = null;
        protected bool _isPredefinedCategorySchema;

        /// <summary>
        /// Set while code assigns control values, so the Changed/Leave handlers ignore events that
        /// the form raised itself rather than the user.
        /// </summary>
        protected bool _temporarilyDisableEvents = false;
        protected DataTable _valueDataTypesDataTable = new DataTable("ValueDataTypes");
        protected int[] colWidths = new int[] { 30, 100 };
        /// <summary>
        /// True when the opened schema has a parent that does not yet list it. buttonOk_Click then
        /// adds it to that parent.
        /// </summary>
        protected bool _isNewCategorySchema;
        /// <summary>
        /// Index, in the opened order, of the first subcategory that is not predefined, or -1 if
        /// every subcategory is predefined. Rows before it cannot be moved and are drawn grey.
        /// </summary>
        protected int _firstNonPredefinedSubcategorySchemaInd;
        /// <summary>
        /// Text box whose last Leave failed validation. While it is non-null,
        /// tabControl_CategoryProperties_Selecting cancels tab changes.
        /// </summary>
        protected Control _controlBeingVerified = null;
        /// <summary>
        /// Removed subcategories that already have a database record, keyed by CategorySchemaID.
        /// button_AddSubcategory_Click takes one back out when a new subcategory reuses its title.
        /// </summary>
        protected SortedList<long, IntervPlanQuestCategorySchema> _deletedSubcategories = new SortedList<long, IntervPlanQuestCategorySchema>(10);
        /// <summary>
        /// The caller's own subcategory objects, keyed by CategorySchemaID. buttonOk_Click puts
        /// these objects back in place of the working copies that carry the same ID.
        /// </summary>
        protected SortedList<long, IntervPlanQuestCategorySchema> _originalSubcategories = new SortedList<long, IntervPlanQuestCategorySchema>(10);

        /// <summary>
        /// SortedList.Values is a live view ordered by key, so callers see the list sorted by
        /// CategorySchemaID as it is when they read it.
        /// </summary>
        public IList<IntervPlanQuestCategorySchema> DeletedSubcategorySchemas { get { return _deletedSubcategories.Values; } }


        /// <summary>
        /// Names that the variable-name check treats as taken. button_ShowUsedVariableNames_Click
        /// also shows this dictionary.
        /// </summary>
        private SortedDictionary<string, IntervPlanQuestCategorySchema> _variableNamesUsedInOtherCategories;
        
        private NorvovikLabel_M label_CategoyTitle;
        private NorvovikMultiLineTextBox textBox_CategoyTitle;
        private NorvovikButton buttonOk;
        private NorvovikButton buttonCancel;
        private TabPage tabPage_PositionAndFormat;
        private NorvovikSingleLineTextBox textBoxDistFromCategoryAbove;
        private NorvovikLabel_M labelDistFromCategoryAbove;
        private TabPage tabPage_Subcategories;
        private TabPage tabPage_Main;
        private NorvovikComboBox comboBox_ListItemsDisplayMode;
        private NorvovikLabel_M label_ListItemsDisplayMode;
        private NorvovikGroupBox groupBoxCategoryValueDatatype;
        private DataGridViewStatisticsValueLabel labelSelectedValueType_Value;
        private DataGridViewStatisticsTitleLabel labelSelectedValueType;
        private NorvovikLabel_M label_HasEmptyListItem;
        private NorvovikCheckBox_LabelStylText checkBox_HasEmptyListItem;
        private NorvovikLabel_M label_HasListItemForUnknown;
        private NorvovikCheckBox_LabelStylText checkBox_HasListItemForUnknown;
        private NorvovikLabel_M labelHideSubcategoriesIfNo;
        private NorvovikCheckBox_LabelStylText checkBoxHideSubcategoriesIfNo;
        private NorvovikLabel_M labelCategoryHasPlanSuccessful;
        private NorvovikCheckBox_LabelStylText checkBoxCategoryHasPlanSuccessful;
        private NorvovikLabel_M labelCategoryHasAdhereneceLevel;
        private NorvovikCheckBox_LabelStylText checkBoxCategoryHasAdhereneceLevel;
        private Base_Lib.UserControls.TabControl tabControl_CategoryProperties;
        private NorvovikGroupBox groupBox_PreviewCategory;
        private Panel panel_Subcategories;
        private NorvovikButton button_AddSubcategory;
        private NorvovikButton buttonMoveSubcategoryDown;
        private NorvovikButton buttonMoveSubcategoryUp;
        private NorvovikGroupBox groupBox_TitlePosAndFormatProperties;
        private NorvovikSingleLineTextBox textBox_TitleOffset_X;
        private NorvovikLabel_M label_TitleOffset_X;
        private NorvovikSingleLineTextBox textBox_TitleMaxWidth;
        private NorvovikLabel_M label_TitleMaxWidth;
        private NorvovikLabel_M label_TitleFontSize;
        private NorvovikLabel_M label_TitleFontStyle;
        private NorvovikGroupBox groupBox_ValuePosAndFormatProperties;
        private NorvovikLabel_M label_ValueFontStyle;
        private NorvovikLabel_M label_ValueFontSize;
        private NorvovikSingleLineTextBox textBox_ValueOffset_X;
        private NorvovikLabel_M label_ValueOffset_X;
        private NorvovikLabel_M label_DisplayCheckboxesBelowCategoryTitle;
        private NorvovikCheckBox_LabelStylText checkBox_DisplayCheckboxesBelowCategoryTitle;

        private FontSizeCombobox comboBox_ValueFontSize;
        private FontSizeCombobox comboBox_TitleFontSize;
        private FontStyleControl fontStyleControl_TitleFontStyle;
        private FontStyleControl fontStyleControl_ValueFontStyle;
        private IContainer components = null;
        private ValueDataTypeGridView dataGridViewCategoryValueDataType;
        private CategorySchemaPanel categorySchemaPanel;
        private SubcategoriesGridView subcategoriesGridView;
        private NorvovikLabel_M label_StartFromNewPage;
        private NorvovikCheckBox_LabelStylText checkBox_StartFromNewPage;
        private NorvovikLabel_M label_VariableName;
        private NorvovikSingleLineTextBox textBox_VariableName;
        private NorvovikButton button_ShowUsedVariableNames;
        /// <summary>
        /// When true, the up/down buttons are never disabled. The move handler just returns on a
        /// move that is not allowed, and SubcategoriesGridView_RowEnter does nothing.
        /// </summary>
        protected bool _upDownButtonsAlwaysEnabled = true;

        /// <summary>
        /// Protected constructor; callers go through OpenCategorySchemaDesignerForm. The controls
        /// are filled later by the Load handler, not here.
        /// </summary>
        protected CategorySchemaDesignerForm(IntervPlanQuestCategorySchema categorySchema, CategorySchemaDesignerFormParams categorySchemaDesignerFormParams)
        {
            InitializeComponent();
            // Starts as None, so a dialog closed by the window frame reports neither OK nor
            // Cancel.
            DialogResult = System.Windows.Forms.DialogResult.None;

            _categorySchema_OnOpen = categorySchema;
            _isPredefinedCategorySchema = _categorySchema_OnOpen.IsPredefinedCategorySchema;
            _parentCateorySchema = _categorySchema_OnOpen.ParentCategorySchema;
            _categorySchemaDesignerFormParams = categorySchemaDesignerFormParams;

            // Built from the opened schema before any edits are made. It is not rebuilt when names
            // change in this dialog.
            _variableNamesUsedInOtherCategories = _categorySchema_OnOpen.IntervPlanQuestSchema.GenerateListOfAllUsedVariableNames(_categorySchema_OnOpen);

            // A schema without a parent is never treated as new. For one with a parent,
            // IndexOfSubcategory < 0 means the parent does not list it yet.
            if (_categorySchema_OnOpen.ParentCategorySchema == null)
            {
                _isNewCategorySchema = false; 
            }
            else
            {
                _isNewCategorySchema = _categorySchema_OnOpen.ParentCategorySchema.IndexOfSubcategory(_categorySchema_OnOpen) < 0;
            }

            // All edits go to this clone. Its subcategories are added separately in
            // InitControlsAtRuntime, as fresh copies.
            _categorySchema_Curr = IntervPlanQuestCategorySchema.Clone(_categorySchema_OnOpen, _categorySchema_OnOpen.ParentCategorySchema, false, -1, false, false);

            if (_categorySchema_OnOpen is IntervPlanCategorySchema)
            {
                _planCategorySchema = _categorySchema_Curr as IntervPlanCategorySchema;
            }
            else
            {
                _questCategorySchema = _categorySchema_Curr as IntervQuestionnaireCategorySchema;
            }
            
            _intervPlanQuestSchema = _categorySchema_OnOpen.IntervPlanQuestSchema;

            // Gives the clone a variable name before the form shows, so the variable-name box
            // starts filled. The caller's object gets the name only if Ok is pressed.
            if (string.IsNullOrEmpty(_categorySchema_Curr.VariableName))
            {
                _intervPlanQuestSchema.AssignVariableNameToCategory(_categorySchema_Curr, false);
            }
        }

        protected override bool ShouldHideOpeningForm
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the form modally and returns it once it has closed, so the caller can read
        /// DialogResult and DeletedSubcategorySchemas.
        /// </summary>
        public static CategorySchemaDesignerForm OpenCategorySchemaDesignerForm(IntervPlanQuestCategorySchema categorySchema, CategorySchemaDesignerFormParams categorySchemaDesignerFormParams)
        {
            CategorySchemaDesignerForm dlg = new CategorySchemaDesignerForm(categorySchema, categorySchemaDesignerFormParams);
            dlg.ShowDialog();
            return dlg;
        }

        /// <summary>
        /// Runs once from the Load handler. It copies the subcategories into the clone, fills every
        /// control from the clone and lays out controls whose position depends on text. Events are
        /// suppressed for most of the method so that filling the controls does not write back into
        /// the clone.
        /// </summary>
        protected void InitControlsAtRuntime()
        {
            // Called before the event flag is set, so whatever the panel does on initialisation is
            // not held back by _temporarilyDisableEvents.
            categorySchemaPanel.InitCategorySchemaPanel(_categorySchema_Curr, this);
            _temporarilyDisableEvents = true;
            HideUnusedControlsOnInit();
            
            // Adherence and plan-success options exist only on plan schemas. For questionnaire
            // schemas they are greyed out and cleared.
            if (_planCategorySchema == null)
            {
                labelCategoryHasAdhereneceLevel.Enabled = false;
                checkBoxCategoryHasAdhereneceLevel.Enabled = false;
                checkBoxCategoryHasAdhereneceLevel.Checked = false;

                labelCategoryHasPlanSuccessful.Enabled = false;
                checkBoxCategoryHasPlanSuccessful.Enabled = false;
                checkBoxCategoryHasPlanSuccessful.Checked = false;
            }
            else
            {
                checkBoxCategoryHasAdhereneceLevel.Checked = _planCategorySchema.HasAdherenceToPlan;
                checkBoxCategoryHasPlanSuccessful.Checked = _planCategorySchema.HasPlanWasSuccessful;
                // The designer text ends "printing blank questionnaire:", so plan schemas read
                // "printing blank plan:".
                label_StartFromNewPage.Text = label_StartFromNewPage.Text.Replace("questionnaire", "plan");
            }

            // The label is AutoSize, so its right edge moves when the text above is replaced. The
            // three controls are aligned 5 pixels to the right of its final width.
            checkBox_StartFromNewPage.Left = label_StartFromNewPage.Right + 5;
            checkBox_DisplayCheckboxesBelowCategoryTitle.Left = checkBox_StartFromNewPage.Left;
            textBoxDistFromCategoryAbove.Left = checkBox_StartFromNewPage.Left;

            comboBox_TitleFontSize.InitFontSizeCombobox(_categorySchema_Curr.TitleTextFontSize);
            comboBox_ValueFontSize.InitFontSizeCombobox(_categorySchema_Curr.ValuesTextFontSize);

            textBoxDistFromCategoryAbove.Text = _categorySchema_Curr.DistanceFromCategoyAbove.ToString();
            buttonMoveSubcategoryDown.Enabled = _upDownButtonsAlwaysEnabled;
            buttonMoveSubcategoryUp.Enabled = _upDownButtonsAlwaysEnabled;

            _firstNonPredefinedSubcategorySchemaInd = -1;

            // Walks the caller's subcategories in order. It notes the first non-predefined index,
            // records each original by ID, and adds a fresh copy of the same class to the clone.
            // The grid therefore edits copies, and Ok decides later which originals to keep.
            // SortedList.Add throws if two subcategories share a CategorySchemaID.
            for (int i=0; i < _categorySchema_OnOpen.NumOfSubcategories; i++)
            {
                IntervPlanQuestCategorySchema existingSubcategory = _categorySchema_OnOpen[i];

                if (_firstNonPredefinedSubcategorySchemaInd < 0 && !existingSubcategory.IsPredefinedCategorySchema)
                {
                    _firstNonPredefinedSubcategorySchemaInd = i;
                }

                _originalSubcategories.Add(existingSubcategory.CategorySchemaID, existingSubcategory);

                IntervPlanQuestCategorySchema newSubcategory;

                if (_planCategorySchema != null)
                {
                    newSubcategory = new IntervPlanCategorySchema(_planCategorySchema, existingSubcategory.Title, existingSubcategory.ValueDataType, existingSubcategory.DisplayModeForListItems, existingSubcategory.IsValueBelowTitle);
                }
                else
                {
                    newSubcategory = new IntervQuestionnaireCategorySchema(_questCategorySchema, existingSubcategory.Title, existingSubcategory.ValueDataType, existingSubcategory.DisplayModeForListItems, existingSubcategory.IsValueBelowTitle);
                }

                // The constructor sets only title, type, display mode and below-title; CopyFrom
                // brings over the rest, including the CategorySchemaID that Ok uses for matching.
                newSubcategory.CopyFrom(existingSubcategory, false);
                _categorySchema_Curr.AddSubcategory(newSubcategory);
            }


            subcategoriesGridView.InitializeSubcategoriesGridView(_categorySchema_Curr, _categorySchemaDesignerFormParams.IsCheckboxesTable);

            if (_isPredefinedCategorySchema)
            {
                // We shouldn't allow the user to modify the title of a predefined category schema
                textBox_CategoyTitle.ReadOnly = true;
                comboBox_ListItemsDisplayMode.Enabled = false;
            }

            // Level 0 is the root. It has no title, type or format of its own, so the title box
            // shows instructions and only the subcategory ordering is offered.
            if (!(_categorySchema_Curr.Level < 1))
            {
                textBox_CategoyTitle.Text = _categorySchema_Curr.Title;
                InvalidateVariableNameRelatedControls();

                dataGridViewCategoryValueDataType.InitValueDataTypeGridView(ValueDataTypeGridView.GridViewType.ModifyCategoryDataType, _intervPlanQuestSchema.CustomDataTypes, _categorySchema_Curr);
                // Passing true for both arguments builds the display-mode combo and every property
                // checkbox from the clone's current data type.
                OnCategorySchemaModified(true, true);
                RefreshCategorySchemaPreview(true);
            }
            else
            {
                textBox_CategoyTitle.Text = "Use the up/down buttons below to change the order of categories.";
            }

            
            
            // Events are turned on again before focusing, so the title box's Leave validation
            // works from the first real user action.
            _temporarilyDisableEvents = false;

            // A new, untitled category puts the cursor in the title box. Otherwise the selection
            // is collapsed, so the existing title is not highlighted and replaced by the first
            // keystroke.
            if (_categorySchema_Curr.Title == string.Empty)
            {
                if (!textBox_CategoyTitle.ReadOnly)
                {
                    textBox_CategoyTitle.Focus();
                }
            }
            else
            {
                textBox_CategoyTitle.SelectionStart = 0;
                textBox_CategoyTitle.SelectionLength = 0;
            }

        }

        /// <summary>
        /// The variable-name box is editable only when the clone can hold values. Otherwise it is
        /// cleared, and buttonOk_Click empties the model name to match.
        /// </summary>
        protected void InvalidateVariableNameRelatedControls()
        {
            if (_categorySchema_Curr.CanHaveValues)
            {
                textBox_VariableName.Enabled = true;
                textBox_VariableName.Text = _categorySchema_Curr.VariableName;
            }
            else
            {
                textBox_VariableName.Enabled = false;
                textBox_VariableName.Text = string.Empty;
            }
        }

        /// <summary>
        /// Removes tabs, the preview and the Add button according to the form's parameters, then
        /// stretches the remaining controls into the space that was freed. It must run before the
        /// controls are filled, because removed controls are not repopulated.
        /// </summary>
        protected void HideUnusedControlsOnInit()
        {
            // The root schema forces the Subcategories tab on and the others off, whatever the
            // caller asked for.
            if (_categorySchema_Curr.Level < 1)
            {
                _categorySchemaDesignerFormParams.DisplayMainTab = false;
                _categorySchemaDesignerFormParams.DisplayPositionAndFormatTab = false;
                _categorySchemaDesignerFormParams.DisplayPreviewPanel = false;
                _categorySchemaDesignerFormParams.DisplaySubcategoriesTab = true;
            }

            if (!_categorySchemaDesignerFormParams.DisplayMainTab)
            {
                tabControl_CategoryProperties.TabPages.Remove(tabPage_Main);
            }

            // The Subcategories tab is also dropped for a category that has no subcategories and
            // is not the main category of a checkbox table, since there would be nothing to list.
            if (!_categorySchemaDesignerFormParams.DisplaySubcategoriesTab ||
                (!_categorySchema_OnOpen.IsMainCategorySchemaOfCheckboxTable && _categorySchema_OnOpen.NumOfSubcategories == 0))
            {
                tabControl_CategoryProperties.TabPages.Remove(tabPage_Subcategories);
            }

            if (!_categorySchemaDesignerFormParams.DisplayPositionAndFormatTab)
            {
                tabControl_CategoryProperties.TabPages.Remove(tabPage_PositionAndFormat);
            }

            // With the designer layout, the preview bottom is 392 + 140 = 532 and the tab control
            // top is 74, so the tab control grows to 458. The bottom anchor keeps it filling that
            // space when the form is resized.
            if (!_categorySchemaDesignerFormParams.DisplayPreviewPanel)
            {
                // Adjusting the size of the tabControl_CategorySchemaProperties
                int cty = groupBox_PreviewCategory.Bottom;
                groupBox_PreviewCategory.Parent.Controls.Remove(groupBox_PreviewCategory);
                tabControl_CategoryProperties.Height = cty - tabControl_CategoryProperties.Top;
                tabControl_CategoryProperties.Anchor |= AnchorStyles.Bottom;
            }

            // Only checkbox tables can add subcategories. Otherwise the Add button is removed and
            // the panel takes its place: with the designer values, the panel bottom is 41 + 242 =
            // 283 and the button top is 7, so the panel moves to 7 with height 276.
            if (!_categorySchemaDesignerFormParams.IsCheckboxesTable)
            {
                // Adjusting the size of panel_Subcategories
                int cty0 = panel_Subcategories.Bottom;
                int cty1 = button_AddSubcategory.Top;
                button_AddSubcategory.Parent.Controls.Remove(button_AddSubcategory);

                panel_Subcategories.Top = button_AddSubcategory.Top;
                panel_Subcategories.Height = cty0 - cty1;
            }
        }

        #region Form Events
        /// <summary>
        /// Commits the dialog. It copies the clone onto the caller's schema and rebuilds the
        /// caller's subcategory list in the edited order, reusing original objects matched by ID
        /// and creating new ones for added rows. It then attaches a new schema to its parent and
        /// rebuilds the schema's display controls.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (!_categorySchema_Curr.CanHaveValues)
            {
                // A category that cannot hold values keeps no variable name, even if one was
                // assigned in the constructor or typed earlier.
                _categorySchema_Curr.VariableName = string.Empty;
            }

            _categorySchema_OnOpen.CopyFrom(_categorySchema_Curr, false);

            IntervPlanCategorySchema planCategorySchema_OnOpen = null;
            IntervQuestionnaireCategorySchema questCategorySchema_OnOpen = null;

            if (_planCategorySchema != null)
            {
                planCategorySchema_OnOpen = _categorySchema_OnOpen as IntervPlanCategorySchema;
            }
            else
            {
                questCategorySchema_OnOpen = _categorySchema_OnOpen as IntervQuestionnaireCategorySchema;
            }

            // The list is cleared and refilled from the clone. Rows deleted in the grid are
            // therefore simply not added back; DeletedSubcategorySchemas tells the caller about
            // those with database records.
            _categorySchema_OnOpen.RemoveAllSubcategories();
            IntervPlanQuestCategorySchema existingSubcategory = null;

            for (int i = 0; i < _categorySchema_Curr.NumOfSubcategories; i++)
            {
                IntervPlanQuestCategorySchema newSubcategory = _categorySchema_Curr[i];
                // An original with the same ID is reused, so the caller keeps its object identity.
                // Edits made in the grid are copied into it only for checkbox tables; otherwise
                // only the order changes.
                if (_originalSubcategories.TryGetValue(newSubcategory.CategorySchemaID, out existingSubcategory))
                {
                    if (_categorySchemaDesignerFormParams.IsCheckboxesTable)
                    {
                        existingSubcategory.CopyFrom(newSubcategory, false);
                    }

                    newSubcategory = existingSubcategory;
                }
                else
                {
                    // A row added in this dialog is copied into a new object parented to the
                    // caller's schema, not to the working clone.
                    IntervPlanQuestCategorySchema newSubcategory2;
                    if (_planCategorySchema != null)
                    {
                        newSubcategory2 = new IntervPlanCategorySchema(planCategorySchema_OnOpen, newSubcategory.Title, newSubcategory.ValueDataType, newSubcategory.DisplayModeForListItems, newSubcategory.IsValueBelowTitle);
                    }
                    else
                    {
                        newSubcategory2 = new IntervQuestionnaireCategorySchema(questCategorySchema_OnOpen, newSubcategory.Title, newSubcategory.ValueDataType, newSubcategory.DisplayModeForListItems, newSubcategory.IsValueBelowTitle);
                    }

                    newSubcategory2.CopyFrom(newSubcategory, false);
                    newSubcategory = newSubcategory2;
                }

                _categorySchema_OnOpen.AddSubcategory(newSubcategory);
            }
            
            // Done after the subcategories are rebuilt, so the parent receives the finished
            // schema.
            if (_isNewCategorySchema)
            {
                if (planCategorySchema_OnOpen != null)
                {
                    planCategorySchema_OnOpen.ParentCategorySchema.AddSubcategory(ref planCategorySchema_OnOpen);
                }
                else
                {
                    _questCategorySchema.ParentCategorySchema.AddSubcategory(ref questCategorySchema_OnOpen);
                }
            }

            // Rebuilds the caller's category controls from its new settings before the dialog
            // closes.
            _categorySchema_OnOpen.ResetCategoryControls(true, _categorySchemaDesignerFormParams.IsCheckboxesTable);
            
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Validates one text box and, if it is valid, writes it into the clone. Pass i == 1 checks
        /// the text and stops at the first error; pass i == 0 assigns it. Nothing is written when
        /// validation fails. Leaving by way of the Cancel button skips validation, so the user can
        /// always abandon invalid input.
        /// </summary>
        private void textBoxControl_Leave(object sender, EventArgs e)
        {
            if (_temporarilyDisableEvents || buttonCancel.Focused)
                return;

            // Cleared on every Leave, so tabs unlock as soon as the box is left again with a valid
            // value.
            _controlBeingVerified = null;

            TextBox textBox = sender as TextBox;

            // Read-only or disabled boxes, such as a predefined title or a variable name for a
            // category without values, are never validated.
            if (textBox == null || !textBox.Enabled || textBox.ReadOnly)
                return;

            // The title keeps its leading whitespace and loses only trailing whitespace, because
            // TrimEnd with an empty array trims whitespace. Every other field is trimmed at both
            // ends.
            string uiText = textBox == textBox_CategoyTitle ? textBox.Text.TrimEnd(new char[0]) : textBox.Text.Trim();

            bool allowsEmptyValue = false;
            bool titleTextBoxModified = false;
            string controlLabelText = null;
            bool isDefaultDataType = false;
            int dimension = -1;
            bool controlsNeedToBeRefreshed = false;
            string errorMessage = null;

            // Two passes over the same branch logic: i == 1 collects the label text and checks; i
            // == 0 commits, using dimension as parsed in the first pass.
            for (int i = 1; i >= 0; i--)
            {
                if (textBox == textBox_CategoyTitle)
                {
                    titleTextBoxModified = true;
                    // Checkbox-table rows may have an empty title; every other field is required.
                    allowsEmptyValue = _categorySchemaDesignerFormParams.IsCheckboxesTable;
                    controlLabelText = label_CategoyTitle.Text;
                    if (i == 0)
                    {
                        _categorySchema_Curr.Title = uiText;
                    }
                }
                else if (textBox == textBox_VariableName)
                {
                    allowsEmptyValue = false;
                    controlLabelText = label_VariableName.Text;

                    if (i == 1)
                    {
                        // Only a non-empty name without spaces is checked for duplicates here.
                        // Empty names and names with spaces are reported by the generic checks
                        // below, so each input gets one message.
                        if (!string.IsNullOrEmpty(uiText) && !uiText.Contains(" ") && _variableNamesUsedInOtherCategories.ContainsKey(uiText))
                        {
                            errorMessage = string.Format("Variable name '{0}' is already assigned to a different category!{1}Please type a different variable name!", uiText, Environment.NewLine);
                        }
                    }
                    else
                    {
                        _categorySchema_Curr.VariableName = uiText;
                    }
                }
                else if (textBox == textBoxDistFromCategoryAbove || textBox == textBox_TitleOffset_X 
                    || textBox == textBox_TitleMaxWidth || textBox == textBox_ValueOffset_X)
                {
                    // The four pixel fields share a rule: required, integer, greater than zero.
                    allowsEmptyValue = false;
                    isDefaultDataType = true;

                    if (textBox == textBoxDistFromCategoryAbove)
                    {
                        if (i == 1)
                        {
                            controlLabelText = labelDistFromCategoryAbove.Text;
                        }
                        else
                        {
                            _categorySchema_Curr.DistanceFromCategoyAbove = dimension;
                        }
                    }
                    else if (textBox == textBox_TitleOffset_X)
                    {
                        if (i == 1)
                        {
                            controlLabelText = label_TitleOffset_X.Text;
                        }
                        else
                        {
                            _categorySchema_Curr.TitleOffsetX = dimension;
                        }
                    }
                    else if (textBox == textBox_TitleMaxWidth)
                    {
                        if (i == 1)
                        {
                            controlLabelText = label_TitleMaxWidth.Text;
                        }
                        else
                        {
                            _categorySchema_Curr.TitleMaxWidth = dimension;
                        }
                    }
                    else if (textBox == textBox_ValueOffset_X)
                    {
                        if (i == 1)
                        {
                            controlLabelText = label_ValueOffset_X.Text;
                        }
                        else
                        {
                            _categorySchema_Curr.ValueOffsetX = dimension;
                        }
                    }
                    else
                        return;
                }
                else
                    return;


                // Generic checks run only in the validation pass, after any field-specific error.
                // Examples: "" gives the required message, "0" or "12a" gives the positive-number
                // message, "12" sets dimension to 12 for the commit pass, and "a b" in the
                // variable-name box gives the no-spaces message.
                if (i == 1)
                {
                    if (errorMessage == null)
                    {
                        if (uiText == string.Empty)
                        {
                            if (!allowsEmptyValue)
                            {
                                errorMessage = string.Format("The value of the field '{0}' is requred!", controlLabelText);
                            }
                        }
                        else
                        {
                            if (isDefaultDataType)
                            {
                                if (!int.TryParse(uiText, out dimension) || dimension <= 0)
                                {
                                    errorMessage = string.Format("The value of the field '{0}' should be a positive numeric value!", controlLabelText);
                                }
                            }
                            else
                            {
                                // Spaces are allowed in the title only; titleTextBoxModified marks
                                // that case.
                                if (uiText.Contains(" ") && !titleTextBoxModified)
                                {
                                    errorMessage = string.Format("The value of the field '{0}' cannot contain spaces!", controlLabelText);
                                }
                            }
                        }
                    }

                    // The box is highlighted only while the modal message is open, then its colour
                    // is restored. Focus returns to it, and _controlBeingVerified blocks tab
                    // switching until it validates.
                    if (errorMessage != null)
                    {
                        Color backColor = textBox.BackColor;
                        textBox.BackColor = Base_Lib.Styles.ControlStyles.InvalidInputControlBackColor;
                        textBox.Focus();

                        CustomMessageBox.Show(errorMessage, "Invalid value...");
                        textBox.BackColor = backColor;

                        _controlBeingVerified = textBox;
                        return;
                    }
                }
            }

            // Called with false here, so the preview is reconfigured without recreating the
            // category controls.
            RefreshCategorySchemaPreview(controlsNeedToBeRefreshed);
        }

        /// <summary>
        /// Escape puts back the clone's value. Because the clone changes only after a successful
        /// Leave, this reverts to the last accepted value, not to the value the dialog opened with.
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (_temporarilyDisableEvents)
                return;

            TextBox textBox = sender as TextBox;

            if (textBox == null)
                return;

            if (e.KeyCode == Keys.Escape)
            {
                if (textBox == textBox_CategoyTitle)
                {
                    textBox.Text = _categorySchema_Curr.Title;
                }

                else if (textBox == textBox_VariableName)
                {
                    textBox.Text = _categorySchema_Curr.VariableName;
                }

                else if (textBox == textBoxDistFromCategoryAbove)
                {
                    textBox.Text = _categorySchema_Curr.DistanceFromCategoyAbove.ToString();
                }

                else if (textBox == textBox_TitleOffset_X)
                {
                    textBox.Text = _categorySchema_Curr.TitleOffsetX.ToString();
                }

                else if (textBox == textBox_TitleMaxWidth)
                {
                    textBox.Text = _categorySchema_Curr.TitleMaxWidth.ToString();
                }

                else if (textBox == textBox_ValueOffset_X)
                {
                    textBox.Text = _categorySchema_Curr.ValueOffsetX.ToString();
                }
            }
        }

        /// <summary>
        /// Brings the dependent controls in line with the clone. A new data type rebuilds the
        /// display-mode combo; a display-mode change reapplies the selected mode and resyncs the
        /// property checkboxes. The offsets, fonts and the value group are refreshed on every call.
        /// The caller's event flag is saved and restored, so nested calls from handlers that
        /// already suppress events keep it set.
        /// </summary>
        protected void OnCategorySchemaModified(bool valueDataTypeModified, bool listItemsDisplayModeModified)
        {
            bool tempoarilyDisableEvents = _temporarilyDisableEvents;
            _temporarilyDisableEvents = true;

            if (valueDataTypeModified)
            {
                // A new data type changes which display modes are offered, so the mode must be
                // reapplied as well.
                listItemsDisplayModeModified = true;

                if (_categorySchema_Curr.ValueDataType == null)
                {
                    labelSelectedValueType_Value.Text = "None";
                }
                else
                {
                    labelSelectedValueType_Value.Text = _categorySchema_Curr.ValueDataType.DisplayName;
                }

                comboBox_ListItemsDisplayMode.Items.Clear();
                int index = 0;

                // A checkbox table offers only the labels-only mode. A list type other than yes/no
                // offers COMBOBOX, plus two checkbox layouts when it uses custom list items. Any
                // other type gets a single "N/A" item with no mode.
                if (_categorySchemaDesignerFormParams.IsCheckboxesTable)
                {
                    comboBox_ListItemsDisplayMode.Items.Add(new ListItemsDisplayModeItem(IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES));
                }
                else
                {
                    if (_categorySchema_Curr.ValueDataType != null && _categorySchema_Curr.ValueDataType.IsListType &&
                        _categorySchema_Curr.ValueDataType != CustomDataTypes.YES_NO_CHECKBOX_DATATYPE)
                    {
                        comboBox_ListItemsDisplayMode.Items.Add(new ListItemsDisplayModeItem(IntervPlanQuestCategorySchema.ListItemsDisplayMode.COMBOBOX));

                        if (_categorySchema_Curr.ValueDataType.UsesCustomListItems)
                        {
                            ListItemsDisplayModeItem option1 = new ListItemsDisplayModeItem(IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_LABELS_ON_LEFT);
                            comboBox_ListItemsDisplayMode.Items.Add(option1);

                            // Preselects the clone's current mode. For example,
                            // CHECKBOXES_LABELS_ON_RIGHT gives index 2, and any mode not offered
                            // falls back to index 0.
                            if (_categorySchema_Curr.DisplayModeForListItems == option1.ListItemsDisplayMode)
                            {
                                index = 1;
                            }

                            ListItemsDisplayModeItem option2 = new ListItemsDisplayModeItem(IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT);
                            comboBox_ListItemsDisplayMode.Items.Add(option2);

                            if (_categorySchema_Curr.DisplayModeForListItems == option2.ListItemsDisplayMode)
                            {
                                index = 2;
                            }


                        }
                    }
                    else
                    {
                        comboBox_ListItemsDisplayMode.Items.Add(new ListItemsDisplayModeItem());
                    }
                }

                comboBox_ListItemsDisplayMode.SelectedIndex = index;

                // With one option there is nothing to choose. Predefined schemas keep the combo
                // disabled as set in InitControlsAtRuntime.
                if (!_isPredefinedCategorySchema)
                {
                    comboBox_ListItemsDisplayMode.Enabled = comboBox_ListItemsDisplayMode.Items.Count > 1;
                }
            }

            if (listItemsDisplayModeModified)
            {
                ListItemsDisplayModeItem selListItemsDisplayModeItem = (ListItemsDisplayModeItem)comboBox_ListItemsDisplayMode.SelectedItem;
                _temporarilyDisableEvents = true;

                // The "N/A" item carries no mode, so selecting it leaves the clone's
                // DisplayModeForListItems unchanged.
                if (selListItemsDisplayModeItem.HasListItemsDisplayMode)
                {
                    _categorySchema_Curr.DisplayModeForListItems = selListItemsDisplayModeItem.ListItemsDisplayMode;
                }

                // Each property checkbox is enabled only when the clone reports that property as
                // applicable, and it is shown unchecked when it is not applicable, so a disabled
                // box never suggests an active setting.
                bool hasHideSubcategoriesIfNoProperty = _categorySchema_Curr.HasHideSubcategoriesIfNoProperty;
                bool hasEmptyListItemProperty = _categorySchema_Curr.HasEmptyListItemProperty;
                bool hasUnknownListItemProperty = _categorySchema_Curr.HasUnknownListItemProperty;
                bool hasDisplayValuesBelowCategoryTitleProperty = _categorySchema_Curr.HasDisplayValuesBelowCategoryTitleProperty;

                labelHideSubcategoriesIfNo.Enabled = hasHideSubcategoriesIfNoProperty;
                checkBoxHideSubcategoriesIfNo.Enabled = hasHideSubcategoriesIfNoProperty;

                if (hasHideSubcategoriesIfNoProperty)
                {
                    checkBoxHideSubcategoriesIfNo.Checked = _categorySchema_Curr.DisplayModeOnYesNoForSubcategories == IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO;
                }
                else
                {
                    checkBoxHideSubcategoriesIfNo.Checked = false;
                }

                label_HasEmptyListItem.Enabled = hasEmptyListItemProperty;
                checkBox_HasEmptyListItem.Enabled = hasEmptyListItemProperty;

                if (hasEmptyListItemProperty)
                {
                    checkBox_HasEmptyListItem.Checked = _categorySchema_Curr.HasEmptyListItem;
                }
                else
                {
                    checkBox_HasEmptyListItem.Checked = false;
                }

                label_HasListItemForUnknown.Enabled = hasUnknownListItemProperty;
                checkBox_HasListItemForUnknown.Enabled = hasUnknownListItemProperty;

                if (hasUnknownListItemProperty)
                {
                    checkBox_HasListItemForUnknown.Checked = _categorySchema_Curr.HasListItemForUnknown;
                }
                else
                {
                    checkBox_HasListItemForUnknown.Checked = false;
                }

                label_DisplayCheckboxesBelowCategoryTitle.Enabled = hasDisplayValuesBelowCategoryTitleProperty;
                checkBox_DisplayCheckboxesBelowCategoryTitle.Enabled = hasDisplayValuesBelowCategoryTitleProperty;

                if (hasDisplayValuesBelowCategoryTitleProperty)
                {
                    checkBox_DisplayCheckboxesBelowCategoryTitle.Checked = _categorySchema_Curr.IsValueBelowTitle;
                }
                else
                {
                    checkBox_DisplayCheckboxesBelowCategoryTitle.Checked = false;
                }

                checkBox_StartFromNewPage.Checked = _categorySchema_Curr.StartCategoryOnNewPage;

                // Predefined schemas keep their empty and unknown list-item settings fixed,
                // whatever the data type allows.
                if (_isPredefinedCategorySchema)
                {
                    checkBox_HasEmptyListItem.Enabled = false;
                    checkBox_HasListItemForUnknown.Enabled = false;
                }
            }

            // Value formatting applies when the category has a data type, or for plan schemas with
            // an adherence or success field, since those also display values.
            groupBox_ValuePosAndFormatProperties.Enabled = _categorySchema_Curr.ValueDataType != null || (_planCategorySchema != null && (_planCategorySchema.HasAdherenceToPlan || _planCategorySchema.HasPlanWasSuccessful));

            // Shows each stored offset when its text box is enabled and the nullable value is set,
            // otherwise blank. Control.Enabled is false whenever the parent group is disabled, so
            // a disabled value group leaves these boxes blank here.
            for (int i = 0; i < 3; i++)
            {
                TextBox textBox = null;
                int? offset = -1;

                if (i == 0)
                {
                    textBox = textBox_TitleOffset_X;
                    offset = _categorySchema_Curr.TitleOffsetX;
                }
                else if (i == 1)
                {
                    textBox = textBox_TitleMaxWidth;
                    offset = _categorySchema_Curr.TitleMaxWidth;
                }
                else
                {
                    textBox = textBox_ValueOffset_X;
                    offset = _categorySchema_Curr.ValueOffsetX;
                }

                if (textBox.Enabled && offset.HasValue)
                {
                    textBox.Text = offset.Value.ToString();
                }
                else
                {
                    textBox.Text = string.Empty;
                }
            }

            textBox_ValueOffset_X.Text = _categorySchema_Curr.ValueOffsetX.ToString();

            comboBox_TitleFontSize.SelectedFontSize = _categorySchema_Curr.TitleTextFontSize;
            comboBox_ValueFontSize.SelectedFontSize = _categorySchema_Curr.ValuesTextFontSize;
            fontStyleControl_TitleFontStyle.FontStyle = _categorySchema_Curr.TitleTextStyle;
            fontStyleControl_ValueFontStyle.FontStyle = _categorySchema_Curr.ValuesTextStyle;

            _temporarilyDisableEvents = tempoarilyDisableEvents;
        }

        /// <summary>
        /// Recreates the clone's display controls only when asked and only if they already exist,
        /// then lets the preview panel lay out the category again.
        /// </summary>
        protected void RefreshCategorySchemaPreview(bool recreateCategoryControls)
        {
            if (recreateCategoryControls && _categorySchema_Curr.CategoryControls != null)
            {
                _categorySchema_Curr.ResetCategoryControls(true, _categorySchemaDesignerFormParams.IsCheckboxesTable);
            }

            categorySchemaPanel.ConfigureIntervPlanQuestPanelForCategory();
        }

        /// <summary>
        /// Only clicks in column 0 select a data type, and predefined schemas keep theirs. A new
        /// type can change whether values exist, which options apply and how the preview looks, so
        /// the variable-name box, the dependent controls and the preview are all refreshed.
        /// </summary>
        private void dataGridViewCategoryValueDataType_ValueDataTypeGridViewCellClick(object sender, ValueDataTypeGridView.ValueDataTypeGridViewCellEventArgs e)
        {
            if (_temporarilyDisableEvents)
                return;

            if (e.Column == 0 && !_categorySchema_Curr.IsPredefinedCategorySchema)
            {
                ValueDataTypeGridView.ValueDataTypeGridViewObj selectedObj = dataGridViewCategoryValueDataType.DataSource[e.RowIndex];
                _categorySchema_Curr.ValueDataType = selectedObj.CustomDataType;
                dataGridViewCategoryValueDataType.Invalidate();
                InvalidateVariableNameRelatedControls();
                OnCategorySchemaModified(true, true);
                RefreshCategorySchemaPreview(true);
            }
        }

        /// <summary>
        /// Applies one checkbox to the clone. Only the empty-item, unknown-item and plan-field
        /// checkboxes recreate the preview controls; the others just reconfigure the panel.
        /// </summary>
        private void checkBoxes_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            if (checkBox == null || _temporarilyDisableEvents)
            {
                return;
            }

            bool check = checkBox.Checked;
            bool refreshPrev = false;
                        
            // This test stands apart from the else-if chain below. For a plan schema this checkbox
            // therefore also reaches the final plan branch, which sets refreshPrev and resyncs the
            // controls.
            if (checkBox == checkBox_DisplayCheckboxesBelowCategoryTitle)
            {
                _temporarilyDisableEvents = true;
                _categorySchema_Curr.IsValueBelowTitle = check;
                // ValueOffsetX is read back after IsValueBelowTitle is set, so the box shows the
                // offset the clone reports for the new layout.
                textBox_ValueOffset_X.Text = _categorySchema_Curr.ValueOffsetX.ToString();
                OnCategorySchemaModified(false, false);
                _temporarilyDisableEvents = false;
            }

            if (checkBox == checkBox_StartFromNewPage)
            {
                _categorySchema_Curr.StartCategoryOnNewPage = check;
            }

            else if (checkBox == checkBox_HasEmptyListItem || checkBox == checkBox_HasListItemForUnknown)
            {
                refreshPrev = true;
                if (checkBox == checkBox_HasEmptyListItem)
                {
                    _categorySchema_Curr.HasEmptyListItem = check;
                }
                else
                {
                    _categorySchema_Curr.HasListItemForUnknown = check;
                }
            }
            else if (checkBox == checkBoxHideSubcategoriesIfNo)
            {
                // Checked maps to enum value 1 and unchecked to 0.
                _categorySchema_Curr.DisplayModeOnYesNoForSubcategories = (IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo)(check ? 1 : 0);
            }
            else if (_planCategorySchema != null)
            {
                refreshPrev = true;
                if (checkBox == checkBoxCategoryHasAdhereneceLevel)
                {
                    _planCategorySchema.HasAdherenceToPlan = check;
                }
                else if (checkBox == checkBoxCategoryHasPlanSuccessful)
                {
                    _planCategorySchema.HasPlanWasSuccessful = check;
                }
                // These two flags feed the value-group test in OnCategorySchemaModified, and the
                // variable-name box follows CanHaveValues, so both are re-evaluated after the
                // change.
                InvalidateVariableNameRelatedControls();
                OnCategorySchemaModified(false, false);
            }

            RefreshCategorySchemaPreview(refreshPrev);
        }

        private void CategorySchemaDesignerForm_Load(object sender, EventArgs e)
        {
            InitControlsAtRuntime();
        }

        /// <summary>
        /// Keeps the user on the current tab while a text box holds a value that failed validation.
        /// </summary>
        private void tabControl_CategoryProperties_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (_controlBeingVerified != null)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A display-mode change is applied through OnCategorySchemaModified; a font-size change is
        /// written straight into the clone. Either way the preview controls are recreated.
        /// </summary>
        private void comboBoxes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_temporarilyDisableEvents)
                return;

            if (sender == comboBox_ListItemsDisplayMode)
            {
                OnCategorySchemaModified(false, true);
            }
            else if (sender == comboBox_TitleFontSize || sender == comboBox_ValueFontSize)
            {
                FontSizeCombobox comboBox = sender as FontSizeCombobox;

                if (comboBox == comboBox_TitleFontSize)
                {
                    _categorySchema_Curr.TitleTextFontSize = comboBox.SelectedFontSize;
                }
                else
                {
                    _categorySchema_Curr.ValuesTextFontSize = comboBox.SelectedFontSize;
                }
            }

            RefreshCategorySchemaPreview(true);
           
        }

        /// <summary>
        /// Writes the bold/italic style chosen in the title or value style control into the clone
        /// and rebuilds the preview with it.
        /// </summary>
        private void fontStyleControls_FontStyleModified(object sender, EventArgs e)
        {
            if (_temporarilyDisableEvents)
                return;

            FontStyleControl fontControl = sender as FontStyleControl;

            if (fontControl == fontStyleControl_TitleFontStyle)
            {
                _categorySchema_Curr.TitleTextStyle = fontControl.FontStyle;
            }
            else if (fontControl == fontStyleControl_ValueFontStyle)
            {
                _categorySchema_Curr.ValuesTextStyle = fontControl.FontStyle;
            }

            RefreshCategorySchemaPreview(true);
        }

        private void dataGridViewCategoryValueDataType_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {

            }
        }
        
        #endregion
        #region CheckboxTable methods

        /// <summary>
        /// Opens a separate dialog showing the names counted as taken, to help pick a unique
        /// variable name.
        /// </summary>
        private void button_ShowUsedVariableNames_Click(object sender, EventArgs e)
        {
            ListOfAllUsedVariableNamesForm.OpenListOfAllUsedVariableNamesForm(_variableNamesUsedInOtherCategories);
        }

        /// <summary>
        /// Swaps the selected subcategory with its neighbour in both the grid's data source and the
        /// clone. Rows before _firstNonPredefinedSubcategorySchemaInd cannot move or be moved into.
        /// For example, with the first movable row at 2 and five rows: row 3 up swaps with 2, row 2
        /// up is refused (target 1), and row 4 down is refused (target 5). With no movable rows the
        /// limit becomes Count, so every request is refused.
        /// </summary>
        private void buttonMoveSubcategoryUpDown_Click(object sender, EventArgs e)
        {
            _temporarilyDisableEvents = true;
            int selRowInd1 = -1;
            int selRowInd2 = -1;
            bool adjustSelRows = false;

            try
            {
                Button button = (Button) sender;
                SubcategoriesGridView.SubcategoryInfo subcategory1 = null;

                int firstChangeableRowInd = _firstNonPredefinedSubcategorySchemaInd >= 0 ? _firstNonPredefinedSubcategorySchemaInd : subcategoriesGridView.DataSource.Count;
                int lastReorderableRowInd = subcategoriesGridView.DataSource.Count - 1;

                // Anything other than exactly one selected row gives -1, which is always below the
                // limit and ends the handler.
                selRowInd1 = subcategoriesGridView.SelectedRows == null || subcategoriesGridView.SelectedRows.Count != 1 ? -1 : subcategoriesGridView.SelectedRows[0].Index;

                if (selRowInd1 < firstChangeableRowInd)
                {
                    if (!_upDownButtonsAlwaysEnabled)
                    {
                        buttonMoveSubcategoryUp.Enabled = false;
                        buttonMoveSubcategoryDown.Enabled = false;
                    }
                    
                    return;
                }

                subcategory1 = subcategoriesGridView.DataSource[selRowInd1];
                
                if (button == buttonMoveSubcategoryDown)
                {
                    selRowInd2 = selRowInd1 + 1;
                }
                else
                {
                    selRowInd2 = selRowInd1 - 1;
                }

                // A target equal to the limit is still allowed; only the button state changes,
                // because no further move in that direction is possible. A target beyond the limit
                // ends the handler without a swap.
                if (selRowInd2 <= firstChangeableRowInd)
                {
                    if (!_upDownButtonsAlwaysEnabled)
                        buttonMoveSubcategoryUp.Enabled = false;

                    if (selRowInd2 < firstChangeableRowInd)
                        return;
                }
                else
                {
                    if (!_upDownButtonsAlwaysEnabled)
                        buttonMoveSubcategoryUp.Enabled = true;
                }

                if (selRowInd2 >= lastReorderableRowInd)
                {
                    if (!_upDownButtonsAlwaysEnabled)
                        buttonMoveSubcategoryDown.Enabled = false;

                    if (selRowInd2 > lastReorderableRowInd)
                        return;
                }
                else
                {
                    if (!_upDownButtonsAlwaysEnabled)
                        buttonMoveSubcategoryDown.Enabled = true;
                }

                adjustSelRows = true;
                
                SubcategoriesGridView.SubcategoryInfo subcategory2 = subcategoriesGridView.DataSource[selRowInd2];

                subcategoriesGridView.DataSource[selRowInd1] = subcategory2;
                subcategoriesGridView.DataSource[selRowInd2] = subcategory1;

                // The clone is reordered by the same two indices, so grid rows and clone
                // subcategories stay aligned. buttonOk_Click relies on this to rebuild the
                // caller's list in the new order.
                _categorySchema_Curr.ExchangeSubcategoryPositions(selRowInd1, selRowInd2);
                
                adjustSelRows = true;
            }
            finally
            {
                // The flag is cleared before the selection is changed, so the grid's selection
                // events run normally for the moved row.
                _temporarilyDisableEvents = false;
                if (adjustSelRows)
                {
                    // Mono leaves the row selected before the move selected as well, even with
                    // MultiSelect off; with two rows selected the buttons would move nothing.
                    subcategoriesGridView.ClearSelection();
                    subcategoriesGridView.Rows[selRowInd2].Selected = true;
                    SubcategoriesGridView_RowEnter(selRowInd2);
                    subcategoriesGridView.Invalidate();

                    // The preview shows subcategories only for checkbox tables, so only then does
                    // a reorder change it.
                    if (DisplaySubcategories)
                    {
                        RefreshCategorySchemaPreview(true);
                    }
                }
            }
        }

        private void subcategoriesGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            SubcategoriesGridView_RowEnter(e.RowIndex);
        }

        /// <summary>
        /// Enables up when the row is below the first movable row and down when it is not the last
        /// row. For example, with the first movable row at 2 and five rows, row 3 allows both and
        /// row 4 allows only up. It does nothing while _upDownButtonsAlwaysEnabled is true.
        /// </summary>
        private void SubcategoriesGridView_RowEnter(int rowIndex)
        {
           
            if (_upDownButtonsAlwaysEnabled || _temporarilyDisableEvents || rowIndex < 0)
                return;

            if (_firstNonPredefinedSubcategorySchemaInd < 0)
            {
                buttonMoveSubcategoryUp.Enabled = false;
                buttonMoveSubcategoryDown.Enabled = false;
                return;
            }
        
            int firstFixableRowInd = _firstNonPredefinedSubcategorySchemaInd + 1;
            int lastReorderableRowInd = subcategoriesGridView.DataSource.Count - 2;

            if (rowIndex >= firstFixableRowInd)
            {
                buttonMoveSubcategoryUp.Enabled = true;
            }
            else
            {
                buttonMoveSubcategoryUp.Enabled = false;
            }

            if (rowIndex <= lastReorderableRowInd)
            {
                buttonMoveSubcategoryDown.Enabled = true;
            }
            else
            {
                buttonMoveSubcategoryDown.Enabled = false;
            }

        }

        private void subcategoriesGridView_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (_temporarilyDisableEvents || e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                return;
            }
            
        }

        /// <summary>
        /// Selected rows are drawn white on blue. Otherwise rows at or after the first movable
        /// index are white and locked rows are grey, and every row is grey when no movable index
        /// exists.
        /// </summary>
        private void subcategoriesGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            Color backColor, foreColor;
            
            if (subcategoriesGridView.SelectedRows.Contains(subcategoriesGridView.Rows[e.RowIndex]))
            {
                foreColor = Color.White;
                backColor = Color.RoyalBlue;
            }
            else
            {
                foreColor = Color.Black;

                if (_firstNonPredefinedSubcategorySchemaInd >= 0 && e.RowIndex >= _firstNonPredefinedSubcategorySchemaInd)
                {
                    backColor = Color.White;
                }
                else
                {
                    backColor = Color.LightGray;
                }
            }

            e.CellStyle.ForeColor = foreColor;
            e.CellStyle.BackColor = backColor;
        }
        
        /// <summary>
        /// Builds an untitled subcategory of the parent's data type with the CHECKBOXES_NO_LABELS
        /// mode and lets ModifyCheckBoxesTableRowForm edit it. On OK the row is appended to both
        /// the clone and the grid.
        /// </summary>
        private void button_AddSubcategory_Click(object sender, EventArgs e)
        {
            IntervPlanQuestCategorySchema newSubcategorySchema = null;

            if (_planCategorySchema != null)
            {
                newSubcategorySchema = new IntervPlanCategorySchema(_planCategorySchema, string.Empty, _categorySchema_Curr.ValueDataType,  IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS, false);
            }
            else
            {
                newSubcategorySchema = new IntervQuestionnaireCategorySchema(_questCategorySchema, string.Empty, _categorySchema_Curr.ValueDataType, IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS, false);
            }
            
            ModifyCheckBoxesTableRowForm addNewSubcategoryForm = ModifyCheckBoxesTableRowForm.OpenAddModifyCheckBoxesTableRowForm(newSubcategorySchema, true);

            if (addNewSubcategoryForm.DialogResult == DialogResult.OK)
            {
                int deletedIndex;
                // If a subcategory deleted in this session had the same title, that object is
                // restored in place of the new one: it keeps its ID and is taken out of the
                // deleted list, and only the title, new-page flag and distance come from the
                // dialog.
                IntervPlanQuestCategorySchema deletedSubcategorySchema = IntervPlanQuestSchema.FindCategorySchemaByTitle(newSubcategorySchema.Title, this._deletedSubcategories.Values, out deletedIndex);

                if (deletedSubcategorySchema != null)
                {
                    this._deletedSubcategories.RemoveAt(deletedIndex);
                    deletedSubcategorySchema.Title = newSubcategorySchema.Title;
                    deletedSubcategorySchema.StartCategoryOnNewPage = newSubcategorySchema.StartCategoryOnNewPage;
                    deletedSubcategorySchema.DistanceFromCategoyAbove = newSubcategorySchema.DistanceFromCategoyAbove;
                    newSubcategorySchema = deletedSubcategorySchema;
                }

                _categorySchema_Curr.AddSubcategory(newSubcategorySchema);
                subcategoriesGridView.DataSource.Add(new SubcategoriesGridView.SubcategoryInfo(newSubcategorySchema));
                subcategoriesGridView.Invalidate();
                RefreshCategorySchemaPreview(true);
            }
        }

        /// <summary>
        /// Column 4 edits the row's subcategory in ModifyCheckBoxesTableRowForm, and column 5
        /// deletes it after confirmation. Both act on the working copies held by the clone.
        /// </summary>
        private void subcategoriesGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_temporarilyDisableEvents || e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            bool needsRefresh = false;
            IntervPlanQuestCategorySchema subcategory = subcategoriesGridView.DataSource[e.RowIndex].CategorySchema;

            if (e.ColumnIndex == 3)
            {
                
            }
            else if (e.ColumnIndex == 4)
            {
                ModifyCheckBoxesTableRowForm modifySubcategoryForm = ModifyCheckBoxesTableRowForm.OpenAddModifyCheckBoxesTableRowForm(subcategory, false);

                if (modifySubcategoryForm.DialogResult == DialogResult.OK)
                {
                    needsRefresh = true;
                }
            }
            else if (e.ColumnIndex == 5)
            {
                if (subcategoriesGridView.DataSource.Count == 1)
                {
                    // can't delete all the subcategories
                    return;
                }

                DialogResult dr = CustomMessageBox.Show("Are you sure you want to delete this subcategory?", "Deleting subcategory...", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
              
                if (dr == DialogResult.Yes)
                {
                    //Delete subcategory
                    if (subcategory.RecordExistsInDB)
                    {
                        _deletedSubcategories.Add(subcategory.CategorySchemaID, subcategory);
                    }
                    
                    // The row is removed from both the grid and the clone, keeping their indices
                    // aligned for the up/down buttons.
                    subcategoriesGridView.DataSource.RemoveAt(e.RowIndex);
                    _categorySchema_Curr.RemoveSubcategory(subcategory);
                    needsRefresh = true;
                }
            }

            if (needsRefresh)
            {
                subcategoriesGridView.Invalidate();
                RefreshCategorySchemaPreview(true);
            }
        }

        #endregion

        #region CategorySchemaPanelUser
        /// <summary>
        /// The preview keeps the value controls enabled for every category shown.
        /// </summary>
        bool CategorySchemaPanel.CategorySchemaPanelUser.CategoryValueControlsShouldBeDisabled(IntervPlanQuestCategorySchema categorySchema)
        {            
            return false;
        }

        bool CategorySchemaPanel.CategorySchemaPanelUser.ShowContextMenuStripOnRightClick
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both the preview panel and the move handler read this; subcategories appear in the
        /// preview only for checkbox tables.
        /// </summary>
        public bool DisplaySubcategories
        {
            get
            {
                return _categorySchemaDesignerFormParams.IsCheckboxesTable;
            }
        }

        bool CategorySchemaPanel.CategorySchemaPanelUser.IsUsedToDesignPlanQuestSchema
        {
            get
            {
                return true;
            }
        }

        bool CategorySchemaPanel.CategorySchemaPanelUser.IsPlanQuestSchemaMainDesigner
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Nothing to update here when the panel reports changed custom data types.
        /// </summary>
        void CategorySchemaPanel.CategorySchemaPanelUser.CustomDataTypesWereModified()
        {
            return;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls with their designer positions and wires the handlers above. All
        /// editable text boxes share textBoxControl_Leave and textBox_KeyDown, all checkboxes share
        /// checkBoxes_CheckedChanged, and the combos share comboBoxes_SelectedIndexChanged.
        /// InitControlsAtRuntime and HideUnusedControlsOnInit later move or remove some of these
        /// controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CategorySchemaDesignerForm));
            this.label_CategoyTitle = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_CategoyTitle = new Base_Lib.UserControls.NorvovikMultiLineTextBox();
            this.buttonOk = new Base_Lib.UserControls.NorvovikButton();
            this.buttonCancel = new Base_Lib.UserControls.NorvovikButton();
            this.tabPage_PositionAndFormat = new System.Windows.Forms.TabPage();
            this.label_StartFromNewPage = new Base_Lib.UserControls.NorvovikLabel_M();
            this.checkBox_StartFromNewPage = new Base_Lib.UserControls.NorvovikCheckBox_LabelStylText();
            this.label_DisplayCheckboxesBelowCategoryTitle = new Base_Lib.UserControls.NorvovikLabel_M();
            this.checkBox_DisplayCheckboxesBelowCategoryTitle = new Base_Lib.UserControls.NorvovikCheckBox_LabelStylText();
            this.groupBox_ValuePosAndFormatProperties = new Base_Lib.UserControls.NorvovikGroupBox();
            this.fontStyleControl_ValueFontStyle = new Base_Lib.UserControls.FontControls.FontStyleControl();
            this.comboBox_ValueFontSize = new Base_Lib.UserControls.FontControls.FontSizeCombobox();
            this.label_ValueFontStyle = new Base_Lib.UserControls.NorvovikLabel_M();
            this.label_ValueFontSize = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_ValueOffset_X = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_ValueOffset_X = new Base_Lib.UserControls.NorvovikLabel_M();
            this.groupBox_TitlePosAndFormatProperties = new Base_Lib.UserControls.NorvovikGroupBox();
            this.fontStyleControl_TitleFontStyle = new Base_Lib.UserControls.FontControls.FontStyleControl();
            this.comboBox_TitleFontSize = new Base_Lib.UserControls.FontControls.FontSizeCombobox();
            this.label_TitleFontStyle = new Base_Lib.UserControls.NorvovikLabel_M();
            this.label_TitleFontSize = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_TitleMaxWidth = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_TitleMaxWidth = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_TitleOffset_X = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.label_TitleOffset_X = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBoxDistFromCategoryAbove = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.labelDistFromCategoryAbove = new Base_Lib.UserControls.NorvovikLabel_M();
            this.tabPage_Subcategories = new System.Windows.Forms.TabPage();
            this.button_AddSubcategory = new Base_Lib.UserControls.NorvovikButton();
            this.panel_Subcategories = new System.Windows.Forms.Panel();
            this.subcategoriesGridView = new SubcategoriesGridView();
            this.buttonMoveSubcategoryDown = new Base_Lib.UserControls.NorvovikButton();
            this.buttonMoveSubcategoryUp = new Base_Lib.UserControls.NorvovikButton();
            this.tabPage_Main = new System.Windows.Forms.TabPage();
            this.comboBox_ListItemsDisplayMode = new Base_Lib.UserControls.NorvovikComboBox();
            this.label_ListItemsDisplayMode = new Base_Lib.UserControls.NorvovikLabel_M();
            this.groupBoxCategoryValueDatatype = new Base_Lib.UserControls.NorvovikGroupBox();
            this.dataGridViewCategoryValueDataType = new ValueDataTypeGridView();
            this.labelSelectedValueType_Value = new Base_Lib.UserControls.GridViews.DataGridViewStatisticsValueLabel();
            this.labelSelectedValueType = new Base_Lib.UserControls.GridViews.DataGridViewStatisticsTitleLabel();
            this.label_HasEmptyListItem = new Base_Lib.UserControls.NorvovikLabel_M();
            this.checkBox_HasEmptyListItem = new Base_Lib.UserControls.NorvovikCheckBox_LabelStylText();
            this.label_HasListItemForUnknown = new Base_Lib.UserControls.NorvovikLabel_M();
            this.checkBox_HasListItemForUnknown = new Base_Lib.UserControls.NorvovikCheckBox_LabelStylText();
            this.labelHideSubcategoriesIfNo = new Base_Lib.UserControls.NorvovikLabel_M();
            this.checkBoxHideSubcategoriesIfNo = new Base_Lib.UserControls.NorvovikCheckBox_LabelStylText();
            this.labelCategoryHasPlanSuccessful = new Base_Lib.UserControls.NorvovikLabel_M();
            this.checkBoxCategoryHasPlanSuccessful = new Base_Lib.UserControls.NorvovikCheckBox_LabelStylText();
            this.labelCategoryHasAdhereneceLevel = new Base_Lib.UserControls.NorvovikLabel_M();
            this.checkBoxCategoryHasAdhereneceLevel = new Base_Lib.UserControls.NorvovikCheckBox_LabelStylText();
            this.tabControl_CategoryProperties = new Base_Lib.UserControls.TabControl();
            this.groupBox_PreviewCategory = new Base_Lib.UserControls.NorvovikGroupBox();
            this.categorySchemaPanel = new CategorySchemaPanel();
            this.label_VariableName = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_VariableName = new Base_Lib.UserControls.NorvovikSingleLineTextBox();
            this.button_ShowUsedVariableNames = new Base_Lib.UserControls.NorvovikButton();
            this.tabPage_PositionAndFormat.SuspendLayout();
            this.groupBox_ValuePosAndFormatProperties.SuspendLayout();
            this.groupBox_TitlePosAndFormatProperties.SuspendLayout();
            this.tabPage_Subcategories.SuspendLayout();
            this.panel_Subcategories.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.subcategoriesGridView)).BeginInit();
            this.tabPage_Main.SuspendLayout();
            this.groupBoxCategoryValueDatatype.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCategoryValueDataType)).BeginInit();
            this.tabControl_CategoryProperties.SuspendLayout();
            this.groupBox_PreviewCategory.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_CategoyTitle
            // 
            this.label_CategoyTitle.AutoSize = true;
            this.label_CategoyTitle.Location = new System.Drawing.Point(12, 9);
            this.label_CategoyTitle.Name = "label_CategoyTitle";
            this.label_CategoyTitle.Size = new System.Drawing.Size(102, 17);
            this.label_CategoyTitle.TabIndex = 14;
            this.label_CategoyTitle.Text = "Category Title:";
            // 
            // textBox_CategoyTitle
            // 
            this.textBox_CategoyTitle.Location = new System.Drawing.Point(122, 8);
            this.textBox_CategoyTitle.MinimumSize = new System.Drawing.Size(400, 20);
            this.textBox_CategoyTitle.Name = "textBox_CategoyTitle";
            this.textBox_CategoyTitle.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_CategoyTitle.Size = new System.Drawing.Size(751, 29);
            this.textBox_CategoyTitle.TabIndex = 13;
            this.textBox_CategoyTitle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox_CategoyTitle.Leave += new System.EventHandler(this.textBoxControl_Leave);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(674, 536);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(98, 30);
            this.buttonOk.TabIndex = 27;
            this.buttonOk.Text = "Ok";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(778, 536);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(98, 30);
            this.buttonCancel.TabIndex = 28;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // tabPage_PositionAndFormat
            // 
            this.tabPage_PositionAndFormat.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.tabPage_PositionAndFormat.Controls.Add(this.label_StartFromNewPage);
            this.tabPage_PositionAndFormat.Controls.Add(this.checkBox_StartFromNewPage);
            this.tabPage_PositionAndFormat.Controls.Add(this.label_DisplayCheckboxesBelowCategoryTitle);
            this.tabPage_PositionAndFormat.Controls.Add(this.checkBox_DisplayCheckboxesBelowCategoryTitle);
            this.tabPage_PositionAndFormat.Controls.Add(this.groupBox_ValuePosAndFormatProperties);
            this.tabPage_PositionAndFormat.Controls.Add(this.groupBox_TitlePosAndFormatProperties);
            this.tabPage_PositionAndFormat.Controls.Add(this.textBoxDistFromCategoryAbove);
            this.tabPage_PositionAndFormat.Controls.Add(this.labelDistFromCategoryAbove);
            this.tabPage_PositionAndFormat.Location = new System.Drawing.Point(4, 27);
            this.tabPage_PositionAndFormat.Name = "tabPage_PositionAndFormat";
            this.tabPage_PositionAndFormat.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_PositionAndFormat.Size = new System.Drawing.Size(860, 281);
            this.tabPage_PositionAndFormat.TabIndex = 2;
            this.tabPage_PositionAndFormat.Text = "Position/Format";
            // 
            // label_StartFromNewPage
            // 
            this.label_StartFromNewPage.AutoSize = true;
            this.label_StartFromNewPage.Location = new System.Drawing.Point(6, 36);
            this.label_StartFromNewPage.Margin = new System.Windows.Forms.Padding(0);
            this.label_StartFromNewPage.Name = "label_StartFromNewPage";
            this.label_StartFromNewPage.Size = new System.Drawing.Size(363, 17);
            this.label_StartFromNewPage.TabIndex = 61;
            this.label_StartFromNewPage.Text = "Start from new page when printing blank questionnaire:";
            // 
            // checkBox_StartFromNewPage
            // 
            this.checkBox_StartFromNewPage.AutoSize = true;
            this.checkBox_StartFromNewPage.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_StartFromNewPage.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_StartFromNewPage.Location = new System.Drawing.Point(382, 39);
            this.checkBox_StartFromNewPage.Name = "checkBox_StartFromNewPage";
            this.checkBox_StartFromNewPage.Size = new System.Drawing.Size(15, 14);
            this.checkBox_StartFromNewPage.TabIndex = 60;
            this.checkBox_StartFromNewPage.UseVisualStyleBackColor = true;
            this.checkBox_StartFromNewPage.CheckedChanged += new System.EventHandler(this.checkBoxes_CheckedChanged);
            // 
            // label_DisplayCheckboxesBelowCategoryTitle
            // 
            this.label_DisplayCheckboxesBelowCategoryTitle.AutoSize = true;
            this.label_DisplayCheckboxesBelowCategoryTitle.Location = new System.Drawing.Point(6, 60);
            this.label_DisplayCheckboxesBelowCategoryTitle.Name = "label_DisplayCheckboxesBelowCategoryTitle";
            this.label_DisplayCheckboxesBelowCategoryTitle.Size = new System.Drawing.Size(270, 17);
            this.label_DisplayCheckboxesBelowCategoryTitle.TabIndex = 59;
            this.label_DisplayCheckboxesBelowCategoryTitle.Text = "Display checkboxes below category title:";
            // 
            // checkBox_DisplayCheckboxesBelowCategoryTitle
            // 
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.AutoSize = true;
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.Location = new System.Drawing.Point(382, 63);
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.Name = "checkBox_DisplayCheckboxesBelowCategoryTitle";
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.Size = new System.Drawing.Size(15, 14);
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.TabIndex = 58;
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.UseVisualStyleBackColor = true;
            this.checkBox_DisplayCheckboxesBelowCategoryTitle.CheckedChanged += new System.EventHandler(this.checkBoxes_CheckedChanged);
            // 
            // groupBox_ValuePosAndFormatProperties
            // 
            this.groupBox_ValuePosAndFormatProperties.Controls.Add(this.fontStyleControl_ValueFontStyle);
            this.groupBox_ValuePosAndFormatProperties.Controls.Add(this.comboBox_ValueFontSize);
            this.groupBox_ValuePosAndFormatProperties.Controls.Add(this.label_ValueFontStyle);
            this.groupBox_ValuePosAndFormatProperties.Controls.Add(this.label_ValueFontSize);
            this.groupBox_ValuePosAndFormatProperties.Controls.Add(this.textBox_ValueOffset_X);
            this.groupBox_ValuePosAndFormatProperties.Controls.Add(this.label_ValueOffset_X);
            this.groupBox_ValuePosAndFormatProperties.Location = new System.Drawing.Point(213, 89);
            this.groupBox_ValuePosAndFormatProperties.Name = "groupBox_ValuePosAndFormatProperties";
            this.groupBox_ValuePosAndFormatProperties.Size = new System.Drawing.Size(195, 144);
            this.groupBox_ValuePosAndFormatProperties.TabIndex = 43;
            this.groupBox_ValuePosAndFormatProperties.TabStop = false;
            this.groupBox_ValuePosAndFormatProperties.Text = "Value Controls";
            // 
            // fontStyleControl_ValueFontStyle
            // 
            this.fontStyleControl_ValueFontStyle.ButtonBackColor_Selected = System.Drawing.Color.SteelBlue;
            this.fontStyleControl_ValueFontStyle.ButtonBackColor_Unselected = System.Drawing.Color.WhiteSmoke;
            this.fontStyleControl_ValueFontStyle.ButtonsSize = new System.Drawing.Size(30, 30);
            this.fontStyleControl_ValueFontStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fontStyleControl_ValueFontStyle.FontSize = 11F;
            this.fontStyleControl_ValueFontStyle.FontStyle = System.Drawing.FontStyle.Regular;
            this.fontStyleControl_ValueFontStyle.ForeColor = System.Drawing.Color.Black;
            this.fontStyleControl_ValueFontStyle.Location = new System.Drawing.Point(95, 48);
            this.fontStyleControl_ValueFontStyle.Name = "fontStyleControl_ValueFontStyle";
            this.fontStyleControl_ValueFontStyle.Size = new System.Drawing.Size(90, 30);
            this.fontStyleControl_ValueFontStyle.TabIndex = 61;
            this.fontStyleControl_ValueFontStyle.FontStyleModified += new Base_Lib.UserControls.FontControls.FontStyleControl.FontStyleModifiedDelegate(this.fontStyleControls_FontStyleModified);
            // 
            // comboBox_ValueFontSize
            // 
            this.comboBox_ValueFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ValueFontSize.FormattingEnabled = true;
            this.comboBox_ValueFontSize.Location = new System.Drawing.Point(94, 20);
            this.comboBox_ValueFontSize.Name = "comboBox_ValueFontSize";
            this.comboBox_ValueFontSize.Size = new System.Drawing.Size(93, 25);
            this.comboBox_ValueFontSize.TabIndex = 51;
            this.comboBox_ValueFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxes_SelectedIndexChanged);
            // 
            // label_ValueFontStyle
            // 
            this.label_ValueFontStyle.AutoSize = true;
            this.label_ValueFontStyle.Location = new System.Drawing.Point(6, 53);
            this.label_ValueFontStyle.Name = "label_ValueFontStyle";
            this.label_ValueFontStyle.Size = new System.Drawing.Size(75, 17);
            this.label_ValueFontStyle.TabIndex = 49;
            this.label_ValueFontStyle.Text = "Font style:";
            // 
            // label_ValueFontSize
            // 
            this.label_ValueFontSize.AutoSize = true;
            this.label_ValueFontSize.Location = new System.Drawing.Point(8, 23);
            this.label_ValueFontSize.Name = "label_ValueFontSize";
            this.label_ValueFontSize.Size = new System.Drawing.Size(72, 17);
            this.label_ValueFontSize.TabIndex = 46;
            this.label_ValueFontSize.Text = "Font size:";
            // 
            // textBox_ValueOffset_X
            // 
            this.textBox_ValueOffset_X.Location = new System.Drawing.Point(94, 83);
            this.textBox_ValueOffset_X.Name = "textBox_ValueOffset_X";
            this.textBox_ValueOffset_X.Size = new System.Drawing.Size(93, 24);
            this.textBox_ValueOffset_X.TabIndex = 43;
            this.textBox_ValueOffset_X.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox_ValueOffset_X.Leave += new System.EventHandler(this.textBoxControl_Leave);
            // 
            // label_ValueOffset_X
            // 
            this.label_ValueOffset_X.AutoSize = true;
            this.label_ValueOffset_X.Location = new System.Drawing.Point(8, 86);
            this.label_ValueOffset_X.Name = "label_ValueOffset_X";
            this.label_ValueOffset_X.Size = new System.Drawing.Size(21, 17);
            this.label_ValueOffset_X.TabIndex = 42;
            this.label_ValueOffset_X.Text = "X:";
            // 
            // groupBox_TitlePosAndFormatProperties
            // 
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.fontStyleControl_TitleFontStyle);
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.comboBox_TitleFontSize);
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.label_TitleFontStyle);
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.label_TitleFontSize);
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.textBox_TitleMaxWidth);
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.label_TitleMaxWidth);
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.textBox_TitleOffset_X);
            this.groupBox_TitlePosAndFormatProperties.Controls.Add(this.label_TitleOffset_X);
            this.groupBox_TitlePosAndFormatProperties.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox_TitlePosAndFormatProperties.Location = new System.Drawing.Point(9, 89);
            this.groupBox_TitlePosAndFormatProperties.Name = "groupBox_TitlePosAndFormatProperties";
            this.groupBox_TitlePosAndFormatProperties.Size = new System.Drawing.Size(195, 144);
            this.groupBox_TitlePosAndFormatProperties.TabIndex = 42;
            this.groupBox_TitlePosAndFormatProperties.TabStop = false;
            this.groupBox_TitlePosAndFormatProperties.Text = "Title";
            // 
            // fontStyleControl_TitleFontStyle
            // 
            this.fontStyleControl_TitleFontStyle.ButtonBackColor_Selected = System.Drawing.Color.SteelBlue;
            this.fontStyleControl_TitleFontStyle.ButtonBackColor_Unselected = System.Drawing.Color.WhiteSmoke;
            this.fontStyleControl_TitleFontStyle.ButtonsSize = new System.Drawing.Size(30, 30);
            this.fontStyleControl_TitleFontStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fontStyleControl_TitleFontStyle.FontSize = 11F;
            this.fontStyleControl_TitleFontStyle.FontStyle = System.Drawing.FontStyle.Regular;
            this.fontStyleControl_TitleFontStyle.ForeColor = System.Drawing.Color.Black;
            this.fontStyleControl_TitleFontStyle.Location = new System.Drawing.Point(95, 48);
            this.fontStyleControl_TitleFontStyle.Name = "fontStyleControl_TitleFontStyle";
            this.fontStyleControl_TitleFontStyle.Size = new System.Drawing.Size(90, 30);
            this.fontStyleControl_TitleFontStyle.TabIndex = 60;
            this.fontStyleControl_TitleFontStyle.FontStyleModified += new Base_Lib.UserControls.FontControls.FontStyleControl.FontStyleModifiedDelegate(this.fontStyleControls_FontStyleModified);
            // 
            // comboBox_TitleFontSize
            // 
            this.comboBox_TitleFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_TitleFontSize.FormattingEnabled = true;
            this.comboBox_TitleFontSize.Location = new System.Drawing.Point(94, 20);
            this.comboBox_TitleFontSize.Name = "comboBox_TitleFontSize";
            this.comboBox_TitleFontSize.Size = new System.Drawing.Size(93, 25);
            this.comboBox_TitleFontSize.TabIndex = 51;
            this.comboBox_TitleFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxes_SelectedIndexChanged);
            // 
            // label_TitleFontStyle
            // 
            this.label_TitleFontStyle.AutoSize = true;
            this.label_TitleFontStyle.Location = new System.Drawing.Point(6, 53);
            this.label_TitleFontStyle.Name = "label_TitleFontStyle";
            this.label_TitleFontStyle.Size = new System.Drawing.Size(75, 17);
            this.label_TitleFontStyle.TabIndex = 49;
            this.label_TitleFontStyle.Text = "Font style:";
            // 
            // label_TitleFontSize
            // 
            this.label_TitleFontSize.AutoSize = true;
            this.label_TitleFontSize.Location = new System.Drawing.Point(8, 23);
            this.label_TitleFontSize.Name = "label_TitleFontSize";
            this.label_TitleFontSize.Size = new System.Drawing.Size(72, 17);
            this.label_TitleFontSize.TabIndex = 46;
            this.label_TitleFontSize.Text = "Font size:";
            // 
            // textBox_TitleMaxWidth
            // 
            this.textBox_TitleMaxWidth.AcceptsReturn = true;
            this.textBox_TitleMaxWidth.Location = new System.Drawing.Point(94, 113);
            this.textBox_TitleMaxWidth.Name = "textBox_TitleMaxWidth";
            this.textBox_TitleMaxWidth.Size = new System.Drawing.Size(93, 24);
            this.textBox_TitleMaxWidth.TabIndex = 45;
            this.textBox_TitleMaxWidth.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox_TitleMaxWidth.Leave += new System.EventHandler(this.textBoxControl_Leave);
            // 
            // label_TitleMaxWidth
            // 
            this.label_TitleMaxWidth.AutoSize = true;
            this.label_TitleMaxWidth.Location = new System.Drawing.Point(8, 116);
            this.label_TitleMaxWidth.Name = "label_TitleMaxWidth";
            this.label_TitleMaxWidth.Size = new System.Drawing.Size(80, 17);
            this.label_TitleMaxWidth.TabIndex = 44;
            this.label_TitleMaxWidth.Text = "Max Width:";
            // 
            // textBox_TitleOffset_X
            // 
            this.textBox_TitleOffset_X.Location = new System.Drawing.Point(94, 83);
            this.textBox_TitleOffset_X.Name = "textBox_TitleOffset_X";
            this.textBox_TitleOffset_X.Size = new System.Drawing.Size(93, 24);
            this.textBox_TitleOffset_X.TabIndex = 43;
            this.textBox_TitleOffset_X.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox_TitleOffset_X.Leave += new System.EventHandler(this.textBoxControl_Leave);
            // 
            // label_TitleOffset_X
            // 
            this.label_TitleOffset_X.AutoSize = true;
            this.label_TitleOffset_X.Location = new System.Drawing.Point(8, 86);
            this.label_TitleOffset_X.Name = "label_TitleOffset_X";
            this.label_TitleOffset_X.Size = new System.Drawing.Size(21, 17);
            this.label_TitleOffset_X.TabIndex = 42;
            this.label_TitleOffset_X.Text = "X:";
            // 
            // textBoxDistFromCategoryAbove
            // 
            this.textBoxDistFromCategoryAbove.Location = new System.Drawing.Point(290, 5);
            this.textBoxDistFromCategoryAbove.Name = "textBoxDistFromCategoryAbove";
            this.textBoxDistFromCategoryAbove.Size = new System.Drawing.Size(107, 24);
            this.textBoxDistFromCategoryAbove.TabIndex = 41;
            this.textBoxDistFromCategoryAbove.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxDistFromCategoryAbove.Leave += new System.EventHandler(this.textBoxControl_Leave);
            // 
            // labelDistFromCategoryAbove
            // 
            this.labelDistFromCategoryAbove.AutoSize = true;
            this.labelDistFromCategoryAbove.Location = new System.Drawing.Point(6, 10);
            this.labelDistFromCategoryAbove.Name = "labelDistFromCategoryAbove";
            this.labelDistFromCategoryAbove.Size = new System.Drawing.Size(258, 17);
            this.labelDistFromCategoryAbove.TabIndex = 40;
            this.labelDistFromCategoryAbove.Text = "Distance from category above (pixels):";
            // 
            // tabPage_Subcategories
            // 
            this.tabPage_Subcategories.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.tabPage_Subcategories.Controls.Add(this.button_AddSubcategory);
            this.tabPage_Subcategories.Controls.Add(this.panel_Subcategories);
            this.tabPage_Subcategories.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPage_Subcategories.Location = new System.Drawing.Point(4, 27);
            this.tabPage_Subcategories.Name = "tabPage_Subcategories";
            this.tabPage_Subcategories.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Subcategories.Size = new System.Drawing.Size(860, 281);
            this.tabPage_Subcategories.TabIndex = 1;
            this.tabPage_Subcategories.Text = "Subcategories";
            // 
            // button_AddSubcategory
            // 
            this.button_AddSubcategory.Location = new System.Drawing.Point(47, 7);
            this.button_AddSubcategory.Name = "button_AddSubcategory";
            this.button_AddSubcategory.Size = new System.Drawing.Size(97, 30);
            this.button_AddSubcategory.TabIndex = 15;
            this.button_AddSubcategory.Text = "Add";
            this.button_AddSubcategory.Click += new System.EventHandler(this.button_AddSubcategory_Click);
            // 
            // panel_Subcategories
            // 
            this.panel_Subcategories.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Subcategories.Controls.Add(this.subcategoriesGridView);
            this.panel_Subcategories.Controls.Add(this.buttonMoveSubcategoryDown);
            this.panel_Subcategories.Controls.Add(this.buttonMoveSubcategoryUp);
            this.panel_Subcategories.Location = new System.Drawing.Point(6, 41);
            this.panel_Subcategories.Name = "panel_Subcategories";
            this.panel_Subcategories.Size = new System.Drawing.Size(848, 242);
            this.panel_Subcategories.TabIndex = 14;
            // 
            // subcategoriesGridView
            // 
            this.subcategoriesGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.subcategoriesGridView.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.subcategoriesGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.subcategoriesGridView.Location = new System.Drawing.Point(41, 3);
            this.subcategoriesGridView.Name = "subcategoriesGridView";
            this.subcategoriesGridView.Size = new System.Drawing.Size(804, 236);
            this.subcategoriesGridView.TabIndex = 7;
            this.subcategoriesGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.subcategoriesGridView_CellClick);
            this.subcategoriesGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.subcategoriesGridView_CellFormatting);
            this.subcategoriesGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.subcategoriesGridView_RowEnter);
            this.subcategoriesGridView.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.subcategoriesGridView_RowLeave);
            // 
            // buttonMoveSubcategoryDown
            // 
            this.buttonMoveSubcategoryDown.Image = ((System.Drawing.Image)(resources.GetObject("buttonMoveSubcategoryDown.Image")));
            this.buttonMoveSubcategoryDown.Location = new System.Drawing.Point(3, 47);
            this.buttonMoveSubcategoryDown.Name = "buttonMoveSubcategoryDown";
            this.buttonMoveSubcategoryDown.Size = new System.Drawing.Size(32, 41);
            this.buttonMoveSubcategoryDown.TabIndex = 6;
            this.buttonMoveSubcategoryDown.Click += new System.EventHandler(this.buttonMoveSubcategoryUpDown_Click);
            // 
            // buttonMoveSubcategoryUp
            // 
            this.buttonMoveSubcategoryUp.Image = ((System.Drawing.Image)(resources.GetObject("buttonMoveSubcategoryUp.Image")));
            this.buttonMoveSubcategoryUp.Location = new System.Drawing.Point(3, 3);
            this.buttonMoveSubcategoryUp.Name = "buttonMoveSubcategoryUp";
            this.buttonMoveSubcategoryUp.Size = new System.Drawing.Size(32, 41);
            this.buttonMoveSubcategoryUp.TabIndex = 5;
            this.buttonMoveSubcategoryUp.Click += new System.EventHandler(this.buttonMoveSubcategoryUpDown_Click);
            // 
            // tabPage_Main
            // 
            this.tabPage_Main.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.tabPage_Main.Controls.Add(this.comboBox_ListItemsDisplayMode);
            this.tabPage_Main.Controls.Add(this.label_ListItemsDisplayMode);
            this.tabPage_Main.Controls.Add(this.groupBoxCategoryValueDatatype);
            this.tabPage_Main.Controls.Add(this.label_HasEmptyListItem);
            this.tabPage_Main.Controls.Add(this.checkBox_HasEmptyListItem);
            this.tabPage_Main.Controls.Add(this.label_HasListItemForUnknown);
            this.tabPage_Main.Controls.Add(this.checkBox_HasListItemForUnknown);
            this.tabPage_Main.Controls.Add(this.labelHideSubcategoriesIfNo);
            this.tabPage_Main.Controls.Add(this.checkBoxHideSubcategoriesIfNo);
            this.tabPage_Main.Controls.Add(this.labelCategoryHasPlanSuccessful);
            this.tabPage_Main.Controls.Add(this.checkBoxCategoryHasPlanSuccessful);
            this.tabPage_Main.Controls.Add(this.labelCategoryHasAdhereneceLevel);
            this.tabPage_Main.Controls.Add(this.checkBoxCategoryHasAdhereneceLevel);
            this.tabPage_Main.Font = new System.Drawing.Font("Arial", 11F);
            this.tabPage_Main.Location = new System.Drawing.Point(4, 27);
            this.tabPage_Main.Name = "tabPage_Main";
            this.tabPage_Main.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Main.Size = new System.Drawing.Size(860, 281);
            this.tabPage_Main.TabIndex = 0;
            this.tabPage_Main.Text = "Main";
            // 
            // comboBox_ListItemsDisplayMode
            // 
            this.comboBox_ListItemsDisplayMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ListItemsDisplayMode.FormattingEnabled = true;
            this.comboBox_ListItemsDisplayMode.Location = new System.Drawing.Point(302, 7);
            this.comboBox_ListItemsDisplayMode.Name = "comboBox_ListItemsDisplayMode";
            this.comboBox_ListItemsDisplayMode.Size = new System.Drawing.Size(361, 25);
            this.comboBox_ListItemsDisplayMode.TabIndex = 60;
            this.comboBox_ListItemsDisplayMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxes_SelectedIndexChanged);
            // 
            // label_ListItemsDisplayMode
            // 
            this.label_ListItemsDisplayMode.AutoSize = true;
            this.label_ListItemsDisplayMode.Location = new System.Drawing.Point(6, 7);
            this.label_ListItemsDisplayMode.Name = "label_ListItemsDisplayMode";
            this.label_ListItemsDisplayMode.Size = new System.Drawing.Size(165, 17);
            this.label_ListItemsDisplayMode.TabIndex = 59;
            this.label_ListItemsDisplayMode.Text = "List items display mode:";
            // 
            // groupBoxCategoryValueDatatype
            // 
            this.groupBoxCategoryValueDatatype.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCategoryValueDatatype.Controls.Add(this.dataGridViewCategoryValueDataType);
            this.groupBoxCategoryValueDatatype.Controls.Add(this.labelSelectedValueType_Value);
            this.groupBoxCategoryValueDatatype.Controls.Add(this.labelSelectedValueType);
            this.groupBoxCategoryValueDatatype.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxCategoryValueDatatype.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(78)))), ((int)(((byte)(152)))));
            this.groupBoxCategoryValueDatatype.Location = new System.Drawing.Point(8, 110);
            this.groupBoxCategoryValueDatatype.Name = "groupBoxCategoryValueDatatype";
            this.groupBoxCategoryValueDatatype.Size = new System.Drawing.Size(845, 164);
            this.groupBoxCategoryValueDatatype.TabIndex = 58;
            this.groupBoxCategoryValueDatatype.TabStop = false;
            this.groupBoxCategoryValueDatatype.Text = "Category value data type";
            // 
            // dataGridViewCategoryValueDataType
            // 
            this.dataGridViewCategoryValueDataType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewCategoryValueDataType.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.dataGridViewCategoryValueDataType.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCategoryValueDataType.Location = new System.Drawing.Point(6, 52);
            this.dataGridViewCategoryValueDataType.Name = "dataGridViewCategoryValueDataType";
            this.dataGridViewCategoryValueDataType.Size = new System.Drawing.Size(833, 106);
            this.dataGridViewCategoryValueDataType.TabIndex = 28;
            this.dataGridViewCategoryValueDataType.CellClick += new ValueDataTypeGridView.ValueDataTypeGridViewCellEventHandler(this.dataGridViewCategoryValueDataType_ValueDataTypeGridViewCellClick);
            this.dataGridViewCategoryValueDataType.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dataGridViewCategoryValueDataType_RowStateChanged);
            // 
            // labelSelectedValueType_Value
            // 
            this.labelSelectedValueType_Value.AutoSize = true;
            this.labelSelectedValueType_Value.Location = new System.Drawing.Point(219, 26);
            this.labelSelectedValueType_Value.Name = "labelSelectedValueType_Value";
            this.labelSelectedValueType_Value.Size = new System.Drawing.Size(42, 17);
            this.labelSelectedValueType_Value.TabIndex = 27;
            this.labelSelectedValueType_Value.Text = "None";
            // 
            // labelSelectedValueType
            // 
            this.labelSelectedValueType.AutoSize = true;
            this.labelSelectedValueType.Location = new System.Drawing.Point(6, 26);
            this.labelSelectedValueType.Name = "labelSelectedValueType";
            this.labelSelectedValueType.Size = new System.Drawing.Size(211, 17);
            this.labelSelectedValueType.TabIndex = 21;
            this.labelSelectedValueType.Text = "Value data type of the category:";
            // 
            // label_HasEmptyListItem
            // 
            this.label_HasEmptyListItem.AutoSize = true;
            this.label_HasEmptyListItem.Location = new System.Drawing.Point(6, 36);
            this.label_HasEmptyListItem.Name = "label_HasEmptyListItem";
            this.label_HasEmptyListItem.Size = new System.Drawing.Size(136, 17);
            this.label_HasEmptyListItem.TabIndex = 53;
            this.label_HasEmptyListItem.Text = "Has empty list item:";
            // 
            // checkBox_HasEmptyListItem
            // 
            this.checkBox_HasEmptyListItem.AutoSize = true;
            this.checkBox_HasEmptyListItem.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_HasEmptyListItem.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_HasEmptyListItem.Location = new System.Drawing.Point(302, 40);
            this.checkBox_HasEmptyListItem.Name = "checkBox_HasEmptyListItem";
            this.checkBox_HasEmptyListItem.Size = new System.Drawing.Size(15, 14);
            this.checkBox_HasEmptyListItem.TabIndex = 52;
            this.checkBox_HasEmptyListItem.UseVisualStyleBackColor = true;
            this.checkBox_HasEmptyListItem.CheckedChanged += new System.EventHandler(this.checkBoxes_CheckedChanged);
            // 
            // label_HasListItemForUnknown
            // 
            this.label_HasListItemForUnknown.AutoSize = true;
            this.label_HasListItemForUnknown.Location = new System.Drawing.Point(6, 61);
            this.label_HasListItemForUnknown.Name = "label_HasListItemForUnknown";
            this.label_HasListItemForUnknown.Size = new System.Drawing.Size(175, 17);
            this.label_HasListItemForUnknown.TabIndex = 51;
            this.label_HasListItemForUnknown.Text = "Has list item for unknown:";
            // 
            // checkBox_HasListItemForUnknown
            // 
            this.checkBox_HasListItemForUnknown.AutoSize = true;
            this.checkBox_HasListItemForUnknown.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_HasListItemForUnknown.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_HasListItemForUnknown.Location = new System.Drawing.Point(302, 65);
            this.checkBox_HasListItemForUnknown.Name = "checkBox_HasListItemForUnknown";
            this.checkBox_HasListItemForUnknown.Size = new System.Drawing.Size(15, 14);
            this.checkBox_HasListItemForUnknown.TabIndex = 50;
            this.checkBox_HasListItemForUnknown.UseVisualStyleBackColor = true;
            this.checkBox_HasListItemForUnknown.CheckedChanged += new System.EventHandler(this.checkBoxes_CheckedChanged);
            // 
            // labelHideSubcategoriesIfNo
            // 
            this.labelHideSubcategoriesIfNo.AutoSize = true;
            this.labelHideSubcategoriesIfNo.Location = new System.Drawing.Point(6, 86);
            this.labelHideSubcategoriesIfNo.Name = "labelHideSubcategoriesIfNo";
            this.labelHideSubcategoriesIfNo.Size = new System.Drawing.Size(257, 17);
            this.labelHideSubcategoriesIfNo.TabIndex = 49;
            this.labelHideSubcategoriesIfNo.Text = "Hide subcategories if the value is \"No\":";
            // 
            // checkBoxHideSubcategoriesIfNo
            // 
            this.checkBoxHideSubcategoriesIfNo.AutoSize = true;
            this.checkBoxHideSubcategoriesIfNo.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxHideSubcategoriesIfNo.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxHideSubcategoriesIfNo.Location = new System.Drawing.Point(302, 90);
            this.checkBoxHideSubcategoriesIfNo.Name = "checkBoxHideSubcategoriesIfNo";
            this.checkBoxHideSubcategoriesIfNo.Size = new System.Drawing.Size(15, 14);
            this.checkBoxHideSubcategoriesIfNo.TabIndex = 48;
            this.checkBoxHideSubcategoriesIfNo.UseVisualStyleBackColor = true;
            this.checkBoxHideSubcategoriesIfNo.CheckedChanged += new System.EventHandler(this.checkBoxes_CheckedChanged);
            // 
            // labelCategoryHasPlanSuccessful
            // 
            this.labelCategoryHasPlanSuccessful.AutoSize = true;
            this.labelCategoryHasPlanSuccessful.Location = new System.Drawing.Point(351, 61);
            this.labelCategoryHasPlanSuccessful.Name = "labelCategoryHasPlanSuccessful";
            this.labelCategoryHasPlanSuccessful.Size = new System.Drawing.Size(278, 17);
            this.labelCategoryHasPlanSuccessful.TabIndex = 47;
            this.labelCategoryHasPlanSuccessful.Text = "Category has \"Plan was successful\" field:";
            // 
            // checkBoxCategoryHasPlanSuccessful
            // 
            this.checkBoxCategoryHasPlanSuccessful.AutoSize = true;
            this.checkBoxCategoryHasPlanSuccessful.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxCategoryHasPlanSuccessful.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxCategoryHasPlanSuccessful.Location = new System.Drawing.Point(648, 65);
            this.checkBoxCategoryHasPlanSuccessful.Name = "checkBoxCategoryHasPlanSuccessful";
            this.checkBoxCategoryHasPlanSuccessful.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCategoryHasPlanSuccessful.TabIndex = 46;
            this.checkBoxCategoryHasPlanSuccessful.UseVisualStyleBackColor = true;
            this.checkBoxCategoryHasPlanSuccessful.CheckedChanged += new System.EventHandler(this.checkBoxes_CheckedChanged);
            // 
            // labelCategoryHasAdhereneceLevel
            // 
            this.labelCategoryHasAdhereneceLevel.AutoSize = true;
            this.labelCategoryHasAdhereneceLevel.Location = new System.Drawing.Point(351, 36);
            this.labelCategoryHasAdhereneceLevel.Name = "labelCategoryHasAdhereneceLevel";
            this.labelCategoryHasAdhereneceLevel.Size = new System.Drawing.Size(254, 17);
            this.labelCategoryHasAdhereneceLevel.TabIndex = 45;
            this.labelCategoryHasAdhereneceLevel.Text = "Category has \"Adherenece level\" field:";
            // 
            // checkBoxCategoryHasAdhereneceLevel
            // 
            this.checkBoxCategoryHasAdhereneceLevel.AutoSize = true;
            this.checkBoxCategoryHasAdhereneceLevel.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxCategoryHasAdhereneceLevel.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxCategoryHasAdhereneceLevel.Location = new System.Drawing.Point(648, 40);
            this.checkBoxCategoryHasAdhereneceLevel.Name = "checkBoxCategoryHasAdhereneceLevel";
            this.checkBoxCategoryHasAdhereneceLevel.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCategoryHasAdhereneceLevel.TabIndex = 44;
            this.checkBoxCategoryHasAdhereneceLevel.UseVisualStyleBackColor = true;
            this.checkBoxCategoryHasAdhereneceLevel.CheckedChanged += new System.EventHandler(this.checkBoxes_CheckedChanged);
            // 
            // tabControl_CategoryProperties
            // 
            this.tabControl_CategoryProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // The font comes before the pages: Mono sizes the pages to the tab control (still 200x100) when it is set.
            this.tabControl_CategoryProperties.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl_CategoryProperties.Controls.Add(this.tabPage_Main);
            this.tabControl_CategoryProperties.Controls.Add(this.tabPage_PositionAndFormat);
            this.tabControl_CategoryProperties.Controls.Add(this.tabPage_Subcategories);
            this.tabControl_CategoryProperties.Location = new System.Drawing.Point(9, 74);
            this.tabControl_CategoryProperties.Name = "tabControl_CategoryProperties";
            this.tabControl_CategoryProperties.SelectedIndex = 0;
            this.tabControl_CategoryProperties.Size = new System.Drawing.Size(868, 312);
            this.tabControl_CategoryProperties.TabIndex = 31;
            this.tabControl_CategoryProperties.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_CategoryProperties_Selecting);
            // 
            // groupBox_PreviewCategory
            // 
            this.groupBox_PreviewCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_PreviewCategory.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.groupBox_PreviewCategory.Controls.Add(this.categorySchemaPanel);
            this.groupBox_PreviewCategory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(78)))), ((int)(((byte)(152)))));
            this.groupBox_PreviewCategory.Location = new System.Drawing.Point(9, 392);
            this.groupBox_PreviewCategory.Name = "groupBox_PreviewCategory";
            this.groupBox_PreviewCategory.Size = new System.Drawing.Size(868, 140);
            this.groupBox_PreviewCategory.TabIndex = 32;
            this.groupBox_PreviewCategory.TabStop = false;
            this.groupBox_PreviewCategory.Text = "Preview";
            // 
            // categorySchemaPanel
            // 
            this.categorySchemaPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.categorySchemaPanel.BackColor = System.Drawing.Color.White;
            this.categorySchemaPanel.Location = new System.Drawing.Point(3, 20);
            this.categorySchemaPanel.ModifiedCategorySchema = null;
            this.categorySchemaPanel.Name = "categorySchemaPanel";
            this.categorySchemaPanel.SelectedCategorySchema = null;
            this.categorySchemaPanel.Size = new System.Drawing.Size(859, 114);
            this.categorySchemaPanel.TabIndex = 0;
            // 
            // label_VariableName
            // 
            this.label_VariableName.AutoSize = true;
            this.label_VariableName.Location = new System.Drawing.Point(12, 47);
            this.label_VariableName.Name = "label_VariableName";
            this.label_VariableName.Size = new System.Drawing.Size(107, 17);
            this.label_VariableName.TabIndex = 33;
            this.label_VariableName.Text = "Variable Name:";
            // 
            // textBox_VariableName
            // 
            this.textBox_VariableName.Location = new System.Drawing.Point(122, 44);
            this.textBox_VariableName.MaxLength = 100;
            this.textBox_VariableName.Name = "textBox_VariableName";
            this.textBox_VariableName.Size = new System.Drawing.Size(185, 24);
            this.textBox_VariableName.TabIndex = 34;
            this.textBox_VariableName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBox_VariableName.Leave += new System.EventHandler(this.textBoxControl_Leave);
            // 
            // button_ShowUsedVariableNames
            // 
            this.button_ShowUsedVariableNames.Location = new System.Drawing.Point(315, 41);
            this.button_ShowUsedVariableNames.Name = "button_ShowUsedVariableNames";
            this.button_ShowUsedVariableNames.Size = new System.Drawing.Size(175, 30);
            this.button_ShowUsedVariableNames.TabIndex = 35;
            this.button_ShowUsedVariableNames.Text = "Show variable names";
            this.button_ShowUsedVariableNames.Click += new System.EventHandler(this.button_ShowUsedVariableNames_Click);
            // 
            // CategorySchemaDesignerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(887, 572);
            this.Controls.Add(this.button_ShowUsedVariableNames);
            this.Controls.Add(this.textBox_VariableName);
            this.Controls.Add(this.label_VariableName);
            this.Controls.Add(this.groupBox_PreviewCategory);
            this.Controls.Add(this.tabControl_CategoryProperties);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.label_CategoyTitle);
            this.Controls.Add(this.textBox_CategoyTitle);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 600);
            this.Name = "CategorySchemaDesignerForm";
            this.Text = "Category Schema Designer";
            this.Load += new System.EventHandler(this.CategorySchemaDesignerForm_Load);
            this.tabPage_PositionAndFormat.ResumeLayout(false);
            this.tabPage_PositionAndFormat.PerformLayout();
            this.groupBox_ValuePosAndFormatProperties.ResumeLayout(false);
            this.groupBox_ValuePosAndFormatProperties.PerformLayout();
            this.groupBox_TitlePosAndFormatProperties.ResumeLayout(false);
            this.groupBox_TitlePosAndFormatProperties.PerformLayout();
            this.tabPage_Subcategories.ResumeLayout(false);
            this.panel_Subcategories.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.subcategoriesGridView)).EndInit();
            this.tabPage_Main.ResumeLayout(false);
            this.tabPage_Main.PerformLayout();
            this.groupBoxCategoryValueDatatype.ResumeLayout(false);
            this.groupBoxCategoryValueDatatype.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCategoryValueDataType)).EndInit();
            this.tabControl_CategoryProperties.ResumeLayout(false);
            this.groupBox_PreviewCategory.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Item for the display-mode combo. The ComboBox shows ToString, so an item without a mode
        /// appears as "N/A" and is skipped when OnCategorySchemaModified applies the selection.
        /// </summary>
        protected class ListItemsDisplayModeItem
        {
            protected bool _hasListItemsDisplayMode;
            protected IntervPlanQuestCategorySchema.ListItemsDisplayMode _listItemsDisplayMode;

            /// <summary>
            /// Used when the data type offers no list display mode; the mode field keeps its
            /// default and is not read.
            /// </summary>
            public ListItemsDisplayModeItem()
            {
                _hasListItemsDisplayMode = false;
            }

            public ListItemsDisplayModeItem(IntervPlanQuestCategorySchema.ListItemsDisplayMode listItemsDisplayMode)
            {
                _listItemsDisplayMode = listItemsDisplayMode;
                _hasListItemsDisplayMode = true;
            }

            public bool HasListItemsDisplayMode
            {
                get { return _hasListItemsDisplayMode; }
            }

            public IntervPlanQuestCategorySchema.ListItemsDisplayMode ListItemsDisplayMode
            {
                get { return _listItemsDisplayMode; }
            }

            public override string ToString()
            {
                return HasListItemsDisplayMode ? HelperFunctions.EnumToString(ListItemsDisplayMode) : "N/A";
            }
        }

        /// <summary>
        /// Options chosen by the caller of OpenCategorySchemaDesignerForm. All tabs and the preview
        /// are shown unless turned off, and IsCheckboxesTable is fixed at construction. The form
        /// writes the Display flags back for root-level schemas.
        /// </summary>
        public class CategorySchemaDesignerFormParams
        {
            protected bool _isCheckboxesTable;
            protected bool _displayMainTab = true;
            protected bool _displaySubcategoriesTab = true;
            protected bool _displayPositionAndFormatTab = true;
            protected bool _displayPreviewPanel = true;
            /// <summary>
            /// Defaults to -1.
            /// </summary>
            protected long _selectedSubcategoryId = -1;

            public CategorySchemaDesignerFormParams(bool isCheckboxesTable)
            {
                _isCheckboxesTable = isCheckboxesTable;
            }

            public bool IsCheckboxesTable
            {
                get { return _isCheckboxesTable; }
            }
            
            public bool DisplaySubcategoriesTab
            {
                get { return _displaySubcategoriesTab; }
                set { _displaySubcategoriesTab = value; }
            }

            public bool DisplayMainTab
            {
                get { return _displayMainTab; }
                set { _displayMainTab = value; }
            }

            public bool DisplayPositionAndFormatTab
            {
                get { return _displayPositionAndFormatTab; }
                set { _displayPositionAndFormatTab = value; }
            }

            public bool DisplayPreviewPanel
            {
                get { return _displayPreviewPanel; }
                set { _displayPreviewPanel = value; }
            }

            public long SelectedSubcategoryId
            {
                get { return _selectedSubcategoryId; }
                set { _selectedSubcategoryId = value; }
            }
        }
    }
}
