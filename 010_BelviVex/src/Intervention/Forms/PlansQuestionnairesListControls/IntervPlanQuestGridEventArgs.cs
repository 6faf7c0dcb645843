/*
 * Carries the context of an event raised from an intervention plan questionnaire grid.
 * IntervPlanQuestGridEventArgs holds the row's IntervPlanQuest, the view/modify options and the
 * row's index within the current page. PlanQuestPagedGridViewArgs builds these from an
 * IntervPlansQuestPagedGridView and a cell position. It adds the displayed column and the row's
 * absolute record number across all pages.
 */
using System;
using BelviVex.Participant;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms.PlansQuestionnairesListControls
{
    public class IntervPlanQuestGridEventArgs : EventArgs
    {
        private int _rowIndex_CurrPage;

        private IntervPlanQuest _intervPlanQuest;
        private ViewModifyParticipantOptions _viewModifyParticipantOptions = ViewModifyParticipantOptions.None;

        public IntervPlanQuestGridEventArgs(IntervPlanQuest intervPlanQuest, ViewModifyParticipantOptions viewModifyParticipantOptions,
                                                 int rowIndex_CurrPage)
        {
            _intervPlanQuest = intervPlanQuest;
            _viewModifyParticipantOptions = viewModifyParticipantOptions;
            _rowIndex_CurrPage = rowIndex_CurrPage;
        }

        public IntervPlanQuest IntervPlanQuest
        {
            get{return _intervPlanQuest;}
        }

        public ViewModifyParticipantOptions ViewModifyParticipantOptions
        {
            get{return _viewModifyParticipantOptions;}
        }

        public int RowIndex_CurrPage
        { 
            get{return _rowIndex_CurrPage;} 
        }
    }

    public class PlanQuestPagedGridViewArgs : IntervPlanQuestGridEventArgs
    {
        protected IntervPlansQuestPagedGridView.ColumnNames _column;
 
        protected int _rowIndex_CurrPage;
        protected int _rowIndex_Absolute;

        protected int _columnIndex = -1;
        protected IntervPlanQuest _intervPlanQuest;


        /// <summary>
        /// The row index must be valid for DataSource_CurrPageRecords and the column index for
        /// DisplayedColumns. The record is cast with as, so a record of another type yields a null
        /// IntervPlanQuest instead of an exception.
        /// </summary>
        public PlanQuestPagedGridViewArgs(IntervPlansQuestPagedGridView intervPlansQuestPagedGridView,
                                                        int columnIndex, int rowIndex_CurrPage):
            base(intervPlansQuestPagedGridView.DataSource_CurrPageRecords[rowIndex_CurrPage] as IntervPlanQuest,
                  intervPlansQuestPagedGridView.ViewModifyParticipantOptions, rowIndex_CurrPage)
        
        {
            _columnIndex = columnIndex;
            // The column is found by position among the displayed columns, so it is the column
            // shown at that index.
            _column = intervPlansQuestPagedGridView.DisplayedColumns[_columnIndex];

            // The page-relative index stored by the base class is converted by the grid into a
            // record number counted over all pages.
            _rowIndex_Absolute = intervPlansQuestPagedGridView.GetAbsoluteRecornNum(this.RowIndex_CurrPage);           

            _intervPlanQuest = intervPlansQuestPagedGridView.DataSource_CurrPageRecords[_rowIndex_CurrPage] as IntervPlanQuest;        
        }

        public int ColumnIndex
        {
            get{return _columnIndex;}
        }


        public IntervPlansQuestPagedGridView.ColumnNames Column
        {
            get{return _column;}
        }

        public int RowIndex_Absolute
        { 
            get{return _rowIndex_Absolute;} 
        }
    }
}
