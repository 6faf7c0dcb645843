/*
 * Keeps one sorted list of custom data types, made of a fixed set of predefined types held in
 * static fields and shared by every instance, plus user-defined types read from the database.
 * LoadDataTypes first resets the list to the predefined types through
 * LoadPredefinedCustomDataTypes. It then runs two queries: one reads the user-defined types with
 * their optional numeric range, and one reads the list items, which it attaches to their owning
 * types. The list orders predefined types ahead of user-defined ones and then by ordering value,
 * and loading renumbers those values so they run from zero. CopyFrom and Clone keep the shared
 * predefined objects but give each copy its own clones of the user-defined types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Base_Lib;
using Base_Lib.ExceptionHandling;
using Base_Lib.DB;

namespace BelviVex.Intervention.BOL
{
    /// <summary>
    /// Owns one SortedCustomDataTypes list per instance, while the predefined type and list item
    /// objects it adds are static and therefore shared by all instances.
    /// </summary>
    public class CustomDataTypes : ICloneable
    {
        /// <summary>
        /// Sorted list of data types with unique Ids, ordered by CompareCustomDataTypes, so an
        /// item's position depends on its IsPredefinedType flag and its OrderingValue.
        /// </summary>
        public class SortedCustomDataTypes : Base_Lib.Collections.SortedListWithUniqueIds<CustomDataType>
        {
            public SortedCustomDataTypes() :
                base(200, CompareCustomDataTypes)
            {
            }

            /// <summary>
            /// Exchanges the positions of two user-defined types by swapping their ordering values.
            /// It does nothing if either type is predefined or if either Id is not in this list.
            /// </summary>
            public void SwapDataTypes(CustomDataType dataType1, CustomDataType dataType2)
            {
                if (dataType1.IsPredefinedType
                     || dataType2.IsPredefinedType)
                {
                    return;
                }

                if (!(this.Contains(dataType1.Id)
                     && this.Contains(dataType2.Id)))
                {
                    return;
                }

                // Both types are taken out before their ordering values change and are added back
                // afterwards, so the sorted list places them by their new values.
                this.Remove(dataType1.Id);
                this.Remove(dataType2.Id);

                int temp = dataType1.OrderingValue;
                dataType1.OrderingValue = dataType2.OrderingValue;
                dataType2.OrderingValue = temp;

                this.Add(dataType1);
                this.Add(dataType2);
            }

            /// <summary>
            /// Sets each type's ordering value to its current index, so values become 0..Count-1
            /// without changing the order. For example, user types with values 3, 7 and
            /// int.MaxValue after 13 predefined types become 13, 14 and 15. Predefined instances
            /// are also renumbered here, and because they are static this changes them for every
            /// holder.
            /// </summary>
            public void RecalculateAndUpdateOrderingValues(
                 bool recalculateListItemsOrderingValues)
            {
                for (int ctr = 0, count = this.Count; ctr < count; ctr++)
                {
                    CustomDataType dataType = this.GetItemAt(ctr);
                    dataType.OrderingValue = ctr;

                    // When requested, each type's own list items are renumbered too; types without
                    // a list item collection are skipped.
                    if (recalculateListItemsOrderingValues
                         && dataType.CustomListItems != null)
                    {
                        dataType.CustomListItems.RecalculateAndUpdateOrderingValues();
                    }
                }
            }

            /// <summary>
            /// Returns 0 for equal Ids and puts any predefined type before any user-defined one,
            /// whatever their ordering values. Otherwise it returns the difference of the ordering
            /// values: a predefined type with value 5 against a user type with value 0 gives -1,
            /// and user types with values 3 and 7 give -4.
            /// </summary>
            protected static int CompareCustomDataTypes(CustomDataType dataType1,
                 CustomDataType dataType2)
            {
                if (dataType1.Id == dataType2.Id)
                {
                    return 0;
                }

                if (dataType1.IsPredefinedType == dataType2.IsPredefinedType)
                {
                    return dataType1.OrderingValue - dataType2.OrderingValue;
                }
                else
                {
                    return dataType1.IsPredefinedType ? -1 : 1;
                }
            }
        }

        /// <summary>
        /// The instance's own sorted list, filled by LoadDataTypes or CopyFrom and emptied when
        /// loading fails.
        /// </summary>
        protected SortedCustomDataTypes _dataTypes =
             new SortedCustomDataTypes();

        public SortedCustomDataTypes DataTypes
        {
            get
            {
                return _dataTypes;
            }
        }

        /// <summary>
        /// Shared Yes and No list items: Yes has item Id 1 and ordering 0, and No has item Id 0 and
        /// ordering 1, so Yes is listed first.
        /// </summary>
        static CustomDataType.CustomListItem _YES_LIST_ITEM =
             new CustomDataType.CustomListItem(1, "Yes", 0);
        static CustomDataType.CustomListItem _NO_LIST_ITEM =
             new CustomDataType.CustomListItem(0, "No", 1);
        /// <summary>
        /// Null-value list items hold only the text shown when no value is chosen: empty for
        /// general lists and a placeholder for the success and adherence lists.
        /// </summary>
        static CustomDataType.CustomListItemForNull _NULL_LIST_ITEM =
             new CustomDataType.CustomListItemForNull(string.Empty);
        static CustomDataType.CustomListItemForUnknown _LIST_ITEM_FOR_UNKNOWN =
             new CustomDataType.CustomListItemForUnknown(5, "Unknown");
        static CustomDataType.CustomListItemForNull _NULL_LIST_ITEM_PLAN_SUCCESSFUL =
             new CustomDataType.CustomListItemForNull("-- Success status --");
        static CustomDataType.CustomListItemForNull _NULL_LIST_ITEM_ADHERENCE_LEVEL =
                       new CustomDataType.CustomListItemForNull("-- Adherence level --");
        /// <summary>
        /// Predefined types take, in order, the Id, the ordering value, the display name, the data
        /// type, the control type, true for predefined, whether they use custom list items, and the
        /// numeric range. For Ids 0 to 11 the Id equals the ordering value.
        /// </summary>
        static CustomDataType _UNKNOWN_LIST_ITEMS_DATATYPE =
                    new CustomDataType(0, 0, "Unknown Values",
                                  CustomDataType.DataTypeEnum.INT_TYPE,
                                  CustomDataType.ControlTypeEnum.LIST_CNTRL,
                                  true, true, null);
        static CustomDataType _YES_NO_LIST_DATATYPE =
                    new CustomDataType(1, 1, "Yes/No(List)",
                                  CustomDataType.DataTypeEnum.UNNUMBERED_LIST_TYPE,
                                  CustomDataType.ControlTypeEnum.LIST_CNTRL,
                                  true, true, null);
        static CustomDataType _YES_NO_CHECKBOX_DATATYPE =
                    new CustomDataType(2, 2, "Yes/No(Checkbox)",
                                  CustomDataType.DataTypeEnum.UNNUMBERED_LIST_TYPE,
                                  CustomDataType.ControlTypeEnum.CHECKBOX_CNTRL,
                                  true, true, null);
        static CustomDataType _YES_NO_RADIO_DATATYPE =
                    new CustomDataType(3, 3, "Yes/No(Radiobutton)",
                                  CustomDataType.DataTypeEnum.INT_TYPE,
                                  CustomDataType.ControlTypeEnum.CHECKBOX_CNTRL,
                                  true, false, null);
        static CustomDataType _TEXT_SINGLE_LINE_DATATYPE =
                    new CustomDataType(4, 4, "Text(Single-Line)",
                                  CustomDataType.DataTypeEnum.TEXT_SINGLE_LINE_TYPE,
                                  CustomDataType.ControlTypeEnum.TEXTBOX_CNTRL,
                                  true, false, null);
        static CustomDataType _TEXT_MULTI_LINE_DATATYPE =
                    new CustomDataType(5, 5, "Text(Multi-Line)",
                                  CustomDataType.DataTypeEnum.TEXT_MULTI_LINE_TYPE,
                                  CustomDataType.ControlTypeEnum.TEXTBOX_CNTRL,
                                  true, false, null);
        static CustomDataType _DATE_DATATYPE =
                    new CustomDataType(6, 6, "Date",
                                CustomDataType.DataTypeEnum.DATETIME_TYPE,
                                CustomDataType.ControlTypeEnum.TEXTBOX_CNTRL,
                                true, false, null);
        static CustomDataType _FRACTIONAL_NUM_DATATYPE =
                    new CustomDataType(7, 7, "Fractional Number",
                                  CustomDataType.DataTypeEnum.FLOAT_TYPE,
                                  CustomDataType.ControlTypeEnum.TEXTBOX_CNTRL,
                                  true, false, null);
        static CustomDataType _WHOLE_NUM_DATATYPE =
                    new CustomDataType(8, 8, "Whole Number",
                                  CustomDataType.DataTypeEnum.INT_TYPE,
                                  CustomDataType.ControlTypeEnum.TEXTBOX_CNTRL,
                                  true, false, null);
        /// <summary>
        /// The extra last argument is the null list item. It is read through a static property
        /// whose field is declared above; static field initializers run in textual order, so moving
        /// that field below this one would pass null.
        /// </summary>
        static CustomDataType _ADHERENCE_LEVEL_DATATYPE =
                    new CustomDataType(9, 9, "Adherence Level",
                                  CustomDataType.DataTypeEnum.INT_TYPE,
                                  CustomDataType.ControlTypeEnum.LIST_CNTRL,
                                  true, true, null,
                                  NULL_LIST_ITEM_ADHERENCE_LEVEL);
        static CustomDataType _PLAN_SUCCESSFUL_STATUS_DATATYPE =
                    new CustomDataType(10, 10, "Plan was successful",
                                  CustomDataType.DataTypeEnum.INT_TYPE,
                                  CustomDataType.ControlTypeEnum.LIST_CNTRL,
                                  true, true, null,
                                  NULL_LIST_ITEM_PLAN_SUCCESSFUL);
        /// <summary>
        /// Numeric list with range 0 to 100 and step 1 (minimum, maximum, step). It does not use
        /// custom list items, and it shows the empty null item when nothing is chosen.
        /// </summary>
        static CustomDataType _NUMERIC_COMBOBOX_0_100 =
                    new CustomDataType(11, 11, "Numeric List(0-100)",
                                  CustomDataType.DataTypeEnum.FLOAT_TYPE,
                                  CustomDataType.ControlTypeEnum.LIST_CNTRL,
                                  true, false,
                                  new CustomDataType.NumericDataTypeInfo(0, 100, 1),
                                  NULL_LIST_ITEM);

        /// <summary>
        /// Items of the Deleted List type are created on the first load, not here.
        /// </summary>
        private static CustomDataType.CustomListItem _deletedListDataTypeItem1 = null,
                                             _deletedListDataTypeItem2 = null;

        /// <summary>
        /// Unlike the other predefined types, this Id does not equal its ordering value of 12, so
        /// anything looking it up must use this Id.
        /// </summary>
        static CustomDataType _DELETED_LIST_DATATYPE =
            new CustomDataType(634190169845558019,
                               12, "Deleted List",
                               CustomDataType.DataTypeEnum.INT_TYPE,
                               CustomDataType.ControlTypeEnum.LIST_CNTRL,
                               true, true, null, NULL_LIST_ITEM);

        /// <summary>
        /// The predefined types in the order they are added on load. Their final positions still
        /// come from the comparer and their ordering values.
        /// </summary>
        static CustomDataType[] _predefinedCustomDataTypes = new CustomDataType[]
        {
            _UNKNOWN_LIST_ITEMS_DATATYPE,
            _YES_NO_LIST_DATATYPE,
            _YES_NO_CHECKBOX_DATATYPE,
            _YES_NO_RADIO_DATATYPE,
            _TEXT_SINGLE_LINE_DATATYPE,
            _TEXT_MULTI_LINE_DATATYPE,
            _DATE_DATATYPE,
            _FRACTIONAL_NUM_DATATYPE,
            _WHOLE_NUM_DATATYPE,
            _ADHERENCE_LEVEL_DATATYPE,
             _PLAN_SUCCESSFUL_STATUS_DATATYPE,
             _NUMERIC_COMBOBOX_0_100,
             _DELETED_LIST_DATATYPE
        };

        /// <summary>
        /// Plan success and adherence items are created lazily on the first load with item Ids 0 to
        /// 4. Each list numbers its own ordering from 0.
        /// </summary>
        static CustomDataType.CustomListItem _planSuccessListItem_Unsuccessful = null;
        static CustomDataType.CustomListItem _planSuccessListItem_Successful = null;

        static CustomDataType.CustomListItem _planAdhereneceListItem_None = null;
        static CustomDataType.CustomListItem _planAdhereneceListItem_Partial = null;
        static CustomDataType.CustomListItem _planAdhereneceListItem_Complete = null;

        /// <summary>
        /// Replaces the list contents with the predefined types. Their list items are attached only
        /// while the Yes/No list type has no items, so repeated calls, from this or another
        /// instance, do not add duplicates to the shared static types.
        /// </summary>
        public void LoadPredefinedCustomDataTypes()
        {
            _dataTypes.Clear();

            foreach (CustomDataType customDataType in _predefinedCustomDataTypes)
            {
                _dataTypes.Add(customDataType);
            }

            if (_YES_NO_LIST_DATATYPE.NumOfListItems == 0)
            {
                // The Unknown Values type gets its single Unknown item here.
                _UNKNOWN_LIST_ITEMS_DATATYPE.CustomListItems.Add(
                    LIST_ITEM_FOR_UNKNOWN);
                _YES_NO_LIST_DATATYPE.CustomListItems.Add(YES_LIST_ITEM);
                _YES_NO_LIST_DATATYPE.CustomListItems.Add(NO_LIST_ITEM);

                // The same Yes and No item objects are shared by the list and checkbox Yes/No
                // types.
                _YES_NO_CHECKBOX_DATATYPE.CustomListItems.Add(YES_LIST_ITEM);
                _YES_NO_CHECKBOX_DATATYPE.CustomListItems.Add(NO_LIST_ITEM);

                // The null checks reuse item objects that already exist, so every attach uses the
                // same instances.
                if (_planSuccessListItem_Unsuccessful == null)
                {
                    _planSuccessListItem_Unsuccessful = new CustomDataType.CustomListItem(
                         0L, "Unsuccessful", 0);
                }

                if (_planSuccessListItem_Successful == null)
                {
                    _planSuccessListItem_Successful = new CustomDataType.CustomListItem(
                         1L, "Successful", 1);
                }

                _PLAN_SUCCESSFUL_STATUS_DATATYPE.CustomListItems.Add(
                     _planSuccessListItem_Unsuccessful);
                _PLAN_SUCCESSFUL_STATUS_DATATYPE.CustomListItems.Add(
                     _planSuccessListItem_Successful);
                if (_planAdhereneceListItem_None == null)
                {
                    _planAdhereneceListItem_None = new CustomDataType.CustomListItem(
                         2L, "No adherence", 0);
                }

                if (_planAdhereneceListItem_Partial == null)
                {
                    _planAdhereneceListItem_Partial = new CustomDataType.CustomListItem(
                         3L, "Partial adherence", 1);
                }

                if (_planAdhereneceListItem_Complete == null)
                {
                    _planAdhereneceListItem_Complete = new CustomDataType.CustomListItem(
                         4L, "Complete adherence", 2);
                }

                _ADHERENCE_LEVEL_DATATYPE.CustomListItems.Add(
                     _planAdhereneceListItem_None);
                _ADHERENCE_LEVEL_DATATYPE.CustomListItems.Add(
                     _planAdhereneceListItem_Partial);
                _ADHERENCE_LEVEL_DATATYPE.CustomListItems.Add(
                     _planAdhereneceListItem_Complete);

                // Both Deleted items have the display name "Deleted" and differ only in Id and
                // ordering (0 and 1). They are created together, so checking the first is enough.
                if (_deletedListDataTypeItem1 == null)
                {
                    _deletedListDataTypeItem1 = new CustomDataType.CustomListItem(
                        634190169846026751, "Deleted", 0);
                    _deletedListDataTypeItem2 = new CustomDataType.CustomListItem(
                        634190169846026752, "Deleted", 1);
                }

                _DELETED_LIST_DATATYPE.CustomListItems.Add(
                    _deletedListDataTypeItem1);
                _DELETED_LIST_DATATYPE.CustomListItems.Add(
                    _deletedListDataTypeItem2);
            }
        }

        /// <summary>
        /// Read-only access to the shared predefined list items and types. Callers get the static
        /// instances themselves, so changes made through them are seen by every CustomDataTypes.
        /// </summary>
        public static CustomDataType.CustomListItem YES_LIST_ITEM
        {
            get
            {
                return _YES_LIST_ITEM;
            }
        }

        public static CustomDataType.CustomListItem NO_LIST_ITEM
        {
            get
            {
                return _NO_LIST_ITEM;
            }
        }

        public static CustomDataType.CustomListItemForNull NULL_LIST_ITEM
        {
            get
            {
                return _NULL_LIST_ITEM;
            }
        }

        public static CustomDataType.CustomListItemForUnknown LIST_ITEM_FOR_UNKNOWN
        {
            get
            {
                return _LIST_ITEM_FOR_UNKNOWN;
            }
        }

        public static CustomDataType.CustomListItemForNull NULL_LIST_ITEM_PLAN_SUCCESSFUL
        {
            get
            {
                return _NULL_LIST_ITEM_PLAN_SUCCESSFUL;
            }
        }

        public static CustomDataType.CustomListItemForNull NULL_LIST_ITEM_ADHERENCE_LEVEL
        {
            get
            {
                return _NULL_LIST_ITEM_ADHERENCE_LEVEL;
            }
        }

        public static CustomDataType YES_NO_LIST_DATATYPE
        {
            get
            {
                return _YES_NO_LIST_DATATYPE;
            }
        }

        public static CustomDataType YES_NO_CHECKBOX_DATATYPE
        {
            get
            {
                return _YES_NO_CHECKBOX_DATATYPE;
            }
        }

        public static CustomDataType YES_NO_RADIO_DATATYPE
        {
            get
            {
                return _YES_NO_RADIO_DATATYPE;
            }
        }

        public static CustomDataType TEXT_SINGLE_LINE_DATATYPE
        {
            get
            {
                return _TEXT_SINGLE_LINE_DATATYPE;
            }
        }

        public static CustomDataType TEXT_MULTI_LINE_DATATYPE
        {
            get
            {
                return _TEXT_MULTI_LINE_DATATYPE;
            }
        }

        public static CustomDataType DATE_DATATYPE
        {
            get
            {
                return _DATE_DATATYPE;
            }
        }

        public static CustomDataType FRACTIONAL_NUM_DATATYPE
        {
            get
            {
                return _FRACTIONAL_NUM_DATATYPE;
            }
        }

        public static CustomDataType WHOLE_NUM_DATATYPE
        {
            get
            {
                return _WHOLE_NUM_DATATYPE;
            }
        }

        public static CustomDataType UNKNOWN_LIST_ITEMS_DATATYPE
        {
            get
            {
                return _UNKNOWN_LIST_ITEMS_DATATYPE;
            }
        }

        public static CustomDataType ADHERENCE_LEVEL_DATATYPE
        {
            get
            {
                return _ADHERENCE_LEVEL_DATATYPE;
            }
        }

        public static CustomDataType DELETED_LIST_DATATYPE
        {
            get
            {
                return _DELETED_LIST_DATATYPE;
            }
        }

        public static CustomDataType PLAN_SUCCESSFUL_STATUS_DATATYPE
        {
            get
            {
                return _PLAN_SUCCESSFUL_STATUS_DATATYPE;
            }
        }

        public static CustomDataType NUMERIC_COMBOBOX_0_100
        {
            get
            {
                return _NUMERIC_COMBOBOX_0_100;
            }
        }

        /// <summary>
        /// Any exception in the try block clears the list, is reported as a general database
        /// modification error, and is thrown again.
        /// </summary>
        public void SaveDataTypes(SpirolaDBConnection spirolaDBConnection)
        {
            try
            {
            }
            catch (Exception e)
            {
                _dataTypes.Clear();
                Base_Lib.ExceptionHandling.ExceptionProcessor.ProcessDBOperationError(
                     spirolaDBConnection,
                     Base_Lib.DB.DatabaseOperationType.ModifyingDBGeneral, e, true);
                throw e;
            }
        }

        /// <summary>
        /// Rebuilds the list from the predefined types and the database. On any exception the list
        /// is cleared, the error is reported as a query error, and the exception is thrown again,
        /// so after a failure the list is empty rather than half loaded.
        /// </summary>
        public void LoadDataTypes(SpirolaDBConnection spirolaDBConnection)
        {
            try
            {
                string ListTablename = "ListItems";

                // Predefined types go in first, so a database row whose Id matches one of them is
                // skipped below instead of replacing it.
                LoadPredefinedCustomDataTypes();

                string[] _dataTypesQueryStringArray = new String[2];
                // The first query reads only non-predefined types. The left join leaves DataTypeId
                // and the range columns null when a type has no numeric info row.
                _dataTypesQueryStringArray[0] = string.Format
                    ("SELECT DataTypes.Id as Id, DataTypes.OrderInList, DataTypeId, DataType," +
                     "DisplayName,ControlType, UsesCustomListItems, " +
                     "MinValue, MaxValue, Step " +
                     "FROM DataTypes LEFT OUTER JOIN NumericDataTypeInfo " +
                     "ON DataTypes.Id=NumericDataTypeInfo.DataTypeId " +
                     "WHERE IsPredefinedType <> {0}",
                    HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));

                // List items are sorted by owning type so that each type's items arrive together;
                // the grouping loop below depends on this order.
                _dataTypesQueryStringArray[1] = string.Format
                    ("SELECT Id, OrderInList, ListItemTypeId, ListItemDisplayName FROM {0} " +
                     "ORDER BY {0}.ListItemTypeId ", ListTablename);

                DataSet customDataTypesDataSet = HelperDBFunctions.GetDataset(
                     spirolaDBConnection, CommandType.Text, _dataTypesQueryStringArray);

                // The code reads the first query's rows from the table named Table_0 and the
                // second query's rows from Table_1.
                DataTable dataTypeTable = customDataTypesDataSet.Tables["Table_0"];

                int dataTypeOrderInList;
                DataRow dataTypesRow;
                long dataTypeId;
                CustomDataType.DataTypeEnum dataType;
                string dataTypeDisplayName;
                CustomDataType.ControlTypeEnum controlType;
                bool usesCustomListItems;
                CustomDataType.NumericDataTypeInfo numericDataTypeInfo;

                foreach (DataRow row in dataTypeTable.Rows)
                {
                    dataTypesRow = row as DataRow;

                    dataTypeId = HelperFunctions.ConvertDecimalToLong(
                        dataTypesRow["Id"]).Value;

                    // Ids already in the list, whether predefined or repeated in the results, are
                    // ignored.
                    CustomDataType dataTypeExisting =
                        _dataTypes.TryGetValue(dataTypeId);
                    if (dataTypeExisting != null)
                    {
                        continue;
                    }

                    // A missing order becomes int.MaxValue, which sorts after the other user
                    // types; the renumbering after the loop then turns it into a normal index.
                    if (!dataTypesRow.IsNull("OrderInList"))
                    {
                        dataTypeOrderInList = int.Parse(dataTypesRow["OrderInList"].ToString());
                    }
                    else
                    {
                        dataTypeOrderInList = int.MaxValue;
                    }

                    // The cast unboxes the column value, so it must be boxed as the enum's
                    // underlying integer type; otherwise an InvalidCastException reaches the catch
                    // block.
                    dataType = (CustomDataType.DataTypeEnum)(dataTypesRow["DataType"]);

                    if (!dataTypesRow.IsNull("DisplayName"))
                    {
                        dataTypeDisplayName = ((string)dataTypesRow["DisplayName"]).Trim();
                    }
                    else
                    {
                        dataTypeDisplayName = string.Empty;
                    }

                    controlType = (CustomDataType.ControlTypeEnum)(dataTypesRow["ControlType"]);

                    // A null flag counts as false, and a non-null flag is parsed from its string
                    // form.
                    usesCustomListItems = !dataTypesRow.IsNull("UsesCustomListItems")
                         && bool.Parse(dataTypesRow["UsesCustomListItems"].ToString());

                    numericDataTypeInfo = null;
                    // Numeric types that do not use list items need a numeric info row. When the
                    // join found none, DataTypeId is null and the whole type is left out of the
                    // list.
                    if (!usesCustomListItems
                         && (dataType == CustomDataType.DataTypeEnum.FLOAT_TYPE
                             || dataType == CustomDataType.DataTypeEnum.INT_TYPE))
                    {
                        if (dataTypesRow.IsNull("DataTypeId"))
                        {
                            continue;
                        }

                        numericDataTypeInfo = new CustomDataType.NumericDataTypeInfo(
                             double.Parse(dataTypesRow["MinValue"].ToString()),
                             double.Parse(dataTypesRow["MaxValue"].ToString()),
                             double.Parse(dataTypesRow["Step"].ToString()));
                    }

                    // Loaded types are always created as not predefined (the false argument).
                    CustomDataType newCustomDataType = new CustomDataType(
                         dataTypeId, dataTypeOrderInList, dataTypeDisplayName, dataType,
                         controlType, false, usesCustomListItems, numericDataTypeInfo);

                    _dataTypes.Add(newCustomDataType);
                }

                // Renumbers every type, predefined ones included, to its index. Item orderings are
                // left alone because the items are only loaded next.
                _dataTypes.RecalculateAndUpdateOrderingValues(false);

                dataTypeTable = customDataTypesDataSet.Tables["Table_1"];

                // Tracks the type that owns the current group of item rows. It starts as null with
                // an Id that no row is expected to have.
                CustomDataType customDataType = null;
                long curDataTypeId = long.MinValue;

                foreach (DataRow row in dataTypeTable.Rows)
                {
                    dataTypesRow = row as DataRow;

                    // Items with no owning type are skipped.
                    if (dataTypesRow.IsNull("ListItemTypeId"))
                    {
                        continue;
                    }

                    long listItemId = HelperFunctions.ConvertDecimalToLong(
                        dataTypesRow["Id"]).Value;

                    long listItemTypeId = HelperFunctions.ConvertDecimalToLong(
                        dataTypesRow["ListItemTypeId"]).Value;

                    if (!dataTypesRow.IsNull("OrderInList"))
                    {
                        dataTypeOrderInList = int.Parse(dataTypesRow["OrderInList"].ToString().Trim());
                    }
                    else
                    {
                        dataTypeOrderInList = int.MaxValue;
                    }

                    if (!dataTypesRow.IsNull("ListItemDisplayName"))
                    {
                        dataTypeDisplayName = ((string)dataTypesRow["ListItemDisplayName"]).Trim();
                    }
                    else
                    {
                        dataTypeDisplayName = string.Empty;
                    }

                    // When the owning type changes, the previous type's items are renumbered
                    // before the next type is looked up. If the new Id matches no loaded type, the
                    // row is skipped and customDataType stays null, so later rows for that Id are
                    // looked up again and skipped as well.
                    if (customDataType == null || curDataTypeId != listItemTypeId)
                    {
                        if (customDataType != null)
                        {
                            customDataType.CustomListItems.RecalculateAndUpdateOrderingValues();
                        }

                        customDataType = _dataTypes.TryGetValue(listItemTypeId);

                        if (customDataType == null)
                        {
                            continue;
                        }
                    }

                    curDataTypeId = listItemTypeId;

                    // Rows for types that do not use custom list items are ignored.
                    if (!customDataType.UsesCustomListItems)
                    {
                        continue;
                    }

                    // Item Ids already present, such as items attached earlier, are not added
                    // again.
                    CustomDataType.CustomListItem listItemExisting =
                        customDataType.CustomListItems.TryGetValue(listItemId);
                    if (listItemExisting != null)
                    {
                        continue;
                    }

                    customDataType.CustomListItems.Add(
                        new CustomDataType.CustomListItem(
                             listItemId, dataTypeDisplayName, dataTypeOrderInList));
                }

                // The loop renumbers a group only when the type changes, so the last group is
                // renumbered here.
                if (customDataType != null)
                {
                    customDataType.CustomListItems.RecalculateAndUpdateOrderingValues();
                }
            }
            catch (Exception e)
            {
                _dataTypes.Clear();
                Base_Lib.ExceptionHandling.ExceptionProcessor.ProcessDBOperationError(
                     spirolaDBConnection,
                     Base_Lib.DB.DatabaseOperationType.QueryingDB, e, true);
                throw e;
            }
        }

        /// <summary>
        /// Replaces this list with the contents of another instance. Predefined types are added by
        /// reference and user-defined ones as clones, so editing a copy's user types leaves the
        /// source unchanged. Each type keeps its ordering value, so the sorted order is the same as
        /// in the source.
        /// </summary>
        public void CopyFrom(CustomDataTypes customDataTypes)
        {
            _dataTypes.Clear();

            for (int ctr = 0; ctr < customDataTypes.DataTypes.Count; ctr++)
            {
                CustomDataType dataType = customDataTypes.DataTypes.GetItemAt(ctr);

                CustomDataType newDataType;

                if (dataType.IsPredefinedType)
                {
                    newDataType = dataType;
                }
                else
                {
                    newDataType = dataType.Clone() as CustomDataType;
                }

                _dataTypes.Add(newDataType);
            }
        }

        /// <summary>
        /// Returns a new instance filled through CopyFrom, so it shares the predefined types and
        /// holds cloned user types.
        /// </summary>
        public object Clone()
        {
            CustomDataTypes customDataTypes = new CustomDataTypes();
            customDataTypes.CopyFrom(this);
            return customDataTypes;
        }
    }
}
