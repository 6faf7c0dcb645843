/*
 * Shows a list of plan category rows in a grid and styles each row by its yes/no value.
 * IntervPlanFormGridView takes a Level1CategoriesGridViewDataSource and shows its rows. When a
 * row's IsYesCategoryValue is false, it grays every column but column 1 and refuses edits to
 * columns 2 and 3. Each row is an IntervPlanCategoryGridViewObject, which exposes an
 * IntervPlanCategorySchema's title, dates and yes/no value as bindable properties. It converts
 * dates to and from strings and writes edits straight back to the schema's category value. Grid
 * row indexes are used directly as indexes into the bound list.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using BelviVex.Intervention.BOL.IntervPlans;
using Base_Lib.ExceptionHandling;
using Base_Lib.UserControls.GridViews;

namespace BelviVex.Intervention.Forms.IntervPlans
{
    public class IntervPlanFormGridView : NorvovikDataGridView_DEPRICATED
    {
        protected  Level1CategoriesGridViewDataSource _dataSource_Level1Categories;
        public IntervPlanFormGridView()
        {
        }

        /// <summary>
        /// Setting this also sets the grid's DataSource to the same list, so the row indexes in the
        /// event handlers below index this list.
        /// </summary>
        public Level1CategoriesGridViewDataSource DataSource_Level1Categories
        { 
            get { return _dataSource_Level1Categories; }
            set 
            { 
                _dataSource_Level1Categories = value;
                this.DataSource = _dataSource_Level1Categories;
            } 
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);     

            // Negative indexes mean header cells, which have no row object behind them.
            if(e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                if(e.ColumnIndex != 1)
                {
                    // The null check lets formatting run before any list has been assigned.
                    if(_dataSource_Level1Categories != null && (!_dataSource_Level1Categories[e.RowIndex].IsYesCategoryValue))
                    {
                        e.CellStyle.ForeColor = Color.Gray;
                    }
                }                
            }
        }


        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            base.OnCellBeginEdit (e);

            if(e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            // Only columns 2 and 3 are locked for rows whose value is not Yes; the other columns
            // stay editable.
            if(e.ColumnIndex == 3
               || e.ColumnIndex == 2)
            {
                if(!_dataSource_Level1Categories[e.RowIndex].IsYesCategoryValue)
                {
                    e.Cancel = true;
                }
            }
        }
    }

    public class Level1CategoriesGridViewDataSource : BindingList<IntervPlanCategoryGridViewObject>
    {
        public Level1CategoriesGridViewDataSource()
        {
        }
    }
    

    public class IntervPlanCategoryGridViewObject
    {
        protected IntervPlanCategorySchema _categorySchema;

        public IntervPlanCategoryGridViewObject(IntervPlanCategorySchema categorySchema)
        {
            _categorySchema = categorySchema;
        }

        public string Title
        {
            get
            {
                return _categorySchema.Title;
            }
        }

        /// <summary>
        /// Reading gives an empty string when there is no date. Writing text that TryParseDate
        /// rejects, such as an empty string, clears the stored date to null.
        /// </summary>
        public string DateCompleted
        {
            get
            {
                return DateToStr(_categorySchema.IntervPlanCategoryValue.DateCompleted);
            }
            set
            {
                DateTime? dateTime;
                this.SetDateFromStr(value, out dateTime);
                _categorySchema.IntervPlanCategoryValue.DateCompleted = dateTime;                
            }
        }

        public string DateToBeCompleted
        {
            get
            {
                return DateToStr(_categorySchema.IntervPlanCategoryValue.DateToBeCompleted);
            }
            set
            {
                DateTime? dateTime;
                this.SetDateFromStr(value, out dateTime);
                _categorySchema.IntervPlanCategoryValue.DateToBeCompleted = dateTime;                
            }
        }

        public bool IsYesCategoryValue
        {
            get{return _categorySchema.IntervPlanCategoryValue.IsYesValue;}
            set
            {
                // Only yes/no data types are written; for other types the assignment is ignored.
                // True selects the custom list item keyed 1 and false the one keyed 0.
                if(_categorySchema.ValueDataType.IsYesNoType)
                    _categorySchema.IntervPlanCategoryValue.ListItemValue = _categorySchema.ValueDataType.CustomListItems.TryGetValue(value == true? 1: 0);
            }
        }

        public IntervPlanCategorySchema CategorySchema
        {
            get
            {
                return _categorySchema;
            }
        }

        private string DateToStr(DateTime?  dateTime)
        {
            return dateTime == null ? string.Empty : Base_Lib.HelperFunctions.ConvertDateToStr(dateTime.Value);
        }

        private void SetDateFromStr(string dateTimeToStr, out DateTime? dateTimeToSet)
        {
            DateTime dateTimeVar;

            if(Base_Lib.HelperFunctions.TryParseDate(dateTimeToStr, out dateTimeVar))
            {
                dateTimeToSet =  dateTimeVar;
            }
            else
            {
                dateTimeToSet = null;
            }
        }   
    }
}
