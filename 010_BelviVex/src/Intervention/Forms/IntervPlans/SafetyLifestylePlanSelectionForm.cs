/*
 * Modal dialog that asks which intervention plan to print: the safety plan, the lifestyle plan, or
 * both. SelectTypeOfPlanToPrint shows it, blocks until it closes and then reads the choice stored
 * by the Ok handler. "Both" is preselected, and closing the window without pressing Ok returns the
 * default value.
 */
using System;
using System.Windows.Forms;
using Base_Lib.UserControls;
using BelviVex.Intervention.BOL.IntervPlans;

namespace BelviVex.Intervention.Forms.IntervPlans
{
    public class SafetyLifestylePlanSelectionForm : FormBase
    {
        private NorvovikGroupBox groupBox_Main;
        private NorvovikButton button_Ok;
        private NorvovikRadioButton radioButton_AllPlanQuestions;
        private NorvovikRadioButton radioButton_LifestylePlan;
        private NorvovikRadioButton radioButton_SafetyPlan;
        private NorvovikLabel_M label_AllPlanQuestions;
        private NorvovikLabel_M label_LifestylePlan;
        private NorvovikLabel_M label_SafetyPlan;

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Keeps AllCategories when the dialog is closed without Ok, since only button_Ok_Click
        /// changes it.
        /// </summary>
        protected InterventionPlanType _selectedInterventionPlanType = InterventionPlanType.AllCategories;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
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
            this.groupBox_Main = new Base_Lib.UserControls.NorvovikGroupBox();
            this.button_Ok = new Base_Lib.UserControls.NorvovikButton();
            this.radioButton_SafetyPlan = new Base_Lib.UserControls.NorvovikRadioButton();
            this.radioButton_LifestylePlan = new Base_Lib.UserControls.NorvovikRadioButton();
            this.radioButton_AllPlanQuestions = new Base_Lib.UserControls.NorvovikRadioButton();
            this.label_SafetyPlan = new Base_Lib.UserControls.NorvovikLabel_M();
            this.label_LifestylePlan = new Base_Lib.UserControls.NorvovikLabel_M();
            this.label_AllPlanQuestions = new Base_Lib.UserControls.NorvovikLabel_M();
            this.groupBox_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Main
            // 
            this.groupBox_Main.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_Main.Controls.Add(this.label_AllPlanQuestions);
            this.groupBox_Main.Controls.Add(this.label_LifestylePlan);
            this.groupBox_Main.Controls.Add(this.label_SafetyPlan);
            this.groupBox_Main.Controls.Add(this.radioButton_AllPlanQuestions);
            this.groupBox_Main.Controls.Add(this.radioButton_LifestylePlan);
            this.groupBox_Main.Controls.Add(this.radioButton_SafetyPlan);
            this.groupBox_Main.Location = new System.Drawing.Point(7, 8);
            this.groupBox_Main.Name = "groupBox_Main";
            this.groupBox_Main.Size = new System.Drawing.Size(354, 121);
            this.groupBox_Main.TabIndex = 0;
            this.groupBox_Main.TabStop = false;
            this.groupBox_Main.Text = "Select Type of Intervention Plan to Print";
            // 
            // button_Ok
            // 
            this.button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Ok.Location = new System.Drawing.Point(276, 135);
            this.button_Ok.Name = "button_Ok";
            this.button_Ok.Size = new System.Drawing.Size(85, 30);
            this.button_Ok.TabIndex = 1;
            this.button_Ok.Text = "Ok";
            this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
            // 
            // radioButton_SafetyPlan
            // 
            this.radioButton_SafetyPlan.AutoSize = true;
            this.radioButton_SafetyPlan.Location = new System.Drawing.Point(15, 33);
            this.radioButton_SafetyPlan.Name = "radioButton_SafetyPlan";
            this.radioButton_SafetyPlan.Size = new System.Drawing.Size(14, 13);
            this.radioButton_SafetyPlan.TabIndex = 0;
            this.radioButton_SafetyPlan.TabStop = true;
            this.radioButton_SafetyPlan.UseVisualStyleBackColor = true;
            // 
            // radioButton_LifestylePlan
            // 
            this.radioButton_LifestylePlan.AutoSize = true;
            this.radioButton_LifestylePlan.Location = new System.Drawing.Point(15, 61);
            this.radioButton_LifestylePlan.Name = "radioButton_LifestylePlan";
            this.radioButton_LifestylePlan.Size = new System.Drawing.Size(14, 13);
            this.radioButton_LifestylePlan.TabIndex = 1;
            this.radioButton_LifestylePlan.TabStop = true;
            this.radioButton_LifestylePlan.UseVisualStyleBackColor = true;
            // 
            // radioButton_AllPlanQuestions
            // 
            this.radioButton_AllPlanQuestions.AutoSize = true;
            this.radioButton_AllPlanQuestions.Location = new System.Drawing.Point(15, 89);
            this.radioButton_AllPlanQuestions.Name = "radioButton_AllPlanQuestions";
            this.radioButton_AllPlanQuestions.Size = new System.Drawing.Size(14, 13);
            this.radioButton_AllPlanQuestions.TabIndex = 2;
            this.radioButton_AllPlanQuestions.TabStop = true;
            this.radioButton_AllPlanQuestions.UseVisualStyleBackColor = true;
            // 
            // label_SafetyPlan
            // 
            this.label_SafetyPlan.AutoSize = true;
            this.label_SafetyPlan.Location = new System.Drawing.Point(41, 31);
            this.label_SafetyPlan.Name = "label_SafetyPlan";
            this.label_SafetyPlan.Size = new System.Drawing.Size(82, 17);
            this.label_SafetyPlan.TabIndex = 3;
            this.label_SafetyPlan.Text = "Safety Plan";
            // 
            // label_LifestylePlan
            // 
            this.label_LifestylePlan.AutoSize = true;
            this.label_LifestylePlan.Location = new System.Drawing.Point(41, 59);
            this.label_LifestylePlan.Name = "label_LifestylePlan";
            this.label_LifestylePlan.Size = new System.Drawing.Size(94, 17);
            this.label_LifestylePlan.TabIndex = 4;
            this.label_LifestylePlan.Text = "Lifestyle Plan";
            // 
            // label_AllPlanQuestions
            // 
            this.label_AllPlanQuestions.AutoSize = true;
            this.label_AllPlanQuestions.Location = new System.Drawing.Point(41, 87);
            this.label_AllPlanQuestions.Name = "label_AllPlanQuestions";
            this.label_AllPlanQuestions.Size = new System.Drawing.Size(38, 17);
            this.label_AllPlanQuestions.TabIndex = 5;
            this.label_AllPlanQuestions.Text = "Both";
            // 
            // SafetyLifestylePlanSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(368, 172);
            this.Controls.Add(this.button_Ok);
            this.Controls.Add(this.groupBox_Main);
            this.MaximumSize = new System.Drawing.Size(376, 206);
            this.MinimumSize = new System.Drawing.Size(376, 206);
            this.Name = "SafetyLifestylePlanSelectionForm";
            this.Text = "Type of Intervention Plan to Print";
            this.groupBox_Main.ResumeLayout(false);
            this.groupBox_Main.PerformLayout();
            this.ResumeLayout(false);
        }

        public SafetyLifestylePlanSelectionForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must come after InitializeComponent, because it uses the radio buttons created
            // there.
            InitControlsAtRuntime();
        }

        public static InterventionPlanType SelectTypeOfPlanToPrint()
        {
            // ShowDialog will return only after the form has closed,
            // therefore we can take the result directly
            var selectionForm = new SafetyLifestylePlanSelectionForm();
            selectionForm.ShowDialog();
            // ShowDialog does not dispose the form, so the field can still be read after it
            // closes.
            return selectionForm._selectedInterventionPlanType;
        }

        #region AbstractForm Implementation

        protected override bool ShouldHideOpeningForm
        {
            get { return false; }
        }

        #endregion

        public void InitControlsAtRuntime()
        {
            radioButton_AllPlanQuestions.Checked = true;
        }


        private void button_Ok_Click(object sender, EventArgs e)
        {
            // Any state other than Safety or Lifestyle being checked, including "Both", maps to
            // AllCategories.
            if (radioButton_SafetyPlan.Checked)
            {
                _selectedInterventionPlanType = InterventionPlanType.SafetyPlan;
            }
            else if (radioButton_LifestylePlan.Checked)
            {
                _selectedInterventionPlanType = InterventionPlanType.LifestylePlan;
            }
            else
            {
                _selectedInterventionPlanType = InterventionPlanType.AllCategories;
            }
            Close();
        }
    }
}
