using System;
using System.Windows.Forms;
using Base_Lib.Styles;

namespace Base_Lib.UserControls.GridViews {
	/// <summary>
	/// This class exposes its base MaskedTextBox and adds to it implementation of IDataGridViewEditingControl interface
	/// </summary>
	public class NorvovikMaskedDateTimeGridViewTextBox : NorvovikMaskedDateTimeTextBox, INorvovikDateTimeGridViewEditingControl {
		protected DataGridView _dataGridView;
		protected int _editingControlColIndex;
		protected int _rowIndex;
		protected bool _editingControlValueChanged;

		public NorvovikMaskedDateTimeGridViewTextBox() : base() {
		}

		/// <summary>
		/// A negative row index means the control is not editing a cell, so base focus handling,
		/// including any date check, is skipped.
		/// </summary>
		protected override void OnLostFocus(EventArgs e) {
			if (EditingControlRowIndex < 0) {
				///Row index < 0 means that this cell is not being edited, since we moved the mouse on a differant cell
				/// In all other cases, rowIndex will either be equal 0 (empty cell) or some number greater than 0 (non-empty cells)
				return;
			}
			base.OnLostFocus(e);
		}

		#region IDataGridViewEditingControl Members

		void IDataGridViewEditingControl.ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
		}

		public DataGridView EditingControlDataGridView {
			get { return _dataGridView; }
			set { _dataGridView = value; }
		}

		/// <summary>
		/// A null or non-string value clears the text rather than failing.
		/// </summary>
		public object EditingControlFormattedValue {
			get { return Text; }
			set {
				string strValue = value as string;
				Text = strValue == null ? string.Empty : strValue;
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
		/// Unlike the date picker, Return is not kept here, so the grid receives it and can commit
		/// the edit.
		/// </summary>
		bool IDataGridViewEditingControl.EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) {
			switch (keyData & Keys.KeyCode) {
				case Keys.Left:
				case Keys.Right:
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

		/// <summary>
		/// Mono's grid does not focus its editing control (it passes its keys on), so the box's date check on
		/// losing focus would never run: it takes the focus when its grid has it, as the .NET grid gives it.
		/// </summary>
		void IDataGridViewEditingControl.PrepareEditingControlForEdit(bool selectAll) {
			if (_dataGridView.Focused)
				Focus();
		}

		bool IDataGridViewEditingControl.RepositionEditingControlOnValueChange {
			get { return false; }
		}

		#endregion
		
	}
}
