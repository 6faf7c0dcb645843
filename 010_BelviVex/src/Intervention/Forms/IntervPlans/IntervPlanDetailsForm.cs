/*
 * Shows an intervention plan's questionnaire as a modal dialog, one top-level category panel at a
 * time, with Previous/Next navigation and a participant header. It is opened either from a parent
 * plan form, whose plan and options it reuses, or on its own, in which case it loads the plan from
 * the database first. The constructor builds a snapshot of the plan as stored, and a successful
 * save refreshes it. On closing, the user is offered the next screen if the last one was never
 * reached. A form opened on its own then asks to save, and on close restores the plan from the
 * snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.DAL;
using Base_Lib.UserControls;
using Base_Lib.ExceptionHandling;
using BelviVex.Settings;

namespace BelviVex.Intervention.Forms.IntervPlans
{
    public class IntervPlanDetailsForm : FormBase, IntervPlanQuestFormsOptionsOwner
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Null when the form was opened on its own; OnClosing uses this to decide whether to ask
        /// to save and to revert the plan.
        /// </summary>
        protected IntervPlanForm _intervPlanForm;
        protected IntervPlanSchema _currIntervPlanSchema;
        protected IntervPlan _currIntervPlan;
        /// <summary>
        /// Copy of the plan as last loaded or saved, built in InitControlsAtRuntime;
        /// SaveCategoryValues refreshes it and OnClosing restores the plan from it.
        /// </summary>
        protected IntervPlan _intervPlanAsInDB = null;
        /// <summary>
        /// Sticky flag: once set by CategoryPanelChanged it is never cleared, so the "last screen"
        /// prompt in OnClosing stops appearing.
        /// </summary>
        protected bool _lastScreenWasViewed = false;
        protected IntervPlanFormsOptions _intervPlanFormsOptions;
        private NorvovikButton buttonPrevCategory;
        private NorvovikButton buttonNextCategory;
        private NorvovikButton buttonCloseForm;
        private NorvovikButton buttonSavePlan;
        private NorvovikLabelValue_M labelParticipantIdValue;
        private NorvovikLabel_M labelParticipantId;
        private NorvovikLabelValue_M labelParticipantNameValue;
        private NorvovikLabel_M labelParticipantName;
        private NorvovikGroupBox groupBox_IntervPlanHeader;
        private NorvovikGroupBox groupBox_IntervPlanDetailsContainer;
        private NorvovikLabel_M label_IntervPlanComments;
        private NorvovikMultiLineTextBox textBox_Comments;
        private IntervPlanQuestDetailsContainer intervPlanDetailsContainer;

        protected IntervPlanDetailsForm(int filteredCategoryInd, IntervPlanForm intervPlanForm)
            : this(filteredCategoryInd, intervPlanForm, null, intervPlanForm.IntervPlanFormsOptions)
        {
        }

        protected IntervPlanDetailsForm(int filteredCategoryInd, IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions)
            : this(filteredCategoryInd, null, intervPlan, intervPlanFormsOptions)
        {
        }

        /// <summary>
        /// InitControlsAtRuntime must run before the container is initialised, because it creates
        /// the snapshot that later saves and closing rely on.
        /// </summary>
        protected IntervPlanDetailsForm(int filteredCategoryInd, IntervPlanForm intervPlanForm,
            IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions)
        {
            InitializeComponent();
            _intervPlanForm = intervPlanForm;
            if (_intervPlanForm != null)
            {
                IntervPlanFormsOptions parentOptions = _intervPlanForm.IntervPlanFormsOptions;
                // The options are rebuilt from the parent's values rather than reused, with the
                // fifth argument fixed to false for this dialog.
                _intervPlanFormsOptions = new IntervPlanFormsOptions(parentOptions.PlanQuestFormsOptionsOwner,
                    parentOptions.DatabaseType, parentOptions.PrintManager, parentOptions.IsCalledFromSprola,
                    false, parentOptions.SessionRequestsType);
                _currIntervPlan = _intervPlanForm.IntervPlan;
                _currIntervPlanSchema = (IntervPlanSchema)_currIntervPlan.IntervPlanQuestSchema;
            }
            else
            {
                _intervPlanFormsOptions = intervPlanFormsOptions;
                _currIntervPlan = intervPlan;
                if (!IntervPlanQuestDao.LoadIntervPlanQuest(_currIntervPlan, _intervPlanFormsOptions.DBConnectionOptions,
                    _intervPlanFormsOptions.DatabaseType, _intervPlanFormsOptions.SessionRequestsType))
                {
                    // A failed load aborts construction by exception, and the opener returns null.
                    ExceptionProcessor.ThrowNoErrorMessageException();
                }
                _currIntervPlanSchema = (IntervPlanSchema)_currIntervPlan.IntervPlanQuestSchema;
                // The participant details are refreshed from the admin database before
                // InitControlsAtRuntime copies them into the header labels.
                _currIntervPlan.ParticipantInfo.SynchParticipantInfoWithAdminDB(_intervPlanFormsOptions.DBConnectionOptions,
                    _intervPlanFormsOptions.DatabaseType, true);
            }
            InitControlsAtRuntime();
            // CategoryPanelChanged is passed as the callback, so the navigation buttons are
            // updated whenever the container switches panels.
            intervPlanDetailsContainer.InitOnContainerFormOpened(false, true, filteredCategoryInd, _currIntervPlanSchema,
                new IntervPlanQuestDetailsContainer.CategoryPanelChangedEvent(CategoryPanelChanged), _intervPlanFormsOptions);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IntervPlanDetailsForm));
            this.buttonCloseForm = new Base_Lib.UserControls.NorvovikButton();
            this.buttonSavePlan = new Base_Lib.UserControls.NorvovikButton();
            this.buttonNextCategory = new Base_Lib.UserControls.NorvovikButton();
            this.buttonPrevCategory = new Base_Lib.UserControls.NorvovikButton();
            this.labelParticipantIdValue = new Base_Lib.UserControls.NorvovikLabelValue_M();
            this.labelParticipantId = new Base_Lib.UserControls.NorvovikLabel_M();
            this.labelParticipantNameValue = new Base_Lib.UserControls.NorvovikLabelValue_M();
            this.labelParticipantName = new Base_Lib.UserControls.NorvovikLabel_M();
            this.groupBox_IntervPlanHeader = new Base_Lib.UserControls.NorvovikGroupBox();
            this.label_IntervPlanComments = new Base_Lib.UserControls.NorvovikLabel_M();
            this.textBox_Comments = new Base_Lib.UserControls.NorvovikMultiLineTextBox();
            this.groupBox_IntervPlanDetailsContainer = new Base_Lib.UserControls.NorvovikGroupBox();
            this.intervPlanDetailsContainer = new IntervPlanQuestDetailsContainer();
            this.groupBox_IntervPlanHeader.SuspendLayout();
            this.groupBox_IntervPlanDetailsContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCloseForm
            // 
            this.buttonCloseForm.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonCloseForm.Image = BelviVex.Resource1.process_stop;
            this.buttonCloseForm.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonCloseForm.Location = new Point(804, 571);
            this.buttonCloseForm.Name = "buttonCloseForm";
            this.buttonCloseForm.Size = new Size(81, 30);
            this.buttonCloseForm.TabIndex = 13;
            this.buttonCloseForm.Text = "Exit";
            this.buttonCloseForm.Click += new EventHandler(this.buttonClose_Click);
            // 
            // buttonSavePlan
            // 
            this.buttonSavePlan.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonSavePlan.Image = BelviVex.Resource1.save_16x16;
            this.buttonSavePlan.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonSavePlan.Location = new Point(699, 571);
            this.buttonSavePlan.Name = "buttonSavePlan";
            this.buttonSavePlan.Size = new Size(102, 30);
            this.buttonSavePlan.TabIndex = 12;
            this.buttonSavePlan.Text = "Save";
            this.buttonSavePlan.Click += new EventHandler(this.buttonSave_Click);
            // 
            // buttonNextCategory
            // 
            this.buttonNextCategory.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonNextCategory.Image = BelviVex.Resource1.go_next;
            this.buttonNextCategory.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonNextCategory.Location = new Point(699, 537);
            this.buttonNextCategory.Name = "buttonNextCategory";
            this.buttonNextCategory.Size = new Size(102, 30);
            this.buttonNextCategory.TabIndex = 6;
            this.buttonNextCategory.Text = "&Next";
            this.buttonNextCategory.Click += new EventHandler(this.buttonNextCategory_Click);
            // 
            // buttonPrevCategory
            // 
            this.buttonPrevCategory.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonPrevCategory.Image = BelviVex.Resource1.go_previous;
            this.buttonPrevCategory.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonPrevCategory.Location = new Point(594, 537);
            this.buttonPrevCategory.Name = "buttonPrevCategory";
            this.buttonPrevCategory.Size = new Size(102, 30);
            this.buttonPrevCategory.TabIndex = 5;
            this.buttonPrevCategory.Text = "&Previous";
            this.buttonPrevCategory.Click += new EventHandler(this.buttonPrevCategory_Click);
            // 
            // labelParticipantIdValue
            // 
            this.labelParticipantIdValue.AutoSize = true;
            this.labelParticipantIdValue.Location = new Point(124, 14);
            this.labelParticipantIdValue.Name = "labelParticipantIdValue";
            this.labelParticipantIdValue.Size = new Size(16, 17);
            this.labelParticipantIdValue.TabIndex = 14;
            this.labelParticipantIdValue.Text = "1";
            // 
            // labelParticipantId
            // 
            this.labelParticipantId.AutoSize = true;
            this.labelParticipantId.Location = new Point(5, 14);
            this.labelParticipantId.Name = "labelParticipantId";
            this.labelParticipantId.Size = new Size(118, 17);
            this.labelParticipantId.TabIndex = 15;
            this.labelParticipantId.Text = "Identification No.:";
            // 
            // labelParticipantNameValue
            // 
            this.labelParticipantNameValue.AutoSize = true;
            this.labelParticipantNameValue.Location = new Point(124, 38);
            this.labelParticipantNameValue.Name = "labelParticipantNameValue";
            this.labelParticipantNameValue.Size = new Size(39, 17);
            this.labelParticipantNameValue.TabIndex = 16;
            this.labelParticipantNameValue.Text = "John";
            // 
            // labelParticipantName
            // 
            this.labelParticipantName.AutoSize = true;
            this.labelParticipantName.Location = new Point(4, 38);
            this.labelParticipantName.Name = "labelParticipantName";
            this.labelParticipantName.Size = new Size(51, 17);
            this.labelParticipantName.TabIndex = 17;
            this.labelParticipantName.Text = "Name:";
            // 
            // groupBox_IntervPlanHeader
            // 
            this.groupBox_IntervPlanHeader.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBox_IntervPlanHeader.Controls.Add(this.label_IntervPlanComments);
            this.groupBox_IntervPlanHeader.Controls.Add(this.textBox_Comments);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelParticipantNameValue);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelParticipantIdValue);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelParticipantName);
            this.groupBox_IntervPlanHeader.Controls.Add(this.labelParticipantId);
            this.groupBox_IntervPlanHeader.Location = new Point(6, 0);
            this.groupBox_IntervPlanHeader.Margin = new Padding(0);
            this.groupBox_IntervPlanHeader.Name = "groupBox_IntervPlanHeader";
            this.groupBox_IntervPlanHeader.Padding = new Padding(0);
            this.groupBox_IntervPlanHeader.Size = new Size(880, 133);
            this.groupBox_IntervPlanHeader.TabIndex = 1;
            this.groupBox_IntervPlanHeader.TabStop = false;
            // 
            // label_IntervPlanComments
            // 
            this.label_IntervPlanComments.AutoSize = true;
            this.label_IntervPlanComments.Location = new Point(4, 62);
            this.label_IntervPlanComments.Name = "label_IntervPlanComments";
            this.label_IntervPlanComments.Size = new Size(85, 17);
            this.label_IntervPlanComments.TabIndex = 20;
            this.label_IntervPlanComments.Text = "Comments:";
            // 
            // textBox_Comments
            // 
            this.textBox_Comments.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBox_Comments.Location = new Point(4, 84);
            this.textBox_Comments.Name = "textBox_Comments";
            this.textBox_Comments.Size = new Size(872, 39);
            this.textBox_Comments.TabIndex = 19;
            this.textBox_Comments.Leave += new EventHandler(this.textBox_Comments_Leave);
            // 
            // groupBox_IntervPlanDetailsContainer
            // 
            this.groupBox_IntervPlanDetailsContainer.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBox_IntervPlanDetailsContainer.Controls.Add(this.intervPlanDetailsContainer);
            this.groupBox_IntervPlanDetailsContainer.Location = new Point(6, 136);
            this.groupBox_IntervPlanDetailsContainer.Name = "groupBox_IntervPlanDetailsContainer";
            this.groupBox_IntervPlanDetailsContainer.Size = new Size(880, 395);
            this.groupBox_IntervPlanDetailsContainer.TabIndex = 14;
            this.groupBox_IntervPlanDetailsContainer.TabStop = false;
            // 
            // intervPlanDetailsContainer
            // 
            this.intervPlanDetailsContainer.BackColor = SystemColors.Control;
            this.intervPlanDetailsContainer.CustomDataTypesWereModified = false;
            this.intervPlanDetailsContainer.Dock = DockStyle.Fill;
            this.intervPlanDetailsContainer.Location = new Point(3, 22);
            this.intervPlanDetailsContainer.Name = "intervPlanDetailsContainer";
            this.intervPlanDetailsContainer.Size = new Size(874, 370);
            this.intervPlanDetailsContainer.TabIndex = 0;
            // 
            // IntervPlanDetailsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(892, 606);
            this.Controls.Add(this.groupBox_IntervPlanDetailsContainer);
            this.Controls.Add(this.groupBox_IntervPlanHeader);
            this.Controls.Add(this.buttonCloseForm);
            this.Controls.Add(this.buttonNextCategory);
            this.Controls.Add(this.buttonSavePlan);
            this.Controls.Add(this.buttonPrevCategory);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new Point(100, 100);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(700, 400);
            this.Name = "IntervPlanDetailsForm";
            this.Text = "Intervention Plan Details";
            this.groupBox_IntervPlanHeader.ResumeLayout(false);
            this.groupBox_IntervPlanHeader.PerformLayout();
            this.groupBox_IntervPlanDetailsContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public static IntervPlanDetailsForm OpenIntervPlanDetailsForm(int filteredCategoryInd, IntervPlanForm intervPlanForm)
        {
            return OpenIntervPlanDetailsForm(filteredCategoryInd, intervPlanForm, null, null);
        }

        public static IntervPlanDetailsForm OpenIntervPlanDetailsForm(int filteredCategoryInd, IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions)
        {
            return OpenIntervPlanDetailsForm(filteredCategoryInd, null, intervPlan, intervPlanFormsOptions);
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes, so the caller gets the form back only after
        /// it has closed. Any exception, including a failed load thrown by the constructor, yields
        /// null.
        /// </summary>
        protected static IntervPlanDetailsForm OpenIntervPlanDetailsForm(int filteredCategoryInd, IntervPlanForm intervPlanForm,
            IntervPlan intervPlan, IntervPlanFormsOptions intervPlanFormsOptions)
        {
            IntervPlanDetailsForm newForm = null;
            try
            {
                if (intervPlanForm != null)
                {
                    newForm = new IntervPlanDetailsForm(filteredCategoryInd, intervPlanForm);
                }
                else
                {
                    newForm = new IntervPlanDetailsForm(filteredCategoryInd, intervPlan, intervPlanFormsOptions);
                }
                newForm.ShowDialog();
            }
            catch (Exception)
            {
                return null;
            }
            return newForm;
        }

        /// <summary>
        /// Saves the whole plan, not just one category. Only after a successful save does the
        /// snapshot take the current values, so closing a standalone form keeps what was saved.
        /// </summary>
        public bool SaveCategoryValues(bool showConfirmationMessage)
        {
            if (IntervPlanQuestDao.SaveIntervPlanQuest(_currIntervPlan,
                _intervPlanFormsOptions.DatabaseType, null, null, showConfirmationMessage))
            {
                _intervPlanAsInDB.InitFrom(_currIntervPlan);
                return true;
            }
            return false;
        }

        private void CategoryPanelChanged(int categoryInd)
        {
            // -1 means no filter. Any other value shows a single category, so navigation is hidden
            // and the form counts as fully viewed.
            if (intervPlanDetailsContainer.FilteredLevel1CategoryInd != -1)
            {
                buttonPrevCategory.Visible = false;
                buttonNextCategory.Visible = false;
                _lastScreenWasViewed = true;
            }
            else
            {
                buttonPrevCategory.Visible = true;
                buttonNextCategory.Visible = true;
                // Indexes run from 0 to NumOfSubcategories - 1. For example, with 5 subcategories,
                // index 0 disables Previous and index 4 disables Next and marks the last screen as
                // seen.
                buttonPrevCategory.Enabled = (intervPlanDetailsContainer.CurrLevel1CategoryInd > 0);
                if (intervPlanDetailsContainer.CurrLevel1CategoryInd == _currIntervPlanSchema.RootCategorySchema.NumOfSubcategories - 1)
                {
                    buttonNextCategory.Enabled = false;
                    _lastScreenWasViewed = true;
                }
                else
                {
                    buttonNextCategory.Enabled = true;
                }
            }
        }

        private void GoToPrevScreen()
        {
            // Neither helper checks the range; they rely on CategoryPanelChanged disabling the
            // buttons at either end.
            intervPlanDetailsContainer.SelectCategoryPanel(intervPlanDetailsContainer.CurrLevel1CategoryInd - 1);
        }

        private void GoToNextScreen()
        {
            intervPlanDetailsContainer.SelectCategoryPanel(intervPlanDetailsContainer.CurrLevel1CategoryInd + 1);
        }

        private void buttonPrevCategory_Click(object sender, EventArgs e)
        {
            GoToPrevScreen();
        }

        private void buttonNextCategory_Click(object sender, EventArgs e)
        {
            GoToNextScreen();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            this.SaveCategoryValues(true);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Mono takes a form whose closing questions ended in an exception (a plan that cannot be saved) for one
            // that is closing already, and raises its closing events no more; Windows asks them again.
            System.Reflection.FieldInfo closeRaised = typeof(Form).GetField("close_raised",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // GetField returns null when the runtime's Form has no such private field, and then no
            // reset is attempted.
            if (closeRaised != null)
                closeRaised.SetValue(this, false);
            // The dialog result closes the dialog as Close() does on Windows; Mono ignores Close() while another
            // modal form is its active form (the plan window that opened this one, when it has the X focus).
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            bool _continue = true;
            bool goToNextScreen = false;
            
            // The prompt appears only if the user never reached the last panel and is not on it
            // now. Answering Yes cancels the close and moves one panel forward.
            if (!_lastScreenWasViewed && intervPlanDetailsContainer.CurrLevel1CategoryInd < _currIntervPlanSchema.RootCategorySchema.NumOfSubcategories - 1)
            {
                StringBuilder sb = new StringBuilder(2000);
                sb.Append("You did not reach the last screen! Would you like to continue to the next screen?");
                sb.Append(Environment.NewLine);
                sb.Append("Press Yes to go to next screen.");
                sb.Append(Environment.NewLine);
                sb.Append("Press No to exit the form.");
                DialogResult result = CustomMessageBox.Show(sb.ToString(), "Continue to next screen", MessageBoxButtons.YesNo);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    goToNextScreen = true;
                    _continue = false;
                }
            }
            if (!goToNextScreen)
            {
                if (_intervPlanForm == null)
                {
                    // The out value decides whether closing goes ahead. A form opened from a
                    // parent plan form skips this step, so _continue stays true unless Yes was
                    // chosen.
                    IntervPlanQuestDetailsContainer.TrySavePlanOnFormClosing(_currIntervPlan, this.SaveCategoryValues, out _continue);
                }
            }
            if (_continue)
            {
                if (_intervPlanForm == null)
                {
                    // The plan is reset to the last loaded or saved state, so unsaved edits are
                    // discarded and the plan is no longer marked dirty.
                    _currIntervPlan.InitFrom(_intervPlanAsInDB);
                    _currIntervPlan.IsDirty = false;
                }
                // The schema's category controls are released only when the form really closes,
                // never on a cancelled close.
                _currIntervPlanSchema.ReleaseCategorySchemaControls();
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
            }
            if (goToNextScreen)
            {
                // This runs after e.Cancel has been set, so the dialog stays open and moves to the
                // following panel.
                GoToNextScreen();
            }
        }

        private void InitControlsAtRuntime()
        {
            labelParticipantIdValue.Text = _currIntervPlan.ParticipantInfo.Id_Company.ToString();
            labelParticipantNameValue.Text = Settings.Settings.GenerateParticipantNameForInterForms(_currIntervPlan.ParticipantInfo);
            textBox_Comments.Text = _currIntervPlan.Comments;

            // The Save button is taken off the form, so saving happens only through the closing
            // path or by direct calls to SaveCategoryValues.
            buttonSavePlan.Parent.Controls.Remove(buttonSavePlan);

            // While the client height shrinks, the controls are anchored to the top so they keep
            // their positions instead of moving up with the bottom edge.
            groupBox_IntervPlanDetailsContainer.Anchor = ((AnchorStyles) (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            buttonPrevCategory.Anchor = ((AnchorStyles) (AnchorStyles.Top | AnchorStyles.Right));
            buttonNextCategory.Anchor = buttonPrevCategory.Anchor;
            buttonCloseForm.Anchor = buttonPrevCategory.Anchor;
            // The Close button joins the navigation row, using the same gap as between Previous
            // and Next: 801 + (699 - 696) = 804, at top 537.
            buttonCloseForm.Location = new Point(buttonNextCategory.Right + (buttonNextCategory.Left - buttonPrevCategory.Right), buttonNextCategory.Top);
            // The form is sized to end 10 pixels below the navigation row: 537 + 30 + 10 = 577.
            this.ClientSize = new Size(this.ClientSize.Width, buttonPrevCategory.Bottom + 10);

            // Restore correct anchors after form change.
            groupBox_IntervPlanDetailsContainer.Anchor |= AnchorStyles.Bottom;
            buttonPrevCategory.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            buttonNextCategory.Anchor = buttonPrevCategory.Anchor;
            buttonCloseForm.Anchor = buttonPrevCategory.Anchor;

            // The snapshot is a separate plan object, so later edits to the current plan do not
            // reach it until InitFrom is called again.
            _intervPlanAsInDB = new IntervPlan(_currIntervPlan.Id, _currIntervPlan.ParticipantInfo);
            _intervPlanAsInDB.InitFrom(_currIntervPlan);
        }

        private void textBox_Comments_Leave(object sender, EventArgs e)
        {
            textBox_Comments.Text = textBox_Comments.Text.Trim();
            // The comparison is case-sensitive, so a change in letter case alone still updates the
            // plan. The text is trimmed first, so only the trimmed value is stored.
            if (string.Compare(textBox_Comments.Text, _currIntervPlan.Comments, false) != 0)
            {
                _currIntervPlan.Comments = textBox_Comments.Text;
            }
        }

        #region Implementation of interface IntervPlanQuestFormsOptionsOwner

        /// <summary>
        /// The database connection options come from the plan's schema, not from the forms options.
        /// </summary>
        SpirolaDataProviderBase.DB.DBConnectionOptions IntervPlanQuestFormsOptionsOwner.DbConnectionOptions
        {
            get { return _currIntervPlanSchema.IntervDBConnOptions; }
        }

        #endregion
    }
}
