/*
 * Models one node of a category tree that belongs to an IntervPlanQuestSchema. Each node holds a
 * title, an optional value type, list-display options, the layout and font settings used to draw
 * it, and an ordered list of child nodes. Construction derives the indent, spacing and fonts from
 * the parent and the last existing sibling, then places the value column from the title's indent
 * and width. Most setters mark the owning schema dirty on a real change, while constructors, Clone
 * and fresh copies save and restore that flag. Nodes directly under a checkbox table's main row
 * read their type, display mode and layout from that parent. Insert, remove and clone keep sibling
 * positions numbered and detect duplicate IDs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using Base_Lib;
using Base_Lib.ExceptionHandling;
using Base_Lib.Styles;

using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Settings;

namespace BelviVex.Intervention.BOL
{
    /// <summary>
    /// Each instance is one node of the tree. The root has level 0 and no parent, and enumerating a
    /// node yields only its direct subcategories, in list order.
    /// </summary>
    public abstract class IntervPlanQuestCategorySchema : IEnumerable<IntervPlanQuestCategorySchema>
    {
        /// <summary>
        /// Identifier used by InsertSubcategory to find duplicates. It is generated for new
        /// schemas, supplied for loaded ones, and 0 for the root built by the one-argument
        /// constructor.
        /// </summary>
        protected long                                              _categorySchemaID;
        
        protected int                                               _linearIndInTree;              // used only as a helpful field in user interfaces
        /// <summary>
        /// Kept equal to the position in the parent's list by InsertSubcategory and
        /// RemoveSubcategory. It also supplies the 1-based suffix of derived checkbox-table
        /// variable names.
        /// </summary>
        protected int                                               _linearIndInParentSubcategories; // 0,1,...
        protected int                                               _pageNumWhenPrinted;           // used only as a helpful field in user interfaces

        protected IntervPlanQuestCategory                           _categoryValue;
        protected IntervPlanQuestSchema                             _intervPlanQuestSchema;

        /// <summary>
        /// Depth in the tree: 0 for the root, otherwise the parent's level plus one. It selects the
        /// default vertical spacing and makes Title return a fixed prompt at the root.
        /// </summary>
        protected int                                               _level;
        protected IntervPlanQuestCategorySchema                     _parentCategorySchema;            // parent is null for root category

        /// <summary>
        /// Created lazily by the CategoryControls property, and disposed and cleared by
        /// ResetCategoryControls.
        /// </summary>
        protected CategoryControls                                  _categoryControls;
        /// <summary>
        /// Builds the root node with ID 0, no parent, no value type and combobox display. The given
        /// title is stored, but the Title getter ignores it at level 0.
        /// </summary>
        public IntervPlanQuestCategorySchema(IntervPlanQuestSchema intervPlanQuestSchema)
            : this(0, intervPlanQuestSchema, null, "Root Category", null, ListItemsDisplayMode.COMBOBOX, false)
        {}
        /// <summary>
        /// Constructor creating a new categorySchema
        /// </summary>
        public IntervPlanQuestCategorySchema(IntervPlanQuestCategorySchema parentCategorySchema, string title,
                                             CustomDataType valueDataType, ListItemsDisplayMode displayModeForListItems, bool isValueBelowTitle)
            : this(-1, parentCategorySchema.IntervPlanQuestSchema, parentCategorySchema, title, valueDataType,
            displayModeForListItems, isValueBelowTitle)
        { }
        /// <summary>
        /// Constructor creating a loaded categorySchema
        /// </summary>
        public IntervPlanQuestCategorySchema(long categorySchemaID, IntervPlanQuestCategorySchema parentCategorySchema, string title,
                                             CustomDataType valueDataType, ListItemsDisplayMode displayModeForListItems, bool isValueBelowTitle)
            : this(categorySchemaID, parentCategorySchema.IntervPlanQuestSchema, parentCategorySchema, title, valueDataType,
            displayModeForListItems, isValueBelowTitle)
        { }
        /// <summary>
        /// All public constructors end here. The child constructors take the schema from the
        /// parent, and the one for new schemas passes -1 so that an ID is generated. The schema and
        /// parent fields are set before any property because the setters mark the schema dirty and
        /// several getters consult the parent. The schema's dirty flag is saved first and restored
        /// last, so building or loading a node, which runs many dirty-marking setters, leaves the
        /// flag as it was. The new node is not added to its parent here.
        /// </summary>
        private IntervPlanQuestCategorySchema(long categorySchemaID, IntervPlanQuestSchema intervPlanQuestSchema, 
                IntervPlanQuestCategorySchema parentCategorySchema, string title, CustomDataType valueDataType,
                                              ListItemsDisplayMode displayModeForListItems, bool isValueBelowTitle)
        {
            bool wasDirty = intervPlanQuestSchema.IsDirty;

            _intervPlanQuestSchema  = intervPlanQuestSchema;
            _parentCategorySchema   = parentCategorySchema;

            this.Title              = title;
            this.ValueDataType      = valueDataType;
            this.DisplayModeForListItems = displayModeForListItems;
            this.IsValueBelowTitle  = isValueBelowTitle;

            // Construction flags only the root as predefined.
            if (_parentCategorySchema == null)
            {
                _level              = 0;
                _isPredefinedCategorySchema = true;
            }
            else
            {
                // A child is one level deeper than its parent. For example, a direct child of the
                // root has level 1, which later gives it a spacing of 30.
                _level              = _parentCategorySchema.Level + 1;
            }

            // Any negative ID means a new schema. Zero and positive IDs are kept as given.
            if (categorySchemaID < 0)
            {
                _categorySchemaID = HelperFunctions.GenerateID();
            }
            else
            {
                _categorySchemaID = categorySchemaID;
            }
            
            // Runs after Level, the value type and the display mode are set, because the layout
            // defaults depend on all of them.
            InitPositionAndStyleMembers(this.ParentCategorySchema);
            this.IntervPlanQuestSchema.IsDirty = wasDirty;
        }        
        /// <summary>
        /// Calculates the values of the position and style fields
        /// </summary>
        protected void InitPositionAndStyleMembers(IntervPlanQuestCategorySchema parentCategorySchema)
        {
            // The root only gets a title offset of 5. Its other layout fields keep their defaults,
            // such as -1 for offsets and spacing.
            if (parentCategorySchema == null)
            {
                this.TitleOffsetX   = 5;
            }
            else
            {
                // vertical values
                if (this.ParentCategorySchema.NumOfSubcategories == 0)
                {

                    // The parent has no subcategory yet, so this node will be its first child. It
                    // therefore takes its fonts from the schema's control styles rather than from
                    // a sibling.
                    ControlStyle titleControlStyle  = this.IntervPlanQuestSchema.GetControlStyleForCategorySchema(this, true);
                    ControlStyle valuesControlStyle = this.IntervPlanQuestSchema.GetControlStyleForCategorySchema(this, false);

                    this.TitleTextFontSize          = titleControlStyle.Font.Size;
                    this.TitleTextStyle             = titleControlStyle.Font.Style;

                    this.ValuesTextFontSize         = valuesControlStyle.Font.Size;
                    this.ValuesTextStyle            = valuesControlStyle.Font.Style;

                    // Level 1 and level 2 nodes get a gap of 30 above them; level 3 and deeper get
                    // 10.
                    if (this.Level == 1)
                    {
                        this.DistanceFromCategoyAbove   = 30;
                    }
                    else if (this.Level == 2)
                    {
                        this.DistanceFromCategoyAbove   = 30;
                    }
                    else if (this.Level == 3)
                    {
                        this.DistanceFromCategoyAbove   = 10;
                    }
                    else
                    {
                        this.DistanceFromCategoyAbove   = 10;
                    }

                    // horizontal values
                    int titleOffsetX                = this.ParentCategorySchema.TitleOffsetX + 15;
                    if (titleOffsetX > 300)
                    {
                        titleOffsetX                = this.ParentCategorySchema.TitleOffsetX;
                    }
                    this.TitleOffsetX               = titleOffsetX;
                }
                else
                {
                    // vertical values
                    IntervPlanQuestCategorySchema prevCategorySchema    = this.ParentCategorySchema[this.ParentCategorySchema.NumOfSubcategories - 1];

                    // The values are copied through the setters. A sibling font size outside 8 to
                    // 28, or a non-positive spacing or offset, therefore leaves this node's own
                    // default in place.
                    this.TitleTextFontSize          = prevCategorySchema.TitleTextFontSize;
                    this.TitleTextStyle             = prevCategorySchema.TitleTextStyle;

                    this.ValuesTextFontSize         = prevCategorySchema.ValuesTextFontSize;
                    this.ValuesTextStyle            = prevCategorySchema.ValuesTextStyle;

                    this.DistanceFromCategoyAbove   = prevCategorySchema.DistanceFromCategoyAbove;

                    // horizontal values
                    this.TitleOffsetX               = prevCategorySchema.TitleOffsetX; // horizontal offset same as for the category above
                }

                // horizontal values
                // check IsValueBelowTitle flag
                if (!this.HasDisplayValuesBelowCategoryTitleProperty)
                {
                    // Without the labels-left/right checkbox property, the user does not control
                    // the below-title flag. It is set from the type instead: true only for
                    // multi-line text.
                    if (this.ValueDataType != null)
                    {
                        if (this.ValueDataType.DataType == CustomDataType.DataTypeEnum.TEXT_MULTI_LINE_TYPE)
                        {
                            this.IsValueBelowTitle  = true;
                        }
                        else
                        {
                            this.IsValueBelowTitle  = false;
                        }
                    }
                    else
                    {
                        this.IsValueBelowTitle      = false;
                    }
                }

                // Titles may extend to the default value column at 500 but are never narrower than
                // 100. For example, offset 20 gives a width of 480, and offset 450 gives 100. The
                // value offset is then recomputed from the new width.
                this.TitleMaxWidth              = Math.Max(CATEGORY_VALUES_OFFSET_X_DEFAULT - this.TitleOffsetX, 100);

                // to recalculate also the values

                this.RecalculateCategoryValueOffset_X();
            }
        }
        /// <summary>
        /// Default left edge of the value column, in the same units as the title and value offsets.
        /// </summary>
        protected const int CATEGORY_VALUES_OFFSET_X_DEFAULT    = 500;
        /// <summary>
        /// For values beside the title, the value column starts at 500 or just after the title,
        /// whichever is further right. For example, offset 20 with width 480 gives 500, and offset
        /// 450 with width 100 gives 550. Values shown below the title start at the title's indent.
        /// The setter ignores results that are unchanged or not positive.
        /// </summary>
        protected void RecalculateCategoryValueOffset_X()
        {
            if (this.ValueDataType == null || !this.IsValueBelowTitle)
            {
                this.ValueOffsetX               = Math.Max(CATEGORY_VALUES_OFFSET_X_DEFAULT,
                                                  this.TitleOffsetX + this.TitleMaxWidth);
            }
            else
            {
                this.ValueOffsetX               = this.TitleOffsetX;
            }
        }
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Set for the root by construction and copied by CopyFrom. While it is set,
        /// CopyFrom_Virtual leaves the title, value type, display mode and list-item flags
        /// untouched, and InsertSubcategory merges a duplicate into the node instead of throwing.
        /// </summary>
        protected bool          _isPredefinedCategorySchema     = false;    //in case of predefined category, we cannot change the category schema
        public bool IsPredefinedCategorySchema
        {
            get
            {
                return _isPredefinedCategorySchema;
            }
        }

        #region Control Interface Vars

        /// <summary>
        /// Neither this property nor PageNumWhenPrinted marks the schema dirty, unlike
        /// LinearIndInParentSubcategories.
        /// </summary>
        public int              LinearIndInTree                 { get { return _linearIndInTree; }
                                                                  set { _linearIndInTree = value; } }
        public int              LinearIndInParentSubcategories  { get
                                                                  {
                                                                      return _linearIndInParentSubcategories;
                                                                  } 
                                                                  set
                                                                  {
                                                                      // Only a real change marks the schema dirty, so
                                                                      // renumbering siblings to the positions they already
                                                                      // hold changes nothing.
                                                                      if (_linearIndInParentSubcategories != value)
                                                                      {
                                                                          _linearIndInParentSubcategories   = value;
                                                                          this.IntervPlanQuestSchema.IsDirty = true;
                                                                      }
                                                                  } }

        public int              PageNumWhenPrinted              { get { return _pageNumWhenPrinted; }
                                                                  set { _pageNumWhenPrinted = value; } }
        #endregion

        #region General Properties
        /// <summary>
        /// ID can be modified only if it does not exist already in the DB (and we can then make sure that the record is entered in the DB with the property)
        /// </summary>
        public long             CategorySchemaID                { get { return _categorySchemaID; }
                                                                  // Changing the ID does not mark the schema dirty.
                                                                  set { long lastCategorySchemaID = this.CategorySchemaID;
                                                                        if (lastCategorySchemaID == value) return;
                                                                        _categorySchemaID = value; } }

        public int              Level                           { get { return _level; } }
        protected string        _title                          = String.Empty;
        public string           Title                           { 
                            get
                            {
                                // The root always shows a fixed prompt to the user; its stored
                                // title is never returned.
                                if (Level > 0)
                                {
                                    return _title;
                                }
                                return "Right click here to add/delete top level categories, or to change their ordering.";
                            }
                            set
                            {
                                // Only trailing whitespace is removed, so leading indentation
                                // survives, and null becomes empty. The comparison is
                                // case-sensitive, so a change of case alone counts as a change and
                                // marks the schema dirty.
                                String newValue_trimOnlyTrailingBlanks      = 
                                                                  (value == null ? String.Empty : value.TrimEnd());
                                if (String.Compare(_title, newValue_trimOnlyTrailingBlanks) != 0)
                                {
                                    _title                                  = newValue_trimOnlyTrailingBlanks;
                                    this.IntervPlanQuestSchema.IsDirty  = true;
                                }
                            }
        }
        protected string        _variableName                   = String.Empty;
        public string           VariableName                    { get
                                   {
                                       // Rows of a checkbox table that are not its main row have
                                       // no name of their own. They use the parent's name plus
                                       // their 1-based position: a parent named score with the row
                                       // at index 2 gives score_3. When the parent has no name,
                                       // the row has none either.
                                       if (this.IsPartOfCheckboxesTable && !this.IsMainCategorySchemaOfCheckboxTable)
                                       {
                                           String pvn   = this.ParentCategorySchema.VariableName;
                                           if (String.IsNullOrEmpty(pvn))
                                               return pvn;
                                           else
                                               return String.Format("{0}_{1}", pvn, this.LinearIndInParentSubcategories+1);
                                       }
                                       else
                                       return _variableName;
                                   }
                                   set
                                   {
                               // Writes are ignored for derived table rows, because their getter
                               // never reads the stored field.
                               if (!this.IsPartOfCheckboxesTable || this.IsMainCategorySchemaOfCheckboxTable)
                               {
                                   // Despite the local name, both ends are trimmed, and the
                                   // comparison ignores case. Renaming score to SCORE is therefore
                                   // not stored and does not mark the schema dirty.
                                   String newValue_trimOnlyTrailingBlanks      =
                                                                  (value == null ? String.Empty : value.Trim());
                                   if (String.Compare(newValue_trimOnlyTrailingBlanks, _variableName, true) != 0)
                                   {
                                       _variableName                           = newValue_trimOnlyTrailingBlanks;
                                       this.IntervPlanQuestSchema.IsDirty  = true;
                                   }
                               }
                                    } }

        public IntervPlanQuestCategory   IntervPlanQuestCategoryValue         { 
                                                                        get { return _categoryValue; } 
                                                                        set
                                                                        {
                                                                            // A change here marks IntervPlanQuestIsDirty, a
                                                                            // different flag from the IsDirty that schema edits
                                                                            // set.
                                                                            if (!ReferenceEquals(_categoryValue, value))
                                                                            {
                                                                                _categoryValue  = value;
                                                                                this._intervPlanQuestSchema.IntervPlanQuestIsDirty  = true;
                                                                            }; 
                                                                        } }
        public IntervPlanQuestSchema     IntervPlanQuestSchema                { get { return _intervPlanQuestSchema; } }
        public IntervPlanQuestCategorySchema       ParentCategorySchema              { get { return _parentCategorySchema; } }

        protected CustomDataType        _valueDataType                  = null;     // may be null
        public CustomDataType           ValueDataType                   { get 
                                                                          {
                                                                              // Rows under a checkbox table's main row share its
                                                                              // value type. Their own field is kept but is not
                                                                              // read while that holds.
                                                                              if (this.FindIfParentIsCheckboxesTable())
                                                                              {
                                                                                  return ParentCategorySchema.ValueDataType;
                                                                              }
                                                                              else
                                                                              {
                                                                                  return _valueDataType; 
                                                                              }
                                                                          } 
                                                                          set 
                                                                          {
                                                                              if (!ReferenceEquals(_valueDataType, value))
                                                                              {
                                                                                  // The effective IsValueBelowTitle depends on the
                                                                                  // type, so it is read before and after the change.
                                                                                  // If it moved, writing it back stores it in the
                                                                                  // field and recomputes ValueOffsetX.
                                                                                  bool lastIsValueBelowTitle  = this.IsValueBelowTitle;
                                                                                  _valueDataType      = value;
                                                                                  if (this.IsValueBelowTitle != lastIsValueBelowTitle)
                                                                                  {
                                                                                      this.IsValueBelowTitle  = this.IsValueBelowTitle;
                                                                                  }
                                                                                  // A yes/no radio type tells the parent that it has
                                                                                  // radio button children. This setter only ever sets
                                                                                  // that flag to true.
                                                                                  if (this.IsRadiobuttonType)
                                                                                  {
                                                                                      if (this.ParentCategorySchema != null)
                                                                                          this.ParentCategorySchema.HasRadiobuttonSubcategories = true;
                                                                                  }

                                                                                  this.IntervPlanQuestSchema.IsDirty   = true;
                                                                              }
                                                                          }
                                                                        }
        /// <summary>
        /// True only when the direct parent is a checkbox table's main row. Many layout getters
        /// then defer to the parent.
        /// </summary>
        public Boolean FindIfParentIsCheckboxesTable()
        {
            IntervPlanQuestCategorySchema pcs   = this.ParentCategorySchema;
            return pcs != null && pcs.IsMainCategorySchemaOfCheckboxTable;
        }
        /// <summary>
        /// Only the table rows below a main row are barred from having subcategories. The main row
        /// and all non-table schemas may have them.
        /// </summary>
        public Boolean FindIfCanHaveSubcategories()
        {
            return !IsPartOfCheckboxesTable || IsMainCategorySchemaOfCheckboxTable;
        }

        protected bool                  _isValueBelowTitle              = false;
        /// <summary>
        /// The descriptions are display texts. UsesListOfCheckboxesAsValueControls treats every
        /// mode except COMBOBOX and LISTVIEW as a checkbox mode, and
        /// CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES marks a checkbox table's main row.
        /// </summary>
        public enum ListItemsDisplayMode
    {
        [System.ComponentModel.Description("Combobox")]
                COMBOBOX                                    = 1,
        [System.ComponentModel.Description("Listview")]
                LISTVIEW                                    = 2,
        [System.ComponentModel.Description("Checkboxes with no titles")]
                CHECKBOXES_NO_LABELS                        = 3,
        [System.ComponentModel.Description("Checkbox table")]
                CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES     = 4,
        [System.ComponentModel.Description("Checkboxes with titles on right")]
                CHECKBOXES_LABELS_ON_RIGHT                  = 5,
        [System.ComponentModel.Description("Checkboxes with titles on left")]
                CHECKBOXES_LABELS_ON_LEFT                   = 6
    }
        protected ListItemsDisplayMode                  _displayModeForListItems          = ListItemsDisplayMode.COMBOBOX;
        public ListItemsDisplayMode DisplayModeForListItems
        {
            get
            {
                // Table rows under a main row always report checkboxes without labels, whatever
                // was stored.
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ListItemsDisplayMode.CHECKBOXES_NO_LABELS;
                }
                else
                {
                    return _displayModeForListItems;
                }
            }
            set
            {
                if (_displayModeForListItems != value)
                {
                    // The display mode feeds the effective IsValueBelowTitle. The same
                    // before-and-after check as in the ValueDataType setter keeps the stored flag
                    // and the value offset in step.
                    bool lastIsValueBelowTitle  = this.IsValueBelowTitle;
                    _displayModeForListItems    = value;
                    if (this.IsValueBelowTitle != lastIsValueBelowTitle)
                    {
                        this.IsValueBelowTitle  = this.IsValueBelowTitle;
                    }
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }
            }
        }
        // "isValueBelowTitle" - if it is false, value is displayed at offset X = 500, and
        //                         category/subcategory title must not be longer than 80% of this dimension;
        // Otherwise, values (if any) are displayed right under the title, extending the category title
        public bool                     IsValueBelowTitle               { 
                                            // Multi-line text always goes below the title, and a
                                            // schema without a value type never does. In every
                                            // other case the stored flag counts only for checkbox
                                            // lists with labels on the left or right.
                                            get 
                                            { 
                                                if (this.ValueDataType != null)
                                                {
                                                    return this.ValueDataType.DataType == CustomDataType.DataTypeEnum.TEXT_MULTI_LINE_TYPE
                                                        || (this.HasDisplayValuesBelowCategoryTitleProperty ? _isValueBelowTitle : false);
                                                }
                                                else return false;
                                            }
                                            set 
                                            { 
                                               // The comparison is with the stored field, not the
                                               // effective value. Writing the effective value back
                                               // after a type or mode change therefore updates the
                                               // field and reruns the offset calculation.
                                               if (_isValueBelowTitle != value)
                                               {
                                                   _isValueBelowTitle                  = value;
                                                   RecalculateCategoryValueOffset_X();
                                                   this.IntervPlanQuestSchema.IsDirty  = true;
                                               }
                                            } }
        /// <summary>
        /// return true if displayModeForListItems is  allocated to any checkbox value
        /// </summary>
        public bool                     UsesListOfCheckboxesAsValueControls { get
                                    {
                                        // Requires a list control with custom, non-null items,
                                        // shown in any of the four checkbox modes. Combobox and
                                        // listview display never qualify.
                                        return ValueDataType != null && ValueDataType.ControlType == CustomDataType.ControlTypeEnum.LIST_CNTRL
                                            && ValueDataType.UsesCustomListItems && ValueDataType.CustomListItems != null &&
                                            (this.DisplayModeForListItems == ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES
                                            || this.DisplayModeForListItems == ListItemsDisplayMode.CHECKBOXES_NO_LABELS
                                            || this.DisplayModeForListItems == ListItemsDisplayMode.CHECKBOXES_LABELS_ON_LEFT
                                            || this.DisplayModeForListItems == ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT);
                                    } }

        public bool                     HasHideSubcategoriesIfNoProperty    { get
                                    {
                                        // The hide-if-no option is offered only on plan schemas
                                        // whose value type is yes/no.
                                        return IsIntervPlanCategorySchema && ValueDataType != null
                                            && ValueDataType.IsYesNoType;
                                    } }
        /// <summary>
        /// Chooses whether a yes/no answer hides or disables the subcategories.
        /// SubcategoryValuesAreHidden and SubcategoryValuesAreDisabled apply the choice.
        /// </summary>
        public enum SubcategoriesDisplayModeOnYesNo { NORMAL, HIDE_SUBCATEGORIES_IF_NO, DISABLE_SUBCATEGORIES_IF_NO, 
                                                        HIDE_SUBCATEGORIES_IF_YES, DISABLE_SUBCATEGORIES_IF_YES }
        protected SubcategoriesDisplayModeOnYesNo       _displayModeOnYesNoForSubcategories = SubcategoriesDisplayModeOnYesNo.NORMAL;
        public SubcategoriesDisplayModeOnYesNo          DisplayModeOnYesNoForSubcategories
        {
            get { return _displayModeOnYesNoForSubcategories; }
            set
            {
                                            if (_displayModeOnYesNoForSubcategories != value)
                                            {
                                                _displayModeOnYesNoForSubcategories = value;
                                                this.IntervPlanQuestSchema.IsDirty  = true;
                                            }
                    }
        }
        public bool                     HasUnknownListItemProperty      {
                                    get
                                    {
                                        // Every list type offers an unknown item except the shared
                                        // yes/no checkbox type, which is compared by reference.
                                        return ValueDataType != null && ValueDataType.IsListType
                                            && !ReferenceEquals(ValueDataType, CustomDataTypes.YES_NO_CHECKBOX_DATATYPE);
                                    } }
        protected bool                  _hasListItemForUnknown          = false;
        
        public bool                     HasListItemForUnknown
        {
            get
            {
                // Table rows take this flag from their main row.
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.HasListItemForUnknown;
                }
                else
                {
                    return _hasListItemForUnknown;
                }
            }
            set
            {
                                          if (_hasListItemForUnknown != value)
                                          {
                                              _hasListItemForUnknown = value;
                                              this.IntervPlanQuestSchema.IsDirty  = true;
                                          } }
        }
        public bool                     HasEmptyListItemProperty
        {
            get
            {
                // An empty item is offered only for list controls that are not drawn as
                // checkboxes.
                return ValueDataType != null && ValueDataType.ControlType
                    == CustomDataType.ControlTypeEnum.LIST_CNTRL 
                    && !UsesListOfCheckboxesAsValueControls;
            }
        }
        protected bool                  _hasEmptyListItem               = false;
        public bool                     HasEmptyListItem
        {
            get
            {
                return _hasEmptyListItem;
            }
            set
            {
                                           if (_hasEmptyListItem != value)
                                           {
                                               _hasEmptyListItem       = value;
                                               this.IntervPlanQuestSchema.IsDirty  = true;
                                           } }
        }

        public bool                     HasDisplayValuesBelowCategoryTitleProperty
        {
            get
            {
                // True only for checkbox lists with labels on the left or right. Only then does
                // IsValueBelowTitle honour the stored flag.
                return ValueDataType != null && this.UsesListOfCheckboxesAsValueControls
                    && (this.DisplayModeForListItems == ListItemsDisplayMode.CHECKBOXES_LABELS_ON_LEFT
                    || this.DisplayModeForListItems == ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT);
            }
        }        
        #endregion
        #region Subcategory Methods And Fields
        // subcategories
        protected List<IntervPlanQuestCategorySchema>    _subcategories      = new List<IntervPlanQuestCategorySchema>(10);
        /// <summary>
        /// Replacing a child marks the schema dirty. It does not renumber
        /// LinearIndInParentSubcategories or change the new child's ParentCategorySchema.
        /// </summary>
        public IntervPlanQuestCategorySchema this[int index]
            {
                get
                {
                    return _subcategories[index];
                }
                set
                {
                    if (!ReferenceEquals(_subcategories[index], value))
                    {
                        _subcategories[index] = value;
                        this.IntervPlanQuestSchema.IsDirty = true;
                    }; 
                }
            }

        protected int                   _distanceFromCategoyAbove           = -1;
        public int      DistanceFromCategoyAbove
        {
            get
            {
                return _distanceFromCategoyAbove;
            }
            set
            {
                // Values of zero or less are ignored, so the -1 default stays until a positive
                // spacing is set. The title offset, title width and value offset setters below
                // follow the same rule.
                if (_distanceFromCategoyAbove != value && value > 0)
                {
                    _distanceFromCategoyAbove = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }
        protected bool                  _startCategoryOnNewPage         = false;
        public bool                     StartCategoryOnNewPage
        {
            get
            {
                return _startCategoryOnNewPage;
            }
            set
            {
                if (_startCategoryOnNewPage != value)
                {
                    _startCategoryOnNewPage = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }
        public bool                     IsIntervPlanCategorySchema
        {
            get
            {
                // The owning schema decides this, not the node, so every node in one tree gives
                // the same answer.
                return _intervPlanQuestSchema.IsIntervPlanSchema;
            }
        }
        protected int                   _titleOffsetX                   = -1;
        public int                      TitleOffsetX
        {
            get
            {
                // Table rows line up with their main row, so they report its title offset. The
                // title width, value offset, font sizes and styles below defer to the parent in
                // the same way.
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.TitleOffsetX;
                }
                else
                {
                    return _titleOffsetX;
                }
            }
            set
            {
                if (_titleOffsetX != value && value > 0)
                {
                    _titleOffsetX = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }
            }
        }
        protected int                   _titleMaxWidth                  = -1;
        public int                      TitleMaxWidth
        {
            get
            {
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.TitleMaxWidth;
                }
                else
                {
                    return _titleMaxWidth;
                }
            }
            set
            {
                if (_titleMaxWidth != value && value > 0)
                {
                    _titleMaxWidth = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }
            }
        }
        protected bool                  _displaySubcategoriesInPanel    = false;
        public bool                     DisplaySubcategoriesInPanel
        {
            get
            {
                return _displaySubcategoriesInPanel;
            }
            set
            {
                if (_displaySubcategoriesInPanel != value)
                {
                    _displaySubcategoriesInPanel    = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }
        protected bool                  _displayCategoryOnlyOnPrint     = false;
        public bool                     DisplayCategoryOnlyOnPrint
        {
            get
            {
                return _displayCategoryOnlyOnPrint;
            }
            set
            {
                if (_displayCategoryOnlyOnPrint != value)
                {
                    _displayCategoryOnlyOnPrint    = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }
        protected int                   _valueOffsetX                   = -1;
        public int                      ValueOffsetX
        {
            get
            {
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.ValueOffsetX;
                }
                else
                {
                    // Multi-line text is always drawn at the title's indent, which overrides any
                    // stored value offset.
                    if (this.ValueDataType != null &&
                        this.ValueDataType.DataType == CustomDataType.DataTypeEnum.TEXT_MULTI_LINE_TYPE)
                        return TitleOffsetX;
                    else
                        return _valueOffsetX;
                }
            }
            set
            {
                if (_valueOffsetX != value && value > 0)
                {
                    _valueOffsetX   = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }
            } }
        protected float                 _titleTextFontSize        = 11;
        public float                    TitleTextFontSize
        {
            get
            {
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.TitleTextFontSize;
                }
                else
                {
                    return _titleTextFontSize;
                }
            }
            set
            {
                // Sizes outside 8 to 28 are dropped silently; for example, setting 30 keeps the
                // previous size.
                if (value < 8.0f || value > 28.0f) return;
                if (_titleTextFontSize != value)
                {
                    _titleTextFontSize = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }
        protected FontStyle             _titleTextStyle           = FontStyle.Regular;
        public FontStyle                TitleTextStyle
        {
            get
            {
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.TitleTextStyle;
                }
                else
                {
                    return _titleTextStyle;
                }
            }
            set
            {
                if (_titleTextStyle != value)
                {
                    _titleTextStyle = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }
        protected float                 _valuesTextFontSize       = 11;
        public float                    ValuesTextFontSize
        {
            get
            {
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.ValuesTextFontSize;
                }
                else
                {
                    return _valuesTextFontSize;
                }
            }
            set
            {
                // Uses the same 8 to 28 range as the title font; out-of-range sizes are ignored.
                if (value < 8.0f || value > 28.0f) return;
                if (_valuesTextFontSize != value)
                {
                    _valuesTextFontSize = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }
        protected FontStyle             _valuesTextStyle           = FontStyle.Regular;
        public FontStyle                ValuesTextStyle
        {
            get
            {
                if (this.FindIfParentIsCheckboxesTable())
                {
                    return ParentCategorySchema.ValuesTextStyle;
                }
                else
                {
                    return _valuesTextStyle;
                }
            }
            set
            {
                if (_valuesTextStyle != value)
                {
                    _valuesTextStyle = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }

        protected bool                  _isSeparatorLine                = false;
        public bool                     IsSeparatorLine
        {
            get
            {
                return _isSeparatorLine;
            }
            set
            {
                if (_isSeparatorLine != value)
                {
                    _isSeparatorLine = value;
                    this.IntervPlanQuestSchema.IsDirty  = true;
                }            
            } }        
        /// <summary>
        /// The base class has no such option: it reads false and discards writes. The copy in
        /// CopyFrom_Virtual therefore takes effect only where a derived class overrides both
        /// accessors.
        /// </summary>
        public virtual Boolean CheckWhenParentIsChecked
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        /// <summary>
        /// This class only ever sets it to true, from a child's ValueDataType setter. Writes do not
        /// mark the schema dirty.
        /// </summary>
        public bool                     _hasRadiobuttonSubcategories      = false;
        public bool                     HasRadiobuttonSubcategories
        {
            get
            {
                return _hasRadiobuttonSubcategories;
            }
            set
            {
                _hasRadiobuttonSubcategories = value;
            }
        }

        public bool                     IsFirstChild    {   get
                                                            {
                                                                // The root counts as first. Any other node compares
                                                                // itself by reference with its parent's first child,
                                                                // which requires the parent to have at least one
                                                                // child, because the List indexer throws otherwise.
                                                                return Level == 0
                                                                    || ReferenceEquals(this, this.ParentCategorySchema[0]); }
                                                            }
        #region Explicit interface IEnumerable<IntervPlanCategorySchema> implementation
        /// <summary>
        /// Both enumerators walk only the direct subcategories, in list order. Clone and
        /// ResetCategoryControls recurse on their own to cover a whole subtree.
        /// </summary>
        IEnumerator<IntervPlanQuestCategorySchema> IEnumerable<IntervPlanQuestCategorySchema>.GetEnumerator()
        {
            return _subcategories.GetEnumerator();
        }        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _subcategories.GetEnumerator();
        }
        #endregion

        public virtual bool SubcategoryValuesAreHidden
        {
            get
            {  
                // Nothing is hidden without a mapped plan or questionnaire, or when the type is
                // not yes/no. Otherwise the current answer picks the rule: with
                // HIDE_SUBCATEGORIES_IF_NO, answer No gives true and answer Yes gives false. Once
                // a mapping exists, the category value must also exist.
                if (this.IntervPlanQuestSchema.MappedIntervPlanQuest == null
                    || this.ValueDataType == null || !this.ValueDataType.IsYesNoType)
                    return false;
                else if (this.IntervPlanQuestCategoryValue.IsYesValue)
                {
                    return DisplayModeOnYesNoForSubcategories == SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_YES;
                }
                else
                {
                    return DisplayModeOnYesNoForSubcategories == SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO;
                }
            }
        }
        public virtual bool SubcategoryValuesAreDisabled
        {
            get
            {
                // Mirrors SubcategoryValuesAreHidden using the disable modes. A mode that hides
                // never disables, and a mode that disables never hides.
                if (this.IntervPlanQuestSchema.MappedIntervPlanQuest == null
                    || this.ValueDataType == null || !this.ValueDataType.IsYesNoType)
                    return false;
                else if (this.IntervPlanQuestCategoryValue.IsYesValue)
                {
                    return DisplayModeOnYesNoForSubcategories == SubcategoriesDisplayModeOnYesNo.DISABLE_SUBCATEGORIES_IF_YES;
                }
                else
                {
                    return DisplayModeOnYesNoForSubcategories == SubcategoriesDisplayModeOnYesNo.DISABLE_SUBCATEGORIES_IF_NO;
                }
            }
        }
        public int                  NumOfSubcategories          { get { return _subcategories.Count; } }
        /// <summary>
        /// Compares by reference with the shared yes/no radio type, so only that exact instance
        /// counts.
        /// </summary>
        public bool     IsRadiobuttonType  { get { return ReferenceEquals(this.ValueDataType, CustomDataTypes.YES_NO_RADIO_DATATYPE); } }

        #endregion
        #region Internal Methods And Fields
        /// <summary>
        /// Swaps two children in place. It does not update their LinearIndInParentSubcategories and
        /// does not mark the schema dirty.
        /// </summary>
        public void ExchangeSubcategoryPositions(int subcategoryInd_1, int subcategoryInd_2)
        {
            IntervPlanQuestCategorySchema temp  = this[subcategoryInd_1];
            _subcategories[subcategoryInd_1]    = _subcategories[subcategoryInd_2];
            _subcategories[subcategoryInd_2]    = temp;
        }
        /// <summary>
        /// Searches the direct children only, by ID, and returns -1 when none matches.
        /// InsertSubcategory uses this to detect duplicates.
        /// </summary>
        public int IndexOfSubcategory(long categorySchemaId)
        {
            for (int subcategoryInd = 0; subcategoryInd < _subcategories.Count; subcategoryInd++)
            {
                if (_subcategories[subcategoryInd].CategorySchemaID == categorySchemaId)
                    return subcategoryInd;
            }
            return -1;
        }
        public int IndexOfSubcategory(IntervPlanQuestCategorySchema categorySchema)
        {
            return _subcategories.IndexOf(categorySchema);
        }
        /// <summary>
        /// Clears the value when nothing is mapped. Otherwise it creates a value through the mapped
        /// plan or questionnaire if none exists or if replacement is forced, and keeps the existing
        /// value in every other case.
        /// </summary>
        public void InitCategoryValue(IntervPlanQuest mappedIntervPlanQuest, bool deleteExistingCategoryValue)
        {
            if (mappedIntervPlanQuest == null)
            {
                this.IntervPlanQuestCategoryValue = null;
            }
            else if (this.IntervPlanQuestCategoryValue == null || deleteExistingCategoryValue)
            {
                this.IntervPlanQuestCategoryValue = mappedIntervPlanQuest.CreateCategory(-1, this);
            }
        }
        /// <summary>
        /// Passing the count lands in InsertSubcategory's append branch, which gives the new child
        /// the old count as its position.
        /// </summary>
        public IntervPlanQuestCategorySchema AddSubcategory(IntervPlanQuestCategorySchema categorySchema)
        {
            return InsertSubcategory(NumOfSubcategories, categorySchema);
        }
        public IntervPlanQuestCategorySchema InsertSubcategory(int indexInParent, IntervPlanQuestCategorySchema categorySchema)
        {
            // Duplicates are found by ID, not by reference, so a different object with the same ID
            // counts as already present.
            int existingSubcatInd  = this.IndexOfSubcategory(categorySchema.CategorySchemaID);
            if (existingSubcatInd < 0)
            {
                // Negative or past-the-end indexes append. With 3 children, an index of 3 or -1
                // gives the new child position 3.
                if (indexInParent < 0 || indexInParent >= NumOfSubcategories)
                {
                    categorySchema.LinearIndInParentSubcategories   = _subcategories.Count;
                    _subcategories.Add(categorySchema);
                }
                else
                {
                    _subcategories.Insert(indexInParent, categorySchema);
                    // Insertion shifts later siblings, so positions are rewritten from the
                    // insertion point. Inserting at 1 among 3 children numbers the new child 1 and
                    // moves the former 1 and 2 to 2 and 3.
                    for (int catInd = _subcategories.Count, cInd = indexInParent; cInd < catInd; cInd++)
                    {
                        this[cInd].LinearIndInParentSubcategories   = cInd;
                    }
                }
                this.OnCategorySchemaAdded(categorySchema);
            }
            else
            {
                IntervPlanQuestCategorySchema matchingSubcat
                                    = _subcategories[existingSubcatInd];
                // A duplicate of a non-predefined child is an error. A predefined child instead
                // absorbs the incoming settings while keeping its own ID, and that existing object
                // is returned in place of the argument, since it is the one in the tree.
                if (!matchingSubcat._isPredefinedCategorySchema)
                {
                    ExceptionProcessor.ThrowTalmerixException(
                        String.Format("The category schema with Id:{0} is already added to the category schema with Id:{1}!"
                        , categorySchema.CategorySchemaID, this.CategorySchemaID));
                }
                else
                {
                    // Passing false to CopyFrom keeps the predefined node's ID and skips its
                    // protected title, type and list settings.
                    matchingSubcat.CopyFrom(categorySchema, false);
                }
                categorySchema      = matchingSubcat;
            }
            return categorySchema;
        }
        /// <summary>
        /// Builds a copy of the right concrete type for the source's schema kind and copies its
        /// settings. It can then insert the copy into the given parent and clone the whole subtree
        /// below it. The source schema's dirty flag is saved first and restored at the end.
        /// </summary>
        public static IntervPlanQuestCategorySchema Clone(IntervPlanQuestCategorySchema categorySchema_Src,
            IntervPlanQuestCategorySchema parentCategorySchema, bool addClonedCategoryToParentCategory, int indexInParentCategory,
            bool generateNewCategorySchemaIds, bool cloneAlsoSubcategories)
        {
            IntervPlanQuestCategorySchema ret;
            bool wasDirty           = categorySchema_Src.IntervPlanQuestSchema.IsDirty;
            // Plan schemas become IntervPlanCategorySchema nodes with an IntervPlanCategory value;
            // all other schemas become questionnaire nodes.
            if (categorySchema_Src.IsIntervPlanCategorySchema)
            {
                ret                 = new IntervPlanCategorySchema(categorySchema_Src.CategorySchemaID,
                                        parentCategorySchema as IntervPlanCategorySchema, categorySchema_Src.Title,
                                        categorySchema_Src.ValueDataType,
                                        categorySchema_Src.DisplayModeForListItems,
                                        categorySchema_Src.IsValueBelowTitle);
                ret.IntervPlanQuestCategoryValue                                =
                    new IntervPlanCategory(ret.IntervPlanQuestSchema.MappedIntervPlanQuest as IntervPlan,
                    ret as IntervPlanCategorySchema);
            }
            else
            {
                // A questionnaire root is rebuilt with the root constructor, so it starts
                // predefined with ID 0. CopyFrom keeps that ID unless new IDs are requested.
                if (categorySchema_Src.Level < 1)
                {
                    ret             = new IntervQuestionnaireCategorySchema(categorySchema_Src.IntervPlanQuestSchema
                                                                            as IntervQuestionnaireSchema);
                }
                else
                {
                    ret             = new IntervQuestionnaireCategorySchema(categorySchema_Src.CategorySchemaID,
                                                parentCategorySchema as IntervQuestionnaireCategorySchema, categorySchema_Src.Title,
                                                categorySchema_Src.ValueDataType,
                                                categorySchema_Src.DisplayModeForListItems,
                                                categorySchema_Src.IsValueBelowTitle);
                }
                ret.IntervPlanQuestCategoryValue                                =
                    new IntervPlanQuestCategory(ret.IntervPlanQuestSchema.MappedIntervPlanQuest,
                    ret as IntervQuestionnaireCategorySchema);
            }
            // Non-root constructors take the source ID, and CopyFrom then keeps it or replaces it
            // with a fresh one, as requested.
            ret.CopyFrom(categorySchema_Src, generateNewCategorySchemaIds);

            // Insertion can merge into an existing predefined child with the same ID, or throw for
            // a non-predefined one. In the merge case the clone is still returned, and its cloned
            // subtree attaches to the clone rather than to the merged child.
            if (parentCategorySchema != null && addClonedCategoryToParentCategory)
            {
                parentCategorySchema.InsertSubcategory(indexInParentCategory, ret);
            }
            if (cloneAlsoSubcategories)
            {
                // Children are cloned with index -1, so each is appended and the source order is
                // kept. The recursion passes the same ID policy down the whole subtree.
                foreach(IntervPlanQuestCategorySchema subcategory in categorySchema_Src)
                {
                    IntervPlanQuestCategorySchema.Clone(subcategory, ret, true, -1, generateNewCategorySchemaIds, true);
                }
            }

            categorySchema_Src.IntervPlanQuestSchema.IsDirty
                                = wasDirty;
            return ret;
        }
        /// <summary>
        /// Copies the settings through CopyFrom_Virtual first, while the predefined flag is still
        /// the target's own, and only then settles the ID and the database state.
        /// </summary>
        public void CopyFrom(IntervPlanQuestCategorySchema copiedCategorySchema, bool generateNewCategorySchemaId)
        {
            bool parentIsDirty      = this.IntervPlanQuestSchema.IsDirty;
            this.CopyFrom_Virtual(copiedCategorySchema);

            // A fresh ID turns the copy into a new, non-predefined schema with no database record.
            if (generateNewCategorySchemaId)
            {
                _isPredefinedCategorySchema = false;
                _categorySchemaID       = HelperFunctions.GenerateID();
                this.RecordExistsInDB   = false;
            }
            else if (!_isPredefinedCategorySchema)
            {
                // Without a fresh ID, a non-predefined target adopts the source's ID, predefined
                // flag and database state, while a predefined target keeps its own.
                _isPredefinedCategorySchema = copiedCategorySchema.IsPredefinedCategorySchema;
                _categorySchemaID       = copiedCategorySchema.CategorySchemaID;
                this.RecordExistsInDB   = copiedCategorySchema.RecordExistsInDB;
            }
            // The category value is rebuilt with replacement forced whenever a plan or
            // questionnaire is mapped, so it is created against the copied type and settings.
            if (this.IntervPlanQuestSchema != null && this.IntervPlanQuestSchema.MappedIntervPlanQuest != null)
            {
                this.InitCategoryValue(this.IntervPlanQuestSchema.MappedIntervPlanQuest, true);
            }
            // The dirty flag is restored only for fresh copies; copying into an existing schema
            // stays marked as an edit.
            if (generateNewCategorySchemaId)
            {
                this.IntervPlanQuestSchema.IsDirty  = parentIsDirty;
            }
        }
        /// <summary>
        /// Type and display mode are copied before IsValueBelowTitle because its getter depends on
        /// them. The title offset and width are copied before ValueOffsetX because the
        /// IsValueBelowTitle setter recomputes the value offset, which the later copy overwrites.
        /// Setters that reject non-positive or out-of-range input keep the target's value when the
        /// source holds such a default.
        /// </summary>
        protected virtual void CopyFrom_Virtual(IntervPlanQuestCategorySchema copiedCategorySchema)
        {
            if(!IsPredefinedCategorySchema)
            {
                this.Title                      = copiedCategorySchema.Title;
                this.ValueDataType              = copiedCategorySchema.ValueDataType;
                this.DisplayModeForListItems    = copiedCategorySchema.DisplayModeForListItems;
                this.HasEmptyListItem           = copiedCategorySchema.HasEmptyListItem;
                this.HasListItemForUnknown      = copiedCategorySchema.HasListItemForUnknown;
            }

            // The source's effective name is copied, which for a table row is the derived
            // parent-based name. The setter ignores it if this node is itself a derived row.
            this.VariableName                   = copiedCategorySchema.VariableName;

            this.DistanceFromCategoyAbove       = copiedCategorySchema.DistanceFromCategoyAbove;
            this.IsValueBelowTitle              = copiedCategorySchema.IsValueBelowTitle;

            this.TitleOffsetX                   = copiedCategorySchema.TitleOffsetX;
            this.TitleMaxWidth                  = copiedCategorySchema.TitleMaxWidth;
            this.TitleTextFontSize              = copiedCategorySchema.TitleTextFontSize;
            this.TitleTextStyle                 = copiedCategorySchema.TitleTextStyle;
            
            this.ValueOffsetX                   = copiedCategorySchema.ValueOffsetX;
            this.ValuesTextFontSize             = copiedCategorySchema.ValuesTextFontSize;
            this.ValuesTextStyle                = copiedCategorySchema.ValuesTextStyle;

            this.StartCategoryOnNewPage         = copiedCategorySchema.StartCategoryOnNewPage;
            this.DisplayModeOnYesNoForSubcategories
                                                = copiedCategorySchema.DisplayModeOnYesNoForSubcategories;

            this.CheckWhenParentIsChecked       = copiedCategorySchema.CheckWhenParentIsChecked;

            this.DisplaySubcategoriesInPanel    = copiedCategorySchema.DisplaySubcategoriesInPanel;
        }
        public void RemoveAllSubcategories()
        {
            // Removing from the end keeps the remaining indexes valid. For each removed child, its
            // own controls are disposed and the schema is marked dirty.
            for (int subcatInd = NumOfSubcategories - 1; subcatInd >= 0; subcatInd--)
            {
                IntervPlanQuestCategorySchema cs    = this[subcatInd];
                _subcategories.RemoveAt(subcatInd);
                AfterSubcategoryRemoved(cs);
            }
        }

        public void RemoveSubcategory(IntervPlanQuestCategorySchema categorySchema)
        {
            int categoryInd        = _subcategories.IndexOf(categorySchema);
            if (categoryInd >= 0)
            {
                _subcategories.RemoveAt(categoryInd);
                // Later siblings move up by one, so their positions are renumbered from the gap
                // onward.
                for (int catInd = _subcategories.Count, cInd = categoryInd; cInd < catInd; cInd++)
                {
                    this[cInd].LinearIndInParentSubcategories   = cInd;
                }
            }
            // Runs even when the schema was not a child, still disposing its controls and marking
            // the schema dirty.
            AfterSubcategoryRemoved(categorySchema);
        }
        public void AfterSubcategoryRemoved(IntervPlanQuestCategorySchema intervPlanQuestCategorySchema)
        {
            // Only the removed node's own controls are disposed; its descendants' controls are
            // left as they are.
            intervPlanQuestCategorySchema.ResetCategoryControls(true, false);
            _intervPlanQuestSchema.IsDirty = true;
        }

        /// <summary>
        /// Called after a successful new insertion in InsertSubcategory; it only marks the schema
        /// dirty.
        /// </summary>
        public void OnCategorySchemaAdded(IntervPlanQuestCategorySchema intervPlanQuestCategorySchema)
        {
            _intervPlanQuestSchema.IsDirty  = true;
        }
        /// <summary>
        /// Values exist only for typed schemas whose type is not the shared deleted-list marker.
        /// </summary>
        public virtual bool   CanHaveValues              { get { return ValueDataType != null
                                                               && !ReferenceEquals(ValueDataType, CustomDataTypes.DELETED_LIST_DATATYPE); } }

        public CategoryControls                    CategoryControls
        {
            get
            {
                // Created on first access and reused until ResetCategoryControls disposes it.
                if (_categoryControls == null)
                {
                    _categoryControls   = new CategoryControls(this);
                }
                return _categoryControls;
            }
        }
        public void                 ResetCategoryControls(bool removeControlsFromParent, bool doForChildCategoriesTo)
        {
            // With removeControlsFromParent false, nothing is disposed and the call only recurses.
            // With both flags true, the controls of the whole subtree are disposed.
            if (removeControlsFromParent && _categoryControls != null)
            {
                _categoryControls.Dispose();
                _categoryControls = null;
            }
            if (doForChildCategoriesTo)
            {
                foreach (IntervPlanQuestCategorySchema subcat in this)
                {
                    subcat.ResetCategoryControls(removeControlsFromParent, true);
                }
            }
        }
        /// <summary>
        /// Changing this flag does not mark the schema dirty.
        /// </summary>
        protected bool                  _recordExistsInDB               = false;    // if false, t_quest_plan record must be entered
        public bool                     RecordExistsInDB                { get { return _recordExistsInDB; }
                                                                          set { if (_recordExistsInDB != value) { _recordExistsInDB = value; }
                                                                        } }
        public bool IsAnsestorOf(IntervPlanQuestCategorySchema categorySchema)
        {
            // Starts at the argument's parent, so a node is never its own ancestor. In a chain
            // root, A, B, both root.IsAnsestorOf(B) and A.IsAnsestorOf(B) are true, while
            // B.IsAnsestorOf(B) is false.
            IntervPlanQuestCategorySchema parentSubcat  = categorySchema.ParentCategorySchema;
            while (parentSubcat != null)
            {
                if (ReferenceEquals(parentSubcat, this))
                    return true;
                parentSubcat    = parentSubcat.ParentCategorySchema;
            }
            return false;
        }
        #endregion
        #region Checkbox table methods and members
        /// <summary>
        /// Cached classification of this node's role in a checkbox table, filled in on first use.
        /// </summary>
        protected enum CheckboxTableCategoryType { NotInitialized, IsNotPartOfCheckboxTable,
                                                     IsPartOfCheckboxTable, IsMainCategorySchemaOfCheckboxTable }
        protected CheckboxTableCategoryType _checkboxTableCategoryType  = CheckboxTableCategoryType.NotInitialized;

        protected void ModifyIsCheckboxTableCategoryTypeStatus()
        {
            // Classified only once: after the first query the result stays, even if the display
            // mode or value type changes later.
            if (this._checkboxTableCategoryType == CheckboxTableCategoryType.NotInitialized)
            {
                // Both table roles need a checkbox list: labels-only display marks the main row,
                // and no-labels display marks an ordinary row. Rows under a main row report
                // no-labels display and inherit its list type, so they classify as ordinary rows.
                if ((DisplayModeForListItems == ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES
                    || DisplayModeForListItems == ListItemsDisplayMode.CHECKBOXES_NO_LABELS)
                    && UsesListOfCheckboxesAsValueControls)
                {
                    if (DisplayModeForListItems == ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES)
                    {
                        this._checkboxTableCategoryType = CheckboxTableCategoryType.IsMainCategorySchemaOfCheckboxTable;
                    }
                    else
                    {
                        this._checkboxTableCategoryType  = CheckboxTableCategoryType.IsPartOfCheckboxTable;
                    }
                }
                else
                {
                    this._checkboxTableCategoryType  = CheckboxTableCategoryType.IsNotPartOfCheckboxTable;
                }
            }
        }
        public bool IsMainCategorySchemaOfCheckboxTable
        {
            get
            {
                this.ModifyIsCheckboxTableCategoryTypeStatus();
                // Reading this property fixes the cached role if it was not yet set, using the
                // display mode and value type current at that moment.
                return this._checkboxTableCategoryType == CheckboxTableCategoryType.IsMainCategorySchemaOfCheckboxTable;
            }
        }
        public bool IsPartOfCheckboxesTable
        {
            get  
            { 
                this.ModifyIsCheckboxTableCategoryTypeStatus();
                // True for both the main row and the rows beneath it.
                return this._checkboxTableCategoryType == CheckboxTableCategoryType.IsMainCategorySchemaOfCheckboxTable
                    || this._checkboxTableCategoryType == CheckboxTableCategoryType.IsPartOfCheckboxTable;
            }
        }

        #endregion
    }

}
