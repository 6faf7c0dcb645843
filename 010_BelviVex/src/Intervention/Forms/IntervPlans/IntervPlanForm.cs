/*
 * Loads an existing intervention plan or creates a new one for a participant through
 * IntervPlanQuestDao, keeps a second copy of it as the last saved state, and shows one grid row
 * per level-1 category of the plan's schema. Grid events write checkbox and date edits back into
 * the plan's Safety and Lifestyle dates, then recompute the summary labels. SaveIntervPlan stores
 * the plan and refreshes the saved copy on success. Closing lets IntervPlanQuestDetailsContainer
 * offer a save, then resets the plan from the saved copy and releases its schema. The static Open
 * methods show the form modally and open a fresh creation form when "New Plan" closed it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BelviVex.Participant.BOL;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.DAL;
using Base_Lib;
using Base_Lib.ExceptionHandling;

using BelviVex.Settings;
using Base_Lib.UserControls.GridViews;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Printing.Intervention;

using Base_Lib.Styles;
using System.Collections;
using Base_Lib.UserControls;
using BelviVex.Printing;

namespace BelviVex.Intervention.Forms.IntervPlans
{
    /// <summary>
    /// This class represents a Form that will hold the intervention plan of a participant/user.
    /// </summary>
    public class IntervPlanForm : FormBase
    {
        // Component Fields
        private System.ComponentModel.IContainer components = null;
        private NorvovikLabelValue_M label_ParticipantIdValue;
        private NorvovikLabel_M labelDateCreated;
        private NorvovikLabel_M labelComments;
        private NorvovikLabel_M labelDateLastModified;
        private NorvovikMultiLineTextBox textBox_Comments;
        private NorvovikLabelValue_M label_BoxDateCreatedValue;
        private NorvovikLabelValue_M label_DateLastModifiedValue;
        private NorvovikLabelValue_M label_DateCompletedValue;
        private NorvovikLabel_M labelDateCompleted;
        private NorvovikLabel_M labelParticipantId;
        private NorvovikLabel_M labelParticipantName;
        private NorvovikLabelValue_M label_ParticipantNameValue;
        private NorvovikButton buttonCloseForm;
        private NorvovikButton buttonSavePlan;
        private NorvovikButton button_IntervPlanDetails;
        private NorvovikGroupBox groupBoxIntervPlanInfo;
        private NorvovikGroupBox groupBoxDataGridView;
        private IntervPlanFormGridView dataGridView_Categories;
        private NorvovikLabel_M labelDateToBeCompleted;
        private NorvovikLabelValue_M label_DateToBeCompletedValue;
        private NorvovikButton button_ShowPlansList;

        private NorvovikButton button_PrintIntervPlan;
        private NorvovikButton button_StartNewPlan;
        private NorvovikButton button_PrintPreviewIntervPlan;

        /// <summary>
        /// Delegate to show plans list
        /// </summary>
        protected ShowPlansListDelegate ShowPlansList;

        /// <summary>
        /// One width per ColumnNames value, read by position as the columns are built, so its
        /// length must match the number of enum members (5 here) or building the grid fails with an
        /// index error.
        /// </summary>
        protected int[] _colWidths = new int[] { 100, 70, 130, 130, 130 };
		
        /// <summary>
        /// Intervention plan document
        /// </summary>
        protected IntervPlanSchema _intervPlanSchema;

        /// <summary>
        /// In-memory intervention plan
        /// </summary>
        protected IntervPlan _intervPlan;

        /// <summary>
        /// In-memory intervention plan
        /// Just hold what's in the DB (or the initial state of the _intervPlan in case the plan does not exist yet in the DB
        /// </summary>
        protected IntervPlan _intervPlanAsInDB = null;

        /// <summary>
        /// Details Container
        /// </summary>
        protected IntervPlanQuestDetailsContainer _intervPlanDetailsContainer;

        /// <summary>
        /// Intervention plan login, db connection, etc options
        /// </summary>
        protected IntervPlanFormsOptions _intervPlanFormsOptions;

        /// <summary>
        /// Grid view data source
        /// </summary>
        protected Level1CategoriesGridViewDataSource _level1CategoriesGridViewDataSource = new Level1CategoriesGridViewDataSource();

        protected bool _disableControlEvents = false;


        #region Construction & Initialization

        // It is recommend that the constructor have no interaction with the user, since it will be called when opening Visual Studio Designer

        /// <summary>
        /// Constructor of InterventionPlan
        /// </summary>
        protected IntervPlanForm(bool isCreateIntervPlanOperation, ParticipantInfoBasic participantInfo, ref IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions, ShowPlansListDelegate ShowPlansList)
        {
            // Must run before LoadCreateInterventionPlan, which writes to the labels, the comments
            // box and the grid created here.
            InitializeComponent();

            _intervPlanFormsOptions = intervPlanFormsOptions;
            this.ShowPlansList = ShowPlansList;

            // Listed left to right as laid out in the designer, with buttonCloseForm last because
            // InitControlsAtRuntime walks this array from the end and packs the remaining buttons
            // leftward from it; button_PrintPreviewIntervPlan is not listed and so is never moved
            // or removed.
            _controlsOnFormBottom = new Control[] {
                button_PrintIntervPlan,
                button_StartNewPlan,
                button_ShowPlansList,
                button_IntervPlanDetails,
                buttonSavePlan,
                buttonCloseForm
            };
            // When an existing plan is opened, the plans-list and new-plan buttons are marked for
            // removal, keyed by control Name; InitControlsAtRuntime then removes them and closes
            // the gaps.
            if (!isCreateIntervPlanOperation)
            {
                _controlsToRemoveOnFormBottom.Add(button_ShowPlansList.Name, button_ShowPlansList);
                _controlsToRemoveOnFormBottom.Add(button_StartNewPlan.Name, button_StartNewPlan);
            }

            // Loading comes before layout. Load errors are caught inside
            // LoadCreateInterventionPlan, so the constructor goes on to InitControlsAtRuntime
            // unless ExceptionProcessor.ProcessException throws.
            LoadCreateInterventionPlan(isCreateIntervPlanOperation, participantInfo, ref intervPlan);
            InitControlsAtRuntime();
        }

        /// <summary>
        /// Load (or create new plan) plan core information before the form is shown
        /// </summary>
        /// <param name="isCreateIntervPlanOperation">if true then create new plan or load existing one</param>
        private void LoadCreateInterventionPlan(bool isCreateIntervPlanOperation, ParticipantInfoBasic participantInfo, ref IntervPlan intervPlan)
        {
            // Cleared first so that, if an exception occurs before the assignment below,
            // ResetOnClosing in the catch has no plan and releases nothing.
            _intervPlan = null;
            try
            {
                bool result = false;
                if (isCreateIntervPlanOperation)
                {
                    // The create path hands the new plan back through the ref parameter, so the
                    // caller of OpenCreateIntervPlanForm receives it even if later steps fail.
                    intervPlan = IntervPlanQuestDao.CreateIntervPlan(participantInfo,
                        _intervPlanFormsOptions.DBConnectionOptions, _intervPlanFormsOptions.DatabaseType);
                    result = (intervPlan != null);
                }
                else
                {
                    // The load path fills the caller's existing IntervPlan object in place and
                    // reports success through the return value.
                    if (IntervPlanQuestDao.LoadIntervPlanQuest(intervPlan, _intervPlanFormsOptions.DBConnectionOptions,
                        _intervPlanFormsOptions.DatabaseType, _intervPlanFormsOptions.SessionRequestsType))
                    {
                        result = true;
                    }
                }

                // Assigned before the success check, so a failed load still leaves the object in
                // _intervPlan and the catch's ResetOnClosing can release its schema.
                _intervPlan = intervPlan; 

                // Aborts the rest of the load when creating or loading failed, before the snapshot
                // below: a failed create gives no plan.
                if (!result)
                {
                    ExceptionProcessor.ThrowNoErrorMessageException();
                }

                // The snapshot starts equal to the loaded or newly created plan, so closing
                // without saving returns to it.
                _intervPlanAsInDB = new IntervPlan(_intervPlan.Id, _intervPlan.ParticipantInfo);
                _intervPlanAsInDB.InitFrom(_intervPlan);

                _intervPlanSchema = (IntervPlanSchema)_intervPlan.IntervPlanQuestSchema;

                _intervPlan.ParticipantInfo.SynchParticipantInfoWithAdminDB(_intervPlanFormsOptions.DBConnectionOptions, _intervPlanFormsOptions.DatabaseType, true);

                // Rows are added in RootCategorySchema order, so a grid row index is also an index
                // into RootCategorySchema and into this data source; the cell event handlers rely
                // on that to index both.
                foreach (IntervPlanCategorySchema level1CategorySchema in _intervPlan.IntervPlanQuestSchema.RootCategorySchema)
                {
                    _level1CategoriesGridViewDataSource.Add(new IntervPlanCategoryGridViewObject(level1CategorySchema));
                }

                // These two labels are filled from the participantInfo argument, not from
                // _intervPlan.ParticipantInfo.
                label_ParticipantIdValue.Text = participantInfo.Id_Company.ToString();
                label_ParticipantNameValue.Text = BelviVex.Settings.Settings.GenerateParticipantNameForInterForms(participantInfo);


                label_BoxDateCreatedValue.Text = !_intervPlan.DateCreated.HasValue ? "N/A" : HelperFunctions.ConvertDateToStr(_intervPlan.DateCreated.Value);
                label_DateLastModifiedValue.Text = !_intervPlan.DateLastModified.HasValue ? "N/A" : HelperFunctions.ConvertDateToStr(_intervPlan.DateLastModified.Value);
                textBox_Comments.Text = _intervPlan.Comments;
                // Fills the completed and to-be-completed labels from the plan's recomputed dates,
                // the same routine the grid handlers call after each edit.
                OnCompletedAndToBeCompletedDatesChanged();

                // Construct the data grid view.
                dataGridView_Categories.EditMode = DataGridViewEditMode.EditOnEnter;
                // With auto-generation off, only the columns built below are shown, each bound to
                // a grid object property through its DataPropertyName.
                dataGridView_Categories.AutoGenerateColumns = false;

                dataGridView_Categories.AllowUserToAddRows = false;
                dataGridView_Categories.AllowUserToDeleteRows = false;

                // Columns are created in ColumnNames declaration order, so column index equals the
                // enum position: Title 0, CategoryValue 1, DateToBeCompleted 2, DateCompleted 3,
                // Details 4. The cell handlers test these numbers directly.
                Array colNamesArray = Enum.GetValues(typeof(ColumnNames));
                int colNameNr = 0;
                foreach (ColumnNames colName in colNamesArray)
                {
                    // Columns start read-only; only the checkbox and the two date columns below
                    // set this to false.
                    bool isColReadOnly = true;
                    DataGridViewColumn col = null;
                    DataGridViewTextBoxColumn colAsTextBox = null;
                    if (colName == ColumnNames.Title)
                    {
                        colAsTextBox = new DataGridViewTextBoxColumn();
                        col = colAsTextBox;
                        col.DataPropertyName = "Title";
                    }
                    else if (colName == ColumnNames.CategoryValue)
                    {
						  isColReadOnly = false;
                        DataGridViewCheckBoxColumn colAsCheckBox = new DataGridViewCheckBoxColumn();
                        col = colAsCheckBox;
                        col.DataPropertyName = "IsYesCategoryValue";
                    }
								else if (colName == ColumnNames.DateToBeCompleted || colName == ColumnNames.DateCompleted)
								{
									  isColReadOnly = false;
									  colAsTextBox = new DataGridViewTextBoxColumn();
									  colAsTextBox.CellTemplate = new NorvovikMaskedDateTextCell();
									  col = colAsTextBox;
									  // Both date columns share one branch; the enum value picks
									  // which grid object property the column binds to.
									  col.DataPropertyName = colName == ColumnNames.DateCompleted ? "DateCompleted" : "DateToBeCompleted";
								}
                    else if (colName == ColumnNames.Details)
                    {
                        // The Details column has no bound property; every cell shows the column
                        // text, and clicking it is handled in dataGridView_Categories_CellClick.
                        DataGridViewLinkColumn colAsLinkButton = new DataGridViewLinkColumn();
                        col = colAsLinkButton;
                        // Mono's link column passes its Text on to its grid's rows at once, so it joins the grid first.
                        dataGridView_Categories.Columns.Add(col);
                        colAsLinkButton.Text = ((ColumnNames)colName).ToString();
                        colAsLinkButton.UseColumnTextForLinkValue = true; // Use the same text ("Details") for all cells                    
                    }

                    col.ReadOnly = isColReadOnly;

                    // Sorting is disabled because reordering rows would break the row-index link
                    // between the grid, the data source and RootCategorySchema.
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    
                    col.HeaderText = HelperFunctions.EnumToString(colName);
						  col.Name = colName.ToString();
						  // Falls back to the bound property name if the enum name yields no name.
						  if (col.Name == null || col.Name == "")
								col.Name = col.DataPropertyName;

                    col.Width = _colWidths[colNameNr];
                    // Only the first column (Title) fills the remaining width and is left-aligned;
                    // the others keep their fixed width and are centred.
                    if (colNameNr == 0)
                    {
                        col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    else
                    {
                        col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }
                    // Skips the Details column, which was already added to the grid in its branch
                    // above, so it is not added twice.
                    if (col.DataGridView == null)
                        dataGridView_Categories.Columns.Add(col);
                    colNameNr++;
                }

                // Bound only after all columns exist, so bound values land in the prepared
                // columns.
                dataGridView_Categories.DataSource_Level1Categories = _level1CategoriesGridViewDataSource;

                // A plan still dirty after loading or creation is saved at once with no
                // confirmation message, which also updates the saved copy in _intervPlanAsInDB.
                if (IntervPlan.IsDirty)
                {
                    SaveIntervPlan(false);
                }					
            }
            catch (Exception e)
            {
                // Releases the plan's schema before the exception is reported.
                ResetOnClosing();
                ExceptionProcessor.ProcessException(e, true);
            }
        }

        /// <summary>
        /// Shows the form modally. If it was closed through "New Plan", it opens a new creation
        /// form with a fresh plan variable and returns that form instead; the caller's ref plan
        /// still holds the first plan. Any exception is swallowed, so the result is null if
        /// construction threw.
        /// </summary>
        protected static IntervPlanForm OpenCreateLoadIntervPlanForm(bool isCreateIntervPlanOperation, ParticipantInfoBasic participantInfo, ref IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions, ShowPlansListDelegate ShowPlansList)
        {
            IntervPlanForm intervPlanForm = null;
            try
            {
                intervPlanForm = new IntervPlanForm(isCreateIntervPlanOperation, participantInfo, ref intervPlan, intervPlanFormsOptions, ShowPlansList);
                intervPlanForm.ShowDialog();
                if (intervPlanForm.StartNewPlanRequested)
                {
                    IntervPlan intervPlan2 = null;
                    intervPlanForm = OpenCreateLoadIntervPlanForm(true, participantInfo, ref intervPlan2, intervPlanFormsOptions, ShowPlansList);
                }
            }
            catch (Exception) { }
            return intervPlanForm;
        }

        /// <summary>
        /// Take care of things to do when the form is closed (eg: cleaning input and output caches)
        /// </summary>
        protected void ResetOnClosing()
        {
            // Locks on the form itself so two calls cannot release the schema at the same time.
            lock (this)
            {
                if (_intervPlan != null)
                {
                    _intervPlan.ReleaseSchema();
                }
            }
        }

        public static IntervPlanForm OpenCreateIntervPlanForm(ParticipantInfoBasic participantInfo, ref IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions, ShowPlansListDelegate ShowPlansList)
        {
            return OpenCreateLoadIntervPlanForm(true, participantInfo, ref intervPlan, intervPlanFormsOptions, ShowPlansList);
        }

        public static IntervPlanForm OpenLoadIntervPlanForm(ParticipantInfoBasic participantInfo, IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions)
        {
            // Passes no plans-list delegate; the plans-list button is removed for loaded plans
            // anyway.
            return OpenCreateLoadIntervPlanForm(false, participantInfo, ref intervPlan, intervPlanFormsOptions, null);
        }


        /// <summary>
        /// Current intervention plan
        /// </summary>
        public IntervPlan IntervPlan
        {
            get
            {
                return _intervPlan;
            }
        }

        public ParticipantInfoBasic ParticipantInfo
        {
            // Reads through _intervPlan, so it throws if no plan was loaded.
            get { return _intervPlan.ParticipantInfo; }
        }

        #region Events

        private void dataGridView_Categories_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks (negative indexes) and any click while the plan has
            // ProcessCategoryValueChangedEvents switched off.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || !IntervPlan.ProcessCategoryValueChangedEvents)
                return;

            IntervPlanCategorySchema categorySchema = _intervPlan.IntervPlanQuestSchema.RootCategorySchema[e.RowIndex] as IntervPlanCategorySchema;
            DataGridViewColumn col = dataGridView_Categories.Columns[e.ColumnIndex];

            // Column 4 is Details: opens the details form filtered to the clicked row's category
            // index.
            if (e.ColumnIndex == 4)
            {
                if (e.ColumnIndex == 4)
                {
                    IntervPlanDetailsForm intervPlanForm = OpenIntervPlanDetailsForm(e.RowIndex);
                }
            }
            else if (e.ColumnIndex == 1) // category value checkbox
            {
            }
        }

        /// <summary>
        /// Runs when the checkbox value is committed. Unchecking a row clears both of its date
        /// strings; checking keeps them. Either way the summary labels are recomputed and the grid
        /// is repainted.
        /// </summary>
        private void dataGridView_Categories_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            if (e.ColumnIndex == 1) // category value checkbox
            {
                if (!_level1CategoriesGridViewDataSource[e.RowIndex].IsYesCategoryValue)
                {
                    _level1CategoriesGridViewDataSource[e.RowIndex].DateCompleted = string.Empty;
                    _level1CategoriesGridViewDataSource[e.RowIndex].DateToBeCompleted = string.Empty;
                }
                OnCompletedAndToBeCompletedDatesChanged();
                dataGridView_Categories.Invalidate();
            }
            
        }

        /// <summary>
        /// Commits the edit at once so a checkbox toggle raises CellValueChanged immediately,
        /// without the user having to leave the cell.
        /// </summary>
        private void dataGridView_Categories_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
                dataGridView_Categories.CommitEdit(DataGridViewDataErrorContexts.Commit);                
        }

        /// <summary>
        /// On leaving a date cell (columns 2 and 3) of a checked row, reads the typed text and
        /// copies it into the plan. Invalid text changes nothing; empty text clears the plan date
        /// after confirmation if a date was there before; a parsed date is stored. Unchecked rows
        /// are left alone.
        /// </summary>
        private void dataGridView_Categories_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            DateTime currDate = new DateTime();
            DateTime? currDateNull = null;
            IntervPlanCategorySchema categorySchema = _intervPlan.IntervPlanQuestSchema.RootCategorySchema[e.RowIndex] as IntervPlanCategorySchema;

            DataGridViewCell gridCell = dataGridView_Categories.Rows[e.RowIndex].Cells[e.ColumnIndex];
            IntervPlanCategoryGridViewObject categoryGridViewObjectValue = _level1CategoriesGridViewDataSource[e.RowIndex];

            if (e.ColumnIndex == 1 || e.ColumnIndex == 3 || e.ColumnIndex == 2)
            {
                if (e.ColumnIndex == 1) // category value checkbox
                {
                }
                else if (e.ColumnIndex == 3 || e.ColumnIndex == 2)
                {
                    if(_level1CategoriesGridViewDataSource[e.RowIndex].IsYesCategoryValue)
                    {
                        NorvovikDateTimeCell gridCellAsSpirolaDateTimeCell = (NorvovikDateTimeCell)gridCell;
                        // Column 2 is Date to be Completed and column 3 is Date Completed; the old
                        // grid value is kept so it can be restored if the user refuses to clear
                        // it.
                        string oldDateGridValue = e.ColumnIndex == 2 ? categoryGridViewObjectValue.DateToBeCompleted : categoryGridViewObjectValue.DateCompleted;

                        bool isOldDateGridValueNullOrEmpty = (oldDateGridValue == null || oldDateGridValue.Trim() == string.Empty);

                        string newDateAsStr;

                        HelperFunctions.DateValidityStatus newDateValidityStatus = gridCellAsSpirolaDateTimeCell.GetCurrDateStr(out newDateAsStr);
                        if (newDateValidityStatus != HelperFunctions.DateValidityStatus.Invalid)
                        {
                            if (newDateValidityStatus == HelperFunctions.DateValidityStatus.Empty)
                            {
                                if (!isOldDateGridValueNullOrEmpty)
                                {
                                    // Clearing only asks for confirmation when the cell held a
                                    // date before; emptying a cell that was already empty just
                                    // stores null.
                                    DialogResult result = CustomMessageBox.Show("Are you sure you want to reset the date?", "Resetting the date ...", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                    if (result != DialogResult.Yes)
                                    {
                                        if (e.ColumnIndex == 2)
                                            _level1CategoriesGridViewDataSource[e.RowIndex].DateToBeCompleted = oldDateGridValue;
                                        else
                                            _level1CategoriesGridViewDataSource[e.RowIndex].DateCompleted = oldDateGridValue;
                                        // Answering No restores the old string and returns before
                                        // the label recompute below.
                                        return;
                                    }
                                }
                                currDateNull = null;
                            }
                            else if (HelperFunctions.TryParseDate(newDateAsStr, out currDate))
                            {
                                currDateNull = currDate;
                            }

                            // The plan keeps one date per category type, not per row: a Safety row
                            // writes the _Safety field and any other type writes the _Lifestyle
                            // field. So with two Lifestyle rows, the one left last sets
                            // DateCompleted_Lifestyle.
                            if (e.ColumnIndex == 3) //date completed
                            {
                                if (categorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.SafetyCategory)
                                {
                                    _intervPlan.DateCompleted_Safety = currDateNull;
                                }
                                else
                                {
                                    _intervPlan.DateCompleted_Lifestyle = currDateNull;
                                }
                            }
                            else // date to be completed
                            {
                                if (categorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.SafetyCategory)
                                {
                                    _intervPlan.DateToBeCompleted_Safety = currDateNull;
                                }
                                else
                                {
                                    _intervPlan.DateToBeCompleted_Lifestyle = currDateNull;
                                }
                            }
                        }
                    }
                }
                // Runs for columns 1 to 3 even when nothing was written, keeping the labels and
                // grid in step with the plan.
                OnCompletedAndToBeCompletedDatesChanged();
                dataGridView_Categories.Invalidate();
            }
        }

        /// <summary>
        /// Refreshes the header labels and comments box from the plan; it is called after the
        /// details form returns and after every save. The to-be-completed label is not updated
        /// here.
        /// </summary>
        public void LoadCategoryValuesToControls()
        {
            label_BoxDateCreatedValue.Text = !_intervPlan.DateCreated.HasValue ? "N/A" : HelperFunctions.ConvertDateToStr(_intervPlan.DateCreated.Value);
            label_DateLastModifiedValue.Text = !_intervPlan.DateLastModified.HasValue ? "N/A" : HelperFunctions.ConvertDateToStr(_intervPlan.DateLastModified.Value);
            label_DateCompletedValue.Text = !_intervPlan.DateCompleted.HasValue ? "N/A" : HelperFunctions.ConvertDateToStr(_intervPlan.DateCompleted.Value);
            textBox_Comments.Text = _intervPlan.Comments;
        }

        #endregion


        #endregion

        #region Validation

        /// <summary>
        /// Recomputes the plan's overall dates from its Safety and Lifestyle dates, then shows
        /// "N/A" for any that have no value. The to-be-completed label is updated too, although the
        /// designer hides it.
        /// </summary>
        protected void OnCompletedAndToBeCompletedDatesChanged()
        {
            IntervPlan.RecaluclateCompletedToBeCompletedDate(true);

            if (!IntervPlan.DateCompleted.HasValue)
            {
                label_DateCompletedValue.Text = "N/A";
            }
            else
            {
                label_DateCompletedValue.Text = HelperFunctions.ConvertDateToStr(IntervPlan.DateCompleted.Value);
            }
            if (!_intervPlan.DateToBeCompleted.HasValue)
            {
                label_DateToBeCompletedValue.Text = "N/A";
            }
            else
            {
                label_DateToBeCompletedValue.Text = HelperFunctions.ConvertDateToStr(_intervPlan.DateToBeCompleted.Value);
            }
        }

        #endregion

        #region Intervention plan details

        private void buttonIntervPlanDetails_Click(object sender, EventArgs e)
        {
            IntervPlanDetailsForm intervPlanForm = OpenIntervPlanDetailsForm();
        }

        private IntervPlanDetailsForm OpenIntervPlanDetailsForm()
        {
            // Passes -1 when opened from the button, where a grid click passes the row index.
            return OpenIntervPlanDetailsForm(-1);
        }

        private IntervPlanDetailsForm OpenIntervPlanDetailsForm(int filteredCategoryIndex)
        {
            IntervPlanDetailsForm intervPlanForm = null;

            intervPlanForm = IntervPlanDetailsForm.OpenIntervPlanDetailsForm(filteredCategoryIndex, this);
            // Reloads the labels after the details form call returns, since that form receives
            // this form and can change the plan.
            LoadCategoryValuesToControls();
            return intervPlanForm;
        }
        #endregion Intervention plan details
        
        #region Form closing

        private void buttonCloseForm_Click(object sender, EventArgs e)
        {
            CloseForm();
        }

        /// <summary>
        /// Lets the details container decide, possibly calling SaveIntervPlan, whether closing may
        /// go on. If it may, IsDirty is cleared before Close(), and Close() runs OnClosing, which
        /// asks the container again with the plan now not dirty. Returns whether closing was
        /// allowed.
        /// </summary>
        private bool CloseForm()
        {
            bool canClose;
            IntervPlanQuestDetailsContainer.TrySavePlanOnFormClosing(_intervPlan, new IntervPlanQuestDetailsContainer.SavePlanQuestDelegate(SaveIntervPlan), out canClose);
            if (canClose)
            {
                _intervPlan.IsDirty = false;
                Close();
            }
            return canClose;
        }

        /// <summary>
        /// Labels are refreshed whether or not the save succeeded. The saved copy is updated only
        /// on success, so OnClosing later restores the plan to its last successful save, not to
        /// unsaved edits.
        /// </summary>
        protected bool SaveIntervPlan(bool showConfirmationMessage)
        {
            bool result = IntervPlanQuestDao.SaveIntervPlanQuest(_intervPlan, _intervPlanFormsOptions.DatabaseType, null, null, showConfirmationMessage);
            LoadCategoryValuesToControls();
            if(result)
            {
                _intervPlanAsInDB.InitFrom(_intervPlan);
            }
            return result;
        }

        private void buttonSavePlan_Click(object sender, EventArgs e)
        {
            SaveIntervPlan(true);
        }

        
        #endregion

        #region Printing
        /// <summary>
        /// Print or print preview the intervention plan
        /// </summary>
        /// <param name="prinPreviewPlan">if true the plan is shown in print preview instead of being printed</param>
        protected void PrintInerventionPlan(InterventionPlanType interventionPlanType, PrintDocument_IntervPlanQuestionnaire.PrintedObjects printedObjects, bool prinPreviewPlan)
        {
            try
            {
                // The print manager builds the document, which is set up with this plan's schema
                // and participant. Any error in creating, printing or previewing is reported
                // through ExceptionProcessor without leaving this method.
                PrintDocument_IntervPlan printedDoc = _intervPlanFormsOptions.PrintManager.CreatePrintDocument(PrintManager.PrintedDocumentTypes.IntervPlan) as PrintDocument_IntervPlan;
                printedDoc.InitBeforePrinting(_intervPlanSchema, _intervPlan.ParticipantInfo, false, null, printedObjects, interventionPlanType);
                
                if (prinPreviewPlan)
                {
                    _intervPlanFormsOptions.PrintManager.PrintPreviewDocument(printedDoc, this);
                }
                else
                {
                    _intervPlanFormsOptions.PrintManager.PrintDocument(printedDoc, true, this);
                }
                 
            }
            catch (Exception e)
            {
                ExceptionProcessor.ProcessException(e, false);
            }
        }



        #endregion

        /// <summary>
        /// Handler for level 1 category value changes
        /// </summary>
        /// <param name="categorySchema"></param>
        public void OnLevel1CategoryValueChanged(IntervPlanCategorySchema categorySchema)
        {
        }

        #region Form Controls
        
        /// <summary>
        /// Styles the grid, then, if any bottom buttons were marked for removal, walks
        /// _controlsOnFormBottom from right to left. It removes the marked buttons and moves each
        /// kept one to sit one gap to the left of the previous kept button, with Close as the fixed
        /// right anchor.
        /// </summary>
        private void InitControlsAtRuntime()
        {
            dataGridView_Categories.InitializeDataGridView(true, true, true, DataGridViewTriState.True, Base_Lib.Styles.ControlStyles.DataGridViewStylesWithLargeFonts);

            if (_controlsToRemoveOnFormBottom.Count > 0)
            {
                // The gap comes from the designer layout: Close left 807 minus Save right (726 +
                // 78) gives 3. With both buttons removed, Save stays at 807 - 3 - 78 = 726,
                // Details at 726 - 3 - 115 = 608, and Print moves from 252 to 608 - 3 - 104 = 501.
                int spaceBetweenoOrKButtons = buttonCloseForm.Left - buttonSavePlan.Right;

                Control nextNonRemovedButton = buttonCloseForm;
                for (int i = _controlsOnFormBottom.Length - 1; i >= 0; i--)
                {
                    Control button = _controlsOnFormBottom[i];
                    if (_controlsToRemoveOnFormBottom.ContainsKey(button.Name) || button == buttonCloseForm)
                    {
                        if (button != buttonCloseForm)
                        {
                            button.Parent.Controls.Remove(button);
                        }
                    }
                    else
                    {
                        button.Location = new Point(nextNonRemovedButton.Left - spaceBetweenoOrKButtons - button.Width, button.Location.Y);
                        nextNonRemovedButton = button;
                    }
                }
            }
        }

        private void checkBox_PrintPreviewBeforePrinting_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The print and print-preview buttons share this handler; the sender decides between
        /// preview and printing after the user picks a Safety or Lifestyle plan type.
        /// </summary>
        private void buttonPrintIntervPlan_Click(object sender, EventArgs e)
        {
            InterventionPlanType interventionPlanType = SafetyLifestylePlanSelectionForm.SelectTypeOfPlanToPrint();
            PrintInerventionPlan(interventionPlanType, PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintCategories, sender == button_PrintPreviewIntervPlan);

        }

        /// <summary>
        /// Every close path ends here, including the window's close box. If the details container
        /// allows closing, the in-memory plan is reset from the last saved copy, so unsaved edits
        /// are discarded, and its schema is released before the base handler runs. Otherwise the
        /// close is cancelled and the form stays open.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            bool canClose;
            IntervPlanQuestDetailsContainer.TrySavePlanOnFormClosing(_intervPlan, new IntervPlanQuestDetailsContainer.SavePlanQuestDelegate(SaveIntervPlan), out canClose);
            if (canClose)
            {
                _intervPlan.IsDirty = false;
                _intervPlan.InitFrom(_intervPlanAsInDB);
                ResetOnClosing();
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        #endregion Form Controls

        
        #region Grid columns dimension

        /// <summary>
        /// Declaration order sets grid column order. The hard-coded column indexes 1 to 4 in the
        /// cell handlers and the positions in _colWidths depend on it, so reordering or adding
        /// members needs both updated.
        /// </summary>
        public enum ColumnNames
        {
            [Description("Intervention")]
            Title,

            [Description("Check")]
            CategoryValue,

            [Description("Date to be Completed")]
            DateToBeCompleted,

            [Description("Date Completed")]
            DateCompleted,

            [Description("")]
            Details
        }

        #endregion

        /// <summary>
        /// Trims the text and writes it to the plan only when it differs, compared with case
        /// mattering, so leaving the box unchanged does not assign Comments again.
        /// </summary>
        private void textBox_Comments_Leave(object sender, EventArgs e)
        {
            textBox_Comments.Text = textBox_Comments.Text.Trim();
            if (String.Compare(textBox_Comments.Text, _intervPlan.Comments, false) != 0)
            {
                _intervPlan.Comments = textBox_Comments.Text;
            }


        }

        private void button_ShowPlansList_Click(object sender, EventArgs e)
        {
            // The delegate is null when the form was opened through OpenLoadIntervPlanForm.
            if (ShowPlansList != null)
            {
                ShowPlansList(_intervPlan.ParticipantInfo);
            }
        }

        private void button_StartNewPlan_Click(object sender, EventArgs e)
        {
            // Set before closing so it is already true while CloseForm runs, then replaced by
            // CloseForm's result, so it stays true only if the form actually closed.
            // OpenCreateLoadIntervPlanForm reads it after ShowDialog returns.
            _startNewPlanRequested = true;
            _startNewPlanRequested = CloseForm();
        }

        protected bool _startNewPlanRequested = false;
        public bool StartNewPlanRequested
        {
            get { return _startNewPlanRequested; }
        }


        public delegate void ShowPlansListDelegate(ParticipantInfoBasic participantInfo);

        /// <summary>
        /// Reference to options regarding intervention plan (eg: DB connection options, login/password, print settings, session requests type, etc)
        /// </summary>
        public IntervPlanFormsOptions IntervPlanFormsOptions
        {
            get { return _intervPlanFormsOptions; }
        }

        /// <summary>
        /// Buttons to drop from the bottom row, keyed by control Name; InitControlsAtRuntime looks
        /// them up with ContainsKey.
        /// </summary>
        protected SortedList<string, Control> _controlsToRemoveOnFormBottom = new SortedList<string, Control>(5);

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IntervPlanForm));
            this.button_IntervPlanDetails = new NorvovikButton();
            this.buttonCloseForm = new NorvovikButton();
            this.buttonSavePlan = new NorvovikButton();
            this.labelParticipantName = new NorvovikLabel_M();
            this.label_ParticipantNameValue = new NorvovikLabelValue_M();
            this.labelParticipantId = new NorvovikLabel_M();
            this.label_DateCompletedValue = new NorvovikLabelValue_M();
            this.labelDateCompleted = new NorvovikLabel_M();
            this.label_DateLastModifiedValue = new NorvovikLabelValue_M();
            this.label_BoxDateCreatedValue = new NorvovikLabelValue_M();
            this.textBox_Comments = new NorvovikMultiLineTextBox();
            this.labelComments = new NorvovikLabel_M();
            this.labelDateLastModified = new NorvovikLabel_M();
            this.labelDateCreated = new NorvovikLabel_M();
            this.label_ParticipantIdValue = new NorvovikLabelValue_M();
            this.groupBoxIntervPlanInfo = new NorvovikGroupBox();
            this.label_DateToBeCompletedValue = new NorvovikLabelValue_M();
            this.labelDateToBeCompleted = new NorvovikLabel_M();
            this.groupBoxDataGridView = new NorvovikGroupBox();
            this.dataGridView_Categories = new IntervPlanFormGridView();
            this.button_ShowPlansList = new NorvovikButton();
            this.button_PrintIntervPlan = new NorvovikButton();
            this.button_StartNewPlan = new NorvovikButton();
            this.button_PrintPreviewIntervPlan = new NorvovikButton();
            this.groupBoxIntervPlanInfo.SuspendLayout();
            this.groupBoxDataGridView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Categories)).BeginInit();
            this.SuspendLayout();
            // 
            // button_IntervPlanDetails
            // 
            this.button_IntervPlanDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_IntervPlanDetails.Image = global::BelviVex.Resource1.search_blue;
            this.button_IntervPlanDetails.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_IntervPlanDetails.Location = new System.Drawing.Point(608, 495);
            this.button_IntervPlanDetails.Name = "button_IntervPlanDetails";
            this.button_IntervPlanDetails.Size = new System.Drawing.Size(115, 30);
            this.button_IntervPlanDetails.TabIndex = 14;
            this.button_IntervPlanDetails.Text = "Plan Details";
            this.button_IntervPlanDetails.Click += new System.EventHandler(this.buttonIntervPlanDetails_Click);
            // 
            // buttonCloseForm
            // 
            this.buttonCloseForm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCloseForm.Image = global::BelviVex.Resource1.process_stop;
            this.buttonCloseForm.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCloseForm.Location = new System.Drawing.Point(807, 495);
            this.buttonCloseForm.Name = "buttonCloseForm";
            this.buttonCloseForm.Size = new System.Drawing.Size(78, 30);
            this.buttonCloseForm.TabIndex = 13;
            this.buttonCloseForm.Text = "Exit";
            this.buttonCloseForm.Click += new System.EventHandler(this.buttonCloseForm_Click);
            // 
            // buttonSavePlan
            // 
            this.buttonSavePlan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSavePlan.Image = BelviVex.Resource1.save_16x16;
            this.buttonSavePlan.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSavePlan.Location = new System.Drawing.Point(726, 495);
            this.buttonSavePlan.Name = "buttonSavePlan";
            this.buttonSavePlan.Size = new System.Drawing.Size(78, 30);
            this.buttonSavePlan.TabIndex = 12;
            this.buttonSavePlan.Text = "Save";
            this.buttonSavePlan.Click += new System.EventHandler(this.buttonSavePlan_Click);
            // 
            // labelParticipantName
            // 
            this.labelParticipantName.AutoSize = true;
            this.labelParticipantName.Location = new System.Drawing.Point(8, 38);
            this.labelParticipantName.Name = "labelParticipantName";
            this.labelParticipantName.Size = new System.Drawing.Size(51, 17);
            this.labelParticipantName.TabIndex = 13;
            this.labelParticipantName.Text = "Name:";
            // 
            // label_ParticipantNameValue
            // 
            this.label_ParticipantNameValue.AutoSize = true;
            this.label_ParticipantNameValue.Location = new System.Drawing.Point(129, 38);
            this.label_ParticipantNameValue.Name = "label_ParticipantNameValue";
            this.label_ParticipantNameValue.Size = new System.Drawing.Size(31, 17);
            this.label_ParticipantNameValue.TabIndex = 12;
            this.label_ParticipantNameValue.Text = "N/A";
            // 
            // labelParticipantId
            // 
            this.labelParticipantId.AutoSize = true;
            this.labelParticipantId.Location = new System.Drawing.Point(8, 14);
            this.labelParticipantId.Name = "labelParticipantId";
            this.labelParticipantId.Size = new System.Drawing.Size(118, 17);
            this.labelParticipantId.TabIndex = 11;
            this.labelParticipantId.Text = "Identification No.:";
            // 
            // label_DateCompletedValue
            // 
            this.label_DateCompletedValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_DateCompletedValue.Location = new System.Drawing.Point(644, 62);
            this.label_DateCompletedValue.Name = "label_DateCompletedValue";
            this.label_DateCompletedValue.Size = new System.Drawing.Size(125, 17);
            this.label_DateCompletedValue.TabIndex = 10;
            this.label_DateCompletedValue.Text = "N/A";
            // 
            // labelDateCompleted
            // 
            this.labelDateCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDateCompleted.AutoSize = true;
            this.labelDateCompleted.Location = new System.Drawing.Point(512, 62);
            this.labelDateCompleted.Name = "labelDateCompleted";
            this.labelDateCompleted.Size = new System.Drawing.Size(118, 17);
            this.labelDateCompleted.TabIndex = 9;
            this.labelDateCompleted.Text = "Date Completed:";
            // 
            // label_DateLastModifiedValue
            // 
            this.label_DateLastModifiedValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_DateLastModifiedValue.Location = new System.Drawing.Point(644, 38);
            this.label_DateLastModifiedValue.Name = "label_DateLastModifiedValue";
            this.label_DateLastModifiedValue.Size = new System.Drawing.Size(125, 17);
            this.label_DateLastModifiedValue.TabIndex = 8;
            this.label_DateLastModifiedValue.Text = "N/A";
            // 
            // label_BoxDateCreatedValue
            // 
            this.label_BoxDateCreatedValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_BoxDateCreatedValue.Location = new System.Drawing.Point(644, 14);
            this.label_BoxDateCreatedValue.Name = "label_BoxDateCreatedValue";
            this.label_BoxDateCreatedValue.Size = new System.Drawing.Size(125, 17);
            this.label_BoxDateCreatedValue.TabIndex = 7;
            this.label_BoxDateCreatedValue.Text = "N/A";
            // 
            // textBox_Comments
            // 
            this.textBox_Comments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Comments.Location = new System.Drawing.Point(8, 114);
            this.textBox_Comments.Name = "textBox_Comments";
            this.textBox_Comments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Comments.Size = new System.Drawing.Size(844, 34);
            this.textBox_Comments.TabIndex = 6;
            this.textBox_Comments.Leave += new System.EventHandler(this.textBox_Comments_Leave);
            // 
            // labelComments
            // 
            this.labelComments.AutoSize = true;
            this.labelComments.Location = new System.Drawing.Point(8, 89);
            this.labelComments.Name = "labelComments";
            this.labelComments.Size = new System.Drawing.Size(85, 17);
            this.labelComments.TabIndex = 3;
            this.labelComments.Text = "Comments:";
            // 
            // labelDateLastModified
            // 
            this.labelDateLastModified.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDateLastModified.AutoSize = true;
            this.labelDateLastModified.Location = new System.Drawing.Point(512, 38);
            this.labelDateLastModified.Name = "labelDateLastModified";
            this.labelDateLastModified.Size = new System.Drawing.Size(132, 17);
            this.labelDateLastModified.TabIndex = 2;
            this.labelDateLastModified.Text = "Date Last Modified:";
            // 
            // labelDateCreated
            // 
            this.labelDateCreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDateCreated.AutoSize = true;
            this.labelDateCreated.Location = new System.Drawing.Point(512, 14);
            this.labelDateCreated.Name = "labelDateCreated";
            this.labelDateCreated.Size = new System.Drawing.Size(99, 17);
            this.labelDateCreated.TabIndex = 1;
            this.labelDateCreated.Text = "Date Created:";
            // 
            // label_ParticipantIdValue
            // 
            this.label_ParticipantIdValue.AutoSize = true;
            this.label_ParticipantIdValue.Location = new System.Drawing.Point(129, 14);
            this.label_ParticipantIdValue.Name = "label_ParticipantIdValue";
            this.label_ParticipantIdValue.Size = new System.Drawing.Size(31, 17);
            this.label_ParticipantIdValue.TabIndex = 0;
            this.label_ParticipantIdValue.Text = "N/A";
            // 
            // groupBoxIntervPlanInfo
            // 
            this.groupBoxIntervPlanInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxIntervPlanInfo.Controls.Add(this.label_DateToBeCompletedValue);
            this.groupBoxIntervPlanInfo.Controls.Add(this.labelDateToBeCompleted);
            this.groupBoxIntervPlanInfo.Controls.Add(this.labelDateCreated);
            this.groupBoxIntervPlanInfo.Controls.Add(this.labelParticipantName);
            this.groupBoxIntervPlanInfo.Controls.Add(this.textBox_Comments);
            this.groupBoxIntervPlanInfo.Controls.Add(this.label_ParticipantNameValue);
            this.groupBoxIntervPlanInfo.Controls.Add(this.labelComments);
            this.groupBoxIntervPlanInfo.Controls.Add(this.label_BoxDateCreatedValue);
            this.groupBoxIntervPlanInfo.Controls.Add(this.labelParticipantId);
            this.groupBoxIntervPlanInfo.Controls.Add(this.label_DateLastModifiedValue);
            this.groupBoxIntervPlanInfo.Controls.Add(this.label_ParticipantIdValue);
            this.groupBoxIntervPlanInfo.Controls.Add(this.label_DateCompletedValue);
            this.groupBoxIntervPlanInfo.Controls.Add(this.labelDateCompleted);
            this.groupBoxIntervPlanInfo.Controls.Add(this.labelDateLastModified);
            this.groupBoxIntervPlanInfo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxIntervPlanInfo.Location = new System.Drawing.Point(6, 2);
            this.groupBoxIntervPlanInfo.Margin = new System.Windows.Forms.Padding(0);
            this.groupBoxIntervPlanInfo.Name = "groupBoxIntervPlanInfo";
            this.groupBoxIntervPlanInfo.Padding = new System.Windows.Forms.Padding(0);
            this.groupBoxIntervPlanInfo.Size = new System.Drawing.Size(880, 156);
            this.groupBoxIntervPlanInfo.TabIndex = 0;
            this.groupBoxIntervPlanInfo.TabStop = false;
            // 
            // label_DateToBeCompletedValue
            // 
            this.label_DateToBeCompletedValue.Enabled = false;
            this.label_DateToBeCompletedValue.Location = new System.Drawing.Point(162, 62);
            this.label_DateToBeCompletedValue.Name = "label_DateToBeCompletedValue";
            this.label_DateToBeCompletedValue.Size = new System.Drawing.Size(95, 17);
            this.label_DateToBeCompletedValue.TabIndex = 15;
            this.label_DateToBeCompletedValue.Text = "N/A";
            this.label_DateToBeCompletedValue.Visible = false;
            // 
            // labelDateToBeCompleted
            // 
            this.labelDateToBeCompleted.AutoSize = true;
            this.labelDateToBeCompleted.Location = new System.Drawing.Point(8, 62);
            this.labelDateToBeCompleted.Name = "labelDateToBeCompleted";
            this.labelDateToBeCompleted.Size = new System.Drawing.Size(154, 17);
            this.labelDateToBeCompleted.TabIndex = 14;
            this.labelDateToBeCompleted.Text = "Date to be Completed:";
            this.labelDateToBeCompleted.Visible = false;
            // 
            // groupBoxDataGridView
            // 
            this.groupBoxDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDataGridView.Controls.Add(this.dataGridView_Categories);
            this.groupBoxDataGridView.Location = new System.Drawing.Point(6, 162);
            this.groupBoxDataGridView.Margin = new System.Windows.Forms.Padding(0);
            this.groupBoxDataGridView.Name = "groupBoxDataGridView";
            this.groupBoxDataGridView.Padding = new System.Windows.Forms.Padding(0);
            this.groupBoxDataGridView.Size = new System.Drawing.Size(880, 325);
            this.groupBoxDataGridView.TabIndex = 3;
            this.groupBoxDataGridView.TabStop = false;
            // 
            // dataGridView_Categories
            // 
            this.dataGridView_Categories.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView_Categories.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Blue;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_Categories.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView_Categories.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Categories.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.dataGridView_Categories.DataSource_Level1Categories = null;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(78)))), ((int)(((byte)(152)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_Categories.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_Categories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_Categories.Location = new System.Drawing.Point(0, 19);
            this.dataGridView_Categories.Name = "dataGridView_Categories";
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            this.dataGridView_Categories.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_Categories.RowTemplate.Height = 25;
            this.dataGridView_Categories.Size = new System.Drawing.Size(880, 306);
            this.dataGridView_Categories.TabIndex = 1;
            this.dataGridView_Categories.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_Categories_CellClick);
            this.dataGridView_Categories.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_Categories_CellLeave);
            this.dataGridView_Categories.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_Categories_CellValueChanged);
            this.dataGridView_Categories.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView_Categories_CurrentCellDirtyStateChanged);
            // 
            // button_ShowPlansList
            // 
            this.button_ShowPlansList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ShowPlansList.Image = global::BelviVex.Resource1.user_comment_blue;
            this.button_ShowPlansList.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_ShowPlansList.Location = new System.Drawing.Point(463, 495);
            this.button_ShowPlansList.Name = "button_ShowPlansList";
            this.button_ShowPlansList.Size = new System.Drawing.Size(142, 30);
            this.button_ShowPlansList.TabIndex = 17;
            this.button_ShowPlansList.Text = "Participant Plans";
            this.button_ShowPlansList.Click += new System.EventHandler(this.button_ShowPlansList_Click);
            // 
            // button_PrintIntervPlan
            // 
            this.button_PrintIntervPlan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_PrintIntervPlan.Image = global::BelviVex.Resource1.printer_green;
            this.button_PrintIntervPlan.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_PrintIntervPlan.Location = new System.Drawing.Point(252, 495);
            this.button_PrintIntervPlan.Name = "button_PrintIntervPlan";
            this.button_PrintIntervPlan.Size = new System.Drawing.Size(104, 30);
            this.button_PrintIntervPlan.TabIndex = 28;
            this.button_PrintIntervPlan.Text = "Print Plan";
            this.button_PrintIntervPlan.Click += new System.EventHandler(this.buttonPrintIntervPlan_Click);
            // 
            // button_StartNewPlan
            // 
            this.button_StartNewPlan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_StartNewPlan.Image = global::BelviVex.Resource1.document_new;
            this.button_StartNewPlan.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_StartNewPlan.Location = new System.Drawing.Point(359, 495);
            this.button_StartNewPlan.Name = "button_StartNewPlan";
            this.button_StartNewPlan.Size = new System.Drawing.Size(102, 30);
            this.button_StartNewPlan.TabIndex = 29;
            this.button_StartNewPlan.Text = "New Plan";
            this.button_StartNewPlan.Click += new System.EventHandler(this.button_StartNewPlan_Click);
            // 
            // button_PrintPreviewIntervPlan
            // 
            this.button_PrintPreviewIntervPlan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_PrintPreviewIntervPlan.Image = global::BelviVex.Resource1.search_blue;
            this.button_PrintPreviewIntervPlan.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_PrintPreviewIntervPlan.Location = new System.Drawing.Point(103, 495);
            this.button_PrintPreviewIntervPlan.Name = "button_PrintPreviewIntervPlan";
            this.button_PrintPreviewIntervPlan.Size = new System.Drawing.Size(146, 30);
            this.button_PrintPreviewIntervPlan.TabIndex = 30;
            this.button_PrintPreviewIntervPlan.Text = "Print Preview Plan";
            this.button_PrintPreviewIntervPlan.Click += new System.EventHandler(this.buttonPrintIntervPlan_Click);
            // 
            // IntervPlanForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 531);
            this.Controls.Add(this.button_PrintPreviewIntervPlan);
            this.Controls.Add(this.button_StartNewPlan);
            this.Controls.Add(this.button_PrintIntervPlan);
            this.Controls.Add(this.button_ShowPlansList);
            this.Controls.Add(this.button_IntervPlanDetails);
            this.Controls.Add(this.buttonCloseForm);
            this.Controls.Add(this.groupBoxDataGridView);
            this.Controls.Add(this.buttonSavePlan);
            this.Controls.Add(this.groupBoxIntervPlanInfo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(100, 100);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "IntervPlanForm";
            this.Text = "Intervention Plan";
            this.groupBoxIntervPlanInfo.ResumeLayout(false);
            this.groupBoxIntervPlanInfo.PerformLayout();
            this.groupBoxDataGridView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Categories)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Control to be added/removed dynamically
        /// </summary>
        protected Control[] _controlsOnFormBottom;
    }
}
