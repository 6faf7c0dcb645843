/*
 * Holds the value of one category (question or plan item) of an IntervPlanQuest: a list item,
 * text, number or selected subcategory, plus bit flags for database state and pending operations.
 * The constructor links the value into its schema and then resets it to a default that depends on
 * the data type. Every value setter marks the owning IntervPlanQuest dirty when the value actually
 * changes. A ListItemValue change calls OnListItemValueChanged, which acts only when the owner's
 * ProcessCategoryValueChangedEvents is true. It then walks the subcategory schemas to force them
 * to Yes or reset them, switching events off meanwhile so the nested setters do not cascade again.
 */
using System;
using Base_Lib;

namespace BelviVex.Intervention.BOL
{
    public class IntervPlanQuestCategory
    {
        #region class fields
        protected long _categoryID;

        protected IntervPlanQuestCategorySchema _categorySchema;
        protected IntervPlanQuest _intervPlanQuest;
        /// <summary>
        /// After the ListItemValue setter runs this is never null, because null becomes the data
        /// type's NullListItem. ResetCategoryValue writes the field directly and can leave it null
        /// when there is no data type.
        /// </summary>
        protected CustomDataType.CustomListItem _listItemValue;
        protected string _textValue = string.Empty;
        protected double? _numericValue = null;
        /// <summary>
        /// -1 means no subcategory (radio button) is selected.
        /// </summary>
        protected long _selectedSubcategorySchemaId;

        /// <summary>
        /// Bit flags from CategoryValueExistsInDBEnum, one bit per value kind already stored.
        /// </summary>
        protected CategoryValueExistsInDBEnum _categoryValueExistsInDB = CategoryValueExistsInDBEnum.NoStatus;
        /// <summary>
        /// Bit flags from RequestedDBOperForCatEnum, so several inserts, updates or deletes can be
        /// pending at once.
        /// </summary>
        protected RequestedDBOperForCatEnum _requestedDBOperForCat = RequestedDBOperForCatEnum.NoOperation;
        protected bool _recordExistsInDB;
        protected long? _listItemIdInitial;
        #endregion

        #region constructors/initializers
        public IntervPlanQuestCategory(IntervPlanQuest intervPlanQuest, IntervPlanQuestCategorySchema categorySchema) 
            : this (-1, intervPlanQuest, categorySchema) { }

        /// <summary>
        /// Both intervPlanQuest and categorySchema must be non-null: the schema is dereferenced
        /// here, and ResetCategoryValue reads the owner's event flag.
        /// </summary>
        public IntervPlanQuestCategory(long categoryID, IntervPlanQuest intervPlanQuest, IntervPlanQuestCategorySchema categorySchema) 
        {
            _intervPlanQuest = intervPlanQuest;
            _categorySchema = categorySchema;
            // This back-link is how IsSelectedRadiobutton, SelectUnselectRadiobuttonCategory and
            // the cascade find a category's value from its schema. Creating another value for the
            // same schema replaces the link.
            _categorySchema.IntervPlanQuestCategoryValue = this;

            // A negative id means a new category, so a fresh ID is generated and it is marked as
            // not yet in the database.
            if (categoryID < 0)
            {
                _categoryID = HelperFunctions.GenerateID();
                _recordExistsInDB = false;
            }
            else
            {
                _categoryID = categoryID;
                _recordExistsInDB = true;
            }

            // This must run after the fields above are set, because the setters it calls use
            // _intervPlanQuest and _categorySchema.
            ResetCategoryValue();
        }

