/*
 * Builds, positions and refreshes the WinForms controls for a subtree of category schemas
 * belonging to an intervention plan or questionnaire, on a scrollable panel. The same panel is
 * used to fill in values and, in main-designer mode, to edit the tree through a context menu.
 * InitCategorySchemaPanel must run first: it binds the panel to a schema and a
 * CategorySchemaPanelUser, prepares the layout manager and, for the main designer, adds the
 * data-type button and the paint and mouse handlers. The public
 * ConfigureIntervPlanQuestPanelForCategory then walks the tree depth-first, creating each control
 * once and moving it on every later call, while a running _currentY stacks the categories
 * downward. Control event handlers write user input back into category values, menu actions change
 * the tree and then lay the panel out again, and the shared _disableCategoryControlEvents flag
 * mutes the handlers while the code itself sets control state.
 */
#region includes
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

using Base_Lib.Styles;
using Base_Lib.Printing;

using BelviVex.Settings;

using Base_Lib.UserControls;

using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
#endregion

namespace BelviVex.Intervention.Forms
{
    /// <summary>
    /// The panel that lays out the controls of the category schema tree of an intervention plan or questionnaire,
    /// used both for filling in the category values and for designing the category schemas.
    /// </summary>

    public class CategorySchemaPanel : Panel
    {
        #region consts

        /// <summary>
        /// Height in pixels given to the adherence-level and plan-success comboboxes when they are
        /// first created; their widths are set separately in the layout pass.
        /// </summary>
        protected const int CTRLS_HEIGHT_DEFAULT = 20;
        /// <summary>
        /// Margin added on every side of a category's controls bounding box. Both the drawn design
        /// rectangle and the mouse hit test use it, so a click lands on a category exactly where
        /// its rectangle is drawn.
        /// </summary>
        protected const int CATEGORY_RECT_PADDING = 2;
        /// <summary>
        /// Gap above the top-level category. It is not a constant, because InitCategorySchemaPanel
        /// raises it to sit 10 pixels below the customize button when that button is shown.
        /// Example: a button at Y 10 with height 30 has Bottom 40, so this becomes 50.
        /// </summary>
        protected int CATEGORIES_TOP_Y = 10;

        #endregion consts

        #region panel properties

        /// <summary>
        /// Raised while the panel itself sets Text, Checked or SelectedItem on category controls,
        /// so that the change handlers ignore those programmatic events and do not write them back
        /// into the category values.
        /// </summary>
        protected bool _disableCategoryControlEvents = false;
        /// <summary>
        /// Stays false until the first full layout pass has finished. Before that, mouse clicks and
        /// design-rectangle painting are ignored, and every title label gets its text, font and
        /// wrap width set.
        /// </summary>
        protected bool _isPanelReady = false;

        /// <summary>
        /// Owner of the panel. Its flags decide design versus fill-in mode, main-designer mode,
        /// whether subcategories are laid out and whether the context menu exists, and its
        /// callbacks decide value disabling and receive data-type change notices.
        /// </summary>
        protected CategorySchemaPanelUser _categorySchemaPanelUser;
        /// <summary>
        /// Schema and mapped object of the plan or questionnaire. On a single
        /// InitCategorySchemaPanel call either the plan pair or the questionnaire pair is filled
        /// through 'as' casts, and the rest of the code tells plans from questionnaires by testing
        /// _currIntervPlanSchema for null.
        /// </summary>
        protected IntervPlanQuestSchema _currIntervPlanQuestSchema;
        protected IntervPlanSchema _currIntervPlanSchema;
        protected IntervQuestionnaireSchema _currQuestionnaireSchema;
        protected IntervPlanQuest _currIntervPlanQuest;
        protected IntervPlan _currIntervPlan;
        protected IntervQuestionnaire _currQuestionnaire;
        /// <summary>
        /// Root of the subtree laid out on this panel. It is the category passed to
        /// InitCategorySchemaPanel and need not be the schema's root category.
        /// </summary>
        protected IntervPlanQuestCategorySchema _topLevelCategorySchemaOnPanel;
        /// <summary>
        /// Running Y coordinate during a layout pass. It starts at AutoScrollPosition.Y, which is
        /// zero or negative, so positions come out in the client coordinates of the scrolled panel,
        /// and it ends at the bottom of the last shown category.
        /// </summary>
        protected int _currentY;

        /// <summary>
        /// Shared argument array for the schema tree walkers. Slot 0 holds the mouse event, the
        /// paint event or the category being deleted, depending on the caller, and each caller
        /// overwrites it before its walk.
        /// </summary>
        protected object[] _delegateParamsArr = new object[5];
        private System.ComponentModel.IContainer _components = null;
        /// <summary>
        /// Hidden 1x1 label. ScrollToSelectedCategorySchema moves it to a target point and hands it
        /// to ScrollControlIntoView to scroll the panel.
        /// </summary>
        protected Label _controlToScrollTo = new Label();
        /// <summary>
        /// Tiny label drawn in the panel's own colors. Each full layout pass moves it 10 pixels
        /// below the last category, so the AutoScroll area extends past the lowest real control.
        /// </summary>
        protected Label _dummyLabel = new Label();

        #endregion panel properties

        #region designer properties (rectangle pens, and bookkeeping of modified categories)

        /// <summary>
        /// Category whose title text, font and wrap width must be refreshed on the next layout
        /// pass. In main-designer mode the pass clears it once it has reached that category.
        /// </summary>
        protected BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema _modifiedCategorySchema = null;

        public BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema ModifiedCategorySchema
        {
            get { return _modifiedCategorySchema; }
            set { _modifiedCategorySchema = value; }
        }

        /// <summary>
        /// Pens for the design rectangles. ProcessCategorySchemaOnPaint picks one according to how
        /// a category relates to the selection, and the hatched pens use the default background
        /// color as their second hatch color.
        /// </summary>
        protected Pen _categorySchemaRectanglePen = new Pen(new HatchBrush(
            HatchStyle.DarkDownwardDiagonal, System.Drawing.Color.Gray, Base_Lib.Styles.ControlStyles.DefaultBackroundColor), 3F);
        protected Pen _rootCategorySchemaRectanglePen = new Pen(new SolidBrush(Color.DimGray), 3F);
        protected Pen _selectedCategorySchemaRectanglePen = new Pen(new SolidBrush(Color.DarkBlue), 3F);
        protected Pen _hasSelectedParentCategorySchemaRectanglePen = new Pen(new HatchBrush(
            HatchStyle.DarkDownwardDiagonal, Color.DarkRed, Base_Lib.Styles.ControlStyles.DefaultBackroundColor), 3F);
        protected Pen _hasSelectedChildCategorySchemaRectanglePen = new Pen(new HatchBrush(
            HatchStyle.DarkDownwardDiagonal, Color.DarkGreen, Base_Lib.Styles.ControlStyles.DefaultBackroundColor), 3F);
        protected Pen _hasSelectedAncestorCategorySchemaRectanglePen = new Pen(new HatchBrush(
            HatchStyle.DarkDownwardDiagonal, System.Drawing.Color.SteelBlue, Base_Lib.Styles.ControlStyles.DefaultBackroundColor), 3F);
        protected Pen _isPartOfChkBoxesTableCategorySchemaRectanglePen = new Pen(new SolidBrush(Color.DarkBlue), 3F);

        /// <summary>
        /// Schema IDs of deleted categories that already exist in the database, grouped by level,
        /// with index 0 holding level 1. The capacity of 20 is only an initial allocation, and
        /// ModifyDeletedCategoryIdsOnDeleted appends lists as deeper levels are needed.
        /// </summary>
        protected List<List<long>> _idsOfDeletedCategoriesAtLevel = new List<List<long>>(20);
        public List<List<long>> IdsOfDeletedCategoriesAtLevel { get { return _idsOfDeletedCategoriesAtLevel; } }

        #endregion designer properties (rectangle pens, and bookkeeping of modified categories)

        #region constructor and init method

        /// <summary>
        /// Adds the two helper labels before any category control, so both are children of the
        /// panel from the start. It also creates the single reusable CategorySchemaInfo bound to
        /// this panel.
        /// </summary>
        public CategorySchemaPanel()
        {
            _dummyLabel.Name = "DummyLabel";
            _dummyLabel.Font = this.Font;
            _dummyLabel.BackColor = this.BackColor;
            // The fore color equals the back color, so the '.' text does not show, while the label
            // still counts as a child control for the scroll extent.
            _dummyLabel.ForeColor = this.BackColor;
            _dummyLabel.Text = ".";
            _dummyLabel.AutoSize = false;
            _dummyLabel.Size = new Size(1, 1);
            _dummyLabel.Location = new Point(0, 0);
            base.Controls.Add(_dummyLabel);

            _controlToScrollTo.Name = "ScrollControl";
            _controlToScrollTo.Text = ".";
            _controlToScrollTo.AutoSize = false;
            _controlToScrollTo.Size = new Size(1, 1);
            _controlToScrollTo.BackColor = this.BackColor;
            _controlToScrollTo.ForeColor = this.BackColor;
            // Kept hidden; only its location is changed, by ScrollToSelectedCategorySchema, before
            // it is passed to ScrollControlIntoView.
            _controlToScrollTo.Visible = false;
            _controlToScrollTo.Location = new Point(0, 0);
            base.Controls.Add(_controlToScrollTo);

            _categorySchemaInfo = new CategorySchemaInfo(this);
        }

        /// <summary>
        /// Initializes the panel for the category schema tree rooted by the given category schema.
        /// </summary>
        /// <param name="topLevelCategorySchemaOnPanel">The topmost category schema shown on the panel.</param>
        /// <param name="categorySchemaPanelUser">The user of the panel, which decides how the panel behaves.</param>
        public void InitCategorySchemaPanel(BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema topLevelCategorySchemaOnPanel, CategorySchemaPanelUser categorySchemaPanelUser)
        {
            _topLevelCategorySchemaOnPanel = topLevelCategorySchemaOnPanel;

            _categorySchemaPanelUser = categorySchemaPanelUser;

            // The schema and its mapped plan or questionnaire are taken from the given category,
            // so that category must already belong to a schema that has a mapped object.
            _currIntervPlanQuestSchema = topLevelCategorySchemaOnPanel.IntervPlanQuestSchema;
            _currIntervPlanQuest = _currIntervPlanQuestSchema.MappedIntervPlanQuest;
            _currIntervPlanSchema = _currIntervPlanQuestSchema as IntervPlanSchema;

            // Outside main-designer mode the whole subtree is marked as modified.
            // IsCategorySchemaBeingModified returns true for every category in that mode anyway,
            // so each layout pass refreshes all titles.
            if (!_categorySchemaPanelUser.IsPlanQuestSchemaMainDesigner)
            {
                _modifiedCategorySchema = _topLevelCategorySchemaOnPanel;
            }
            if (_currIntervPlanSchema != null)
            {
                _currIntervPlan = _currIntervPlanQuest as IntervPlan;
            }
            else
            {
                _currQuestionnaireSchema = _currIntervPlanQuestSchema as IntervQuestionnaireSchema;
                _currQuestionnaire = _currIntervPlanQuest as IntervQuestionnaire;
            }

            // These title settings are written to the schema's root category object itself, not to
            // a copy held by the panel, so they stay on that object after the panel is gone.
            _currIntervPlanQuestSchema.RootCategorySchema.TitleTextFontSize = 13F;
            _currIntervPlanQuestSchema.RootCategorySchema.TitleTextStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;

            // The page width in pixels comes from the printer settings at 100 pixels per inch,
            // minus both minimum margins and 6 more, plus the 5-pixel left offset. Example:
            // PageWidthInches 8.5 and PrintedPageMarginsMin 50 give 5 + (850 - 100 - 6) = 749.
            int PIXELS_PER_INCH = 100;
            int offsetX = 5;

            int pageWidth_InPixels = offsetX + ToGraphicsPixelInt_X((Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthInches * PIXELS_PER_INCH)
                - 2 * Settings.Settings.CurrSettings.PrintedPageMarginsMin - 6);

            //Initializes the layout and positions of the various controls making up the categories of the category schema tree rooted by the current categorySchema.
            //---------------------------------------------------------------------------------------------------------
            _currIntervPlanQuestSchema.CategoriesLayoutManager.
                InitForPrintLayoutCalculations(offsetX, pageWidth_InPixels, new PrinterGraphics(this.CreateGraphics()), false,
                new BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_X_Delegate(this.ToGraphicsPixelInt_X),
                new BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_Y_Delegate(this.ToGraphicsPixelInt_Y));

            // Scroll bars appear once child controls, including the dummy label, extend past the
            // client area.
            this.AutoScroll = true;

            // Only the main designer gets the button that edits the schema's custom data types.
            // The button sits at the categories' left edge, 10 pixels from the top, and the first
            // category is pushed below it.
            if (_categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema && _categorySchemaPanelUser.IsPlanQuestSchemaMainDesigner)
            {
                _customDataTypeModificationsInfo = new CustomDataTypeModificationsInfo();
                _button_CustomizeDataTypes = new NorvovikButton();
                _button_CustomizeDataTypes.Name = "_button_CustomizeDataTypes";
                _button_CustomizeDataTypes.Text = "Customize Category Values";
                _button_CustomizeDataTypes.AutoSize = true;
                _button_CustomizeDataTypes.MinimumSize = new Size(100, 30);
                _button_CustomizeDataTypes.Location = new Point(ToGraphicsPixelInt_X(_currIntervPlanQuestSchema.CategoriesLayoutManager.CategoriesLeft), 10);
                _button_CustomizeDataTypes.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.Controls.Add(_button_CustomizeDataTypes);
                if (CATEGORIES_TOP_Y < _button_CustomizeDataTypes.Bottom + 10)
                {
                    CATEGORIES_TOP_Y = _button_CustomizeDataTypes.Bottom + 10;
                }
                this._button_CustomizeDataTypes.Click += new EventHandler(this.button_CustomizeDataTypes_Click);
            }
            // Menu items exist only when the panel user wants a context menu. Otherwise
            // _contextMenuStrip_CurrCategory stays null and the controls created in design mode
            // receive a null ContextMenuStrip.
            if (_categorySchemaPanelUser.ShowContextMenuStripOnRightClick)
            {
                this.InitContextMenuControls();                
            }            
            if (_categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema && _categorySchemaPanelUser.IsPlanQuestSchemaMainDesigner)
            {
                //(From the MSDN documentation for the AutoScroll property of the Control class:)
                // NOTE: To set the size of the scrollable region and track the scroll position, you should handle the Paint event and display the appropriate portion of the scrollable user interface.
                //You check the scroll position in the System.Windows.Forms.PaintEventArgs to determine the portion of the drawing area that must be painted. For example in the case of a graphic,
                //you can test the RECTangle in System.Windows.Forms.PaintEventArgs.ClipRect to determine the portion of the graphic to be painted.
                //---------------------------------------------------------------------------------------------------------
                this.Paint += new PaintEventHandler(this.CategoryPanel_Paint);
                //---------------------------------------------------------------------------------------------------------

                this.MouseDown += new MouseEventHandler(this.CategoryControl_MouseClick);
            }

            //Add the default subcategories to the checkboxes tables that have none
            _currIntervPlanQuestSchema.ProcessCategorySchemas_All(new IntervPlanQuestSchema.CategorySchemaProcessor(ProcessCategorySchemaOnAddCheckboxes), true, null);
        }

