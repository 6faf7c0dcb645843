/*
 * Category of an intervention questionnaire, built on the plan-questionnaire category base, to
 * which it passes its questionnaire and schema as the base types.
 */
using BelviVex.Intervention;
using Base_Lib.DB;
namespace BelviVex.Intervention.BOL.Questionnaires
{
    public class IntervQuestionnaireCategory: IntervPlanQuestCategory
    {
        /// <summary>
        /// Delegates with -1 as the category ID.
        /// </summary>
        public IntervQuestionnaireCategory(IntervQuestionnaire intervQuestionnaire, IntervQuestionnaireCategorySchema categorySchema) :
            this(-1, intervQuestionnaire, categorySchema)
        {
        }
        public IntervQuestionnaireCategory(long categoryID, IntervQuestionnaire intervQuestionnaire, IntervQuestionnaireCategorySchema categorySchema) :
            base(categoryID, (IntervPlanQuest)(intervQuestionnaire), (IntervPlanQuestCategorySchema)(categorySchema))
        {
        }

        /// <summary>
        /// Hides the base property to give the schema back as IntervQuestionnaireCategorySchema,
        /// the type both constructors take.
        /// </summary>
        public new IntervQuestionnaireCategorySchema CategorySchema
        {
            get
            {
                return (IntervQuestionnaireCategorySchema)base.CategorySchema;
            }
        }

    }
}
