/*
 * Describes one category node in an intervention plan's category tree, adding plan-specific flags
 * to the shared questionnaire/plan category schema base. Each flag setter does nothing when the
 * value is unchanged; otherwise it stores the value and marks the owning quest schema dirty, so
 * reading a flag never dirties anything. The node's level controls several flags: level 1 always
 * reports being set by the physician and never reports check-when-parent-is-checked, and writes to
 * those two are ignored there. The category type is stored only on level-1 nodes, and deeper nodes
 * read it from their level-1 ancestor.
 */
using System;
using System.Collections.Generic;

namespace BelviVex.Intervention.BOL.IntervPlans
{
    public class IntervPlanCategorySchema : IntervPlanQuestCategorySchema
    {
        public enum CategoryType
        {
            Any = 0,
            SafetyCategory = 1,
            LifestyleCategory = 2,
        }

        /// <summary>
        /// Nothing in this class fills the list; callers receive it by reference through
        /// TitlesInPrevVersions and change it in place.
        /// </summary>
        protected List<String> _titlesInPrevVersions = new List<String>(1);

        /// <summary>
        /// Read only on level-1 nodes; for deeper nodes TypeOfCategory ignores this field and asks
        /// the level-1 ancestor instead.
        /// </summary>
        protected CategoryType _categoryType = CategoryType.Any;

        protected bool _hasAdherenceToPlan = false;
        protected bool _hasPlanWasSuccessful = false;
        /// <summary>
        /// Raw stored value; the CheckWhenParentIsChecked getter hides it at level 1 by returning
        /// false.
        /// </summary>
        protected bool _checkWhenParentIsChecked = false;
        
        /// <summary>
        /// Raw stored value; the IsSetByPhysician getter returns true at level 1 whatever this
        /// holds.
        /// </summary>
        protected bool _isSetByPhysician = false;

        public IntervPlanCategorySchema(IntervPlanSchema intervPlanSchema) : base(intervPlanSchema)
        {
        }

        public IntervPlanCategorySchema(IntervPlanCategorySchema parentCategorySchema, 
                                        String title, 
                                        CustomDataType valueDataType, 
                                        ListItemsDisplayMode displayModeForListItems, 
                                        bool isValueBelowTitle):
            base(parentCategorySchema, title, valueDataType, displayModeForListItems, isValueBelowTitle)
        {
        }

        public IntervPlanCategorySchema(long categorySchemaID,
                                        IntervPlanCategorySchema parentCategorySchema, 
                                        String title, 
                                        CustomDataType valueDataType,
                                        ListItemsDisplayMode displayModeForListItems,
                                        bool isValueBelowTitle) :
            base(categorySchemaID, parentCategorySchema, title, valueDataType, displayModeForListItems, isValueBelowTitle)
        {
        }

        /// <summary>
        /// Walks up through ParentCategorySchema until it reaches a level-1 node, so every non-root
        /// chain must reach one. For example, a level-3 node steps to its level-2 parent, then to
        /// the level-1 grandparent, whose own getter returns its stored type.
        /// </summary>
        public CategoryType TypeOfCategory
        {
            get
            {
                if (Level == 1)
                    return _categoryType;

                IntervPlanCategorySchema parentCategory = ParentCategorySchema;
                while (parentCategory.Level != 1)
                {
                    parentCategory = parentCategory.ParentCategorySchema;
                }
                return parentCategory.TypeOfCategory;
            }
        }

        /// <summary>
        /// The caller's variable is replaced by the object the base AddSubcategory returns, cast to
        /// this type.
        /// </summary>
        public void AddSubcategory(ref IntervPlanCategorySchema categorySchema)
        {
            categorySchema = (IntervPlanCategorySchema)AddSubcategory(categorySchema);
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the source is also an
        /// IntervPlanCategorySchema. Values go through the property setters, so the quest schema is
        /// marked dirty only when a copied value differs.
        /// </summary>
        protected override void CopyFrom_Virtual( BelviVex.Intervention.BOL.IntervPlanQuestCategorySchema copiedCategorySchema)
        {
            base.CopyFrom_Virtual(copiedCategorySchema);

            IntervPlanCategorySchema copiedQuestCategorySchema = (IntervPlanCategorySchema)copiedCategorySchema;

            HasAdherenceToPlan = copiedQuestCategorySchema.HasAdherenceToPlan;
            HasPlanWasSuccessful = copiedQuestCategorySchema.HasPlanWasSuccessful;

            // The setter ignores level 1, so this copy changes something only on deeper nodes.
            IsSetByPhysician = copiedQuestCategorySchema.IsSetByPhysician;
        }
        
        /// <summary>
        /// Typed view of the base value; the getter's cast throws if a different value type was
        /// stored.
        /// </summary>
        public IntervPlanCategory IntervPlanCategoryValue
        {
            set
            {
                IntervPlanQuestCategoryValue = value;
            }
            get
            {
                return (IntervPlanCategory)IntervPlanQuestCategoryValue;
            }
        }

        public IntervPlanCategorySchema ParentCategorySchema
        {
            get
            {
                return (IntervPlanCategorySchema)base.ParentCategorySchema;
            }
        }

        public bool HasAdherenceToPlan
        {
            set
            {
                // The comparison keeps a same-value assignment from marking the schema dirty.
                if (_hasAdherenceToPlan != value)
                {
                    _hasAdherenceToPlan = value;
                    IntervPlanQuestSchema.IsDirty = true;
                }
            }
            get
            {
                return _hasAdherenceToPlan;
            }
        }

        public bool HasPlanWasSuccessful
        {
            set
            {
                if (_hasPlanWasSuccessful != value)
                {
                    _hasPlanWasSuccessful = value;
                    IntervPlanQuestSchema.IsDirty = true;
                }
            }
            get
            {
                return _hasPlanWasSuccessful;
            }
        }

        public override bool CanHaveValues
        {
            get
            {
                // A category can hold values when the base allows it or when either plan-outcome
                // flag is enabled.
                return base.CanHaveValues || HasAdherenceToPlan || HasPlanWasSuccessful;
            }
        }

        public override bool CheckWhenParentIsChecked
        {
            get
            {
                return Level > 1 && _checkWhenParentIsChecked;
            }
            set
            {
                // At level 1 the assignment is silently dropped, keeping the getter's forced false
                // consistent.
                if (Level > 1 && _checkWhenParentIsChecked != value)
                {
                    _checkWhenParentIsChecked = value;
                    IntervPlanQuestSchema.IsDirty = true;
                }
            }
        }

        public bool IsSetByPhysician
        {
            get
            {
                // At level 1 or lower this is always true, regardless of the stored field.
                return Level <= 1  || _isSetByPhysician;
            }
            set
            {
                if (Level > 1 && _isSetByPhysician != value)
                {
                    _isSetByPhysician = value;
                    IntervPlanQuestSchema.IsDirty = true;
                }
            }
        }

        public List<String> TitlesInPrevVersions
        {
            get
            {
                return _titlesInPrevVersions;
            }
        }
    }
}
