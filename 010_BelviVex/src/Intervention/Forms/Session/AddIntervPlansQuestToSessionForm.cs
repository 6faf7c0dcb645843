/*
 * Shows a modal dialog of intervention plans or questionnaires that were created within the
 * session's date range and are not yet in the session. The user ticks rows, and the ticked rows
 * are appended to the session manager's data source before the session state is saved.
 * OpenAddIntervPlansQuestToSessionForm builds the form, and its constructor calls
 * InitControlsAtRuntime, which loads the candidates and builds the grid, or closes the form at
 * once with a result code when there are none. The grid's include-click event toggles a flag on
 * each row, and button_Ok_Click reads that flag. After the dialog returns, the opener reads
 * AddPlansOperationResult to choose the message it shows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Base_Lib.ExceptionHandling;
using Base_Lib.UserControls;
using Base_Lib.DB;

using BelviVex.Intervention.BOL;
using BelviVex.Intervention.DAL.Session;
using BelviVex.Intervention.Forms.PlansQuestionnairesListControls;
using BelviVex.Intervention.BOL.Session;
using static Base_Lib.HelperFunctions;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.Questionnaires;

namespace BelviVex.Intervention.Forms.Session
{
    /// <summary>
    /// Implements IntervPlanQuestFormsOptionsOwner so the form itself can be passed as the owner of
    /// the grid's form options, which then get their database connection from the session.
    /// </summary>
    public class AddIntervPlansQuestToSessionForm : FormBase, IntervPlanQuestFormsOptionsOwner
    {
        private NorvovikGroupBox groupBox_SelectIntervPlansQuestToAddToSession;
        private NorvovikButton button_Ok;
        private NorvovikButton button_Close;
        

        #region Properties

        /// <summary>
        /// Shared with the caller: the form reads its type, date range and print manager, and
        /// appends selected rows to its IntervPlansQuestGridViewDataSource.
        /// </summary>
        protected AbstrIntervPlanQuestSessionManager _intervPlansQuestSessionManager;
        
        /// <summary>
        /// Changed only when no candidates exist, or when rows were copied and the save succeeded,
        /// so closing, ticking nothing or a failed save all leave this default.
        /// </summary>
        protected OperationResult _addPlansQuestOperationResult = OperationResult.NoPlansQuestWereSelected;
        /// <summary>
        /// Reset at the start of each Ok click, then counts only the rows actually appended to the
        /// session's data source.
        /// </summary>
        protected int _numOfAddedPlansQuest = 0;
        private Panel panel_IntervPlansQuestGridView;

        

        /// <summary>
        /// Created only when at least one candidate was loaded; otherwise it stays null and the
        /// panel stays empty.
        /// </summary>
        protected IntervPlansQuestAddedToSessionGridView _intervPlansQuestAddedToSessionGridView;
        /// <summary>
        /// Holds the loaded candidates; each row's IsIncludedInSession flag is the selection state
        /// that button_Ok_Click reads.
        /// </summary>
        protected BOL.IntervPlanQuestDataSource_OLD _intervPlansQuestGridViewDataSource;
        #endregion            
        
        #region Constructor & other Init methods

        /// <summary>
        /// InitializeComponent must run first because InitControlsAtRuntime rewrites the designer
        /// texts and adds the grid to the designer panel, and the manager must be assigned before
        /// it because every step there reads it.
        /// </summary>
        protected AddIntervPlansQuestToSessionForm(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager)
        {
            InitializeComponent();
            _intervPlansQuestSessionManager = intervPlansQuestSessionManager;
            InitControlsAtRuntime();
        }


        /// <summary>
        /// Fixes the grid's columns for this dialog, with the include toggle first and the details
        /// button last.
        /// </summary>
        protected class IntervPlansQuestAddedToSessionGridView : SessionIntervPlansQuestGridView
        {
            public IntervPlansQuestAddedToSessionGridView(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager)
                : base(intervPlansQuestSessionManager)
            {
            }

            /// <summary>
            /// Columns appear in the order they are added to the list.
            /// </summary>
            protected override void PopulateGridViewColumns(ref List<object> gridViewColumns)
            {
                gridViewColumns.Add(DisplayedGridViewButtons.IsIncludedInSession);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.ParticipantId_Company);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.ParticipantName);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.DateCreated_Short);                
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.DateToBeCompleted_Short);
                gridViewColumns.Add(IntervPlanQuestGridViewColumn.DateCompleted_Short);                
                gridViewColumns.Add(DisplayedGridViewButtons.DetailsButton);
            }
        }

        /// <summary>
        /// Result codes read by the opener after the dialog closes; the default is zero,
        /// NoPlansQuestWereSelected.
        /// </summary>
        public enum OperationResult
        {
            NoPlansQuestWereSelected = 0,
            ThereAreNoMorePlansQuestToBeAdded,
            PlansQuestWereAdded,
            PlansQuestFailedToBeAdded
        }

        /// <summary>
        /// Any exception, including the one raised when loading candidates fails, makes this return
        /// null without showing a message here.
        /// </summary>
        public static AddIntervPlansQuestToSessionForm OpenAddIntervPlansQuestToSessionForm(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager)
        {
            AddIntervPlansQuestToSessionForm newAddPlansQuestBatchForm = null;

            try
            {
                newAddPlansQuestBatchForm = new AddIntervPlansQuestToSessionForm(intervPlansQuestSessionManager);
                // When InitControlsAtRuntime closed the form during construction, the form can
                // already be disposed, so the dialog is shown only when it is not; the result
                // field is still readable either way.
                if (!newAddPlansQuestBatchForm.IsDisposed)
                {
                    newAddPlansQuestBatchForm.ShowDialog();
                }

                if (newAddPlansQuestBatchForm.AddPlansOperationResult == OperationResult.ThereAreNoMorePlansQuestToBeAdded)
                {
                    #region Replace text according to SessionRequestsType
                    string intervPlanQuestText;
                    // Chooses the noun for the warning: safety or lifestyle wording for those plan
                    // sessions, "questionnaires" for any other request type.
                    if (intervPlansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                    {
                        intervPlanQuestText = "intervention plans with safety assessment requests";
                    }
                    else if (intervPlansQuestSessionManager.SessionRequestsType == SessionRequestsType.HealthyLifestyleRequests)
                    {
                        intervPlanQuestText = "intervention plans with lifestyle assessment requests";
                    }
                    else
                    {
                        intervPlanQuestText = "questionnaires";
                    } 
                    #endregion 
                    
                    // The date range values are read with .Value, so a missing start or end date
                    // throws, and that exception ends in the catch below.
                    CustomMessageBox.Show(String.Format("There are no more {0} with creation dates between '{1}' and '{2}', which have not already been added to the session!"
                                                        , intervPlanQuestText
                                                        , intervPlansQuestSessionManager.SessionInfo.IntervPlanQuestDateRangeStart.Value.ToShortDateString()
                                                        , intervPlansQuestSessionManager.SessionInfo.IntervPlanQuestDateRangeEnd.Value.ToShortDateString())
                                                         , "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (newAddPlansQuestBatchForm.AddPlansOperationResult == OperationResult.PlansQuestWereAdded)
                {
                    // The noun follows the manager kind, and the session wording comes from
                    // SessionRequestsTexts in lower case.
                    CustomMessageBox.Show(String.Format("The {0} were successfully added to current {1}!",
                        intervPlansQuestSessionManager.IsIntervPlansSessionManager ? "intervention plans" : "questionnaires"
                        , SessionRequestsTexts.GetText(intervPlansQuestSessionManager.SessionRequestsType, TextFormat.LowerCase, true, false)), "Records added", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // Returned even after closing so the caller can read NumOfAddedPlansQuest and
                // AddPlansOperationResult.
                return newAddPlansQuestBatchForm;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox_SelectIntervPlansQuestToAddToSession = new Base_Lib.UserControls.NorvovikGroupBox();
            this.button_Ok = new Base_Lib.UserControls.NorvovikButton();
            this.button_Close = new Base_Lib.UserControls.NorvovikButton();
            this.panel_IntervPlansQuestGridView = new System.Windows.Forms.Panel();
            this.groupBox_SelectIntervPlansQuestToAddToSession.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_SelectIntervPlansQuestToAddToSession
            // 
            this.groupBox_SelectIntervPlansQuestToAddToSession.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_SelectIntervPlansQuestToAddToSession.Controls.Add(this.panel_IntervPlansQuestGridView);
            this.groupBox_SelectIntervPlansQuestToAddToSession.Location = new System.Drawing.Point(1, 4);
            this.groupBox_SelectIntervPlansQuestToAddToSession.Name = "groupBox_SelectIntervPlansQuestToAddToSession";
            this.groupBox_SelectIntervPlansQuestToAddToSession.Size = new System.Drawing.Size(890, 318);
            this.groupBox_SelectIntervPlansQuestToAddToSession.TabIndex = 1;
            this.groupBox_SelectIntervPlansQuestToAddToSession.TabStop = false;
            this.groupBox_SelectIntervPlansQuestToAddToSession.Text = "Select [Replaced_Text] to be Added to the Request";
            // 
            // button_Ok
            // 
            this.button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Ok.Location = new System.Drawing.Point(675, 328);
            this.button_Ok.Name = "button_Ok";
            this.button_Ok.Size = new System.Drawing.Size(107, 30);
            this.button_Ok.TabIndex = 2;
            this.button_Ok.Text = "Ok";
            this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
            // 
            // button_Close
            // 
            this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Close.Location = new System.Drawing.Point(788, 327);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(100, 30);
            this.button_Close.TabIndex = 3;
            this.button_Close.Text = "Close";
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // panel_IntervPlansQuestGridView
            // 
            this.panel_IntervPlansQuestGridView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_IntervPlansQuestGridView.Location = new System.Drawing.Point(5, 23);
            this.panel_IntervPlansQuestGridView.Name = "panel_IntervPlansQuestGridView";
            this.panel_IntervPlansQuestGridView.Size = new System.Drawing.Size(881, 289);
            this.panel_IntervPlansQuestGridView.TabIndex = 0;
            // 
            // AddIntervPlansQuestToSessionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 366);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.button_Ok);
            this.Controls.Add(this.groupBox_SelectIntervPlansQuestToAddToSession);
            this.Name = "AddIntervPlansQuestToSessionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            this.Text = "[Replaced_Text]";
            this.groupBox_SelectIntervPlansQuestToAddToSession.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region InitControlsAtRuntime

        /// <summary>
        /// Fills in the title placeholders, loads the candidates, and then either closes the form
        /// or builds the selectable grid.
        /// </summary>
        public void InitControlsAtRuntime()
        {
            // The designer sets this placeholder in both the form title and the group box caption,
            // and both are rewritten here.
            const string REPLACED_TEXT_FORM_TEXT = "[Replaced_Text]";
            #region Replace text according to SessionRequestsType
            if (_intervPlansQuestSessionManager.IsIntervPlansSessionManager)
            {
                Text = Text.Replace(REPLACED_TEXT_FORM_TEXT, "Intervention Plans");
                groupBox_SelectIntervPlansQuestToAddToSession.Text = groupBox_SelectIntervPlansQuestToAddToSession.Text.Replace(REPLACED_TEXT_FORM_TEXT, "Intervention Plans");
            }
            else
            {
                this.Text = this.Text.Replace(REPLACED_TEXT_FORM_TEXT, "Quiestionnaires");
                groupBox_SelectIntervPlansQuestToAddToSession.Text = groupBox_SelectIntervPlansQuestToAddToSession.Text.Replace(REPLACED_TEXT_FORM_TEXT, "Quiestionnaires");
            }
            #endregion

            _intervPlansQuestGridViewDataSource = new BOL.IntervPlanQuestDataSource_OLD(_intervPlansQuestSessionManager.IsIntervPlansSessionManager);

            // Loads only rows inside the session's start and end dates that are not in the session
            // yet; a false return is turned into an exception that leaves the constructor.
            if (!IntervPlanQuestSessionDao.LoadSessionIntervPlansQuest(_intervPlansQuestSessionManager, true, IntervPlanQuestSessionDao.IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesNotInSessionYet,
                _intervPlansQuestGridViewDataSource))
            {
                ExceptionProcessor.ThrowNoErrorMessageException();
            }

            // With nothing to offer, the result is set before closing so the opener can show the
            // "no more" warning.
            if (_intervPlansQuestGridViewDataSource.Count == 0)
            {
                _addPlansQuestOperationResult = OperationResult.ThereAreNoMorePlansQuestToBeAdded;
                Close();
            }
            else
            {
                IntervPlanQuestFormsOptions intervPlanQuestFormOptions;
                // Plan sessions also pass their SessionRequestsType to the options, and
                // questionnaire sessions do not; both use this form as owner.
                if (_intervPlansQuestSessionManager.IsIntervPlansSessionManager)
                {
                    intervPlanQuestFormOptions = new IntervPlanFormsOptions(this, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                        _intervPlansQuestSessionManager.PrintManager, true, false, _intervPlansQuestSessionManager.SessionRequestsType);
                }
                else
                {
                    intervPlanQuestFormOptions = new QuestFormsOptions(this, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                        _intervPlansQuestSessionManager.PrintManager, true, false);
                }
                

                _intervPlansQuestAddedToSessionGridView = new IntervPlansQuestAddedToSessionGridView(_intervPlansQuestSessionManager);
                _intervPlansQuestAddedToSessionGridView.InitIntervPlansQuestGridView(_intervPlansQuestGridViewDataSource, 
                    intervPlanQuestFormOptions, _intervPlansQuestSessionManager.IsIntervPlansSessionManager);                
                _intervPlansQuestAddedToSessionGridView.Dock = DockStyle.Fill;

                // Each click on the include button toggles that row's flag through the handler
                // below.
                _intervPlansQuestAddedToSessionGridView.PlanQuestIsIncludedInSessionClickedEvent += new IntervPlansQuestGridView_Abstr_DEPRICATED.PlanQuestIsIncludedInSessionClicked
                    (intervPlansQuestGridView_PlanQuestIsIncludedInSessionClickedEvent);

                // The grid is docked to fill the panel, so it resizes with the anchored group box.
                panel_IntervPlansQuestGridView.Controls.Add(_intervPlansQuestAddedToSessionGridView);            
            }  
        }
        #endregion

        #endregion

        

        protected override bool ShouldHideOpeningForm
        {
            get { return false; }
        }

        /// <summary>
        /// Copies every ticked row whose Id is not yet in the session's data source;
        /// GetIntervPlanQuestInd returns a negative index for an absent Id. Example: three ticked
        /// rows, one of which is already present, add two rows and set the count to 2.
        /// </summary>
        private void button_Ok_Click(object sender, EventArgs e)
        {
            _numOfAddedPlansQuest = 0;

            #region add selected plans to datatable
            foreach(IntervPlanQuest intervPlanQuest in _intervPlansQuestGridViewDataSource)
            {
                if(intervPlanQuest.IsIncludedInSession && _intervPlansQuestSessionManager.IntervPlansQuestGridViewDataSource.GetIntervPlanQuestInd(intervPlanQuest.Id) < 0)
                { 
                    _intervPlansQuestSessionManager.IntervPlansQuestGridViewDataSource.Add(intervPlanQuest);
                    _numOfAddedPlansQuest++;
                }
            }
            #endregion

            // Saves only when something was appended; if the save returns false the result is left
            // unchanged, while the appended rows stay in the session's data source.
            if (_numOfAddedPlansQuest > 0)
            {
                #region Save state of the Requests and total safety assessment
                if (IntervPlanQuestSessionDao.SaveIntervPlansQuestSessionInfoState(_intervPlansQuestSessionManager))
                {
                    _addPlansQuestOperationResult = OperationResult.PlansQuestWereAdded;
                }
                #endregion
            }
            // The dialog closes whether or not anything was added or saved.
            Close();
        }

        private void intervPlansQuestGridView_PlanQuestIsIncludedInSessionClickedEvent(object sender, IntervPlanQuestGridEventArgs eventArgs)
        {
            // Flips the selection state stored on the row object itself, so it survives until Ok
            // reads the data source.
            eventArgs.IntervPlanQuest.IsIncludedInSession = !eventArgs.IntervPlanQuest.IsIncludedInSession;
        }

        #region Properties

        /// <summary>
        /// Readable after the form has closed, and also when the form was never shown.
        /// </summary>
        public OperationResult AddPlansOperationResult
        {
            get { return _addPlansQuestOperationResult; }
        }

        /// <summary>
        /// Holds the count from the last Ok click, or 0 when Ok was never clicked.
        /// </summary>
        public int NumOfAddedPlansQuest
        {
            get { return _numOfAddedPlansQuest; }
        }
        #endregion

        private void button_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region IntervPlanQuestFormOptionsOwner Implementation

        /// <summary>
        /// Explicit interface member that hands the form options the session's database connection
        /// options.
        /// </summary>
        SpirolaDataProviderBase.DB.DBConnectionOptions IntervPlanQuestFormsOptionsOwner.DbConnectionOptions
        {
            get { return _intervPlansQuestSessionManager.SessionDBConnectionOptions; }
        }

        
        #endregion

    }
}
