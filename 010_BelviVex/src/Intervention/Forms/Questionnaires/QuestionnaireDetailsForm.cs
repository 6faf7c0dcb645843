/*
 * A modal WinForms dialog for viewing and editing one intervention questionnaire of a participant:
 * a header with participant, dates and comments, and a details container built from the
 * questionnaire's schema. The constructor either creates a new questionnaire record through the
 * DAO and hands it back through the ref parameter, or loads an existing record into the passed
 * object. It then syncs participant info and fills the controls, which also takes a second
 * instance, _questionnaireAsInDB, as the saved-state snapshot. Edits reach the live object when a
 * text box loses focus, and a successful save refreshes the snapshot. On close the live object is
 * reset from the snapshot, so unsaved edits never outlive the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Base_Lib.ExceptionHandling;
using Base_Lib.UserControls;
using BelviVex.Intervention.DAL;
using BelviVex.Printing;
using BelviVex.Settings;
using BelviVex.Printing.Intervention;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Participant.BOL;

using Base_Lib;


namespace BelviVex.Intervention.Forms.Questionnaires
{
    /// <summary>
    /// The factory methods construct the form and show it modally, so callers use them rather than
    /// the protected constructor.
    /// </summary>
    public class QuestionnaireDetailsForm : FormBase
    {
        #region ILQs
        // ATTRIBUTES
        // ========================================

        protected IntervQuestionnaireSchema _currQuestSchema;
        /// <summary>
        /// The live questionnaire the controls edit; it is the caller's own object, or the newly
        /// created one that was also assigned back to the caller.
        /// </summary>
        protected IntervQuestionnaire _currQuestionnaire;
        /// <summary>
        /// Supplies the DB connection, database type, print manager and the AllowModifyingPlanQuest
        /// flag used throughout the form.
        /// </summary>
        protected QuestFormsOptions _questFormsOptions;

        // Store questionnaire's data as in database, in case we close the form without saving changes. 
        protected IntervQuestionnaire _questionnaireAsInDB = null;


        // CONSTRUCTORS
        // ==========================================

        protected QuestionnaireDetailsForm(ParticipantInfoBasic participantInfo, ref IntervQuestionnaire currQuestionnaire, QuestFormsOptions questFormsOptions)
        {
            // Must run first, because InitControlsAtRuntime and the container setup below write
            // into these controls.
            InitializeComponent();

            _questFormsOptions = questFormsOptions;

            // 0. Initializations
            if (currQuestionnaire.RecordExistsInDB == false)
            {
                // 1. Create new questionnaire for the committed plans
                IntervQuestionnaire newQuestionnaire = IntervPlanQuestDao.CreateQuestionnaire(participantInfo, _questFormsOptions.DBConnectionOptions, _questFormsOptions.DatabaseType);
                // A failed creation aborts construction by throwing; OpenQuestionnaireDetailsForm
                // catches this and returns null.
                if (newQuestionnaire == null)
                    ExceptionProcessor.ThrowNoErrorMessageException();

                // Writing the ref parameter makes the caller's variable point at the new record
                // straight away, even if a later step in this constructor throws.
                currQuestionnaire = newQuestionnaire;
                _currQuestionnaire = currQuestionnaire;

            }
            else
            {
                // For an existing record, the load fills the same object the caller holds rather
                // than replacing it.
                _currQuestionnaire = currQuestionnaire;
                // Load Questionnaire Data (e.g.: Q_ID, Q_Value) from DB
                if (IntervPlanQuestDao.LoadIntervPlanQuest(_currQuestionnaire, _questFormsOptions.DBConnectionOptions, _questFormsOptions.DatabaseType, BOL.Session.SessionRequestsType.QuestionnaireRequests) == false)
                {
                    // A load that returns false ends construction the same way as a failed
                    // creation.
                    ExceptionProcessor.ThrowNoErrorMessageException();
                }
            }

            // Get associated schema
            _currQuestSchema = (IntervQuestionnaireSchema)_currQuestionnaire.IntervPlanQuestSchema;

            // Refresh participant info from database
            _currQuestionnaire.ParticipantInfo.SynchParticipantInfoWithAdminDB(_questFormsOptions.DBConnectionOptions, _questFormsOptions.DatabaseType, true);

            // Must follow loading and the participant sync, since it shows those values and
            // snapshots the questionnaire as it stands now.
            InitControlsAtRuntime();
            // The details container gets the schema taken from the questionnaire, not the
            // questionnaire itself.
            questDetailsContainer.InitOnContainerFormOpened(false, false, -1, _currQuestSchema, null, _questFormsOptions);
        }


        /// <summary>
        /// The ref parameter carries through to the constructor, so a questionnaire created there
        /// replaces the caller's variable.
        /// </summary>
        public static QuestionnaireDetailsForm OpenQuestionnaireDetailsFormForNewQuest(ParticipantInfoBasic participantInfo, ref IntervQuestionnaire questionnaire, QuestFormsOptions questFormsOptions)
        {
            return QuestionnaireDetailsForm.OpenQuestionnaireDetailsForm(participantInfo, ref questionnaire, questFormsOptions);
        }

        
        /// <summary>
        /// Here the ref refers only to this method's parameter, so a questionnaire created by the
        /// constructor would not reach the caller.
        /// </summary>
        public static QuestionnaireDetailsForm OpenQuestionnaireDetailsFormForExistingQuest(IntervQuestionnaire questionnaire, QuestFormsOptions questFormsOptions)
        {
            return QuestionnaireDetailsForm.OpenQuestionnaireDetailsForm(questionnaire.ParticipantInfo, ref questionnaire, questFormsOptions);
        }

        protected static QuestionnaireDetailsForm OpenQuestionnaireDetailsForm(ParticipantInfoBasic participantInfo, ref IntervQuestionnaire questionnaire, QuestFormsOptions questFormsOptions)
        {
            QuestionnaireDetailsForm newForm = null;

            try
            {
                newForm = new QuestionnaireDetailsForm(participantInfo, ref questionnaire, questFormsOptions);
                // Blocks until the dialog closes, so the returned form is already closed. An
                // exception yields null.
                newForm.ShowDialog();
            }
            catch (Exception)
            {
                return null;
            }

            // ShowDialog does not dispose the form, so the caller can still read the closed form
            // and owns its disposal.
            return newForm;
        }
        #endregion

        #region ILQ methods
        
        /// <summary>
        /// Matches SavePlanQuestDelegate, so the close helper can call it too. It returns the DAO
        /// result and touches the snapshot and label only on success.
        /// </summary>
        public bool SaveQuestionnaire(bool showConfirmationMessage)
        {
            if (IntervPlanQuestDao.SaveIntervPlanQuest(_currQuestionnaire, _questFormsOptions.DatabaseType, null, null, showConfirmationMessage))
            {
                // Refreshing the snapshot matters because OnClosing restores from it. Example:
                // change the comments, save, then close; the restore keeps the saved comments
                // instead of the ones from when the form opened.
                _questionnaireAsInDB.InitFrom(_currQuestionnaire);

                labelValue_DateLastUpdated.Text = _currQuestionnaire.DateLastModified_Short;

                return true;
            }
            else
            {
                return false;
            }
        }

        private void button_SaveQuestionnaire_Click(object sender, EventArgs e)
        {
            SaveQuestionnaire(true);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            #region EnsureActivationPlanIsSavedBeforeClosingForm

            bool closeForm = true;
            // The helper sets closeForm to say whether closing may go ahead, and receives
            // SaveQuestionnaire for when it decides to save.
            IntervPlanQuestDetailsContainer.TrySavePlanOnFormClosing(
                _currQuestionnaire,
                new IntervPlanQuestDetailsContainer.SavePlanQuestDelegate(this.SaveQuestionnaire),
                out closeForm);

            if(closeForm)
            {
                if(_currQuestionnaire != null)
                {
                    // Close() raises OnClosing, which runs the same helper again; IsDirty is
                    // cleared first so that second pass sees an unmodified questionnaire.
                    _currQuestionnaire.IsDirty = false;
                }
    
                Close();
            }

            #endregion
        }


        /// <summary>
        /// This runs for every way of closing, including the title-bar button and the Close() call
        /// from the Exit button.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            #region EnsureActivationPlanIsSavedOnFormClosing

            bool closeForm = true;
            IntervPlanQuestDetailsContainer.TrySavePlanOnFormClosing(
                _currQuestionnaire,
                new IntervPlanQuestDetailsContainer.SavePlanQuestDelegate(this.SaveQuestionnaire),
                out closeForm);

            if (closeForm == true)
            {
                // Resets the caller's object to the last saved or loaded state, discarding edits
                // that were never saved.
                _currQuestionnaire.InitFrom(_questionnaireAsInDB);
                _currQuestionnaire.IsDirty = false;

                base.OnClosing(e);
            }
            else
            {
                // Cancelling keeps the dialog open with its edits intact.
                e.Cancel = true;
            }

            #endregion
        }


        private void InitControlsAtRuntime()
        {
            // Comments are assigned twice in this method; the second assignment writes the same
            // value.
            labelValue_ParticipantId.Text = _currQuestionnaire.ParticipantInfo.Id_Company.ToString();
            labelValue_ParticipantName.Text = Settings.Settings.GenerateParticipantNameForInterForms(_currQuestionnaire.ParticipantInfo);
            textBox_Comments.Text = _currQuestionnaire.Comments;
            labelValue_DateCreated.Text = _currQuestionnaire.DateCreated_Short;
            labelValue_DateLastUpdated.Text = _currQuestionnaire.DateLastModified_Short;
            textBox_DateCompleted.CurrDateToStr = _currQuestionnaire.DateCompleted_Short;
            textBox_DateToBeCompleted.CurrDateToStr = _currQuestionnaire.DateToBeCompleted_Short;
            textBox_Comments.Text = _currQuestionnaire.Comments;

            if (_questFormsOptions.AllowModifyingPlanQuest == false)
            {
                // When modification is not allowed, the Save button is taken off its parent rather
                // than disabled. The edit boxes stay active.
                button_SaveQuestionnaire.Parent.Controls.Remove(button_SaveQuestionnaire);
            }

            // Store questionnaire's data as in database, in case we close the form without saving changes.
            _questionnaireAsInDB = new IntervQuestionnaire(_currQuestionnaire.Id, _currQuestionnaire.ParticipantInfo);
            // The snapshot is a separate instance with the same Id and participant, filled from
            // the current state. It must be taken after loading because OnClosing restores from
            // it.
            _questionnaireAsInDB.InitFrom(_currQuestionnaire);
        }

        private void textBox_Comments_Leave(object sender, EventArgs e)
        {
            // The trimmed text is written back to the box so the display matches what is stored.
            // Example: "  done " becomes "done" in both.
            textBox_Comments.Text = textBox_Comments.Text.Trim();
            _currQuestionnaire.Comments = textBox_Comments.Text;
        }

        private void maskedTextBox_Date_Leave(object sender, EventArgs e)
        {
            DateTime temp;
            MaskedTextBox senderMaskedTextBox = sender as MaskedTextBox;

            // Both date boxes share this handler and are told apart by sender; text that does not
            // parse leaves the stored date unchanged.
            if (HelperFunctions.TryParseDate(senderMaskedTextBox.Text, out temp))
            {
                // Store date
                if (senderMaskedTextBox == textBox_DateCompleted)
                {
                    _currQuestionnaire.DateCompleted = temp;
                }
                else if (senderMaskedTextBox == textBox_DateToBeCompleted)
                {
                    _currQuestionnaire.DateToBeCompleted = temp;
                }
            }
        }
     
        private void button_PrintPreviewQuestionnaire_Click(object sender, EventArgs e)
        {
            this.PrintOrPrintPreviewQuestionnaire(true);
        }

        private void button_PrintQuestionnaire_Click(object sender, EventArgs e)
        {
            this.PrintOrPrintPreviewQuestionnaire(false);
        }

        private void PrintOrPrintPreviewQuestionnaire(bool preview)
        {
            // The as-cast yields null if the print manager returns a different document type.
            PrintDocument_IntervQuestionnaire printDoc = _questFormsOptions.PrintManager.CreatePrintDocument(
                PrintManager.PrintedDocumentTypes.IntervQuestionnaire) as PrintDocument_IntervQuestionnaire;

            // The printed content is built from the schema and the participant info.
            printDoc.InitBeforePrinting(_currQuestSchema, _currQuestionnaire.ParticipantInfo,
                false, null, PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintCategories, false);

            if (preview)
            {
                _questFormsOptions.PrintManager.PrintPreviewDocument(printDoc, this);
            }
            else
            {
                // The print dialog opens first, as for the other printed documents; its OK prints.
                _questFormsOptions.PrintManager.PrintDocument(printDoc, 
                    /*openPrinterSettingsialog*/true,  
                    this);
            }
        }
        #endregion

        #region Component Designer generated code

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuestionnaireDetailsForm));
            this.button_CloseForm = new NorvovikButton();
            this.button_SaveQuestionnaire = new NorvovikButton();
            this.groupBox_IntervPlanHeader = new NorvovikGroupBox();
            this.textBox_DateCompleted = new NorvovikMaskedDateTimeTextBox();
            this.label_DateCompleted = new NorvovikLabel_M();
            this.textBox_DateToBeCompleted = new NorvovikMaskedDateTimeTextBox();
            this.label_DateToBeCompleted = new NorvovikLabel_M();
            this.labelValue_DateLastUpdated = new NorvovikLabelValue_M();
            this.label_DateLastUpdated = new NorvovikLabel_M();
            this.labelValue_DateCreated = new NorvovikLabelValue_M();
            this.label_DateCreated = new NorvovikLabel_M();
            this.labelValue_ParticipantId = new NorvovikLabelValue_M();
            this.label_ParticipantId = new NorvovikLabel_M();
            this.labelValue_ParticipantName = new NorvovikLabelValue_M();
            this.label_ParticipantName = new NorvovikLabel_M();
            this.label_IntervPlanComments = new NorvovikLabel_M();
            this.textBox_Comments = new NorvovikMultiLineTextBox();
            this.groupBox_QuestDetailsContainer = new NorvovikGroupBox();
            this.questDetailsContainer = new IntervPlanQuestDetailsContainer();
            this.button_PrintPreviewQuestionnaire = new NorvovikButton();
            this.button_PrintQuestionnaire = new NorvovikButton();
            this.groupBox_IntervPlanHeader.SuspendLayout();
            this.groupBox_QuestDetailsContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_CloseForm
            // 
            this.button_CloseForm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_CloseForm.Location = new System.Drawing.Point(742, 503);
            this.button_CloseForm.Name = "button_CloseForm";
            this.button_CloseForm.Size = new System.Drawing.Size(148, 30);
            this.button_CloseForm.TabIndex = 13;
            this.button_CloseForm.Text = "Exit";
            this.button_CloseForm.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // button_SaveQuestionnaire
            // 
            this.button_SaveQuestionnaire.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_SaveQuestionnaire.Location = new System.Drawing.Point(333, 503);
            this.button_SaveQuestionnaire.Name = "button_SaveQuestionnaire";
            this.button_SaveQuestionnaire.Size = new System.Drawing.Size(148, 30);
            this.button_SaveQuestionnaire.TabIndex = 12;
            this.button_SaveQuestionnaire.Text = "Save";
            this.button_SaveQuestionnaire.Click += new System.EventHandler(this.button_SaveQuestionnaire_Click);
            // 
            // groupBox_IntervPlanHeader
            // 
            this.groupBox_IntervPlanHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_IntervPlanHeader.Controls.Add(this.textBox_DateCompleted);
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_DateCompleted);
            this.groupBox_IntervPlanHeader.Controls.Add(this.textBox_DateToBeCompleted);
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_DateToBeCompleted);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelValue_DateLastUpdated);
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_DateLastUpdated);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelValue_DateCreated);
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_DateCreated);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelValue_ParticipantId);
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_ParticipantId);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelValue_ParticipantName);
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_ParticipantName);
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_IntervPlanComments);
            this.groupBox_IntervPlanHeader.Controls.Add(this.textBox_Comments);
            this.groupBox_IntervPlanHeader.Location = new System.Drawing.Point(2, 0);
            this.groupBox_IntervPlanHeader.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox_IntervPlanHeader.Name = "groupBox_IntervPlanHeader";
            this.groupBox_IntervPlanHeader.Padding = new System.Windows.Forms.Padding(0);
            this.groupBox_IntervPlanHeader.Size = new System.Drawing.Size(888, 181);
            this.groupBox_IntervPlanHeader.TabIndex = 1;
            this.groupBox_IntervPlanHeader.TabStop = false;
            // 
            // textBox_DateCompleted
            // 
            this.textBox_DateCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DateCompleted.CurrDateToStr = "";
            this.textBox_DateCompleted.DisplayName = "Date to be Completed";
            this.textBox_DateCompleted.Location = new System.Drawing.Point(784, 70);
            this.textBox_DateCompleted.Name = "textBox_DateCompleted";
            this.textBox_DateCompleted.Size = new System.Drawing.Size(94, 24);
            this.textBox_DateCompleted.StayOnControlIfWrongDate = false;
            this.textBox_DateCompleted.TabIndex = 42;
            this.textBox_DateCompleted.ValidatingType = typeof(System.DateTime);
            this.textBox_DateCompleted.Leave += new System.EventHandler(this.maskedTextBox_Date_Leave);
            // 
            // label_DateCompleted
            // 
            this.label_DateCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_DateCompleted.AutoSize = true;
            this.label_DateCompleted.Location = new System.Drawing.Point(599, 70);
            this.label_DateCompleted.Name = "label_DateCompleted";
            this.label_DateCompleted.Size = new System.Drawing.Size(118, 17);
            this.label_DateCompleted.TabIndex = 41;
            this.label_DateCompleted.Text = "Date Completed:";
            // 
            // textBox_DateToBeCompleted
            // 
            this.textBox_DateToBeCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DateToBeCompleted.CurrDateToStr = "";
            this.textBox_DateToBeCompleted.DisplayName = "Date to be Completed";
            this.textBox_DateToBeCompleted.Location = new System.Drawing.Point(784, 99);
            this.textBox_DateToBeCompleted.Name = "textBox_DateToBeCompleted";
            this.textBox_DateToBeCompleted.Size = new System.Drawing.Size(94, 24);
            this.textBox_DateToBeCompleted.StayOnControlIfWrongDate = false;
            this.textBox_DateToBeCompleted.TabIndex = 39;
            this.textBox_DateToBeCompleted.ValidatingType = typeof(System.DateTime);
            this.textBox_DateToBeCompleted.Leave += new System.EventHandler(this.maskedTextBox_Date_Leave);
            // 
            // label_DateToBeCompleted
            // 
            this.label_DateToBeCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_DateToBeCompleted.AutoSize = true;
            this.label_DateToBeCompleted.Location = new System.Drawing.Point(599, 99);
            this.label_DateToBeCompleted.Name = "label_DateToBeCompleted";
            this.label_DateToBeCompleted.Size = new System.Drawing.Size(154, 17);
            this.label_DateToBeCompleted.TabIndex = 38;
            this.label_DateToBeCompleted.Text = "Date to be Completed:";
            // 
            // labelValue_DateLastUpdated
            // 
            this.labelValue_DateLastUpdated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelValue_DateLastUpdated.AutoSize = true;
            this.labelValue_DateLastUpdated.Location = new System.Drawing.Point(787, 43);
            this.labelValue_DateLastUpdated.Name = "labelValue_DateLastUpdated";
            this.labelValue_DateLastUpdated.Size = new System.Drawing.Size(84, 17);
            this.labelValue_DateLastUpdated.TabIndex = 37;
            this.labelValue_DateLastUpdated.Text = "Not Defined";
            // 
            // label_DateLastUpdated
            // 
            this.label_DateLastUpdated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_DateLastUpdated.AutoSize = true;
            this.label_DateLastUpdated.Location = new System.Drawing.Point(599, 43);
            this.label_DateLastUpdated.Name = "label_DateLastUpdated";
            this.label_DateLastUpdated.Size = new System.Drawing.Size(133, 17);
            this.label_DateLastUpdated.TabIndex = 36;
            this.label_DateLastUpdated.Text = "Date Last Updated:";
            // 
            // labelValue_DateCreated
            // 
            this.labelValue_DateCreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelValue_DateCreated.AutoSize = true;
            this.labelValue_DateCreated.Location = new System.Drawing.Point(787, 19);
            this.labelValue_DateCreated.Name = "labelValue_DateCreated";
            this.labelValue_DateCreated.Size = new System.Drawing.Size(84, 17);
            this.labelValue_DateCreated.TabIndex = 35;
            this.labelValue_DateCreated.Text = "Not Defined";
            // 
            // label_DateCreated
            // 
            this.label_DateCreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_DateCreated.AutoSize = true;
            this.label_DateCreated.Location = new System.Drawing.Point(599, 19);
            this.label_DateCreated.Name = "label_DateCreated";
            this.label_DateCreated.Size = new System.Drawing.Size(99, 17);
            this.label_DateCreated.TabIndex = 34;
            this.label_DateCreated.Text = "Date Created:";
            // 
            // labelValue_ParticipantId
            // 
            this.labelValue_ParticipantId.AutoSize = true;
            this.labelValue_ParticipantId.Location = new System.Drawing.Point(105, 19);
            this.labelValue_ParticipantId.Name = "labelValue_ParticipantId";
            this.labelValue_ParticipantId.Size = new System.Drawing.Size(84, 17);
            this.labelValue_ParticipantId.TabIndex = 25;
            this.labelValue_ParticipantId.Text = "Not Defined";
            // 
            // label_ParticipantId
            // 
            this.label_ParticipantId.AutoSize = true;
            this.label_ParticipantId.Location = new System.Drawing.Point(5, 19);
            this.label_ParticipantId.Name = "label_ParticipantId";
            this.label_ParticipantId.Size = new System.Drawing.Size(99, 17);
            this.label_ParticipantId.TabIndex = 24;
            this.label_ParticipantId.Text = "Participant ID:";
            // 
            // labelValue_ParticipantName
            // 
            this.labelValue_ParticipantName.AutoSize = true;
            this.labelValue_ParticipantName.Location = new System.Drawing.Point(105, 43);
            this.labelValue_ParticipantName.Name = "labelValue_ParticipantName";
            this.labelValue_ParticipantName.Size = new System.Drawing.Size(84, 17);
            this.labelValue_ParticipantName.TabIndex = 23;
            this.labelValue_ParticipantName.Text = "Not Defined";
            // 
            // label_ParticipantName
            // 
            this.label_ParticipantName.AutoSize = true;
            this.label_ParticipantName.Location = new System.Drawing.Point(5, 43);
            this.label_ParticipantName.Name = "label_ParticipantName";
            this.label_ParticipantName.Size = new System.Drawing.Size(51, 17);
            this.label_ParticipantName.TabIndex = 22;
            this.label_ParticipantName.Text = "Name:";
            // 
            // label_IntervPlanComments
            // 
            this.label_IntervPlanComments.AutoSize = true;
            this.label_IntervPlanComments.Location = new System.Drawing.Point(5, 111);
            this.label_IntervPlanComments.Name = "label_IntervPlanComments";
            this.label_IntervPlanComments.Size = new System.Drawing.Size(85, 17);
            this.label_IntervPlanComments.TabIndex = 20;
            this.label_IntervPlanComments.Text = "Comments:";
            // 
            // textBox_Comments
            // 
            this.textBox_Comments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Comments.Location = new System.Drawing.Point(5, 134);
            this.textBox_Comments.Name = "textBox_Comments";
            this.textBox_Comments.Size = new System.Drawing.Size(880, 39);
            this.textBox_Comments.TabIndex = 19;
            this.textBox_Comments.Leave += new System.EventHandler(this.textBox_Comments_Leave);
            // 
            // groupBox_QuestDetailsContainer
            // 
            this.groupBox_QuestDetailsContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_QuestDetailsContainer.Controls.Add(this.questDetailsContainer);
            this.groupBox_QuestDetailsContainer.Location = new System.Drawing.Point(2, 186);
            this.groupBox_QuestDetailsContainer.Name = "groupBox_QuestDetailsContainer";
            this.groupBox_QuestDetailsContainer.Size = new System.Drawing.Size(886, 311);
            this.groupBox_QuestDetailsContainer.TabIndex = 14;
            this.groupBox_QuestDetailsContainer.TabStop = false;
            // 
            // questDetailsContainer
            // 
            this.questDetailsContainer.BackColor = System.Drawing.Color.White;
            this.questDetailsContainer.CustomDataTypesWereModified = false;
            this.questDetailsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.questDetailsContainer.Location = new System.Drawing.Point(3, 22);
            this.questDetailsContainer.Name = "questDetailsContainer";
            this.questDetailsContainer.Size = new System.Drawing.Size(880, 286);
            this.questDetailsContainer.TabIndex = 0;
            // 
            // button_PrintPreviewQuestionnaire
            // 
            this.button_PrintPreviewQuestionnaire.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_PrintPreviewQuestionnaire.Location = new System.Drawing.Point(484, 503);
            this.button_PrintPreviewQuestionnaire.Name = "button_PrintPreviewQuestionnaire";
            this.button_PrintPreviewQuestionnaire.Size = new System.Drawing.Size(126, 30);
            this.button_PrintPreviewQuestionnaire.TabIndex = 29;
            this.button_PrintPreviewQuestionnaire.Text = "Print Preview";
            this.button_PrintPreviewQuestionnaire.Click += new System.EventHandler(this.button_PrintPreviewQuestionnaire_Click);
            // 
            // button_PrintQuestionnaire
            // 
            this.button_PrintQuestionnaire.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_PrintQuestionnaire.Location = new System.Drawing.Point(613, 503);
            this.button_PrintQuestionnaire.Name = "button_PrintQuestionnaire";
            this.button_PrintQuestionnaire.Size = new System.Drawing.Size(126, 30);
            this.button_PrintQuestionnaire.TabIndex = 28;
            this.button_PrintQuestionnaire.Text = "Print";
            this.button_PrintQuestionnaire.Click += new System.EventHandler(this.button_PrintQuestionnaire_Click);
            // 
            // QuestionnaireDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 539);
            this.Controls.Add(this.button_PrintPreviewQuestionnaire);
            this.Controls.Add(this.button_PrintQuestionnaire);
            this.Controls.Add(this.groupBox_QuestDetailsContainer);
            this.Controls.Add(this.groupBox_IntervPlanHeader);
            this.Controls.Add(this.button_CloseForm);
            this.Controls.Add(this.button_SaveQuestionnaire);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(100, 100);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 400);
            this.Name = "QuestionnaireDetailsForm";
            this.Text = "Questionnaire Details";
            this.groupBox_IntervPlanHeader.ResumeLayout(false);
            this.groupBox_IntervPlanHeader.PerformLayout();
            this.groupBox_QuestDetailsContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        // DESIGNER component controls
        //=================================================
        private System.ComponentModel.IContainer components = null;

        private NorvovikButton button_CloseForm;
        private NorvovikButton button_SaveQuestionnaire;
        private NorvovikGroupBox groupBox_IntervPlanHeader;
        private NorvovikGroupBox groupBox_QuestDetailsContainer;
        private NorvovikLabel_M label_IntervPlanComments;
        private NorvovikMultiLineTextBox textBox_Comments;
        private NorvovikLabelValue_M labelValue_ParticipantId;
        private NorvovikLabel_M label_ParticipantId;
        private NorvovikLabelValue_M labelValue_ParticipantName;
        private NorvovikLabel_M label_ParticipantName;
        private NorvovikLabel_M label_DateCompleted;
        private NorvovikMaskedDateTimeTextBox textBox_DateToBeCompleted;
        private NorvovikLabel_M label_DateToBeCompleted;
        private NorvovikLabelValue_M labelValue_DateLastUpdated;
        private NorvovikLabel_M label_DateLastUpdated;
        private NorvovikLabelValue_M labelValue_DateCreated;
        private NorvovikLabel_M label_DateCreated;
        /// <summary>
        /// The questionnaire details area, filled by InitOnContainerFormOpened at the end of the
        /// constructor.
        /// </summary>
        private IntervPlanQuestDetailsContainer questDetailsContainer;
        private NorvovikButton button_PrintPreviewQuestionnaire;
        private NorvovikButton button_PrintQuestionnaire;
        private NorvovikMaskedDateTimeTextBox textBox_DateCompleted;


    }
}
