using System;
using System.Text;
using Base_Lib;
using Base_Lib.DB;
using BelviVex.Participant.DAL;

namespace BelviVex.Participant.BOL
{
    /// <summary>
    /// Participant's Personal Information object. 
    /// 
    /// REMARK: 
    /// Contains if the participant has been synchronized with the Admin DB - that depends on the SpirolaId property value.
    /// Contains also a flag to be used as a temp one - for very specific checking situations.
    /// </summary>
    public class ParticipantInfoBasic
    {
        private long _id_Spirola = -1;            // Id of Participant on Spirola DB

        /// <summary>
        /// Remains here for compatibility purposes 
        /// - Keeps the Company's Id as - defined by the client's version, but should be the same as long as spirola mothership is concerned, that is: an integer number as string
        /// </summary>
        private string _id_Company = null;
        /// <summary>
        /// The corresponding client's numeric Id
        /// </summary>
        private long _id_Company_Numeric = Int64.MinValue;
        private string _firstName = String.Empty;
        private string _lastName = String.Empty;
        private string _middleName = String.Empty;
        private DateTime? _dateOfBirth = null;
        private Sex _participantSex = Sex.Unknown;
        private Race _participantRace = default(Race);
        /// <summary>
        ///  Temporary check flag - might be used for control situations. Not in any way persisted to any layer 
        /// </summary>
        private bool _tempCheckFlag = false;
        /// <summary>
        /// Idicates if this participant exists in the SPIROMETRY part of the current DB - for the current client 
        /// </summary>
        private bool _existsInSpirometryDB = false;

        /// <summary>
        /// New participant one - with negative id_spirola
        /// </summary>
        /// <param name="id_Company">client's (company) string identifier</param>
        public ParticipantInfoBasic(string id_Company)
            : this(id_Company, null, -HelperFunctions.GenerateID())
        { }

        /// <summary>
        /// Constructor that is designed to be used when we need to assign a new Id - not the one that corresponds to the SPIROLA_Admin DB, 
        /// in order to distinguish from the one on Spirola DB
        /// (NOTE: this can happen, because a participant may not exist on the spirola admin DB, because i) the connection is not available OR ii) it was not created accordingly)
        /// </summary>
        /// <param name="id_Company">client's (company) string identifier</param>
        /// <param name="id_Company_Numeric">client's (company) numeric identifier</param>
        public ParticipantInfoBasic(string id_Company, long? id_Company_Numeric, long id_Spirola)
        {
            _id_Spirola = id_Spirola;
            // With a numeric id given, both company ids are stored as passed, without trimming or
            // parsing. Without one, the Id_Company setter trims the string and derives the numeric
            // id, falling back to Int64.MinValue.
            if (id_Company_Numeric.HasValue)
            {
                _id_Company = id_Company;
                _id_Company_Numeric = id_Company_Numeric.Value;
            }
            else
            {
                Id_Company = id_Company;
            }
        }

        /// <summary>
        /// Constructor that is designed to be used when we need to use a specific id - that corresponds to the SPIROLA_Admin DB
        /// </summary>
        /// <param name="id_Company">client's (company) string identifier</param>
        /// <param name="id_Company_Numeric">client's (company) numeric identifier</param>
        public ParticipantInfoBasic(string id_Company, long? id_Company_Numeric)
            : this(id_Company, id_Company_Numeric, -HelperFunctions.GenerateID())
        { }

        /// <summary>
        /// Constructor that is designed to be used when we need to assign a new Id - not the one that corresponds to the SPIROLA_Admin DB, 
        /// in order to distinguish from the one on Spirola DB
        /// (NOTE: this can happen, because a participant may not exist on the spirola admin DB, because i) the connection is not available OR ii) it was not created accordingly)
        /// </summary>
        /// <param name="id_Company">client's (company) string identifier</param>
        public ParticipantInfoBasic(string id_Company, long id_Spirola)
            : this(id_Company, null, id_Spirola)
        { }

