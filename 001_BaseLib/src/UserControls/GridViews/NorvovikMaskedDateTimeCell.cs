using System;
using System.Windows.Forms;
using System.ComponentModel;
using Base_Lib.Styles;
using Base_Lib.Settings;

namespace Base_Lib.UserControls.GridViews {
	#region NorvovikDateTimeCell class
	/// <summary>
	/// Both subclasses store the date as a string; only the editing control differs.
	/// </summary>
	public abstract class NorvovikDateTimeCell : DataGridViewTextBoxCell {
		protected NorvovikDatePickerGridViewControl _datePickerGridViewControl;
		protected NorvovikMaskedDateTimeGridViewTextBox _maskedDateTimeGridViewTextBox;

		protected abstract bool IsDatePickerCell { get; }

		/// <summary>
		/// A null edited value is treated as an empty string before parsing.
		/// </summary>
		public HelperFunctions.DateValidityStatus GetCurrDateStr(out string currDateToStr) {
			string currValue = EditedFormattedValue == null ? string.Empty : EditedFormattedValue.ToString();
			DateTime date; int? day, month, year;
			return HelperFunctions.TryParseDate(currValue, out date, out currDateToStr, out year, out month, out day);
		}

		#region DataGridViewCell overrides
		public override Type EditType {
			get {
				if (IsDatePickerCell) {
					return typeof(NorvovikDatePickerGridViewControl);
				} else {
					return typeof(NorvovikMaskedDateTimeGridViewTextBox);
				}
			}
		}

		public override Type ValueType {
			get {
				return typeof(string);
			}
		}

		/// <summary>
		/// A negative row index means a call that is not starting an edit, so no editing control is
		/// set up.
		/// </summary>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			if (rowIndex < 0) {
				/// Row index < 0 means that this call is coming from DataGridView::NotifyCurrentCellDirty or
				/// DataGridView::EndCellEdit
				return;
			}
			// Both references are cleared first so that only the control for this edit remains
			// non-null afterwards.
			_datePickerGridViewControl = null;
			_maskedDateTimeGridViewTextBox = null;

			//Set the value of the editing control to the current cell value.
			// Mono's text box cell puts its own text box in place of the grid's editing control (of EditType):
			// there it is left out (Mono's DataGridViewCell only checks that the grid has an editing control).
			if (Type.GetType("Mono.Runtime") == null)
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

			INorvovikDateTimeGridViewEditingControl dateTimeGridViewEditingControl = null;
			if (IsDatePickerCell) {
				_datePickerGridViewControl = (NorvovikDatePickerGridViewControl)DataGridView.EditingControl;
				dateTimeGridViewEditingControl = _datePickerGridViewControl;
			} else {
				_maskedDateTimeGridViewTextBox = (NorvovikMaskedDateTimeGridViewTextBox)DataGridView.EditingControl;
				// Within the grid a wrong date must not trap focus in the text box.
				_maskedDateTimeGridViewTextBox.StayOnControlIfWrongDate = false;
				_maskedDateTimeGridViewTextBox.DisplayName = DataGridView.Columns[ColumnIndex].HeaderText;
				dateTimeGridViewEditingControl = _maskedDateTimeGridViewTextBox;
			}
			dateTimeGridViewEditingControl.EditingControlColIndex = ColumnIndex;

			DateTime date; int? day, month, year;
			string currDateToStr;
			// since the input valuse of DataGridView is a string value, we may have to reformat it to
			// the acceptable format of the particular DateTimeEditingControl (masked text box or datapicker)
			
			if(Value == null || (Value.ToString() == string.Empty) ||
				(HelperFunctions.TryParseDate(Value.ToString(), out date, out currDateToStr,
					out year, out month, out day) != HelperFunctions.DateValidityStatus.Valid)) {
					// A null, empty or invalid value becomes an empty string, so the editor starts
					// blank rather than showing unparsable text.
					currDateToStr = string.Empty;
			}
			if(_maskedDateTimeGridViewTextBox != null) {
				_maskedDateTimeGridViewTextBox.CurrDateToStr = currDateToStr;
			} else if(_datePickerGridViewControl != null) {
				_datePickerGridViewControl.Text = currDateToStr;
			}
		}
		#endregion
	}
	#endregion	// NorvovikDateTimeCell class


	#region NorvovikDatePickerCell class
	public class NorvovikDatePickerCell : NorvovikDateTimeCell {
		protected override bool IsDatePickerCell { get { return true; } }
	}
	#endregion	// NorvovikDatePickerCell class

	#region NorvovikMaskedDateTextCell class
	public class NorvovikMaskedDateTextCell : NorvovikDateTimeCell {
		protected override bool IsDatePickerCell { get { return false; } }
	}
	#endregion // NorvovikMaskedDateTextCell class
}
