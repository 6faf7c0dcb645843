/*
 * Holds the state shared by session managers for intervention-plan or questionnaire requests: the
 * request type, database connection options, session info and a grid data source. The request type
 * is set once in the constructor and decides IsIntervPlansSessionManager, which is handed to the
 * data source as it is built. Subclasses supply IsPartOfSpirola and PrintManager.
 */
using SpirolaDataProviderBase.DB;
using BelviVex.Participant.BOL;


namespace BelviVex.Intervention.BOL.Session
{
    public abstract class AbstrIntervPlanQuestSessionManager
    {
        public abstract bool IsPartOfSpirola { get; }
        public abstract BelviVex.Printing.PrintManager PrintManager { get; }


        public AbstrIntervPlanQuestSessionManager(SessionRequestsType sessionRequestsType, DBConnectionOptions sessionDBConnOptions)
        {
            // Assigned before the data source is created, because IsIntervPlansSessionManager
            // reads this field; reversing the order would pass a value based on the field's
            // default.
            _sessionRequestsType = sessionRequestsType;
            _sessionDBConnectionOptions = sessionDBConnOptions;
            _intervPlansQuestGridViewDataSource = new IntervPlanQuestDataSource_OLD(IsIntervPlansSessionManager);
        }

        public DBConnectionOptions SessionDBConnectionOptions
        {
            get { return _sessionDBConnectionOptions; }
            set { _sessionDBConnectionOptions = value; }
        }

        public IntervPlanQuestSessionInfo SessionInfo
        {
            get { return _sessionInfo; }
            set { _sessionInfo = value; }
        }

        public SessionRequestsType SessionRequestsType { get { return _sessionRequestsType; } }

        public bool IsIntervPlansSessionManager
        {
            // Any request type other than QuestionnaireRequests counts as intervention plans.
            get { return _sessionRequestsType != SessionRequestsType.QuestionnaireRequests; }
        }

        public IntervPlanQuestDataSource_OLD IntervPlansQuestGridViewDataSource { get { return _intervPlansQuestGridViewDataSource; } }

        public virtual ParticipantInfoBasic FindParticipantInfoInCurrSpirometryDB(string participantId)
        {
            // Subclasses can override this; the base version returns null for every ID.
            return null;
        }




        /// <summary>
        /// Factory signature with the same parameters as the constructor, for creating a concrete
        /// manager without naming its type.
        /// </summary>
        public delegate AbstrIntervPlanQuestSessionManager CreateSessionIntervPlanQuestManagerDelegate(SessionRequestsType sessionRequestsType, DBConnectionOptions sessionDBConnectionOptions);


        protected SessionRequestsType _sessionRequestsType;
        protected IntervPlanQuestDataSource_OLD _intervPlansQuestGridViewDataSource;
        protected IntervPlanQuestSessionInfo _sessionInfo;
        protected DBConnectionOptions _sessionDBConnectionOptions;
    }
}
