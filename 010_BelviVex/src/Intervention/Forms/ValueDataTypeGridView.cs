/*
 * Shows custom data types in a grid in one of two layouts. The first is a create/modify layout
 * with a name column plus Modify and Delete button columns. The second is a category layout with a
 * check box column and a name column, used to choose a category schema's value type.
 * InitValueDataTypeGridView must be called first: it fixes the layout in _columnNames, sets up the
 * base grid, binds a new DataSource_DataTypes list and fills it from the CustomDataTypes
 * collection. Rows are ValueDataTypeGridViewObj wrappers, and clicks on data cells are raised
 * again through CellClick with the clicked ColumnNames value attached.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using Base_Lib;
using Base_Lib.Styles;
using Base_Lib.UserControls.GridViews;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    public partial class ValueDataTypeGridView : NorvovikAdvancedDataGridView
    {
        #region CellClick Event Handling
        public delegate void ValueDataTypeGridViewCellEventHandler(Object sender, ValueDataTypeGridViewCellEventArgs e);
        /// <summary>
        /// Adds the clicked column as a ColumnNames value. The grid column index is used as a
        /// position in the view's _columnNames, so this relies on the grid columns staying in that
        /// order.
        /// </summary>
        public class ValueDataTypeGridViewCellEventArgs : DataGridViewCellEventArgs
        {
            protected ColumnNames _column;

            public ValueDataTypeGridViewCellEventArgs(ValueDataTypeGridView valueDataTypeGridView, DataGridViewCellEventArgs e) :
                base(e.ColumnIndex, e.RowIndex)
            {
                // ColumnIndex must be 0 or more here; OnCellClick filters out header clicks, which
                // report -1, before it builds these arguments.
                _column = valueDataTypeGridView._columnNames[ColumnIndex];
            }

            public ColumnNames Column
            {
                get
                {
                    return _column;
                }
            }
        }
        private ValueDataTypeGridViewCellEventHandler _cellClickEvent = null;
        /// <summary>
        /// Subscribers get ValueDataTypeGridViewCellEventArgs, so handlers can switch on a
        /// ColumnNames value such as DeleteDataTypeButton instead of a raw index. The raw index
        /// differs between layouts: DataTypeName is column 1 in the category layout and column 0 in
        /// the create/modify layout.
        /// </summary>
        public event ValueDataTypeGridViewCellEventHandler CellClick
        {
            add
            {
                _cellClickEvent += value;
            }
            remove
            {
                _cellClickEvent -= value;
            }
        }
        #endregion

        #region Member Fields
        /// <summary>
        /// Only the ModifyCategoryDataType branch of InitValueDataTypeGridView assigns this; the
        /// create/modify layout does not set it.
        /// </summary>
        protected BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema _categorySchema;
        protected BelviVex.Intervention.BOL.CustomDataTypes _customDataTypes;
        #endregion

        #region Member Properties
        protected BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema CategorySchema
        {
            get
            {
                return _categorySchema;
            }
        }
        #endregion

        #region Constructor & Initialization
        public enum GridViewType
        {
            CreateModifyDataTypes, ModifyCategoryDataType
        }
        protected GridViewType _gridViewType;

        public enum ColumnNames
        {
            [Description("")]
            IsChecked,
            [Description("Data Type Name")]
            DataTypeName,
            [Description("Modify")]
            ModifyDataTypeButton,
            [Description("Delete")]
            DeleteDataTypeButton
        }
        /// <summary>
        /// Holds the columns of the current layout in display order, so position i is grid column
        /// i. CreateDataGridViewColumn, NumOfColumns and the click event arguments all read it by
        /// index.
        /// </summary>
        protected ColumnNames[] _columnNames;

        public ValueDataTypeGridView()
        {
        }

        public void InitValueDataTypeGridView(GridViewType gridViewType, 
            BelviVex.Intervention.BOL.CustomDataTypes customDataTypes, BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema categorySchema)
        {
            _gridViewType = gridViewType;
            _customDataTypes = customDataTypes;

            //Set _columnNames and the _categorySchema
            if (gridViewType == GridViewType.ModifyCategoryDataType)
            {
                _categorySchema = categorySchema;
                // The category layout needs the schema for the check box state and for filtering
                // and preselecting rows, so a null schema is rejected.
                if (_categorySchema == null)
                    throw new ArgumentException("The parameter categorySchema cannot be empty if gridViewType parameter is GridViewType.ModifyCategoryDataType!");
                this._columnNames = new ColumnNames[]{ 
                    ColumnNames.IsChecked,
                    ColumnNames.DataTypeName};
            }
            else
            {
                this._columnNames = new ColumnNames[]{ 
                    ColumnNames.DataTypeName,
                    ColumnNames.ModifyDataTypeButton,
                    ColumnNames.DeleteDataTypeButton};
            }

            //Initialize the DataGridView View
            base.InitializeDataGridView(true, true, true, DataGridViewTriState.True, Base_Lib.Styles.ControlStyles.DataGridViewStylesWithMediumFonts);

            //Set the DataSouce
            DataSource = new DataSource_DataTypes();

            //Set DataGridView properties
            EditMode = DataGridViewEditMode.EditProgrammatically;
            // Rows come only from _customDataTypes through PopulateFromCustumDataTypes, so users
            // cannot add or delete them directly.
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            // Column positions are mapped to ColumnNames by index, so letting users reorder
            // columns would make clicks report the wrong column.
            AllowUserToOrderColumns = false;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            //Populate From the CustomDataTypes
            PopulateFromCustumDataTypes(true, null);

            //Resize rows to fit contents
            AutoResizeRows();
        }

        /// <summary>
        /// Builds grid column colInd from _columnNames[colInd], so _columnNames must be set before
        /// this is called. Button columns get an empty header, the check box column is the only one
        /// not read-only, and the name column fills the remaining width. Name and DataPropertyName
        /// are both the enum name, which binds each column to the ValueDataTypeGridViewObj property
        /// of the same name.
        /// </summary>
        protected override DataGridViewColumn CreateDataGridViewColumn(int colInd)
        {
            ColumnNames colName = _columnNames[colInd];
            DataGridViewColumn col = null;
            System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn = null;
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn = null;
            DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn = null;

            DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleCenter;
            DataGridViewAutoSizeColumnMode autoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            int minwidth = 0;

            bool readOnly = true;

            if (colName == ColumnNames.ModifyDataTypeButton || colName == ColumnNames.DeleteDataTypeButton)
            {
                dataGridViewButtonColumn = new DataGridViewButtonColumn();
                col = dataGridViewButtonColumn;
                dataGridViewButtonColumn.HeaderText = string.Empty;
            }
            else
            {
                if (colName == ColumnNames.IsChecked)
                {
                    dataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
                    col = dataGridViewCheckBoxColumn;
                    alignment = DataGridViewContentAlignment.MiddleCenter;
                    autoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    readOnly = false;
                }
                else if (colName == ColumnNames.DataTypeName)
                {
                    dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
                    col = dataGridViewTextBoxColumn;
                    alignment = DataGridViewContentAlignment.TopLeft;
                    autoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                col.HeaderText = HelperFunctions.EnumToString(colName);
            }

            col.Name = colName.ToString();
            col.DataPropertyName = colName.ToString();
            col.ReadOnly = readOnly;
            col.DefaultCellStyle.Alignment = alignment;
            col.SortMode = DataGridViewColumnSortMode.NotSortable;

            if (minwidth > 0)
            {
                col.MinimumWidth = minwidth;
                col.Width = minwidth;
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }
            else
            {
                col.AutoSizeMode = autoSizeMode;
            }
            return col;
        }
        #endregion

        #region Populating Data Source
        /// <summary>
        /// Move the selected data type up or down
        /// </summary>
        /// <param name="moveDataTypeUp">True to move it up; false to move it down</param>
        public void MoveSelectedDataTypeUpDown(bool moveDataTypeUp)
        {
        }

        /// <summary>
        /// Public refill for use after data types change. It passes isInitializing as false, so
        /// only dataTypeToSelect decides the selected row, not the schema's current value type.
        /// </summary>
        public void PopulateFromCustumDataTypes(CustomDataType dataTypeToSelect)
        {
            PopulateFromCustumDataTypes(false, dataTypeToSelect);
        }

        /// <summary>
        /// Rebuilds every row from scratch, in the order of _customDataTypes.DataTypes.
        /// </summary>
        protected void PopulateFromCustumDataTypes(bool isInitializing, CustomDataType dataTypeToSelect)
        {
            //clear the DataSource first
            DataSource.Clear();

            //go through all of the existing datatypes to repopulate the grid
            int numOfDataTypes = _customDataTypes.DataTypes.Count;

            //if this is a category data type for a main category, add a "No Value" null value at the beginning
            if (_gridViewType == GridViewType.ModifyCategoryDataType && !_categorySchema.IsMainCategorySchemaOfCheckboxTable)
            {
                // Outside the main schema of a check box table, the category layout starts with a
                // row whose data type is null, shown as "No value". Because it is row 0, data type
                // rows start at index 1.
                DataSource.Add(new ValueDataTypeGridViewObj(null, this));
            }
            
            int newSelectedRowIndex = -1;

            for (int i = 0; i < numOfDataTypes; i++)
            {
                // Built-in types are never listed. For the main schema of a check box table, the
                // yes/no check box type is also skipped, along with any type that is not a list
                // using custom list items.
                CustomDataType dataType = _customDataTypes.DataTypes.GetItemAt(i);

                //skip the predefined and unknown datatypes
                if (dataType == CustomDataTypes.ADHERENCE_LEVEL_DATATYPE
                    || dataType == CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE
                    || dataType == CustomDataTypes.DATE_DATATYPE
                    || dataType == CustomDataTypes.FRACTIONAL_NUM_DATATYPE
                    || dataType == CustomDataTypes.WHOLE_NUM_DATATYPE
                    || dataType == CustomDataTypes.UNKNOWN_LIST_ITEMS_DATATYPE
                    || dataType == CustomDataTypes.DELETED_LIST_DATATYPE
                    || (_gridViewType == GridViewType.ModifyCategoryDataType
                        && _categorySchema.IsMainCategorySchemaOfCheckboxTable
                        && ((dataType == CustomDataTypes.YES_NO_CHECKBOX_DATATYPE) ||
                            (!dataType.IsListType || !dataType.UsesCustomListItems))
                       )
                        )
                    continue;

                // DataSource.Count before the Add is the index this row is about to get. For
                // example, when the "No value" row is present, the first listed data type gets
                // index 1. If both dataTypeToSelect and the schema's value type match different
                // rows, the later row wins.
                if (dataType == dataTypeToSelect ||
                    (isInitializing && _categorySchema != null && dataType == _categorySchema.ValueDataType))
                    newSelectedRowIndex = DataSource.Count;

                DataSource.Add(new ValueDataTypeGridViewObj(dataType, this));
            }

            //select the new row in the grid view so it is not left empty after deleting a data type
            if (newSelectedRowIndex >= 0)
            {
                SelectRow(newSelectedRowIndex);
            }
        }
        #endregion

        #region Implementation of Abstract DataGridViewObj Routines

        protected override int NumOfColumns
        {
            get
            {
                // This is 2 in the category layout and 3 in the create/modify layout.
                return _columnNames.Length;
            }
        }

        protected override Type DataSourceType
        {
            get { return typeof(DataSource_DataTypes); }
        }


        public class DataSource_DataTypes : BindingList<ValueDataTypeGridViewObj>
        {
            public DataSource_DataTypes()
            {
            }
        }

        public DataSource_DataTypes _dataSource_DataTypes;
        /// <summary>
        /// The setter also assigns base.DataSource, so setting this property rebinds the grid.
        /// InitValueDataTypeGridView uses it to bind a new empty list before filling it.
        /// </summary>
        public DataSource_DataTypes DataSource
        {
            get
            {
                return _dataSource_DataTypes;
            }
            set
            {
                _dataSource_DataTypes = value;
                base.DataSource = _dataSource_DataTypes;
            }
        }

        /// <summary>
        /// This routine is called to determine the specific binding list datasource type
        /// </summary>
        /// <returns></returns>
        public override IBindingList CreateBindingListDataSource()
        {
            return new DataSource_DataTypes();
        }

        #endregion

        #region Event Handlers
        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            // The base click handling runs before this event's subscribers are called.
            base.OnCellClick(e);
            // Header cells report index -1; returning here keeps the event arguments from indexing
            // _columnNames with -1.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            if (_cellClickEvent != null)
            {
                _cellClickEvent(this, new ValueDataTypeGridViewCellEventArgs(this, e));
            }
        }
        #endregion
    }
}
