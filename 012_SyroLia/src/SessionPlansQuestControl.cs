using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Base_Lib;
using Base_Lib.DB;
using Base_Lib.UserControls;

using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.DAL.Session;
using BelviVex.Intervention.Forms;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.Questionnaires;
using BelviVex.Intervention.Forms.PlansQuestionnairesListControls;
using BelviVex.Intervention.Forms.Session;
using BelviVex.Printing;
using BelviVex.Printing.Intervention;

using SyroLia.BOL;

namespace SyroLia {
    /// <summary>
    /// Lists the plans or questionnaires of the loaded request in the session grid. Details open
    /// from the grid, and the included/completed ticks are saved into the request file at once.
    /// </summary>
    public partial class SessionPlansQuestControl : UserControl, IntervPlanQuestFormsOptionsOwner {

        public enum Mode {
            CreatingNewOrLoadingExistingSession
        }

        /// <summary>
        /// Session grid with the request's columns: the two ticks, the participant, the dates and
        /// the details link.
        /// </summary>
        protected class SessionPlansQuestGridView : SessionIntervPlansQuestGridView {
            public SessionPlansQuestGridView(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager)
                : base(intervPlansQuestSessionManager) {
                // The list only shows the request's plans or questionnaires; none are added here.
                this.AllowUserToAddRows = false;
            }

