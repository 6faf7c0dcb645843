/*
 * Editing-control contract for grid date controls, adding access to the column index and text.
 */
using System.Windows.Forms;

namespace Base_Lib.UserControls.GridViews {
	public interface INorvovikDateTimeGridViewEditingControl :IDataGridViewEditingControl {
		int EditingControlColIndex { get; set; }
		string Text { get; set; }
	}
}
