/*
 * Keeps the completed and due dates of an intervention plan's safety and lifestyle sub-plans, and
 * derives the inherited plan-wide DateCompleted and DateToBeCompleted from them. Each of the four
 * date setters marks the plan dirty only when the value really changes, and the _Short properties
 * format those dates for display. RecaluclateCompletedToBeCompletedDate uses
 * FindIfHasCheckedCategories to see whether any root category of each type is answered Yes. It
 * clears the dates of a sub-plan that has no Yes answer, then combines the two sub-plans into the
 * plan dates. CreateCategory makes the base build IntervPlanCategory objects tied to this plan.
 */
using System;
using System.Linq;

using Base_Lib;
using BelviVex.Participant.BOL;

using BelviVex.Participant;


namespace BelviVex.Intervention.BOL.IntervPlans
{
    public class IntervPlan : IntervPlanQuest
    {
        //indicates when the safety plan was completed
        protected DateTime? _dateCompleted_Safety;
        /// <summary>
        /// Due date of the safety sub-plan; it is cleared together with _dateCompleted_Safety when
        /// no safety category is answered Yes.
        /// </summary>
        protected DateTime? _dateToBeCompleted_Safety;

        //indicates when the lifestyle plan was completed
        protected DateTime? _dateCompleted_Lifestyle;
        /// <summary>
        /// Due date of the lifestyle sub-plan; it is cleared together with _dateCompleted_Lifestyle
        /// when no lifestyle category is answered Yes.
        /// </summary>
        protected DateTime? _dateToBeCompleted_Lifestyle;

        //indicates which quest will be done once the plan is
        //completed
        public long? _questToBeCompleted = null;

        public IntervPlan(long id, ParticipantInfoBasic participantInfo)
            : base(id, participantInfo)
        {
        }

        public IntervPlan(IntervPlanSchema intervPlanSchema, ParticipantInfoBasic participantInfo)
            : base(intervPlanSchema, participantInfo)
        {
        }

        public IntervPlan(long id, IntervPlanSchema intervPlanSchema, ParticipantInfoBasic participantInfo)
            : base(id, intervPlanSchema, participantInfo)
        {
        }

        /// <summary>
        /// Finds the category schema by id and returns the CategoryID of its current value. A
        /// missing schema and an unset value both give 0.
        /// </summary>
        protected long FindLevel1CategoryValue(long categorySchemaId)
        {
            IntervPlanCategorySchema categorySchema = (IntervPlanCategorySchema)this.IntervPlanQuestSchema.FindCategorySchema(categorySchemaId,
                                                                                                  true);
            
            //if the category could not be found then return zero
            if (categorySchema == null)
                return 0;
            //if the category value hasn't been instantiated..
            //return zero as well
            return categorySchema.IntervPlanCategoryValue == null ? 0 : 
                categorySchema.IntervPlanCategoryValue.CategoryID;


        }

        /// <summary>
        /// Once a quest schema is attached, the getter returns the value chosen for the template's
        /// QuestToBeCompleted category, and the value passed to the setter is no longer returned.
        /// </summary>
        public long? QuestToBeCompleted
        {
            get 
            { 
                //if the quest schema hasn't been instantiated..
                //then finding the level 1 category won't be possible
                if (this.IntervPlanQuestSchema == null)
                {
                    return _questToBeCompleted;
                }
                else
                {
                    // FindLevel1CategoryValue gives 0 rather than null when the category or its
                    // value is absent.
                    return FindLevel1CategoryValue(IntervPlanSchema.
                        TemplateIntervPlanSchema.QuestToBeCompleted_CatSchema.CategorySchemaID);
                }

            }
            set { _questToBeCompleted = value; }
        }

        public override string QuestToBeCompleted_ToStr
        {
            get
            {
                // Reads the backing field, not the schema-derived getter. Only a stored 1 gives
                // "Yes"; null, 0 or 2 all give "No".
                return (_questToBeCompleted != null &&
                        _questToBeCompleted.Value == 1)?
                        "Yes" : "No";
            }
        }

