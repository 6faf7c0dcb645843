using System;
using System.ComponentModel;
using System.Windows.Forms;

using Base_Lib.Styles;

namespace Base_Lib.UserControls.GridViews
{
	/// <summary>
	/// Grid bound to a binding list of the type its subclass names; the subclass creates the
	/// columns, which InitializeDataGridView adds together with the shared grid styles.
	/// </summary>
	public abstract class NorvovikAdvancedDataGridView : DataGridView
	{
		protected int _firstRowIndex = -1;

		public NorvovikAdvancedDataGridView()
		{
		}

		protected abstract int NumOfColumns { get; }

		/// <summary>
		/// The list type the grid is bound to; DataSource accepts only lists of this type.
		/// </summary>
		protected abstract Type DataSourceType { get; }

		protected abstract DataGridViewColumn CreateDataGridViewColumn(int colInd);

		public abstract IBindingList CreateBindingListDataSource();

		/// <summary>
		/// Replaces the columns with the NumOfColumns columns the subclass creates.
		/// </summary>
		public void InitializeDataGridView(bool editOnEnter, bool rowHeadersVisible, bool useAlternatingRowsStyle,
			DataGridViewTriState columnHeadersWrapMode, DataGridViewStyles dataGridViewStyles)
		{
			NorvovikDataGridView_DEPRICATED.ApplyDataGridViewStyles(this, editOnEnter, rowHeadersVisible,
				useAlternatingRowsStyle, columnHeadersWrapMode, dataGridViewStyles);

			AutoGenerateColumns = false;
			// Mono's DataGridView gives an added column's cells to every row but the new row, then sizes
			// the auto-sized columns over all rows, the new row too: it is left out while columns are added.
			bool allowUserToAddRows = AllowUserToAddRows;
			AllowUserToAddRows = false;
			Columns.Clear();
			for (int colInd = 0; colInd < NumOfColumns; colInd++)
			{
				Columns.Add(CreateDataGridViewColumn(colInd));
			}
			AllowUserToAddRows = allowUserToAddRows;
		}

		protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
		{
			base.OnDataBindingComplete(e);
			// Mono sizes auto-sized columns when columns are added and on layout, not over the rows its
			// binding adds (bound once the grid's form is shown): a layout is asked for once they are bound.
			PerformLayout();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new IBindingList DataSource
		{
			get { return (IBindingList)base.DataSource; }
			set
			{
				if (value != null && !DataSourceType.IsAssignableFrom(value.GetType()))
				{
					throw new Exception(String.Format("Datasource type should be: {0}!", DataSourceType.ToString()));
				}
				base.DataSource = value;
			}
		}

		/// <summary>
		/// Index of the grid's first row in the whole list when the grid shows one page of it, or -1
		/// when the page is empty.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int FirstRowIndex
		{
			get { return _firstRowIndex; }
			set { _firstRowIndex = value; }
		}

		/// <summary>
		/// Selects only the given row and makes it the current one; indices outside the rows are
		/// ignored.
		/// </summary>
		public void SelectRow(int rowInd)
		{
			if (rowInd < 0 || rowInd >= Rows.Count)
			{
				return;
			}
			ClearSelection();
			Rows[rowInd].Selected = true;
			DataGridViewCell firstVisibleCell = null;
			foreach (DataGridViewCell cell in Rows[rowInd].Cells)
			{
				if (cell.Visible)
				{
					firstVisibleCell = cell;
					break;
				}
			}
			if (firstVisibleCell != null)
			{
				CurrentCell = firstVisibleCell;
			}
		}
	}
}
