using System;
using Base_Lib.Collections;

namespace BelviVex.Intervention.BOL
{
    /// <summary>
    /// The value type of a category: how its value is stored (DataType), which control shows it
    /// (ControlType), and, for list types, the items to choose from. A numeric type with a range
    /// (NumDataTypeInfo) gets one NumericListItem per step of the range.
    /// </summary>
    public class CustomDataType : IObjectWithId, ICloneable
    {
        /// <summary>
        /// Stored as a byte in the DataType column of the DataTypes table.
        /// </summary>
        public enum DataTypeEnum : byte
        {
            INT_TYPE,
            FLOAT_TYPE,
            DATETIME_TYPE,
            TEXT_SINGLE_LINE_TYPE,
            TEXT_MULTI_LINE_TYPE,
            UNNUMBERED_LIST_TYPE
        }

        /// <summary>
        /// Stored as a byte in the ControlType column of the DataTypes table. The upgrade of old
        /// databases turns the former control type 3 into 2 (CHECKBOX_CNTRL).
        /// </summary>
        public enum ControlTypeEnum : byte
        {
            TEXTBOX_CNTRL,
            LIST_CNTRL,
            CHECKBOX_CNTRL
        }

        public class NumericDataTypeInfo
        {
            protected double _minValue;
            protected double _maxValue;
            protected double _step;

            public NumericDataTypeInfo(double minValue, double maxValue, double step)
            {
                _minValue = minValue;
                _maxValue = maxValue;
                _step = step;
            }

            public double MinValue
            {
                get { return _minValue; }
            }

            public double MaxValue
            {
                get { return _maxValue; }
            }

            public double Step
            {
                get { return _step; }
            }
        }

        public class CustomListItem : IObjectWithId
        {
            protected long _id;
            protected string _listItemName;
            protected int _orderingValue;

            public CustomListItem(long id, string listItemName, int orderingValue)
            {
                _id = id;
                _listItemName = listItemName;
                _orderingValue = orderingValue;
            }

            public long Id
            {
                get { return _id; }
            }

            public string ListItemName
            {
                get { return _listItemName; }
                set { _listItemName = value; }
            }

            /// <summary>
            /// The sort key in SortedCustomListItems: change it only while the item is not in
            /// such a list, or through the list's own methods.
            /// </summary>
            public int OrderingValue
            {
                get { return _orderingValue; }
                set { _orderingValue = value; }
            }

            public bool IsNull
            {
                get { return this is CustomListItemForNull; }
            }

            public bool IsUnkwnown
            {
                get { return this is CustomListItemForUnknown; }
            }

            /// <summary>
            /// Comboboxes show the items through ToString.
            /// </summary>
            public override string ToString()
            {
                return _listItemName;
            }
        }

        /// <summary>
        /// The item that stands for "no value"; its id -1 is the "no value" id of the DAOs.
        /// </summary>
        public class CustomListItemForNull : CustomListItem
        {
            public CustomListItemForNull(string listItemName)
                : base(-1, listItemName, -1)
            {
            }
        }

        /// <summary>
        /// The item that stands for an unknown or not applicable answer.
        /// </summary>
        public class CustomListItemForUnknown : CustomListItem
        {
            public CustomListItemForUnknown(long id, string listItemName)
                : base(id, listItemName, int.MaxValue)
            {
            }
        }

        public class NumericListItem : CustomListItem
        {
            protected double? _numericValue;

            public NumericListItem(long id, double numericValue, int orderingValue)
                : base(id, numericValue.ToString(), orderingValue)
            {
                _numericValue = numericValue;
            }

            public double? NumericValue
            {
                get { return _numericValue; }
            }
        }

        /// <summary>
        /// List items sorted by OrderingValue and keyed by Id, like
        /// CustomDataTypes.SortedCustomDataTypes.
        /// </summary>
        public class SortedCustomListItems : SortedListWithUniqueIds<CustomListItem>
        {
            public SortedCustomListItems() :
                base(20, CompareCustomListItems)
            {
            }

            /// <summary>
            /// Exchanges the positions of two items. Nothing happens if either is not in this list.
            /// Both leave the list before their OrderingValue changes, so they are re-added at the
            /// positions of their new values.
            /// </summary>
            public void SwapListItems(CustomListItem listItem1, CustomListItem listItem2)
            {
                if (!(this.Contains(listItem1.Id) && this.Contains(listItem2.Id)))
                {
                    return;
                }

                this.Remove(listItem1.Id);
                this.Remove(listItem2.Id);

                int temp = listItem1.OrderingValue;
                listItem1.OrderingValue = listItem2.OrderingValue;
                listItem2.OrderingValue = temp;

                this.Add(listItem1);
                this.Add(listItem2);
            }

            /// <summary>
            /// Renumbers the items as 0..Count-1 in their sorted order, which keeps that order.
            /// </summary>
            public void RecalculateAndUpdateOrderingValues()
            {
                for (int ctr = 0, count = this.Count; ctr < count; ctr++)
                {
                    this.GetItemAt(ctr).OrderingValue = ctr;
                }
            }

