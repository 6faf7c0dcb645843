/*
 * A grid check-box column that stores cell values as the strings "X" and empty instead of
 * booleans, and lets a callback veto each change. The column gives its callback to the template
 * cell, and each cloned cell copies it. When editing begins, the cell passes it on to the check
 * box editing control. That control calls the callback on each check change with the row and new
 * state. If the handler sets Cancel, the change is undone without calling back again; otherwise
 * the grid is told the cell is dirty.
 */
using System;
using System.Windows.Forms;

namespace Base_Lib.UserControls.GridViews {
	#region NorvovikDataGridViewCheckBoxColumn class

	public class NorvovikDataGridViewCheckBoxColumn : DataGridViewColumn {
		public class CheckedChangedEventArgs : EventArgs {
			protected bool _newCheckedValue, _cancel = false;
			protected int _rowIndex;

			public bool NewCheckedValue { get { return _newCheckedValue; } }
			public int RowIndex { get { return _rowIndex; } }
			public bool Cancel { get { return _cancel; } set { _cancel = value; } }

			public CheckedChangedEventArgs(int rowIndex, bool newCheckedValue) {
				_newCheckedValue = newCheckedValue;
				_rowIndex = rowIndex;
			}
		}
		public delegate void CheckedStateChangedDelegate(CheckedChangedEventArgs e);

		#region NorvovikDataGridViewCheckBoxColumn members

		protected CheckedStateChangedDelegate CheckedStateChanged;
		/// <summary>
		/// The callback is stored in the field before the template cell receives it, so a template
		/// assigned later through CellTemplate also gets it.
		/// </summary>
		public NorvovikDataGridViewCheckBoxColumn(CheckedStateChangedDelegate CheckedStateChanged) : base(new NorvovikDataGridViewCheckBoxCell()) {
			this.CheckedStateChanged = CheckedStateChanged;
			((NorvovikDataGridViewCheckBoxCell)CellTemplate).CheckedStateChanged = CheckedStateChanged;
		}

		public override DataGridViewCell CellTemplate {
			get {
				return base.CellTemplate;
			}
			// Any other cell type is rejected with InvalidCastException; null is passed through
			// and clears the template.
			set {
				// Ensure that the cell used for the template is a NorvovikDataGridViewCheckBoxCell.
				NorvovikDataGridViewCheckBoxCell norvovikCheckBoxCell = null;
				if (value != null) {
					norvovikCheckBoxCell = value as NorvovikDataGridViewCheckBoxCell;
					if (norvovikCheckBoxCell == null) {
						throw new InvalidCastException("Must be a NorvovikDataGridViewCheckBoxCell");
					}
					norvovikCheckBoxCell.CheckedStateChanged = CheckedStateChanged;
				}
				// Store a reference to the NorvovikDataGridViewCheckBoxCell used as the cell template.
				base.CellTemplate = norvovikCheckBoxCell;
			}
		}
		#endregion
	}
	#endregion NorvovikDataGridViewCheckBoxColumn class

	#region NorvovikDataGridViewCheckBoxCell class

	public class NorvovikDataGridViewCheckBoxCell : DataGridViewCheckBoxCell {
		protected NorvovikDataGridViewCheckBoxColumn.CheckedStateChangedDelegate _checkedStateChanged;

		public NorvovikDataGridViewCheckBoxColumn.CheckedStateChangedDelegate CheckedStateChanged {
			get { return _checkedStateChanged; }
			set { _checkedStateChanged = value; }
		}

		public NorvovikDataGridViewCheckBoxCell() {
			// Checked and unchecked are stored as "X" and empty. EditingControlFormattedValue and
			// InitializeEditingControl rely on these same strings.
			TrueValue = "X";
			FalseValue = string.Empty;
			FlatStyle = FlatStyle.Standard;
		}

