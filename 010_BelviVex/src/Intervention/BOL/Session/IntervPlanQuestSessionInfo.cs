/*
 * Holds the metadata of one request session: id, description, status, status at the worksite,
 * creation and modification dates, a participant date range and the target worksite. The full
 * constructor either starts a new session with a generated id and default values, or takes over
 * values loaded from the database. Property setters that change a value call
 * OnSessionInfoModified, which stamps the modification time and sets the dirty flag. That only
 * happens once _isInitialized is true, so assignments made while constructing do not count as
 * edits. The session manager supplies the request type that IsIntervPlansSessionInfo and ToString
 * depend on.
 */
using System;
using System.Text;
using Base_Lib;
using BelviVex.Worksite;

namespace BelviVex.Intervention.BOL.Session
{
    public class IntervPlanQuestSessionInfo
    {
        #region Attributes

        protected long _sessionId;

        protected DateTime? _dateCreated;
        protected DateTime? _dateLastModified;

        protected DateTime? _intervPlanQuestDateRangeStart;
        protected DateTime? _intervPlanQuestDateRangeEnd;
        protected long? _worksiteId; //The Worksite to which it is sent, null means not yet assigned

        #endregion

        #region Constructors

        public IntervPlanQuestSessionInfo()
            : this(null)
        {
        }

        /// <summary>
        /// Passing -1 as the id forces the new-session branch, so the remaining arguments are
        /// ignored.
        /// </summary>
        public IntervPlanQuestSessionInfo(AbstrIntervPlanQuestSessionManager sessionManager)
            : this(sessionManager, -1, null, 0, 0, null, null, null, null)
        {
        }

        public IntervPlanQuestSessionInfo(AbstrIntervPlanQuestSessionManager sessionManager, long sessionId,
                                          string sessionDescription, byte sessionStatus, byte sessionStatusAtWorksite,
                                          DateTime? dateCreated, DateTime? dateLastModified,
                                          DateTime? intervPlanQuestDateRangeStart, DateTime? intervPlanQuestDateRangeEnd)
        {
            _sessionManager = sessionManager;
            // Any id of zero or below counts as a new session, not only -1.
            if (sessionId <= 0)
            {
                //we are creating a new session, no losd from DB
                SessionExistsInDB = false;
                SessionId = HelperFunctions.GenerateID();
                Status = PlanQuestSessionStatus.NotRequested;
                StatusAtWorksite = PlanQuestSessionStatusAtWorksite.NotSentBackToPhysician;
                DateCreated = DateTime.Now;
                // Reads the field just assigned, so both dates hold the same DateTime.Now value;
                // the date range stays null for new sessions.
                DateLastModified = _dateCreated; //same as date created
            }
            else
            {
                //we have loaded this session from the DB, take loaded values
                SessionExistsInDB = true;
                SessionId = sessionId;
                Description = sessionDescription;
                // Unknown byte values from the database fall back to NotRequested in SetStatus and
                // to NotSentBackToPhysician in SetStatusAtWorksite instead of failing.
                SetStatus(sessionStatus);
                SetStatusAtWorksite(sessionStatusAtWorksite);
                DateCreated = dateCreated;
                DateLastModified = dateLastModified;
                IntervPlanQuestDateRangeStart = intervPlanQuestDateRangeStart;
                IntervPlanQuestDateRangeEnd = intervPlanQuestDateRangeEnd;
            }
            // Set last so that none of the setter calls above mark the session dirty or overwrite
            // the loaded last-modified date.
            _isInitialized = true;
        }

        #endregion

        #region Administration

        public bool SessionExistsInDB
        {
            get { return _sessionExistsInDB; }
            set { _sessionExistsInDB = value; }
        }
        #endregion

        #region Miscellaneous

        /// <summary>
        /// Field initializers run before the constructor body, so this is false during every setter
        /// call made by the constructor.
        /// </summary>
        private bool _isInitialized = false;
        protected bool _isDirty = false;