            protected static int CompareCustomListItems(CustomListItem listItem1, CustomListItem listItem2)
            {
                return listItem1.OrderingValue.CompareTo(listItem2.OrderingValue);
            }
        }

        protected long _id;
        protected int _orderingValue;
        protected string _displayName;
        protected DataTypeEnum _dataType;
        protected ControlTypeEnum _controlType;
        protected bool _isPredefinedType;
        protected bool _usesCustomListItems;
        protected NumericDataTypeInfo _numDataTypeInfo;
        protected CustomListItemForNull _nullListItem;
        protected SortedCustomListItems _customListItems = new SortedCustomListItems();

        public CustomDataType(long id, int orderingValue, string displayName, DataTypeEnum dataType,
            ControlTypeEnum controlType, bool isPredefinedType, bool usesCustomListItems,
            NumericDataTypeInfo numDataTypeInfo)
            : this(id, orderingValue, displayName, dataType, controlType, isPredefinedType,
                  usesCustomListItems, numDataTypeInfo, null)
        {
        }

        /// <summary>
        /// A null nullListItem means the shared CustomDataTypes.NULL_LIST_ITEM.
        /// </summary>
        public CustomDataType(long id, int orderingValue, string displayName, DataTypeEnum dataType,
            ControlTypeEnum controlType, bool isPredefinedType, bool usesCustomListItems,
            NumericDataTypeInfo numDataTypeInfo, CustomListItemForNull nullListItem)
        {
            _id = id;
            _orderingValue = orderingValue;
            _displayName = displayName;
            _dataType = dataType;
            _controlType = controlType;
            _isPredefinedType = isPredefinedType;
            _usesCustomListItems = usesCustomListItems;
            _numDataTypeInfo = numDataTypeInfo;
            _nullListItem = nullListItem;

            // The values of a numeric range become its list items: min, min+step, ... up to max.
            // They are rounded so that a value read back from its text form finds its item.
            if (!usesCustomListItems && numDataTypeInfo != null && numDataTypeInfo.Step > 0)
            {
                int numOfValues = (int)Math.Floor((numDataTypeInfo.MaxValue - numDataTypeInfo.MinValue) / numDataTypeInfo.Step + 1e-9) + 1;
                for (int i = 0; i < numOfValues; i++)
                {
                    _customListItems.Add(new NumericListItem(i,
                        Math.Round(numDataTypeInfo.MinValue + i * numDataTypeInfo.Step, 10), i));
                }
            }
        }

        public long Id
        {
            get { return _id; }
        }

        public int OrderingValue
        {
            get { return _orderingValue; }
            set { _orderingValue = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public DataTypeEnum DataType
        {
            get { return _dataType; }
        }

        public ControlTypeEnum ControlType
        {
            get { return _controlType; }
        }

        public bool IsPredefinedType
        {
            get { return _isPredefinedType; }
        }

        public bool UsesCustomListItems
        {
            get { return _usesCustomListItems; }
        }

        /// <summary>
        /// The value is chosen from a list: custom list items, or a numeric range in a list
        /// control.
        /// </summary>
        public bool IsListType
        {
            get { return _usesCustomListItems || _controlType == ControlTypeEnum.LIST_CNTRL; }
        }

        /// <summary>
        /// True when the list holds exactly the shared Yes and No items.
        /// </summary>
        public bool IsYesNoType
        {
            get
            {
                return _customListItems.Count == 2
                    && _customListItems.TryGetValue(CustomDataTypes.YES_LIST_ITEM.Id) == CustomDataTypes.YES_LIST_ITEM
                    && _customListItems.TryGetValue(CustomDataTypes.NO_LIST_ITEM.Id) == CustomDataTypes.NO_LIST_ITEM;
            }
        }

        public SortedCustomListItems CustomListItems
        {
            get { return _customListItems; }
        }

        public int NumOfListItems
        {
            get { return _customListItems.Count; }
        }

        public CustomListItemForNull NullListItem
        {
            get { return _nullListItem != null ? _nullListItem : CustomDataTypes.NULL_LIST_ITEM; }
        }

        public NumericDataTypeInfo NumDataTypeInfo
        {
            get { return _numDataTypeInfo; }
        }

        /// <summary>
        /// The numeric item whose value equals numericValue, or null.
        /// </summary>
        public CustomListItem GetCustomListItemByNumericValue(double numericValue)
        {
            foreach (CustomListItem listItem in _customListItems)
            {
                NumericListItem numericListItem = listItem as NumericListItem;
                if (numericListItem != null && numericListItem.NumericValue == numericValue)
                {
                    return numericListItem;
                }
            }
            return null;
        }

        /// <summary>
        /// The copy has its own custom list items, so editing them leaves this type unchanged.
        /// </summary>
        public object Clone()
        {
            CustomDataType clone = new CustomDataType(_id, _orderingValue, _displayName, _dataType, _controlType,
                _isPredefinedType, _usesCustomListItems, _numDataTypeInfo, _nullListItem);

            if (_usesCustomListItems)
            {
                foreach (CustomListItem listItem in _customListItems)
                {
                    clone._customListItems.Add(new CustomListItem(listItem.Id, listItem.ListItemName, listItem.OrderingValue));
                }
            }
            return clone;
        }
    }
}
