/*
 * Represents one plan or questionnaire instance for a participant, tracking its ID, dates,
 * comments, schema link and whether it already exists in the database. Changes made through the
 * property setters set IsDirty, and IntervPlanQuestCategory objects set it too when their values
 * change. The category objects read ProcessCategoryValueChangedEvents to decide whether a value
 * change should cascade to subcategories. RecordExistsInDB has a side effect: setting it to false
 * clears the creation date and marks the object dirty.
 */
using System;
using Base_Lib;
using BelviVex.Participant.BOL;

namespace BelviVex.Intervention.BOL
{
    public abstract class IntervPlanQuest
    {
        #region class fields
        /// <summary>
        /// A negative id passed to the constructors means a new record, and it is replaced here by
        /// a generated ID.
        /// </summary>
        protected long _id;
        protected long _schemaId;
        protected IntervPlanQuestSchema _intervPlanQuestSchema;
        protected DateTime? _dateCreated;
        protected DateTime? _dateCompleted;
        protected DateTime? _dateToBeCompleted;
        protected DateTime? _dateLastModified;
        protected string _comments = "";
        /// <summary>
        /// The comments' database state is only stored here; these members do not read it.
        /// </summary>
        protected bool _commentsExistsInDB = false;
        protected RequestedDBOper _requestedDBOperOnComments = RequestedDBOper.None;
        protected bool _recordExistsInDB;
        protected bool _databaseWasModified = false;
        protected bool _isDirty = false;

        /// <summary>
        /// Starts false, so category value changes do not cascade until a caller switches this on.
        /// </summary>
        protected bool _processCategoryValueChangedEvents = false;

        protected ParticipantInfoBasic _participantInfo;
        protected bool _isIncludedInSession;
        protected bool _isChecked;
        protected bool _isCompleted;

        #endregion


        #region constructors/initializers
        public IntervPlanQuest(long id, ParticipantInfoBasic participantInfo) : this(id, null, participantInfo) { }


        public IntervPlanQuest(IntervPlanQuestSchema intervPlanQuestSchema, ParticipantInfoBasic participantInfo) : this(-1, intervPlanQuestSchema, participantInfo) { }

        public IntervPlanQuest(long id, IntervPlanQuestSchema intervPlanQuestSchema, ParticipantInfoBasic participantInfo)
        {
            InitIntervPlanQuest(id, intervPlanQuestSchema, participantInfo);
        }

        /// <summary>
        /// This is virtual and called from the base constructor, so an override runs before any
        /// derived constructor body. Example: id -1 gives a fresh ID, RecordExistsInDB false and
        /// IsDirty true; id 42 keeps 42 and leaves IsDirty unchanged.
        /// </summary>
        public virtual void InitIntervPlanQuest(long id, IntervPlanQuestSchema intervPlanQuestSchema, ParticipantInfoBasic participantInfo)
        {
            if (id < 0)
            {
                _id = HelperFunctions.GenerateID();
                RecordExistsInDB = false;
            }
            else
            {
                _id = id;
                RecordExistsInDB = true;
            }
            _participantInfo = participantInfo;
            _intervPlanQuestSchema = intervPlanQuestSchema;
        }

        /// <summary>
        /// Copies identity, dates, comments and participant, but not the schema or the UI flags.
        /// </summary>
        public virtual void InitFrom(IntervPlanQuest intervPlanQuest)
        {
            _id = intervPlanQuest.Id;
            // This must come before DateCreated. Setting RecordExistsInDB to false wipes
            // _dateCreated, so the copied date would be lost if the order were reversed.
            RecordExistsInDB = intervPlanQuest.RecordExistsInDB;
            DateCreated = intervPlanQuest.DateCreated;
            DateLastModified = intervPlanQuest.DateLastModified;
            DateCompleted = intervPlanQuest.DateCompleted;
            DateToBeCompleted = intervPlanQuest.DateToBeCompleted;
            Comments = intervPlanQuest.Comments;
            _participantInfo = intervPlanQuest.ParticipantInfo;
        }

        /// <summary>
        /// OnListItemValueChanged in IntervPlanQuestCategory reaches ProcessCurrCategorySchema
        /// through this schema. Release it only when no category change events will be processed.
        /// </summary>
        public void ReleaseSchema()
        {
            _intervPlanQuestSchema = null;
        }

        public enum RequestedDBOper { None, Insert, Update, Delete };
        #endregion

        #region class properties

        public bool RecordExistsInDB
        {
            get { return _recordExistsInDB; }
            set 
            { 
                _recordExistsInDB = value;
                // A record not yet in the database has no creation date and must be saved, so it
                // is flagged dirty.
                if (!_recordExistsInDB)
                {
                    _dateCreated = null;
                    IsDirty = true;
                }
            }
        }

        public long Id
        {
            get { return _id; }
        }
        public long SchemaId
        {
            get { return _schemaId; }
        }