        public DateTime? DateCompleted_Safety
        {
            get{ return this._dateCompleted_Safety; }
            set
            {
                // Nullable comparison, so assigning the same date or null again leaves IsDirty
                // unchanged.
                if (this._dateCompleted_Safety != value)
                {
                    this._dateCompleted_Safety = value;
                    this.IsDirty = true;
                }
            }
        }
        public string DateCompleted_Safety_Short
        {
            get
            {
                // An unset date shows as an empty string rather than a formatted date.
                return this.DateCompleted_Safety == null ? "" : HelperFunctions.ConvertDateToStr(DateCompleted_Safety.Value);
            }
        }


        public DateTime? DateToBeCompleted_Safety
        {
            get{ return this._dateToBeCompleted_Safety; }
            set
            {
                if (this._dateToBeCompleted_Safety != value)
                {
                    this._dateToBeCompleted_Safety = value;
                    this.IsDirty = true;
                }
            }
        }

        public string DateToBeCompleted_Safety_Short
        {
            get
            {
                return this.DateToBeCompleted_Safety == null ? "" : HelperFunctions.ConvertDateToStr(DateToBeCompleted_Safety.Value);
            }
        }

        public DateTime? DateCompleted_Lifestyle
        {
            get { return this._dateCompleted_Lifestyle; }
            set
            {
                if (this._dateCompleted_Lifestyle != value)
                {
                    this._dateCompleted_Lifestyle = value;
                    this.IsDirty = true;
                }
            }
        }

        public string DateCompleted_Lifestyle_Short
        {
            get
            {
                return this.DateCompleted_Lifestyle == null ? "" : HelperFunctions.ConvertDateToStr(DateCompleted_Lifestyle.Value);
            }
        }

        public DateTime? DateToBeCompleted_Lifestyle
        {
            get { return this._dateToBeCompleted_Lifestyle; }
            set
            {
                if (this._dateToBeCompleted_Lifestyle != value)
                {
                    this._dateToBeCompleted_Lifestyle = value;
                    this.IsDirty = true;
                }
            }
        }

        public string DateToBeCompleted_Lifestyle_Short
        {
            get
            {
                return this.DateToBeCompleted_Lifestyle == null ? "" : 
                    HelperFunctions.ConvertDateToStr(DateToBeCompleted_Lifestyle.Value);
            }
        }

        /// <summary>
        /// Callers must pass an IntervPlanCategorySchema, or the cast throws.
        /// </summary>
        public override IntervPlanQuestCategory CreateCategory(long categoryID, IntervPlanQuestCategorySchema categorySchema)
        {
            return new IntervPlanCategory(categoryID, this, (IntervPlanCategorySchema) categorySchema);
        }

        /// <summary>
        /// Returns true at the first root category schema whose value is Yes and whose type
        /// matches, or whose type is anything when Any is passed. Returns false when nothing
        /// matches, including when there are no root categories.
        /// </summary>
        public bool FindIfHasCheckedCategories(IntervPlanCategorySchema.CategoryType categoryType)
        {
            foreach (IntervPlanCategorySchema categorySchema in this.IntervPlanQuestSchema.RootCategorySchema)
            {
                // This reads each category's value, so level 1 values must already be loaded.
                if (categorySchema.IntervPlanQuestCategoryValue.IsYesValue &&
                    ((categorySchema.TypeOfCategory == categoryType) ||
                     (categoryType == IntervPlanCategorySchema.CategoryType.Any)))
                {
                    return true;
                }    
            }
            return false;
        }

        public void RecaluclateCompletedToBeCompletedDate(bool level1CategoryValuesAreLoaded)
        {
            RecaluclateCompletedToBeCompletedDate(IntervPlanCategorySchema.CategoryType.Any, level1CategoryValuesAreLoaded);
        }

