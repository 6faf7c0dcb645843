/*
 * Shows either intervention plans or questionnaires, chosen by a flag, in a paged, sortable
 * WinForms grid. A nested grid class builds one column per entry in the outer control's
 * DisplayedColumns. The outer control holds the sorted data source, the paging texts and the click
 * handling. InitPlansQuestPagedGridView must run once before use: it stores options, copies the
 * column list, creates the inner grid, initialises paging, assigns the data source and subscribes
 * to its events. Each add, remove or change event rebinds the page holding the row to select and
 * then selects that row. Details clicks open plan or questionnaire forms, while other clicks are
 * passed on through PlanQuestDataGridViewCellClick.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Base_Lib.UserControls.GridViews;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.Questionnaires;
using System.ComponentModel;
using Base_Lib.Styles;
using BelviVex.Participant;

namespace BelviVex.Intervention.Forms.PlansQuestionnairesListControls
{
    public class IntervPlansQuestPagedGridView : NorvovikPagedGridViewWrapper
    {
        /// <summary>
        /// Each value's ToString() becomes both the column Name and its DataPropertyName, so every
        /// name shown must match a property of the rows in the data source.
        /// </summary>
        public enum ColumnNames : uint
        {
            [Description("")]
            IsChecked,
            [Description("Include")]
            IsIncludedInSession,
            [Description("Is Completed")]
            IsCompleted,
            [Description("Participant ID")]
            ParticipantId_Company,
            [Description("Participant Name")]
            ParticipantName,
            [Description("Date Created")]
            DateCreated_Short,
            [Description("Date Last Updated")]
            DateLastModified_Short,
            [Description("Date Completed")]
            DateCompleted_Short,
            [Description("Date To be Completed")]
            DateToBeCompleted_Short,
            [Description("")]
            DetailsButton,
            [Description("")]
            RemoveButton,
            [Description("")]
            DeleteButton,
            [Description("")]
            PrintPreviewButton,
            [Description("Questionnaire to be Completed")]
            QuestToBeCompleted_ToStr
        }

        /// <summary>
        /// Keeps a back-reference to the outer control to read its column list, plans flag and
        /// participant options when building columns and the data source.
        /// </summary>
        protected class IntervPlansQuestGridView : NorvovikAdvancedDataGridView
        {
            protected IntervPlansQuestPagedGridView _intervPlansQuestPagedGridView;

            public IntervPlansQuestGridView(IntervPlansQuestPagedGridView intervPlansQuestPagedGridView)
            {
                _intervPlansQuestPagedGridView = intervPlansQuestPagedGridView;
                // IMPORTANT: EditOnEnter has to be set to TRUE when the datasource is a DataSourceView
                // otherwise, the setting of the IsChecked column would trigger the complete rebinding of the gridview 
                // including the sorting and the loading of the values in the first page. this way whichever row 
                // selected by the user it will always sort the rows doing rebinding and going to the first page.
                base.InitializeDataGridView(true, false, true, DataGridViewTriState.True, Base_Lib.Styles.ControlStyles.DataGridViewStylesWithMediumFonts);

                // Editing is started only from code. Together with every column being read-only,
                // cell clicks reach GridViewCellClick instead of opening an editor.
                this.EditMode = DataGridViewEditMode.EditProgrammatically;
                base.AllowUserToAddRows = false;
                base.AllowUserToDeleteRows = false;
                base.MultiSelect = false;
                base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }

            /// <summary>
            /// The column count comes from the outer list, which is why that list is filled before
            /// this grid is constructed.
            /// </summary>
            protected override int NumOfColumns
            {
                get
                {
                    return _intervPlansQuestPagedGridView.DisplayedColumns.Count;
                }
            }

            /// <summary>
            /// Creates an unsorted source that uses the same plans/questionnaires flag as the outer
            /// control.
            /// </summary>
            public override IBindingList CreateBindingListDataSource()
            {
                return new IntervPlanQuestDataSource(_intervPlansQuestPagedGridView.IsIntervPlansGridView);
            }

            protected override Type DataSourceType
            {
                get
                {
                    return typeof(IntervPlanQuestDataSource);
                }
            }

            /// <summary>
            /// Chooses the column type from the enum value. DetailsButton becomes an unsortable
            /// link, Remove and Delete become buttons, and the three flag columns become
            /// checkboxes. ParticipantId_Company becomes a link only when participant options are
            /// not None. Every other value, including PrintPreviewButton, gets a sortable text box.
            /// For example, ParticipantName gets a fixed width of 200, while
            /// QuestToBeCompleted_ToStr keeps no width and auto-sizes to its cells.
            /// </summary>
            protected override DataGridViewColumn CreateDataGridViewColumn(int colInd)
            {
                ColumnNames col = _intervPlansQuestPagedGridView.DisplayedColumns[colInd];

                int colWidth = -1;
                int colMinWidth = -1;

                DataGridViewColumn intervPlanQuestGridViewColumn = null;
                DataGridViewTextBoxColumn textBoxGridViewColumn = null;
                DataGridViewLinkColumn linkGridViewColumn = null;
                // Sorting is automatic unless the first branch marks the column as an action or
                // checkbox column.
                DataGridViewColumnSortMode dataGridViewColumnSortMode = DataGridViewColumnSortMode.Automatic;
                if (col == ColumnNames.DetailsButton ||
                    col == ColumnNames.DeleteButton ||
                    col == ColumnNames.RemoveButton ||
                    col == ColumnNames.IsChecked ||
                    col == ColumnNames.IsIncludedInSession ||
                    col == ColumnNames.IsCompleted)
                {
                    dataGridViewColumnSortMode = DataGridViewColumnSortMode.NotSortable;

                    if (col == ColumnNames.DetailsButton)
                    {
                        linkGridViewColumn = new DataGridViewLinkColumn();
                        intervPlanQuestGridViewColumn = linkGridViewColumn;
                    }
                    else if (col == ColumnNames.RemoveButton || col == ColumnNames.DeleteButton)
                    {
                        DataGridViewButtonColumn buttonGridViewColumn = new DataGridViewButtonColumn();
                        intervPlanQuestGridViewColumn = buttonGridViewColumn;
                    }
                    else if (col == ColumnNames.IsChecked || 
                             col == ColumnNames.IsIncludedInSession || 
                             col == ColumnNames.IsCompleted)
                    {
                        DataGridViewCheckBoxColumn checkBoxGridViewColumn = new DataGridViewCheckBoxColumn();
                        intervPlanQuestGridViewColumn = checkBoxGridViewColumn;
                    }
                }
                else
                {
                    if (col == ColumnNames.ParticipantId_Company && _intervPlansQuestPagedGridView.ViewModifyParticipantOptions != ViewModifyParticipantOptions.None)
                    {
                        linkGridViewColumn = new DataGridViewLinkColumn();
                        intervPlanQuestGridViewColumn = linkGridViewColumn;
                        // Turning this off keeps participant links from taking the visited-link
                        // colour after a click.
                        linkGridViewColumn.TrackVisitedState = false;
                    }
                    else
                    {
                        textBoxGridViewColumn = new DataGridViewTextBoxColumn();
                        intervPlanQuestGridViewColumn = textBoxGridViewColumn;
                    }

                    if (col == ColumnNames.ParticipantId_Company)
                    {
                        colWidth = 100;
                    }
                    else if (col == ColumnNames.ParticipantName)
                    {
                        colWidth = 200;
                    }
                    else if (col == ColumnNames.DateCreated_Short)
                    {
                        colWidth = 87;
                    }
                    else if (col == ColumnNames.DateLastModified_Short)
                    {
                        colWidth = 87;
                    }
                    else if (col == ColumnNames.DateToBeCompleted_Short)
                    {
                        colWidth = 100;
                    }
                    else if (col == ColumnNames.DateCompleted_Short)
                    {
                        colWidth = 87;
                    }
                    else if (col == ColumnNames.QuestToBeCompleted_ToStr)
                    {
                    }
                }

                if (intervPlanQuestGridViewColumn != null)
                {
                    intervPlanQuestGridViewColumn.Name = col.ToString();
                    intervPlanQuestGridViewColumn.HeaderText = GetColumnHeaderText(col);
                    intervPlanQuestGridViewColumn.DataPropertyName = col.ToString();
                    // All columns are read-only; their actions come from CellClick handling, not
                    // from cell editing.
                    intervPlanQuestGridViewColumn.ReadOnly = true;
                    intervPlanQuestGridViewColumn.SortMode = dataGridViewColumnSortMode;
                    intervPlanQuestGridViewColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    
                    // Both sizes start at -1, so a column with no explicit width falls back to
                    // sizing to all its cells, and a positive width switches off auto-sizing.
                    if (colWidth <= 0 && colMinWidth <= 0)
                    {
                        intervPlanQuestGridViewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    }
                    else
                    {
                        intervPlanQuestGridViewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        if (colMinWidth > 0)
                        {
                            intervPlanQuestGridViewColumn.MinimumWidth = colMinWidth;
                        }
                        if (colWidth > 0)
                        {
                            intervPlanQuestGridViewColumn.Width = colWidth;
                        }
                    }
                }

                return intervPlanQuestGridViewColumn;
            }

            protected virtual String GetColumnHeaderText(ColumnNames columnName)
            {
                return Base_Lib.HelperFunctions.EnumToString(columnName);
            }
        }

        /// <summary>
        /// Pairs a plan or questionnaire with the data source it belongs to.
        /// </summary>
        public class IntervPlanQuestEventArgs : EventArgs
        {
            protected IntervPlanQuest _planQuest;
            protected IntervPlanQuestDataSource _planQuestGridViewDataSource;

            public IntervPlanQuestEventArgs(IntervPlanQuestDataSource planQuestGridViewDataSource, IntervPlanQuest planQuest)
            {
                _planQuestGridViewDataSource = planQuestGridViewDataSource;
                _planQuest = planQuest;
            }

            public IntervPlanQuestDataSource PlanQuestGridViewDataSource
            {
                get { return _planQuestGridViewDataSource; }
            }

            public IntervPlanQuest PlanQuest
            {
                get { return _planQuest; }
            }
        }

        /// <summary>
        /// Raised for clicks on any data cell except DetailsButton; the args come from
        /// GridViewCellClick.
        /// </summary>
        public delegate void PlanQuestDataGridViewCellEventHandler(object sender, PlanQuestPagedGridViewArgs e);
        public event PlanQuestDataGridViewCellEventHandler PlanQuestDataGridViewCellClick;

        /// <summary>
        /// Sorted source of all records. The DataSource setter keeps this field and the base
        /// control's DataSource the same instance.
        /// </summary>
        protected IntervPlanQuestDataSourceSorted _intervPlanQuestGridViewDataSource;
        protected IntervPlansQuestGridView _intervPlansQuestGridView;

        protected bool _isIntervPlansGridView;
        protected ViewModifyParticipantOptions _viewModifyParticipantOptions = ViewModifyParticipantOptions.None;

        protected bool _openIntervPlanMainFormOnDetailsClicked = false;

        protected IntervPlanQuestFormsOptions _intervPlanQuestFormsOptions;

        /// <summary>
        /// Defaults to participant ID ascending. The same instance is passed to the sorted data
        /// source, and SortPlansQuestionnaires updates it.
        /// </summary>
        protected PlanQuestComparer _planQuestComparer = new PlanQuestComparer(SortFieldEnum.ParticipantId, SortDirectionEnum.Ascending);

        protected List<ColumnNames> _displayedColumns = new List<ColumnNames>(15);

        public IntervPlansQuestPagedGridView() : base()
        {
        }

        /// <summary>
        /// Columns are appended and event handlers are added on every call, so call this once per
        /// control.
        /// </summary>
        public void InitPlansQuestPagedGridView(bool isIntervPlansGridView,
                                                IList<ColumnNames> displayedColumns,
                                                bool showNavigationPanelOnlyIfMultiplePages,
                                                int numOfRecordsPerPage, // e.g., if it is set to 10, 10 first plans/quests will be shown on first page, next 10 plans/quests will be shown on second page, etc
                                                IntervPlanQuestFormsOptions intervPlanQuestFormsOptions,
                                                bool openIntervPlanMainFormOnDetailsClicked,
                                                ViewModifyParticipantOptions viewModifyParticipantOptions,
                                                IList<Control> additionalUserSuppliedControls)
        {
            _isIntervPlansGridView = isIntervPlansGridView;
            _intervPlanQuestFormsOptions = intervPlanQuestFormsOptions;
            _openIntervPlanMainFormOnDetailsClicked = openIntervPlanMainFormOnDetailsClicked;
            _viewModifyParticipantOptions = viewModifyParticipantOptions;

            // The entries are copied, so later changes to the caller's list do not change the
            // grid's columns.
            foreach (ColumnNames c in displayedColumns)
            {
                _displayedColumns.Add(c);
            }

            // Created only after the columns are copied, because the inner grid takes its column
            // count from DisplayedColumns.
            _intervPlansQuestGridView = new IntervPlansQuestGridView(this);
            // The first lambda gives texts such as "1 record found", "12 records found" and "No
            // record found". The second turns zero-based indices into one-based ones, so a page
            // with records 10 to 19 shows "Plans: 11 to 20".
            base.Init(_intervPlansQuestGridView, 
                      showNavigationPanelOnlyIfMultiplePages,
                      numOfRecordsPerPage, 
                      new PagedGridViewControls[] { PagedGridViewControls.TotalNumOfRecordsText, PagedGridViewControls.PagesCombobox },
                      additionalUserSuppliedControls, 
                      numOfFoundRecords => (numOfFoundRecords>=1 ? 
                                                String.Format("{0} record{1} found", numOfFoundRecords, numOfFoundRecords > 1 ? "s" : String.Empty) : 
                                                "No record found"), 
                      (firstRecordIndOnPage, lastRecordIndOnPage) => 
                            String.Format("{0}: {1} to {2}", _isIntervPlansGridView ? "Plans" : "Questionnaires", firstRecordIndOnPage + 1, lastRecordIndOnPage + 1));

            // Assigned through the property so that the field and base.DataSource receive the same
            // source. The shared comparer makes its order follow this control's sort settings.
            DataSource = new IntervPlanQuestDataSourceSorted(_isIntervPlansGridView, PlanQuestComparer);

            _intervPlansQuestGridView.CellClick += GridViewCellClick;

            // Subscribed after the assignment because the handlers attach to that specific source
            // instance.
            DataSource.IntervPlanQuestAdded += IntervPlanQuestAdded;
            DataSource.IntervPlanQuestRemoved += IntervPlanQuestRemoved;
            DataSource.IntervPlanQuestDatasourceChanged += IntervPlanQuestDataSourceChanged;
        }

        /// <summary>
        /// Tries to keep the current selection. The selected visible row is mapped to its item and
        /// then to that item's absolute index in the sorted source. With no selection, the first
        /// record of the current page is used, and with no records -1 is passed.
        /// </summary>
        protected void IntervPlanQuestDataSourceChanged(object sender, IntervPlanQuestDataSourceSorted.IntervPlanQuestDatasourceChangedEventArgs e)
        {
            IntervPlanQuest selectedIntervPlanQuest = null;
            int rowNumToSelect = -1;
            if (_intervPlansQuestGridView.SelectedRows != null && _intervPlansQuestGridView.SelectedRows.Count > 0)
            {
                // SelectedRows[0].Index counts from the top of the page, so the item is looked up
                // in the inner grid's page data, and GetIndexOfPlanQuest converts it to a position
                // in the full sorted list.
                selectedIntervPlanQuest = _intervPlansQuestGridView.DataSource[_intervPlansQuestGridView.SelectedRows[0].Index] as IntervPlanQuest;
                rowNumToSelect = _intervPlanQuestGridViewDataSource.GetIndexOfPlanQuest(selectedIntervPlanQuest);
            }
            else if (_intervPlanQuestGridViewDataSource.Count > 0)
            {
                rowNumToSelect = GetFirstRecordIndOnPage(CurrentPageNum);
            }

            DataBindOnDataSourceChanged(rowNumToSelect);
        }

        protected void IntervPlanQuestAdded(object sender, IntervPlanQuestDataSourceSorted.IntervPlanQuestEventArgs e)
        {
            // Selects the newly added item at its sorted position.
            DataBindOnDataSourceChanged(e.PlanQuestIndex);
        }

        protected void IntervPlanQuestRemoved(object sender, IntervPlanQuestDataSourceSorted.IntervPlanQuestEventArgs e)
        {
            // Aims at the row before the removed one. Removing index 0 passes -1, so no row is
            // selected after binding.
            DataBindOnDataSourceChanged(e.PlanQuestIndex - 1);
        }

        /// <summary>
        /// Clamps the target row, binds the page that contains it, then selects it relative to the
        /// page start. For example, if the bound page starts at absolute record 20, row 23 is
        /// selected as visible row 3.
        /// </summary>
        protected void DataBindOnDataSourceChanged(int rowNumToSelect)
        {
            int pageNumOnWhichIntervPlanQuestToSelectIs = 0;

            // With an empty source, the first page is bound and nothing is selected.
            if(DataSource.Count == 0)
            {
                rowNumToSelect = -1;
            }
            else
            {
                // Clamps a row past the end to the last record; for example, with 5 records a
                // request for row 7 becomes row 4.
                if(rowNumToSelect >= _intervPlanQuestGridViewDataSource.Count)
                {
                    rowNumToSelect = _intervPlanQuestGridViewDataSource.Count - 1;
                }

                pageNumOnWhichIntervPlanQuestToSelectIs = base.GetPageOfRow(rowNumToSelect);
            }

            base.DataBind(pageNumOnWhichIntervPlanQuestToSelectIs);

            if (rowNumToSelect >= 0)
            {
                int firstRecordIndOnPage = GetFirstRecordIndOnPage(CurrentPageNum);
                // The row is selected only if it falls inside the page that was actually bound,
                // from its first index up to its record count.
                if (rowNumToSelect >= firstRecordIndOnPage && rowNumToSelect < firstRecordIndOnPage + GetNumOfRecordsOnPage(pageNumOnWhichIntervPlanQuestToSelectIs))
                {
                    _intervPlansQuestGridView.SelectRow(rowNumToSelect - firstRecordIndOnPage);
                }
            }
        }

        /// <summary>
        /// Clicks on the column header (row -1) or the row header (column -1) are ignored.
        /// </summary>
        protected void GridViewCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            // The args turn the grid position into a column enum and an absolute row, which
            // indexes the full sorted source rather than the page.
            PlanQuestPagedGridViewArgs planQuestPagedGridViewArgs = new PlanQuestPagedGridViewArgs(this, e.ColumnIndex, e.RowIndex);

            IntervPlanQuest clickedIntervPlan = _intervPlanQuestGridViewDataSource[planQuestPagedGridViewArgs.RowIndex_Absolute];

            if (planQuestPagedGridViewArgs.Column == ColumnNames.DetailsButton)
            {
                if (_isIntervPlansGridView)
                {
                    BelviVex.Intervention.BOL.IntervPlans.IntervPlan intervPlan = clickedIntervPlan as BelviVex.Intervention.BOL.IntervPlans.IntervPlan;

                    // The flag from initialisation decides between the full plan form and the
                    // smaller details form.
                    if (_openIntervPlanMainFormOnDetailsClicked)
                    {
                        // The shared options object is cast to the plan-specific options type, and
                        // to QuestFormsOptions in the questionnaire branch.
                        IntervPlanForm.OpenLoadIntervPlanForm(intervPlan.ParticipantInfo, intervPlan, (IntervPlanFormsOptions)_intervPlanQuestFormsOptions);
                    }
                    else
                    {
                        IntervPlanDetailsForm.OpenIntervPlanDetailsForm(-1, intervPlan, (IntervPlanFormsOptions)_intervPlanQuestFormsOptions);
                    }
                }
                else
                {
                    BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaire intervQuestionnaire = clickedIntervPlan as BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaire;

                    QuestionnaireDetailsForm.OpenQuestionnaireDetailsFormForExistingQuest(intervQuestionnaire, (QuestFormsOptions)_intervPlanQuestFormsOptions);
                }
            }
            else if(PlanQuestDataGridViewCellClick != null)
            {
                // The sender passed on is the inner grid that raised CellClick, not this control.
                PlanQuestDataGridViewCellClick(sender, planQuestPagedGridViewArgs);
            }

            // These clicks may open forms that edit the item, so the data source is told that the
            // item's place in the sort order may have changed.
            if (planQuestPagedGridViewArgs.Column == ColumnNames.DetailsButton ||
                planQuestPagedGridViewArgs.Column == ColumnNames.ParticipantId_Company)
            {
                DataSource.OnPlanQuestSortOrderMightHaveChanged(clickedIntervPlan);
            }
        }

        public List<ColumnNames> DisplayedColumns
        {
            get { return _displayedColumns; }
        }

        protected PlanQuestComparer PlanQuestComparer
        {
            get { return _planQuestComparer; }
        }

        public IntervPlanQuestDataSourceSorted DataSource
        {
            get
            {
                return _intervPlanQuestGridViewDataSource;
            }
            // Setting this replaces the sorted source but does not move the handlers that Init
            // attached to the previous source.
            set
            {
                _intervPlanQuestGridViewDataSource = value;
                base.DataSource = value;
            }
        }

        public void SortPlansQuestionnaires()
        {
            // Sorts again with the current field and direction, for example after records have
            // been edited.
            SortPlansQuestionnaires(_planQuestComparer.SortField, _planQuestComparer.SortDirection);
        }

        public void SortPlansQuestionnaires(SortFieldEnum sortField, SortDirectionEnum sortDirection)
        {
            // The shared comparer is updated first, so later inserts into the sorted source use
            // the new order too.
            _planQuestComparer.SortField = sortField;
            _planQuestComparer.SortDirection = sortDirection;
            _intervPlanQuestGridViewDataSource.SortPlansQuestionnaires(_planQuestComparer.SortField, _planQuestComparer.SortDirection);
        }

        public bool IsIntervPlansGridView
        {
            get { return _isIntervPlansGridView; }
        }

        public ViewModifyParticipantOptions ViewModifyParticipantOptions
        {
            get { return _viewModifyParticipantOptions; }
        }

        public IntervPlanQuestFormsOptions IntervPlanQuestFormsOptions
        {
            get { return _intervPlanQuestFormsOptions; }
        }
    }
}