        protected AbstrIntervPlanQuestSessionManager _sessionManager = null;

        protected string _description = string.Empty;
        protected PlanQuestSessionStatus _sessionStatus = PlanQuestSessionStatus.NotRequested;
        protected PlanQuestSessionStatusAtWorksite _sessionStatusAtWorksite = PlanQuestSessionStatusAtWorksite.NotSentBackToPhysician;

        protected bool _sessionExistsInDB = false;

        public AbstrIntervPlanQuestSessionManager SessionManager
        {
            get { return _sessionManager; }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public string DataGridViewSendRequestsButtonText
        {
            // A session not yet saved offers "Create" in this grid button; a saved one offers
            // "Send".
            get { return (SessionExistsInDB) ? "Send" : "Create"; }
        }

        public string DataGridViewReceiveRequestsButtonText
        {
            // Unsaved sessions get empty Receive and Delete texts, so these grid buttons show no
            // caption for them.
            get { return (SessionExistsInDB) ? "Receive" : String.Empty; }
        }

        public string DataGridViewDeleteButtonText
        {
            get { return (SessionExistsInDB) ? "Delete" : String.Empty; }
        }

        public SessionRequestsType SessionRequestsType
        {
            // With the parameterless constructor the manager is null, so reading this throws
            // NullReferenceException.
            get { return _sessionManager.SessionRequestsType; }
        }


        public bool IsIntervPlansSessionInfo
        {
            get
            {
                // Every request type other than QuestionnaireRequests counts as an
                // intervention-plan session.
                return (SessionRequestsType != SessionRequestsType.QuestionnaireRequests);
            }
        }

        #endregion


        #region Properties

        public long SessionId
        {
            get { return _sessionId; }
            protected set { _sessionId = value; }
        }

        public string SessionId_Short
        {
            get
            {
                var id = _sessionId.ToString();
                // Keeps only the last nine digits, e.g. 12345678901234 becomes "...678901234"; ids
                // of nine characters or fewer are returned whole.
                return (id.Length > 9) ? string.Format("...{0}", id.Substring(id.Length - 9)) : id;
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                // Null becomes empty and surrounding whitespace is removed before comparing.
                // Setting "  abc " when the description is already "abc" therefore changes nothing
                // and does not mark the session dirty.
                var newValue = (value == null) ? string.Empty : value.Trim();
                // Case-sensitive culture comparison, so a change in letter case alone counts as a
                // modification.
                if (String.Compare(Description, newValue, false) != 0)
                {
                    _description = newValue;
                    OnSessionInfoModified();
                }
            }
        }

        public DateTime? DateCreated
        {
            get { return _dateCreated; }
            protected set { _dateCreated = value; }
        }

        public string DateCreated_Short
        {
            get { return _dateCreated == null ? "" : _dateCreated.Value.ToShortDateString(); }
        }

        public DateTime? DateLastModified
        {
            get { return _dateLastModified; }
            protected set { _dateLastModified = value; }
        }

        public long? WorksiteId
        {
            get { return _worksiteId; }
            set
            {
                // Equal values, including null to null, return early without marking the session
                // modified.
                if (WorksiteId == value)
                    return;

                _worksiteId = value;
                OnSessionInfoModified();
            }
        }

        protected void OnSessionInfoModified()
        {
            if (_isInitialized)
            {
                // Only in-memory state changes here; persisting the session is left to whoever
                // checks IsDirty.
                _dateLastModified = DateTime.Now;
                _isDirty = true;
            }
        }

        #endregion



        //status messages
        public void SetStatus(int status)
        {
            PlanQuestSessionStatus sessionStatus;
            // Maps the raw number onto the enum; any value other than Requested or Received
            // becomes NotRequested.
            switch (status)
            {
                case (int)PlanQuestSessionStatus.Requested:
                    sessionStatus = PlanQuestSessionStatus.Requested;
                    break;
                case (int)PlanQuestSessionStatus.Received:
                    sessionStatus = PlanQuestSessionStatus.Received;
                    break;
                default:
                    sessionStatus = PlanQuestSessionStatus.NotRequested;
                    break;
            }
            Status = sessionStatus;
        }

        public void SetStatusAtWorksite(int statusAtWorksite)
        {
            // Only the exact SentBackToPhysician value is kept; every other number maps to
            // NotSentBackToPhysician.
            PlanQuestSessionStatusAtWorksite sessionStatusAtWorksite = (statusAtWorksite==(int) PlanQuestSessionStatusAtWorksite.SentBackToPhysician)? 
                                                                        (PlanQuestSessionStatusAtWorksite.SentBackToPhysician):(PlanQuestSessionStatusAtWorksite.NotSentBackToPhysician);
            StatusAtWorksite = sessionStatusAtWorksite;
        }


        public PlanQuestSessionStatus Status
        {
            get { return _sessionStatus; }
            set
            {
                if (_sessionStatus == value)
                    return;
                _sessionStatus = value;
                OnSessionInfoModified();
            }
        }

        public PlanQuestSessionStatusAtWorksite StatusAtWorksite
        {
            get { return _sessionStatusAtWorksite; }
            set
            {
                if (_sessionStatusAtWorksite == value)
                    return;
                _sessionStatusAtWorksite = value;
                OnSessionInfoModified();
            }
        }


        #region Interv Plan Quest Date Range (created + end)

        //The participant date range the selected patients have to satisfy to be returned
        public DateTime? IntervPlanQuestDateRangeStart
        {
            get { return _intervPlanQuestDateRangeStart; }
            set
            {
                // A null value is ignored, so once set the start date cannot be cleared through
                // this setter; only a different date marks the session modified.
                if (value != null && (_intervPlanQuestDateRangeStart == null ||
                    _intervPlanQuestDateRangeStart.Value != value))
                {
                    _intervPlanQuestDateRangeStart = value;
                    OnSessionInfoModified();
                }
            }
        }

        public DateTime? IntervPlanQuestDateRangeEnd
        {
            get { return _intervPlanQuestDateRangeEnd; }
            set
            {
                // Same rule as the start date: null is ignored and only a changed date counts as a
                // modification.
                if (value != null && (_intervPlanQuestDateRangeEnd == null ||
                    _intervPlanQuestDateRangeEnd.Value != value))
                {
                    _intervPlanQuestDateRangeEnd = value;
                    OnSessionInfoModified();
                }
            }
        }


        #endregion

        public override string ToString()
        {
            // 3000 is only an initial capacity hint; the builder grows if needed.
            var stringBuilder = new StringBuilder(3000);
            stringBuilder.Append("Loaded ");
            // The text depends on SessionRequestsType and therefore needs a session manager.
            stringBuilder.Append(SessionRequestsTexts.GetText(SessionRequestsType, HelperFunctions.TextFormat.LowerCase, true, true));
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append("Request ID: ");
            stringBuilder.Append(SessionId_Short);
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append("Request description: ");
            stringBuilder.Append(Description);
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append("Request creation time: ");
            // Appended as a boxed nullable, so a null creation date adds nothing after the label;
            // otherwise the default DateTime formatting is used.
            stringBuilder.Append(DateCreated);
            stringBuilder.Append(Environment.NewLine);
            return stringBuilder.ToString();
        }

        public Worksite.Worksite FindSessionWorksiteInWorksitesList()
        {
            Worksite.Worksite worksite = null;

            // Returns null when the global worksite list is missing or no worksite is assigned;
            // otherwise it returns whatever Worksites.TryGetValue yields for the id.
            if ((Worksite.Worksite.Worksites != null) && WorksiteId != null)
            {
                return Worksite.Worksite.Worksites.TryGetValue(WorksiteId.Value);
            }
            return worksite;
        }
    }
}
