/*
 * A button column whose cells ask a row-index callback whether to draw themselves enabled or
 * disabled.
 */
using System.Windows.Forms;

namespace Base_Lib.UserControls.GridViews {
	public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn {
		public DataGridViewDisableButtonColumn(DataGridViewDisableButtonCell.IsButtonEnabledDelegate isButtonEnabled) {
			this.CellTemplate = new DataGridViewDisableButtonCell(isButtonEnabled);
		}
	}
}