        /// <summary>
        /// Clone participant info from another - clone everything, apart from the temp check flag
        /// </summary>
        /// <param name="participantInfoSrc"></param>
        public virtual void CopyParticipantInfoFrom(ParticipantInfoBasic participantInfoSrc)
        {
            _id_Spirola = participantInfoSrc.Id_Spirola;
            _id_Company = participantInfoSrc.Id_Company;
            _id_Company_Numeric = participantInfoSrc.Id_Company_Numeric;
            _existsInSpirometryDB = participantInfoSrc.ExistsInSpirometryDB;
            _firstName = participantInfoSrc.FirstName;
            _lastName = participantInfoSrc.LastName;
            _middleName = participantInfoSrc.MiddleName;
            _dateOfBirth = participantInfoSrc.DateOfBirth;
            _participantSex = participantInfoSrc.ParticipantSex;
            _participantRace = participantInfoSrc.ParticipantRace;
        }

        /// <summary>
        /// Temporary check flag - not persisted
        /// </summary>
        public bool TempCheckFlag
        {
            get
            {
                return _tempCheckFlag;
            }
            set
            {
                _tempCheckFlag = value;
            }
        }

        /// <summary>
        /// Indicates if this participant exists in the SPIROMETRY part of the current DB
        /// </summary>
        public bool ExistsInSpirometryDB
        {
            get
            {
                return _existsInSpirometryDB;
            }
            set
            {
                _existsInSpirometryDB = value;
            }
        }

        /// <summary>
        /// Id of participant for the "outside" client (company)
        /// </summary>
        public string Id_Company
        {
            get
            {
                return _id_Company;
            }
            set
            {
                // A null id becomes an empty string, and that is treated as "no company id" by
                // ParticipantInfosRelateToSamePerson, so such a record never matches another.
                if (value == null)
                {
                    _id_Company = String.Empty;
                    _id_Company_Numeric = Int64.MinValue;
                    return;
                }

                _id_Company = value.Trim();
                // Parsing uses the trimmed value, so " 42 " becomes "42" and 42. Non-numeric or
                // overflowing text, such as "A12", leaves Int64.MinValue as the "no numeric id"
                // marker.
                if (_id_Company == String.Empty || !Int64.TryParse(Id_Company, out _id_Company_Numeric))
                {
                    _id_Company_Numeric = Int64.MinValue;
                }
            }
        }

        /// <summary>
        /// Id of participant for the "outside" client (company) "translated" in a numeric scheme (long) - as needed by SPIROLA hq
        /// </summary>
        public long Id_Company_Numeric
        {
            get
            {
                return _id_Company_Numeric;
            }
            set
            {
                _id_Company_Numeric = value;
            }
        }

