/*
 * Adds nothing of its own: its one constructor hands every argument unchanged to
 * IntervPlanQuestFormsOptions, giving this namespace its questionnaire-forms options type.
 */
using Base_Lib.DB;
using BelviVex.Printing;

namespace BelviVex.Intervention.Forms.Questionnaires
{
  public class QuestFormsOptions : IntervPlanQuestFormsOptions
  {
    #region Constructors

    public QuestFormsOptions(IntervPlanQuestFormsOptionsOwner questFormsOptionsOwner, SpirolaDBConnection.DatabaseType databaseType,
      PrintManager printManager, bool isCalledFromSprola, bool allowModifyingPlanQuest)
      : base(questFormsOptionsOwner, databaseType, printManager, isCalledFromSprola, allowModifyingPlanQuest)
    {
    }

    #endregion

  }
}
