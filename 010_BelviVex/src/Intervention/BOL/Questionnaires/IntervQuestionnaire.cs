/*
 * Specialises the plan-or-questionnaire base type for questionnaires by adding a nullable survey
 * id. It makes the base build questionnaire-specific categories. All three constructors pass their
 * arguments straight to the matching base constructor.
 */
using BelviVex.Participant.BOL;

namespace BelviVex.Intervention.BOL.Questionnaires
{
    public class IntervQuestionnaire : IntervPlanQuest
    {
        #region Attributes

        /// <summary>
        /// Holds the survey id; only the SurveyId setter assigns it here, so it stays null until a
        /// caller sets it.
        /// </summary>
        protected long? _surveyId;

        #endregion

        #region Constructor

        public IntervQuestionnaire(long id, ParticipantInfoBasic participantInfo) :
            base(id, participantInfo)
        {
        }

        public IntervQuestionnaire(IntervQuestionnaireSchema intervQuestionnaireSchema,
                                   ParticipantInfoBasic participantInfo) :
                                       base(intervQuestionnaireSchema, participantInfo)
        {
        }

        public IntervQuestionnaire(long id, IntervQuestionnaireSchema intervQuestionnaireSchema,
                                   ParticipantInfoBasic participantInfo) :
                                       base(id, intervQuestionnaireSchema, participantInfo)
        {
        }

        public override IntervPlanQuestCategory CreateCategory(long categoryID,
                                                               IntervPlanQuestCategorySchema categorySchema)
        {
            // The schema is cast directly, so a category schema of any other type throws
            // InvalidCastException; this questionnaire is passed in as the category's owner.
            return new IntervQuestionnaireCategory(categoryID, this,
                                                   (IntervQuestionnaireCategorySchema)categorySchema);
        }

        #endregion

        #region Properties

        public long? SurveyId
        {
            get { return _surveyId; }
            set { _surveyId = value; }
        }

        #endregion

    }
}