		/// <summary>
		/// The callback is copied because the grid clones the template cell for each new row.
		/// </summary>
		public override object Clone() {
			NorvovikDataGridViewCheckBoxCell cell = (NorvovikDataGridViewCheckBoxCell)base.Clone();
			cell.CheckedStateChanged = CheckedStateChanged;
			return cell;
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, 
			DataGridViewCellStyle dataGridViewCellStyle) {
			
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// The grid creates this control from EditType. Its state is read from the stored
			// string, so any value other than "X" shows as unchecked.
			NorvovikCheckBoxEditingControl checkBox = DataGridView.EditingControl as NorvovikCheckBoxEditingControl;
			checkBox.Checked = ((this.Value as string) == "X") ? true : false;
			checkBox.CheckedStateChanged = CheckedStateChanged;
		}

		public override Type EditType {
			get {
				return typeof(NorvovikCheckBoxEditingControl);
			}
		}

		public override Type ValueType {
			get {
				return typeof(string);
			}
		}

		/// <summary>
		/// New rows start unchecked.
		/// </summary>
		public override object DefaultNewRowValue {
			get {
				return FalseValue;
			}
		}
	}
	#endregion NorvovikDataGridViewCheckBoxCell class

	#region NorvovikCheckBoxEditingControl class
	internal class NorvovikCheckBoxEditingControl : CheckBox, IDataGridViewEditingControl {

		protected NorvovikDataGridViewCheckBoxColumn.CheckedStateChangedDelegate _checkedStateChanged;
		public NorvovikDataGridViewCheckBoxColumn.CheckedStateChangedDelegate CheckedStateChanged {
			get { return _checkedStateChanged; }
			set { _checkedStateChanged = value; }
		}

		protected int _rowIndex;
		protected DataGridView _dataGridView;
		
		public NorvovikCheckBoxEditingControl() {
			Text = "";
		}

		#region IDataGridViewEditingControl Members
		/// <summary>
		/// The setter does nothing; the formatted value is derived only from Checked.
		/// </summary>
		public object EditingControlFormattedValue {
			get {
				return Checked ? "X" : string.Empty;
			}
			set {
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
			return EditingControlFormattedValue;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
		}

		public int EditingControlRowIndex {
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		/// <summary>
		/// Arrow keys stay in the check box; other keys go to it only when the grid does not want
		/// them.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
			switch (key & Keys.KeyCode) {
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}

		public void PrepareEditingControlForEdit(bool selectAll) {
		}

		public bool RepositionEditingControlOnValueChange {
			get { return false; }
		}

		public DataGridView EditingControlDataGridView {
			get { return _dataGridView; }
			set { _dataGridView = value; }
		}

		public bool EditingControlValueChanged {
			get { return _valueChanged; }
			set { _valueChanged = value; }
		}

		public Cursor EditingPanelCursor {
			get { return base.Cursor; }
		}

		protected bool _disableEvents = false;
		protected bool _valueChanged = false;
		protected override void OnCheckedChanged(EventArgs e) {
			base.OnCheckedChanged(e);
			// _disableEvents is set while a cancelled change is reverted, so that reverse toggle
			// neither calls back nor marks the cell dirty.
			if(_disableEvents) return;
			if (CheckedStateChanged != null) {
				NorvovikDataGridViewCheckBoxColumn.CheckedChangedEventArgs checkChngArgs = 
					new NorvovikDataGridViewCheckBoxColumn.CheckedChangedEventArgs(EditingControlRowIndex, Checked);
				CheckedStateChanged(checkChngArgs);
				if (checkChngArgs.Cancel) {
					_disableEvents = true;
					Checked = !Checked;
					_disableEvents = false;
					return;
				}
			}
			// Marking the current cell dirty lets the grid commit the new "X" or empty value.
			_valueChanged = true;
			if (_dataGridView != null) {
				_dataGridView.NotifyCurrentCellDirty(true);
			}
		}
		#endregion
	}
	#endregion //NorvovikCheckBoxEditingControl class
}
