using System;
using System.Collections.Generic;
using Base_Lib;
using Base_Lib.DB;
using Base_Lib.ExceptionHandling;
using BelviVex.DB;
using static BelviVex.DB.AdminDBTables;
using System.Data.Common;
using System.Text;
using BelviVex.Settings;
using SpirolaDataProviderBase.DB;
using BelviVex.Participant.BOL;
using HelperDBFunctions = BelviVex.DB.HelperDBFunctions;

namespace BelviVex.Participant.DAL
{
    /// <summary>
    /// DAO for accesing MDB database with participant info.
    /// </summary>
    public class ParticipantInfoDao
    {

        #region Methods for updating records in the database.


        /// <summary>
        /// Update participant details in the spirometry database based on the received participant info and columns to update.
        /// </summary>
        /// <param name="dbConnectionOptions">DB connection options</param>
        /// <param name="databaseType">Database that will be used</param>
        /// <param name="participantInfo">Participant info</param>
        /// <param name="columnsToUpdate">Participants table columns to update</param>
        /// <returns>True, when database was updated successfully, otherwise False.</returns>
        public static bool UpdateParticipant(DBConnectionOptions dbConnectionOptions, SpirolaDBConnection.DatabaseType databaseType, ParticipantInfoBasic participantInfo, ParticipantsTableColumns columnsToUpdate)
        {
            SpirolaDBConnection dbConn = null;

            try
            {
                // First open database connection

                dbConn = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnectionOptions, databaseType);

                UpdateParticipant(dbConn, participantInfo, columnsToUpdate);

                // Returns true only when no exception was raised. Handled DB errors return false,
                // and the connection is closed in every case.
                return true;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessDBOperationError(dbConn, DatabaseOperationType.UpdatingRecords, ex);

                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(dbConn);
            }
        }

        /// <summary>
        /// Update participant details in the spirometry database based on the received participant info and columns to update.
        /// </summary>
        /// <param name="spirolaDBConnection">Open database connection.</param>
        /// <param name="participantInfo">Participant info</param>
        /// <param name="columnsToUpdate">Participants table columns to update</param>
        public static void UpdateParticipant(SpirolaDBConnection spirolaDBConnection, ParticipantInfoBasic participantInfo, ParticipantsTableColumns columnsToUpdate)
        {
            StringBuilder updateCommandSB = new StringBuilder(2000);
            StringBuilder sb = updateCommandSB;

            sb.Append("UPDATE Participants SET ");

            int numOfEnteredValueColumns = 0;

            for (int iCol = 0; iCol <= 6; iCol++)
            {
                ParticipantsTableColumns colName;
                DBDataType colType = DBDataType.Text;
                object colValue = null;
                
                if (iCol == 0)
                {
                    //ParticipantId_Company

                    colName = ParticipantsTableColumns.ParticipantId_Company;
                    colValue = participantInfo.Id_Company;
                }
                else if (iCol == 1)
                {
                    //FirstName

                    colName = ParticipantsTableColumns.FirstName;
                    colValue = participantInfo.FirstName;
                }
                else if (iCol == 2)
                {
                    //LastName

                    colName = ParticipantsTableColumns.LastName;
                    colValue = participantInfo.LastName;
                }
                else if (iCol == 3)
                {
                    //MiddleName

                    colName = ParticipantsTableColumns.MiddleName;
                    colValue = participantInfo.MiddleName;
                }
                else if (iCol == 4)
                {
                    //DateOfBirth (of type Date)

                    colName = ParticipantsTableColumns.DateOfBirth;
                    if (participantInfo.DateOfBirth.HasValue)
                    {
                        // Only the year of birth is stored. The date becomes 1 January of that
                        // year, so 14 Aug 1975 is written as 1 Jan 1975. A null DateOfBirth leaves
                        // colValue null.
                        colValue = new DateTime(participantInfo.DateOfBirth.Value.Year, 1, 1);
                    }
                    colType = DBDataType.Date;
                }
                else if (iCol == 5)
                {
                    //Sex
                    
                    colName = ParticipantsTableColumns.Sex;
                    if (participantInfo.ParticipantSex != Sex.Unknown)
                    {
                        colValue = participantInfo.ParticipantSex.ToString();
                    }
                    colType = DBDataType.Text;
                }
                else
                {
                    //Race

                    colName = ParticipantsTableColumns.Race;

                    if (participantInfo.ParticipantRace != Race.Unknown)
                    {
                        colValue = participantInfo.ParticipantRace.ToString();
                    }
                    colType = DBDataType.Text;
                }

                // columnsToUpdate is a flag combination. A column is written only when its flag
                // bit is set in it, so passing FirstName | Sex writes exactly those two columns.
                if ((colName & columnsToUpdate) == 0)
                {
                    //Column does not have to be updated.
                    continue;
                }
                
                // The comma goes before every column except the first one written, so the SET list
                // never starts or ends with a separator.
                if (numOfEnteredValueColumns > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(colName.ToString());
                sb.Append("=");

                sb.Append(HelperDBFunctions.ToDBValue(colValue, colType));

                numOfEnteredValueColumns++;
            }

            // When no flag matched there are no SET clauses. The method returns without running
            // anything, because a bare "UPDATE Participants SET  WHERE" would not be valid SQL.
            if (numOfEnteredValueColumns == 0)
            {
                //No value for update entered
                return;
            }

            // The row is chosen only by ParticipantId_Spirola, so participantInfo.Id_Spirola must
            // hold the stored ID. A negated ID would match no row.
            sb.Append(" WHERE ");
            sb.Append(ParticipantsTableColumns.ParticipantId_Spirola.ToString());
            sb.Append("=");
            sb.Append(participantInfo.Id_Spirola);

            HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, new string[] { updateCommandSB.ToString() });
        }