        public IntervPlanQuestSchema IntervPlanQuestSchema
        {
            get { return _intervPlanQuestSchema; }
            set { _intervPlanQuestSchema = value; }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public bool ProcessCategoryValueChangedEvents
        {
            get { return _processCategoryValueChangedEvents; }
            set { _processCategoryValueChangedEvents = value; }
        }

        public string Comments
        {
            get { return _comments; }
            set
            {
                // Null becomes empty and trailing whitespace is dropped. Example: going from
                // "note" to "note  " is no change and does not set IsDirty.
                string commentsTemp = (value==null)? string.Empty : value.TrimEnd();
                if (string.Compare(commentsTemp, _comments) != 0)
                {
                    _comments = commentsTemp;
                    IsDirty = true;
                }
            }
        }

        public bool CommentsExistsInDB
        {
            get { return _commentsExistsInDB; }
            set { _commentsExistsInDB = value; }
        }

        public RequestedDBOper RequestedDBOperOnComments
        {
            get { return _requestedDBOperOnComments; }
            set { _requestedDBOperOnComments = value; }
        }


        public DateTime? DateCreated { 
            get { return _dateCreated;} 
            set 
            {
                // For a saved record, any assignment marks it dirty, even one with the same value.
                // For an unsaved record the flag is left alone, because RecordExistsInDB already
                // set it.
                if (_recordExistsInDB) IsDirty = true;
                _dateCreated = value;
            } 
        }
        
        public string DateCreated_Short
        {
            get { return DateCreated == null ? "" : HelperFunctions.ConvertDateToStr(DateCreated.Value); }
        }

        public virtual DateTime? DateCompleted
        {
            get { return _dateCompleted; }
            set
            {
                // Lifted nullable comparison: null to a date, a date to null, or a different date
                // all count as changes.
                if (_dateCompleted != value)
                {
                    _dateCompleted = value;
                    IsDirty = true;
                }

            }
        }

        public string DateCompleted_Short
        {
            get { return DateCompleted == null ? "" : HelperFunctions.ConvertDateToStr(DateCompleted.Value); }
        }


        public virtual DateTime? DateToBeCompleted
        {
            get { return _dateToBeCompleted; }
            set
            {
                if (_dateToBeCompleted != value)
                {
                    _dateToBeCompleted = value;
                    IsDirty = true;
                }

            }
        }

        public string DateToBeCompleted_Short
        {
            get { return (DateToBeCompleted == null) ? string.Empty : HelperFunctions.ConvertDateToStr(DateToBeCompleted.Value); }
        }


        public DateTime? DateLastModified
        {
            get { return _dateLastModified; }
            // Unlike the other dates, assigning this does not mark the object dirty.
            set { _dateLastModified = value; }
        }

        public string DateLastModified_Short
        {
            get { return (DateLastModified == null) ? string.Empty : HelperFunctions.ConvertDateToStr(DateLastModified.Value); }
        }

        public virtual string QuestToBeCompleted_ToStr
        {
            get { throw new Exception("Method not implemented!"); }
        }

        public virtual string DetailsButton { get { return "Details"; } }
        public virtual string RemoveButton { get { return "Remove"; } }        
        public virtual string DeleteButton { get { return "Delete"; } }


        public ParticipantInfoBasic ParticipantInfo
        {
            get { return _participantInfo; }
            set { _participantInfo = value; }
        }


        #endregion


        #region class methods

        /// <summary>
        /// This is virtual so derived plan and questionnaire types can return their own category
        /// subclass. The new category links itself into categorySchema.
        /// </summary>
        public virtual IntervPlanQuestCategory CreateCategory(long categoryID, IntervPlanQuestCategorySchema categorySchema)
        {
            return new IntervPlanQuestCategory(categoryID, this, categorySchema);
        }
        #endregion


        public string ParticipantId_Company
        {
            get
            {
                // Falls back to "N/A" when there is no participant or no company ID.
                return (ParticipantInfo != null) && ParticipantInfo.Id_Company != null ? ParticipantInfo.Id_Company : "N/A";
            }
        }

        public long? ParticipantId_Spirola
        {
            get
            {
                // A negative ID is reported as null, as if there were no ID.
                if (ParticipantInfo != null && ParticipantInfo.Id_Spirola >= 0)
                    return ParticipantInfo.Id_Spirola;
                else return null;
            }
        }
        public string ParticipantName
        {
            get
            {
                return (ParticipantInfo == null) ? "N/A" : ParticipantInfo.GenerateParticipantName();
            }
        }

        /// <summary>
        /// Indicates if the questionnaire/plan was included in the current session (i.e. selected to complete)
        /// Used in the UI
        /// </summary>
        public bool IsIncludedInSession
        {
            get
            {
                return _isIncludedInSession;
            }
            set
            {
                _isIncludedInSession = value;
            }
        }


        /// <summary>
        /// Indicates if the questionnaire/plan was selected (checked) to be completed
        /// Used in the UI
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
            }
        }
        
        /// <summary>
        /// Indicates if the questionnaire/plan was completed
        /// Used in the UI
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
            set
            {
                _isCompleted = value;
            }
        }
    }
}
