/*
 * Shows the child category schemas of one parent category in a read-only grid, one row per child.
 * Each row is a SubcategoryInfo wrapping a schema, and each column binds by name to a property of
 * that wrapper. InitializeSubcategoriesGridView must run after construction: it stores the modify
 * flag, which later sets column count and widths, then sets up the grid and fills the data source
 * from the parent. CreateDataGridViewColumn turns a column index into a ColumnNames member and
 * picks that column's type, alignment and sizing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Base_Lib;
using Base_Lib.UserControls.GridViews;
using Base_Lib.Styles;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms {
    public class SubcategoriesGridView : NorvovikAdvancedDataGridView {
        public class SubcategoryInfo {
            protected IntervPlanQuestCategorySchema _categorySchema;
            public SubcategoryInfo(IntervPlanQuestCategorySchema categorySchema) {
                _categorySchema = categorySchema;
            }
            public string Title {
                get {
                    return _categorySchema.Title;
                }
            }
            public string VariableName {
                get {
                    return _categorySchema.VariableName;
                }
            }
            /// <summary>
            /// Shown as the text Yes or No rather than as a check box.
            /// </summary>
            public string StartsOnNewPage {
                get {
                    return _categorySchema.StartCategoryOnNewPage ? "Yes" : "No";
                }
            }
            public int DistanceFromCategoyAbove {
                get {
                    return _categorySchema.DistanceFromCategoyAbove;
                }
                // Writes straight into the wrapped schema object, which is held by reference.
                set {
                    _categorySchema.DistanceFromCategoyAbove = value;
                }
            }
            /// <summary>
            /// Fixed labels that the button columns show through binding, the same for every row.
            /// </summary>
            public string DeleteButton {
                get {
                    return "Delete";
                }
            }
            public string ModifyButton {
                get {
                    return "Modify";
                }
            }
            public IntervPlanQuestCategorySchema CategorySchema {
                get {
                    return _categorySchema;
                }
            }
        }
        public class SubcategoryInfoDataSource : BindingList<SubcategoryInfo> {
            public SubcategoryInfoDataSource() {
            }
        }

        public enum ColumnNames {
            /// <summary>
            /// Each member name becomes a column's DataPropertyName and Name, so a member and its
            /// SubcategoryInfo property must keep the same name for the binding to work.
            /// </summary>
            [Description("Title")]
            Title, //Category subcategory Title
            [Description("Variable Name")]
            VariableName, //Category subcategory Variable Name
            [Description("Distance from Category Above")]
            DistanceFromCategoyAbove, //Distance of Category subcategory from category above
            [Description("Starts on New Page")]
            StartsOnNewPage, //Category subcategory should  start on New Page
            [Description("Modify")]
            ModifyButton,
            [Description("Delete")]
            DeleteButton
        }
        protected IntervPlanQuestCategorySchema _parentCategorySchema;
        protected bool _allowModifyingSubcategories = false;

        public SubcategoriesGridView() : base() { }
        public void InitializeSubcategoriesGridView(IntervPlanQuestCategorySchema parentCategorySchema, bool allowModifyingSubcategories) {
            _allowModifyingSubcategories = allowModifyingSubcategories;
            _parentCategorySchema = parentCategorySchema;
            InitializeDataGridView(true, false, true, DataGridViewTriState.True, Base_Lib.Styles.ControlStyles.DataGridViewStylesWithMediumFonts);
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            // Together with the read-only columns, this stops the user from editing cells
            // directly.
            EditMode = DataGridViewEditMode.EditProgrammatically;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            DataSource = new SubcategoryInfoDataSource();

            // Enumerating the parent yields its child schemas; each is wrapped, not copied, and
            // becomes one row, in enumeration order.
            foreach (IntervPlanQuestCategorySchema category in _parentCategorySchema) {
                DataSource.Add(new SubcategoryInfo(category));
            }
        }
        protected override int NumOfColumns {
            get {
                // 6 is the number of ColumnNames members; when modifying is off, only 2 columns
                // are requested.
                return _allowModifyingSubcategories ? 6 : 2;
            }
        }
        protected override Type DataSourceType {
            get {
                return typeof(SubcategoryInfoDataSource);
            }
        }
        new public SubcategoryInfoDataSource DataSource {
            get {
                // Assumes the grid's source is a SubcategoryInfoDataSource; any other type makes
                // this cast throw.
                return (SubcategoryInfoDataSource)base.DataSource;
            }
            set {
                base.DataSource = (IBindingList)value;
            }
        }

        public override IBindingList CreateBindingListDataSource() {
            return new SubcategoryInfoDataSource();
        }
        protected override DataGridViewColumn CreateDataGridViewColumn(int colInd) {
            ColumnNames colEnum = (ColumnNames)Base_Lib.HelperFunctions.GetEnumValue(colInd, typeof(ColumnNames));
            DataGridViewColumn col = null;
            DataGridViewTextBoxColumn txtCol = null;
            DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleCenter;
            DataGridViewAutoSizeColumnMode autoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            int minColWidth = 0;
            // Never changed below, so every column is read-only, button columns included.
            bool isColReadOnly = true;

            if ((colEnum == ColumnNames.Title) || (colEnum == ColumnNames.VariableName) ||
                (colEnum == ColumnNames.DistanceFromCategoyAbove)) {
                txtCol = new DataGridViewTextBoxColumn();
                col = txtCol;
                if (colEnum == ColumnNames.Title || colEnum == ColumnNames.VariableName) {
                    alignment = DataGridViewContentAlignment.TopLeft;
                    // Fill is replaced by None further down, since both of these columns get a
                    // positive minimum width.
                    autoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    if (colEnum == ColumnNames.Title) {
                        // Title starts at 200 when modifying is allowed and at 400 otherwise;
                        // VariableName always starts at 200.
                        if (_allowModifyingSubcategories) {
                            minColWidth = 200;
                        }
                        else {
                            minColWidth = 400;
                        }
                    }
                    else {
                        minColWidth = 200;
                    }
                }
            }
            else if (colEnum == ColumnNames.StartsOnNewPage) {
                txtCol = new DataGridViewTextBoxColumn();
                col = txtCol;
            }
            else if ((colEnum == ColumnNames.DeleteButton) || (colEnum == ColumnNames.ModifyButton)) {
                if (colEnum == ColumnNames.DeleteButton) {
                    // Checks the row count, not the row, so every Delete button is disabled while
                    // only one subcategory is listed; with 1 row, Count > 1 is false.
                    DataGridViewDisableButtonCell.IsButtonEnabledDelegate isButtonEnabledDelegate = (rowInd) => {
                        return this.DataSource.Count > 1;
                    };
                    DataGridViewDisableButtonColumn disableButtonCol = new DataGridViewDisableButtonColumn(isButtonEnabledDelegate);
                    col = disableButtonCol;
                }
                else {
                    DataGridViewButtonColumn buttonCol = new DataGridViewButtonColumn();
                    col = buttonCol;
                }
            }
            // Each ColumnNames member reaches one of the branches above, so col is set here.
            col.DataPropertyName = colEnum.ToString();
            col.Name = col.DataPropertyName;
            col.HeaderText = Base_Lib.HelperFunctions.EnumToString(colEnum);
            col.ReadOnly = isColReadOnly;
            col.DefaultCellStyle.Alignment = alignment;
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Example: Title with modifying off has minColWidth 400, so auto-size becomes None and
            // the width starts at 400; DistanceFromCategoyAbove has 0 and keeps AllCells.
            if (minColWidth > 0) {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                col.MinimumWidth = minColWidth;
                col.Width = minColWidth;
            }
            else {
                col.AutoSizeMode = autoSizeMode;
            }
            return col;
        }
    }
}
