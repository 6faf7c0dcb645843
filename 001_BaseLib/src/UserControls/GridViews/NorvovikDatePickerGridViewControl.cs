/*
 * A date picker that works as a grid editing control and exchanges its date with the grid as short
 * date text. Reading the formatted value formats Value with the current culture's short date
 * pattern. Writing it parses the text with HelperFunctions.TryParseDate and leaves Value unchanged
 * if parsing fails. The row index, column index and changed flag the grid uses are simply stored
 * here.
 */
using System;
using System.Windows.Forms;
using Base_Lib.Styles;

namespace Base_Lib.UserControls.GridViews {
	/// <summary>
	/// This class exposes its base DateTimePicker and adds to it implementation of IDataGridViewEditingControl interface
	/// </summary>

	public class NorvovikDatePickerGridViewControl : NorvovikDateTimePicker, INorvovikDateTimeGridViewEditingControl {
		protected DataGridView _dataGridView;
		protected int _editingControlColIndex;
		protected int _rowIndex;
		protected bool _editingControlValueChanged;

		public NorvovikDatePickerGridViewControl() : base() {
		}

		#region IDataGridViewEditingControl Members

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
		}

		public DataGridView EditingControlDataGridView {
			get { return _dataGridView; }
			set { _dataGridView = value; }
		}

		/// <summary>
		/// The grid reads and writes this value as text, while the picker itself holds a DateTime.
		/// </summary>
		public object EditingControlFormattedValue {
			get {
				return this.Value.ToShortDateString();
			}
			set {
				DateTime dateTime;
				if (HelperFunctions.TryParseDate(value.ToString(), out dateTime)) {
					Value = dateTime;
				}
			}
		}

		public int EditingControlColIndex {
			get { return _editingControlColIndex; }
			set { _editingControlColIndex = value; }
		}

		public int EditingControlRowIndex {
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		public bool EditingControlValueChanged {
			get { return _editingControlValueChanged; }
			set { _editingControlValueChanged = value; }
		}

		/// <summary>
		/// Arrows, Return and Cancel stay in the picker; every other key goes to the grid, whatever
		/// dataGridViewWantsInputKey says.
		/// </summary>
		bool IDataGridViewEditingControl.EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) {
			switch (keyData & Keys.KeyCode) {
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Return:
				case Keys.Cancel:
					return true;
				default:
					return false;
			}
		}

		//Returns the cursor for the editing panel.
		Cursor IDataGridViewEditingControl.EditingPanelCursor {
			get { return base.Cursor; }
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
			return EditingControlFormattedValue;
		}

		void IDataGridViewEditingControl.PrepareEditingControlForEdit(bool selectAll) {
		}

		bool IDataGridViewEditingControl.RepositionEditingControlOnValueChange {
			get { return false; }
		}

		#endregion

	}
}