        /// <summary>
        /// Recomputes the plan dates for one category type, or for both types when Any is passed.
        /// Clearing sub-plan dates goes through the property setters, so it can set IsDirty.
        /// </summary>
        public void RecaluclateCompletedToBeCompletedDate(IntervPlanCategorySchema.CategoryType categoryType, bool level1CategoryValuesAreLoaded)
        {

            // Three states: -1 when level 1 values are not loaded (no scan is made and no dates
            // are cleared), 1 when some category of the type is Yes, and 0 when none is.
            int hasCheckedQuestionForSafety = !level1CategoryValuesAreLoaded ? -1 :
                FindIfHasCheckedCategories(IntervPlanCategorySchema.CategoryType.SafetyCategory) ?
                1 : 0;
            int hasCheckedQuestionForLifestyle = !level1CategoryValuesAreLoaded ? -1 :
                FindIfHasCheckedCategories(IntervPlanCategorySchema.CategoryType.LifestyleCategory) ?
                1 : 0;

            // For a single type, the plan's DateCompleted copies that sub-plan's date and the
            // other sub-plan is ignored.
            if (categoryType == IntervPlanCategorySchema.CategoryType.SafetyCategory)
            {
                if (hasCheckedQuestionForSafety == 0)
                {
                    DateCompleted_Safety = null;
                    DateToBeCompleted_Safety = null;
                }
                DateCompleted = DateCompleted_Safety;
            }
            else if (categoryType == IntervPlanCategorySchema.CategoryType.LifestyleCategory)
            {
                if (hasCheckedQuestionForLifestyle == 0)
                {
                    DateCompleted_Lifestyle = null;
                    DateToBeCompleted_Lifestyle = null;
                }
                DateCompleted = DateCompleted_Lifestyle;
            }
            else
            {
                if (hasCheckedQuestionForSafety == 0)
                {
                    DateCompleted_Safety = null;
                    DateToBeCompleted_Safety = null;
                }
                if (hasCheckedQuestionForLifestyle == 0)
                {
                    DateCompleted_Lifestyle = null;
                    DateToBeCompleted_Lifestyle = null;
                }

                // With both completed dates set, the later one wins; for example, safety on day 3
                // and lifestyle on day 10 give day 10.
                if (this.DateCompleted_Safety == null && DateCompleted_Lifestyle == null)
                {
                    DateCompleted = null;
                }
                else if (this.DateCompleted_Safety != null && DateCompleted_Lifestyle != null)
                {
                    DateCompleted = DateCompleted_Safety >= DateCompleted_Lifestyle ?
                        DateCompleted_Safety : DateCompleted_Lifestyle;
                }
                else
                {
                    // Only one sub-plan is completed. Its date is used unless the other sub-plan
                    // has a Yes answer (flag 1), which means that plan is still open, so
                    // DateCompleted becomes null. A flag of 0 or -1 keeps the date.
                    DateTime? recompDate = null;
                    bool condition = false;

                    if (this.DateCompleted_Safety != null)
                    {
                        recompDate = DateCompleted_Safety;
                        condition = hasCheckedQuestionForLifestyle == 1;
                    }
                    else
                    {
                        recompDate = DateCompleted_Lifestyle;
                        condition = hasCheckedQuestionForSafety == 1;
                    }
                    if (condition)
                    {
                        recompDate = null;
                    }
                    DateCompleted = recompDate;
                }
            }

            // Due dates follow the same type choice. Unlike completion, Any takes the later of two
            // set dates, or whichever one is set, without checking Yes answers.
            if (categoryType == IntervPlanCategorySchema.CategoryType.SafetyCategory)
            {
                DateToBeCompleted = DateToBeCompleted_Safety;
            }
            else if (categoryType == IntervPlanCategorySchema.CategoryType.LifestyleCategory)
            {
                DateToBeCompleted = DateToBeCompleted_Lifestyle;
            }
            else
            {
                if (this.DateToBeCompleted_Safety == null && DateToBeCompleted_Lifestyle == null)
                {
                    DateToBeCompleted = null;
                }
                else if (this.DateToBeCompleted_Safety != null && DateToBeCompleted_Lifestyle != null)
                {
                    DateToBeCompleted = DateToBeCompleted_Safety >= DateToBeCompleted_Lifestyle ?
                        DateToBeCompleted_Safety : DateToBeCompleted_Lifestyle;
                }
                else
                {
                    DateToBeCompleted = DateToBeCompleted_Safety != null ? DateToBeCompleted_Safety :
                        DateToBeCompleted_Lifestyle;
                }
            }

        }
    }

}