        /// <summary>
        /// Id of participant in SPIROLA participant database
        /// </summary>
        public long Id_Spirola
        {
            get
            {
                return _id_Spirola;
            }
            set
            {
                _id_Spirola = value;
            }
        }

        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                // Null becomes an empty string and values are trimmed, so callers and the matching
                // logic only need to test for String.Empty.
                if (value == null)
                {
                    _firstName = String.Empty;
                }
                else
                {
                    _firstName = value.Trim();
                }

            }
        }

        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (value == null)
                {
                    _lastName = String.Empty;
                }
                else
                {
                    _lastName = value.Trim();
                }
            }
        }

        public string MiddleName
        {
            get
            {
                return _middleName;
            }
            set
            {
                if (value == null)
                {
                    _middleName = String.Empty;
                }
                else
                {
                    _middleName = value.Trim();
                }
            }
        }

        public Sex ParticipantSex
        {
            get
            {
                return _participantSex;
            }
            set
            {
                _participantSex = value;
            }
        }


        public Race ParticipantRace
        {
            get
            {
                return _participantRace;
            }
            set
            {
                _participantRace = value;
            }
        }

        public String ParticipantRaceToStr
        {
            get
            {
                return (HelperFunctions.EnumToString(ParticipantRace));
            }
        }

        public DateTime? DateOfBirth
        {
            get
            {
                return _dateOfBirth;
            }
            set
            {
                _dateOfBirth = value;
            }
        }

        /// <summary>
        /// Indicates if participant is synchronized with the SPIROLA_Admin DB - for the SPIROLA mothership
        /// </summary>
        public bool IsSynchronizedWithAdminDB
        {
            // Only a positive Id_Spirola means the record is synchronized; zero and negative
            // locally generated ids both count as unsynchronized.
            get
            {
                return (Id_Spirola > 0);
            }
        }


        /// <summary>
        /// Get the missing participant info from SPIROLA DB (and secondarily from the institution's DB) - using all avail info from the current one.
        /// 
        /// NOTE:
        /// - ONLY IF the participant has been synchronized with SPIROLA's DB - it doesn't work if the Id_Spirola=-1, that means 
        /// that she has just been created locally and has not been synchronized with the mothership in SPIROLA's DB.
        /// </summary>
        /// <param name="dbConnectionOptions"></param>
        public void SynchParticipantInfoWithAdminDB(SpirolaDataProviderBase.DB.DBConnectionOptions dbConnectionOptions, SpirolaDBConnection.DatabaseType databaseType, bool createPartInAdminDBIfNotExists)
        {
            ParticipantInfoDao.PartInfoWithAdminDBSynchType synchType;

            /// create the sym type
            if (createPartInAdminDBIfNotExists)
            {
                synchType = ParticipantInfoDao.PartInfoWithAdminDBSynchType.SynchronizeWithExistingRecordOrCreateNew;
            }
            else
            {
                synchType = ParticipantInfoDao.PartInfoWithAdminDBSynchType.SynchronizeWithExistingRecordOnly;
            }

            ParticipantInfoBasic pbasic = ParticipantInfoDao.GetParticipantInfoFromAdminDB(dbConnectionOptions, databaseType, this, synchType);   // fields are set inside the function - after retrieving the info from DB.
        }

        public void SynchParticipantInfoWithAdminDB(SpirolaDBConnection spirolaDBConnection, bool createPartInAdminDBIfNotExists)
        {
            ParticipantInfoDao.PartInfoWithAdminDBSynchType synchType;

            /// create the sym type
            if (createPartInAdminDBIfNotExists)
            {
                synchType = ParticipantInfoDao.PartInfoWithAdminDBSynchType.SynchronizeWithExistingRecordOrCreateNew;
            }
            else
            {
                synchType = ParticipantInfoDao.PartInfoWithAdminDBSynchType.SynchronizeWithExistingRecordOnly;
            }

            ParticipantInfoBasic pbasic = ParticipantInfoDao.GetParticipantInfoFromAdminDB(spirolaDBConnection, this, synchType);   // fields are set inside the function - after retrieving the info from DB.
        }

        /// <summary>
        /// Doesn't return anything if there is no sufficient participant info
        /// </summary>
        /// <returns></returns>
        public string GenerateParticipantName()
        {
            return GenerateParticipantName(false);
        }

        public string GenerateParticipantName(bool includeId)
        {
            StringBuilder sBuilder;

            // Returns null when first or last name is missing, unless includeId is set. Then the
            // result is just Id_Company, or for example "A12(John Paul Smith)" when names exist.
            // The middle name is left out when empty.
            if (_firstName != null && _firstName != String.Empty && _lastName != null && _lastName != String.Empty || includeId)
            {
                sBuilder = new StringBuilder(100);
                if (includeId)
                {
                    sBuilder.Append(Id_Company);
                }
                // Parentheses are added only when the id is also included, so without the id the
                // result is plain "John Smith".
                if (_firstName != null && _firstName != String.Empty && _lastName != null && _lastName != String.Empty)
                {
                    if (includeId)
                        sBuilder.Append("(");
                    sBuilder.Append(_firstName);
                    if (MiddleName != null && MiddleName != String.Empty)
                    {
                        sBuilder.Append(" ");
                        sBuilder.Append(MiddleName);
                    }
                    sBuilder.Append(" ");
                    sBuilder.Append(LastName);
                    if (includeId)
                        sBuilder.Append(")");
                }
                return (sBuilder.ToString());
            }

            return (null);
        }




        /// <summary>
        /// Check if participant info objects relate to the same person.
        /// 
        /// Also - if a participant info object has missing fields, but the corresponding field is found on the other participant info object then they are set up appropriately
        /// 
        /// Returns true if they related to the same person (or one of them doesn't exist i.e. the id is -1, so we know that this is a temporary participant) and false otherwise.
        /// 
        /// NOTE: the critetion is strict - in order to be sure we are handling a unique person. Although this creates mention of "duplicate" people inside the DB, 
        /// we consider that the DB is much safer as it is - if the data is to be used for medical research, and combining data inaccurately would be erroneous.
        /// 
        /// Pre-conditions:
        /// - If participant has been synchronized with the admin DB, then CANNOT change participant Id
        /// </summary>
        /// <param name="participantInfo1"></param>
        /// <param name="participantInfo2"></param>
        /// <returns></returns>
        public static bool ParticipantInfosRelateToSamePerson(ParticipantInfoBasic participantInfo1, ParticipantInfoBasic participantInfo2,
            bool setMissingFieldsFromOtherParticipant, out bool partInfo1WasImprovedFromPartInfo2, out bool partInfo2WasImprovedFromPartInfo1)
        {
            // Whichever record is synchronized (Id_Spirola > 0) wins ties on middle name, sex and
            // race below; when both or neither are synchronized, participantInfo1 is used.
            ParticipantInfoBasic pi = participantInfo1.IsSynchronizedWithAdminDB || !participantInfo2.IsSynchronizedWithAdminDB ? participantInfo1 : participantInfo2;    // just to use the fields from any of them - depending on the fact of synchronization - Initially: use the first one - we have a different treatment below - in case its not the synched one.
            bool idChanged = false;
            partInfo1WasImprovedFromPartInfo2 = false;      // by default
            partInfo2WasImprovedFromPartInfo1 = false;      // by default

            // do Id_Company compare first - they need to be explicitly equal, even if the id_spirola are (and for some reason) set to equal as well.
            if (participantInfo1.Id_Company == String.Empty || participantInfo2.Id_Company == String.Empty || String.Compare(participantInfo1.Id_Company, participantInfo2.Id_Company, true) != 0)
            {
                return (false);
            }

            // Built with the shared Id_Company, but its Id_Spirola comes from a new generated
            // negative id until set below. Neither input is touched until every check passes, so
            // an early return leaves both records unchanged.
            ParticipantInfoBasic mergedPInfo = new ParticipantInfoBasic(participantInfo1.Id_Company);       // use this as a temp object - in order not to modify any of the participants - until we are sure that they DO relate (i.e. refer) to a common person

            // Check if Ids  point to the same record - only if they are synchronized with the Admin DB

            if (participantInfo1.Id_Spirola <= 0)     // not synchronized with the admin db
            {
                mergedPInfo.Id_Spirola = participantInfo2.Id_Spirola;
                if (mergedPInfo.Id_Spirola > 0)
                    partInfo1WasImprovedFromPartInfo2 = true;
            }
            else if (participantInfo2.Id_Spirola <= 0)
            {
                mergedPInfo.Id_Spirola = participantInfo1.Id_Spirola;
                if (mergedPInfo.Id_Spirola > 0)
                    partInfo2WasImprovedFromPartInfo1 = true;
            }
            else if (participantInfo1.Id_Spirola == participantInfo2.Id_Spirola)      // participants are synchonized and the id is the same
            {
                idChanged = true;
                mergedPInfo.Id_Spirola = participantInfo1.Id_Spirola;
            }
            else
            {
                return (false);
            }

            // check out names

            if (participantInfo1.FirstName == String.Empty)
            {
                mergedPInfo.FirstName = participantInfo2.FirstName;
                if (mergedPInfo.FirstName != String.Empty)
                    partInfo1WasImprovedFromPartInfo2 = true;
            }
            else if (participantInfo2.FirstName == String.Empty)
            {
                mergedPInfo.FirstName = participantInfo1.FirstName;
                if (mergedPInfo.FirstName != String.Empty)
                    partInfo2WasImprovedFromPartInfo1 = true;
            }
            else if (String.Compare(participantInfo1.FirstName, participantInfo2.FirstName, true) == 0)
            {
                mergedPInfo.FirstName = participantInfo1.FirstName;      // any would do
            }
            else
            {
                return (idChanged);
            }

            if (participantInfo1.LastName == String.Empty)
            {
                mergedPInfo.LastName = participantInfo2.LastName;
                if (mergedPInfo.LastName != String.Empty)
                    partInfo1WasImprovedFromPartInfo2 = true;
            }
            else if (participantInfo2.LastName == String.Empty)
            {
                mergedPInfo.LastName = participantInfo1.LastName;
                if (mergedPInfo.LastName != String.Empty)
                    partInfo2WasImprovedFromPartInfo1 = true;
            }
            else if (String.Compare(participantInfo1.LastName, participantInfo2.LastName, true) == 0)
            {
                mergedPInfo.LastName = participantInfo1.LastName;      // any would do
            }
            else
            {
                return (idChanged);
            }

            // check dob (- only the year is needed - the rest is not important at all).

            if (!participantInfo1.DateOfBirth.HasValue)
            {
                mergedPInfo.DateOfBirth = participantInfo2.DateOfBirth;
                if (mergedPInfo.DateOfBirth.HasValue)
                    partInfo1WasImprovedFromPartInfo2 = true;
            }
            else if (!participantInfo2.DateOfBirth.HasValue)
            {
                mergedPInfo.DateOfBirth = participantInfo1.DateOfBirth;
                if (mergedPInfo.DateOfBirth.HasValue)
                    partInfo2WasImprovedFromPartInfo1 = true;
            }
            else if (participantInfo1.DateOfBirth.Value.Year == participantInfo2.DateOfBirth.Value.Year)
            {
                mergedPInfo.DateOfBirth = participantInfo1.DateOfBirth;      // any would do
            }
            else
            {
                return (idChanged);
            }

            // in addition check middle name as well - but this is secondary

            if (participantInfo1.MiddleName == String.Empty)
            {
                mergedPInfo.MiddleName = participantInfo2.MiddleName;
                if (mergedPInfo.MiddleName != String.Empty)
                    partInfo1WasImprovedFromPartInfo2 = true;
            }
            else if (participantInfo2.MiddleName == String.Empty)
            {
                mergedPInfo.MiddleName = participantInfo1.MiddleName;
                if (mergedPInfo.MiddleName != String.Empty)
                    partInfo2WasImprovedFromPartInfo1 = true;
            }
            else
            {
                mergedPInfo.MiddleName = pi.MiddleName;     // if its still different ... it doesn't matter       
            }
            // in addition check sex as well - but this is secondary

            if (participantInfo1.ParticipantSex == Sex.Unknown)
            {
                mergedPInfo.ParticipantSex = participantInfo2.ParticipantSex;
                if (mergedPInfo.ParticipantSex != Sex.Unknown)
                    partInfo1WasImprovedFromPartInfo2 = true;
            }
            else if (participantInfo2.ParticipantSex == Sex.Unknown)
            {
                mergedPInfo.ParticipantSex = participantInfo1.ParticipantSex;
                if (mergedPInfo.ParticipantSex != Sex.Unknown)
                    partInfo2WasImprovedFromPartInfo1 = true;
            }
            else
            {
                mergedPInfo.ParticipantSex = pi.ParticipantSex;     // if its still different ... it doesn't matter       
            }

            // in addition check race as well - but this is secondary

            if (participantInfo1.ParticipantRace == Race.Unknown)
            {
                mergedPInfo.ParticipantRace = participantInfo2.ParticipantRace;
                if (mergedPInfo.ParticipantRace != Race.Unknown)
                    partInfo1WasImprovedFromPartInfo2 = true;
            }
            else if (participantInfo2.ParticipantRace == Race.Unknown)
            {
                mergedPInfo.ParticipantRace = participantInfo1.ParticipantRace;
                if (mergedPInfo.ParticipantRace != Race.Unknown)
                    partInfo2WasImprovedFromPartInfo1 = true;
            }
            else
            {
                mergedPInfo.ParticipantRace = pi.ParticipantRace;     // if its still different ... it doesn't matter       
            }

            // if all of them agree ... condition is satisfied 
            if (setMissingFieldsFromOtherParticipant)
            {
                if (partInfo1WasImprovedFromPartInfo2)
                {
                    participantInfo1.Id_Spirola = mergedPInfo.Id_Spirola;           // in case they were "light" i.e. not yet synched with the spirola DB
                    participantInfo1.FirstName = mergedPInfo.FirstName;
                    participantInfo1.LastName = mergedPInfo.LastName;
                    participantInfo1.MiddleName = mergedPInfo.MiddleName;
                    participantInfo1.DateOfBirth = mergedPInfo.DateOfBirth;
                    participantInfo1.ParticipantSex = mergedPInfo.ParticipantSex;
                    participantInfo1.ParticipantRace = mergedPInfo.ParticipantRace;
                }
                if (partInfo2WasImprovedFromPartInfo1)
                {
                    participantInfo2.Id_Spirola = mergedPInfo.Id_Spirola;           // in case they were "light" i.e. not yet synched with the spirola DB
                    participantInfo2.FirstName = mergedPInfo.FirstName;
                    participantInfo2.LastName = mergedPInfo.LastName;
                    participantInfo2.MiddleName = mergedPInfo.MiddleName;
                    participantInfo2.DateOfBirth = mergedPInfo.DateOfBirth;
                    participantInfo2.ParticipantSex = mergedPInfo.ParticipantSex;
                    participantInfo2.ParticipantRace = mergedPInfo.ParticipantRace;
                }
            }

            return (true);
        }
    }
}