        #endregion constructor and init method

        #region custom data types, context menu and pixel conversion methods

        /// <summary>
        /// Accumulates every data-type change made through the customize dialog during the panel's
        /// life; each dialog result is merged into it by RefreshWithNewModifications. It is created
        /// only in main-designer mode, the only mode with the button.
        /// </summary>
        protected CustomDataTypeModificationsInfo _customDataTypeModificationsInfo;
        /// <summary>
        /// Holds the latest dialog result only while the tree walk in
        /// button_CustomizeDataTypes_Click runs, so the anonymous processor can read it; it is set
        /// back to null afterwards.
        /// </summary>
        protected CustomDataTypeModificationsInfo _mostRecentCustomDataTypeModificationsInfo;
                
        /// <summary>
        /// Opens the data-type editor and merges its result. When types were deleted or modified it
        /// retypes the affected categories, resets their controls and lays the panel out again. The
        /// panel user is notified of any change, including inserts or order changes alone.
        /// </summary>
        protected void button_CustomizeDataTypes_Click(object sender, EventArgs e)
        {
            CustomDataTypeModificationsInfo customDataTypeModificationsInfo;

            // The out value is tested for null below before any use.
            ModifyCustomDataTypesForm.OpenModifyCustomDataTypesForm(_currIntervPlanQuestSchema.CustomDataTypes, out customDataTypeModificationsInfo);

            if ((customDataTypeModificationsInfo != null) && customDataTypeModificationsInfo.DataTypesWereModified)
            {
                _customDataTypeModificationsInfo.RefreshWithNewModifications(customDataTypeModificationsInfo);

                // Only deletions or modifications affect categories already laid out; inserts and
                // reordering skip the tree walk and the relayout.
                if ((customDataTypeModificationsInfo.DeletedDataTypes.Count > 0) ||
                    (customDataTypeModificationsInfo.ModifiedDataTypes.Count > 0))
                {
                    //update the category controls and values etc. of the categories of the tree rooted by this category schema based
                    //on the modifications applied to the list of custom data types used by the current plan quest schema

                    _mostRecentCustomDataTypeModificationsInfo = customDataTypeModificationsInfo;
                    // Data-type Id of the most recent checkbox-table main category seen during the
                    // walk. Non-main table members follow their table's deletion, so this depends
                    // on the walk visiting a table's main category before its subcategories. It
                    // starts at -1 before any table is seen.
                    long checkBoxesTableMainCatDataTypeIdCurr = -1;

                    this._currIntervPlanQuestSchema.ProcessCategorySchemas_All(
                       new IntervPlanQuestSchema.CategorySchemaProcessor(
                           delegate(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters)
                           {
                               if (categorySchema.ValueDataType != null)
                               {
                                   bool categoryValueTypeWasModified = false;

                                   if (categorySchema.IsMainCategorySchemaOfCheckboxTable)
                                   {
                                       checkBoxesTableMainCatDataTypeIdCurr = categorySchema.ValueDataType.Id;
                                   }
                                   // A category becomes the deleted marker type when its own type
                                   // was deleted, or when it is a non-main member of a checkbox
                                   // table whose main category's type was deleted. Example: table
                                   // main type 7 is deleted, so a member of type 3 is marked
                                   // deleted too.
                                   if (_mostRecentCustomDataTypeModificationsInfo.GetDataTypeWasDeleted(categorySchema.ValueDataType.Id) ||
                                       (categorySchema.IsPartOfCheckboxesTable && !categorySchema.IsMainCategorySchemaOfCheckboxTable &&
                                        _mostRecentCustomDataTypeModificationsInfo.GetDataTypeWasDeleted(checkBoxesTableMainCatDataTypeIdCurr)))
                                   {
                                       categorySchema.ValueDataType = BelviVex.Intervention.BOL.CustomDataTypes.DELETED_LIST_DATATYPE;
                                       categoryValueTypeWasModified = true;
                                   }
                                   else if (_mostRecentCustomDataTypeModificationsInfo.GetDataTypeWasUpdated(categorySchema.ValueDataType.Id))
                                   {
                                       // For an updated type the category is rebound to the
                                       // instance now held by the schema's CustomDataTypes under
                                       // the same Id, so it uses the edited definition.
                                       categorySchema.ValueDataType = _currIntervPlanQuestSchema.CustomDataTypes.DataTypes.TryGetValue(categorySchema.ValueDataType.Id);
                                       categoryValueTypeWasModified = true;
                                   }
                                   if (categoryValueTypeWasModified)
                                   {
                                       // Controls of a retyped category are reset; the layout pass
                                       // called after the walk then lays the category out with its
                                       // new type.
                                       categorySchema.ResetCategoryControls(true, false);
                                   }

                               }
                           }
                        ), true, null);

                    // The whole panel is laid out once, after every category has been processed.
                    ConfigureIntervPlanQuestPanelForCategory();

                    _mostRecentCustomDataTypeModificationsInfo = null;
                }

                _categorySchemaPanelUser.CustomDataTypesWereModified();
            }
        }

        /// <summary>
        /// True for the category just changed through the designer. Outside main-designer mode
        /// every category counts as modified, so each layout pass refreshes every title.
        /// </summary>
        protected bool IsCategorySchemaBeingModified(IntervPlanQuestCategorySchema categorySchema)
        {
            return ((categorySchema == _modifiedCategorySchema) || !_categorySchemaPanelUser.IsPlanQuestSchemaMainDesigner);
        }

