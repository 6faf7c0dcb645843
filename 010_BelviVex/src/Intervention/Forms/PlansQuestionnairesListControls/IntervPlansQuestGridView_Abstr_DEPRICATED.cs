/*
 * Builds a WinForms grid that lists intervention plans or questionnaires from an
 * IntervPlanQuestDataSource_OLD and turns cell clicks into typed events. A subclass fills an
 * ordered list that mixes IntervPlanQuestGridViewColumn and DisplayedGridViewButtons values.
 * InitIntervPlansQuestGridView filters that list, binds the data source and creates one grid
 * column per entry, in list order. dataGridView_CellClick maps a clicked column index back into
 * the same list and a row index into the data source, so the three orders must stay in step.
 * Details clicks open plan or questionnaire forms directly; the other buttons and the participant
 * link only raise events for subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Base_Lib;
using Base_Lib.Styles;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.Questionnaires;
using BelviVex.Participant;
using BelviVex.Printing;
using Base_Lib.UserControls.GridViews;


namespace BelviVex.Intervention.Forms.PlansQuestionnairesListControls
{
    /// <summary>
    /// Subclasses supply the column list, a print manager, and whether Details opens the full plan
    /// form.
    /// </summary>
    public abstract class IntervPlansQuestGridView_Abstr_DEPRICATED : NorvovikDataGridView_DEPRICATED
    {
        #region Delegates

        /// <summary>
        /// Backing delegates for the five events below. Each holds a combined invocation list and
        /// is null while nothing is subscribed, which is why every raise in the click handler
        /// checks for null first.
        /// </summary>
        private PlanQuestIsIncludedInSessionClicked _planQuestIsIncludedInSessionClicked;
        private PlanQuestIsCompletedClicked _planQuestIsCompletedClicked;
        private RemovePlanQuestFromSessionClicked _removePlanQuestFromSessionClicked;
        private PlanQuestPropertiesMightHaveChanged _planQuestPropertiesMightHaveChanged;
        private ParticipantIdClicked _participantIdClicked;

        /// <summary>
        /// Raised on a click in the IsIncludedInSession checkbox column. The column is read-only,
        /// so the grid never flips the value itself.
        /// </summary>
        public event PlanQuestIsIncludedInSessionClicked PlanQuestIsIncludedInSessionClickedEvent
        {
            add
            {
                // Lock-free subscribe: read the current list, build a new one with the handler
                // added, then CompareExchange stores it only if the field still holds what was
                // read. If another thread changed the field in between, the loop retries against
                // the newer list, so a concurrent subscription is not lost.
                PlanQuestIsIncludedInSessionClicked origHandler = _planQuestIsIncludedInSessionClicked;
                PlanQuestIsIncludedInSessionClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    PlanQuestIsIncludedInSessionClicked delendumInvocList = (PlanQuestIsIncludedInSessionClicked)Delegate.Combine(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _planQuestIsIncludedInSessionClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
            remove
            {
                // Unsubscribe mirrors add. Delegate.Remove drops the last matching occurrence,
                // returns the list unchanged if the handler is absent, and gives null once the
                // list is empty; the loop retries until the swap lands on an unmodified field.
                PlanQuestIsIncludedInSessionClicked origHandler = _planQuestIsIncludedInSessionClicked;
                PlanQuestIsIncludedInSessionClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    PlanQuestIsIncludedInSessionClicked delendumInvocList = (PlanQuestIsIncludedInSessionClicked)Delegate.Remove(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _planQuestIsIncludedInSessionClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
        }

        /// <summary>
        /// Raised on a click in the IsCompleted checkbox column; its accessors use the same
        /// compare-and-retry loop.
        /// </summary>
        public event PlanQuestIsCompletedClicked PlanQuestIsCompletedClickedEvent
        {
            add
            {
                PlanQuestIsCompletedClicked origHandler = _planQuestIsCompletedClicked;
                PlanQuestIsCompletedClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    PlanQuestIsCompletedClicked delendumInvocList = (PlanQuestIsCompletedClicked)Delegate.Combine(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _planQuestIsCompletedClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
            remove
            {
                PlanQuestIsCompletedClicked origHandler = _planQuestIsCompletedClicked;
                PlanQuestIsCompletedClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    PlanQuestIsCompletedClicked delendumInvocList = (PlanQuestIsCompletedClicked)Delegate.Remove(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _planQuestIsCompletedClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
        }

        /// <summary>
        /// Raised on a click in the Remove button column; taking the item out is left to the
        /// subscriber.
        /// </summary>
        public event RemovePlanQuestFromSessionClicked RemovePlanQuestFromSessionClickedEvent
        {
            add
            {
                RemovePlanQuestFromSessionClicked origHandler = _removePlanQuestFromSessionClicked;
                RemovePlanQuestFromSessionClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    RemovePlanQuestFromSessionClicked delendumInvocList = (RemovePlanQuestFromSessionClicked)Delegate.Combine(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _removePlanQuestFromSessionClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
            remove
            {
                RemovePlanQuestFromSessionClicked origHandler = _removePlanQuestFromSessionClicked;
                RemovePlanQuestFromSessionClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    RemovePlanQuestFromSessionClicked delendumInvocList = (RemovePlanQuestFromSessionClicked)Delegate.Remove(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _removePlanQuestFromSessionClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
        }

        /// <summary>
        /// Raised right after a Details click has opened a plan or questionnaire form, because that
        /// form may have edited the item.
        /// </summary>
        public event PlanQuestPropertiesMightHaveChanged PlanQuestPropertiesMightHaveChangedEvent
        {
            add
            {
                PlanQuestPropertiesMightHaveChanged origHandler = _planQuestPropertiesMightHaveChanged;
                PlanQuestPropertiesMightHaveChanged prevHandler;
                do
                {
                    prevHandler = origHandler;
                    PlanQuestPropertiesMightHaveChanged delendumInvocList = (PlanQuestPropertiesMightHaveChanged)Delegate.Combine(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _planQuestPropertiesMightHaveChanged, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
            remove
            {
                PlanQuestPropertiesMightHaveChanged origHandler = _planQuestPropertiesMightHaveChanged;
                PlanQuestPropertiesMightHaveChanged prevHandler;
                do
                {
                    prevHandler = origHandler;
                    PlanQuestPropertiesMightHaveChanged delendumInvocList = (PlanQuestPropertiesMightHaveChanged)Delegate.Remove(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _planQuestPropertiesMightHaveChanged, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
        }

        /// <summary>
        /// Raised on a participant ID click, but only when the participant options are not None,
        /// which is also the case where that column is drawn as a link.
        /// </summary>
        public event ParticipantIdClicked ParticipantIdClickedEvent
        {
            add
            {
                ParticipantIdClicked origHandler = _participantIdClicked;
                ParticipantIdClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    ParticipantIdClicked delendumInvocList = (ParticipantIdClicked)Delegate.Combine(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _participantIdClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
            remove
            {
                ParticipantIdClicked origHandler = _participantIdClicked;
                ParticipantIdClicked prevHandler;
                do
                {
                    prevHandler = origHandler;
                    ParticipantIdClicked delendumInvocList = (ParticipantIdClicked)Delegate.Remove(prevHandler, value);
                    origHandler = System.Threading.Interlocked.CompareExchange(ref _participantIdClicked, delendumInvocList, prevHandler);
                } while ((object)origHandler != (object)prevHandler);
            }
        }

        /// <summary>
        /// All five delegates share one signature; the args carry the clicked item, the participant
        /// options and the row index.
        /// </summary>
        public delegate void PlanQuestIsIncludedInSessionClicked(object sender, IntervPlanQuestGridEventArgs eventArgs);
        public delegate void PlanQuestIsCompletedClicked(object sender, IntervPlanQuestGridEventArgs eventArgs);
        public delegate void RemovePlanQuestFromSessionClicked(object sender, IntervPlanQuestGridEventArgs eventArgs);
        public delegate void PlanQuestPropertiesMightHaveChanged(object sender, IntervPlanQuestGridEventArgs eventArgs);
        public delegate void ParticipantIdClicked(object sender, IntervPlanQuestGridEventArgs eventArgs);

        #endregion

        #region Members

        /// <summary>
        /// Flag values, so every button shown can be OR-ed into one mask, while each list entry
        /// holds a single bit. Example: a grid with Details and Remove ends with the mask 4 | 8 =
        /// 12.
        /// </summary>
        [Flags()]
        public enum DisplayedGridViewButtons : uint
        {
            NoButtons = 0, //       0000 0000

            [Description("Include")]
            IsIncludedInSession = 1U << 0, //    0000 0001
            [Description("Is Completed")]
            IsCompleted = 1U << 1, //            0000 0010

            [Description("Details")]
            DetailsButton = 1U << 2, //          0000 0100
            [Description("Remove")]
            Remove = 1U << 3, //                 0000 1000
        }

        /// <summary>
        /// One bit per data column. The member name is used as both the grid column name and the
        /// bound property name, so renaming a member changes which property the column binds to.
        /// </summary>
        [Flags()]
        public enum IntervPlanQuestGridViewColumn : uint
        {
            None = 0,

            [Description("Participant ID")]
            ParticipantId_Company = 1U << 0,
            [Description("Participant Name")]
            ParticipantName = 1U << 1,
            /// <summary>
            /// The placeholder is replaced with Plan or Questionnaire in GetColumnHeaderText.
            /// </summary>
            [Description("[Replaced_Text] ID")]
            Id = 1U << 2,
            [Description("[Replaced_Text] Status")]
            PlanQuestStatus = 1U << 3,
            [Description("Date Created")]
            DateCreated_Short = 1U << 4,
            [Description("Date Last Updated")]
            DateLastModified_Short = 1U << 5,
            [Description("Date Completed")]
            DateCompleted_Short = 1U << 6,
            [Description("Date To be Completed")]
            DateToBeCompleted_Short = 1U << 7,
            [Description("Questionnaire to be Completed")]
            QuestToBeCompleted_ToStr = 1U << 8,
        }

        /// <summary>
        /// Both masks are reset and rebuilt on every init from the entries actually placed in the
        /// grid.
        /// </summary>
        protected DisplayedGridViewButtons _displayedGridViewButtons = DisplayedGridViewButtons.NoButtons;
        protected IntervPlanQuestGridViewColumn _displayedIntervPlanQuestGridViewColumns = IntervPlanQuestGridViewColumn.None;
        /// <summary>
        /// The click handler indexes this source directly by grid row index.
        /// </summary>
        protected IntervPlanQuestDataSource_OLD _dataSource;
        protected IntervPlanQuestFormsOptions _intervPlanQuestFormsOptions;
        protected ViewModifyParticipantOptions _viewModifyParticipantOptions = ViewModifyParticipantOptions.None;

        /// <summary>
        /// Ordered mix of boxed IntervPlanQuestGridViewColumn and DisplayedGridViewButtons values;
        /// position i describes grid column i, which the click handler depends on.
        /// </summary>
        protected List<object> _gridViewColumns = new List<object>(10);
        protected bool _isIntervPlansGridView;
        #endregion


        protected abstract PrintManager PrintManager { get; }
        /// <summary>
        /// In a plans grid, true makes Details open the full IntervPlanForm and false opens
        /// IntervPlanDetailsForm.
        /// </summary>
        protected abstract bool OpenIntervPlanFormOnDetailsClicked { get; }

        public IntervPlansQuestGridView_Abstr_DEPRICATED()
        {
            // The handler reads _dataSource and _gridViewColumns, so it relies on
            // InitIntervPlansQuestGridView having set them up.
            this.CellClick += new DataGridViewCellEventHandler(dataGridView_CellClick);
        }

        /// <summary>
        /// Implementations receive the field itself by ref and append entries in the display order
        /// wanted.
        /// </summary>
        protected abstract void PopulateGridViewColumns(ref List<object> gridViewColumns);
        public List<object> GridViewColumns
        {
            get { return _gridViewColumns; }
        }

        public bool IsIntervPlansGridView
        {
            get { return _isIntervPlansGridView; }
        }

        /// <summary>
        /// Order matters: the base grid is initialised first, then the column list is filled and
        /// filtered, then the data source is bound with auto-generation off, and only then are grid
        /// columns added, one per remaining entry.
        /// </summary>
        public void InitIntervPlansQuestGridView(IntervPlanQuestDataSource_OLD intervPlansQuestGridViewDataSource,
            IntervPlanQuestFormsOptions intervPlanQuestFormsOptions,
            ViewModifyParticipantOptions viewModifyParticipantOptions,
            bool isIntervPlansGridView,
            Object[] columnsAndButtonsToExclude)
        {

            base.InitializeDataGridView(true, false, true, DataGridViewTriState.True, Base_Lib.Styles.ControlStyles.DataGridViewStylesWithMediumFonts);
            _isIntervPlansGridView = isIntervPlansGridView;

            _intervPlanQuestFormsOptions = intervPlanQuestFormsOptions;
            _viewModifyParticipantOptions = viewModifyParticipantOptions;

            // The list is filled only while it is empty, so a second init reuses the already
            // filtered list and entries excluded earlier stay gone.
            if (_gridViewColumns.Count == 0)
            {
                PopulateGridViewColumns(ref _gridViewColumns);
            }

            // remove all columns that are to be excluded
            if (columnsAndButtonsToExclude != null)
            {
                // List.Remove matches with Equals on the boxed values, so an exclusion must be the
                // same enum type and value, e.g. IntervPlanQuestGridViewColumn.Id. An int 4, or a
                // value not in the list, is ignored, and only the first matching entry is removed.
                foreach (object colClause in columnsAndButtonsToExclude)
                {
                    _gridViewColumns.Remove(colClause);
                }
            }

            int gridColumnsPlusButtonsCnt = _gridViewColumns.Count;
            // Clear both masks so they describe only this init's entries.
            _displayedGridViewButtons = DisplayedGridViewButtons.NoButtons;
            _displayedIntervPlanQuestGridViewColumns = IntervPlanQuestGridViewColumn.None;
            // Bound before any column is added; the setter turns AutoGenerateColumns off first, so
            // binding adds no extra columns that would shift the index mapping.
            this.IntervPlansGridViewDataSource = intervPlansQuestGridViewDataSource;

            for (int i = 0; i < gridColumnsPlusButtonsCnt; i++)
            {
                // -1 means no fixed size; a column left with neither width nor minimum is later
                // auto-sized to its cells.
                int width = -1;
                int minWidth = -1;
                object gridViewColumn = _gridViewColumns[i];
                DataGridViewColumn tblGridColumn = null;
                DataGridViewTextBoxColumn txtBoxColumn = null;
                DataGridViewLinkColumn lnkColumn = null;
                DataGridViewColumnSortMode sortMode = DataGridViewColumnSortMode.Automatic;

                if (gridViewColumn is IntervPlanQuestGridViewColumn)
                {
                    IntervPlanQuestGridViewColumn colClause = (IntervPlanQuestGridViewColumn)gridViewColumn;
                    _displayedIntervPlanQuestGridViewColumns |= colClause;

                    // Participant ID becomes a link only when participant viewing is enabled.
                    // Every other data column, and the ID column when the options are None, is
                    // plain text.
                    if (colClause != IntervPlanQuestGridViewColumn.ParticipantId_Company || this._viewModifyParticipantOptions == ViewModifyParticipantOptions.None)
                    {
                        txtBoxColumn = new DataGridViewTextBoxColumn();
                        tblGridColumn = txtBoxColumn;
                    }
                    else
                    {
                        lnkColumn = new DataGridViewLinkColumn();
                        tblGridColumn = lnkColumn;
                        // Mono's link column passes TrackVisitedState on to its grid's rows at once,
                        // so it has to be in the grid before it is set.
                        base.Columns.Add(lnkColumn);
                        lnkColumn.TrackVisitedState = false;
                    }


                    // Fixed pixel widths. PlanQuestStatus and QuestToBeCompleted_ToStr get none
                    // and so fall through to AllCells auto-sizing.
                    if (colClause == IntervPlanQuestGridViewColumn.ParticipantId_Company)
                    {
                        width = 100;
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.ParticipantName)
                    {
                        width = 200;
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.Id)
                    {
                        width = 165;
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.PlanQuestStatus)
                    {
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.DateCreated_Short)
                    {
                        width = 87;
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.DateLastModified_Short)
                    {
                        width = 87;
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.DateToBeCompleted_Short)
                    {
                        width = 100;
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.DateCompleted_Short)
                    {
                        width = 87;
                    }
                    else if (colClause == IntervPlanQuestGridViewColumn.QuestToBeCompleted_ToStr)
                    {
                    }


                    if (tblGridColumn != null)
                    {
                        // DataPropertyName is the enum member name, e.g. DateCreated_Short, so the
                        // bound items need a property with exactly that name.
                        tblGridColumn.HeaderText = GetColumnHeaderText(colClause);
                        tblGridColumn.DataPropertyName = colClause.ToString();
                    }
                }
                else
                {
                    // Button columns never sort, while data columns keep Automatic. Any non-data
                    // entry is cast to DisplayedGridViewButtons, so a value of another type in the
                    // list throws InvalidCastException here.
                    sortMode = DataGridViewColumnSortMode.NotSortable;

                    DisplayedGridViewButtons btnClause = (DisplayedGridViewButtons)gridViewColumn;
                    _displayedGridViewButtons |= btnClause;
                    // Details is a link column whose every cell shows the same fixed text, because
                    // UseColumnTextForLinkValue ignores any bound value.
                    if (btnClause == DisplayedGridViewButtons.DetailsButton)
                    {
                        lnkColumn = new DataGridViewLinkColumn();
                        tblGridColumn = lnkColumn;
                        // Mono's link column passes Text and UseColumnTextForLinkValue on to its
                        // grid's rows at once, so it has to be in the grid before they are set.
                        base.Columns.Add(lnkColumn);
                        lnkColumn.Text = HelperFunctions.EnumToString(btnClause);
                        lnkColumn.UseColumnTextForLinkValue = true;
                    }
                    else if (btnClause == DisplayedGridViewButtons.Remove)
                    {
                        // Remove shows a button with fixed text in every row and is bound to
                        // nothing.
                        DataGridViewButtonColumn btnColumn = new DataGridViewButtonColumn();
                        tblGridColumn = btnColumn;
                        btnColumn.Text = HelperFunctions.EnumToString(btnClause);
                        btnColumn.UseColumnTextForButtonValue = true;
                    }
                    else if (btnClause == DisplayedGridViewButtons.IsIncludedInSession ||
                        btnClause == DisplayedGridViewButtons.IsCompleted)
                    {

                        // Checkboxes bind to a property named after the flag, such as IsCompleted,
                        // and the width of 100 fixes their size.
                        DataGridViewCheckBoxColumn chkColumn = new DataGridViewCheckBoxColumn();
                        tblGridColumn = chkColumn;
                        width = 100;
                        tblGridColumn.DataPropertyName = btnClause.ToString();
                    }

                    // Entries must be single bits. NoButtons or a combined mask matches no branch,
                    // leaves tblGridColumn null and yields no grid column.
                    if (tblGridColumn != null)
                    {
                        tblGridColumn.HeaderText = GetColumnHeaderText(btnClause);
                    }
                }

                if (tblGridColumn != null)
                {
                    // Name is the enum member name, e.g. IsCompleted or ParticipantName. Every
                    // column is read-only, so checkbox and link clicks only reach the CellClick
                    // handler.
                    tblGridColumn.Name = gridViewColumn.ToString();
                    tblGridColumn.ReadOnly = true;
                    tblGridColumn.SortMode = sortMode;

                    // Example: Id has width 165, so it gets AutoSizeMode None and Width 165.
                    // PlanQuestStatus keeps -1 and -1, so AllCells sizes it to its widest cell.
                    // AutoSizeMode goes to None before Width is set so the explicit width is kept.
                    if (width <= 0 && minWidth <= 0)
                    {
                        tblGridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    }
                    else
                    {
                        tblGridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        if (minWidth > 0)
                        {
                            tblGridColumn.MinimumWidth = minWidth;
                        }
                        if (width > 0)
                        {
                            tblGridColumn.Width = width;
                        }
                    }
                    // Link columns were attached before their properties were set, so a column
                    // already in a grid is skipped rather than added twice.
                    if (tblGridColumn.DataGridView == null)
                        base.Columns.Add(tblGridColumn);
                }
            }
        }

        /// <summary>
        /// Header text starts from HelperFunctions.EnumToString of the column value and is then
        /// adjusted for plan or questionnaire grids.
        /// </summary>
        public virtual string GetColumnHeaderText(IntervPlanQuestGridViewColumn planQuestGridViewColumn)
        {
            string ret = HelperFunctions.EnumToString(planQuestGridViewColumn);

            // handle replacement text
            if (planQuestGridViewColumn == IntervPlanQuestGridViewColumn.PlanQuestStatus ||
                planQuestGridViewColumn == IntervPlanQuestGridViewColumn.Id)
            {
                const string REPLACED_TEXT = "[Replaced_Text]";

                // Example: if the text is "[Replaced_Text] ID", it becomes "Plan ID" in a plans
                // grid and "Questionnaire ID" otherwise. Replace changes nothing when the
                // placeholder is absent.
                if (IsIntervPlansGridView)
                {
                    ret = ret.Replace(REPLACED_TEXT, "Plan");
                }
                else
                {
                    ret = ret.Replace(REPLACED_TEXT, "Questionnaire");
                }
            }
            return ret;
        }

        /// <summary>
        /// Buttons need no placeholder handling, so their header is the plain enum text.
        /// </summary>
        protected virtual string GetColumnHeaderText(DisplayedGridViewButtons displayedGridViewButton)
        {
            return HelperFunctions.EnumToString(displayedGridViewButton);
        }

        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative index means a header cell or the top-left corner was clicked, where no
            // item sits.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // The row index is used directly as the data source index, so the grid's row order
            // must match the source's. Each as-cast gives null when the item is the other kind;
            // which result is used depends on IsIntervPlansGridView.
            IntervPlanQuest intervPlanQuest = this._dataSource[e.RowIndex];
            IntervPlan intervPlan = intervPlanQuest as IntervPlan;
            IntervQuestionnaire intervQuest = intervPlanQuest as IntervQuestionnaire;
            // The column index maps back to the list entry at the same position, relying on the
            // one-column-per-entry order built at init.
            object gridViewColumn = _gridViewColumns[e.ColumnIndex];
            // One args object serves whichever event is raised.
            IntervPlanQuestGridEventArgs eventArgs = new IntervPlanQuestGridEventArgs(intervPlanQuest, _viewModifyParticipantOptions, e.RowIndex);

            if (gridViewColumn is DisplayedGridViewButtons)
            {
                DisplayedGridViewButtons displayedGridViewButtons = (DisplayedGridViewButtons)gridViewColumn;

                if (displayedGridViewButtons == DisplayedGridViewButtons.DetailsButton)
                {
                    if (IsIntervPlansGridView)
                    {
                        // The subclass decides between the full plan form and the details form.
                        if (OpenIntervPlanFormOnDetailsClicked)
                        {
                            // The shared options object is cast to the plan or questionnaire
                            // options type and must be of the matching derived type, or the cast
                            // throws.
                            IntervPlanForm frm = IntervPlanForm.OpenLoadIntervPlanForm(intervPlan.ParticipantInfo, intervPlan, (IntervPlanFormsOptions)_intervPlanQuestFormsOptions);
                        }
                        else
                        {
                            IntervPlanDetailsForm frmDtls = IntervPlanDetailsForm.OpenIntervPlanDetailsForm(-1, intervPlan, (IntervPlanFormsOptions)_intervPlanQuestFormsOptions);
                        }
                    }
                    else
                    {
                        QuestionnaireDetailsForm frm = QuestionnaireDetailsForm.OpenQuestionnaireDetailsFormForExistingQuest(intervQuest, (QuestFormsOptions)_intervPlanQuestFormsOptions);
                    }

                    // Raised after each of the three Details paths.
                    if (_planQuestPropertiesMightHaveChanged != null)
                    {
                        _planQuestPropertiesMightHaveChanged(sender, eventArgs);
                    }
                }
                else if (displayedGridViewButtons == DisplayedGridViewButtons.IsIncludedInSession)
                {
                    // The checkbox column is read-only, so the click only notifies; any change to
                    // the value comes from the subscriber.
                    if (_planQuestIsIncludedInSessionClicked != null)
                    {
                        _planQuestIsIncludedInSessionClicked(sender, eventArgs);
                    }
                }
                else if (displayedGridViewButtons == DisplayedGridViewButtons.IsCompleted)
                {
                    if (_planQuestIsCompletedClicked != null)
                    {
                        _planQuestIsCompletedClicked(sender, eventArgs);
                    }
                }
                else if (displayedGridViewButtons == DisplayedGridViewButtons.Remove)
                {
                    // Nothing is removed here; the subscriber gets the row index and the item.
                    if (_removePlanQuestFromSessionClicked != null)
                    {
                        _removePlanQuestFromSessionClicked(sender, eventArgs);
                    }
                }
            }
            else
            {
                // Any entry that is not a button is a data column; among these, only participant
                // ID reacts to clicks.
                IntervPlanQuestGridViewColumn column = (IntervPlanQuestGridViewColumn)gridViewColumn;

                if (column == IntervPlanQuestGridViewColumn.ParticipantId_Company)
                {
                    // This is the same condition that made the column a link at init, so
                    // plain-text ID cells raise nothing.
                    if (_viewModifyParticipantOptions != ViewModifyParticipantOptions.None)
                    {
                        if (_participantIdClicked != null)
                        {
                            _participantIdClicked(sender, eventArgs);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Public read, protected write: only this class and subclasses rebind the grid.
        /// </summary>
        public IntervPlanQuestDataSource_OLD IntervPlansGridViewDataSource
        {
            get { return _dataSource; }
            protected set
            {
                // Turned off before DataSource is assigned; otherwise binding would create a
                // column for each bound property next to the explicit ones.
                this.AutoGenerateColumns = false;
                _dataSource = value;
                this.DataSource = _dataSource;
            }
        }

    }
}