        /// <summary>
        /// Insert participant details into the spirometry database based on the received participant info.
        /// </summary>
        /// <param name="dbConnOptions">DB connection options</param>
        /// <param name="databaseType">Database that will be used</param>
        /// <param name="participantInfo">Participant info</param>
        /// <returns>True, when record was regularly inserted, otherwise False.</returns>
        public static bool InsertParticipant(DBConnectionOptions dbConnOptions, SpirolaDBConnection.DatabaseType databaseType, ParticipantInfoBasic participantInfo)
        {
            SpirolaDBConnection dbConn = null;

            try
            {
                // First open database connection

                dbConn = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnOptions, databaseType);

                InsertParticipant(dbConn, participantInfo);

                return true;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessDBOperationError(dbConn, DatabaseOperationType.UpdatingRecords, ex);

                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(dbConn);
            }


        }

        /// <summary>
        /// Insert participant details into the spirometry database based on the received participant info.
        /// Neither participant ID spirola, received from parameter and provided by this method, can already exist in the Admin DB.
        /// Negative ppatcipant ID on entry is changed to positive value - in case of positive value remaing in parameter ParticipantInfoBasic unchanged.
        /// </summary>
        /// <param name="spirolaDBConnection">Open database connection.</param>
        /// <param name="participantInfo">Participant info</param>
        public static void InsertParticipant(SpirolaDBConnection spirolaDBConnection, ParticipantInfoBasic participantInfo)
        {
            StringBuilder insertCommandSB = new StringBuilder(2000);
            StringBuilder sb = insertCommandSB;

            long participantIdSpirola = participantInfo.Id_Spirola;

            // A negative Id_Spirola marks a participant that was invalidated by
            // GetParticipantInfoFromAdminDB. The stored ID is its absolute value, so -42 is
            // inserted as 42.
            if (participantIdSpirola < 0)
            {
                participantIdSpirola = -participantIdSpirola;
            }

            sb.Append("INSERT INTO Participants(");
            sb.Append(ParticipantsTableColumns.ParticipantId_Spirola.ToString());
            sb.Append(", ");
            sb.Append(ParticipantsTableColumns.ParticipantId_Company.ToString());
            sb.Append(", ");
            sb.Append(ParticipantsTableColumns.FirstName.ToString());
            sb.Append(", ");
            sb.Append(ParticipantsTableColumns.LastName.ToString());
            sb.Append(", ");
            sb.Append(ParticipantsTableColumns.MiddleName.ToString());
            sb.Append(", ");
            sb.Append(ParticipantsTableColumns.DateOfBirth.ToString());
            sb.Append(", ");
            sb.Append(ParticipantsTableColumns.Sex.ToString());
            sb.Append(", ");
            sb.Append(ParticipantsTableColumns.Race.ToString());
            sb.Append(") VALUES (");

            sb.Append(participantIdSpirola);            
            sb.Append(",");
            sb.Append(HelperDBFunctions.ToDBValue(participantInfo.Id_Company, DBDataType.Text));
            sb.Append(",");
            sb.Append(HelperDBFunctions.ToDBValue(participantInfo.FirstName, DBDataType.Text));
            sb.Append(",");
            sb.Append(HelperDBFunctions.ToDBValue(participantInfo.LastName, DBDataType.Text));
            sb.Append(",");
            sb.Append(HelperDBFunctions.ToDBValue(participantInfo.MiddleName, DBDataType.Text));
            sb.Append(",");
            DateTime? tempDate=null;
            if (participantInfo.DateOfBirth.HasValue)
            {
                // The same year-only rule as in UpdateParticipant applies, so a later search by
                // YEAR(DateOfBirth) finds the row.
                tempDate = new DateTime(participantInfo.DateOfBirth.Value.Year, 1, 1);
            }
            // The date goes through the Admin DB query handler rather than ToDBValue, so its
            // literal format follows the current Admin DB settings.
            sb.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(tempDate, true));
            sb.Append(",");
            // Sex.Unknown and Race.Unknown are written as null values, not as their enum
            // names.
            sb.Append(HelperDBFunctions.ToDBValue(participantInfo.ParticipantSex == Sex.Unknown ? null: participantInfo.ParticipantSex.ToString(), DBDataType.Text));
            sb.Append(",");
            sb.Append(HelperDBFunctions.ToDBValue(participantInfo.ParticipantRace == Race.Unknown ? null : participantInfo.ParticipantRace.ToString(), DBDataType.Text));           
            sb.Append(")");
            

            HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, new string[] { insertCommandSB.ToString() });

            // The positive ID is written back only after the INSERT statement has run. If
            // execution throws, the caller's object keeps its original, possibly negative, ID.
            participantInfo.Id_Spirola = participantIdSpirola;
        }
        #endregion

        /// <summary>
        /// Delete and optionally, transfer details of the Participant, idenfied with received ID spirola.
        /// </summary>
        /// <param name="dbConnOptions">DB connection options</param>
        /// <param name="databaseType">Database that will be used</param>
        /// <param name="id_Spirola">Id spirola parameters of the participant info that should be deleted (participant ID) </param>
        /// <param name="participantInfoToTransferRelatedRecords">Participant info of the participant to whom all records related to participant being deleted (Intervention, .. ) should be transfered.</param>
        /// <returns></returns>
        public static bool DeleteParticipant(DBConnectionOptions dbConnOptions, SpirolaDBConnection.DatabaseType databaseType,
            long id_Spirola, ParticipantInfoBasic participantInfoToTransferRelatedRecords)
        {
            SpirolaDBConnection dbConn = null;

            try
            {
                // First open database connection

                dbConn = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnOptions, databaseType);

                // With no transfer target, only the participant row is deleted. Related
                // Intervention, IntervPlan and Quest rows are not touched here.
                if (participantInfoToTransferRelatedRecords == null)
                {
                    HelperDBFunctions.ExecSQLUpdateStatement(dbConn, String.Format("DELETE FROM Participants WHERE ParticipantId_Spirola={0}", id_Spirola));
                }
                else
                {
                    List<string> sqlUpdateStatements = new List<string>(10);

                    // The target participant is synchronized with the Admin DB first, so its
                    // Id_Spirola is the stored one before it goes into the UPDATE statements
                    // below.
                    participantInfoToTransferRelatedRecords.SynchParticipantInfoWithAdminDB(dbConn, true);

                    // Interventions, plans and questionnaires are moved before the participant row
                    // is deleted. This way related rows always point to an existing participant
                    // when the DELETE runs.
                    sqlUpdateStatements.Add(String.Format("UPDATE {0} SET ParticipantId={1} WHERE ParticipantId={2}", TablesList.Intervention.ToString(), participantInfoToTransferRelatedRecords.Id_Spirola, id_Spirola));
                    sqlUpdateStatements.Add(String.Format("UPDATE {0} SET ParticipantId={1} WHERE ParticipantId={2}", TablesList.IntervPlan.ToString(), participantInfoToTransferRelatedRecords.Id_Spirola, id_Spirola));
                    sqlUpdateStatements.Add(String.Format("UPDATE {0} SET ParticipantId={1} WHERE ParticipantId={2}", TablesList.Quest.ToString(), participantInfoToTransferRelatedRecords.Id_Spirola, id_Spirola));

                    // The DELETE is added last so it runs after the three reassignments, which are
                    // executed in list order.
                    sqlUpdateStatements.Add(String.Format("DELETE FROM Participants WHERE ParticipantId_Spirola={0}", id_Spirola));

                    HelperDBFunctions.ExecSQLUpdateStatements(dbConn, sqlUpdateStatements);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessDBOperationError(dbConn, DatabaseOperationType.UpdatingRecords, ex);

                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(dbConn);
            }


        }

        #region Methods for loading participants information


        /// <summary>
        /// Returns true when the received participant info should be selected based on the current filtration criteria.
        /// </summary>
        /// <param name="participantInfoFilter"></param>        
        /// <param name="participantInfo">Participant info to check.</param>                
        /// <returns>Returns true when the received participant info should be selected based on the current filtration criteria.</returns>
        public static bool ParticipantShouldBeSelected(ParticipantInfoFilter participantInfoFilter, ParticipantInfoBasic participantInfo)
        {
            string filter_IdCompany = participantInfoFilter.IdCompany;
            string filter_FirstName = participantInfoFilter.FirstName;
            string filter_LastName = participantInfoFilter.LastName;
            string filter_MiddleName = participantInfoFilter.MiddleName;
            bool includeRecordsWithMissingColValues = participantInfoFilter.IncludeRecordsWithMissingColValues;
            bool getOnlyExactMaches = participantInfoFilter.GetOnlyExactMaches;
                        
            // The filter value is already upper-case. Partial matching upper-cases the record
            // value, so "SMI" matches "Smith". Exact matching compares without regard to case.
            if (!String.IsNullOrEmpty(filter_IdCompany))
            {
                // An empty record value counts as missing. It passes only when missing values are
                // included.
                if (participantInfo.Id_Company == string.Empty)
                {
                    if (!includeRecordsWithMissingColValues)
                        return false;
                }
                else
                {
                    if ((getOnlyExactMaches &&
                        String.Compare(filter_IdCompany, participantInfo.Id_Company, true) != 0)
                        || (!getOnlyExactMaches &&
                        !participantInfo.Id_Company.ToUpper().Contains(filter_IdCompany)))
                    {
                        return false;
                    }
                }
            }

            if (!String.IsNullOrEmpty(filter_FirstName))
            {
                if (participantInfo.FirstName == string.Empty)
                {
                    if (!includeRecordsWithMissingColValues)
                        return false;
                }
                else
                {
                    if ((getOnlyExactMaches &&
                        String.Compare(filter_FirstName, participantInfo.FirstName, true) != 0)
                        || (!getOnlyExactMaches &&
                        !participantInfo.FirstName.ToUpper().Contains(filter_FirstName)))
                    {
                        return false;
                    }
                }
            }

            if (!String.IsNullOrEmpty(filter_LastName))
            {
                if (participantInfo.LastName == string.Empty)
                {
                    if (!includeRecordsWithMissingColValues)
                        return false;
                }
                else
                {
                    if ((getOnlyExactMaches &&
                        String.Compare(filter_LastName, participantInfo.LastName, true) != 0)
                        || (!getOnlyExactMaches &&
                        !participantInfo.LastName.ToUpper().Contains(filter_LastName)))
                    {
                        return false;
                    }
                }
            }

            if (!String.IsNullOrEmpty(filter_MiddleName))
            {
                if (participantInfo.MiddleName == string.Empty)
                {
                    if (!includeRecordsWithMissingColValues)
                        return false;
                }
                else
                {
                    if ((getOnlyExactMaches &&
                        String.Compare(filter_MiddleName, participantInfo.MiddleName, true) != 0)
                        || (!getOnlyExactMaches &&
                        !participantInfo.MiddleName.ToUpper().Contains(filter_MiddleName)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Find all participants in the Admin DB database based on the received values and add them to the list of loaded participants (list of ParticipantInfoBasic)
        /// The participants in database are filtered based on the values of the received parameters.
        /// </summary>
        /// <param name="adminDBConnOptions">Admin DB connection options</param>
        /// <param name="databaseType">Database that will be used</param>        
        /// <param name="id_Spirola">Participant Id Spirola, received from upper layer, no filtration should be done based on it</param>
        /// <param name="id_Company">Participant Id Company</param>                
        /// <param name="firstName">Filter based on the first name.</param>
        /// <param name="lastName">Filter based on the last name.</param>
        /// <param name="middleName">Filter based on the middle name.</param>
        /// <param name="yearOfBirth">Filter bases on the given year.</param>
        /// <param name="searchAdminDB">When true, search the Admin DB, otherwise participants are selected from received list of loaded participants.</param>
        /// <param name="getOnlyExactMaches">When set, filter records based on equality, otherwise based on the partial match.</param>
        /// <param name="includeRecordsWithMissingColValues">When set, participants with missing filter values will be also included to selection results.</param>
        /// <param name="participantsInSpirometryDBToSynchWith">This collection of "spirometry participants" must be provided to synchronize to it Admin DB participants that were originally not found in the spirometry DB.</param>
        /// <param name="loadedParticipants">List where all found participants should be added.</param>
        /// <param name="participantInfoCreator">Delegate to the function, used to create new dynamic ParticipantInfoBasic object, having given company ID.
        /// When null, simple ParticipantInfoBasic object is created as participant info.</param>
        /// <returns></returns>
        public static bool FindParticipantInfosInAdminDB(DBConnectionOptions adminDBConnOptions, SpirolaDBConnection.DatabaseType databaseType,
            long? id_Spirola, string id_Company, string firstName, string lastName, string middleName, int? yearOfBirth,
            bool searchAdminDB, bool getOnlyExactMaches, bool includeRecordsWithMissingColValues,
            IParticipantInfosCollection participantsInSpirometryDBToSynchWith,
            IList<ParticipantInfoBasic> loadedParticipants, 
            CreateParticipantInfoDelegate participantInfoCreator)
        {
            SpirolaDBConnection dbConn = null;

            try
            {
                // First open database connection

                dbConn = SpirolaDBConnection.OpenSpirolaDBConnection(adminDBConnOptions, databaseType);
                
                FindParticipantInfosInAdminDB(dbConn, id_Spirola, id_Company, firstName, lastName, middleName, 
                    yearOfBirth, searchAdminDB, getOnlyExactMaches, includeRecordsWithMissingColValues,
                    participantsInSpirometryDBToSynchWith, loadedParticipants, participantInfoCreator);

                return true;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessDBOperationError(dbConn, DatabaseOperationType.UpdatingRecords, ex);

                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(dbConn);
            }

        }

        /// <summary>
        /// Find all participants in the Admin DB based on the received parameter and add them to the list of loaded participants (list of ParticipantInfoBasic)
        /// The participants in database are filtered based on the values of the received parameters.
        /// </summary>
        /// <param name="spirolaDBConnection">Opened database connection</param>        
        /// <param name="id_Spirola">Participant Id Spirola, received from upper layer, no filtration should be done based on it</param>
        /// <param name="id_Company">Participant Id Company</param>                
        /// <param name="firstName">Filter based on the first name.</param>
        /// <param name="lastName">Filter based on the last name.</param>
        /// <param name="middleName">Filter based on the middle name.</param>
        /// <param name="yearOfBirth">Filter bases on the given year.</param>
        /// <param name="searchAdminDB">When true, search the Admin DB, otherwise participants are selected from received list of loaded participants.</param>
        /// <param name="getOnlyExactMaches">When set, filter records based on equality, otherwise based on the partial match.</param>
        /// <param name="includeRecordsWithMissingColValues">When set, participants with missing filter values will be also included to selection results.</param>
        /// <param name="participantsInSpirometryDBToSynchWith">This collection of "spirometry participants" must be provided to synchronize to it Admin DB participants that were originally not found in the spirometry DB.</param>
        /// <param name="loadedParticipants">List where all found participants should be added.</param>
        /// <param name="participantInfoCreator">Delegate to the function, used to create new dynamic ParticipantInfoBasic object, having given company ID.
        /// When null, simple ParticipantInfoBasic object is created as participant info.</param>
        /// <returns></returns>
        public static void FindParticipantInfosInAdminDB(SpirolaDBConnection spirolaDBConnection,
            long? id_Spirola, string id_Company, string firstName, string lastName, string middleName, int? yearOfBirth,
            bool searchAdminDB, bool getOnlyExactMaches, bool includeRecordsWithMissingColValues,
            IParticipantInfosCollection participantsInSpirometryDBToSynchWith,
            IList<ParticipantInfoBasic> loadedParticipants, CreateParticipantInfoDelegate participantInfoCreator)
        {


            // The output list is cleared on every call, including the path that reads only from
            // the local collection.
            loadedParticipants.Clear();

            ParticipantInfoFilter participantInfoFilter = new ParticipantInfoFilter();

            participantInfoFilter.GetOnlyExactMaches = getOnlyExactMaches;
            participantInfoFilter.IncludeRecordsWithMissingColValues = includeRecordsWithMissingColValues;
            participantInfoFilter.IdCompany = id_Company;
            participantInfoFilter.FirstName = firstName;
            participantInfoFilter.LastName = lastName;
            participantInfoFilter.MiddleName = middleName;
            
            if (!searchAdminDB)
            {
                //Participant info should be taken from given collection (of spirometry participants)

                if (participantsInSpirometryDBToSynchWith == null)
                    return;

                foreach (ParticipantInfoBasic item in participantsInSpirometryDBToSynchWith)
                {
                    ParticipantInfoBasic partInfo = item;

                    if (ParticipantShouldBeSelected(participantInfoFilter, partInfo))
                        loadedParticipants.Add(partInfo);                    
                }
                
            }
            else
            {
                // Participant info should be taken from Admin DB

                Type participantInfoType;
                if (participantInfoCreator != null)
                {
                    // The creator is called with a dummy company ID only to learn the runtime type
                    // it produces. That type decides below whether a local participant object can
                    // be returned directly.
                    participantInfoType = participantInfoCreator("0").GetType();
                }
                else
                {
                    participantInfoType = typeof(ParticipantInfoBasic);
                }

                StringBuilder sb1 = new StringBuilder(500);
                StringBuilder sb2 = new StringBuilder(500);

                Dictionary<string, ParticipantInfoBasic> spirometryParticipantsById = null;
                
                SortedDictionary<ParticipantInfoBasic, ParticipantInfoBasic> participantsInAdminDBByCompanyIdAndSpirolaId = null;


                if (participantsInSpirometryDBToSynchWith != null)
                {
                    // First recocrd all participants from the spirometry DB

                    spirometryParticipantsById = new Dictionary<string, ParticipantInfoBasic>(10001, StringComparer.InvariantCultureIgnoreCase);

                    foreach (ParticipantInfoBasic item in participantsInSpirometryDBToSynchWith)
                    {
                        ParticipantInfoBasic partInfo = item;

                        // The flag is cleared for every local participant. It is set only when a
                        // DB row is matched to that participant, so each local participant is
                        // paired with at most one row and is skipped in the merge below.
                        partInfo.TempCheckFlag = false;

                        spirometryParticipantsById.Add(partInfo.Id_Company, partInfo);
                    }
                
                }


                participantsInAdminDBByCompanyIdAndSpirolaId = new SortedDictionary<ParticipantInfoBasic, ParticipantInfoBasic>(ParticipantsComparerForSortedLists.Comparer);

                // These ordinals must follow the column order of the SELECT below. Reordering
                // either one alone makes the reader load values into the wrong fields.
                Int32 iValue_ParticipantIdSpirola = 0;
                Int32 iValue_DateTimeOfBirth = iValue_ParticipantIdSpirola + 1;
                Int32 iValue_ParticipantIdCompany = iValue_DateTimeOfBirth + 1;
                Int32 iValue_FirstName = iValue_ParticipantIdCompany + 1;
                Int32 iValue_LastName = iValue_FirstName + 1;
                Int32 iValue_MiddleName = iValue_LastName + 1;
                Int32 iValue_Sex = iValue_MiddleName + 1;
                Int32 iValue_Race = iValue_Sex + 1;

                sb1.Append("SELECT ParticipantId_Spirola, DateOfBirth, ParticipantId_Company, FirstName, LastName, MiddleName, Sex, Race FROM Participants ");


                sb2.Append(" WHERE ");

                int numOfUsedFilters = 0;

                ParticipantsTableColumns colsToInclude = ParticipantsTableColumns.AllColumns;
                // The loop stops at MiddleName, so Sex and Race never become filters even though
                // they have ordinals.
                for (Int32 iValue = 0; iValue <= iValue_MiddleName; iValue++)
                {
                    Object valueToFilterPartInfoBy = null;
                    String valueToFilterPartInfoBy_SearchStr = null;                        
                    DBDataType valueToFilterPartInfoBy_Type = DBDataType.Text;

                    if (iValue == iValue_ParticipantIdSpirola)
                    {
                        // A null or negative id_Spirola adds no ID filter, so an invalidated ID
                        // never restricts the search.
                        if (id_Spirola < 0 || !id_Spirola.HasValue)
                            continue;

                        //ParticipantId_Spirola

                        colsToInclude = ParticipantsTableColumns.ParticipantId_Spirola;
                        valueToFilterPartInfoBy_Type = DBDataType.Numeric;
                        valueToFilterPartInfoBy = id_Spirola;
                    }
                    else if (iValue == iValue_DateTimeOfBirth)
                    {
                        if (!yearOfBirth.HasValue)
                            continue;

                        //DateOfBirth (of type Date)

                        colsToInclude = ParticipantsTableColumns.DateOfBirth;
                        // The year is sent as a number and compared with YEAR(DateOfBirth) below,
                        // so any date inside that year matches.
                        valueToFilterPartInfoBy_Type = DBDataType.Numeric;
                        valueToFilterPartInfoBy = yearOfBirth.Value;
                    }
                    else if (iValue >= iValue_ParticipantIdCompany && iValue <= iValue_MiddleName)
                    {
                        //These are string based columns

                        valueToFilterPartInfoBy_Type = DBDataType.Text;

                        if (iValue == iValue_ParticipantIdCompany)
                        {
                            //ParticipantId_Company                                  

                            colsToInclude = ParticipantsTableColumns.ParticipantId_Company;
                            valueToFilterPartInfoBy_SearchStr = participantInfoFilter.IdCompany;

                        }
                        else if (iValue == iValue_FirstName)
                        {
                            //FirstName

                            colsToInclude = ParticipantsTableColumns.FirstName;
                            valueToFilterPartInfoBy_SearchStr = participantInfoFilter.FirstName;
                        }
                        else if (iValue == iValue_LastName)
                        {
                            //LastName
                            
                            colsToInclude = ParticipantsTableColumns.LastName;
                            valueToFilterPartInfoBy_SearchStr = participantInfoFilter.LastName;
                        }
                        else if (iValue == iValue_MiddleName)
                        {
                            //MiddleName
                          
                            colsToInclude = ParticipantsTableColumns.MiddleName;
                            valueToFilterPartInfoBy_SearchStr = participantInfoFilter.MiddleName;                                
                        }

                        // The filter setters turn blank values into null, so an empty or
                        // whitespace-only search field adds no condition.
                        if (String.IsNullOrEmpty(valueToFilterPartInfoBy_SearchStr))
                        {
                            continue; //Filter should not be used for this property, because the property is not entered
                        }

                        valueToFilterPartInfoBy = valueToFilterPartInfoBy_SearchStr;

                    }
                    else
                        continue;


                    String colNameSQLString = colsToInclude.ToString();

                    
                    // Each condition is wrapped in parentheses and joined with AND. Any OR added
                    // below therefore stays inside its own condition.
                    if (numOfUsedFilters > 0)
                    {
                        sb2.Append(" AND ");
                    }

                    sb2.Append(" (");

                    if (iValue == iValue_DateTimeOfBirth)
                    {
                        //DateOfBirth filter

                        sb2.Append("YEAR(");
                        sb2.Append(colNameSQLString);                            
                        sb2.Append(")=");
                        sb2.Append(HelperDBFunctions.ToDBValue(valueToFilterPartInfoBy, valueToFilterPartInfoBy_Type));

                    }
                    else
                    {
                        // Exact matching and all non-string filters use equality. String columns
                        // are trimmed first, so stored trailing spaces do not prevent a match.
                        if (participantInfoFilter.GetOnlyExactMaches || valueToFilterPartInfoBy_Type != DBDataType.Text)
                        {
                            if (valueToFilterPartInfoBy_Type == DBDataType.Text)
                                sb2.Append("TRIM(");

                            sb2.Append(colNameSQLString);

                            if (valueToFilterPartInfoBy_Type == DBDataType.Text)
                                sb2.Append(")");


                            sb2.Append("=");
                            sb2.Append(HelperDBFunctions.ToDBValue(valueToFilterPartInfoBy, valueToFilterPartInfoBy_Type));
                        }
                        else
                        {
                        
                            //Filter should search by part value

                            sb2.Append(colNameSQLString);
                            sb2.Append(" LIKE ");  
                            // A partial match looks for the filter anywhere in the column. For
                            // example, "SMI" becomes LIKE '%SMI%'.
                            sb2.Append(HelperDBFunctions.ToDBValue(String.Format("%{0}%", valueToFilterPartInfoBy_SearchStr), DBDataType.Text));
                        }
                    }

                    // When missing values are included, a row also passes this condition if the
                    // column is NULL or, for string columns, empty after trimming. The two ID
                    // columns are excluded from this.
                    if (participantInfoFilter.IncludeRecordsWithMissingColValues && (colsToInclude != ParticipantsTableColumns.ParticipantId_Spirola && colsToInclude != ParticipantsTableColumns.ParticipantId_Company))
                    {
                        //ParticipantId_Spirola and ParticipantId_Company can not be NULL, so IS NULL is not used for them
                        // columns is null is using OR operator

                        sb2.Append(" OR ");
                        sb2.Append(colNameSQLString);
                        sb2.Append(" IS NULL ");

                        if (valueToFilterPartInfoBy_Type == DBDataType.Text)
                        {
                            sb2.Append(" OR LEN(TRIM(");
                            sb2.Append(colNameSQLString);
                            sb2.Append("))=0");
                        }

                    }

                    sb2.Append(" )");


                    numOfUsedFilters++;

                }

                // With no filters the WHERE part is dropped and every participant row is read.
                if (numOfUsedFilters > 0)
                {
                    sb1.Append(sb2.ToString());

                }

                String command = sb1.ToString();

                DbCommand findCmd = spirolaDBConnection.Connection.CreateCommand();

                findCmd.CommandText = command;
                findCmd.CommandType = System.Data.CommandType.Text;

                DbDataReader resultReader = findCmd.ExecuteReader();

                ParticipantInfoBasic tempPartInfo = null;

                List<ParticipantInfoBasic> participantsToUpdate = new List<ParticipantInfoBasic>();

                try
                {
                while (resultReader.Read())
                {
                    //This loop reads the Admin DB participants

                    if (participantInfoCreator == null)
                    {
                        tempPartInfo = new ParticipantInfoBasic(string.Empty);
                    }
                    else
                    {
                        tempPartInfo = participantInfoCreator(string.Empty);
                    }
                   
                    tempPartInfo.Id_Company = resultReader[iValue_ParticipantIdCompany].ToString().Trim();

                    // Rows with an empty company ID after trimming are skipped. They never reach
                    // the results or the sorted dictionary.
                    if (tempPartInfo.Id_Company == string.Empty)
                        continue;

                    tempPartInfo.Id_Spirola = long.Parse(resultReader[iValue_ParticipantIdSpirola].ToString());                        
                    tempPartInfo.FirstName = resultReader.IsDBNull(iValue_FirstName) ? string.Empty : resultReader[iValue_FirstName].ToString().Trim();
                    tempPartInfo.LastName = resultReader.IsDBNull(iValue_LastName) ? string.Empty : resultReader[iValue_LastName].ToString().Trim();
                    tempPartInfo.MiddleName = resultReader.IsDBNull(iValue_MiddleName) ? string.Empty : resultReader[iValue_MiddleName].ToString().Trim();

                    if (resultReader.IsDBNull(iValue_DateTimeOfBirth))
                    {
                        tempPartInfo.DateOfBirth = null;
                    }
                    else
                    {
                        // The direct cast requires the provider to return DateOfBirth as a
                        // DateTime.
                        tempPartInfo.DateOfBirth = (DateTime)resultReader[iValue_DateTimeOfBirth];
                    }
                    
                    if (!resultReader.IsDBNull(iValue_Sex))
                    {
                        // If a stored name maps to no enum value, the property keeps the value the
                        // new object started with.
                        object sexVal = HelperFunctions.GetEnumValueByName(resultReader[iValue_Sex].ToString().Trim(), typeof(Sex));

                        if (sexVal != null)
                        {
                            tempPartInfo.ParticipantSex = (Sex)sexVal;
                        }
                    }                        
                    
                    if (!resultReader.IsDBNull(iValue_Race))
                    {
                        object raceVal = HelperFunctions.GetEnumValueByName(resultReader[iValue_Race].ToString().Trim(), typeof(Race));

                        if (raceVal != null)
                        {
                            tempPartInfo.ParticipantRace = (Race)raceVal;
                        }
                    }
                  
                    if (spirometryParticipantsById != null)
                    {
                        //Each Admin DB participant is matched with the corresponding participant in the local collection (collection of spirometry DB participants), if there is one.

                        ParticipantInfoBasic partFromSpirometryDB;

                        bool underlyingPersonInfoIsTheSame;
                        bool anyChangesMade;

                        // The matching spirometry DB participant must exist, must not be already checked and synchronized,
                        // and both participants must relate to the same person.

                        if (spirometryParticipantsById.TryGetValue(tempPartInfo.Id_Company, out partFromSpirometryDB)
                            && !partFromSpirometryDB.TempCheckFlag
                            && ParticipantInfoBasic.ParticipantInfosRelateToSamePerson(tempPartInfo, partFromSpirometryDB, true, out underlyingPersonInfoIsTheSame, out anyChangesMade))
                        {
                            // Setting the flag stops a second DB row with the same company ID from
                            // matching this local participant. It also keeps the participant out
                            // of the unsynchronized list merged below.
                            partFromSpirometryDB.TempCheckFlag = true;

                            partFromSpirometryDB.ExistsInSpirometryDB = true;


                            //Participant exists in Admin DB.

                            if (participantInfoType.IsAssignableFrom(partFromSpirometryDB.GetType()))
                            {
                                //partFromSpirometryDB has the required participant type, so it can be used instead of tempPartInfo.

                                tempPartInfo = partFromSpirometryDB;                                                                    
                            }    

                            // The Admin DB row is rewritten from tempPartInfo's current values.
                            // After the substitution above, these are the local participant's
                            // values.
                            if (underlyingPersonInfoIsTheSame)
                            {
                                // Update the Admin DB record with the synchronized values.

                                participantsToUpdate.Add(tempPartInfo);
                            }
                        }
                    }

                    // The key uses ParticipantsComparerForSortedLists, which treats equal
                    // Id_Spirola as equal. A second row with the same Id_Spirola makes Add throw.
                    participantsInAdminDBByCompanyIdAndSpirolaId.Add(tempPartInfo, tempPartInfo);

                }
                }
                finally
                {
                    resultReader.Close();
                    findCmd.Dispose();
                }

                foreach (ParticipantInfoBasic partToUpdate in participantsToUpdate)
                {
                    UpdateParticipant(spirolaDBConnection, partToUpdate, ParticipantsTableColumns.FirstName | ParticipantsTableColumns.LastName | ParticipantsTableColumns.MiddleName
                        | ParticipantsTableColumns.Sex | ParticipantsTableColumns.Race | ParticipantsTableColumns.DateOfBirth);
                }

                // Select the unsynchronized participants from the local list and from the list based on Admin DB search
                // by step-wise comparison of the last found item from the particpants based on the Admin DB search 
                // with the next unsynchronized Spirometry DB participant.


                ParticipantInfoBasic participantInAdmindDBPart = null;
                ParticipantInfoBasic participantInSpirometryDBPart = null;

                SortedDictionary<ParticipantInfoBasic, ParticipantInfoBasic>.Enumerator participantsFromAdminDBEnumerator = default(SortedDictionary<ParticipantInfoBasic, ParticipantInfoBasic>.Enumerator);
                IEnumerator<ParticipantInfoBasic> participantsInSpirometryDBtoSynchWithEnum = null;

                participantsFromAdminDBEnumerator = participantsInAdminDBByCompanyIdAndSpirolaId.GetEnumerator();

                // From here on, two sorted sequences are merged: the DB participants and the local
                // participants that were not matched and pass the filter. Each loop pass emits
                // whichever of the two current items sorts first.
                if (participantsFromAdminDBEnumerator.MoveNext())
                {
                    participantInAdmindDBPart = participantsFromAdminDBEnumerator.Current.Value;
                }
               

                if (participantsInSpirometryDBToSynchWith != null)
                {
                    participantsInSpirometryDBtoSynchWithEnum = participantsInSpirometryDBToSynchWith.GetEnumerator();

                    while (participantsInSpirometryDBtoSynchWithEnum.MoveNext())
                    {
                        ParticipantInfoBasic partInfo = participantsInSpirometryDBtoSynchWithEnum.Current;

                        // Only unmatched local participants that pass the same filter as the SQL
                        // query join the merge. Matched ones were already emitted as DB rows.
                        if (!partInfo.TempCheckFlag && ParticipantShouldBeSelected(participantInfoFilter, partInfo))
                        {                                                               
                            participantInSpirometryDBPart = partInfo;
                            break;
                        }
                    }
                }

                while (participantInAdmindDBPart!=null || participantInSpirometryDBPart != null)
                {
                    bool useParticipantFromAdminDB = false;

                    if (participantInSpirometryDBPart == null)
                    {
                        useParticipantFromAdminDB = true;
                    }
                    else if (participantInAdmindDBPart != null)
                    {                            
                        // The merge assumes the local collection is enumerated in the same order
                        // this comparer defines. Otherwise the output is not fully sorted.
                        if (ParticipantsComparer.Comparer.Compare(participantInSpirometryDBPart, participantInAdmindDBPart) > 0)
                        {
                            //Use record from the Admin DB because it preceedes the record from the new participant collection.
                            useParticipantFromAdminDB = true;
                        }
                    }

                    if (useParticipantFromAdminDB)
                    {                            
                        loadedParticipants.Add(participantInAdmindDBPart);                            

                        if (participantsFromAdminDBEnumerator.MoveNext())
                        {
                            participantInAdmindDBPart = participantsFromAdminDBEnumerator.Current.Value;
                        }
                        else
                        {
                            participantInAdmindDBPart = null;
                        }
                    }
                    else
                    {
                        ParticipantInfoBasic participantInfoToUse;

                        // Without a creator, participantInfoType is ParticipantInfoBasic, so every
                        // local participant is used as it is.
                        if (participantInfoCreator == null || participantInfoType.IsAssignableFrom(participantInSpirometryDBPart.GetType()))
                        {
                            //Use current participant, because it is already of the required participant type.
                            participantInfoToUse = participantInSpirometryDBPart;
                        }
                        else
                        {
                            // PartInfoCreator should be used for the creation of a new participant type.

                            participantInfoToUse = participantInfoCreator(string.Empty);
                            // The copy keeps the creator's runtime type while taking over the
                            // local participant's values.
                            participantInfoToUse.CopyParticipantInfoFrom(participantInSpirometryDBPart);
                        }

                        participantInfoToUse.ExistsInSpirometryDB = true;
                        loadedParticipants.Add(participantInfoToUse);
                        
                        
                        participantInSpirometryDBPart = null;
                        // This enumerator is never null here, because a local participant can only
                        // be current when the local collection was given.
                        while (participantsInSpirometryDBtoSynchWithEnum.MoveNext())
                        {
                            ParticipantInfoBasic partInfo = participantsInSpirometryDBtoSynchWithEnum.Current;

                            if (!partInfo.TempCheckFlag && ParticipantShouldBeSelected(participantInfoFilter, partInfo))
                            {
                                participantInSpirometryDBPart = partInfo;
                                break;
                            }
                        }

                        
                    }
                }
            }

        }

        #region Special methods for loading participants, synching the Admin DB

        /// <summary>
        /// Find and return participant info of the participant from the Admin DB that was receveid as input in participantInfo parameter.
        /// If given participant info cannot be found in the Admin DB, new participant is created (inserted to DB) and returned as result.
        /// </summary>
        /// <param name="dbConnectionOptions"></param>
        /// <param name="databaseType"></param>
        /// <param name="participantInfo">Looked-for participant info, query parameters for the Intervention/Interv plan/Quest. Note: intervention/...
        /// record expects read-only values assigned to the property - on returned value Id_Spirola and Id_Company values are automatically updated
        /// to the ones in the Admin DB, in case participant is found or created in the database.
        /// WARNING: ALWAYS TAKE PARTICIPANT INFO FROM THE RETURNED RESULT. IN CASE DB CONNECTION TO THE ADMIN DB IS NULL, participantInfo INPUT PARAMETER AND ITS ID SPIROLA
        /// AND ID COMPANY PROPERTIES MAY BE INVALIDATED, WHICH MEANS THAT THEIR VALUES ARE INVALID.</param>
        /// <param name="partInfoWithAdminDBSynchType">Synchronization type with the Admin DB</param>
        /// <returns></returns>
        public static ParticipantInfoBasic GetParticipantInfoFromAdminDB(DBConnectionOptions dbConnectionOptions, SpirolaDBConnection.DatabaseType databaseType,
            ParticipantInfoBasic participantInfo, PartInfoWithAdminDBSynchType partInfoWithAdminDBSynchType)
        {                                    


            ParticipantInfoBasic result = null;

            SpirolaDBConnection dbConn = null;

            try
            {
                dbConn = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnectionOptions, databaseType);

                result = GetParticipantInfoFromAdminDB(dbConn, participantInfo, partInfoWithAdminDBSynchType);                
            }
            catch (Exception ex)
            {
                // On a handled DB error the caller gets null, the same result as a participant
                // that was not found.
                result = null;

                ExceptionProcessor.ProcessDBOperationError(dbConn, DatabaseOperationType.UpdatingRecords, ex);

            }
            finally
            {
                SpirolaDBConnection.CloseConnection(dbConn);
            }

            return result;
        }

        /// <summary>
        /// Find and return participant info of the participant from the Admin DB that was receveid as input in participantInfo parameter.
        /// If the participant cannot be found, new participant is created in the Admin DB and returned as result (optional behavior).
        /// </summary>        
        /// <param name="spirolaDBConnection">Opened database connection</param>
        /// <param name="participantInfo">Looked-for participant info, query parameters for the Intervention/Interv plan/Quest. Note: intervention/...
        /// record expects read-only values assigned to the property - on returned value Id_Spirola and Id_Company values are automatically updated
        /// to the ones in the Admin DB, in case participant is found or created in the database.
        /// WARNING: ALWAYS TAKE PARTICIPANT INFO FROM THE RETURNED RESULT. IN CASE DB CONNECTION TO THE ADMIN DB IS NULL, participantInfo INPUT PARAMETER AND ITS ID SPIROLA
        /// AND ID COMPANY PROPERTIES MAY BE INVALIDATED, WHICH MEANS THAT THEIR VALUES ARE INVALID.</param>
        /// <param name="partInfoWithAdminDBSynchType">Synchronization type with the Admin DB</param>
        /// <returns></returns>
        public static ParticipantInfoBasic GetParticipantInfoFromAdminDB(SpirolaDBConnection spirolaDBConnection, 
            ParticipantInfoBasic participantInfo, PartInfoWithAdminDBSynchType partInfoWithAdminDBSynchType)
        {           
            long? id_Spirola = null;
            string id_Company = null;
            string firstName = null;
            string lastName = null;
            string middleName = null;
            int? yearOfBirth = null;

            // A positive ID is searched on its own. Otherwise the search uses company ID, year of
            // birth, first name and last name. The middle name is never used.
            if (participantInfo.Id_Spirola>0)
            {
                id_Spirola = participantInfo.Id_Spirola;
            }
            else
            {
                id_Company = participantInfo.Id_Company;

                if (participantInfo.DateOfBirth.HasValue)
                {
                    yearOfBirth = participantInfo.DateOfBirth.Value.Year;
                }

                firstName = participantInfo.FirstName;
                lastName = participantInfo.LastName;
            }

            ParticipantInfosList<ParticipantInfoBasic> participantsFound= new ParticipantInfosList<ParticipantInfoBasic>(false, 2, false);            
            ParticipantInfoBasic foundParticipant = null;

            bool participantFoundInAdminDB=false;
            bool partInfoTheSame=false;

            ParticipantInfosList<ParticipantInfoBasic> participantsInSpirometryDBToSynchWith = null;
            
            // Adding the participant to a one-item local collection makes the search match it
            // against DB rows and write the synchronized values back.
            if (partInfoWithAdminDBSynchType != PartInfoWithAdminDBSynchType.None)
            {
                //Limit selection of the participants only to the entered participant info, because synchronization with the Admin DB is required.
                participantsInSpirometryDBToSynchWith = new ParticipantInfosList<ParticipantInfoBasic>(false, 1, false);
                participantsInSpirometryDBToSynchWith.AddSorted(participantInfo);           
            }

            // Exact matches are used, and rows with missing values are included, so blank DB
            // fields do not hide a candidate.
            FindParticipantInfosInAdminDB(spirolaDBConnection, id_Spirola, id_Company, firstName, lastName, middleName,
                    yearOfBirth, true, true, true, participantsInSpirometryDBToSynchWith, participantsFound, null);

            if (id_Spirola.HasValue && participantsFound.Count == 0)
            {                
                //Based on the ID Spirola value no matching participant info is found, so the search is repeated
                //with the other values of the received participant info instead of the ID Spirola.

                participantInfo.Id_Spirola = -participantInfo.Id_Spirola;

                if (participantInfo.DateOfBirth.HasValue)
                {
                    yearOfBirth = participantInfo.DateOfBirth.Value.Year;
                }

                // The retry passes no ID and no middle name, and uses the participant's own fields
                // rather than the locals that were left empty in the ID branch.
                FindParticipantInfosInAdminDB(spirolaDBConnection, null, participantInfo.Id_Company, participantInfo.FirstName, participantInfo.LastName, null,
                        yearOfBirth, true, true, true, participantsInSpirometryDBToSynchWith, participantsFound, null);
            }

            foreach (ParticipantInfoBasic partInfo in participantsFound)
            {
                // Only rows with a positive stored ID are accepted. The first one that relates to
                // the same person wins.
                if (partInfo.Id_Spirola > 0 && ParticipantInfoBasic.ParticipantInfosRelateToSamePerson(participantInfo, partInfo, true, out participantFoundInAdminDB, out partInfoTheSame))
                {
                    //Participant is already in the Admin DB  
                    
                    foundParticipant = partInfo;                                            
                    break;
                }
            }

            // A new row is inserted only for SynchronizeWithExistingRecordOrCreateNew. For the
            // other sync types a participant that was not found results in null.
            if (foundParticipant ==null && partInfoWithAdminDBSynchType == PartInfoWithAdminDBSynchType.SynchronizeWithExistingRecordOrCreateNew)
            {                             
                
                try
                {                    
                    if (participantInfo.Id_Spirola < 0)
                    {
                        participantInfo.Id_Spirola = -participantInfo.Id_Spirola;
                    }

                    //Participant could not be found in the DB - new participant should be created

                    InsertParticipant(spirolaDBConnection, participantInfo);

                    foundParticipant = participantInfo;
                    
                }
                finally
                {
                                        
                    // This block also runs when InsertParticipant throws. In that case the ID is
                    // negated again, so the object cannot be used to update or create a DB record.
                    if (foundParticipant == null)
                    {
                        //In case participant was not found or inserted in the Admin DB, participantInfo object represents a find-only criteria
                        // or new participant info, not marching the existing one.
                        // It should not be operational anymore - for example it should not be used to update or create a new DB record, because it represents an invalid user input.
                        // To prevent this, the Id_Spirola of the participantInfo is changed to negative value.                        
                        participantInfo.Id_Spirola = -participantInfo.Id_Spirola;                        
                    }
                }
            }

            return foundParticipant;
        }
        #endregion

        #endregion


        /// <summary>
        /// Filter for participants used in: 
        /// 1) from the admin DB: select participants from admin db (participants & interventions)
        /// 2) from the local list of recently modified participants
        /// 
        /// Value Null bound to a defined filter parameter (property) means that any participant info is OK and can be selected.
        /// </summary>
        public class ParticipantInfoFilter
        {            
           

            #region Filter properties


            protected String _idCompany;
            protected String _firstName;
            protected String _lastName;
            protected String _middleName;

            protected Boolean _includeRecordsWithMissingColValues = false;
            /// <summary>
            /// Exact matching is the default. Partial matching must be requested explicitly.
            /// </summary>
            protected Boolean _getOnlyExactMaches = true;

            #endregion


            #region Filter properties

            /// <summary>
            /// Filter values are trimmed and upper-cased, and blank input becomes null. For
            /// example, "  smi " becomes "SMI". ParticipantShouldBeSelected relies on this when it
            /// upper-cases only the record side.
            /// </summary>
            protected string GenerateFilterValue(string value)
            {
                if (value != null)
                {
                    value = value.Trim().ToUpper();

                    if (value == String.Empty)
                        return null;
                    else
                        return value;

                }
                else
                {
                    return null;
                }
            }

            public string IdCompany
            {
                get { return _idCompany; }
                set
                {

                    _idCompany = GenerateFilterValue(value);

                }

            }

            public string FirstName
            {
                get { return _firstName; }
                set
                {

                    _firstName = GenerateFilterValue(value);

                }
            }

            public string LastName
            {
                get { return _lastName; }
                set
                {

                    _lastName = GenerateFilterValue(value);

                }
            }

            public string MiddleName
            {
                get { return _middleName; }
                set
                {

                    _middleName = GenerateFilterValue(value);
                }
            }



            public Boolean IncludeRecordsWithMissingColValues
            {
                get { return _includeRecordsWithMissingColValues; }
                set { _includeRecordsWithMissingColValues = value; }
            }

            public Boolean GetOnlyExactMaches
            {
                get { return _getOnlyExactMaches; }
                set { _getOnlyExactMaches = value; }
            }
            #endregion

        }


        #region Definitions of some types needed for managing comparsion of participant info objects

        /// <summary>
        /// Comparer for ParticipantInfoBasic objects used in sorted collections of participants.
        /// </summary>
        protected class ParticipantsComparerForSortedLists : IComparer<ParticipantInfoBasic>
        {
            protected static ParticipantsComparerForSortedLists _comparer = new ParticipantsComparerForSortedLists();

            public static ParticipantsComparerForSortedLists Comparer
            {
                get { return _comparer; }
            }
            #region IComparer<ParticipantInfoBasic> Members

            public int Compare(ParticipantInfoBasic participant1, ParticipantInfoBasic participant2)
            {                
                // Equal Id_Spirola means the same key, whatever the company IDs. Otherwise items
                // are ordered by company ID, then by Id_Spirola.
                long result = participant1.Id_Spirola - participant2.Id_Spirola;

                if (result == 0)
                    return 0;

                long companyResult;

                // long.MinValue in Id_Company_Numeric is treated as "not numeric". Only when both
                // IDs are numeric are they compared by value, so "9" comes before "10". Otherwise
                // they are compared as strings, ignoring case.
                if (participant1.Id_Company_Numeric > long.MinValue && participant2.Id_Company_Numeric > long.MinValue)
                {
                    companyResult = participant1.Id_Company_Numeric - participant2.Id_Company_Numeric;
                                                        
                    if (companyResult != 0)
                        return companyResult > 0 ? 1 : -1;
                }
                else
                {
                    companyResult = StringComparer.CurrentCultureIgnoreCase.Compare(participant1.Id_Company, participant2.Id_Company);

                    if (companyResult != 0)
                        return companyResult > 0 ? 1 : -1;
                }                                
                               
                // This is reached only when the company IDs are equal. The sign of the Id_Spirola
                // difference then decides the order.
                return result > 0 ? 1 : -1;
            }


            #endregion
        }

        #endregion


        #region Definitions of some types used for loading

       
        /// <summary>
        /// Participant information latelied to the Admin DB - checked and or synchronized.
        /// </summary>
        public enum PartInfoWithAdminDBSynchType
        {
            /// <summary>
            /// Participant info record is not synchronized with Admin DB based on this search.
            /// </summary>
            None=0,
            /// <summary>
            /// Synchronize participant info with existing record in Admin DB only, don't create a new record in the Admin DB
            /// </summary>
            SynchronizeWithExistingRecordOnly=1, 
            /// <summary>
            /// Participant info record should be updated or new record should be created automatically in the Admin DB.
            /// </summary>
            SynchronizeWithExistingRecordOrCreateNew=2
        }


        /// <summary>
        /// Represents the delegate to the function that will create new participant info object based on received company ID - this 
        /// mechanism is used to creatd different views for lists showing participant info
        /// </summary>
        /// <param name="partId_Company">Id company to be set to the created part info</param>
        /// <returns></returns>
        public delegate ParticipantInfoBasic CreateParticipantInfoDelegate(string partId_Company);
        #endregion
    }
}