        /// <summary>
        /// Same rule as IsCategorySchemaBeingModified, but against the current selection: outside
        /// main-designer mode every category is treated as selected.
        /// </summary>
        protected bool IsCategorySchemaSelected(IntervPlanQuestCategorySchema categorySchema)
        {
            if ((categorySchema == this.SelectedCategorySchema) || !_categorySchemaPanelUser.IsPlanQuestSchemaMainDesigner)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the context menu strip and its twelve items, and wires each item's Click to
        /// toolStripMenuItem_Click. The outer loop builds one strip. Items are not added to the
        /// strip here; contextMenuStrip_CurrCategory_Opening fills the strip each time it opens
        /// with the items that fit the selected category.
        /// </summary>
        protected void InitContextMenuControls()
        {
            // The container owns the strip and is disposed in Dispose.
            _components = new System.ComponentModel.Container();
            this.SuspendLayout();
            _toolStripSeparator1 = new ToolStripSeparator();
            _toolStripSeparator2 = new ToolStripSeparator();
            //
            //_contextMenuStrip_CurrCategory
            //
            for (int idxOfControlToBuild = 0; idxOfControlToBuild < 1; idxOfControlToBuild++)
            {
                ContextMenuStrip currControl = null;
                int numOfMenuItemsCurrContextMenu = 0;

                if (idxOfControlToBuild == 0)
                {
                    _contextMenuStrip_CurrCategory = new ContextMenuStrip(_components);
                    // The count must match the index branches below, one item for each index from
                    // 0 to 11.
                    numOfMenuItemsCurrContextMenu = 12;
                    currControl = _contextMenuStrip_CurrCategory;
                }

                currControl.SuspendLayout();
                // Opening rebuilds the visible item list for the current selection each time the
                // menu is shown.
                currControl.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_CurrCategory_Opening);

                for (int idxOfMenuItem = 0; idxOfMenuItem < numOfMenuItemsCurrContextMenu; idxOfMenuItem++)
                {
                    ToolStripItem currItem = null;

                    if (currControl == this._contextMenuStrip_CurrCategory)
                    {
                        if (idxOfMenuItem == 0)
                        {
                            _toolStripMenuItem_AddSubcategory = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_AddSubcategory;
                            currItem.Text = "Add Subcategory";
                        }
                        else if (idxOfMenuItem == 1)
                        {
                            _toolStripMenuItem_ModifyCategory = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_ModifyCategory;
                            currItem.Text = "Modify Category";
                        }
                        else if(idxOfMenuItem == 2)
                        {
                            this._toolStripMenuItem_DeleteCategory = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_DeleteCategory;
                            currItem.Text = "Delete Category";
                        }
                        else if (idxOfMenuItem == 3)
                        {
                            this._toolStripMenuItem_CopyCategory = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_CopyCategory;
                            currItem.Text = "Copy Category";
                        }
                        else if (idxOfMenuItem == 4)
                        {
                            this._toolStripMenuItem_CopyCategoryAndSubcategories = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_CopyCategoryAndSubcategories;
                            currItem.Text = "Copy Category and Subcategories";
                        }
                        else if (idxOfMenuItem == 5)
                        {
                            this._toolStripMenuItem_CutCategory = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_CutCategory;
                            currItem.Text = "Cut Category";
                        }
                        else if (idxOfMenuItem == 6)
                        {
                            this._toolStripMenuItem_AddCheckboxesTable = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_AddCheckboxesTable;
                            currItem.Text = "Add Checkboxes Table";
                        }
                        else if (idxOfMenuItem == 7)
                        {
                            this._toolStripMenuItem_ModifyCheckboxesTable = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_ModifyCheckboxesTable;
                            currItem.Text = "Modify Checkboxes Table";
                        }
                        else if (idxOfMenuItem == 8)
                        {
                            this._toolStripMenuItem_DeleteCheckboxesTable = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_DeleteCheckboxesTable;
                            currItem.Text = "Delete Checkboxes Table";
                        }
                        else if (idxOfMenuItem == 9)
                        {
                            this._toolStripMenuItem_CopyCheckboxesTable = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_CopyCheckboxesTable;
                            currItem.Text = "Copy Checkboxes Table";
                        }
                        else if (idxOfMenuItem == 10)
                        {
                            this._toolStripMenuItem_CutCheckboxesTable = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_CutCheckboxesTable;
                            currItem.Text = "Cut Checkboxes Table";
                        }
                        else if (idxOfMenuItem == 11)
                        {
                            this._toolStripMenuItem_SelectParentCategory = new ToolStripMenuItem();
                            currItem = this._toolStripMenuItem_SelectParentCategory;
                            currItem.Text = "Select Parent Category";
                        }
                    }

                    if (idxOfControlToBuild != 0)
                    {
                        currControl.Items.Add(currItem);
                    }

                    currItem.Click += new EventHandler(this.toolStripMenuItem_Click);
                }
                currControl.ResumeLayout();
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Disposes the container that holds the context menu when InitContextMenuControls created
        /// it; the base Panel handles the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }

            base.Dispose(disposing);
        }


        //Methods for converting layout values to pixel values on the panel.

        protected int ToGraphicsPixelInt_X(float x)
        {
            // Layout values map one unit to one pixel and are truncated toward zero: 12.9 gives 12
            // and -0.5 gives 0. The layout manager receives these methods as delegates, so it and
            // the panel convert the same way.
            return (int)x;
        }

        protected int ToGraphicsPixelInt_Y(float y)
        {
            // Same truncation for Y values.
            return (int)y;
        }

        #endregion

        #region CategorySchemaPanel properties

        /// <summary>
        /// Backing field of SelectedCategorySchema. It is written only through that property, so
        /// checkbox-table members are redirected to their table.
        /// </summary>
        protected IntervPlanQuestCategorySchema _selectedCategorySchema = null;

        protected bool IsPanelReady
        {
            get { return _isPanelReady; }
        }

        /// <summary>
        /// Assigning the current value returns at once, and null clears the selection. Selecting a
        /// non-main member of a checkbox table selects the table's main category instead, so the
        /// designer handles a table as one unit.
        /// </summary>
        public BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema SelectedCategorySchema
        {
            set
            {
                if (value == _selectedCategorySchema)
                {
                    return;
                }

                if (value != null)
                {
                    if ((value.IsPartOfCheckboxesTable) && (!value.IsMainCategorySchemaOfCheckboxTable))
                    {
                        value = value.ParentCategorySchema;
                    }
                }

                this._selectedCategorySchema = value;
            }
            get { return _selectedCategorySchema; }
        }

        #endregion CategorySchemaPanel properties

        #region method for re-configuring the panel

        /// <summary>
        /// Single reusable helper. Each GetInfo call recomputes the selection and permission flags
        /// for one category and overwrites the previous results, so its flags must be read right
        /// after the call they belong to.
        /// </summary>
        protected CategorySchemaInfo _categorySchemaInfo = null;

        protected bool _isCalledFromSprolaRequests = false;

        /// <summary>
        /// Runs a full layout pass. It starts at the scroll offset, mutes control events, lays out
        /// the subtree recursively and then puts the dummy label 10 pixels below the last category
        /// to extend the scroll range. Call it after InitCategorySchemaPanel, and again after any
        /// change to the tree or to values that hide or disable subcategories.
        /// </summary>
        public void ConfigureIntervPlanQuestPanelForCategory()
        {
            // AutoScrollPosition.Y is zero or negative, so starting here keeps positions right on
            // a scrolled panel. Example: scrolled down 200 gives -200, and a first category 10
            // pixels below that appears 10 pixels below the visible top.
            _currentY = this.AutoScrollPosition.Y;

            this.SuspendLayout();

            // Setting values on the controls below would otherwise fire the change handlers and
            // write the same values back into the categories.
            _disableCategoryControlEvents = true;

            ConfigureIntervPlanQuestPanelForCategory(_topLevelCategorySchemaOnPanel);
            _dummyLabel.Location = new Point(0, _currentY + 10);

            // From here on only modified categories get their title text, font and wrap width
            // refreshed.
            _isPanelReady = true;
            _disableCategoryControlEvents = false;

            this.ResumeLayout();
        }

        /// <summary>
        /// Lays out one category and then its subcategories, depth-first, moving _currentY past
        /// each shown category. Controls are created on first use, registered in the category's
        /// CategoryControls and added to the panel; later passes reuse them and update position,
        /// visibility, enabled state and, outside design mode, the shown value.
        /// </summary>
        protected void ConfigureIntervPlanQuestPanelForCategory(IntervPlanQuestCategorySchema categorySchema)
        {
            bool isDesignMode = _categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema;
            bool isCategoryModified = IsCategorySchemaBeingModified(categorySchema);

            IntervPlanCategorySchema intervPlanCategorySchema = null;

            if (_currIntervPlanSchema != null)
            {
                intervPlanCategorySchema = categorySchema as IntervPlanCategorySchema;
            }

            // Layout X values are shifted by the horizontal scroll offset, which is zero or
            // negative, to get client coordinates.
            int autoScrollPosX = this.AutoScrollPosition.X;

            // A level-0 category gets controls only when a questionnaire is being designed; its
            // subcategories are still processed further down.
            if ((categorySchema.Level >= 1) || ((_currQuestionnaire != null) && isDesignMode))
            {
                bool hideCategoryControls = false;
                bool disableValueControls = false;

                CustomDataType valueDataType = categorySchema.ValueDataType;
                Font titleFont = IntervPlanQuestSchema.GetFontForCategoryElement(categorySchema, IntervPlanQuestSchema.CategoryElementType.CategoryTitle);
                Font valueFont = IntervPlanQuestSchema.GetFontForCategoryElement(categorySchema, IntervPlanQuestSchema.CategoryElementType.CategoryValue);
                ControlStyle valueControlStyle = _currIntervPlanQuestSchema.GetControlStyleForCategorySchema(categorySchema, false);
                ControlStyle titleControlStyle = _currIntervPlanQuestSchema.GetControlStyleForCategorySchema(categorySchema, true);
                CategoryControls categoryControls = categorySchema.CategoryControls;

                if (categorySchema.Level >= 1)
                {
                    // The panel user's answer comes first; ancestors can still force disabling
                    // below.
                    disableValueControls = _categorySchemaPanelUser.CategoryValueControlsShouldBeDisabled(categorySchema);

                    // Outside design mode the walk goes up from the parent, stops before level 0,
                    // and the nearest ancestor that hides or disables decides. Example: the parent
                    // disables and the grandparent hides, so the loop stops at the parent and this
                    // category is shown but disabled.
                    if (!isDesignMode)
                    {
                        //hide or disable the category if one of its ancestors hides or disables the values of its subcategories...
                        for (IntervPlanQuestCategorySchema ancestorCatSchema = categorySchema.ParentCategorySchema; ancestorCatSchema.Level > 0;
                            ancestorCatSchema = ancestorCatSchema.ParentCategorySchema)
                        {
                            if (ancestorCatSchema.SubcategoryValuesAreHidden)
                            {
                                hideCategoryControls = true;
                                break;
                            }
                            if (ancestorCatSchema.SubcategoryValuesAreDisabled)
                            {
                                disableValueControls = true;
                                break;
                            }
                        }
                    }
                }

                // Bottom of this category's controls. It starts at the previous category's bottom,
                // so a hidden category adds no height.
                int controlsBottom = _currentY;

                // Hidden categories take no vertical gap. The top-level category uses
                // CATEGORIES_TOP_Y and others use their own distance. Example: previous bottom 120
                // and DistanceFromCategoyAbove 10 place this category at Y 130.
                if (!hideCategoryControls)
                {
                    int distanceFromCategoryAbove;

                    if (categorySchema == _topLevelCategorySchemaOnPanel)
                    {
                        distanceFromCategoryAbove = CATEGORIES_TOP_Y;
                    }
                    else
                    {
                        distanceFromCategoryAbove = categorySchema.DistanceFromCategoyAbove;
                    }
                    _currentY += ToGraphicsPixelInt_Y(distanceFromCategoryAbove);
                }

                int controlX;
                int controlY = _currentY;
                int controlWidth;

                // The title width is capped so the title does not pass CategoriesRight. Example:
                // controlX 400, TitleMaxWidth 500 and CategoriesRight 700 give a width of 300.
                if (categorySchema.Level >= 1)
                {
                    controlX = ToGraphicsPixelInt_X(_currIntervPlanQuestSchema.CategoriesLayoutManager.CalculateCategoryTitle_X(categorySchema));
                    int titleMaxWidth = ToGraphicsPixelInt_X(categorySchema.TitleMaxWidth);

                    if (controlX + titleMaxWidth > _currIntervPlanQuestSchema.CategoriesLayoutManager.CategoriesRight)
                    {
                        controlWidth = _currIntervPlanQuestSchema.CategoriesLayoutManager.CategoriesRight - controlX;
                    }
                    else
                    {
                        controlWidth = titleMaxWidth;
                    }
                }
                else
                {
                    // The root's title starts at a fixed X of 20 and spans to CategoriesRight.
                    controlX = ToGraphicsPixelInt_X(20F);
                    controlWidth = _currIntervPlanQuestSchema.CategoriesLayoutManager.CategoriesRight - controlX;
                }

                // A separator category shows only a horizontal line, with no title, value or plan
                // controls.
                if (categorySchema.IsSeparatorLine)
                {
                    HorizontalLineControl separatorLine;

                    // A line is created when none is registered for the category; otherwise the
                    // registered one is reused and only moved.
                    if ((categoryControls.HorSeperatorLineCategoryControlInfo == null) ||
                        (categoryControls.HorSeperatorLineCategoryControlInfo.CategoryControl == null))
                    {
                        separatorLine = new HorizontalLineControl();
                        categoryControls.AddHorSeperatorLineCategoryControl(separatorLine);
                        this.Controls.Add(separatorLine);

                        // In design mode clicks and the context menu are hooked on the control, so
                        // clicking it selects its category.
                        if (isDesignMode)
                        {
                            separatorLine.MouseDown += new MouseEventHandler(this.CategoryControl_MouseClick);
                            separatorLine.ContextMenuStrip = _contextMenuStrip_CurrCategory;
                        }
                    }
                    else
                    {
                        separatorLine = (HorizontalLineControl)categoryControls.HorSeperatorLineCategoryControlInfo.CategoryControl;
                    }

                    if (hideCategoryControls)
                    {
                        separatorLine.Visible = false;
                    }
                    else
                    {
                        separatorLine.Visible = true;
                        // The line's Bottom becomes the category's bottom, so the next category
                        // starts below it.
                        separatorLine.Location = new Point(controlX + autoScrollPosX, controlY);
                        separatorLine.Width = controlWidth;
                        controlsBottom = separatorLine.Bottom;
                    }
                }
                else
                {
                    int controlsRight = 0;
                    Label titleLabel;

                    //the title of the category...
                    if ((categoryControls.TitleCategoryControlInfo == null) || (categoryControls.TitleCategoryControlInfo.CategoryControl == null))
                    {
                        isCategoryModified = true;
                        titleLabel = new Label();
                        titleLabel.BorderStyle = BorderStyle.None;
                        categoryControls.AddCategoryTitleControl(titleLabel);
                        titleLabel.AutoSize = true;
                        titleLabel.ForeColor = titleControlStyle.ForegroundColor;
                        this.Controls.Add(titleLabel);

                        if (isDesignMode)
                        {
                            titleLabel.MouseDown += new MouseEventHandler(this.CategoryControl_MouseClick);
                            titleLabel.ContextMenuStrip = _contextMenuStrip_CurrCategory;
                        }
                    }
                    else
                    {
                        titleLabel = (Label)categoryControls.TitleCategoryControlInfo.CategoryControl;
                    }

                    titleLabel.Location = new Point(controlX + autoScrollPosX, controlY);

                    // Text, font and wrap width are set on the first pass and for modified
                    // categories only, so later passes leave unchanged labels alone. A MaximumSize
                    // with height 0 limits only the width, so the label wraps 10 pixels inside
                    // controlWidth.
                    if (!this.IsPanelReady || isCategoryModified)
                    {
                        titleLabel.Text = categorySchema.Title;
                        titleLabel.Font = titleFont;
                        titleLabel.MaximumSize = new Size(controlWidth - 10, 0);
                        Base_Lib.HelperFunctions.SizeLabelToWrappedText(titleLabel);
                    }

                    // controlsRight tracks the rightmost control of the category; for plan
                    // categories it decides where the plan comboboxes go.
                    if (controlsRight < titleLabel.Right) controlsRight = titleLabel.Right;

                    if (hideCategoryControls)
                    {
                        titleLabel.Visible = false;
                    }
                    else
                    {
                        if (titleLabel.Bottom > controlsBottom)
                        {
                            controlsBottom = titleLabel.Bottom;
                        }
                        titleLabel.Visible = true;
                    }

                    // Level 0 has only a title. Value controls and plan comboboxes exist from
                    // level 1 down.
                    if (categorySchema.Level >= 1)
                    {
                        //the value controls of the category...
                        if (valueDataType != null)
                        {
                            Control valueControl = null;

                            // The value position comes from the layout manager and replaces the
                            // title's X and Y. The default size is one line:
                            // SingleLineCategoryValueMaxWidth wide and 20 pixels high.
                            _currIntervPlanQuestSchema.CategoriesLayoutManager.CalculateCategoryValueCoordinates(categorySchema, out controlX, out controlY);
                            controlWidth = _currIntervPlanQuestSchema.CategoriesLayoutManager.SingleLineCategoryValueMaxWidth;
                            int controlHeight = ToGraphicsPixelInt_Y(20F);

                            // A value is shown either as one control picked by the data type's
                            // ControlType, or as a row of per-item checkboxes and labels.
                            if (!categorySchema.UsesListOfCheckboxesAsValueControls)
                            {
                                // A single value control is created once; its size, fore color,
                                // event hooks and context menu are only set at creation.
                                bool createValueControl = (categoryControls.ValueCategoryControlInfo == null) ||
                                    (categoryControls.ValueCategoryControlInfo.CategoryControl == null);

                                if (valueDataType.ControlType == CustomDataType.ControlTypeEnum.TEXTBOX_CNTRL)
                                {
                                    TextBox valueTextBox;

                                    if (createValueControl)
                                    {
                                        valueTextBox = new TextBox();

                                        // Multi-line text boxes span to CategoriesRight and are 70
                                        // pixels high. Single-line ones keep the default width and
                                        // accept at most 25 characters.
                                        if (categorySchema.ValueDataType.DataType == CustomDataType.DataTypeEnum.TEXT_MULTI_LINE_TYPE)
                                        {
                                            valueTextBox.Multiline = true;
                                            valueTextBox.ScrollBars = ScrollBars.Both;
                                            valueTextBox.WordWrap = true;
                                            controlWidth = _currIntervPlanQuestSchema.CategoriesLayoutManager.CategoriesRight - controlX;
                                            controlHeight = ToGraphicsPixelInt_Y(70F);
                                        }
                                        else
                                        {
                                            valueTextBox.Multiline = false;
                                            valueTextBox.MaxLength = 25;
                                        }
                                        // Text is stored when the box loses focus, not on each
                                        // keystroke.
                                        valueTextBox.Leave += new EventHandler(this.Leave_TextBoxesEventHandler);
                                    }
                                    else
                                    {
                                        valueTextBox = (TextBox)categoryControls.ValueCategoryControlInfo.CategoryControl;
                                    }

                                    // Design mode shows no category value. Outside it the stored
                                    // text overwrites the control on every pass.
                                    if (!isDesignMode)
                                    {
                                        valueTextBox.Text = categorySchema.IntervPlanQuestCategoryValue.TextValue;
                                    }
                                    valueControl = valueTextBox;
                                }
                                else if (valueDataType.ControlType == CustomDataType.ControlTypeEnum.LIST_CNTRL)
                                {
                                    ComboBox valueComboBox;

                                    if (createValueControl)
                                    {
                                        valueComboBox = new ComboBox();
                                        valueComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                                        // PopulateCombobox can change the selection and fire
                                        // SelectedIndexChanged. The flag is saved and restored
                                        // rather than cleared, because this runs inside a full
                                        // pass that has already set it.
                                        bool disableCategoryControlEventsPrev = _disableCategoryControlEvents;
                                        _disableCategoryControlEvents = true;

                                        valueComboBox.SelectedIndexChanged += new EventHandler(this.SelectedIndexChanged_ListBoxesEventHandler);
                                        IntervPlanQuestSchema.PopulateCombobox(valueComboBox, categorySchema, categorySchema.ValueDataType,
                                            categorySchema.HasEmptyListItem, categorySchema.HasListItemForUnknown);

                                        // A combobox of the deleted marker type is set to its last
                                        // item, and SelectedIndexChanged_ListBoxesEventHandler
                                        // keeps it there.
                                        if (categorySchema.ValueDataType == CustomDataTypes.DELETED_LIST_DATATYPE)
                                        {
                                            valueComboBox.SelectedIndex = valueComboBox.Items.Count - 1;
                                        }

                                        _disableCategoryControlEvents = disableCategoryControlEventsPrev;
                                    }
                                    else
                                    {
                                        valueComboBox = (ComboBox)categoryControls.ValueCategoryControlInfo.CategoryControl;
                                    }

                                    // The stored list item is selected only when the type is not
                                    // the deleted marker.
                                    if (!isDesignMode && (categorySchema.ValueDataType != CustomDataTypes.DELETED_LIST_DATATYPE))
                                    {
                                        valueComboBox.SelectedItem = categorySchema.IntervPlanQuestCategoryValue.ListItemValue;
                                    }
                                    valueControl = valueComboBox;
                                }
                                else if (valueDataType.ControlType == CustomDataType.ControlTypeEnum.CHECKBOX_CNTRL)
                                {
                                    CheckBox valueCheckBox;

                                    if (createValueControl)
                                    {
                                        valueCheckBox = new CheckBox();
                                        valueCheckBox.Padding = new Padding(0);
                                        valueCheckBox.Margin = new Padding(0);
                                        // A checkbox is CheckBoxesWidthHeight wide and as high as
                                        // the title label, which lines it up with the title's row.
                                        controlWidth = _currIntervPlanQuestSchema.CategoriesLayoutManager.CheckBoxesWidthHeight;
                                        controlHeight = titleLabel.Height;
                                        valueCheckBox.CheckedChanged += new EventHandler(this.CheckedChaneged_CheckboxesEventHandler);
                                    }
                                    else
                                    {
                                        valueCheckBox = (CheckBox)categoryControls.ValueCategoryControlInfo.CategoryControl;
                                    }

                                    if (!isDesignMode)
                                    {
                                        // A radio-button category shows whether it is the selected
                                        // one, and a YES/NO checkbox shows its yes value; other
                                        // checkbox types are left as they are.
                                        if (categorySchema.IsRadiobuttonType)
                                        {
                                            valueCheckBox.Checked = categorySchema.IntervPlanQuestCategoryValue.IsSelectedRadiobutton;
                                        }
                                        else if (valueDataType == CustomDataTypes.YES_NO_CHECKBOX_DATATYPE)
                                        {
                                            valueCheckBox.Checked = categorySchema.IntervPlanQuestCategoryValue.IsYesValue;
                                        }
                                    }
                                    valueControl = valueCheckBox;
                                }

                                // New value controls are registered with the category's
                                // CategoryControls before being added to the panel. The change
                                // handlers read a control's CategoryControlInfo back from its Tag.
                                if (createValueControl)
                                {
                                    categoryControls.AddCategoryValueControl(valueControl);
                                    valueControl.Size = new Size(controlWidth, controlHeight);
                                    valueControl.ForeColor = valueControlStyle.ForegroundColor;

                                    if (isDesignMode)
                                    {
                                        valueControl.MouseDown += new MouseEventHandler(this.CategoryControl_MouseClick);
                                        valueControl.ContextMenuStrip = _contextMenuStrip_CurrCategory;
                                    }
                                    this.Controls.Add(valueControl);
                                }

                                // Font, position and enabled state are set on every pass, so
                                // ancestor rules and scrolling take effect after each relayout.
                                valueControl.Font = valueFont;
                                valueControl.Location = new Point(controlX + autoScrollPosX, controlY);
                                valueControl.Enabled = !disableValueControls;

                                // A hidden control does not extend controlsRight or
                                // controlsBottom.
                                if (hideCategoryControls)
                                {
                                    valueControl.Visible = false;
                                }
                                else
                                {
                                    if (controlsRight < valueControl.Right) controlsRight = valueControl.Right;
                                    if (valueControl.Bottom > controlsBottom)
                                    {
                                        controlsBottom = valueControl.Bottom;
                                    }
                                    valueControl.Visible = true;
                                }
                            }
                            else
                            {
                                //the list items are shown as a row of checkboxes and/or labels...
                                bool parentIsCheckboxesTable = categorySchema.FindIfParentIsCheckboxesTable();
                                CategoryControls parentCategoryControls = null;

                                // For a subcategory of a checkbox table, each item control is
                                // centered under the table's column label at the same index.
                                if (parentIsCheckboxesTable)
                                {
                                    parentCategoryControls = categorySchema.ParentCategorySchema.CategoryControls;
                                }

                                // The item controls are rebuilt when the display mode needs labels
                                // or checkboxes whose first info is missing; the existing infos
                                // are removed and fresh ones are created.
                                bool recreateListItemControls = false;

                                if ((categorySchema.DisplayModeForListItems != IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS) &&
                                    ((categoryControls.CheckboxLabelCategoryControlInfos == null) || (categoryControls.CheckboxLabelCategoryControlInfos.Count == 0) ||
                                     (categoryControls.CheckboxLabelCategoryControlInfos[0].CategoryControl == null)))
                                {
                                    recreateListItemControls = true;
                                }
                                if ((categorySchema.DisplayModeForListItems != IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES) &&
                                    ((categoryControls.CheckbxesCategoryControlInfos == null) || (categoryControls.CheckbxesCategoryControlInfos.Count == 0) ||
                                     (categoryControls.CheckbxesCategoryControlInfos[0].CategoryControl == null)))
                                {
                                    recreateListItemControls = true;
                                }
                                if (recreateListItemControls)
                                {
                                    categoryControls.RemoveListItemCheckboxcategoryControlInfos();
                                    categoryControls.CreateListItemCheckboxCategoryControlInfos(true);
                                }

                                // In CHECKBOXES_NO_LABELS mode the count comes from the checkbox
                                // list, otherwise from the label list. Index NumOfListItems, one
                                // past the last real item, stands for the unknown entry when that
                                // slot exists.
                                int numOfListItemControls;

                                if (categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS)
                                {
                                    numOfListItemControls = categoryControls.CheckbxesCategoryControlInfos.Count;
                                }
                                else
                                {
                                    numOfListItemControls = categoryControls.CheckboxLabelCategoryControlInfos.Count;
                                }

                                // listItemLeft is where the next item starts; each shown item
                                // moves it to 5 pixels past that item's right edge.
                                int listItemLeft = autoScrollPosX + controlX;
                                int listItemRight = listItemLeft;

                                for (int idxOfListItem = 0; idxOfListItem < numOfListItemControls; idxOfListItem++)
                                {
                                    CheckBox listItemCheckbox = null;
                                    Label listItemLabel = null;

                                    if (categorySchema.DisplayModeForListItems != IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES)
                                    {
                                        listItemCheckbox = categoryControls.CheckbxesCategoryControlInfos[idxOfListItem].CheckboxCategoryControl;
                                        listItemCheckbox.CheckedChanged += new EventHandler(this.CheckedChaneged_CheckboxesEventHandler);

                                        // Outside design mode a checkbox is checked when its item
                                        // equals the stored value, or when it is the extra unknown
                                        // slot and the stored value is unknown. Example: 3 list
                                        // items and an unknown value check the box at index 3.
                                        // This code only checks boxes and never unchecks them.
                                        if (!isDesignMode &&
                                            (((idxOfListItem < valueDataType.NumOfListItems) &&
                                              (categorySchema.IntervPlanQuestCategoryValue.ListItemValue == valueDataType.CustomListItems.GetItemAt(idxOfListItem))) ||
                                             ((idxOfListItem == valueDataType.NumOfListItems) && categorySchema.IntervPlanQuestCategoryValue.ListItemValue.IsUnkwnown)))
                                        {
                                            listItemCheckbox.Checked = true;
                                        }
                                        // Item controls are added to the panel on first use; the
                                        // Parent test keeps them from being added again.
                                        if (listItemCheckbox.Parent != this)
                                        {
                                            this.Controls.Add(listItemCheckbox);
                                        }
                                        // controlHeight grows to the tallest item control, so
                                        // items of different heights are centered in one row.
                                        if (listItemCheckbox.Height > controlHeight)
                                        {
                                            controlHeight = listItemCheckbox.Height;
                                        }
                                    }

                                    if (categorySchema.DisplayModeForListItems != IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS)
                                    {
                                        listItemLabel = (Label)categoryControls.CheckboxLabelCategoryControlInfos[idxOfListItem].CategoryControl;
                                        if (listItemLabel.Parent != this)
                                        {
                                            this.Controls.Add(listItemLabel);
                                        }
                                        if (listItemLabel.Height > controlHeight)
                                        {
                                            controlHeight = listItemLabel.Height;
                                        }
                                    }
                                    else if ((categoryControls.TitleCategoryControlInfo != null) && (categoryControls.TitleCategoryControlInfo.CategoryControl != null))
                                    {
                                        // Without labels the row height follows the title label,
                                        // so checkboxes center on the title's line.
                                        controlHeight = categoryControls.TitleCategoryControlInfo.CategoryControl.Height;
                                    }

                                    // An item has one control, or two when both a checkbox and a
                                    // label are shown.
                                    int numOfControlsOfListItem = ((listItemCheckbox != null) && (listItemLabel != null)) ? 2 : 1;
                                    Control prevListItemControl = null;

                                    for (int idxOfControl = 1; idxOfControl <= numOfControlsOfListItem; idxOfControl++)
                                    {
                                        Control listItemControl;

                                        // With two controls, CHECKBOXES_LABELS_ON_LEFT puts the
                                        // label first and CHECKBOXES_LABELS_ON_RIGHT puts it
                                        // second, with the checkbox in the other slot.
                                        if (numOfControlsOfListItem == 1)
                                        {
                                            if (listItemCheckbox != null)
                                            {
                                                listItemControl = listItemCheckbox;
                                            }
                                            else
                                            {
                                                listItemControl = listItemLabel;
                                            }
                                        }
                                        else if (((idxOfControl == 1) && (categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_LABELS_ON_LEFT)) ||
                                                 ((idxOfControl == 2) && (categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT)))
                                        {
                                            listItemControl = listItemLabel;
                                        }
                                        else
                                        {
                                            listItemControl = listItemCheckbox;
                                        }

                                        if (hideCategoryControls)
                                        {
                                            listItemControl.Visible = false;
                                        }
                                        else
                                        {
                                            listItemControl.Visible = true;
                                            listItemControl.Enabled = !disableValueControls;

                                            Rectangle listItemBounds = new Rectangle();
                                            listItemBounds.Width = listItemControl.Width;
                                            listItemBounds.Height = listItemControl.Height;
                                            // Items are centered vertically in the row. Example: a
                                            // row 24 high and a checkbox 14 high give (24 - 14) >>
                                            // 1 = 5 pixels below controlY.
                                            listItemBounds.Y = controlY + ((controlHeight - listItemControl.Height) >> 1);

                                            if (parentIsCheckboxesTable && (parentCategoryControls != null) &&
                                                (parentCategoryControls.CheckboxLabelCategoryControlInfos.Count > idxOfListItem))
                                            {
                                                //center the control under the corresponding column label of the checkboxes table...
                                                Control columnLabel = parentCategoryControls.CheckboxLabelCategoryControlInfos[idxOfListItem].CategoryControl;
                                                // Example: a column label at Left 300 and 60 wide
                                                // with a checkbox 14 wide gives X = 300 + ((60 - 14)
                                                // >> 1) = 323.
                                                listItemBounds.X = columnLabel.Left + ((columnLabel.Width - listItemControl.Width) >> 1);
                                            }
                                            else
                                            {
                                                // Outside a table an item's second control sits 2
                                                // pixels after its first, and its first starts at
                                                // listItemLeft.
                                                listItemBounds.X = (prevListItemControl != null) ? prevListItemControl.Right + 2 : listItemLeft;
                                            }

                                            listItemControl.Bounds = listItemBounds;
                                            listItemRight = listItemControl.Right;

                                            if (listItemControl.Bottom > controlsBottom)
                                            {
                                                controlsBottom = listItemControl.Bottom;
                                            }
                                        }
                                        prevListItemControl = listItemControl;
                                    }

                                    // Items of a hidden category leave listItemLeft and
                                    // controlsRight unchanged.
                                    if (!hideCategoryControls)
                                    {
                                        if (controlsRight < listItemRight) controlsRight = listItemRight;
                                        listItemLeft = listItemRight + 5;
                                    }
                                }
                            }
                        }

                        //the adherence level and plan success status comboboxes of a plan category...
                        if (_currIntervPlanSchema != null)
                        {
                            // The widths are fixed in pixels. Adherence goes 5 pixels right of the
                            // category's rightmost control, but not left of X 300, and success
                            // follows 5 pixels after the adherence width. Example: controlsRight
                            // 250 is raised to 300, so adherence is at 305 and success at 305 +
                            // 185 + 5 = 495.
                            int adherenceComboBoxWidth = 185;
                            int planSuccessfulComboBoxWidth = 180;
                            int controlsRightMin = ToGraphicsPixelInt_X(300F);

                            if (controlsRight < controlsRightMin)
                            {
                                controlsRight = controlsRightMin;
                            }

                            // Both comboboxes sit on the category's top row, not below its value
                            // controls.
                            controlY = _currentY;

                            for (int idxOfComboBox = 0; idxOfComboBox < 2; idxOfComboBox++)
                            {
                                CategoryControlInfo comboBoxControlInfo;
                                CustomDataType.CustomListItem selectedListItem = null;

                                if (idxOfComboBox == 0)
                                {
                                    // When a plan category has no adherence combobox, its slot is
                                    // still reserved, because the success combobox's X does not
                                    // depend on it.
                                    if (!intervPlanCategorySchema.HasAdherenceToPlan)
                                    {
                                        continue;
                                    }
                                    comboBoxControlInfo = categoryControls.AdherenceToPlanLevelCategoryControlInfo;
                                    controlX = controlsRight + ToGraphicsPixelInt_X(5F);
                                    if (!isDesignMode)
                                    {
                                        selectedListItem = intervPlanCategorySchema.IntervPlanCategoryValue.AdherenceToPlanItemValue;
                                    }
                                }
                                else
                                {
                                    if (!intervPlanCategorySchema.HasPlanWasSuccessful)
                                    {
                                        continue;
                                    }
                                    comboBoxControlInfo = categoryControls.PlanWasSuccessfulCategoryControlInfo;
                                    controlX = controlsRight + ToGraphicsPixelInt_X(5F) + adherenceComboBoxWidth + ToGraphicsPixelInt_X(5F);
                                    if (!isDesignMode)
                                    {
                                        selectedListItem = intervPlanCategorySchema.IntervPlanCategoryValue.PlanWasSucessfulItemValue;
                                    }
                                }

                                ComboBox planComboBox;

                                // Each plan combobox is created once, filled from the fixed
                                // adherence-level or plan-success data type, and registered in
                                // CategoryControls before being added to the panel.
                                if ((comboBoxControlInfo == null) || (comboBoxControlInfo.CategoryControl == null))
                                {
                                    planComboBox = new ComboBox();
                                    planComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                                    planComboBox.SelectedIndexChanged += new EventHandler(this.SelectedIndexChanged_ListBoxesEventHandler);

                                    if (idxOfComboBox == 0)
                                    {
                                        controlWidth = adherenceComboBoxWidth;
                                        IntervPlanQuestSchema.PopulateCombobox(planComboBox, intervPlanCategorySchema, CustomDataTypes.ADHERENCE_LEVEL_DATATYPE, true, false);
                                        categoryControls.AddAdherenceToPlanLevelControl(planComboBox);
                                    }
                                    else
                                    {
                                        controlWidth = planSuccessfulComboBoxWidth;
                                        IntervPlanQuestSchema.PopulateCombobox(planComboBox, intervPlanCategorySchema, CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE, true, false);
                                        categoryControls.AddPlanWasSuccessfulControl(planComboBox);
                                    }

                                    planComboBox.Size = new Size(controlWidth, CTRLS_HEIGHT_DEFAULT);
                                    planComboBox.Font = valueFont;
                                    planComboBox.ForeColor = valueControlStyle.ForegroundColor;

                                    if (isDesignMode)
                                    {
                                        planComboBox.MouseDown += new MouseEventHandler(this.CategoryControl_MouseClick);
                                        planComboBox.ContextMenuStrip = _contextMenuStrip_CurrCategory;
                                    }
                                    this.Controls.Add(planComboBox);
                                }
                                else
                                {
                                    if (idxOfComboBox == 0)
                                    {
                                        planComboBox = (ComboBox)categoryControls.AdherenceToPlanLevelCategoryControlInfo.CategoryControl;
                                    }
                                    else
                                    {
                                        planComboBox = (ComboBox)categoryControls.PlanWasSuccessfulCategoryControlInfo.CategoryControl;
                                    }
                                }

                                planComboBox.Location = new Point(controlX + autoScrollPosX, controlY);

                                if (!isDesignMode)
                                {
                                    // Outside design mode the stored item is selected; no
                                    // write-back happens, since the layout pass has muted the
                                    // handlers. The combobox is disabled when the category's
                                    // YES/NO answer hides its subcategories: No under
                                    // HIDE_SUBCATEGORIES_IF_NO or Yes under
                                    // HIDE_SUBCATEGORIES_IF_YES.
                                    planComboBox.SelectedItem = selectedListItem;

                                    if ((intervPlanCategorySchema.ValueDataType != null) && intervPlanCategorySchema.ValueDataType.IsYesNoType &&
                                        (((intervPlanCategorySchema.DisplayModeOnYesNoForSubcategories == IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO) &&
                                          !intervPlanCategorySchema.IntervPlanQuestCategoryValue.IsYesValue) ||
                                         ((intervPlanCategorySchema.DisplayModeOnYesNoForSubcategories == IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_YES) &&
                                          intervPlanCategorySchema.IntervPlanQuestCategoryValue.IsYesValue)))
                                    {
                                        planComboBox.Enabled = false;
                                    }
                                    else
                                    {
                                        planComboBox.Enabled = true;
                                    }
                                }

                                if (hideCategoryControls)
                                {
                                    planComboBox.Visible = false;
                                }
                                else
                                {
                                    if (planComboBox.Bottom > controlsBottom)
                                    {
                                        controlsBottom = planComboBox.Bottom;
                                    }
                                    planComboBox.Visible = true;
                                }
                            }
                        }
                    }
                }

                // _currentY moves to the lowest shown control, which is where the next category's
                // gap starts.
                if (!hideCategoryControls)
                {
                    _currentY = controlsBottom;
                }

                // Run after the controls have moved, so the ControlsLeft, ControlsTop,
                // ControlsRight and ControlsBottom values read by painting, hit testing and
                // scrolling match the new layout.
                categoryControls.CalculateControlsPositionData();
            }

            // Subcategories are laid out right after their parent, whether or not the parent was
            // hidden; when DisplaySubcategories is false only the top-level category is laid out.
            if (_categorySchemaPanelUser.DisplaySubcategories)
            {
                foreach (IntervPlanQuestCategorySchema subcategorySchema in categorySchema)
                {
                    ConfigureIntervPlanQuestPanelForCategory(subcategorySchema);
                }
            }

            // The modified mark is cleared once its category has been refreshed, so the next pass
            // skips its title refresh.
            if (_categorySchemaPanelUser.IsPlanQuestSchemaMainDesigner && (categorySchema == _modifiedCategorySchema))
            {
                _modifiedCategorySchema = null;
            }

            // One repaint after the whole subtree is done, so the design rectangles match the new
            // positions.
            if (categorySchema == _topLevelCategorySchemaOnPanel)
            {
                this.Invalidate();
            }
        }

        #endregion method for re-configuring the panel

        #region toolstrip items

        private ToolStripSeparator _toolStripSeparator1;
        private ToolStripSeparator _toolStripSeparator2;
        private ContextMenuStrip _contextMenuStrip_CurrCategory;
        private ToolStripMenuItem _toolStripMenuItem_AddSubcategory;
        private ToolStripMenuItem _toolStripMenuItem_ModifyCategory;
        private ToolStripMenuItem _toolStripMenuItem_DeleteCategory;
        private ToolStripMenuItem _toolStripMenuItem_CopyCategory;
        private ToolStripMenuItem _toolStripMenuItem_CopyCategoryAndSubcategories;
        private ToolStripMenuItem _toolStripMenuItem_CutCategory;  //Move category to new location in the tree...
        private ToolStripMenuItem _toolStripMenuItem_AddCheckboxesTable;
        private ToolStripMenuItem _toolStripMenuItem_ModifyCheckboxesTable;
        private ToolStripMenuItem _toolStripMenuItem_DeleteCheckboxesTable;
        private ToolStripMenuItem _toolStripMenuItem_CopyCheckboxesTable;
        private ToolStripMenuItem _toolStripMenuItem_CutCheckboxesTable;   //Move category to new location in the tree...        
        private ToolStripMenuItem _toolStripMenuItem_SelectParentCategory;

        /// <summary>
        /// Created only for the main designer; its click opens the custom data type editor.
        /// </summary>
        protected NorvovikButton _button_CustomizeDataTypes;

        #endregion toolstrip items

        #region View events
        /// <summary>
        /// Stores a text box's text into its category value when the box loses focus. It is ignored
        /// while events are muted and in design mode, where categories hold no values.
        /// </summary>
        private void Leave_TextBoxesEventHandler(object sender, EventArgs eventArgs)
        {
            if (this._disableCategoryControlEvents || this._categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema) return;

            TextBox textBox = (TextBox)sender;
            CategoryControlInfo categoryDisplayInfo_curr = (CategoryControlInfo)textBox.Tag;

            categoryDisplayInfo_curr.CategorySchema.IntervPlanQuestCategoryValue.TextValue = textBox.Text;

            // If the stored value differs from what was typed after the assignment, the box is
            // reset to the stored text with events muted, so display and data agree. The
            // comparison is case-sensitive.
            if (String.Compare(categoryDisplayInfo_curr.CategorySchema.IntervPlanQuestCategoryValue.TextValue, textBox.Text, false) != 0)
            {
                //refresh the text of the textbox in order to be in sync with the category value saved...
                _disableCategoryControlEvents = true;
                textBox.Text = categoryDisplayInfo_curr.CategorySchema.IntervPlanQuestCategoryValue.TextValue;
                _disableCategoryControlEvents = false;
            }
        }

        /// <summary>
        /// Handles every value and plan combobox. In design mode, or for the deleted marker type,
        /// nothing is stored, and a deleted-type combobox is forced back to its last item.
        /// Otherwise the CategoryControlInfo in the sender's Tag tells adherence, success and value
        /// comboboxes apart.
        /// </summary>
        private void SelectedIndexChanged_ListBoxesEventHandler(object sender, EventArgs e)
        {
            if (this._disableCategoryControlEvents)
            {
                return;
            }

            CategoryControlInfo categoryDisplayInfo_curr = (CategoryControlInfo)(((Control)sender).Tag);
            IntervPlanQuestCategorySchema currCategorySchema = categoryDisplayInfo_curr.CategorySchema;
            IntervPlanQuestCategory currCategory = currCategorySchema.IntervPlanQuestCategoryValue;
            CategoryControls currCategoryControls = currCategorySchema.CategoryControls;
            ComboBox comboBoxCurr = (ComboBox)sender;

            if ((this._categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema) || (currCategorySchema.ValueDataType == CustomDataTypes.DELETED_LIST_DATATYPE))
            {
                //deletion notification is shown below...
                if (currCategorySchema.ValueDataType == CustomDataTypes.DELETED_LIST_DATATYPE)
                {
                    _disableCategoryControlEvents = true;
                    comboBoxCurr.SelectedIndex = comboBoxCurr.Items.Count - 1;
                    _disableCategoryControlEvents = false;
                }
            }
            else if ((categoryDisplayInfo_curr == currCategoryControls.AdherenceToPlanLevelCategoryControlInfo) ||
                     (categoryDisplayInfo_curr == currCategoryControls.PlanWasSuccessfulCategoryControlInfo))
            {
                #region adherenceLevelOrPlanWasSuccessful
                IntervPlanCategory currIntervPlanCategory = currCategory as IntervPlanCategory;

                if (categoryDisplayInfo_curr == currCategoryControls.AdherenceToPlanLevelCategoryControlInfo)
                {
                    currIntervPlanCategory.AdherenceToPlanItemValue = (BelviVex.Intervention.BOL.CustomDataType.CustomListItem)comboBoxCurr.SelectedItem;
                }
                else if (categoryDisplayInfo_curr == currCategoryControls.PlanWasSuccessfulCategoryControlInfo)
                {
                    currIntervPlanCategory.PlanWasSucessfulItemValue = (BelviVex.Intervention.BOL.CustomDataType.CustomListItem)comboBoxCurr.SelectedItem;
                }
                #endregion adherenceLevelOrPlanWasSuccessful
            }
            else if (categoryDisplayInfo_curr == currCategoryControls.ValueCategoryControlInfo)
            {
                // For HIDE_SUBCATEGORIES_IF_NO and DISABLE_SUBCATEGORIES_IF_YES, a new value can
                // change which subcategories are hidden or disabled, so the whole panel is laid
                // out again.
                currCategory.ListItemValue = (BelviVex.Intervention.BOL.CustomDataType.CustomListItem)comboBoxCurr.SelectedItem;

                if ((currCategorySchema.DisplayModeOnYesNoForSubcategories == 
                    IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO) ||
                    (currCategorySchema.DisplayModeOnYesNoForSubcategories == 
                    IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.DISABLE_SUBCATEGORIES_IF_YES))
                {
                    ConfigureIntervPlanQuestPanelForCategory();
                }
            }
        }

        /// <summary>
        /// Handles value checkboxes of three kinds: radio-button categories, YES/NO checkboxes, and
        /// the per-item checkboxes of a list shown as checkboxes.
        /// </summary>
        private void CheckedChaneged_CheckboxesEventHandler(object sender, EventArgs eventArgs)
        {
            if (this._disableCategoryControlEvents)
            {
                return;
            }

            CheckBox checkbox = (CheckBox)sender;
            CategoryControlInfo categoryDisplayInfo_curr = (CategoryControlInfo)checkbox.Tag;
            IntervPlanQuestCategorySchema currCategorySchema = categoryDisplayInfo_curr.CategorySchema;

            // Checking a radio button unchecks each checked radio-button sibling. Each uncheck
            // enters this handler again, and outside design mode that call stores the unselection
            // for the sibling.
            if (categoryDisplayInfo_curr.CategorySchema.IsRadiobuttonType)
            {
                if (!this._categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema)
                    currCategorySchema.IntervPlanQuestCategoryValue.SelectUnselectRadiobuttonCategory(checkbox.Checked);

                if (checkbox.Checked)
                {
                    foreach (IntervPlanQuestCategorySchema siblingCategorySchema in categoryDisplayInfo_curr.CategorySchema.ParentCategorySchema)
                    {
                        if (siblingCategorySchema == currCategorySchema)
                        {
                            continue;
                        }

                        if (siblingCategorySchema.IsRadiobuttonType)
                        {
                            CheckBox siblingCheckbox = (siblingCategorySchema.CategoryControls.ValueCategoryControlInfo.CategoryControl as CheckBox);

                            if ((siblingCheckbox == null) || !siblingCheckbox.Checked)
                            {
                                continue;
                            }

                            siblingCheckbox.Checked = false;
                        }
                    }
                }
            }
            else if (categoryDisplayInfo_curr.CategorySchema.ValueDataType == CustomDataTypes.YES_NO_CHECKBOX_DATATYPE)
            {
                // A checked YES/NO box stores the list item returned by TryGetValue(1), and an
                // unchecked one stores null. The same two display modes as in the combobox handler
                // then trigger a full relayout.
                if (checkbox.Checked)
                {
                    categoryDisplayInfo_curr.CategorySchema.IntervPlanQuestCategoryValue.ListItemValue =
                        categoryDisplayInfo_curr.CategorySchema.ValueDataType.CustomListItems.TryGetValue(1);
                }
                else
                {
                    categoryDisplayInfo_curr.CategorySchema.IntervPlanQuestCategoryValue.ListItemValue = null;
                }

                if ((currCategorySchema.DisplayModeOnYesNoForSubcategories ==
                    IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO) ||
                    (currCategorySchema.DisplayModeOnYesNoForSubcategories ==
                    IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.DISABLE_SUBCATEGORIES_IF_YES))
                {
                    ConfigureIntervPlanQuestPanelForCategory();
                }
            }
            else if (categoryDisplayInfo_curr is ChekboxCategoryControlInfo)
            {
                // Per-item checkboxes behave as a single choice. Events are muted, so the
                // programmatic Checked changes below do not come back into this handler.
                this._disableCategoryControlEvents = true;

                if (checkbox.Checked)
                {
                    //iterate over the checkboxes to keep only one checkbox checked...
                    for (int idxOfCheckbox = 0; idxOfCheckbox < categoryDisplayInfo_curr.CategorySchema.CategoryControls.CheckbxesCategoryControlInfos.Count;
                            idxOfCheckbox++)
                    {
                        ChekboxCategoryControlInfo currChekboxCategoryControlInfo = (ChekboxCategoryControlInfo)
                            categoryDisplayInfo_curr.CategorySchema.CategoryControls.CheckbxesCategoryControlInfos[idxOfCheckbox];

                        if (currChekboxCategoryControlInfo == categoryDisplayInfo_curr)
                        {
                            // Checking one box stores its item, or LIST_ITEM_FOR_UNKNOWN for the
                            // extra slot at index NumOfListItems, and unchecks the others.
                            // Example: with 3 items, checking index 3 stores the unknown item.
                            if (idxOfCheckbox == categoryDisplayInfo_curr.CategorySchema.ValueDataType.NumOfListItems)
                            {
                                currCategorySchema.IntervPlanQuestCategoryValue.ListItemValue = CustomDataTypes.LIST_ITEM_FOR_UNKNOWN;
                            }
                            else
                            {
                                currCategorySchema.IntervPlanQuestCategoryValue.ListItemValue =
                                    currCategorySchema.ValueDataType.CustomListItems.GetItemAt(idxOfCheckbox);
                            }
                        }
                        else
                        {
                            currChekboxCategoryControlInfo.CheckboxCategoryControl.Checked = false;
                        }
                    }
                }
                else
                {
                    // Unchecking the checked box checks it again, so one item stays selected.
                    checkbox.Checked = true;
                }

                _disableCategoryControlEvents = false;
            }
        }

        #endregion View events

        #region painting of a category schema rectangle around the selected category schema at run time

        /// <summary>
        /// In design mode, selects the category whose control was clicked, or, for a click on the
        /// panel background, finds it by hit testing. Before the panel is ready the click only
        /// clears the selection.
        /// </summary>
        private void CategoryControl_MouseClick(object sender, MouseEventArgs e)
        {
            if (!this._categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema || this._disableCategoryControlEvents)
            {
                return;
            }

            IntervPlanQuestCategorySchema prevSelectedCategorySchema = this.SelectedCategorySchema;
            // The selection is cleared first, so a background click that hits no category leaves
            // nothing selected.
            this.SelectedCategorySchema = null;

            if (!this.IsPanelReady)
            {
                return;
            }

            if (!(sender is Panel))
            {
                // A click on a category control reads the category from the control's Tag.
                CategoryControlInfo categoryInfo = (CategoryControlInfo)((Control)sender).Tag;
                this.SelectedCategorySchema = categoryInfo.CategorySchema;
            }
            else
            {
                //perform full bounding box check to determine if the new category schema on the same level is the one clicked...
                this.ContextMenuStrip = null;
                // The panel's own menu was removed just above and is set back only when the hit
                // test finds a category, so right-clicking empty space shows no menu.
                this._delegateParamsArr[0] = e;

                // Walks the categories with ProcessCategorySchemaOnMouseClick, which stops at the
                // first hit or at the first category whose box starts below the click.
                this._currIntervPlanQuestSchema.ProcessCurrCategorySchema(this._topLevelCategorySchemaOnPanel,
                    new IntervPlanQuestSchema.CategorySchemaProcessor(this.ProcessCategorySchemaOnMouseClick),
                    true, this._categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema, this._delegateParamsArr);
            }

            if (this.SelectedCategorySchema != prevSelectedCategorySchema)
            {
                //refresh the panel background in order to show the new cat schema rectangle...
                this.Invalidate();
            }
        }

        /// <summary>
        /// The background is only cleared to the back color; CategoryPanel_Paint then draws the
        /// design rectangles on top.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            CleanBackground(e.Graphics);
        }

