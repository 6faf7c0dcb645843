/*
 * Wraps one custom data type as a grid row and exposes the properties that the grid's columns bind
 * to by name. A null data type stands for the "No value" row.
 */
using System.Data.OleDb;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    public partial class ValueDataTypeGridView
    {
        /// <summary>
        /// Wraps used to manipulate the DataSource
        /// </summary>
        public class ValueDataTypeGridViewObj
        {
            protected CustomDataType _customDataType;
            protected ValueDataTypeGridView _valueDataTypeGridView;

            public ValueDataTypeGridViewObj(CustomDataType customDataType, ValueDataTypeGridView valueDataTypeGridView)
            {
                _customDataType = customDataType;
                _valueDataTypeGridView = valueDataTypeGridView;
            }

            public CustomDataType CustomDataType
            {
                get
                {
                    return _customDataType;
                }
            }

            public bool IsChecked
            {
                get
                {
                    // Compares the row's type with the schema's current value type. So the "No
                    // value" row, whose type is null, is checked when the schema has no value
                    // type, and without a schema every row is unchecked.
                    return _valueDataTypeGridView.CategorySchema != null && _customDataType == _valueDataTypeGridView.CategorySchema.ValueDataType;
                }
            }

            public string DataTypeName
            {
                get
                {
                    return _customDataType == null ? "No value" : _customDataType.DisplayName;
                }
            }
 
            public bool CanBeModified
            {
                get
                {
                    // False for the "No value" row, for predefined types and for types that are
                    // not lists.
                    return _customDataType != null && !_customDataType.IsPredefinedType && _customDataType.IsListType;
                }
            }

            /// <summary>
            /// Fixed captions bound to the Modify and Delete button columns, so every row shows the
            /// same button text.
            /// </summary>
            public string ModifyDataTypeButton
            {
                get
                {
                    return "Modify";
                }
            }

            public string DeleteDataTypeButton
            {
                get
                {
                    return "Delete";
                }
            }
        }
    }
}
