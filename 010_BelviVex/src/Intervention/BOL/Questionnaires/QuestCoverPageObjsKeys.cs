/*
 * Maps each cover-page object the summary page draws to the number the questionnaire schema uses
 * as its key, so casting a member to long gives the key to look that object up by. The enum holds
 * no drawing data of its own; it only names the keys.
 */
namespace BelviVex.Intervention.BOL.Questionnaires
{
    /// <summary>
    /// Keys (as long) of the cover-page objects that the questionnaire summary page draws, looked
    /// up in IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObjects. They are the keys
    /// under which QuestCoverPageObjects creates those objects, in the order the page draws them.
    /// </summary>
    public enum QuestCoverPageObjsKeys : long
    {
        /// <summary>
        /// Each value is a compile-time constant taken from the schema's key list, so a member and
        /// its schema key are always the same number. A new schema key gets no member until one is
        /// added here.
        /// </summary>
        WHEN_TO_ENTER_DRINKING_DATA_TEXT_INSTRUCTION = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.InstructionsTitle,
        DRINKING_DATA_COMPLETION_INSTRUCTIONS_LINES = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.InstrLinesBeforeExampleIdGrid,
        ID_GRID = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.ExampleIdGrid,
        ID_GRID_LABEL = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.ExampleIdGridText,
        COMPLETION_DEADLINE_INSTRUCTIONS_LINES = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.InstrLinesBeforeMainIdGrid,
        ID_GRID_IN_ITEMS_SOURCE = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.IdText,
        FIRST_NAME_GRID_IN_ITEMS_SOURCE = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.NameText,
        FIRST_MIDDLE_NAMES_LABEL_ON_BOTTOM_LEFT = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.FirstNameText,
        INITIALS_LABEL_ON_BOTTOM_RIGHT = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.MiddleNameText,
        LAST_NAME_LABEL_ON_BOTTOM = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.LastNameText,
        BIRTHDATE_GRID_ITEMS_SOURCE = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.BirthdateText,
        BIRTHDATE_LABEL_ON_BOTTOM_LEFT = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.MonthDateYearText,
        COMPLETION_DATE_LABEL = IntervQuestionnaireSchema.QuestCoverPageObjects.QuestCoverPageObjectKeys.DateToBeCompletedText,
    }
}