        protected void CleanBackground(Graphics graphics)
        {
            graphics.Clear(this.BackColor);
        }

        /// <summary>
        /// In design mode, once the panel is ready, draws a rectangle around each category of the
        /// subtree, then draws the selected one again.
        /// </summary>
        protected void CategoryPanel_Paint(object sender, PaintEventArgs e)
        {
            if (!this._categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema || this._disableCategoryControlEvents || !this.IsPanelReady)
            {
                return;
            }

            this._delegateParamsArr[0] = e;
            this._currIntervPlanQuestSchema.ProcessCurrCategorySchema(this._topLevelCategorySchemaOnPanel
                , new IntervPlanQuestSchema.CategorySchemaProcessor(this.ProcessCategorySchemaOnPaint), 
                true, this._categorySchemaPanelUser.IsUsedToDesignPlanQuestSchema, this._delegateParamsArr);

            //draw the rectangle around the selected category schema on top of the other category schema rectangles...
            if (this.SelectedCategorySchema != null)
            {
                bool stopProcessing = false;
                // Drawn a second time so the selected pen covers edges shared with neighboring
                // rectangles.
                ProcessCategorySchemaOnPaint(this.SelectedCategorySchema, ref stopProcessing, this._delegateParamsArr);
            }
        }

        /// <summary>
        /// Hit test for one category during the click walk. Since categories are stacked top to
        /// bottom, one whose padded top is below the click ends the walk, and a click inside the
        /// padded left, right and bottom edges selects it. Example: scroll -100 and ControlsTop 300
        /// start the box at 198, so a click at Y 150 stops the walk.
        /// </summary>
        protected void ProcessCategorySchemaOnMouseClick(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters)
        {
            MouseEventArgs mouseEventArgs = (MouseEventArgs)parameters[0];

            CategoryControls categorySchemaControls = categorySchema.CategoryControls;
            int panelAutoScrollPosX = this.AutoScrollPosition.X;
            int panelAutoScrollPosY = this.AutoScrollPosition.Y;

            if ((panelAutoScrollPosY + categorySchemaControls.ControlsTop - CATEGORY_RECT_PADDING) > mouseEventArgs.Y)
            {
                stopProcessing = true;
            }
            else if ((panelAutoScrollPosX + categorySchemaControls.ControlsLeft - CATEGORY_RECT_PADDING <= mouseEventArgs.X) &&
                     (panelAutoScrollPosX + categorySchemaControls.ControlsRight + CATEGORY_RECT_PADDING >= mouseEventArgs.X) &&
                     (panelAutoScrollPosY + categorySchemaControls.ControlsBottom + CATEGORY_RECT_PADDING >= mouseEventArgs.Y))
            {
                this.SelectedCategorySchema = categorySchema;
                this.ContextMenuStrip = this._contextMenuStrip_CurrCategory;
                stopProcessing = true;
            }
        }

