using System;
using Base_Lib;

namespace BelviVex.Intervention.BOL.IntervPlans
{
    /// <summary>
    /// A plan category that adds adherence and success answers and maps its completed and due dates
    /// onto the owning plan's per-type dates.
    /// </summary>
    public class IntervPlanCategory : IntervPlanQuestCategory
    {
        /// <summary>
        /// Never null after construction: setters replace null with the matching NULL_LIST_ITEM
        /// sentinel.
        /// </summary>
        protected CustomDataType.CustomListItem _adherenceToPlanItemValue;
        protected CustomDataType.CustomListItem _planWasSucessfulItemValue;

        public IntervPlanCategory(IntervPlan intervPlan, IntervPlanCategorySchema categorySchema)
            : this(-1, intervPlan, categorySchema)
        {
        }

        public IntervPlanCategory(long categoryID, IntervPlan intervPlan, IntervPlanCategorySchema categorySchema)
            : base(categoryID, intervPlan, categorySchema)
        {
            // Start from the sentinels so readers never see null.
            _adherenceToPlanItemValue = CustomDataTypes.NULL_LIST_ITEM_ADHERENCE_LEVEL;
            _planWasSucessfulItemValue = CustomDataTypes.NULL_LIST_ITEM_PLAN_SUCCESSFUL;
        }

        public IntervPlanCategorySchema CategorySchema
        {
            get { return (IntervPlanCategorySchema) base.CategorySchema; }
        }

        public CustomDataType.CustomListItem AdherenceToPlanItemValue
        {
            get { return _adherenceToPlanItemValue; }
            set
            {
                // Only a real change marks the owning plan dirty; assigning the same item leaves
                // IsDirty untouched.
                if (_adherenceToPlanItemValue != value)
                {
                    // A null value is stored as the sentinel, so setting null then null again
                    // changes nothing the second time.
                    _adherenceToPlanItemValue = value ?? CustomDataTypes.NULL_LIST_ITEM_ADHERENCE_LEVEL;
                    _intervPlanQuest.IsDirty = true;
                }
            }
        }

        public CustomDataType.CustomListItem PlanWasSucessfulItemValue
        {
            get { return _planWasSucessfulItemValue; }
            set
            {
                if (_planWasSucessfulItemValue != value)
                {
                    _planWasSucessfulItemValue = value ?? CustomDataTypes.NULL_LIST_ITEM_PLAN_SUCCESSFUL;
                    _intervPlanQuest.IsDirty = true;
                }
            }
        }

        protected override void OnListItemValueChanged(CustomDataType.CustomListItem listItemValueOld,
                                                       CustomDataType.CustomListItem listItemValueNew)
        {
            base.OnListItemValueChanged(listItemValueOld, listItemValueNew);
        }

        /// <summary>
        /// Writes the date onto the plan's safety or lifestyle field instead of storing it on the
        /// category, so every level 1 category of one type shares one date.
        /// </summary>
        protected void SetDateCompletedOrToBeCompleted(bool setDateCompleted, DateTime? value)
        {
            //if the schema belongs to a subquestion, then don't allow it to set
            if (CategorySchema.Level > 1)
                return;
            // Assumes the owning quest is an IntervPlan; any other owner gives null and the writes
            // below would throw.
            IntervPlan intervPlan = this.IntervPlanQuest as IntervPlan;
            //if the date is null, then make sure no sibling of the same type still holds a date
            if (value == null)
            {
                //iterate through all the level 1 categories and ensure
                //that none of the level 1 categories of the same type
                //have their plans set
                foreach (Level1CategorySchema categorySchemaSibling in _categorySchema.ParentCategorySchema)
                {
                    //skip the schema that calls this function since it has already been set
                    if (categorySchemaSibling == this.CategorySchema)
                        continue;
                    //if a sibling of the same type still has its date set,
                    //then the plan date is not cleared
                    if ((categorySchemaSibling.TypeOfCategory == CategorySchema.TypeOfCategory) &&
                         ((setDateCompleted &&
                           categorySchemaSibling.IntervPlanQuestCategoryValue.DateCompleted != null) ||
                          (!setDateCompleted &&
                           categorySchemaSibling.IntervPlanQuestCategoryValue.DateToBeCompleted != null)))
                    {
                        // A sibling of the same type still holds a date, so clearing from this
                        // category leaves the shared plan date as it is.
                        return;
                    }
                }
            }

            // Only safety and lifestyle categories write a plan date; other types write nothing.
            if (CategorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.SafetyCategory)
            {
                if (setDateCompleted)
                {
                    intervPlan.DateCompleted_Safety = value;
                }
                else
                {
                    intervPlan.DateToBeCompleted_Safety = value;
                }
            }
            else if (CategorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.LifestyleCategory)
            {
                if (setDateCompleted)
                {
                    intervPlan.DateCompleted_Lifestyle = value;
                }
                else
                {
                    intervPlan.DateToBeCompleted_Lifestyle = value;
                }
            }
        }

        /// <summary>
        /// Reads the shared per-type date from the plan; sub-level and non-Yes categories report
        /// null even when the plan holds a date.
        /// </summary>
        public override DateTime? DateCompleted
        {
            get
            {
                //if the schema belongs to a subquestion or the value is No, then don't allow it to return anything
                if (CategorySchema.Level > 1 || !IsYesValue)
                    return null;
                IntervPlan intervPlan = this.IntervPlanQuest as IntervPlan;
                //determine which date to return depending on the category type
                if (CategorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.SafetyCategory)
                {
                    return intervPlan.DateCompleted_Safety;
                }
                else if (CategorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.LifestyleCategory)
                {
                    return intervPlan.DateCompleted_Lifestyle;
                }
                else
                {
                    return null;
                }
            }
            // Writes go to the plan field whatever the Yes value, so a No category can still set
            // the shared date.
            set { SetDateCompletedOrToBeCompleted(true, value); }
        }

        /// <summary>
        /// Same rules as DateCompleted, but for the due date.
        /// </summary>
        public override DateTime? DateToBeCompleted
        {
            get
            {
                //if the schema belongs to a subquestion or the value is No, then don't allow it to return anything
                if (CategorySchema.Level > 1 || !IsYesValue)
                    return null;
                IntervPlan intervPlan = this.IntervPlanQuest as IntervPlan;
                //determine which date to return depending on the category type
                if (CategorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.SafetyCategory)
                {
                    return intervPlan.DateToBeCompleted_Safety;
                }
                else if (CategorySchema.TypeOfCategory == IntervPlanCategorySchema.CategoryType.LifestyleCategory)
                {
                    return intervPlan.DateToBeCompleted_Lifestyle;
                }
                else
                {
                    return null;
                }
            }
            set { SetDateCompletedOrToBeCompleted(false, value); }
        }
    }

    
}