            protected override void PopulateGridViewColumns(ref List<object> gridViewColumns) {
                gridViewColumns.Add(DisplayedGridViewButtons.IsIncludedInSession);
                gridViewColumns.Add(DisplayedGridViewButtons.IsCompleted);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.ParticipantId_Company);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.ParticipantName);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.DateCreated_Short);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.DateToBeCompleted_Short);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.DateCompleted_Short);
                gridViewColumns.Add(DisplayedGridViewButtons.DetailsButton);
            }
        }

        protected SessionManager _sessionManager;
        protected Mode _mode;
        protected SessionPlansQuestGridView _sessionPlansQuestGridView;

        public SessionPlansQuestControl() {
            InitializeComponent();
        }

        /// <summary>
        /// The grid shows the session manager's data source; LoadSessionIntervPlansQuest fills it.
        /// </summary>
        public void InitControlsAtRuntime(SessionManager sessionManager, Mode mode) {
            _sessionManager = sessionManager;
            _mode = mode;

            // Details forms may change and save the plans or questionnaires of the request file.
            IntervPlanQuestFormsOptions intervPlanQuestFormsOptions;
            if (_sessionManager.IsIntervPlansSessionManager) {
                intervPlanQuestFormsOptions = new IntervPlanFormsOptions(this, SessionDatabaseType, _sessionManager.PrintManager,
                    _sessionManager.IsPartOfSpirola, true, _sessionManager.SessionRequestsType);
            } else {
                intervPlanQuestFormsOptions = new QuestFormsOptions(this, SessionDatabaseType, _sessionManager.PrintManager,
                    _sessionManager.IsPartOfSpirola, true);
            }

            _sessionPlansQuestGridView = new SessionPlansQuestGridView(_sessionManager);
            _sessionPlansQuestGridView.InitIntervPlansQuestGridView(_sessionManager.IntervPlansQuestGridViewDataSource,
                intervPlanQuestFormsOptions, _sessionManager.IsIntervPlansSessionManager);
            _sessionPlansQuestGridView.Dock = DockStyle.Fill;

            _sessionPlansQuestGridView.PlanQuestIsIncludedInSessionClickedEvent += sessionPlansQuestGridView_PlanQuestIsIncludedInSessionClicked;
            _sessionPlansQuestGridView.PlanQuestIsCompletedClickedEvent += sessionPlansQuestGridView_PlanQuestIsCompletedClicked;
            _sessionPlansQuestGridView.PlanQuestPropertiesMightHaveChangedEvent += sessionPlansQuestGridView_PlanQuestPropertiesMightHaveChanged;

            panel_IntervPlansQuestGridView.Controls.Add(_sessionPlansQuestGridView);
        }

        /// <summary>
        /// Loads the plans or questionnaires of the session into the grid; false if loading failed.
        /// </summary>
        public bool LoadSessionIntervPlansQuest(bool isLoadingFromAdminDB) {
            return _sessionPlansQuestGridView.LoadIntervPlansQuest(isLoadingFromAdminDB, IntervPlanQuestSessionDao.IntervPlansQuestToLoad.PlansQuestInCurrSession);
        }

        /// <summary>
        /// Prints, or previews, the list of the requests that are ticked as included.
        /// </summary>
        public void PrintOrPreviewRequests(bool preview) {
            List<long> includedPlansQuestIds = new List<long>();
            foreach (IntervPlanQuest intervPlanQuest in _sessionManager.IntervPlansQuestGridViewDataSource) {
                if (intervPlanQuest.IsIncludedInSession) includedPlansQuestIds.Add(intervPlanQuest.Id);
            }
            // An empty id list would print every request of the session.
            if (includedPlansQuestIds.Count == 0) {
                CustomMessageBox.Show("No request is included, so there is nothing to print!", "Print", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // These five columns fill the width of a Letter page at the document's column widths, so the
            // table can't hold a Comments or a Questionnaire to be Completed column as well; both are shown
            // in the details.
            List<PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint> printedColumns = new List<PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint> {
                PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.ParticipantId_Company,
                PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.ParticipantName,
                PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateCreated,
                PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateToBeCompleted,
                PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateCompleted };

            PrintManager printManager = _sessionManager.PrintManager;
            PrintDocument_IntervPlansQuestionnnaires printDocument = (PrintDocument_IntervPlansQuestionnnaires)printManager.CreatePrintDocument(PrintManager.PrintedDocumentTypes.IntervPlansQuestionnaires);
            printDocument.InitBeforePrinting(_sessionManager.SessionDBConnectionOptions, SessionDatabaseType, _sessionManager.SessionRequestsType,
                _sessionManager.IsIntervPlansSessionManager, true, printedColumns, includedPlansQuestIds, _sessionManager.SessionInfo.SessionId);

            if (preview) {
                printManager.PrintPreviewDocument(printDocument, this.FindForm());
            } else {
                printManager.PrintDocument(printDocument, true, this.FindForm());
            }
        }

        /// <summary>
        /// Shows the request's description, status and dates.
        /// </summary>
        public void ShowSessionInfo() {
            IntervPlanQuestSessionInfo sessionInfo = _sessionManager.SessionInfo;

            StringBuilder sb = new StringBuilder(sessionInfo.ToString());
            sb.Append("Request status: "); sb.Append(HelperFunctions.EnumToString(sessionInfo.Status)); sb.Append(Environment.NewLine);
            sb.Append("Request status at worksite: "); sb.Append(HelperFunctions.EnumToString(sessionInfo.StatusAtWorksite)); sb.Append(Environment.NewLine);
            sb.Append("Request last modified: "); sb.Append(sessionInfo.DateLastModified); sb.Append(Environment.NewLine);
            sb.Append("Requested creation dates: "); sb.Append(sessionInfo.IntervPlanQuestDateRangeStart); sb.Append(" - "); sb.Append(sessionInfo.IntervPlanQuestDateRangeEnd);

            CustomMessageBox.Show(sb.ToString(), "Request Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The request file is opened as the database type of its requests.
        /// </summary>
        protected SpirolaDBConnection.DatabaseType SessionDatabaseType {
            get { return _sessionManager.IsIntervPlansSessionManager ? SpirolaDBConnection.DatabaseType.IntervPlansDB : SpirolaDBConnection.DatabaseType.QuistionnairesDB; }
        }

        private void sessionPlansQuestGridView_PlanQuestIsIncludedInSessionClicked(object sender, IntervPlanQuestGridEventArgs eventArgs) {
            eventArgs.IntervPlanQuest.IsIncludedInSession = !eventArgs.IntervPlanQuest.IsIncludedInSession;
            IntervPlanQuestSessionDao.SaveIntervPlanQuestFieldsInSession(_sessionManager, eventArgs.IntervPlanQuest);
            _sessionManager.IntervPlansQuestGridViewDataSource.ResetItem(eventArgs.RowIndex_CurrPage);
        }

        private void sessionPlansQuestGridView_PlanQuestIsCompletedClicked(object sender, IntervPlanQuestGridEventArgs eventArgs) {
            eventArgs.IntervPlanQuest.IsCompleted = !eventArgs.IntervPlanQuest.IsCompleted;
            IntervPlanQuestSessionDao.SaveIntervPlanQuestFieldsInSession(_sessionManager, eventArgs.IntervPlanQuest);
            _sessionManager.IntervPlansQuestGridViewDataSource.ResetItem(eventArgs.RowIndex_CurrPage);
        }

        /// <summary>
        /// The details form may have changed the dates shown in the row.
        /// </summary>
        private void sessionPlansQuestGridView_PlanQuestPropertiesMightHaveChanged(object sender, IntervPlanQuestGridEventArgs eventArgs) {
            _sessionManager.IntervPlansQuestGridViewDataSource.ResetItem(eventArgs.RowIndex_CurrPage);
        }

        #region IntervPlanQuestFormsOptionsOwner Implementation

        /// <summary>
        /// Read from the session manager, so details forms follow a Save As to another file.
        /// </summary>
        SpirolaDataProviderBase.DB.DBConnectionOptions IntervPlanQuestFormsOptionsOwner.DbConnectionOptions {
            get { return _sessionManager.SessionDBConnectionOptions; }
        }

        #endregion
    }
}
