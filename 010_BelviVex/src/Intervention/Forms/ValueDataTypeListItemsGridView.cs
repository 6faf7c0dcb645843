/*
 * Shows custom list items in a read-only grid with full-row, single-row selection: a text column
 * holds each item's name, and two button columns sit beside it. The Columns enum defines the
 * column set. The constructor caches its values, and the overridden NumOfColumns and
 * CreateDataGridViewColumn turn each value into a column. InitCustomDataTypeListItemsGridView
 * applies the grid settings and binds an empty ValueDataTypeListItemsDataSource through the typed
 * DataSource property.
 */
namespace BelviVex.Intervention.Forms
{
    using System;
    using System.ComponentModel;
    using Base_Lib;
    using System.Windows.Forms;
    using static BelviVex.Intervention.BOL.CustomDataType;
    using Base_Lib.UserControls.GridViews;

    public class ValueDataTypeListItemsGridView : NorvovikAdvancedDataGridView
    {
        private Columns[] _columns;
        private ValueDataTypeListItemsDataSource _dataSource;

        public ValueDataTypeListItemsGridView()
        {
            // Enum.GetValues returns the values sorted by their numbers, so index 0 is
            // ListItemName, 1 is ModifyButton and 2 is DeleteButton; renumbering the enum reorders
            // the columns.
            _columns =
                (Columns[])Enum.GetValues(typeof(Columns));
        }

        public void InitCustomDataTypeListItemsGridView()
        {
            InitializeDataGridView(
                true,
                false,
                false,
                DataGridViewTriState.True,
                Base_Lib.Styles.ControlStyles.DataGridViewStylesWithMediumFonts);

            // With programmatic editing and read-only columns, users cannot type into cells; only
            // code can change them.
            EditMode = DataGridViewEditMode.EditProgrammatically;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = false;
            MultiSelect = false;
            SelectionMode =
                DataGridViewSelectionMode.FullRowSelect;
            // Going through the typed property keeps _dataSource and base.DataSource pointing at
            // the same list.
            DataSource = new ValueDataTypeListItemsDataSource();
        }

        protected override int NumOfColumns
        {
            get { return _columns.Length; }
        }

        protected override DataGridViewColumn 
            CreateDataGridViewColumn(int colInd)
        {
            DataGridViewColumn dataGridViewColumn;
            DataGridViewTextBoxColumn tempTxtCol = null;
            DataGridViewButtonColumn tempBtnCol = null;

            // colInd must be below NumOfColumns, here 3, or the array lookup throws
            // IndexOutOfRangeException.
            Columns col = _columns[colInd];

            if (col == Columns.ListItemName)
            {
                tempTxtCol = new DataGridViewTextBoxColumn();
                dataGridViewColumn = tempTxtCol;

                // WinForms binds this column to the CustomListItem property named ListItemName.
                dataGridViewColumn.DataPropertyName =
                    col.ToString();

                dataGridViewColumn.AutoSizeMode =
                    DataGridViewAutoSizeColumnMode.Fill;

                dataGridViewColumn.HeaderText =
                    HelperFunctions.EnumToString(col);
            }
            else
            {
                tempBtnCol = new DataGridViewButtonColumn();
                dataGridViewColumn = tempBtnCol;

                // The button columns have no DataPropertyName, so with UseColumnTextForButtonValue
                // every cell shows this column text.
                tempBtnCol.Text =
                    HelperFunctions.EnumToString(col);

                tempBtnCol.UseColumnTextForButtonValue = true;
                dataGridViewColumn.AutoSizeMode =
                    DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            }

            dataGridViewColumn.ReadOnly = true;
            return dataGridViewColumn;
        }

        protected override Type DataSourceType
        {
            get { return typeof(ValueDataTypeListItemsDataSource); }
        }

        /// <summary>
        /// This property hides the base DataSource with a typed one, and the attributes keep the
        /// designer from showing or serializing it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(
            DesignerSerializationVisibility.Hidden)]
        public ValueDataTypeListItemsDataSource DataSource
        {
            get { return _dataSource; }

            set
            {
                _dataSource = value;
                base.DataSource = _dataSource;
            }
        }

        /// <summary>
        /// Returns a new, empty list of the type that DataSourceType reports.
        /// </summary>
        public override IBindingList CreateBindingListDataSource()
        {
            return new ValueDataTypeListItemsDataSource();
        }

        public enum Columns
        {
            [Description("Value")]
            ListItemName = 0,

            [Description("Modify")]
            ModifyButton = 1,

            [Description("Delete")]
            DeleteButton = 2
        }
    }

    public class ValueDataTypeListItemsDataSource :
        BindingList<CustomListItem>
    {
        public ValueDataTypeListItemsDataSource()
        {
        }
    }
}