        /// <summary>
        /// Chooses the pen in this order: selected, member of the selected checkbox table, parent
        /// selected, other ancestor selected, schema root, else the plain hatched pen. It then
        /// draws the padded box and, for a category that starts on a new page, a note at the box's
        /// top-right corner.
        /// </summary>
        protected void ProcessCategorySchemaOnPaint(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters)
        {
            PaintEventArgs paintEventArgs = (PaintEventArgs)parameters[0];

            BelviVex.Intervention.BOL.CategoryControls categorySchemaControls = categorySchema.CategoryControls;

            Pen rectangularBoxPen;

            if (categorySchema == this.SelectedCategorySchema)
            {
                rectangularBoxPen = this._selectedCategorySchemaRectanglePen;
            }
            else
            {
                this._categorySchemaInfo.GetInfo(categorySchema);

                if (this._categorySchemaInfo.IsPartOfSelectedChBoxesTable)
                {
                    rectangularBoxPen = this._isPartOfChkBoxesTableCategorySchemaRectanglePen;
                }
                else if (this._categorySchemaInfo.IsParentSelected)
                {
                    rectangularBoxPen = this._hasSelectedParentCategorySchemaRectanglePen;
                }
                else if (this._categorySchemaInfo.IsAncestorSelected)
                {
                    rectangularBoxPen = this._hasSelectedAncestorCategorySchemaRectanglePen;
                }
                else if (categorySchema == this._currIntervPlanQuestSchema.RootCategorySchema)
                {
                    rectangularBoxPen = this._rootCategorySchemaRectanglePen;
                }
                else
                {
                    rectangularBoxPen = this._categorySchemaRectanglePen;
                }
            }

            Graphics panelGraphics = paintEventArgs.Graphics;

            // Example: ControlsLeft 20 and ControlsRight 320 with no scrolling give x = 18 and
            // width = 300 + 4 = 304, so the box runs from 18 to 322.
            int x = this.AutoScrollPosition.X + categorySchemaControls.ControlsLeft - CATEGORY_RECT_PADDING;
            int y = this.AutoScrollPosition.Y + categorySchemaControls.ControlsTop - CATEGORY_RECT_PADDING;
            int width = (categorySchemaControls.ControlsRight - categorySchemaControls.ControlsLeft) +
                CATEGORY_RECT_PADDING + CATEGORY_RECT_PADDING;
            int height = (categorySchemaControls.ControlsBottom - categorySchemaControls.ControlsTop) + 
                CATEGORY_RECT_PADDING + CATEGORY_RECT_PADDING;

            panelGraphics.DrawRectangle(rectangularBoxPen, x, y, width, height);

            Font fontUsedForShowingAnnotations = Base_Lib.ObjectPools.Fonts.GetFont(10F, FontStyle.Bold | FontStyle.Italic);

            if (categorySchema.StartCategoryOnNewPage)
            {
                panelGraphics.DrawString("Starts on new page", fontUsedForShowingAnnotations,
                    System.Drawing.Brushes.DarkBlue, x + width, y);
            }
        }

