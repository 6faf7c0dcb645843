/*
 * Plan form options that add the session request type to use, which defaults to
 * IntervPlanAllCategories when the caller passes none.
 */
using BelviVex.Intervention.BOL.Session;
using BelviVex.Printing;

namespace BelviVex.Intervention.Forms.IntervPlans {
    public class IntervPlanFormsOptions : IntervPlanQuestFormsOptions {

        protected SessionRequestsType _sessionRequestsType = SessionRequestsType.IntervPlanAllCategories;
        /// <summary>
        /// No constructor sets this, so within this class it stays false; subclasses can assign the
        /// protected field.
        /// </summary>
        protected bool _alwaysExpandHiddenCategories = false;

        public IntervPlanFormsOptions(IntervPlanQuestFormsOptionsOwner planFormsOptionsOwner, Base_Lib.DB.SpirolaDBConnection.DatabaseType databaseType,
            PrintManager printManager, bool isCalledFromSprola = false, bool allowModifyingPlanQuest = false,
            SessionRequestsType sessionRequestsType = SessionRequestsType.IntervPlanAllCategories) :
            base(planFormsOptionsOwner, databaseType, printManager, isCalledFromSprola, allowModifyingPlanQuest) {
            _sessionRequestsType = sessionRequestsType;
        }
        public SessionRequestsType SessionRequestsType {
            get {
                return _sessionRequestsType;
            }
        }
        protected bool AlwaysExpandHiddenCategories {
            get {
                return _alwaysExpandHiddenCategories;
            }
        }
    }
}
