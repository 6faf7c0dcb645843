/*
 * Specialises the plans and questionnaires grid for a session. It keeps the session manager passed
 * to its constructor, loads items through IntervPlanQuestSessionDao with that manager, and takes
 * its print manager from it.
 */
using BelviVex.Intervention.Forms.PlansQuestionnairesListControls;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.DAL.Session;
using BelviVex.Printing;
using BelviVex.Participant;
using Base_Lib.UserControls.GridViews;


namespace BelviVex.Intervention.Forms.Session
{
    public abstract class SessionIntervPlansQuestGridView : IntervPlansQuestGridView_Abstr_DEPRICATED
    {
        protected AbstrIntervPlanQuestSessionManager _intervPlansQuestSessionManager;

        public SessionIntervPlansQuestGridView(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager)
        {
            _intervPlansQuestSessionManager = intervPlansQuestSessionManager;
        }

        public bool LoadIntervPlansQuest(bool isLoadingFromAdminDB, IntervPlanQuestSessionDao.IntervPlansQuestToLoad intervPlansQuestToLoad)
        {
            // Returns the DAO's result unchanged.
            return  IntervPlanQuestSessionDao.LoadSessionIntervPlansQuest(
                _intervPlansQuestSessionManager, isLoadingFromAdminDB, intervPlansQuestToLoad);
        }

        public void InitIntervPlansQuestGridView(IntervPlanQuestDataSource_OLD intervPlanQuestGridViewDataSource,
            IntervPlanQuestFormsOptions intervPlanQuestFormsOptions, bool isIntervPlansGridView)
        {
            // Participant IDs become clickable links only when IsCalledFromSprola is true, and no
            // columns or buttons are excluded.
            InitIntervPlansQuestGridView(intervPlanQuestGridViewDataSource, intervPlanQuestFormsOptions, 
                (intervPlanQuestFormsOptions.IsCalledFromSprola ? ViewModifyParticipantOptions.ViewParticipantDetails : ViewModifyParticipantOptions.None),
                isIntervPlansGridView, null);
        }

        protected override PrintManager PrintManager
        {
            get { return _intervPlansQuestSessionManager.PrintManager; }
        }

        protected override bool OpenIntervPlanFormOnDetailsClicked
        {
            // In a plans grid, a Details click therefore opens IntervPlanDetailsForm rather than
            // IntervPlanForm.
            get { return false; }
        }
    }
}
