/*
 * Modal dialog that asks for a questionnaire completion deadline, with the date picker prefilled
 * from a caller-supplied date. The static opener builds the form, blocks on ShowDialog, and
 * returns the closed form so the caller can read DateIsPicked and PickedDate. Ok copies the picker
 * value and sets the flag; Cancel only closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelviVex.Intervention;
using Base_Lib;
using Base_Lib.UserControls;


namespace BelviVex.Intervention.Forms.Questionnaires {
    public class DatePickerForQuestToBeCompletedDateForm : FormBase {

        #region Data
        #region Controls
        private System.ComponentModel.IContainer components = null;
        private NorvovikDateTimePicker dateTimePicker;
        private NorvovikLabel_M label_QuestionnaireCompletionDeadline;
        private NorvovikButton button_Ok;
        private NorvovikButton button_Cancel;
        #endregion //controls
        #region Data
        protected bool _dateIsPicked = false;
        protected DateTime _pickedDate;
        #endregion //data
        #endregion //data

        #region Dispose, initialize controls
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.dateTimePicker = new Base_Lib.UserControls.NorvovikDateTimePicker();
            this.label_QuestionnaireCompletionDeadline = new Base_Lib.UserControls.NorvovikLabel_M();
            this.button_Ok = new Base_Lib.UserControls.NorvovikButton();
            this.button_Cancel = new Base_Lib.UserControls.NorvovikButton();
            this.SuspendLayout();
            // 
            // dateTimePicker
            // 
            this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker.Location = new System.Drawing.Point(306, 12);
            this.dateTimePicker.Name = "dateTimePicker";
            this.dateTimePicker.Size = new System.Drawing.Size(118, 24);
            this.dateTimePicker.TabIndex = 0;
            // 
            // label_QuestionnaireCompletionDeadline
            // 
            this.label_QuestionnaireCompletionDeadline.Location = new System.Drawing.Point(14, 9);
            this.label_QuestionnaireCompletionDeadline.Name = "label_QuestionnaireCompletionDeadline";
            this.label_QuestionnaireCompletionDeadline.Size = new System.Drawing.Size(286, 44);
            this.label_QuestionnaireCompletionDeadline.TabIndex = 1;
            this.label_QuestionnaireCompletionDeadline.Text = "Please pick the date, by which the questionnaire should be completed";
            // 
            // button_Ok
            // 
            this.button_Ok.Location = new System.Drawing.Point(143, 58);
            this.button_Ok.Name = "button_Ok";
            this.button_Ok.Size = new System.Drawing.Size(83, 30);
            this.button_Ok.TabIndex = 2;
            this.button_Ok.Text = "Ok";
            this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(232, 58);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(83, 30);
            this.button_Cancel.TabIndex = 3;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // DatePickerForQuestToBeCompletedDateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 96);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Ok);
            this.Controls.Add(this.label_QuestionnaireCompletionDeadline);
            this.Controls.Add(this.dateTimePicker);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(448, 130);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(448, 130);
            this.Name = "DatePickerForQuestToBeCompletedDateForm";
            this.Text = "Questionnaire completion deadline";
            this.ResumeLayout(false);

        }
        #endregion //dispose, init

        #region Constructors
        /// <summary>
        /// Protected, so callers outside subclasses go through the static opener; both the stored
        /// date and the picker start at initialDate.
        /// </summary>
        protected DatePickerForQuestToBeCompletedDateForm(DateTime initialDate) {
            this.InitializeComponent();

            this._pickedDate = initialDate;
            this.dateTimePicker.Value = this._pickedDate;
        }
        #endregion //Constructors

        #region Show dialog to pick a date
        public static DatePickerForQuestToBeCompletedDateForm OpenDatePickerForQuestToBeCompletedDateForm(DateTime initialDate) {
            DatePickerForQuestToBeCompletedDateForm form = new DatePickerForQuestToBeCompletedDateForm(initialDate);
            // ShowDialog blocks until a button closes the form, so the returned form already holds
            // the final result.
            form.ShowDialog();
            return form;
        }
        #endregion //show dialog to pick a date

        #region Events handlers
        private void button_Ok_Click(object sender, EventArgs e) {
            // Only this handler overwrites _pickedDate; until then it still equals initialDate.
            this._pickedDate = this.dateTimePicker.Value;
            this._dateIsPicked = true;
            this.Close();
        }

        /// <summary>
        /// DateIsPicked stays false here while PickedDate keeps the initial date, so callers must
        /// check the flag first.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e) {
            this.Close();
        }
        #endregion //events

        #region Properties
        protected override bool ShouldHideOpeningForm { get { return false; } }

        public bool DateIsPicked { get { return this._dateIsPicked;} }
        public DateTime PickedDate { get { return this._pickedDate;} }
        #endregion //Properties
    }//CLASS
}