        #endregion painting of a category schema rectangle around the selected category schema at run time

        #region two methods ProcessCategorySchemaOnCategoryDelete() and AddSubcategoriesToEmptyCheckboxesTableCatSchema()
        
        /// <summary>
        /// Processor used while deleting. It resets the controls of the deleted category and of
        /// each category below it, found by walking up the parents to level 0; other categories are
        /// left untouched.
        /// </summary>
        protected void ProcessCategorySchemaOnCategoryDelete(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, params object[] parameters)
        {
            IntervPlanQuestCategorySchema parentCatSchemaDeleted = (IntervPlanQuestCategorySchema)parameters[0];

            bool taggedForDeletion = false;

            if (categorySchema == parentCatSchemaDeleted)
            {
                taggedForDeletion = true;
            }
            else
            {
                IntervPlanQuestCategorySchema ancestorCatSchemaCurr = categorySchema.ParentCategorySchema;

                for (; ancestorCatSchemaCurr.Level != 0; ancestorCatSchemaCurr = ancestorCatSchemaCurr.ParentCategorySchema)
                {
                    if (ancestorCatSchemaCurr == parentCatSchemaDeleted)
                    {
                        taggedForDeletion = true;
                        break;
                    }
                }
            }

            if (!taggedForDeletion)
            {
                return;
            }

            categorySchema.ResetCategoryControls(true, false);
        }

        /// <summary>
        /// Gives a checkbox table with no subcategories two YES/NO subcategories, 'Choice 1' and
        /// 'Choice 2', shown as checkboxes without labels, 10 pixels apart and with initial values
        /// for the current plan or questionnaire. Non-table categories and tables that already have
        /// subcategories are left unchanged.
        /// </summary>
        protected void AddSubcategoriesToEmptyCheckboxesTableCatSchema(IntervPlanQuestCategorySchema emptyCheckboxesTableCatSchema)
        {
            if (!emptyCheckboxesTableCatSchema.IsMainCategorySchemaOfCheckboxTable ||
                    emptyCheckboxesTableCatSchema.NumOfSubcategories > 0)
            {
                return;
            }

            for (int idxOfSubCategory = 0; idxOfSubCategory < 2; idxOfSubCategory++)
            {
                IntervPlanQuestCategorySchema newSubCatSchema;

                //prepare a new YES/NO category schema...
                string newCategorySchemaTitle = String.Format("Choice {0}", idxOfSubCategory + 1);
                // The new subcategory has the same kind as the table, plan or questionnaire,
                // because the constructor takes the typed parent.
                if (emptyCheckboxesTableCatSchema is IntervPlanCategorySchema)
                {
                    newSubCatSchema = new IntervPlanCategorySchema(emptyCheckboxesTableCatSchema as IntervPlanCategorySchema,
                        newCategorySchemaTitle, CustomDataTypes.YES_NO_LIST_DATATYPE,
                        IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS, false);
                }
                else
                {
                    newSubCatSchema = new IntervQuestionnaireCategorySchema(emptyCheckboxesTableCatSchema as IntervQuestionnaireCategorySchema,
                        newCategorySchemaTitle, CustomDataTypes.YES_NO_LIST_DATATYPE,
                        IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS, false);
                }

                //prepare the new YES/NO category...
                emptyCheckboxesTableCatSchema.AddSubcategory(newSubCatSchema);
                newSubCatSchema.DistanceFromCategoyAbove = 10;

                newSubCatSchema.InitCategoryValue(_currIntervPlanQuest, true);
            }
        }

        #endregion two methods ProcessCategorySchemaOnCategoryDelete() and AddSubcategoriesToEmptyCheckboxesTableCatSchema()

        #region two methods ModifyDeletedCategoryIdsOnDeleted() and toolStripMenuItem_Click()
        
        /// <summary>
        /// Records the schema ID of a deleted category that exists in the database, in the list for
        /// its level, which must be 1 or more. Lists are appended so that index level-1 exists.
        /// Example: with one list and level 3, two lists are added and the ID goes into index 2.
        /// </summary>
        private void ModifyDeletedCategoryIdsOnDeleted(IntervPlanQuestCategorySchema deletedCategorySchema)
        {
            // A category never saved has no database row to delete.
            if (!deletedCategorySchema.RecordExistsInDB)
            {
                return;
            }

            int levelCurr = deletedCategorySchema.Level;

            if (levelCurr > this._idsOfDeletedCategoriesAtLevel.Count)
            {
                for (int idxOffset = levelCurr - this._idsOfDeletedCategoriesAtLevel.Count; idxOffset > 0; idxOffset--)
                {
                    this._idsOfDeletedCategoriesAtLevel.Add(new List<long>(10));
                }
            }

            List<long> currCategoryIdsAtLevel = this._idsOfDeletedCategoriesAtLevel[levelCurr - 1];
            currCategoryIdsAtLevel.Add(deletedCategorySchema.CategorySchemaID);
        }

        /// <summary>
        /// Runs a context-menu action on the selected category: select parent, delete, modify or
        /// add through the designer form, or copy or cut to a location chosen in a tree form.
        /// Unless the action returns early, it then lays out the whole panel and scrolls to the
        /// selection, downward if its top moved below the old top.
        /// </summary>
        private void toolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItemSelected = (ToolStripMenuItem)sender;
            IntervPlanQuestCategorySchema categorySchemaCurrModified = this.SelectedCategorySchema;

            // Without a selection the menu only repaints.
            if (categorySchemaCurrModified == null)
            {
                this.Invalidate();
                return;
            }

            // The old bounding box is kept only to decide the scroll direction at the end.
            Rectangle prevControlsBoundingBox = new Rectangle(categorySchemaCurrModified.CategoryControls.ControlsLeft,
                categorySchemaCurrModified.CategoryControls.ControlsTop,
                categorySchemaCurrModified.CategoryControls.ControlsRight - categorySchemaCurrModified.CategoryControls.ControlsLeft,
                categorySchemaCurrModified.CategoryControls.ControlsBottom - categorySchemaCurrModified.CategoryControls.ControlsTop);

            // Flags such as CanBeDeleted and IsPartOfSelectedChBoxesTable are computed here for
            // the selected category and read by the branches below.
            this._categorySchemaInfo.GetInfo(categorySchemaCurrModified);