        /// <summary>
        /// Events are off during the reset so the default assignment does not cascade to
        /// subcategories. The caller's setting is restored at the end.
        /// </summary>
        public void ResetCategoryValue()
        {
            bool astate = IntervPlanQuest.ProcessCategoryValueChangedEvents;
            IntervPlanQuest.ProcessCategoryValueChangedEvents = false;

            // The field starts at 0, so on a new object this changes it to -1 and already marks
            // the owner dirty.
            SelectedSubcategorySchemaId = -1;
            NumericValue = null;
            TextValue = null;
            // This writes the field directly, bypassing the setter. The assignment below then
            // compares against null, so any default item counts as a change.
            _listItemValue = null;

            CustomDataType categoryValueDataType = _categorySchema.ValueDataType;
            if (categoryValueDataType != null)
            {
                // Single checkboxes default to the shared "no" item.
                if (categoryValueDataType.ControlType == CustomDataType.ControlTypeEnum.CHECKBOX_CNTRL)
                {
                    ListItemValue = CustomDataTypes.NO_LIST_ITEM;
                }
                else if (categoryValueDataType.IsListType)
                {
                    // With a list of checkboxes, nothing is selected. Null is turned into
                    // NullListItem by the setter.
                    if (_categorySchema.UsesListOfCheckboxesAsValueControls)
                    {
                        ListItemValue = null;
                    }
                    else
                    {
                        // The default is chosen in this order: the empty item if the schema allows
                        // it or the list has no items, then the "unknown" item, then the first
                        // item.
                        if (_categorySchema.HasEmptyListItem || categoryValueDataType.NumOfListItems <= 0)
                        {
                            ListItemValue = categoryValueDataType.NullListItem;
                        }
                        else if (_categorySchema.HasListItemForUnknown)
                        {
                            ListItemValue = CustomDataTypes.LIST_ITEM_FOR_UNKNOWN;
                        }
                        else
                        {
                            if (categoryValueDataType.IsYesNoType)
                            {
                                // Looks up key 0 in the shared Yes/No list. IsNoValue treats an
                                // item Id of 0 as No.
                                ListItemValue = CustomDataTypes.YES_NO_LIST_DATATYPE.CustomListItems.TryGetValue(0);
                            }
                            else
                            {
                                ListItemValue = categoryValueDataType.CustomListItems.GetItemAt(0);
                            }
                        }
                    }
                }
            }

            IntervPlanQuest.ProcessCategoryValueChangedEvents = astate;
        }
        #endregion

        #region Flag Enums
        /// <summary>
        /// One bit per value kind. Each RESET_MASK clears just its own bit with AND. Example: 3
        /// (numeric and text stored) &amp; TextValueExistsInDB_RESET_MASK gives 1.
        /// </summary>
        [Flags]
        public enum CategoryValueExistsInDBEnum
        {
            NoStatus                                    = 0,
            NumericValueExistsInDB                      = 1,
            TextValueExistsInDB                         = 1 << 1, //-- 2
            SelectedSubcatSchemaIdExistsInDB            = 1 << 2, //-- 4
            AdherenceToPlanIdExistsInDB                 = 1 << 3, //-- 8
            PlanSuccessStatusIdExistsInDB               = 1 << 4, //-- 16

            NumericValueExistsInDB_RESET_MASK           = int.MaxValue & ~NumericValueExistsInDB,
            TextValueExistsInDB_RESET_MASK              = int.MaxValue & ~TextValueExistsInDB,
            SelectedSubcatSchemaIdExistsInDB_RESET_MASK = int.MaxValue & ~SelectedSubcatSchemaIdExistsInDB,
            AdherenceToPlanIdExistsInDB_RESET_MASK      = int.MaxValue & ~AdherenceToPlanIdExistsInDB,
            PlanSuccessStatusIdExistsInDB_RESET_MASK    = int.MaxValue & ~PlanSuccessStatusIdExistsInDB,                        
        }

        /// <summary>
        /// Three bits per value kind: insert, update and delete. Each InsUpdateRequest mask
        /// combines the insert and update bits, so one AND tells whether either is pending.
        /// Example: 24 &amp; NumericValueInsUpdateRequest_MASK is non-zero.
        /// </summary>
        [Flags]
        public enum RequestedDBOperForCatEnum
        {
            NoOperation                                 = 0,
            InsertCategory                              = 1,
            UpdateCategory                              = 1 << 1, //-- 2
            DeleteCategory                              = 1 << 2, //-- 4
            InsertNumericValue                          = 1 << 3, //-- 8
            UpdateNumericValue                          = 1 << 4, //-- 16
            DeleteNumericValue                          = 1 << 5, //-- 32
            InsertTextValue                             = 1 << 6, //-- 64
            UpdateTextValue                             = 1 << 7, //-- 128
            DeleteTextValue                             = 1 << 8, //-- 256
            InsertSelSubcatId                           = 1 << 9, //-- 512
            UpdateSelSubcatId                           = 1 << 10, //-- 1024
            DeleteSelSubcatId                           = 1 << 11, //-- 2048
            InsertAdherenceToPlanId                     = 1 << 12, //-- 4096
            UpdateAdherenceToPlanId                     = 1 << 13, //-- 8192
            DeleteAdherenceToPlanId                     = 1 << 14,  //-- 16384                        
            InsertPlanSuccessStatusId                   = 1 << 15, //-- 32768
            UpdatePlanSuccessStatusId                   = 1 << 16, //-- 65536
            DeletePlanSuccessStatusId                   = 1 << 17,  //-- 131072


