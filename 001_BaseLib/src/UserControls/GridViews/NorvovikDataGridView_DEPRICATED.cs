using System.Windows.Forms;

using Base_Lib.Styles;

namespace Base_Lib.UserControls.GridViews
{
	/// <summary>
	/// Grid whose columns and data source are set up by its user; InitializeDataGridView gives it
	/// the shared grid styles.
	/// </summary>
	public class NorvovikDataGridView_DEPRICATED : DataGridView
	{
		public NorvovikDataGridView_DEPRICATED()
		{
		}

		/// <summary>
		/// Mono leaves UseColumnTextForLinkValue out when it makes a row's cells from the column's cell
		/// template, so the cells of such link columns are given the column's text here.
		/// </summary>
		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			base.OnCellFormatting(e);
			DataGridViewLinkColumn lnkColumn = e.ColumnIndex >= 0 ? Columns[e.ColumnIndex] as DataGridViewLinkColumn : null;
			if (lnkColumn != null && lnkColumn.UseColumnTextForLinkValue)
				e.Value = lnkColumn.Text;
		}

		public void InitializeDataGridView(bool editOnEnter, bool rowHeadersVisible, bool useAlternatingRowsStyle,
			DataGridViewTriState columnHeadersWrapMode, DataGridViewStyles dataGridViewStyles)
		{
			ApplyDataGridViewStyles(this, editOnEnter, rowHeadersVisible, useAlternatingRowsStyle, columnHeadersWrapMode, dataGridViewStyles);
		}

		/// <summary>
		/// Alternate rows keep the cells' colours unless useAlternatingRowsStyle is set.
		/// </summary>
		internal static void ApplyDataGridViewStyles(DataGridView gridView, bool editOnEnter, bool rowHeadersVisible,
			bool useAlternatingRowsStyle, DataGridViewTriState columnHeadersWrapMode, DataGridViewStyles dataGridViewStyles)
		{
			if (editOnEnter)
			{
				gridView.EditMode = DataGridViewEditMode.EditOnEnter;
			}
			gridView.RowHeadersVisible = rowHeadersVisible;

			// Without this the header colours of the style are replaced by the visual style's.
			gridView.EnableHeadersVisualStyles = false;
			gridView.ColumnHeadersDefaultCellStyle.Font = dataGridViewStyles.ColumnHeadersStyle.Font;
			gridView.ColumnHeadersDefaultCellStyle.ForeColor = dataGridViewStyles.ColumnHeadersStyle.ForegroundColor;
			gridView.ColumnHeadersDefaultCellStyle.WrapMode = columnHeadersWrapMode;
			gridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;

			gridView.DefaultCellStyle.Font = dataGridViewStyles.CellsStyle.Font;
			gridView.DefaultCellStyle.ForeColor = dataGridViewStyles.CellsStyle.ForegroundColor;
			gridView.DefaultCellStyle.BackColor = dataGridViewStyles.CellsStyle.BackgroundColor;
			gridView.DefaultCellStyle.SelectionForeColor = dataGridViewStyles.SelectedCellsStyle.ForegroundColor;
			gridView.DefaultCellStyle.SelectionBackColor = dataGridViewStyles.SelectedCellsStyle.BackgroundColor;
			if (useAlternatingRowsStyle)
			{
				gridView.AlternatingRowsDefaultCellStyle.ForeColor = dataGridViewStyles.AlternativeCellsStyle.ForegroundColor;
				gridView.AlternatingRowsDefaultCellStyle.BackColor = dataGridViewStyles.AlternativeCellsStyle.BackgroundColor;
			}
			gridView.RowTemplate.Height = dataGridViewStyles.RowHeight;
		}
	}
}