            if (menuItemSelected == this._toolStripMenuItem_SelectParentCategory)
            {
                //set the parent category schema category selected in the panel...
                if (categorySchemaCurrModified != this._currIntervPlanQuestSchema.RootCategorySchema)
                {
                    // The parent becomes selected without any relayout; the schema root has no
                    // parent and is skipped.
                    this.SelectedCategorySchema = categorySchemaCurrModified.ParentCategorySchema;
                    this._modifiedCategorySchema = null;
                    this.Invalidate();
                    this.ScrollToSelectedCategorySchema(false);
                }
                return;
            }
            else if ((menuItemSelected == this._toolStripMenuItem_DeleteCategory) ||
                     (menuItemSelected == this._toolStripMenuItem_DeleteCheckboxesTable))
            {
                // Deletable categories are those at level 1 or below that are not predefined, and
                // not level-1 plan categories.
                if (!this._categorySchemaInfo.CanBeDeleted)
                {
                    Base_Lib.UserControls.CustomMessageBox.Show("The selected category cannot be deleted!", "Category cannot be deleted...");
                    return;
                }

                // Events stay muted while the prompt is open and the tree is changed; a declined
                // prompt still leads to the relayout below.
                this._disableCategoryControlEvents = true;

                string promptMessage;

                if (this._categorySchemaInfo.IsPartOfSelectedChBoxesTable)
                {
                    promptMessage = String.Format("Are you sure you want to delete the checkboxes table?", Environment.NewLine);
                }
                else
                {
                    promptMessage = String.Format("Are you sure you want to delete the category schema?{0}" + 
                        "If you click Yes, all the subcategories of this category will be deleted!", Environment.NewLine);
                }

                DialogResult promptResult = CustomMessageBox.Show(promptMessage, "Deleting category...", MessageBoxButtons.YesNo);

                if (promptResult == DialogResult.Yes)
                {
                    // Controls are reset before the category leaves its parent, because the walk
                    // starts at the top-level category and could no longer reach it afterwards.
                    this._delegateParamsArr[0] = categorySchemaCurrModified;
                    this._currIntervPlanQuestSchema.ProcessCurrCategorySchema(this._topLevelCategorySchemaOnPanel,
                        new IntervPlanQuestSchema.CategorySchemaProcessor(this.ProcessCategorySchemaOnCategoryDelete), true, false,
                        this._delegateParamsArr);

                    categorySchemaCurrModified.ParentCategorySchema.RemoveSubcategory(categorySchemaCurrModified);

                    //record the DB id of the modified category as a category to be deleted from the intervplanquestcat# tables at save time...   
                    ModifyDeletedCategoryIdsOnDeleted(categorySchemaCurrModified);

                    // A deleted category is neither selected nor modified any more, so no
                    // scrolling follows.
                    this._modifiedCategorySchema = null;
                    this.SelectedCategorySchema = null;
                }

                this._disableCategoryControlEvents = false;
            }
            else if ((menuItemSelected == this._toolStripMenuItem_ModifyCategory) ||
                     (menuItemSelected == this._toolStripMenuItem_ModifyCheckboxesTable) ||
                     (menuItemSelected == this._toolStripMenuItem_AddSubcategory) ||
                     (menuItemSelected == this._toolStripMenuItem_AddCheckboxesTable))
            {
                // Modify edits the selected category itself. Add builds a new child schema of the
                // selected category, with two default choices for a table, and hands it to the
                // designer form.
                bool isModifyOperation = false;

                CategorySchemaDesignerForm.CategorySchemaDesignerFormParams categorySchemaDesignerFormParams = new CategorySchemaDesignerForm.CategorySchemaDesignerFormParams(
                    this._categorySchemaInfo.IsPartOfSelectedChBoxesTable || (menuItemSelected == this._toolStripMenuItem_AddCheckboxesTable));

                // For the schema root, modifying hides the preview panel and the main and position
                // tabs of the form.
                if ((menuItemSelected == this._toolStripMenuItem_ModifyCategory) ||
                    (menuItemSelected == this._toolStripMenuItem_ModifyCheckboxesTable))
                {
                    isModifyOperation = true;
                    if (categorySchemaCurrModified == this._currIntervPlanQuestSchema.RootCategorySchema)
                    {
                        categorySchemaDesignerFormParams.DisplayPreviewPanel = false; //restrict which tabs are displayed based on the category schema...
                        categorySchemaDesignerFormParams.DisplayMainTab = false;
                        categorySchemaDesignerFormParams.DisplayPositionAndFormatTab = false;
                    }
                }
                else //we are creating a child category schema as a subcategory of the current one...
                {
                    CustomDataType dataTypeDefaultForSubcategory;
                    IntervPlanQuestCategorySchema.ListItemsDisplayMode listItemsDisplayModeDefaultForSubcategory;

                    // A new table defaults to the YES/NO list type shown as labels only; a plain
                    // subcategory has no type and a combobox display.
                    if (categorySchemaDesignerFormParams.IsCheckboxesTable)
                    {
                        dataTypeDefaultForSubcategory = CustomDataTypes.YES_NO_LIST_DATATYPE;
                        listItemsDisplayModeDefaultForSubcategory = IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES;
                    }
                    else
                    {
                        dataTypeDefaultForSubcategory = null;
                        listItemsDisplayModeDefaultForSubcategory = IntervPlanQuestCategorySchema.ListItemsDisplayMode.COMBOBOX;
                    }
                    
                    // The child schema's class follows the panel's kind, plan or questionnaire.
                    if (this._currIntervPlanSchema != null)
                    {
                        categorySchemaCurrModified = new IntervPlanCategorySchema((IntervPlanCategorySchema)categorySchemaCurrModified, 
                            "", dataTypeDefaultForSubcategory, listItemsDisplayModeDefaultForSubcategory, false);
                    }
                    else
                    {
                        categorySchemaCurrModified = new IntervQuestionnaireCategorySchema((IntervQuestionnaireCategorySchema)categorySchemaCurrModified,
                            "", dataTypeDefaultForSubcategory,listItemsDisplayModeDefaultForSubcategory, false);
                    }

                    if (categorySchemaDesignerFormParams.IsCheckboxesTable)
                    {
                        AddSubcategoriesToEmptyCheckboxesTableCatSchema(categorySchemaCurrModified);
                    }

                    categorySchemaCurrModified.InitCategoryValue(this._currIntervPlanQuest, true);
                }

                CategorySchemaDesignerForm categorySchemaDesignerForm = CategorySchemaDesignerForm.OpenCategorySchemaDesignerForm(
                    categorySchemaCurrModified, categorySchemaDesignerFormParams);

                // On OK the edited or new category becomes both modified and selected, so the
                // relayout refreshes its title and the scroll follows it. For a modified table,
                // subcategories deleted in the form are recorded for deletion from the database.
                if (categorySchemaDesignerForm.DialogResult == DialogResult.OK)
                {
                    if (categorySchemaDesignerFormParams.IsCheckboxesTable && isModifyOperation)
                    {
                        IList<IntervPlanQuestCategorySchema> deletedSubCategories = categorySchemaDesignerForm.DeletedSubcategorySchemas;

                        //record the IDs of the deleted subcatgories
                        foreach (IntervPlanQuestCategorySchema deletedSubCatSchema in deletedSubCategories)
                        {
                            ModifyDeletedCategoryIdsOnDeleted(deletedSubCatSchema);
                        }
                    }
                    this._modifiedCategorySchema = categorySchemaCurrModified;
                    this.SelectedCategorySchema = categorySchemaCurrModified;
                }
                else
                {
                    // On cancel nothing is marked as modified.
                    this._modifiedCategorySchema = null;
                }
            }
            else if ((menuItemSelected == this._toolStripMenuItem_CopyCategory) ||
                     (menuItemSelected == this._toolStripMenuItem_CopyCategoryAndSubcategories) ||
                     (menuItemSelected == this._toolStripMenuItem_CopyCheckboxesTable) ||
                     (menuItemSelected == this._toolStripMenuItem_CutCategory) ||
                     (menuItemSelected == this._toolStripMenuItem_CutCheckboxesTable))
            {
                // Copy Category copies the category alone, Copy Category and Subcategories copies
                // the subtree, and a table copy copies the whole table; a cut moves the subtree.
                bool isCopyOperation = false;
                bool copyOrCopySubtree = false;

                if ((menuItemSelected == this._toolStripMenuItem_CopyCategory) ||
                    (menuItemSelected == this._toolStripMenuItem_CopyCategoryAndSubcategories) ||
                    (menuItemSelected == this._toolStripMenuItem_CopyCheckboxesTable))
                {
                    isCopyOperation = true;
                    // A checkbox table is copied with its subcategories, so its columns come
                    // along.
                    copyOrCopySubtree = (this._categorySchemaInfo.IsPartOfSelectedChBoxesTable) ||
                        (menuItemSelected == this._toolStripMenuItem_CopyCategoryAndSubcategories);
                }
                else
                {
                    isCopyOperation = false;
                    copyOrCopySubtree = true;
                }

                // Permissions come from CategorySchemaInfo; a refused action shows a message and
                // ends without relayout.
                if ((isCopyOperation && !this._categorySchemaInfo.CanBeCopied) || (!isCopyOperation && !this._categorySchemaInfo.CanBeCut))
                {
                    string operationName = (isCopyOperation) ? "copied" : "cut";

                    Base_Lib.UserControls.CustomMessageBox.Show(String.Format("The selected category cannot be {0}!", operationName),
                        String.Format("Category cannot be {0}...", operationName));
                    return;
                }

                // The tree form returns the new parent and the index in it; a null result leaves
                // the tree unchanged.
                CategorySchemaNewLocationInfo categorySchemaNewLocationInfo = CopiedCategorySchemaDestSelectorForm.OpenCategorySchemasTreeForm(
                    categorySchemaCurrModified, !isCopyOperation, copyOrCopySubtree);

                if (categorySchemaNewLocationInfo != null)
                {
                    IntervPlanQuestCategorySchema catSchemaToWhichToAdd = categorySchemaNewLocationInfo.CategorySchema_ParentToWhichToAdd;
                    IntervPlanQuestCategorySchema newCategorySchema;

                    // A cut removes the category from its current parent before cloning it into
                    // the destination.
                    if (isCopyOperation)
                    {
                        newCategorySchema = IntervPlanQuestCategorySchema.Clone(categorySchemaCurrModified, catSchemaToWhichToAdd,
                            true, categorySchemaNewLocationInfo.IndexInParent, true, copyOrCopySubtree);
                    }
                    else
                    {
                        categorySchemaCurrModified.ParentCategorySchema.RemoveSubcategory(categorySchemaCurrModified);
                        newCategorySchema = IntervPlanQuestCategorySchema.Clone(categorySchemaCurrModified, catSchemaToWhichToAdd,
                            true, categorySchemaNewLocationInfo.IndexInParent, false, copyOrCopySubtree);
                    }

                    // For a copy, or a move to another parent, each category of the new subtree is
                    // processed. Copies get a new variable name, and after a parent change titles
                    // and values shift right when the indent would be under 30 beyond the new
                    // parent. Example: new parent TitleOffsetX 40 and the category at 50 give a
                    // correction of 20.
                    if ((newCategorySchema.ParentCategorySchema != categorySchemaCurrModified.ParentCategorySchema) || isCopyOperation)
                    {
                        int titleOffsetX_Correction = 0;

                        if (newCategorySchema.ParentCategorySchema != categorySchemaCurrModified.ParentCategorySchema)
                        {
                            int minTitleOffsetX_Candidate = newCategorySchema.ParentCategorySchema.TitleOffsetX +
                                ToGraphicsPixelInt_X(30);

                            titleOffsetX_Correction = minTitleOffsetX_Candidate - newCategorySchema.TitleOffsetX;
                        }

                        this._currIntervPlanQuestSchema.ProcessCurrCategorySchema(newCategorySchema,
                            new IntervPlanQuestSchema.CategorySchemaProcessor(
                                delegate(IntervPlanQuestCategorySchema processedCategorySchema, ref bool stopProcessing2, object[] parameters2)
                                {
                                    if (isCopyOperation)
                                    {
                                        // The copied variable name is cleared before
                                        // AssignVariableNameToCategory runs for the copy.
                                        processedCategorySchema.VariableName = String.Empty;
                                        this._currIntervPlanQuestSchema.AssignVariableNameToCategory(
                                            processedCategorySchema, true);
                                    }

                                    // The value offset moves by the same amount as the title, so
                                    // the category keeps its internal spacing.
                                    if (titleOffsetX_Correction > 0)
                                    {
                                        processedCategorySchema.TitleOffsetX += titleOffsetX_Correction;
                                        processedCategorySchema.ValueOffsetX += titleOffsetX_Correction;
                                    }
                                }
                            ), true, false, null);
                    }
                    // The category at its new place does not start on a new page and gets fresh
                    // values for the current plan or questionnaire.
                    newCategorySchema.StartCategoryOnNewPage = false;
                    newCategorySchema.InitCategoryValue(this._currIntervPlanQuest, true);

                    this._modifiedCategorySchema = newCategorySchema;
                    this.SelectedCategorySchema = newCategorySchema;
                }
            }

            this.ConfigureIntervPlanQuestPanelForCategory(); //reposition and reconfigure the panel...

            if (this.SelectedCategorySchema != null)
            {
                // Scrolls downward when the selected category's top is now lower than the old
                // selection's top, as after a copy to a later place in the tree.
                this.ScrollToSelectedCategorySchema(this.SelectedCategorySchema.CategoryControls.ControlsTop > prevControlsBoundingBox.Top);
            }
        }

        /// <summary>
        /// Scrolls the panel so the selected category's title, or its separator line when there is
        /// no title control, comes into view, using the hidden helper label as the target.
        /// </summary>
        protected void ScrollToSelectedCategorySchema(bool scrollingDown)
        {
            if (this.SelectedCategorySchema == null) return;

            IntervPlanQuestCategorySchema categorySchemaSelected = this.SelectedCategorySchema;
            // A category copied into another level-1 category of a plan has no controls on this
            // panel; it shows on that category's panel.
            if (categorySchemaSelected.CategoryControls.TitleCategoryControlInfo == null) return;

            Control controlPivot = (categorySchemaSelected.CategoryControls.TitleCategoryControlInfo != null) ?
                categorySchemaSelected.CategoryControls.TitleCategoryControlInfo.CategoryControl : null;

            if ((controlPivot == null) && (categorySchemaSelected.CategoryControls.HorSeperatorLineCategoryControlInfo != null))
            {
                controlPivot = categorySchemaSelected.CategoryControls.HorSeperatorLineCategoryControlInfo.CategoryControl;
            }
            if (controlPivot == null) return;

            int toComputedY;

            if (scrollingDown)
            {
                // Scrolling down brings a point 10 pixels below the pivot control into view.
                toComputedY = controlPivot.Bottom + 10;
            }
            else
            {
                // Otherwise the target Y is the smaller of 0 and 10 pixels above the pivot's top.
                toComputedY = Math.Min(0, controlPivot.Top - 10);
            }

            // The helper label is moved to the target point and scrolled into view.
            _controlToScrollTo.Location = new Point(controlPivot.Location.X, toComputedY);

            this.ScrollControlIntoView(_controlToScrollTo);
        }

        #endregion two methods ModifyDeletedCategoryIdsOnDeleted() and toolStripMenuItem_Click()

