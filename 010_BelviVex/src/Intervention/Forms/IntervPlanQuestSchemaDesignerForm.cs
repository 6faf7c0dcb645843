/*
 * A modal Windows Forms designer for editing an intervention plan template or a questionnaire
 * template loaded from the admin database. The constructor loads the schema, builds an empty plan
 * or questionnaire from it, and hands the schema to the embedded details container. The container
 * does the editing and reports category changes back through CategoryPanelChanged. Prev/Next step
 * through top-level categories in plan mode. Save asks for confirmation when existing plans use
 * the template, then runs the database write as an async task whose completion handler reports the
 * result. Whether _currIntervPlanSchema is null decides plan mode versus questionnaire mode
 * throughout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Base_Lib.AsyncTasks;
using Base_Lib.ExceptionHandling;
using Base_Lib.UserControls;

using SpirolaDataProviderBase.DB;

using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.Questionnaires;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.DAL;
using BelviVex.Participant.BOL;

using DatabaseType = Base_Lib.DB.SpirolaDBConnection.DatabaseType;

namespace BelviVex.Intervention.Forms
{
    public class IntervPlanQuestSchemaDesignerForm : FormBase, IntervPlanQuestFormsOptionsOwner
    {
        #region Constructors

        /// <summary>
        /// Protected, so callers go through OpenLoadIntervPlanQuestSchemaDesignerForm. On the
        /// loading path, isPlanSchemaDesigner decides which of _currIntervPlanSchema and
        /// _currQuestSchema is set. The other stays null. Later code reads that to choose captions,
        /// layout and the saved-message wording.
        /// </summary>
        protected IntervPlanQuestSchemaDesignerForm(bool isPlanSchemaDesigner, bool loadExistingIntervPlanSchema,
                                                        DBConnectionOptions intervDBConnOptions, BelviVex.Printing.PrintManager printManager)
        {
            InitializeComponent();

            IntervPlanQuest intervPlanQuest = null;
            IntervPlanQuestFormsOptions intervPlanQuestFormsOptions = null;

            if (loadExistingIntervPlanSchema)
            {
                if (isPlanSchemaDesigner)
                {
                    // The loaded schema is kept both in its typed field and in the shared base
                    // field, so navigation and saving work the same for either kind.
                    _currIntervPlanSchema =
                        (IntervPlanSchema) IntervPlanQuestDao.LoadIntervPlanQuestSchema(intervDBConnOptions, DatabaseType.SpirolaAdminDB, SessionRequestsType.IntervPlanAllCategories, true);
                    _currPlanQuestSchema = _currIntervPlanSchema;
                    // No participant is involved; the cast only gives the null argument the
                    // ParticipantInfoBasic type for the constructor call.
                    intervPlanQuest = new IntervPlan(_currIntervPlanSchema, (ParticipantInfoBasic)null);
                     // The options object gets this form as its owner, so its database connection
                     // comes from the explicit DbConnectionOptions property below.
                     intervPlanQuestFormsOptions = new IntervPlanFormsOptions(this, DatabaseType.SpirolaAdminDB, printManager,
                                                                             true, true, SessionRequestsType.IntervPlanAllCategories);
                }
                else
                {
                    _currQuestSchema =
                        (IntervQuestionnaireSchema)
                        IntervPlanQuestDao.LoadIntervPlanQuestSchema(intervDBConnOptions, DatabaseType.SpirolaAdminDB,
                                                                     SessionRequestsType.QuestionnaireRequests, true);
                    _currPlanQuestSchema = _currQuestSchema;
                    intervPlanQuest = new IntervQuestionnaire(_currQuestSchema, (ParticipantInfoBasic)null);
                    intervPlanQuestFormsOptions = new QuestFormsOptions(this, DatabaseType.SpirolaAdminDB, printManager,
                                                                             true, true);
                }
            }
            else
            {
                ExceptionProcessor.ThrowTalmerixException(
                    "Error:This block is not implemented and new plan/questionnaires cannot be designed!");
                _currIntervPlanSchema = IntervPlanQuestDao.CreateIntervPlanSchema(intervDBConnOptions);
            }

            // This runs before the container is initialized, so the schema has been mapped onto
            // the freshly built plan or questionnaire by then.
            _currPlanQuestSchema.MapToIntervPlanQuest(intervPlanQuest, false);
            // The second argument is true only in plan mode. CategoryPanelChanged is handed over
            // as the callback for category switches.
            intervPlanDetailsContainer.InitOnContainerFormOpened(true, _currIntervPlanSchema != null, -1, _currPlanQuestSchema,
                                                                 CategoryPanelChanged, intervPlanQuestFormsOptions);
            // This must follow the schema assignments above, because it tests
            // _currIntervPlanSchema to pick the layout.
            InitControlsAtRuntime();
        }

        /// <summary>
        /// This always loads an existing schema and blocks in ShowDialog until the user closes the
        /// form. Any exception from construction or from the dialog goes to ExceptionProcessor
        /// instead of propagating to the caller.
        /// </summary>
        public static IntervPlanQuestSchemaDesignerForm OpenLoadIntervPlanQuestSchemaDesignerForm(bool isPlanSchemaDesigner,
                                                                                                      DBConnectionOptions intervDBConnOptions, BelviVex.Printing.PrintManager printManager)
        {
            IntervPlanQuestSchemaDesignerForm questSchemaDesignerForm = null;

            try
            {
                questSchemaDesignerForm = new IntervPlanQuestSchemaDesignerForm(isPlanSchemaDesigner, true, intervDBConnOptions, printManager);

                if (questSchemaDesignerForm != null)
                {
                    questSchemaDesignerForm.ShowDialog();
                }
            }
            catch (Exception tsex)
            {
                ExceptionProcessor.ProcessException(tsex, false);
                questSchemaDesignerForm = null;
            }

            // Returns the form after its dialog closes, or null if an exception was caught.
            return questSchemaDesignerForm;
        }

        #endregion

        #region Event handling functions

        private void buttonPrevCategory_Click(object sender, EventArgs e)
        {
            // Going below index 0 is avoided because CategoryPanelChanged disables this button at
            // the first category.
            intervPlanDetailsContainer.SelectCategoryPanel(intervPlanDetailsContainer.CurrLevel1CategoryInd - 1);
        }

        private void buttonNextCategory_Click(object sender, EventArgs e)
        {
            // Going past the last category is avoided because CategoryPanelChanged disables this
            // button there.
            intervPlanDetailsContainer.SelectCategoryPanel(intervPlanDetailsContainer.CurrLevel1CategoryInd + 1);
        }

        /// <summary>
        /// The button states come from the container's current index rather than the argument. For
        /// example, with 4 subcategories, index 0 disables Previous, and index 3 disables Next
        /// because 3 &lt; 4 - 1 is false.
        /// </summary>
        private void CategoryPanelChanged(int categoryInd)
        {
            buttonPrevCategory.Enabled = intervPlanDetailsContainer.CurrLevel1CategoryInd > 0;
            buttonNextCategory.Enabled =
                intervPlanDetailsContainer.CurrLevel1CategoryInd < _currPlanQuestSchema.RootCategorySchema.NumOfSubcategories - 1;
        }

        #endregion

        #region Event handling functions

        /// <summary>
        /// Questionnaires have no category paging, so both navigation buttons are removed and the
        /// container is stretched down to where they were. The bottom is captured before removal.
        /// With the designer values, Next ends at 496 + 30 = 526 and the container top is 4, so its
        /// height goes from 486 to 522.
        /// </summary>
        private void InitControlsAtRuntime()
        {
            if (_currIntervPlanSchema == null)
            {
                Text = "Questionnaire Template Designer";

                int questGroupingPanelBottom = buttonNextCategory.Bottom;
                SuspendLayout();

                Controls.Remove(buttonNextCategory);
                Controls.Remove(buttonPrevCategory);

                intervPlanDetailsContainer.Height = questGroupingPanelBottom - intervPlanDetailsContainer.Top;

                ResumeLayout();
            }
        }

        #endregion

        #region Event handling functions

        private void buttonCloseForm_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The save flow has two steps: an optional Yes/No confirmation, then a background task.
        /// SavePlanQuestSchemaAsynch is the task's work, and OnPlanQuestSchemaSaved runs when the
        /// task is over.
        /// </summary>
        private void buttonSavePlan_Click(object sender, EventArgs e)
        {
            // the following conditional statement might not work if a user started to design a new plan schema, and saved it 
            // but did not leave the form. He then created some participants with intervention plans and tried to modify
            // the current plan schema, which was just saved recently - because _currPlanQuestSchema was originally loaded
            // from the database so its SchemaStatistics is not null.
            if (_currPlanQuestSchema.SchemaStatistics != null && _currPlanQuestSchema.SchemaStatistics.NumOfPlansUsingThePlanSchema > 0)
            {
                DialogResult dres = CustomMessageBox.Show(
                    "Please note that there are intervention plans, that use this template. If you modify or delete some categories in the template, the related data in these intervention plans might be lost. Do you still want to proceed saving the changes?", "Warning",
                    MessageBoxButtons.YesNo);
                if (dres != DialogResult.Yes)
                {
                    return; // Do not save
                }
            }

            var taskHandler = TaskHandler.CreateTaskHandlerWithSimpleProgressBar("SAVE_PLAN_QUEST_SCHEMA",
                                                                                 "Saving data...", false, OnPlanQuestSchemaSaved, null, null,
                                                                                 SavePlanQuestSchemaAsynch);

            AsyncTasksManager.AsyncTasksManagerInstance.StartTask(taskHandler);
        }

        /// <summary>
        /// The work method returns nothing, so the DAO result is left in
        /// _questPlanSchemaSuccessfullySaved for the completion handler. The custom-data-types flag
        /// is cleared only on success, so a failed save still reports those changes on the next
        /// attempt.
        /// </summary>
        protected void SavePlanQuestSchemaAsynch(params object[] args)
        {
            // The container supplies the ids of categories deleted since the last save, so the DAO
            // can remove them as well as write the current tree.
            bool result = IntervPlanQuestDao.SaveIntervPlanQuestSchema(_currPlanQuestSchema, intervPlanDetailsContainer.IdsOfDeletedCategoriesAtLevel, intervPlanDetailsContainer.CustomDataTypesWereModified, DatabaseType.SpirolaAdminDB);
            if (result)
            {
                intervPlanDetailsContainer.CustomDataTypesWereModified = false;
            }
            _questPlanSchemaSuccessfullySaved = result;
        }

        protected void OnPlanQuestSchemaSaved(TaskExecIsOverEventArgs e)
        {
            // A message appears only when the DAO reported success and the task itself finished as
            // Completed. A cancelled or failed task shows nothing here, even if the flag is true.
            if (_questPlanSchemaSuccessfullySaved == true && e.CurrTaskCompletedStatus == TaskCompletedStatus.Completed)
            {
                CustomMessageBox.Show(
                    String.Format("{0} template was successully saved!",
                                  _currIntervPlanSchema != null ? "Intervention plan" : "Questionnaire"), "Data saved...");
                // The container is told about the save only after success, so its own post-save
                // state changes are tied to a confirmed write.
                intervPlanDetailsContainer.OnPlanQuestSchemaSaved();
            }
        }

        #endregion

        #region IntervPlanQuestFormsOptionsOwner Members

        /// <summary>
        /// The connection options come from the loaded schema rather than from the constructor's
        /// intervDBConnOptions argument.
        /// </summary>
        DBConnectionOptions IntervPlanQuestFormsOptionsOwner.DbConnectionOptions
        {
            get { return _currPlanQuestSchema.IntervDBConnOptions; }
        }

        #endregion

        #region Fields and properties

        /// <summary>
        /// This is the schema being edited. It refers to the same object as whichever typed field
        /// below is non-null.
        /// </summary>
        protected IntervPlanQuestSchema _currPlanQuestSchema;
        protected IntervPlanSchema _currIntervPlanSchema;
        protected IntervQuestionnaireSchema _currQuestSchema;

        /// <summary>
        /// This is written by the save task and read by its completion handler.
        /// </summary>
        protected bool _questPlanSchemaSuccessfullySaved = false;

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Releases the designer's components container when it exists, then defers to the base
        /// form for the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IntervPlanQuestSchemaDesignerForm));
            this.buttonCloseForm = new System.Windows.Forms.Button();
            this.buttonNextCategory = new System.Windows.Forms.Button();
            this.buttonSavePlan = new System.Windows.Forms.Button();
            this.buttonPrevCategory = new System.Windows.Forms.Button();
            this.intervPlanDetailsContainer = new BelviVex.Intervention.Forms.IntervPlanQuestDetailsContainer();
            this.SuspendLayout();
            // 
            // buttonCloseForm
            // 
            this.buttonCloseForm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCloseForm.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCloseForm.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCloseForm.Location = new System.Drawing.Point(740, 530);
            this.buttonCloseForm.Name = "buttonCloseForm";
            this.buttonCloseForm.Size = new System.Drawing.Size(148, 30);
            this.buttonCloseForm.TabIndex = 17;
            this.buttonCloseForm.Text = "Exit";
            this.buttonCloseForm.UseVisualStyleBackColor = false;
            this.buttonCloseForm.Click += new System.EventHandler(this.buttonCloseForm_Click);
            // 
            // buttonNextCategory
            // 
            this.buttonNextCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNextCategory.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNextCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonNextCategory.Location = new System.Drawing.Point(587, 496);
            this.buttonNextCategory.Name = "buttonNextCategory";
            this.buttonNextCategory.Size = new System.Drawing.Size(148, 30);
            this.buttonNextCategory.TabIndex = 15;
            this.buttonNextCategory.Text = "&Next >>";
            this.buttonNextCategory.UseVisualStyleBackColor = false;
            this.buttonNextCategory.Click += new System.EventHandler(this.buttonNextCategory_Click);
            // 
            // buttonSavePlan
            // 
            this.buttonSavePlan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSavePlan.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSavePlan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSavePlan.Location = new System.Drawing.Point(587, 530);
            this.buttonSavePlan.Name = "buttonSavePlan";
            this.buttonSavePlan.Size = new System.Drawing.Size(148, 30);
            this.buttonSavePlan.TabIndex = 16;
            this.buttonSavePlan.Text = "Save";
            this.buttonSavePlan.UseVisualStyleBackColor = false;
            this.buttonSavePlan.Click += new System.EventHandler(this.buttonSavePlan_Click);
            // 
            // buttonPrevCategory
            // 
            this.buttonPrevCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPrevCategory.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonPrevCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonPrevCategory.Location = new System.Drawing.Point(434, 496);
            this.buttonPrevCategory.Name = "buttonPrevCategory";
            this.buttonPrevCategory.Size = new System.Drawing.Size(148, 30);
            this.buttonPrevCategory.TabIndex = 14;
            this.buttonPrevCategory.Text = "<<&Previous";
            this.buttonPrevCategory.UseVisualStyleBackColor = false;
            this.buttonPrevCategory.Click += new System.EventHandler(this.buttonPrevCategory_Click);
            // 
            // intervPlanDetailsContainer
            // 
            this.intervPlanDetailsContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.intervPlanDetailsContainer.BackColor = System.Drawing.SystemColors.Control;
            this.intervPlanDetailsContainer.Location = new System.Drawing.Point(2, 4);
            this.intervPlanDetailsContainer.Name = "intervPlanDetailsContainer";
            this.intervPlanDetailsContainer.Size = new System.Drawing.Size(888, 486);
            this.intervPlanDetailsContainer.TabIndex = 18;
            // 
            // IntervPlanQuestSchemaDesignerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 566);
            this.Controls.Add(this.intervPlanDetailsContainer);
            this.Controls.Add(this.buttonCloseForm);
            this.Controls.Add(this.buttonNextCategory);
            this.Controls.Add(this.buttonSavePlan);
            this.Controls.Add(this.buttonPrevCategory);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "IntervPlanQuestSchemaDesignerForm";
            this.Text = "Intervention Plan Template Designer";
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Control declarations

        private Button buttonCloseForm;
        private Button buttonNextCategory;
        private Button buttonSavePlan;
        private Button buttonPrevCategory;
        /// <summary>
        /// Embedded editor that owns the category panels, the current category index and the
        /// pending deletion and modification state used when saving.
        /// </summary>
        private IntervPlanQuestDetailsContainer intervPlanDetailsContainer;

        #endregion
    }
}
