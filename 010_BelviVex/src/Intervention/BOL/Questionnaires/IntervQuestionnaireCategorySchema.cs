/*
 * Specializes the plan category schema for questionnaires, so that a category tree can be built
 * under a questionnaire schema. The constructors forward to the base class. The parent getter and
 * subcategory adding cast the base results back to this type, so callers keep the
 * questionnaire-specific type.
 */
namespace BelviVex.Intervention.BOL.Questionnaires
{
    public class IntervQuestionnaireCategorySchema : IntervPlanQuestCategorySchema
    {
        /// <summary>
        /// Builds a root category bound to a questionnaire schema; the upcast picks the base
        /// constructor that takes the plan schema type.
        /// </summary>
        public IntervQuestionnaireCategorySchema(IntervQuestionnaireSchema intervQuestionnaireSchema)
            : base((IntervPlanQuestSchema)intervQuestionnaireSchema)
        {
        }

        public IntervQuestionnaireCategorySchema(IntervQuestionnaireCategorySchema parentCategorySchema, string title,
                                 CustomDataType valueDataType,
                                 IntervPlanQuestCategorySchema.ListItemsDisplayMode displayModeForListItems,
                                 bool isValueBelowTitle)
            : base(parentCategorySchema, title, valueDataType, displayModeForListItems, isValueBelowTitle)
        {
        }

        /// <summary>
        /// Same as the previous constructor, except that the given category schema ID is passed
        /// through to the base.
        /// </summary>
        public IntervQuestionnaireCategorySchema(long categorySchemaID, IntervQuestionnaireCategorySchema parentCategorySchema, string title,
                                 CustomDataType valueDataType,
                                 IntervPlanQuestCategorySchema.ListItemsDisplayMode displayModeForListItems,
                                 bool isValueBelowTitle)
            : base(categorySchemaID, parentCategorySchema, title, valueDataType, displayModeForListItems, isValueBelowTitle)
        {
        }

        public new IntervQuestionnaireCategorySchema ParentCategorySchema
        {
            // A null parent casts to null; a parent of another type throws InvalidCastException.
            get { return (IntervQuestionnaireCategorySchema)base.ParentCategorySchema; }
        }

        public override bool SubcategoryValuesAreHidden
        {
            get
            {
                // Yields the base class's value whichever branch runs.
                bool val = base.SubcategoryValuesAreHidden;

                if (!val)
                    return val;

                return val;
            }
        }

        public void AddSubcategory(ref IntervQuestionnaireCategorySchema categorySchema)
        {
            // The caller's variable is replaced by whatever the base returns, cast to this type,
            // which throws if the result is another schema type.
            categorySchema = (IntervQuestionnaireCategorySchema)base.AddSubcategory(categorySchema);
        }
    }
}