        #region contextMenuStrip_CurrCategory_Opening and ProcessCategorySchemaOnAddCheckboxes events

        /// <summary>
        /// Rebuilds the menu on each opening for the selected category: table actions for a
        /// checkbox table, category actions otherwise, enabled from CategorySchemaInfo, with cut
        /// disabled. Select Parent is added except for the schema root and for level-1 categories
        /// of a plan. With no selection the previous items stay.
        /// </summary>
        private void contextMenuStrip_CurrCategory_Opening(object sender, 
            System.ComponentModel.CancelEventArgs e)
        {
            IntervPlanQuestCategorySchema selectedCategorySchema = this.SelectedCategorySchema;

            if (selectedCategorySchema == null)
            {
                return;
            }

            _categorySchemaInfo.GetInfo(selectedCategorySchema);

            // The item objects built in InitContextMenuControls are reused; only the strip's list
            // is cleared and refilled.
            this._contextMenuStrip_CurrCategory.Items.Clear();

            if (_categorySchemaInfo.IsPartOfSelectedChBoxesTable)
            {
                this._toolStripMenuItem_DeleteCheckboxesTable.Enabled = this._categorySchemaInfo.CanBeDeleted;
                this._toolStripMenuItem_CopyCheckboxesTable.Enabled = this._categorySchemaInfo.CanBeCopied;
                this._toolStripMenuItem_CutCheckboxesTable.Enabled = false; //cutting is not supported

                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_ModifyCheckboxesTable);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_DeleteCheckboxesTable);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripSeparator1);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_CopyCheckboxesTable);
            }
            else
            {
                this._toolStripMenuItem_DeleteCategory.Enabled = this._categorySchemaInfo.CanBeDeleted;
                this._toolStripMenuItem_CopyCategory.Enabled = this._categorySchemaInfo.CanBeCopied;
                this._toolStripMenuItem_CopyCategoryAndSubcategories.Enabled = (selectedCategorySchema.NumOfSubcategories != 0) &&
                    this._categorySchemaInfo.CanBeCopied;
                this._toolStripMenuItem_CutCategory.Enabled = false; //cutting is not supported

                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_AddSubcategory);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_AddCheckboxesTable);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_ModifyCategory);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_DeleteCategory);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripSeparator1);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_CopyCategory); 
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_CopyCategoryAndSubcategories); 
            }

            if ((selectedCategorySchema != this._currIntervPlanQuestSchema.RootCategorySchema) &&
                ((selectedCategorySchema.Level != 1) ||
                 (this._currIntervPlanSchema == null))
               )
            {
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripSeparator2);
                this._contextMenuStrip_CurrCategory.Items.Add(this._toolStripMenuItem_SelectParentCategory);
            }
        }

        /// <summary>
        /// Processor run over the whole schema by InitCategorySchemaPanel: each checkbox table
        /// without subcategories gets the two default choices.
        /// </summary>
        private void ProcessCategorySchemaOnAddCheckboxes(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters)
        {
            if (categorySchema.IsMainCategorySchemaOfCheckboxTable)
            {
                if (categorySchema.NumOfSubcategories == 0)
                {
                    this.AddSubcategoriesToEmptyCheckboxesTableCatSchema(categorySchema);
                }
            }
        }

        #endregion contextMenuStrip_CurrCategory_Opening and ProcessCategorySchemaOnAddCheckboxes events

        #region Utility helper class to be cached in order to get access to category info at run time

        /// <summary>
        /// Scratch results for one category relative to the panel's current selection: the relation
        /// flags that pick design pens and menu content, and the copy, cut and delete permissions.
        /// GetInfo overwrites all of them on each call.
        /// </summary>
        protected class CategorySchemaInfo
        {
            protected bool _isSelected;
            protected bool _isMainCatSchemaOfSelectedChBoxesTable;
            protected bool _isPartOfSelectedChBoxesTable;
            protected bool _isParentSelected;
            protected bool _isChildSelected;
            protected bool _isAncestorSelected;
            protected bool _hasSelectedDescendant;
            protected bool _canBeCopied;
            protected bool _canBeCut;
            protected bool _canBeDeleted;
            protected CategorySchemaPanel _categorySchemaPanel;

            public CategorySchemaInfo(CategorySchemaPanel categorySchemaPanel)
            {
                this._categorySchemaPanel = categorySchemaPanel;
            }

            public void GetInfo(IntervPlanQuestCategorySchema categorySchema)
            {
                CategorySchemaPanel panel = this._categorySchemaPanel;

                // Every flag is relative to SelectedCategorySchema at call time; with no selection
                // all relation flags stay false.
                this._isSelected = (categorySchema == panel.SelectedCategorySchema);

                //reset all the flags signalling the type of categorySchema passed...
                this._isMainCatSchemaOfSelectedChBoxesTable = false;
                this._isPartOfSelectedChBoxesTable = false;
                this._isParentSelected = false;
                this._isChildSelected = false;
                this._isAncestorSelected = false;
                this._hasSelectedDescendant = false;
                this._canBeCopied = false;
                this._canBeCut = false;
                this._canBeDeleted = false;

                IntervPlanQuestCategorySchema ancestorCatSchemaOrCatSchema = null;

                // The upward walk checks every ancestor up to the top of the tree, and a selected
                // direct parent also sets IsParentSelected. Only when no ancestor is selected are
                // the category's direct subcategories checked for the selection.
                if (!this._isSelected)
                {
                    ancestorCatSchemaOrCatSchema = categorySchema.ParentCategorySchema;
                    for (; ancestorCatSchemaOrCatSchema != null; ancestorCatSchemaOrCatSchema = ancestorCatSchemaOrCatSchema.ParentCategorySchema)
                    {
                        if (ancestorCatSchemaOrCatSchema == panel.SelectedCategorySchema)
                        {
                            if (ancestorCatSchemaOrCatSchema == categorySchema.ParentCategorySchema)
                            {
                                this._isParentSelected = true;
                            }
                            this._isAncestorSelected = true;
                            break;
                        }
                    }
                    if (!this._isAncestorSelected)
                    {
                        foreach (IntervPlanQuestCategorySchema descendantCatSchema in categorySchema)
                        {
                            if (descendantCatSchema == panel.SelectedCategorySchema)
                            {
                                this._isChildSelected = true;
                                break;
                            }
                        }
                    }
                }

                // For a table member the table's main category is found, and the member belongs to
                // the selected table when that main category or one of its direct subcategories is
                // selected.
                if (categorySchema.IsPartOfCheckboxesTable)
                {
                    if (categorySchema.IsMainCategorySchemaOfCheckboxTable)
                    {
                        ancestorCatSchemaOrCatSchema = categorySchema;
                    }
                    else
                    {
                        ancestorCatSchemaOrCatSchema = categorySchema.ParentCategorySchema;
                    }

                    if (ancestorCatSchemaOrCatSchema == panel.SelectedCategorySchema)
                    {
                        this._isPartOfSelectedChBoxesTable = true;
                    }
                    else
                    {
                        foreach (IntervPlanQuestCategorySchema descendantCatSchema in ancestorCatSchemaOrCatSchema)
                        {
                            if (descendantCatSchema == panel.SelectedCategorySchema)
                            {
                                this._isPartOfSelectedChBoxesTable = true;
                                break;
                            }
                        }
                    }
                    // The main category of the selected table also gets its own flag.
                    if (this._isPartOfSelectedChBoxesTable && ancestorCatSchemaOrCatSchema == categorySchema)
                    {
                        this._isMainCatSchemaOfSelectedChBoxesTable = true;
                    }
                }

                // Level 2 and deeper can be copied, and level 1 too except for plan categories.
                // Predefined categories can be copied but not cut or deleted. Example: a level-1
                // plan category or the level-0 root allows none of the three.
                if ((categorySchema.Level > 1) || ((categorySchema.Level >= 1) &&
                    (!categorySchema.IsIntervPlanCategorySchema)))
                {
                    this._canBeCopied = true;
                    if (!categorySchema.IsPredefinedCategorySchema)
                    {
                        this._canBeCut = true;
                        this._canBeDeleted = true;
                    }
                }
            }


            #region "properties"
            public bool IsSelected
            {
                get { return _isSelected; }
            }


            public bool IsPartOfSelectedChBoxesTable
            {
                get { return _isPartOfSelectedChBoxesTable; }
            }

            public bool IsMainCatSchemaOfSelectedChBoxesTable
            {
                get { return _isMainCatSchemaOfSelectedChBoxesTable; }
            }

            public bool IsParentSelected
            {
                get { return _isParentSelected; }
            }

            public bool IsChildSelected
            {
                get { return _isChildSelected; }
            }

            public bool IsAncestorSelected
            {
                get { return _isAncestorSelected; }
            }

            public bool HasSelectedDescendant
            {
                get { return _hasSelectedDescendant; }
            }

            public bool CanBeCopied
            {
                get { return _canBeCopied; }
            }

            public bool CanBeCut
            {
                get { return _canBeCut; }
            }

            public bool CanBeDeleted
            {
                get { return _canBeDeleted; }
            }
            #endregion "properties"
        }
        #endregion

        #region helper interface and class to control modifications of the custom data types

        /// <summary>
        /// Contract through which the owner of the panel sets its mode and receives callbacks.
        /// InitCategorySchemaPanel and the layout, event and paint code read these members on each
        /// use.
        /// </summary>
        public interface CategorySchemaPanelUser
        {
            /// <summary>
            /// When false, a layout pass stops at the top-level category and no subcategory is laid
            /// out.
            /// </summary>
            bool DisplaySubcategories { get; }
            bool IsUsedToDesignPlanQuestSchema { get; }
            bool IsPlanQuestSchemaMainDesigner { get; }
            bool ShowContextMenuStripOnRightClick { get; }
            bool CategoryValueControlsShouldBeDisabled(IntervPlanQuestCategorySchema categorySchema);
            void CustomDataTypesWereModified();
        }


        /// <summary>
        /// Sets of inserted, modified and deleted data-type IDs, plus an order-changed flag. Each
        /// dictionary maps an ID to itself and serves as a set, so adding the same ID twice leaves
        /// one entry.
        /// </summary>
        public class CustomDataTypeModificationsInfo
        {
            /// <summary>
            /// Read directly by RefreshWithNewModifications on the incoming object; the rest of the
            /// panel reads it through DataTypesOrderChanged.
            /// </summary>
            protected bool _dataTypesOrderChanged = false;
            protected Dictionary<long, long> _deletedDataTypes = new Dictionary<long, long>(10);
            protected Dictionary<long, long> _modifiedDataTypes = new Dictionary<long, long>(10);
            protected Dictionary<long, long> _insertedDataTypes = new Dictionary<long, long>(10);

            public CustomDataTypeModificationsInfo()
            {
            }

            public bool DataTypesOrderChanged
            {
                get
                {
                    return _dataTypesOrderChanged;
                }
                set
                {
                    _dataTypesOrderChanged = true;
                }
            }

            public Dictionary<long, long> DeletedDataTypes
            {
                get { return _deletedDataTypes; }
            }

            public Dictionary<long, long> ModifiedDataTypes
            {
                get { return _modifiedDataTypes; }
            }

            public Dictionary<long, long> InsertedDataTypes
            {
                get { return _insertedDataTypes; }
            }

            /// <summary>
            /// Each Add method inserts the ID only when it is not already a key, so repeated
            /// reports of one change are harmless.
            /// </summary>
            public void AddModifiedDataType(long modifiedDataTypeId)
            {
                if (!ModifiedDataTypes.ContainsKey(modifiedDataTypeId))
                {
                    ModifiedDataTypes.Add(modifiedDataTypeId, modifiedDataTypeId);
                }
            }

            public void AddDeletedDataType(long deletedDataTypeId)
            {
                if (!DeletedDataTypes.ContainsKey(deletedDataTypeId))
                {
                    DeletedDataTypes.Add(deletedDataTypeId, deletedDataTypeId);
                }
            }

            public void AddInsertedDataType(long insertedDataTypeId)
            {
                if (!InsertedDataTypes.ContainsKey(insertedDataTypeId))
                {
                    InsertedDataTypes.Add(insertedDataTypeId, insertedDataTypeId);
                }
            }

            /// <summary>
            /// Merges another set of changes into this one: the order flag is OR-ed in, and each ID
            /// of the three sets is added when missing. Nothing is removed, so an ID modified in
            /// one dialog and deleted in a later one ends up in both sets.
            /// </summary>
            public void RefreshWithNewModifications(CustomDataTypeModificationsInfo newModificationsInfo)
            {
                if (newModificationsInfo._dataTypesOrderChanged)
                {
                    this._dataTypesOrderChanged = true;
                }

                //refresh the inserted, the modified and the deleted data types

                for (int idxOfPass = 0; idxOfPass < 3; idxOfPass++)
                {
                    Dictionary<long, long> currDict1, currDict2;

                    if (idxOfPass == 0)
                    {
                        //1.) update the inserted data types...
                        currDict1 = this.InsertedDataTypes;
                        currDict2 = newModificationsInfo.InsertedDataTypes;
                    }
                    else if (idxOfPass == 1)
                    {
                        //2.) update the modified data types...
                        currDict1 = this.ModifiedDataTypes;
                        currDict2 = newModificationsInfo.ModifiedDataTypes;
                    }
                    else
                    {
                        //3.) update the deleted data types...
                        currDict1 = this.DeletedDataTypes;
                        currDict2 = newModificationsInfo.DeletedDataTypes;
                    }
                    foreach (long dataTypeId in currDict2.Keys)
                    {
                        if (!currDict1.ContainsKey(dataTypeId))
                        {
                            currDict1.Add(dataTypeId, dataTypeId);
                        }
                    }
                }
            }

            /// <summary>
            /// True when anything changed, even if only the order.
            /// </summary>
            public bool DataTypesWereModified
            {
                get
                {
                    return this.DataTypesOrderChanged || this.InsertedDataTypes.Count > 0 || this.ModifiedDataTypes.Count > 0 || this.DeletedDataTypes.Count > 0;
                }
            }

            /// <summary>
            /// Lookups by ID in the modified and deleted sets, used when retyping categories after
            /// the dialog.
            /// </summary>
            public bool GetDataTypeWasUpdated(long dataTypeId)
            {
                return this.ModifiedDataTypes.ContainsKey(dataTypeId);
            }

            public bool GetDataTypeWasDeleted(long dataTypeId)
            {
                return this.DeletedDataTypes.ContainsKey(dataTypeId);
            }
        }

        #endregion helper interface and class to control modifications of the custom data types

    }
}