            CategoryInsUpdateRequest_MASK               = InsertCategory | UpdateCategory,
            NumericValueInsUpdateRequest_MASK           = InsertNumericValue | UpdateNumericValue,
            TextValueInsUpdateRequest_MASK              = InsertTextValue | UpdateTextValue,
            SelSubcatIdInsUpdateRequest_MASK            = InsertSelSubcatId | UpdateSelSubcatId,
            AdherenceToPlanIdInsUpdateRequest_MASK      = InsertAdherenceToPlanId | UpdateAdherenceToPlanId,
            PlanSuccessStatusIdInsUpdateRequest_MASK    = InsertPlanSuccessStatusId | UpdatePlanSuccessStatusId
            
        }
        #endregion


        #region class properties
        public long CategoryID
        {
            get { return _categoryID; }
        }

        public IntervPlanQuestCategorySchema CategorySchema
        {
            get { return _categorySchema; }
        }

        public IntervPlanQuest IntervPlanQuest
        {
            get { return _intervPlanQuest; }
        }

        /// <summary>
        /// True only for the Yes/No radio data type with a parent whose value names this schema as
        /// its selected subcategory. The parent schema must have a value attached.
        /// </summary>
        public bool IsSelectedRadiobutton
        {
            get
            {
                if (_categorySchema.ValueDataType == CustomDataTypes.YES_NO_RADIO_DATATYPE &&
                     _categorySchema.ParentCategorySchema != null &&
                     CategorySchema.CategorySchemaID == _categorySchema.ParentCategorySchema.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsNoValue
        {
            get
            {
                // ListItemValue must be non-null here for Yes/No types. Id 0 means No and Id 1
                // means Yes.
                if (CategorySchema.ValueDataType != null &&
                    CategorySchema.ValueDataType.IsYesNoType && ListItemValue.Id == 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsYesValue
        {
            get
            {
                if (CategorySchema.ValueDataType != null &&
                    CategorySchema.ValueDataType.IsYesNoType && ListItemValue.Id == 1)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// The parent stores one selected ID, so selecting this radio button deselects its
        /// siblings. Unselecting clears it only if this one is the selected one. Example: parent
        /// holds 12; unselecting 15 leaves 12, and unselecting 12 gives -1.
        /// </summary>
        public void SelectUnselectRadiobuttonCategory(bool selectCategory)
        {
            if (CategorySchema.IsRadiobuttonType)
            {
                if (selectCategory) _categorySchema.ParentCategorySchema.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId = CategorySchema.CategorySchemaID;
                else if (_categorySchema.ParentCategorySchema.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId == CategorySchema.CategorySchemaID)
                {
                    //-- the category (which is a radiobutton) is unselected ==> set the parent category SelectedSubcategorySchemaId value to -1 (no subcategory selected)
                    _categorySchema.ParentCategorySchema.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId = -1;
                }
            }
        }


        public CategoryValueExistsInDBEnum CategoryValueExistsInDB
        {
            get { return _categoryValueExistsInDB; }
            set { _categoryValueExistsInDB = value; }
        }

        public RequestedDBOperForCatEnum RequestedDBOperForCat
        {
            get { return _requestedDBOperForCat; }
            set { _requestedDBOperForCat = value; }
        }


        /// <summary>
        /// For data types with numeric info, the chosen item is mirrored into NumericValue: null
        /// for the null item, -1 for "unknown", otherwise the item's number. This assumes such
        /// items are NumericListItem.
        /// </summary>
        public CustomDataType.CustomListItem ListItemValue
        {
            get { return _listItemValue; }
            set
            {
                CustomDataType.CustomListItem listItemIdOld = _listItemValue;

                _listItemValue = value == null? CategorySchema.ValueDataType.NullListItem : value;
                if (CategorySchema.ValueDataType.NumDataTypeInfo != null)
                {
                    if (_listItemValue.IsNull)
                    {
                        NumericValue = null;
                    }
                    else if (_listItemValue.IsUnkwnown)
                    {
                        NumericValue = -1;
                    }
                    else
                    {
                        NumericValue = ((CustomDataType.NumericListItem)_listItemValue).NumericValue;
                    }
                }
                // Only a change of item marks the owner dirty and fires the change handler.
                // Reassigning the same item does nothing beyond the numeric mirror.
                if (_listItemValue != listItemIdOld)
                {
                    IntervPlanQuest.IsDirty = true;
                    OnListItemValueChanged(listItemIdOld, _listItemValue);
                }
            }
        }

        public long? ListItemIdInitial
        {
            get { return _listItemIdInitial; }
            set { _listItemIdInitial = value; }
        }

        /// <summary>
        /// Acts only for Yes/No categories whose subcategories are hidden or whose value is now
        /// Yes. Events are off during the walk, so ListItemValue assignments made by the callback
        /// do not recurse.
        /// </summary>
        protected virtual void OnListItemValueChanged(CustomDataType.CustomListItem listItemValueOld, CustomDataType.CustomListItem listItemValueNew)
        {
            if (!IntervPlanQuest.ProcessCategoryValueChangedEvents) return;
            bool subcategoryValuesAreHidden = CategorySchema.SubcategoryValuesAreHidden;
            if (CategorySchema.ValueDataType.IsYesNoType && (subcategoryValuesAreHidden || IsYesValue))
            {
                //-- When a 'Yes/No' category is set to 'No' then the subcategory values
                //-- have to be set accordingly
                bool tstate = IntervPlanQuest.ProcessCategoryValueChangedEvents;
                IntervPlanQuest.ProcessCategoryValueChangedEvents = false;
                if (subcategoryValuesAreHidden)
                {
                    // this is the case of a radiobutton category
                    SelectedSubcategorySchemaId = -1;
                }
                // Each direct child schema is handed to ProcessCurrCategorySchema with the
                // callback below.
                foreach (IntervPlanQuestCategorySchema subcategorySchema in CategorySchema)
                {
                    _intervPlanQuest.IntervPlanQuestSchema.ProcessCurrCategorySchema(
                        subcategorySchema,
                        (IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters) =>
                        {
                            // Schemas without a value type hold no value and are skipped.
                            if (categorySchema.ValueDataType == null) return;
                            IntervPlanQuestCategory curCategoryValue = categorySchema.IntervPlanQuestCategoryValue;
                            IntervPlanQuestCategorySchema parentCategorySchema = categorySchema.ParentCategorySchema;
                            IntervPlanQuestCategory parentCategoryValue = parentCategorySchema.IntervPlanQuestCategoryValue;

                            BelviVex.Intervention.BOL.IntervPlans.IntervPlan intervPlan = null;
                            BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaire intervQuestionnaire = null;
                            // The owner's type is chosen by this category's schema, while the
                            // value type below is chosen by the visited schema.
                            if (this.CategorySchema.IsIntervPlanCategorySchema){
                                intervPlan = this.IntervPlanQuest as BelviVex.Intervention.BOL.IntervPlans.IntervPlan;
                            }else{
                                intervQuestionnaire = this.IntervPlanQuest as BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaire;
                            }

                            BelviVex.Intervention.BOL.IntervPlans.IntervPlanCategorySchema ipSchema = null;
                            BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireCategorySchema qSchema = null;
                            if (categorySchema.IsIntervPlanCategorySchema)
                            {
                                ipSchema = categorySchema as BelviVex.Intervention.BOL.IntervPlans.IntervPlanCategorySchema;
                            }
                            else
                            {
                                qSchema = categorySchema as BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireCategorySchema;
                            }

                            // A Yes parent forces Yes/No subcategories marked
                            // CheckWhenParentIsChecked to Yes, creating their value if none
                            // exists.
                            if (parentCategoryValue != null && parentCategoryValue.IsYesValue &&
                                    categorySchema.ValueDataType.IsYesNoType && categorySchema.CheckWhenParentIsChecked)
                            {
                                //-- If parent category is "Yes" and current category is "Yes/No" type
                                //-- the set the current category to "Yes" when parent category value is "Yes"
                                if (categorySchema.IntervPlanQuestCategoryValue == null)
                                {
                                    // The new value's constructor links itself into the schema and
                                    // runs its reset while events are already off.
                                    if (categorySchema.IsIntervPlanCategorySchema)
                                    {
                                        categorySchema.IntervPlanQuestCategoryValue = new BelviVex.Intervention.BOL.IntervPlans.IntervPlanCategory(intervPlan, ipSchema);
                                    }
                                    else
                                    {
                                        categorySchema.IntervPlanQuestCategoryValue = new BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireCategory(intervQuestionnaire, qSchema);
                                    }
                                }
                                // Key 1 matches the Id that IsYesValue treats as Yes.
                                categorySchema.IntervPlanQuestCategoryValue.ListItemValue = categorySchema.ValueDataType.CustomListItems.TryGetValue(1); //-- Yes
                                return;
                            }

                            // Otherwise, hidden subcategories lose their values.
                            if (subcategoryValuesAreHidden)
                            {
                                if (categorySchema.IntervPlanQuestCategoryValue != null)
                                {
                                    categorySchema.IntervPlanQuestCategoryValue.ResetCategoryValue();
                                    if (ipSchema != null)
                                    {
                                        // Plan categories also carry adherence and success items,
                                        // which ResetCategoryValue does not touch, so they are
                                        // cleared here.
                                        ipSchema.IntervPlanCategoryValue.AdherenceToPlanItemValue = CustomDataTypes.NULL_LIST_ITEM_ADHERENCE_LEVEL;
                                        ipSchema.IntervPlanCategoryValue.PlanWasSucessfulItemValue = CustomDataTypes.NULL_LIST_ITEM_PLAN_SUCCESSFUL;
                                    }
                                }
                            }                                
                            
                        }, true, false, new object[] { CategorySchema.SubcategoryValuesAreHidden });
                }
                // Restores the flag saved above, which was true because the method returned early
                // otherwise.
                IntervPlanQuest.ProcessCategoryValueChangedEvents = tstate;
            }
        }

        public string TextValue
        {
            get { return _textValue; }
            set
            {
                // Null becomes empty and trailing whitespace is dropped, so "a " after "a" is not
                // a change and does not dirty the owner.
                string textValueTemp = value;
                if (textValueTemp != null) textValueTemp = textValueTemp.TrimEnd();
                else textValueTemp = string.Empty;
                if (string.Compare(textValueTemp, _textValue) != 0)
                {
                    _textValue = textValueTemp;
                    _intervPlanQuest.IsDirty = true;
                }
            }
        }

        public double? NumericValue
        {
            get { return _numericValue; }
            set
            {
                // Example: null to 0 gives (0 != 0) false and (true != false) true, so it counts
                // as a change. 2.5 to 2.5 does not.
                if ((_numericValue ?? 0) != (value ?? 0) || (_numericValue == null) != (value == null))
                {
                    _numericValue = value;
                    _intervPlanQuest.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// The base returns null and ignores assignments, so DateCompleted_Short gives "" unless a
        /// derived class overrides this.
        /// </summary>
        public virtual DateTime? DateCompleted
        {
            get { return null; }
            set { }
        }
        public string DateCompleted_Short
        {
            get { return DateCompleted == null ? "" : HelperFunctions.ConvertDateToStr(DateCompleted.Value); }
        }

        public virtual DateTime? DateToBeCompleted
        {
            get { return null; }
            set { }
        }

        public string DateToBeCompleted_Short
        {
            get { return DateToBeCompleted == null ? "" : HelperFunctions.ConvertDateToStr(DateToBeCompleted.Value); }
        }

        public long SelectedSubcategorySchemaId
        {
            get { return _selectedSubcategorySchemaId; }
            set
            {
                // Only a real change dirties the owner. Assigning -1 twice marks it once.
                if (_selectedSubcategorySchemaId != value)
                {
                    _selectedSubcategorySchemaId = value;
                    _intervPlanQuest.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Unlike IntervPlanQuest.RecordExistsInDB, setting false here has no side effects.
        /// </summary>
        public bool RecordExistsInDB
        {
            get { return _recordExistsInDB; }
            set { _recordExistsInDB = value; }
        }
        #endregion

    }
}
