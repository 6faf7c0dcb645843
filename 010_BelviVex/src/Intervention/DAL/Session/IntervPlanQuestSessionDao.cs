/*
 * Reads and writes sessions that group participants' intervention plans or questionnaires. It
 * loads session records, loads the plans or questionnaires listed for a session, saves a session
 * and its member rows, exports a session's included items to a new MS Access file, and imports the
 * values filled in there back into the main admin database. Nearly every entry point first calls
 * PlansQuestTablesInfo.SetTableAndColumnNames, so the table and column names pasted into the SQL
 * text depend on whether plans or questionnaires were selected last. Errors go to
 * ExceptionProcessor and come back as false or null. The import keeps its schemas, current items,
 * connection and category ids in private static fields: TransferAllIntervPlansQuestToMainAdminDB
 * sets them, TransferPlanQuestToMainInterventionsDB and TransferredCategorySchemaProcessor read
 * them, and the outer method's finally block clears them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using SpirolaDataProviderBase.DB;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;
using System.Drawing;

using BelviVex.DB;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Participant.BOL;
using BelviVex.Settings;

using Microsoft.Win32.SafeHandles;
using Base_Lib.UserControls;
using Base_Lib.DB;
using Base_Lib;
using Base_Lib.ExceptionHandling;
using Base_Lib.Printing;
using HelperDBFunctions = BelviVex.DB.HelperDBFunctions;


namespace BelviVex.Intervention.DAL.Session
{
    /// <summary>
    /// Holds only static methods, plus two nested types. Any work that needs plan or questionnaire
    /// table names must follow a SetTableAndColumnNames call made for the matching kind, because
    /// those names are shared process-wide.
    /// </summary>
    public class IntervPlanQuestSessionDao
    {
        #region private static fields

        /// <summary>
        /// Timestamp taken once when an import starts. Every item transferred in that run gets this
        /// same value as its completion date, both in the admin database and on the in-memory list
        /// item.
        /// </summary>
        private static DateTime _dbOperationDate;
        /// <summary>
        /// Session id of the running import. The final UPDATE uses it to mark the session as
        /// Received in the admin database.
        /// </summary>
        private static Int64 _sessionId;
        /// <summary>
        /// Connection that the current import step works on. It is switched between the requests
        /// file and the admin database before each load or save, and set to null in the import's
        /// finally block.
        /// </summary>
        private static SpirolaDBConnection _spirolaDBConnection_Curr;

        /// <summary>
        /// Schema loaded from the received requests file with the session's own requests type.
        /// TransferredCategorySchemaProcessor looks up source values in it by category schema id.
        /// </summary>
        private static IntervPlanQuestSchema _planQuestSchema_Src;
        /// <summary>
        /// Schema loaded from the admin database with the broadest type: all categories for plans,
        /// questionnaire requests for questionnaires. Its level-1 children are walked to copy
        /// values in.
        /// </summary>
        private static IntervPlanQuestSchema _planQuestSchema_Dest;
        /// <summary>
        /// Per-item source and destination objects. Each call of
        /// TransferPlanQuestToMainInterventionsDB creates them anew, bound to the two shared
        /// schemas above.
        /// </summary>
        private static IntervPlanQuest _planQuest_Src;
        private static IntervPlanQuest _planQuest_Dest;

        /// <summary>
        /// Level-1 category schema ids whose values an import copies. For plans they come from
        /// GetIdsOfLevel1CategorySchemas for the requests type; for questionnaires they are all
        /// level-1 children of the destination root.
        /// </summary>
        private static List<Int64> _idsOfTransferredLevel1CategorySchemas;
        #endregion private static fields



        /// <summary>
        /// Opens a connection, delegates to the connection-based overload, and always closes the
        /// connection in finally. When reading the admin database, a positive sessionIdToLoad
        /// narrows the result to that session. When reading a requests file the id is dropped, so
        /// the overload's TOP 1 query returns only the oldest session of the manager's requests
        /// type. On any exception the error is reported and null is returned.
        /// </summary>
        public static IntervPlansQuestSessionsGridViewDataSource LoadSessionsInfos(bool loadFromMainAdminDB, AbstrIntervPlanQuestSessionManager sessionManager, Int64? sessionIdToLoad)
        {
            SpirolaDBConnection spirolaDBConnection = null;
            try
            {
                SpirolaDBConnection.DatabaseType connDatabaseType;
                if (loadFromMainAdminDB)
                    connDatabaseType = SpirolaDBConnection.DatabaseType.SpirolaAdminDB;
                else
                {
                    //ignore sessionIdToLoad - should be reset as a safety procedure in requests/question viewers
                    sessionIdToLoad = null;
                    // Every requests type except QuestionnaireRequests maps to the intervention
                    // plans requests database. That includes safety, lifestyle and all-categories
                    // sessions.
                    connDatabaseType = sessionManager.SessionRequestsType != SessionRequestsType.QuestionnaireRequests ? SpirolaDBConnection.DatabaseType.IntervPlansDB : SpirolaDBConnection.DatabaseType.QuistionnairesDB;
                }
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(sessionManager.SessionDBConnectionOptions, connDatabaseType, true, false);
                return LoadSessionsInfos(spirolaDBConnection, sessionManager, sessionIdToLoad);
            }
            catch (Exception exc)
            {
                // spirolaDBConnection is still null here if OpenSpirolaDBConnection itself threw,
                // and it is passed on in that state.
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.DatabaseOperationGeneral, exc, false);
                return null;
            }
            finally
            {
                // Runs after both the normal return and the null return of the catch block, so the
                // connection opened above is not left open by either path.
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }



        /// <summary>
        /// Validates a received requests file and builds the manager for it. The connection's
        /// expected database type picks plan or questionnaire names. The session table is searched
        /// under its current name, then under the "tbl"-prefixed name, and it must hold exactly one
        /// row. That row's RequestsType is turned into the enum and handed to createSessionManager
        /// together with the file's connection options. Finally the session row is reloaded through
        /// LoadSessionsInfos. There is no catch block here, so parse and cast errors reach the
        /// caller. sessionManager stays null if validation fails.
        /// </summary>
        public static IntervPlanQuestSessionInfo LoadSessionInfoFromRequestsDB(SpirolaDBConnection spirolaDBConnection, AbstrIntervPlanQuestSessionManager.CreateSessionIntervPlanQuestManagerDelegate createSessionManager, out AbstrIntervPlanQuestSessionManager sessionManager)
        {
            sessionManager = null;
            // This default is replaced by the parsed RequestsType below. It only stands if the
            // enum lookup fails and the following throw does not leave the method.
            SessionRequestsType requestsType = SessionRequestsType.QuestionnaireRequests;
            string sessionTableName = null;
            bool tableNameInvalid = false;
            bool columnValuesInvalid = false;
            
            //set table names for session and plan/quest tables
            if (spirolaDBConnection.ExpectedDatabaseType == SpirolaDBConnection.DatabaseType.IntervPlansDB)
            {
                PlansQuestTablesInfo.SetTableAndColumnNames(true);
            }
            else if (spirolaDBConnection.ExpectedDatabaseType == SpirolaDBConnection.DatabaseType.QuistionnairesDB)
            {
                PlansQuestTablesInfo.SetTableAndColumnNames(false);
            }
            else
                tableNameInvalid = true;

            
            //load session record - from new or (if not found) from old table name  
            DataTable dataTable = null;

            // Read even when the database type was rejected. In that case it holds whatever names
            // the last SetTableAndColumnNames call left, but the warning then does not print it.
            sessionTableName = PlansQuestTablesInfo.PlanQuestSessionsTable.TableName;
            if (!tableNameInvalid)
            {
                // Lists the tables of the file so the session table name can be checked before any
                // SELECT touches it.
                DatabaseTableInfosList tableInfos = HelperDBFunctions.GetListOfDatabaseObjectsInOleDB(spirolaDBConnection, true, false, sessionTableName, false);
                if (!tableInfos.ContainsTable(sessionTableName))
                {
                    // Older files name the table with a "tbl" prefix. With a current name X, the
                    // second try is "tblX", and the later comparison against X switches
                    // LoadSessionsInfos to that prefixed name.
                    sessionTableName = "tbl" + sessionTableName;
                    if (!tableInfos.ContainsTable(sessionTableName))
                    {
                        // Neither name exists, so the current name is restored. The warning below
                        // then names the table the user should provide.
                        sessionTableName = PlansQuestTablesInfo.PlanQuestSessionsTable.TableName;
                        columnValuesInvalid = true;
                    }
                }

                if (!columnValuesInvalid)
                {
                    // Only the two columns needed for validation are read. Zero rows, several
                    // rows, or a null result all mark the file invalid.
                    dataTable = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, "SELECT SessionId, RequestsType FROM " + sessionTableName);
                    if (dataTable == null || dataTable.Rows.Count != 1)
                        columnValuesInvalid = true;
                }
            }

            if (tableNameInvalid || columnValuesInvalid)
            {
                // The warning text differs for the two failure kinds. A bad database type points
                // the user at the DatabaseInfo table; a bad or absent session table names that
                // table.
                StringBuilder messageBuilder = new StringBuilder(2000);
                messageBuilder.Append("The database ");
                messageBuilder.Append(spirolaDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
                messageBuilder.Append(" is not a valid database!");
                messageBuilder.Append(Environment.NewLine);
                if (tableNameInvalid)
                {
                    messageBuilder.Append("-Please make sure that table 'DatabaseInfo' has exactly one record and the value of the column 'DB_TYPE_ID' is either 633832505484317247 (for intervention requests) or 633832505484317248 (for questionnaire requests)!");
                }
                else
                {
                    messageBuilder.Append("-Please make sure that table '");
                    messageBuilder.Append(sessionTableName);
                    messageBuilder.Append("' has exactly one record!");
                }
                CustomMessageBox.Show(messageBuilder.ToString(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The lines after this read dataTable.Rows[0], so this call is relied on to leave
                // the method once the warning has been shown.
                ExceptionProcessor.ThrowNoErrorMessageException();
            }

            int requestsTypeAsInt;
            
            // A non-numeric or empty RequestsType throws FormatException straight to the caller,
            // because this method has no catch.
            requestsTypeAsInt = int.Parse(dataTable.Rows[0]["RequestsType"].ToString());
            // A null result means the integer is not a defined SessionRequestsType value, and it
            // is handled the same way as an invalid table.
            object requestsTypeAsObject = HelperFunctions.GetEnumValue(requestsTypeAsInt, typeof(SessionRequestsType));
            if (requestsTypeAsObject == null)
            {
                CustomMessageBox.Show("The value of column 'RequestsType' in table '" + sessionTableName + "' is invalid!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ExceptionProcessor.ThrowNoErrorMessageException();
            }
            else
                requestsType = (SessionRequestsType)requestsTypeAsObject;
            
            
            // The manager is built for the type stored in the file and points at the file's own
            // connection options, so later loads and saves for this session go to the requests
            // file.
            sessionManager = createSessionManager(requestsType, spirolaDBConnection.DatabaseInfo.DBConnectionOptions);
            // The last argument is true only when the found name differs, ignoring case, from the
            // current name, which is the "tbl" case. The connection is not an admin connection, so
            // the query uses TOP 1 with no session filter, and at most one session comes back: the
            // oldest by DateCreated.
            IntervPlansQuestSessionsGridViewDataSource sessionsInfo = LoadSessionsInfos(spirolaDBConnection, sessionManager, null, 
                string.Compare(sessionTableName, PlansQuestTablesInfo.PlanQuestSessionsTable.TableName, true) != 0);
            if (sessionsInfo != null && sessionsInfo.Count > 0)
                return sessionsInfo[0];
            else
                return null;

        }

        /// <summary>
        /// Uses the current, unprefixed session table name.
        /// </summary>
        protected static IntervPlansQuestSessionsGridViewDataSource LoadSessionsInfos(SpirolaDBConnection spirolaDBConnection, AbstrIntervPlanQuestSessionManager sessionManager, Int64? sessionIdToLoad)
        {
            return LoadSessionsInfos(spirolaDBConnection, sessionManager, sessionIdToLoad, false);
        }

        /// <summary>
        /// Builds one SELECT on the session table, filtered by the manager's requests type and by a
        /// positive session id if one is given, and ordered by DateCreated ascending. On the admin
        /// database every matching row is read; on any other database only the first. Each row
        /// becomes an IntervPlanQuestSessionInfo bound to sessionManager and is added to a new grid
        /// data source. It returns null only when GetDataTable returns null. An empty table gives
        /// an empty source.
        /// </summary>
        protected static IntervPlansQuestSessionsGridViewDataSource LoadSessionsInfos(SpirolaDBConnection spirolaDBConnection, AbstrIntervPlanQuestSessionManager sessionManager, Int64? sessionIdToLoad, bool useOldPlansQuestTableName)
        {
            //set table names for session and plan/quest tables
            PlansQuestTablesInfo.SetTableAndColumnNames(sessionManager.SessionRequestsType != SessionRequestsType.QuestionnaireRequests);


            // With useOldPlansQuestTableName true and a current name X, the query reads from
            // "tblX".
            string sessionTableName = (useOldPlansQuestTableName ? "tbl" : string.Empty) + PlansQuestTablesInfo.PlanQuestSessionsTable.TableName;

            IntervPlansQuestSessionsGridViewDataSource sessionsInfoInMainAdminDB = new IntervPlansQuestSessionsGridViewDataSource(sessionManager);
            StringBuilder queryBuilder = new StringBuilder(2000);
            queryBuilder.Append("SELECT ");
            // The admin database holds many sessions, while a requests file is expected to carry
            // one. TOP 1 together with the ascending order picks the oldest one there.
            if(spirolaDBConnection.ExpectedDatabaseType == SpirolaDBConnection.DatabaseType.SpirolaAdminDB)                
                queryBuilder.Append(" * FROM ");
            else
                queryBuilder.Append(" TOP 1 * FROM ");
            queryBuilder.Append(sessionTableName);
            queryBuilder.Append(" WHERE RequestsType=");
            // The enum's integer value goes straight into the SQL text, so stored RequestsType
            // values must match the enum's numbering.
            queryBuilder.Append((int)sessionManager.SessionRequestsType);
            // A null id, 0 or a negative value such as -1 adds no SessionId condition. Only a
            // positive id restricts the result to that one session.
            if (sessionIdToLoad != null && sessionIdToLoad > 0)
            {
                queryBuilder.Append(" AND SessionId=");
                queryBuilder.Append(sessionIdToLoad);
            }
            queryBuilder.Append(" ORDER BY DateCreated ASC");
            DataTable sessionInfosTable = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, queryBuilder.ToString());
            if(sessionInfosTable == null)
                return null;

                // Declared outside the loop, but each row assigns every one of them before the
                // constructor call. Failed Byte.TryParse calls set status to 0, and null dates
                // come from the as-casts, so no value carries over from the previous row.
                IntervPlanQuestSessionInfo intervPlansQuestSessionInfo = null;
            string description = null;
            byte status = 0, statusAtWorksite = 0;
            Int64 worksiteId = -1;
            DateTime? dateCreated = null, dateLastModified = null, dateRangeStart = null, dateRangeEnd = null;
            foreach (DataRow dataRow in sessionInfosTable.Rows)
            {
                Int64 sessionId;
                if (!Int64.TryParse(dataRow["SessionId"].ToString(), out sessionId))
                {
                    continue; //exception should have been thrown by GetDataTable to let the user know that data could not be loaded properly. 
                }

                // A DBNull description makes this cast throw InvalidCastException. The whole load
                // then fails instead of skipping the row.
                description = (string)dataRow["Description"];
                Byte.TryParse(dataRow["Status"].ToString(), out status);
                Byte.TryParse(dataRow["StatusAtWorksite"].ToString(), out statusAtWorksite);
                // DBNull is not a DateTime, so as DateTime? yields null for empty date columns
                // instead of throwing.
                dateCreated = dataRow["DateCreated"] as DateTime?;
                dateLastModified = dataRow["DateLastModified"] as DateTime?;
                dateRangeStart = dataRow["DateRangeStart"] as DateTime?;
                dateRangeEnd = dataRow["DateRangeEnd"] as DateTime?;

                intervPlansQuestSessionInfo = new IntervPlanQuestSessionInfo(sessionManager, sessionId, description, status, statusAtWorksite, dateCreated, dateLastModified, dateRangeStart, dateRangeEnd);
                // DBNull.ToString() gives an empty string, TryParse fails, and the session gets a
                // null WorksiteId.
                if (Int64.TryParse(dataRow["WorksiteId"].ToString(), out worksiteId))
                    intervPlansQuestSessionInfo.WorksiteId = worksiteId;
                else
                    intervPlansQuestSessionInfo.WorksiteId = null;
                sessionsInfoInMainAdminDB.Add(intervPlansQuestSessionInfo);
            }

            return sessionsInfoInMainAdminDB;
        }
        

        /// <summary>
        /// Passes null as the target list, so the manager's own grid data source is refilled.
        /// </summary>
        public static bool LoadSessionIntervPlansQuest(AbstrIntervPlanQuestSessionManager plansQuestSessionManager, bool isLoadingFromAdminDB, IntervPlansQuestToLoad plansQuestToLoad)
        {
            return LoadSessionIntervPlansQuest(plansQuestSessionManager, isLoadingFromAdminDB, plansQuestToLoad, null);
        }
        /// <summary>
        /// Refills a list with the plans or questionnaires that match plansQuestToLoad. The steps
        /// are: pick the target list and database, copy the current items aside, build one joined
        /// SELECT over session members, plan/questionnaire rows, comments and participants, add a
        /// WHERE clause for the chosen mode, then build one object per row. Rows are sorted by
        /// participant and creation date, and each participant's info is built once and shared. It
        /// returns true on success. On any exception the copied items are put back, the error is
        /// reported, and it returns false.
        /// </summary>
        public static bool LoadSessionIntervPlansQuest(AbstrIntervPlanQuestSessionManager plansQuestSessionManager, bool isLoadingFromAdminDB, IntervPlansQuestToLoad plansQuestToLoad,
            IntervPlanQuestDataSource_OLD filledDataSourse)
        {
            //set table and column names
            PlansQuestTablesInfo.SetTableAndColumnNames(plansQuestSessionManager.IsIntervPlansSessionManager);
            SpirolaDBConnection spirolaDBConnection = null;
            IntervPlanQuest[] incomingItems = null;
            try
            {
                int i;
                IntervPlanQuestSessionInfo intervPlansQuestSessionInfo = plansQuestSessionManager.SessionInfo;
                // A null target means the manager's grid list, which is what the three-argument
                // overload relies on.
                if (filledDataSourse == null)
                    filledDataSourse = plansQuestSessionManager.IntervPlansQuestGridViewDataSource;

                // An admin load uses the admin database; otherwise the manager's kind picks the
                // plans or questionnaire requests database.
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(plansQuestSessionManager.SessionDBConnectionOptions,
                    isLoadingFromAdminDB ? SpirolaDBConnection.DatabaseType.SpirolaAdminDB : plansQuestSessionManager.IsIntervPlansSessionManager ? SpirolaDBConnection.DatabaseType.IntervPlansDB : SpirolaDBConnection.DatabaseType.QuistionnairesDB, true, false);

                //make a backup of already stored items, since adding can fail in the middle
                incomingItems = new IntervPlanQuest[filledDataSourse.Count];
                // The copy is taken before the list is touched, so a failed load can restore
                // exactly what was shown before. Items that are not IntervPlanQuest objects are
                // stored as null by the as-cast.
                for (i = 0; i < filledDataSourse.Count; i++)
                {
                    incomingItems[i] = filledDataSourse[i] as IntervPlanQuest;
                }
                // Reset is called before the new rows are appended, and again in the catch block
                // before the copy is re-added.
                filledDataSourse.Reset();

                StringBuilder queryBuilder = new StringBuilder(5000);
                // Participant text columns are trimmed in SQL and given fixed aliases. The row
                // loop below reads only these aliases, never the raw column names.
                queryBuilder.Append("SELECT Participants.ParticipantId_Spirola as ParticipantId_Spirola, Trim(Participants.ParticipantId_Company) as ParticipantId_Company,");
                queryBuilder.Append("Trim(Participants.FirstName) as ParticipantFirstName,");
                queryBuilder.Append("Trim(Participants.MiddleName) as ParticipantMiddleName,");
                queryBuilder.Append("Trim(Participants.LastName) as ParticipantLastName,");
                queryBuilder.Append("Participants.DateOfBirth as ParticipantDateOfBirth,");
                // The id and creation-date column names differ between plan and questionnaire
                // tables, so they are taken from PlansQuestTablesInfo. The id is aliased as
                // PlanQuestId to give the loop one name to read.
                queryBuilder.Append("PlanQuestTable.");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                queryBuilder.Append(" as PlanQuestId ");
                queryBuilder.Append(",PlanQuestTable.Comments ");
                queryBuilder.Append(",PlanQuestTable.");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.DateCreated_ColName);
                queryBuilder.Append(", PlanQuestTable.DateCompleted");
                queryBuilder.Append(", PlanQuestTable.DateToBeCompleted");
                // Safety and lifestyle date columns exist only on plan tables. QuestToBeCompleted
                // is selected only for safety requests, because only then does the inner SELECT
                // below join it in.
                if (plansQuestSessionManager.IsIntervPlansSessionManager)
                {
                    queryBuilder.Append(", PlanQuestTable.DateCompleted_Safety");
                    queryBuilder.Append(", PlanQuestTable.DateToBeCompleted_Safety");
                    queryBuilder.Append(", PlanQuestTable.DateCompleted_Lifestyle");
                    queryBuilder.Append(", PlanQuestTable.DateToBeCompleted_Lifestyle");
                    if (plansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                    {
                        queryBuilder.Append(", PlanQuestTable.QuestToBeCompleted ");
                    }
                }
                // IsIncluded and IsCompleted come from the session-member subquery. Under the
                // outer join they are null for plans or questionnaires with no member row.
                queryBuilder.Append(", ");
                queryBuilder.Append("PlansQuestInSession");
                queryBuilder.Append(".IsIncluded ");
                queryBuilder.Append(", ");
                queryBuilder.Append("PlansQuestInSession");
                queryBuilder.Append(".IsCompleted");
                queryBuilder.Append(" FROM ");

                // Without session info there is nothing to filter by, so everything is loaded. A
                // session not yet saved to the database can have no member rows, so a request for
                // its members falls back to the plans or questionnaires created within its date
                // range.
                if (intervPlansQuestSessionInfo == null) //all
                    plansQuestToLoad = IntervPlansQuestToLoad.AllPlansQuest;
                else if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestInCurrSession)
                {
                    if (!intervPlansQuestSessionInfo.SessionExistsInDB)
                        plansQuestToLoad = IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesOfSession;
                }

                // For the two not-in-session modes the member subquery is keyed to -1 instead of
                // the real session. Exclusion is then done by the NOT IN clause further down, and
                // those modes never read IsIncluded or IsCompleted from the join: both are set to
                // false.
                long currSessionId = intervPlansQuestSessionInfo == null ? -1 : intervPlansQuestSessionInfo.SessionId;
                if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestNotInSessionYet || plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesNotInSessionYet)
                    currSessionId = -1;

                // The FROM clause becomes ((member subquery JOIN plan/questionnaire subquery)
                // INNER JOIN Participants). Every join is wrapped in parentheses so that each one
                // nests inside the next.
                queryBuilder.Append(" ((SELECT * FROM  ");
                queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.TableName);
                queryBuilder.Append(" WHERE SessionId=");
                queryBuilder.Append(currSessionId);
                queryBuilder.Append(") PlansQuestInSession  ");
                
                // The inner join keeps only members of the session. The right outer join keeps
                // every plan or questionnaire row, with null member columns where the session has
                // no row for it.
                if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestInCurrSession)    
                    queryBuilder.Append(" INNER JOIN ");
                else
                    queryBuilder.Append(" RIGHT OUTER JOIN ");

                //PlansQuest is defined as a new SELECT that can be LEFT OUTER JOINed with the original select statement for plan questionnaires
                queryBuilder.Append("(SELECT "); //parentheses start
                // The inner SELECT returns all plan/questionnaire columns plus Comments. The
                // comments table is left-joined, so rows without a comment stay in with a null
                // Comments value.
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.TableName);
                queryBuilder.Append(".*, ");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestCommentsTable.TableName);
                queryBuilder.Append(".Comments ");
                if (plansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                {
                    queryBuilder.Append(", QuestToBeCompletedTbl.QuestToBeCompleted ");                        
                }
                queryBuilder.Append(" FROM ");
                // Safety requests add one more join inside this subquery, so one extra opening
                // parenthesis is written here. It is matched by the ")" appended after that join.
                if (plansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                    queryBuilder.Append("(");
                queryBuilder.Append("(");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.TableName);
                queryBuilder.Append(" LEFT OUTER JOIN ");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestCommentsTable.TableName);
                queryBuilder.Append(" ON  ");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.TableName);
                queryBuilder.Append(".");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                queryBuilder.Append("=");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestCommentsTable.TableName);
                queryBuilder.Append(".PlanQuestId)");

                if (plansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                {
                    // The category schema that stores which questionnaire a plan must complete is
                    // read from the template plan schema. Its id becomes the filter of the joined
                    // subquery.
                    Int64 questCategorySchemaId = IntervPlanSchema.TemplateIntervPlanSchema.QuestToBeCompleted_CatSchema.CategorySchemaID;
                    // The loop runs exactly once. Index 0 fixes both the alias of the joined
                    // subquery and the column name it exposes.
                    int numOfInnerJoins = 1;
                    for (int innerJoinId = 0; innerJoinId < numOfInnerJoins; innerJoinId++)
                    {
                        string innerJoinTableName = null;
                        string questColumnName = null;
                        if (innerJoinId == 0)
                        {
                            innerJoinTableName = "QuestToBeCompletedTbl";
                            questColumnName = "QuestToBeCompleted";
                        }

                        // Left-joins the IntervPlanCategory1 rows of that schema, exposing
                        // ListItemId as QuestToBeCompleted and keyed by InterventionPlanId. Plans
                        // without such a row keep a null value, and the row loop then leaves
                        // QuestToBeCompleted unset.
                        queryBuilder.Append(" LEFT OUTER JOIN ");
                        queryBuilder.Append(" (SELECT InterventionPlanId, ListItemId AS ");
                        queryBuilder.Append(questColumnName);
                        queryBuilder.Append(" FROM IntervPlanCategory1 WHERE CategorySchemaId=");
                        queryBuilder.Append(questCategorySchemaId);
                        queryBuilder.Append(") ");
                        queryBuilder.Append(innerJoinTableName);
                        queryBuilder.Append(" ON  ");
                        queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.TableName);
                        queryBuilder.Append(".");
                        queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);                        
                        queryBuilder.Append("=");
                        queryBuilder.Append(innerJoinTableName);
                        queryBuilder.Append(".InterventionPlanId");
                        queryBuilder.Append(")");
                    }
                }

                // Closes the inner SELECT and names it PlanQuestTable. The outer column list, the
                // ON clause and every WHERE condition refer to it by that alias.
                queryBuilder.Append(") PlanQuestTable "); //parentheses end
                queryBuilder.Append(" ON PlansQuestInSession.");
                queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName);
                queryBuilder.Append("=");
                queryBuilder.Append("PlanQuestTable.");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                //PlansQuest was defined as a new SELECT that can be LEFT OUTER JOINed with the original select statement for plan questionnaires

                queryBuilder.Append(") ");
                // The inner join with Participants drops any plan or questionnaire whose
                // ParticipantId has no Participants row, whatever mode was chosen.
                queryBuilder.Append(" INNER JOIN Participants ON ");
                queryBuilder.Append("PlanQuestTable.ParticipantId=Participants.ParticipantId_Spirola");


                StringBuilder whereClause = null;
                // AllPlansQuest gets no WHERE clause. For PlansQuestInCurrSession the builder is
                // created but left empty, because the inner join has already limited the rows.
                if (plansQuestToLoad != IntervPlansQuestToLoad.AllPlansQuest)
                {
                    whereClause = new StringBuilder(5000);
                    if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestInCurrSession)
                    {
                        //all info has to be in PlansQuestInCurrSession table
                    }
                    else
                    {
                        if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesOfSession || plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesNotInSessionYet)
                        {
                            // intervPlansQuestSessionInfo cannot be null here, because a null
                            // session forced AllPlansQuest above. A null date range, though, makes
                            // these casts throw InvalidOperationException, which the catch block
                            // turns into a restored list and false.
                            DateTime dateRangeStart = (DateTime)intervPlansQuestSessionInfo.IntervPlanQuestDateRangeStart;
                            DateTime dateRangeEnd = (DateTime)intervPlansQuestSessionInfo.IntervPlanQuestDateRangeEnd;
                            // The start is moved to midnight of its day: a start at 14:30 becomes
                            // 00:00:00 of the same day, so plans created earlier that day are
                            // included.
                            dateRangeStart = new DateTime(dateRangeStart.Year, dateRangeStart.Month, dateRangeStart.Day, 0, 0, 0);
                            dateRangeEnd = new DateTime(dateRangeEnd.Year, dateRangeEnd.Month, dateRangeEnd.Day, 23, 59, 59);
                            whereClause.Append(" (");
                            whereClause.Append("PlanQuestTable");
                            whereClause.Append(".");
                            whereClause.Append(PlansQuestTablesInfo.PlanQuestTable.DateCreated_ColName);
                            whereClause.Append(">=");
                            // Dates are converted by the admin database query handler into the
                            // literal form its SQL expects.
                            whereClause.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dateRangeStart, true));
                            whereClause.Append(" AND ");
                            whereClause.Append("PlanQuestTable");
                            whereClause.Append(".");
                            whereClause.Append(PlansQuestTablesInfo.PlanQuestTable.DateCreated_ColName);
                            whereClause.Append("<");
                            whereClause.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dateRangeEnd.AddDays(1), true));
                            whereClause.Append(") ");
                        }
                        // Excludes rows already in the session, using the real session id rather
                        // than the -1 used for the join above.
                        if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestNotInSessionYet || plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesNotInSessionYet)
                        {
                            // AND is written only when the date condition is already there, so
                            // PlansQuestNotInSessionYet starts its clause without a leading AND.
                            if (whereClause.Length != 0)
                                whereClause.Append(" AND ");
                            whereClause.Append(" (");
                            whereClause.Append("PlanQuestTable");
                            whereClause.Append(".");
                            whereClause.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                            whereClause.Append(" NOT IN (SELECT ");
                            whereClause.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName);
                            whereClause.Append(" FROM ");
                            whereClause.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.TableName);
                            whereClause.Append(" WHERE SessionId=");
                            whereClause.Append(intervPlansQuestSessionInfo.SessionId);
                            whereClause.Append(" ))");
                        }


                        // For safety or lifestyle sessions, keeps only plans that have a level-1
                        // category row with ListItemId 1 in one of the schemas chosen by
                        // GenerateSQLFilterForLevel1CategorySchemas. The leading AND is always
                        // valid here, because each of the three modes in this branch has already
                        // written a condition.
                        if (plansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests ||
                            plansQuestSessionManager.SessionRequestsType == SessionRequestsType.HealthyLifestyleRequests)
                        {
                            whereClause.Append(" AND ");
                            whereClause.Append("(PlanQuestTable.Id IN ");
                            whereClause.Append(" (SELECT InterventionPlanId FROM IntervPlanCategory1 ");
                            whereClause.Append(" WHERE ListItemId=1 AND ");
                            whereClause.Append(IntervPlanSchema.GenerateSQLFilterForLevel1CategorySchemas(
                                plansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests, "CategorySchemaId"));
                            whereClause.Append(")");
                            whereClause.Append(") ");
                        }
                    }
                }                    
                if (whereClause != null && whereClause.Length != 0)
                {
                    queryBuilder.Append(" WHERE ");
                    queryBuilder.Append(whereClause.ToString());
                }

                // Sorting by participant keeps all rows of one participant together, and then
                // orders each participant's items by creation date.
                queryBuilder.Append(" ORDER BY ParticipantId_Company, ParticipantId_Spirola, ");
                queryBuilder.Append(PlansQuestTablesInfo.PlanQuestTable.DateCreated_ColName);
                // If GetDataTable returns null, the next line throws NullReferenceException. The
                // catch block then restores the saved items and returns false.
                DataTable plansQuestInSessionTable = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, queryBuilder.ToString());

                //set participant's info
                Int64 currParticipantId_Spirola = -1;
                string currParticipantId_company = null;
                ParticipantInfoBasic currPartInfo = null;
                // Caches one ParticipantInfoBasic per ParticipantId_Spirola, so every plan or
                // questionnaire of a participant shares one object and the spirometry lookup below
                // runs only once per participant.
                SortedList<Int64, ParticipantInfoBasic> addedPartInfosList = new SortedList<Int64, ParticipantInfoBasic>(100);
                // The column exists only when the safety-request join above was added, so the
                // check stands in for a requests-type test.
                bool questToBeCompletedColExists = plansQuestInSessionTable.Columns.Contains("QuestToBeCompleted");
                for (i = 0; i < plansQuestInSessionTable.Rows.Count; i++)
                {                        
                    DataRow dataRow = plansQuestInSessionTable.Rows[i];
                    Int64 currPlanQuestId = Int64.Parse(dataRow["PlanQuestId"].ToString());
                    currParticipantId_Spirola = Int64.Parse(dataRow["ParticipantId_Spirola"].ToString());
                    // ParticipantId_Company is cast directly, so a DBNull company id throws
                    // InvalidCastException and fails the whole load.
                    currParticipantId_company = ((string)dataRow["ParticipantId_Company"]).Trim();

                    // Only the first row of each participant builds and caches the info. Later
                    // rows reuse it through TryGetValue.
                    if (!addedPartInfosList.TryGetValue(currParticipantId_Spirola, out currPartInfo))
                    {
                        currPartInfo = new ParticipantInfoBasic(currParticipantId_company);
                        currPartInfo.Id_Spirola = currParticipantId_Spirola;
                        // Null name parts become empty strings, and the completeness check below
                        // tests for exactly that.
                        if (dataRow.IsNull("ParticipantFirstName"))
                            currPartInfo.FirstName = string.Empty;
                        else
                            currPartInfo.FirstName = ((string)dataRow["ParticipantFirstName"]).Trim();
                        if (dataRow.IsNull("ParticipantMiddleName"))
                            currPartInfo.MiddleName = string.Empty;
                        else
                            currPartInfo.MiddleName = ((string)dataRow["ParticipantMiddleName"]).Trim();
                        if (dataRow.IsNull("ParticipantLastName"))
                            currPartInfo.LastName = string.Empty;
                        else
                            currPartInfo.LastName = ((string)dataRow["ParticipantLastName"]).Trim();

                        if (dataRow.IsNull("ParticipantDateOfBirth"))
                            currPartInfo.DateOfBirth = null;
                        else
                            currPartInfo.DateOfBirth = (DateTime)dataRow["ParticipantDateOfBirth"];
                        
                        //check if the info of the participant is loaded from questionnaires requests DB, 
                        //and if the participant is not in spirometry DB yet (participant info not in spirometry DB should always be added)
                        if (currPartInfo.FirstName == string.Empty || currPartInfo.LastName == string.Empty || currPartInfo.DateOfBirth == null)
                        {
                            // Looks up the participant in the current spirometry database by
                            // company id. The match is used only if
                            // ParticipantInfosRelateToSamePerson returns true and its first out
                            // value is also true.
                            ParticipantInfoBasic currPartInfoInSpirometryDB = plansQuestSessionManager.FindParticipantInfoInCurrSpirometryDB(currPartInfo.Id_Company);
                            bool tempCompatibilityParam;
                            bool compatibleParticipantInfo;

                            //use currently entered participant's info instead of submitted participant's info
                            if (currPartInfoInSpirometryDB != null && ParticipantInfoBasic.ParticipantInfosRelateToSamePerson(currPartInfo, currPartInfoInSpirometryDB, true, out tempCompatibilityParam, out compatibleParticipantInfo) && tempCompatibilityParam)
                            {
                                // The spirometry record is first synchronised with the admin
                                // database over this same open connection. It then replaces the
                                // incomplete info for this row and for every later row of the
                                // participant.
                                currPartInfoInSpirometryDB.SynchParticipantInfoWithAdminDB(spirolaDBConnection, true);
                                currPartInfo = currPartInfoInSpirometryDB;
                            }
                        }
                        // Cached under Id_Spirola of the info actually used, which may be the
                        // spirometry record chosen above.
                        addedPartInfosList.Add(currPartInfo.Id_Spirola, currPartInfo);
                    }

                    IntervPlanQuest currPlanQuest = null;
                    IntervPlan currIntervPlan = null;
                    // The manager's kind decides the object type. Only plans carry
                    // QuestToBeCompleted and the separate safety and lifestyle dates.
                    if (plansQuestSessionManager.IsIntervPlansSessionManager)
                    {
                        currIntervPlan = new IntervPlan(currPlanQuestId, currPartInfo);
                        currPlanQuest = currIntervPlan;
                        if (questToBeCompletedColExists)
                        {
                            if (!dataRow.IsNull("QuestToBeCompleted"))
                                currIntervPlan.QuestToBeCompleted = Int64.Parse(dataRow["QuestToBeCompleted"].ToString());
                        }
                    }
                    else
                    {
                        currPlanQuest = new IntervQuestionnaire(currPlanQuestId, currPartInfo);
                    }                        

                    //set dates and comments
                    if (dataRow.IsNull("Comments"))
                        currPlanQuest.Comments = string.Empty;
                    else
                        currPlanQuest.Comments = ((string)dataRow["Comments"]).Trim();
                    // The creation-date column is read under its kind-specific name, because the
                    // SELECT kept that name instead of aliasing it.
                    currPlanQuest.DateCreated = dataRow[PlansQuestTablesInfo.PlanQuestTable.DateCreated_ColName] as DateTime?;
                    currPlanQuest.DateCompleted = dataRow["DateCompleted"] as DateTime?;
                    currPlanQuest.DateToBeCompleted = dataRow["DateToBeCompleted"] as DateTime?;

                    //set status specific dates
                    if (currIntervPlan != null)
                    {
                        // All-categories sessions load none of the part dates. Safety sessions
                        // load the safety pair and lifestyle sessions the lifestyle pair, and the
                        // plan then recalculates its completed and to-be-completed dates for that
                        // category type.
                        if (plansQuestSessionManager.SessionRequestsType != SessionRequestsType.IntervPlanAllCategories)
                        {
                            if (plansQuestSessionManager.SessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                            {
                                currIntervPlan.DateCompleted_Safety = dataRow["DateCompleted_Safety"] as DateTime?;
                                currIntervPlan.DateToBeCompleted_Safety = dataRow["DateToBeCompleted_Safety"] as DateTime?;
                                currIntervPlan.RecaluclateCompletedToBeCompletedDate(IntervPlanCategorySchema.CategoryType.SafetyCategory, false);
                            }
                            else
                            {
                                currIntervPlan.DateCompleted_Lifestyle = dataRow["DateCompleted_Lifestyle"] as DateTime?;
                                currIntervPlan.DateToBeCompleted_Lifestyle = dataRow["DateToBeCompleted_Lifestyle"] as DateTime?;
                                currIntervPlan.RecaluclateCompletedToBeCompletedDate(IntervPlanCategorySchema.CategoryType.LifestyleCategory, false);
                            }
                        }
                    }

                    //set intervPlanQuest's properties
                    if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesOfSession ||
                        plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestInCurrSession)
                    {
                        // Items found by date range for a session not yet stored are all treated
                        // as included and not completed. Items loaded as members take both flags
                        // from the member row, parsed from their text form.
                        if (plansQuestToLoad == IntervPlansQuestToLoad.PlansQuestWithinStartEndDatesOfSession)
                        {
                            currPlanQuest.IsIncludedInSession = true;
                            currPlanQuest.IsCompleted = false;
                        }
                        else
                        {
                            currPlanQuest.IsIncludedInSession = bool.Parse(dataRow["IsIncluded"].ToString());
                            currPlanQuest.IsCompleted = bool.Parse(dataRow["IsCompleted"].ToString());
                        }                            
                    }
                    else
                    {
                        // All other modes show the items as not included and not completed,
                        // whatever the joined member row holds.
                        currPlanQuest.IsIncludedInSession = false;
                        currPlanQuest.IsCompleted = false;
                    }

                    filledDataSourse.Add(currPlanQuest);
                }
                // True means every row was added. The connection is still closed by the finally
                // block.
                return true;
            }   
            catch (Exception exc)
            {
                
                //restore backup data
                if (incomingItems != null)
                {
                    // Puts the saved items back in their original order, so a failed load leaves
                    // the list as the caller had it.
                    filledDataSourse.Reset();
                    for (int i = 0; i < incomingItems.Length; i++)
                    {
                        filledDataSourse.Add(incomingItems[i]);
                    }
                }

                // ProcessDBOperationError receives the connection, which is still null if opening
                // it failed.
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.DatabaseOperationGeneral, exc, false);
                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }





        /// <summary>
        /// Deletes only the session's row from the sessions table in the admin database, by
        /// SessionId. Member rows in the member table are not touched by this statement. It returns
        /// whatever ExecSQLUpdateStatements returns, and has no catch of its own.
        /// </summary>
        public static bool DeleteIntervPlansQuestSession(IntervPlanQuestSessionInfo intervPlansQuestSessionInfo)
        {
            //set table and column names
            PlansQuestTablesInfo.SetTableAndColumnNames(intervPlansQuestSessionInfo.IsIntervPlansSessionInfo);

            //delete session
            return HelperDBFunctions.ExecSQLUpdateStatements(intervPlansQuestSessionInfo.SessionManager.SessionDBConnectionOptions, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, 
                new String[] { ("DELETE FROM " + PlansQuestTablesInfo.PlanQuestSessionsTable.TableName + " WHERE SessionId=" + intervPlansQuestSessionInfo.SessionId) });
        }

        /// <summary>
        /// Writes one item's IsIncluded and IsCompleted to its existing member row for the
        /// manager's session. If no such row exists the UPDATE changes nothing and no row is
        /// created. It returns true once the statement runs without an exception, and false after
        /// reporting one.
        /// </summary>
        public static bool SaveIntervPlanQuestFieldsInSession(AbstrIntervPlanQuestSessionManager intervPlansSessionManager, IntervPlanQuest intervPlanQuest)
        {
            //set table and column names
            PlansQuestTablesInfo.SetTableAndColumnNames(intervPlansSessionManager.IsIntervPlansSessionManager);

            SpirolaDBConnection spirolaDBConnection = null;
            try
            {
                StringBuilder query = null;
                List<String> queries = new List<string>(1);
                SpirolaDBConnection.DatabaseType dbType;
                if (intervPlansSessionManager.IsPartOfSpirola)
                    dbType = SpirolaDBConnection.DatabaseType.SpirolaAdminDB; //assume SPIROLA is interacting with admin db
                else
                {
                    //assume PlanQuest2Pdf is interacting with interv plans or questionnaire requests
                    if (intervPlansSessionManager.SessionInfo.SessionRequestsType == SessionRequestsType.QuestionnaireRequests)
                        dbType = SpirolaDBConnection.DatabaseType.QuistionnairesDB;
                    else
                        dbType = SpirolaDBConnection.DatabaseType.IntervPlansDB;
                }

                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervPlansSessionManager.SessionDBConnectionOptions, dbType, true, false);

                //save session
                query = new StringBuilder(2000);
                query.Append("UPDATE ");
                query.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.TableName);
                query.Append(" SET ");
                query.Append(" IsIncluded=");
                // ToDBValue turns the bool into the boolean literal the database accepts, both for
                // IsIncluded here and for IsCompleted below.
                query.Append(HelperDBFunctions.ToDBValue(intervPlanQuest.IsIncludedInSession, DBDataType.Boolean));
                query.Append(", IsCompleted=");
                query.Append(HelperDBFunctions.ToDBValue(intervPlanQuest.IsCompleted, DBDataType.Boolean));
                query.Append(" WHERE SessionId=");
                query.Append(intervPlansSessionManager.SessionInfo.SessionId);
                query.Append(" AND ");
                query.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName);
                query.Append("=");
                query.Append(intervPlanQuest.Id);

                queries.Add(query.ToString());

                HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, queries);

                return true;
            }
            catch (Exception exc)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.ModifyingDBGeneral, exc, false);
                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }

        /// <summary>
        /// Saves the manager's session and brings the member table into line with the grid list,
        /// always in the admin database. The session row is inserted if it does not exist there
        /// yet, otherwise updated. Each listed item not yet a member gets an INSERT, and each
        /// stored member not in the list gets a DELETE. Members found in both are left as they are,
        /// so their stored flags are not changed here. All statements run in one
        /// ExecSQLUpdateStatements call, with the session statement first.
        /// </summary>
        public static bool SaveIntervPlansQuestSessionInfoState(AbstrIntervPlanQuestSessionManager intervPlansSessionManager)
        {            
            //set table and column names
            PlansQuestTablesInfo.SetTableAndColumnNames(intervPlansSessionManager.IsIntervPlansSessionManager);

            SpirolaDBConnection spirolaDBConnection = null;            
            try
            {
                IntervPlanQuestSessionInfo intervPlansQuestSessionInfo = null;
                StringBuilder queryBuilder = null;
                List<String> queries = null;
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervPlansSessionManager.SessionDBConnectionOptions, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, true, false);

                queries = new List<string>(100);
                queryBuilder = new StringBuilder(2000);

                intervPlansQuestSessionInfo = intervPlansSessionManager.SessionInfo;
                IntervPlanQuestDataSource_OLD intervPlansQuestGridViewDataSource = intervPlansSessionManager.IntervPlansQuestGridViewDataSource;
                // The capacity is only a starting size: 30 listed items give 60, 80 give 100, and
                // an empty list gives 0. The list grows past it as needed.
                SortedList<long, DBObjectOperInfo> plansQuestInSessionTableRecords = new SortedList<long, DBObjectOperInfo>(Math.Min(100, 2 * intervPlansQuestGridViewDataSource.Count));
                DBObjectOperInfo dbObjectOperInfo;

                // SessionExistsInDB alone decides between INSERT and UPDATE. This method does not
                // re-check the table.
                if (!intervPlansQuestSessionInfo.SessionExistsInDB)
                {
                    queryBuilder.Append("INSERT INTO ");
                    queryBuilder.Append(PlansQuestTablesInfo.PlanQuestSessionsTable.TableName);
                    queryBuilder.Append("(SessionId, RequestsType, Description, WorksiteId, DateCreated, DateLastModified, Status, DateRangeStart,DateRangeEnd) VALUES (");
                    queryBuilder.Append(HelperDBFunctions.ToDBValue(intervPlansQuestSessionInfo.SessionId, DBDataType.Numeric));
                    queryBuilder.Append(",");
                    queryBuilder.Append(HelperDBFunctions.ToDBValue((int)intervPlansQuestSessionInfo.SessionRequestsType, DBDataType.Numeric));
                    queryBuilder.Append(",");
                    queryBuilder.Append(HelperDBFunctions.ToDBValue(intervPlansQuestSessionInfo.Description, DBDataType.Text));
                    queryBuilder.Append(",");
                    // A null WorksiteId or one of 0 or less is stored as SQL NULL, both here and
                    // in the UPDATE branch.
                    if (intervPlansQuestSessionInfo.WorksiteId != null && intervPlansQuestSessionInfo.WorksiteId > 0)
                        queryBuilder.Append(intervPlansQuestSessionInfo.WorksiteId.Value.ToString());
                    else
                        queryBuilder.Append("NULL");
                    queryBuilder.Append(",");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.DateCreated, false));
                    queryBuilder.Append(",");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.DateLastModified, false));
                    queryBuilder.Append(",");
                    queryBuilder.Append(HelperDBFunctions.ToDBValue((int)intervPlansQuestSessionInfo.Status, DBDataType.Numeric));
                    queryBuilder.Append(",");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.IntervPlanQuestDateRangeStart, true));
                    queryBuilder.Append(",");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.IntervPlanQuestDateRangeEnd, true));
                    queryBuilder.Append(")");
                    queries.Add(queryBuilder.ToString());
                }
                else
                {
                    // The UPDATE does not rewrite RequestsType, so a session keeps the type it was
                    // inserted with.
                    queryBuilder.Append("UPDATE ");
                    queryBuilder.Append(PlansQuestTablesInfo.PlanQuestSessionsTable.TableName);                    
                    queryBuilder.Append(" SET ");
                    queryBuilder.Append("Description=");
                    queryBuilder.Append(HelperDBFunctions.ToDBValue(intervPlansQuestSessionInfo.Description, DBDataType.Text));
                    queryBuilder.Append(",");
                    queryBuilder.Append("WorksiteId=");
                    if (intervPlansQuestSessionInfo.WorksiteId != null && intervPlansQuestSessionInfo.WorksiteId > 0)
                        queryBuilder.Append(intervPlansQuestSessionInfo.WorksiteId.Value.ToString());
                    else
                        queryBuilder.Append("NULL");
                    queryBuilder.Append(", ");
                    queryBuilder.Append("DateCreated=");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.DateCreated, false));
                    queryBuilder.Append(",");               
                    queryBuilder.Append("DateLastModified=");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.DateLastModified, false));
                    queryBuilder.Append(",");
                    queryBuilder.Append("Status=");
                    queryBuilder.Append(HelperDBFunctions.ToDBValue((int)intervPlansQuestSessionInfo.Status, DBDataType.Numeric));
                    queryBuilder.Append(",");
                    queryBuilder.Append("DateRangeStart=");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.IntervPlanQuestDateRangeStart, true));
                    queryBuilder.Append(",");                    
                    queryBuilder.Append("DateRangeEnd=");
                    queryBuilder.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlansQuestSessionInfo.IntervPlanQuestDateRangeEnd, true));                    
                    queryBuilder.Append(" WHERE SessionId=");
                    queryBuilder.Append(HelperDBFunctions.ToDBValue(intervPlansQuestSessionInfo.SessionId, DBDataType.Numeric));
                    queries.Add(queryBuilder.ToString());
                }

                //create list of IntervPlanQuests to add/modify
                for (int i = 0; i < intervPlansQuestGridViewDataSource.Count; i++)
                {
                    // A list item that is not an IntervPlanQuest gives null and throws on .Id. A
                    // duplicate Id makes SortedList.Add throw ArgumentException. Either way the
                    // catch returns false before any statement has run.
                    IntervPlanQuest intervPlanQuest = intervPlansQuestGridViewDataSource[i] as IntervPlanQuest;
                    dbObjectOperInfo = new DBObjectOperInfo(intervPlanQuest.Id, intervPlanQuest);                    
                    dbObjectOperInfo.DBOperation = DBObjectOperInfo.Operation.Insert;
                    plansQuestInSessionTableRecords.Add(intervPlanQuest.Id, dbObjectOperInfo);
                }

                //create list of IntervPlanQuests to delete
                queryBuilder = new StringBuilder(2000); 
                queryBuilder.Append("SELECT ");
                queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName);                
                queryBuilder.Append(" FROM ");
                queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.TableName);
                queryBuilder.Append(" WHERE SessionId=");
                queryBuilder.Append(intervPlansQuestSessionInfo.SessionId);
                DataTable plansQuestSessionMembersTable = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, queryBuilder.ToString()); // retrieve records in member table
                // Compares stored members with the list. For example, with list items {5, 7} and
                // stored members {7, 9}: 7 becomes None, 9 is added as Delete, and 5 stays Insert.
                foreach (DataRow dataRow in plansQuestSessionMembersTable.Rows)
                {
                    long plansQuestId = long.Parse(dataRow[PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName].ToString());
                    if (plansQuestInSessionTableRecords.TryGetValue(plansQuestId, out dbObjectOperInfo))
                    {
                        dbObjectOperInfo.DBOperation = DBObjectOperInfo.Operation.None;
                    }
                    else
                    {
                        dbObjectOperInfo = new DBObjectOperInfo(plansQuestId);
                        dbObjectOperInfo.DBOperation = DBObjectOperInfo.Operation.Delete;
                        plansQuestInSessionTableRecords.Add(plansQuestId, dbObjectOperInfo);
                    }
                }

                //update db tables                
                foreach (DBObjectOperInfo dbObjInfo in plansQuestInSessionTableRecords.Values)
                {
                    if (dbObjInfo.DBOperation == DBObjectOperInfo.Operation.None)
                        continue;
                    queryBuilder = new StringBuilder(2000);
                    // New member rows get only SessionId, the item id and IsIncluded. IsCompleted
                    // is left to the column's default.
                    if (dbObjInfo.DBOperation == DBObjectOperInfo.Operation.Insert)
                    {
                        IntervPlanQuest intervPlanQuest = dbObjInfo.DBObject as IntervPlanQuest;
                        queryBuilder.Append("INSERT INTO ");
                        queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.TableName);
                        queryBuilder.Append("(SessionId ");
                        queryBuilder.Append(", ");
                        queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName);
                        queryBuilder.Append(", IsIncluded) VALUES( ");
                        queryBuilder.Append(intervPlansQuestSessionInfo.SessionId);
                        queryBuilder.Append(", ");
                        queryBuilder.Append(intervPlanQuest.Id);
                        queryBuilder.Append(", ");
                        queryBuilder.Append(HelperDBFunctions.ToDBValue(intervPlanQuest.IsIncludedInSession, DBDataType.Boolean));
                        queryBuilder.Append(")");
                    }
                    else
                    {
                        queryBuilder.Append("DELETE FROM ");
                        queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.TableName);
                        queryBuilder.Append(" WHERE SessionId=");
                        queryBuilder.Append(intervPlansQuestSessionInfo.SessionId);
                        queryBuilder.Append(" AND ");
                        queryBuilder.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName);
                        queryBuilder.Append("=");                        
                        queryBuilder.Append(dbObjInfo.DBObjectId);
                    }
                    queries.Add(queryBuilder.ToString());
                }

                HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, queries);
                return true;
            }
            catch (Exception exc)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.ModifyingDBGeneral, exc, false);
                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }

        /// <summary>
        /// Pairs an item id with its object and the statement the save must issue for it. The
        /// operation stays None, the enum's first value, until it is set. Entries made with the
        /// one-argument constructor carry a null object and are used only for DELETEs.
        /// </summary>
        private class DBObjectOperInfo
        {
            public enum Operation
            {
                None,
                Delete,
                Insert
            }

            Operation _dbOperation;
            object _dbObject;
            Int64 _dbObjectId;

            public DBObjectOperInfo(Int64 dbObjectId)
                : this(dbObjectId, null)
            {
            }

            public DBObjectOperInfo(Int64 dbObjectId, object dbObject)
            {
                _dbObjectId = dbObjectId;
                _dbObject = dbObject;
            }

            public Object DBObject
            {
                get {return _dbObject;}
                set {_dbObject = value;}
            }

            public Int64 DBObjectId
            {
                get { return _dbObjectId; }
            }

            public Operation DBOperation
            {
                get { return _dbOperation; }
                set { _dbOperation = value; }
            }

        }

        /// <summary>
        /// Selects which rows LoadSessionIntervPlansQuest returns and how it sets their session
        /// flags.
        /// </summary>
        public enum IntervPlansQuestToLoad
        {
            /// <summary>
            /// No WHERE clause. Every returned item is shown as not included and not completed.
            /// </summary>
            AllPlansQuest,
            /// <summary>
            /// Items whose creation date falls in the session's date range, all shown as included
            /// and not completed. This mode is also used when PlansQuestInCurrSession is asked for
            /// a session not yet saved.
            /// </summary>
            PlansQuestWithinStartEndDatesOfSession,
            /// <summary>
            /// Items not yet members of the session, done with a NOT IN subquery on the member
            /// table. They are shown as not included.
            /// </summary>
            PlansQuestNotInSessionYet,
            /// <summary>
            /// Combines the date-range condition with the not-a-member condition.
            /// </summary>
            PlansQuestWithinStartEndDatesNotInSessionYet,
            /// <summary>
            /// Only members of the session, with IsIncluded and IsCompleted read from the member
            /// rows.
            /// </summary>
            PlansQuestInCurrSession
        }




        /// <summary>
        /// Clears the temp tables an export fills. It deletes this user's rows, and also anyone's
        /// rows whose DateLastModified is more than one day old. Plan exports clear four tables;
        /// questionnaire exports only the first two, IntervPlansQuestListTemp and
        /// IntervPlansQuestCategListTemp. Each DELETE runs as its own statement. Because it is
        /// called before and after an export, rows left by a failed export stay only until this
        /// user's next export or until they are a day old.
        /// </summary>
        private static void DeleteTempTablesRecordsForUser(string currUserSIDToDBValue, SpirolaDBConnection spirolaDBConnection, bool isIntervPlanOper)
        {
            //delete records in temp tables
            const int toSubtract = 1;
            DateTime now = DateTime.Now;
            // If called at 10:00, rows last modified before 10:00 the previous day count as stale.
            String dateLastModifiedValue = Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(now.Subtract(new TimeSpan(toSubtract, 0, 0, 0)), true);
            int lastTableId;
            if (isIntervPlanOper)
                lastTableId = 3;
            else //interv plan temp tables are not used if processing questionnaires
                lastTableId = 1;
            string query;
            
            // tableId 0 to 3 maps to the list, category list, level-1 schema list and level-2
            // schema list tables. lastTableId 1 stops after the first two.
            for (int tableId = 0; tableId <= lastTableId; tableId++)
            {
                AdminDBTables.TablesList currTable;
                if (tableId == 0)
                    currTable = AdminDBTables.TablesList.IntervPlansQuestListTemp;
                else if (tableId == 1)
                    currTable = AdminDBTables.TablesList.IntervPlansQuestCategListTemp;
                else if (tableId == 2)
                    currTable = AdminDBTables.TablesList.IntervPlansQuestCategSchema1ListTemp;
                else
                    currTable = AdminDBTables.TablesList.IntervPlansQuestCategSchema2ListTemp;
                query = "DELETE FROM " + AdminDBTables.GetTableName(currTable) + " WHERE WindowsUserSID=" + currUserSIDToDBValue + " OR DateLastModified<" + dateLastModifiedValue;                
                HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, new String[] { query });
            }
        }

        /// <summary>
        /// Exports the session's included items to a new MS Access file. The steps are: refuse the
        /// currently open file, build the schema DataSet, open the admin database, empty and
        /// recreate the tables of the target file, clear old temp rows, then fill the temp tables.
        /// The temp tables hold the selected category schema ids, the included items and their
        /// category rows, all tagged with the user's SID value. Next come the logo, then each
        /// schema table copied with a filter built from those temp lists, then the
        /// ListItemIdInitial values and the indexes. Temp rows are cleared again at the end. It
        /// returns true, or false after the error is reported.
        /// </summary>
        public static bool TransferSessionIntervPlansQuestFromMainDBForSending(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager, string intervPlansQuestDBPath)
        {
            // Becomes true as soon as the requests type yields any level-1 schema ids. It then
            // switches on the schema and category filters further down.
            bool atLeastOneLevel2Selected = false;
            StringBuilder stringBuilder;
            DateTime now = DateTime.Now;
            List<String> queries;

            bool isIntervPlansSessionManager = intervPlansQuestSessionManager.IsIntervPlansSessionManager;
            AdminDBTables.TypeOfAdminDB newDatabaseType;
            SpirolaDBConnection.DatabaseType newDBConnType;
            if (isIntervPlansSessionManager)
            {
                newDatabaseType = AdminDBTables.TypeOfAdminDB.IntervPlansRequestsDB;
                newDBConnType = SpirolaDBConnection.DatabaseType.IntervPlansDB;
            }
            else
            {
                newDatabaseType = AdminDBTables.TypeOfAdminDB.QuestionnaireRequestsDB;
                newDBConnType = SpirolaDBConnection.DatabaseType.QuistionnairesDB;
            }
            
            //set table and column names (note that special table names are not respected here)
            PlansQuestTablesInfo.SetTableAndColumnNames(isIntervPlansSessionManager);
            
            // spirolaDBConnection_MainDB is reassigned throughout to whichever connection the next
            // statement uses. _temp keeps the admin connection and _NewDB the new file, and only
            // those two are closed in finally. The catch reports the error with whichever
            // connection was last assigned.
            SpirolaDBConnection spirolaDBConnection_MainDB = null, spirolaDBConnection_MainDB_temp = null, spirolaDBConnection_NewDB = null;
            try
            {
                // The Windows user SID tags this export's temp table rows, so concurrent exports
                // by other users do not mix.
                // Mono's WindowsIdentity has no User (SID): there the user's name tags the rows.
                string currUserSIDToDBValue = HelperDBFunctions.ToDBValue(Type.GetType("Mono.Runtime") == null
                    ? WindowsIdentity.GetCurrent().User.Value : WindowsIdentity.GetCurrent().Name, DBDataType.Text);
                
                // For an Access session, the target path is compared with the open file, trimmed
                // and ignoring case. Writing into it would delete the tables of the database being
                // read.
                if (intervPlansQuestSessionManager.SessionDBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess
                    && string.Compare(intervPlansQuestSessionManager.SessionDBConnectionOptions.DataSource.Trim(), intervPlansQuestDBPath.Trim(), true) == 0)
                {
                    CustomMessageBox.Show("Cannot transfer " + (isIntervPlansSessionManager ? "intervention plans" : "questionnaires") + 
                        " to a file '" + intervPlansQuestDBPath + "', since this is the currently open file!",
                        "Wrong file selected...");
                    ExceptionProcessor.ThrowNoErrorMessageException();
                }

                //get data set needed for creating a database
                List<AdminDBTables.TablesList> tableLists = null;
                // Returns the table definitions for the target database type together with
                // tableLists, the order in which tables are copied below.
                DataSet dataSet = AdminDBTables.FillAdminDBSchema(newDatabaseType, DatabaseObjectType.Table, out tableLists);
                int numOfTables = tableLists.Count;

                //open main database
                spirolaDBConnection_MainDB = SpirolaDBConnection.OpenSpirolaDBConnection(intervPlansQuestSessionManager.SessionDBConnectionOptions, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, true, false);
                spirolaDBConnection_MainDB_temp = spirolaDBConnection_MainDB;
                IntervPlanQuestSessionInfo intervPlansQuestSessionInfo = intervPlansQuestSessionManager.SessionInfo;

                //create new database
                spirolaDBConnection_MainDB = SpirolaDBConnection.OpenSpirolaDBConnection(SpirolaDataProviderBase.DB.DBConnectionOptions.CreateMSAccessDBConnOptions(intervPlansQuestDBPath), SpirolaDBConnection.DatabaseType.Unknown, true, false);
                spirolaDBConnection_NewDB = spirolaDBConnection_MainDB;
                                
                // delete any existing tables
                HelperDBFunctions.DeleteAllTables(spirolaDBConnection_NewDB);

                // create tables if they do not exist
                HelperDBFunctions.CreateDBObjectsInDBIfNeeded(spirolaDBConnection_NewDB, dataSet, false, DatabaseObjectType.Table);

                //transfer records
                String dateLastModifiedValue;                
                // One timestamp tags every temp row of this export, and the stale-row cleanup
                // compares against it.
                dateLastModifiedValue = Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(now, false);
                spirolaDBConnection_MainDB = spirolaDBConnection_MainDB_temp;
                // Clears this user's leftovers from an earlier run, along with day-old rows,
                // before the temp tables are filled.
                DeleteTempTablesRecordsForUser(currUserSIDToDBValue, spirolaDBConnection_MainDB, isIntervPlansSessionManager);
                if (isIntervPlansSessionManager) //transfer level 1 categories, which are in PlansQuestTablesInfo.PlanQuestCategoryTable
                {
                    // Pass 1 stores the selected level-1 schema ids matched on Id. Pass 2 stores
                    // level-2 schemas whose RootCategoryId is one of those ids. With ids {11, 12},
                    // pass 1 filters "Id=11 OR Id=12" and pass 2 filters "RootCategoryId=11 OR
                    // RootCategoryId=12".
                    for (int i = 1; i <= 2; i++)
                    {
                        List<Int64> idsOfTransferredLevel1CategorySchemas = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(intervPlansQuestSessionManager.SessionRequestsType);
                        if (idsOfTransferredLevel1CategorySchemas != null && idsOfTransferredLevel1CategorySchemas.Count > 0)
                        {
                            atLeastOneLevel2Selected = true;
                            stringBuilder = new StringBuilder(3000);
                            String idColName;
                            String idTableName;
                            String idListTableName;
                            if (i == 1)
                            {
                                idTableName = AdminDBTables.GetTableName(AdminDBTables.TablesList.IntervPlanCategory1_Schema);
                                idListTableName = AdminDBTables.GetTableName(AdminDBTables.TablesList.IntervPlansQuestCategSchema1ListTemp);
                                idColName = "Id";
                            }
                            else
                            {
                                idTableName = AdminDBTables.GetTableName(AdminDBTables.TablesList.IntervPlanCategory2_Schema);
                                idListTableName = AdminDBTables.GetTableName(AdminDBTables.TablesList.IntervPlansQuestCategSchema2ListTemp);
                                idColName = "RootCategoryId";
                            }                            
                            stringBuilder.Append("INSERT INTO ");
                            stringBuilder.Append(idListTableName);
                            stringBuilder.Append("(CategoryId, WindowsUserSID, DateLastModified) ");
                            stringBuilder.Append(" SELECT Id, ");
                            stringBuilder.Append(currUserSIDToDBValue);
                            stringBuilder.Append(" AS  WindowsUserSID, ");
                            stringBuilder.Append(dateLastModifiedValue);
                            stringBuilder.Append(" AS DateLastModified ");
                            stringBuilder.Append(" FROM ");
                            stringBuilder.Append(idTableName);
                            stringBuilder.Append(" WHERE ");
                            // The ids are joined into one OR chain, with " OR " written before
                            // every id after the first.
                            for (int j = 0; j < idsOfTransferredLevel1CategorySchemas.Count; j++)
                            {
                                long idOfTransferredLevel1CategorySchema = idsOfTransferredLevel1CategorySchemas[j];
                                if (j > 0)
                                    stringBuilder.Append(" OR ");
                                stringBuilder.Append(idColName);
                                stringBuilder.Append("=");
                                stringBuilder.Append(idOfTransferredLevel1CategorySchema);
                            }
                            HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection_MainDB, new String[] { stringBuilder.ToString() });
                        }
                    }
                }

                //transfer plans/quest
                foreach (IntervPlanQuest planQuest in intervPlansQuestSessionManager.IntervPlansQuestGridViewDataSource)
                {
                    // Only items marked as included enter the list temp table, and every later
                    // filter for plans, participants and categories builds on that table.
                    if (planQuest.IsIncludedInSession)
                    {
                        // One INSERT per item, each run on its own, carrying the item id, the
                        // participant id, the user tag and the shared timestamp.
                        HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection_MainDB, new String[] {
                            string.Format("INSERT INTO IntervPlansQuestListTemp(PlanQuestId, ParticipantId, WindowsUserSID, DateLastModified) VALUES({0},{1},{2},{3})",
                            planQuest.Id, planQuest.ParticipantId_Spirola, currUserSIDToDBValue, dateLastModifiedValue) });
                    }
                }

                //insert specific property value assignments (these tables do not contain all properties of plans/quest or plan/quest sessions, but only needed properties
                /* note:
                the meanings of QuestCategory and IntervPlanCategory properties are exactly the same, so they can be used
                interchangably - these temp tables are currently used ONLY in SPIROLA, i.e., they do not affect interv plan gui, meaning that this should
                be exactly the same regardless of whether the interv plan or questionnaries are processed
                */
                //1. IntervPlansQuestCategListTemp
                stringBuilder = new StringBuilder(3000);
                // The enum member IntervPlansQuestListTemp is appended through its ToString name.
                // The SQL therefore relies on the enum member names matching the table names.
                stringBuilder.Append("INSERT INTO IntervPlansQuestCategListTemp");
                stringBuilder.Append(" (CategoryId, WindowsUserSID, DateLastModified)");
                stringBuilder.Append(" SELECT ");
                stringBuilder.Append(PlansQuestTablesInfo.PlanQuestCategoryTable.TableName);
                stringBuilder.Append(".");
                stringBuilder.Append(PlansQuestTablesInfo.PlanQuestCategoryTable.CategoryId_ColName);
                stringBuilder.Append(" as CategoryId,  ");
                stringBuilder.Append(currUserSIDToDBValue);
                stringBuilder.Append(" AS  WindowsUserSID, ");
                stringBuilder.Append(dateLastModifiedValue);
                stringBuilder.Append(" AS DateLastModified ");
                stringBuilder.Append(" FROM (");
                stringBuilder.Append(AdminDBTables.TablesList.IntervPlansQuestListTemp);
                stringBuilder.Append(" INNER JOIN ");
                stringBuilder.Append(PlansQuestTablesInfo.PlanQuestCategoryTable.TableName);
                stringBuilder.Append(" ON ");
                stringBuilder.Append(AdminDBTables.TablesList.IntervPlansQuestListTemp);
                stringBuilder.Append(".PlanQuestId=");
                stringBuilder.Append(PlansQuestTablesInfo.PlanQuestCategoryTable.TableName);
                stringBuilder.Append(".");
                stringBuilder.Append(PlansQuestTablesInfo.PlanQuestCategoryTable.PlanQuestId_ColName);
                stringBuilder.Append(") ");
                // With selected schemas, category rows are kept only when their CategorySchemaId
                // appears in this user's level-2 schema list.
                if (isIntervPlansSessionManager && atLeastOneLevel2Selected)
                {
                    //select only records that exist in selected level 2 category schemas
                    stringBuilder.Append(" INNER JOIN (SELECT CategoryId AS CategorySchemaId FROM ");
                    stringBuilder.Append(AdminDBTables.TablesList.IntervPlansQuestCategSchema2ListTemp);
                    stringBuilder.Append(" WHERE WindowsUserSID=");
                    stringBuilder.Append(currUserSIDToDBValue);
                    stringBuilder.Append(") AS SelectedCatSchemasTable ON ");
                    stringBuilder.Append(PlansQuestTablesInfo.PlanQuestCategoryTable.TableName);
                    stringBuilder.Append(".CategorySchemaId");
                    stringBuilder.Append("=SelectedCatSchemasTable.CategorySchemaId");
                }
                
                
                
                // Limits the joined list rows to this user's export, so temp rows of other users
                // are not picked up.
                stringBuilder.Append(" WHERE WindowsUserSID=");
                stringBuilder.Append(currUserSIDToDBValue);

                HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection_MainDB, new String[] { stringBuilder.ToString() });

                //create queies for selecting records
                String planQuestRecordsQuery = "(SELECT PlanQuestId FROM IntervPlansQuestListTemp" + 
                    " WHERE WindowsUserSID=" + currUserSIDToDBValue + ")";
                string intervPlanCategorySchema1RecordsQuery = "(SELECT CategoryId FROM IntervPlansQuestCategSchema1ListTemp" + 
                    " WHERE WindowsUserSID=" + currUserSIDToDBValue + ")";
                string intervPlanCategorySchema2RecordsQuery = "(SELECT CategoryId FROM IntervPlansQuestCategSchema2ListTemp" + 
                    " WHERE WindowsUserSID=" + currUserSIDToDBValue + ")";
                string planQuestCategoryRecordsQuery = "(SELECT CategoryId FROM IntervPlansQuestCategListTemp" + 
                    " WHERE WindowsUserSID=" + currUserSIDToDBValue + ")";

                //transfer image
                Image image = LoadSaveByteArraysObjectsInAdminDB_Helper.LoadImageFromAdminDB(spirolaDBConnection_MainDB, LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.QuestLogo);
                LoadSaveByteArraysObjectsInAdminDB_Helper.SaveImageInAdminDB(spirolaDBConnection_NewDB, LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.QuestLogo, image);
                
                //transfer all other tables
                string currQueryPart;
                string queryToExecute, tableName;
                DataTable dataTable;                
                AdminDBTables.TablesList table;
                for (int tableId = 0; tableId < numOfTables; tableId++)
                {
                    table = tableLists[tableId];
                    switch (table)
                    {
                        // Temp tables and Images are not copied row by row: the temp lists serve
                        // only as filters here, and the logo was copied above.
                        case AdminDBTables.TablesList.IntervPlansQuestListTemp:
                        case AdminDBTables.TablesList.IntervPlansQuestCategListTemp:
                        case AdminDBTables.TablesList.IntervPlansQuestCategSchema1ListTemp:
                        case AdminDBTables.TablesList.IntervPlansQuestCategSchema2ListTemp:
                        case AdminDBTables.TablesList.Images:
                            continue;
                    }

                    tableName = AdminDBTables.GetTableName(table);
                    dataTable = dataSet.Tables[tableName];
                    stringBuilder = new StringBuilder(3000);
                    // DatabaseInfo rows are not read from the admin database. One row with id 1,
                    // the new database type, and the current version and subversion ids is added
                    // to the schema table, which is then saved below. This matches the single-row
                    // DatabaseInfo check that validates a received file.
                    if (table == AdminDBTables.TablesList.DatabaseInfo)
                    {
                        dataTable.Rows.Add(new object[] { 1, (long)(isIntervPlansSessionManager ? SpirolaDBConnection.DatabaseType.IntervPlansDB : SpirolaDBConnection.DatabaseType.QuistionnairesDB), 
                            Base_Lib.DB.SpirolaDBConnection.DatabaseValidator.GetSpirolaDBVersionId(), Base_Lib.DB.SpirolaDBConnection.DatabaseValidator.GetLastSubversionForCurVersionOfDB(newDBConnType) });
                    }
                    else
                    {
                        stringBuilder.Append("SELECT ");
                        int numOfCols = 0;
                        // The SELECT list follows the schema table's columns. ListItemIdInitial of
                        // the category tables is left out, and Participants.DateOfBirth is written
                        // as "null AS DateOfBirth", so birth dates are not exported.
                        for (int colId = 0; colId < dataTable.Columns.Count; colId++)
                        {
                            DataColumn column = dataTable.Columns[colId];
                            if ((table == AdminDBTables.TablesList.IntervPlanCategory1 || table == AdminDBTables.TablesList.IntervPlanCategory2) && string.Compare(column.ColumnName, "ListItemIdInitial", true) == 0)
                            {
                                continue; //not needed in non-interv plan gui
                            }
                            if (numOfCols > 0)
                                stringBuilder.Append(",");
                            if (table == AdminDBTables.TablesList.Participants)
                            {
                                if (string.Compare(column.ColumnName, "DateOfBirth", true) == 0)
                                    stringBuilder.Append("null AS ");
                            }

                            stringBuilder.Append(column.ColumnName);
                            numOfCols++;
                        }
                        stringBuilder.Append(" FROM ");
                        stringBuilder.Append(tableName);
                        // A session without a worksite gives "WorksiteId=NULL". Under SQL rules a
                        // comparison with NULL is never true, so no worksite rows are copied.
                        if (table == AdminDBTables.TablesList.Worksites)
                        {
                            stringBuilder.Append(" WHERE WorksiteId=");
                            stringBuilder.Append(intervPlansQuestSessionManager.SessionInfo.WorksiteId.HasValue ? intervPlansQuestSessionManager.SessionInfo.WorksiteId.Value.ToString() : "NULL");
                        }
                        else if (table == AdminDBTables.TablesList.Participants)
                        {
                            stringBuilder.Append(" WHERE ParticipantId_Spirola IN (SELECT ParticipantId FROM ");
                            stringBuilder.Append(AdminDBTables.TablesList.IntervPlansQuestListTemp);
                            stringBuilder.Append(" WHERE WindowsUserSID=");
                            stringBuilder.Append(currUserSIDToDBValue);
                            stringBuilder.Append(")");
                        }
                        else if (table == AdminDBTables.TablesList.IntervPlanCategory1_Schema || table == AdminDBTables.TablesList.IntervPlanCategory2_Schema)
                        {
                            // Without any selected schema no WHERE clause is added, so every
                            // category schema row is copied.
                            if (atLeastOneLevel2Selected)
                            {
                                if (table == AdminDBTables.TablesList.IntervPlanCategory1_Schema)
                                    currQueryPart = intervPlanCategorySchema1RecordsQuery;
                                else
                                    currQueryPart = intervPlanCategorySchema2RecordsQuery;
                                stringBuilder.Append(" WHERE Id IN ");
                                stringBuilder.Append(currQueryPart);
                            }
                        }
                        else if (table == AdminDBTables.TablesList.IntervPlan || table == AdminDBTables.TablesList.Quest ||
                            table == AdminDBTables.TablesList.IntervPlan_Comments || table == AdminDBTables.TablesList.Quest_Comments)
                        {
                            // Plan, questionnaire and comment tables are filtered by their own id
                            // column against the exported item ids.
                            string primaryIdColumn = null;
                            if (table == AdminDBTables.TablesList.IntervPlan)
                                primaryIdColumn = "Id";
                            else if (table == AdminDBTables.TablesList.Quest)
                                primaryIdColumn = "QuestId";
                            else if (table == AdminDBTables.TablesList.IntervPlan_Comments || table == AdminDBTables.TablesList.Quest_Comments)
                                primaryIdColumn = "PlanQuestId";
                            
                            stringBuilder.Append(" WHERE ");
                            stringBuilder.Append(primaryIdColumn);
                            stringBuilder.Append(" IN ");
                            stringBuilder.Append(planQuestRecordsQuery);
                        }
                        else if (table == AdminDBTables.TablesList.IntervPlanCategory1)
                        {
                            // Level-1 category rows must belong both to a selected level-1 schema
                            // and to an exported plan.
                            stringBuilder.Append(" WHERE CategorySchemaId IN ");
                            stringBuilder.Append(intervPlanCategorySchema1RecordsQuery);

                            stringBuilder.Append(" AND InterventionPlanId IN ");
                            stringBuilder.Append(planQuestRecordsQuery);
                        }
                        else if (table == AdminDBTables.TablesList.IntervPlanCategory2
                            || table == AdminDBTables.TablesList.IntervPlanCatValue_Numeric || table == AdminDBTables.TablesList.IntervPlanCatValue_Text
                            || table == AdminDBTables.TablesList.IntervPlanCatValue_SubcatId || table == AdminDBTables.TablesList.IntervPlanCatValue_AdherenceLevel || table == AdminDBTables.TablesList.IntervPlanCatValue_SucessStatus
                            || table == AdminDBTables.TablesList.QuestCategory
                            || table == AdminDBTables.TablesList.QuestCatValue_Numeric || table == AdminDBTables.TablesList.QuestCatValue_Text
                            || table == AdminDBTables.TablesList.QuestCatValue_SubcatId)
                        {
                            // Category-level tables are filtered by category id against the
                            // category list temp table. The level-2 and questionnaire category
                            // tables use their kind-specific id column name; value tables use
                            // CategoryId.
                            string primaryIdColumn;
                            if (table == AdminDBTables.TablesList.IntervPlanCategory2 || table == AdminDBTables.TablesList.QuestCategory)
                                primaryIdColumn = PlansQuestTablesInfo.PlanQuestCategoryTable.CategoryId_ColName;
                            else
                                primaryIdColumn = "CategoryId";
                            
                            stringBuilder.Append(" WHERE ");
                            stringBuilder.Append(primaryIdColumn);
                            stringBuilder.Append("  IN ");
                            stringBuilder.Append(planQuestCategoryRecordsQuery);
                        }
                        else if (table == AdminDBTables.TablesList.IntervPlanSessions || table == AdminDBTables.TablesList.QuestionnaireSessions || 
                            table == AdminDBTables.TablesList.IntervPlansInSession || table == AdminDBTables.TablesList.QuestionnairesInSession)
                        {
                            // Session tables are limited to this session. Member tables are
                            // further limited to rows with IsIncluded true.
                            stringBuilder.Append(" WHERE SessionId=");
                            stringBuilder.Append(intervPlansQuestSessionInfo.SessionId);
                            if (table == AdminDBTables.TablesList.IntervPlansInSession || table == AdminDBTables.TablesList.QuestionnairesInSession)
                            {
                                stringBuilder.Append(" AND IsIncluded=");
                                stringBuilder.Append(HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));
                            }
                        }
                        
                        //execute query and write records to destination database
                        queryToExecute = stringBuilder.ToString();
                        spirolaDBConnection_MainDB = spirolaDBConnection_MainDB_temp;
                        // Tables matched by none of the branches above are copied without a WHERE
                        // clause. The query result replaces dataTable, which until now held the
                        // empty schema table.
                        dataTable = HelperDBFunctions.GetDataTable(spirolaDBConnection_MainDB, CommandType.Text, queryToExecute);
                    }
                    // Empty results are skipped. Otherwise the rows are written to the new file
                    // under the same table name.
                    if (dataTable != null && dataTable.Rows.Count > 0) //write records
                    {
                        spirolaDBConnection_MainDB = spirolaDBConnection_NewDB;
                        HelperDBFunctions.SaveTableRecordsToDB(spirolaDBConnection_MainDB, dataTable, tableName, false);
                    }                    
                }

                //transfer indicators on whether lines are selected
                if (isIntervPlansSessionManager)
                {
                    spirolaDBConnection_MainDB = spirolaDBConnection_NewDB;
                    queries = new List<string>(2);
                    // ListItemIdInitial was left out of the copy, so in the new file it is filled
                    // from the exported ListItemId values.
                    queries.Add("UPDATE IntervPlanCategory1 SET ListItemIdInitial=ListItemId");
                    queries.Add("UPDATE IntervPlanCategory2 SET ListItemIdInitial=ListItemId");
                    HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection_MainDB, queries);
                }
                //create indexes in new database file
                spirolaDBConnection_MainDB = spirolaDBConnection_NewDB;
                // Indexes are created only after all rows have been written.
                HelperDBFunctions.CreateDBObjectsInDBIfNeeded(spirolaDBConnection_MainDB, dataSet, false, DatabaseObjectType.Index);

                spirolaDBConnection_MainDB = spirolaDBConnection_MainDB_temp;
                // On success the temp rows are removed at once. After a failure they stay until
                // the next cleanup.
                DeleteTempTablesRecordsForUser(currUserSIDToDBValue, spirolaDBConnection_MainDB, isIntervPlansSessionManager);
                return true;
            }            
            catch (Exception exc)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection_MainDB, DatabaseOperationType.ModifyingDBGeneral, exc, false);
                return false;
            }
            finally
            {
                // The alias is cleared, and each real connection is closed through the variable
                // that owns it. _NewDB is still null if the export failed before the new file was
                // opened.
                spirolaDBConnection_MainDB = null;
                SpirolaDBConnection.CloseConnection(spirolaDBConnection_MainDB_temp);
                SpirolaDBConnection.CloseConnection(spirolaDBConnection_NewDB);
            }
        }


        #region transfer session plans/quest from new db (source) to main spirola db (destination)

        public static bool TransferAllIntervPlansQuestToMainAdminDB(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager, IntervPlanQuestDataSource_OLD transferredPlansQuest, string plansQuestDBPath, out int numOfTransferredPlansQuest)
        {
            // -1 as the index transfers every eligible item of the list.
            return TransferAllIntervPlansQuestToMainAdminDB(intervPlansQuestSessionManager, transferredPlansQuest, -1, plansQuestDBPath, out numOfTransferredPlansQuest);
        }
        /// <summary>
        /// Imports the values entered in a received requests file into the admin database. The file
        /// must not be the admin file and must hold a row for this session. Source and destination
        /// schemas are loaded; then, for each included list item in range that is also a member in
        /// the file, TransferPlanQuestToMainInterventionsDB copies its values and marks it as done.
        /// If any item was transferred, the session's status becomes Received in both the database
        /// and memory. The out count holds the items finished so far, even when the method returns
        /// false part-way. The finally block closes both connections and clears all static transfer
        /// state.
        /// </summary>
        public static bool TransferAllIntervPlansQuestToMainAdminDB(AbstrIntervPlanQuestSessionManager intervPlansQuestSessionManager, IntervPlanQuestDataSource_OLD plansQuestInSessionInMainDB, int indOfTransferredPlanQuest, string plansQuestDBPath, out int numOfTransferredPlansQuest)
        {
            numOfTransferredPlansQuest = 0;
            IntervPlanQuestSessionInfo intervPlansQuestSessionInfo = intervPlansQuestSessionManager.SessionInfo;

            //set table and column names
            PlansQuestTablesInfo.SetTableAndColumnNames(intervPlansQuestSessionInfo.IsIntervPlansSessionInfo);

            SpirolaDBConnection spirolaDBConnection_PlansQuest = null, spirolaDBConnection_MainInterv = null;
            numOfTransferredPlansQuest = 0;
            // Set before the try block so the final status UPDATE can use it.
            _sessionId = intervPlansQuestSessionInfo.SessionId;
            try
            {
                _dbOperationDate = DateTime.Now;

                // Writing into the admin file itself is refused with a warning and false, before
                // any connection is opened.
                if (intervPlansQuestSessionManager.SessionDBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess
                    && string.Compare(plansQuestDBPath.Trim(), intervPlansQuestSessionManager.SessionDBConnectionOptions.DataSource, true) == 0)
                {
                    CustomMessageBox.Show("Cannot transfer " + SessionRequestsTexts.GetText(intervPlansQuestSessionInfo.SessionRequestsType, HelperFunctions.TextFormat.LowerCase, true, false) +
                        " to a file '" + intervPlansQuestSessionManager.SessionDBConnectionOptions.DataSource + "', since the selected database file is the current administrative database!", "Wrong File selected...");
                    return false;
                }

                //load src and destination categories schemas
                spirolaDBConnection_MainInterv = SpirolaDBConnection.OpenSpirolaDBConnection(intervPlansQuestSessionManager.SessionDBConnectionOptions, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, true, false);
                // The file is opened with the plans or questionnaire requests type, depending on
                // the session.
                _spirolaDBConnection_Curr = SpirolaDBConnection.OpenSpirolaDBConnection(SpirolaDataProviderBase.DB.DBConnectionOptions.CreateMSAccessDBConnOptions(plansQuestDBPath),
                    intervPlansQuestSessionInfo.IsIntervPlansSessionInfo ? SpirolaDBConnection.DatabaseType.IntervPlansDB : SpirolaDBConnection.DatabaseType.QuistionnairesDB, true, false);
                spirolaDBConnection_PlansQuest = _spirolaDBConnection_Curr;


                StringBuilder queryBuilder;
                // Reads the file's session table with a TOP 1 query filtered by this session id
                // and requests type. No row means the file belongs to another session.
                IntervPlansQuestSessionsGridViewDataSource sessionsDataSource = LoadSessionsInfos(spirolaDBConnection_PlansQuest, intervPlansQuestSessionManager, intervPlansQuestSessionInfo.SessionId);
                if (sessionsDataSource == null || sessionsDataSource.Count == 0)
                {
                    queryBuilder = new StringBuilder(3000);
                    queryBuilder.Append("The selected database does not contain ");
                    queryBuilder.Append(SessionRequestsTexts.GetText(intervPlansQuestSessionInfo.SessionRequestsType, HelperFunctions.TextFormat.LowerCase, false, false));
                    queryBuilder.Append(" for the current session.");
                    queryBuilder.Append(Environment.NewLine);
                    queryBuilder.Append("The session id for current requests is ");
                    queryBuilder.Append(intervPlansQuestSessionInfo.SessionId);
                    queryBuilder.Append(".");
                    queryBuilder.Append(Environment.NewLine);
                    queryBuilder.Append("The database with received requests should contain a table ");
                    queryBuilder.Append(PlansQuestTablesInfo.PlanQuestSessionsTable.TableName);
                    queryBuilder.Append(" which contains a record for current session (i.e., SessionId column value should be ");
                    queryBuilder.Append(intervPlansQuestSessionInfo.SessionId);
                    queryBuilder.Append(")!");
                    CustomMessageBox.Show(queryBuilder.ToString(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }


                _spirolaDBConnection_Curr = spirolaDBConnection_PlansQuest;
                // The source schema is loaded with the session's own requests type from the file.
                // The destination schema is loaded from the admin database with all categories or
                // with questionnaire requests.
                _planQuestSchema_Src = IntervPlanQuestDao.LoadIntervPlanQuestSchema(_spirolaDBConnection_Curr, true, intervPlansQuestSessionInfo.SessionRequestsType, false);
                if (_planQuestSchema_Src == null)
                    ExceptionProcessor.ThrowNoErrorMessageException();


                _spirolaDBConnection_Curr = spirolaDBConnection_MainInterv;
                _planQuestSchema_Dest = IntervPlanQuestDao.LoadIntervPlanQuestSchema(_spirolaDBConnection_Curr, true, intervPlansQuestSessionInfo.IsIntervPlansSessionInfo ? SessionRequestsType.IntervPlanAllCategories : SessionRequestsType.QuestionnaireRequests, false);
                if (_planQuestSchema_Dest == null)
                    ExceptionProcessor.ThrowNoErrorMessageException();

                //transfer data
                int startLoopInd = 0;
                // With 5 items and index -1 the loop covers 0 to 4; with index 2 it covers only
                // item 2. An index of Count or more throws in the list indexer, and the catch
                // returns false.
                int endLoopInd = plansQuestInSessionInMainDB.Count - 1;
                if (indOfTransferredPlanQuest >= 0)
                {
                    startLoopInd = indOfTransferredPlanQuest;
                    endLoopInd = indOfTransferredPlanQuest;
                }

                //prepare ids of selected categories
                if (intervPlansQuestSessionInfo.IsIntervPlansSessionInfo)
                {
                    _idsOfTransferredLevel1CategorySchemas = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(intervPlansQuestSessionInfo.SessionRequestsType);
                }
                else	//only saving of level 0 and level 1 category schemas is needed for saving questionnaires
                {
                    _idsOfTransferredLevel1CategorySchemas = new List<long>(_planQuestSchema_Dest.RootCategorySchema.NumOfSubcategories);
                    foreach (IntervPlanQuestCategorySchema level1CategorySchema in _planQuestSchema_Dest.RootCategorySchema)
                    {
                        _idsOfTransferredLevel1CategorySchemas.Add(level1CategorySchema.CategorySchemaID);
                    }
                }			


        
                // Lists the ids the file holds as members of this session. The file's own
                // IsIncluded values are not read.
                DataTable transferdPlansQuestInSessionTable = HelperDBFunctions.GetDataTable(spirolaDBConnection_PlansQuest, CommandType.Text, "SELECT " + PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName + " FROM " + PlansQuestTablesInfo.PlansQuestInSessionTable.TableName + 
                    " WHERE SessionId=" + intervPlansQuestSessionInfo.SessionId);
                if (transferdPlansQuestInSessionTable.Rows.Count > 0)
                {
                    for (int ind = startLoopInd; ind <= endLoopInd; ind++)
                    {
                        IntervPlanQuest plansQuestInSessionInMainDBItem = plansQuestInSessionInMainDB[ind];
                        // Items not included in the admin-side list are skipped. After a transfer
                        // an item's flag is cleared, so a second run over the same list skips it.
                        if (!plansQuestInSessionInMainDBItem.IsIncludedInSession)
                            continue;
                        // DataTable.Select filters the loaded member rows in memory, with an
                        // expression such as "<id column>=42".
                        DataRow[] planQuestRows = transferdPlansQuestInSessionTable.Select(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName + "=" + plansQuestInSessionInMainDBItem.Id);
                        if (planQuestRows != null && planQuestRows.Length > 0)
                        {
                            // Each item is saved on its own. If a later item throws, the earlier
                            // ones stay saved and the count reflects only them.
                            TransferPlanQuestToMainInterventionsDB(intervPlansQuestSessionManager, spirolaDBConnection_PlansQuest, spirolaDBConnection_MainInterv, plansQuestInSessionInMainDBItem);
                            numOfTransferredPlansQuest++;
                        }
                    }
                }

                _spirolaDBConnection_Curr = spirolaDBConnection_MainInterv;
                if (numOfTransferredPlansQuest > 0)
                {
                    //update status of session in main db
                    StringBuilder sb = new StringBuilder();
                    sb.Append("UPDATE ");
                    sb.Append(PlansQuestTablesInfo.PlanQuestSessionsTable.TableName);
                    sb.Append(" SET Status=");
                    // An int-based enum's GetHashCode returns its underlying value, so the numeric
                    // Received value is written.
                    sb.Append(PlanQuestSessionStatus.Received.GetHashCode());
                    sb.Append(" WHERE SessionId=");
                    sb.Append(_sessionId);
                    _spirolaDBConnection_Curr = spirolaDBConnection_MainInterv;
                    HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection_MainInterv, new String[] { sb.ToString() });
                    // The in-memory session info is updated too, so the caller sees the new status
                    // without reloading.
                    intervPlansQuestSessionInfo.Status = PlanQuestSessionStatus.Received;
                }
                return true;
            }
            catch (Exception exc)
            {
                // Reported through ProcessException, without a connection, unlike the other
                // methods in this class.
                ExceptionProcessor.ProcessException(exc, false);
                return false;
            }
            finally
            {                
                SpirolaDBConnection.CloseConnection(spirolaDBConnection_MainInterv);
                SpirolaDBConnection.CloseConnection(spirolaDBConnection_PlansQuest);
                _spirolaDBConnection_Curr = null;
                _planQuestSchema_Src = null;
                _planQuestSchema_Dest = null;
                _planQuest_Src = null;
                _planQuest_Dest = null;
                _idsOfTransferredLevel1CategorySchemas = null;
            }
        }


        /// <summary>
        /// Copies one item from the requests file into its admin database record. Call it only
        /// while TransferAllIntervPlansQuestToMainAdminDB has the static schemas and category ids
        /// set. It loads source and destination objects with the item's id, copies values of the
        /// selected level-1 categories and the comments, and sets completion dates from
        /// _dbOperationDate. It then saves the destination and marks the in-memory item and its
        /// member row as no longer included. There is no catch here, so errors propagate to the
        /// caller.
        /// </summary>
        public static void TransferPlanQuestToMainInterventionsDB(AbstrIntervPlanQuestSessionManager sessionManager, SpirolaDBConnection spirolaDBConn_IntervPlansQuest, SpirolaDBConnection spirolaDBConn_MainIntervDB, IntervPlanQuest transferredPlanQuest)
        {            
            // Release is called on both shared schemas before new objects are bound to them for
            // this item.
            _planQuestSchema_Src.ReleaseIntervPlanQuest();
            _planQuestSchema_Dest.ReleaseIntervPlanQuest();

            if (sessionManager.SessionInfo.IsIntervPlansSessionInfo)
            {
                // Source and destination use the same id and participant. The values are read from
                // the file and saved into the admin record with that id.
                _planQuest_Src = new IntervPlan(transferredPlanQuest.Id, _planQuestSchema_Src as IntervPlanSchema, transferredPlanQuest.ParticipantInfo);
                _planQuest_Dest = new IntervPlan(transferredPlanQuest.Id, _planQuestSchema_Dest as IntervPlanSchema, transferredPlanQuest.ParticipantInfo);
            }
            else
            {
                _planQuest_Src = new IntervQuestionnaire(transferredPlanQuest.Id, _planQuestSchema_Src as IntervQuestionnaireSchema, transferredPlanQuest.ParticipantInfo);
                _planQuest_Dest = new IntervQuestionnaire(transferredPlanQuest.Id, _planQuestSchema_Dest as IntervQuestionnaireSchema, transferredPlanQuest.ParticipantInfo);
            }


            //load src and dest interv plans
            // 1. src
            _spirolaDBConnection_Curr = spirolaDBConn_IntervPlansQuest;

            // 2: from db to IntervPlanQuest schema
            IntervPlanQuestDao.LoadIntervPlanQuest(ref _planQuestSchema_Src, _planQuest_Src, _spirolaDBConnection_Curr, 
                sessionManager.SessionInfo.IsIntervPlansSessionInfo ? SpirolaDBConnection.DatabaseType.IntervPlansDB : SpirolaDBConnection.DatabaseType.QuistionnairesDB, sessionManager.SessionInfo.SessionRequestsType);

            // 2. dest
            _spirolaDBConnection_Curr = spirolaDBConn_MainIntervDB;

            // 2: from db to IntervPlanQuest schema
            IntervPlanQuestDao.LoadIntervPlanQuest(ref _planQuestSchema_Dest, _planQuest_Dest, _spirolaDBConnection_Curr, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                sessionManager.SessionInfo.IsIntervPlansSessionInfo ? SessionRequestsType.IntervPlanAllCategories : SessionRequestsType.QuestionnaireRequests);

            //update IntervPlanQuest schema for destination
            foreach (IntervPlanQuestCategorySchema curSchema in _planQuestSchema_Dest.RootCategorySchema)
            {
                //skip categories that were not chosen
                if (!_idsOfTransferredLevel1CategorySchemas.Contains(curSchema.CategorySchemaID))
                    continue; 

                // Runs TransferredCategorySchemaProcessor over this selected level-1 schema.
                // Level-1 schemas outside the selected ids keep the destination's stored values.
                _planQuestSchema_Dest.ProcessCurrCategorySchema(curSchema, TransferredCategorySchemaProcessor, true, false, null);
            }

            //transfer comments
            _planQuest_Dest.Comments = _planQuest_Src.Comments;
            IntervPlan intervPlan = null;
            IntervQuestionnaire intervQuestionnaire = null;
            if (sessionManager.SessionInfo.IsIntervPlansSessionInfo)
            {
                intervPlan = _planQuest_Dest as IntervPlan;
                // A session of all categories completes both parts.
                if (sessionManager.SessionInfo.SessionRequestsType != SessionRequestsType.HealthyLifestyleRequests)
                    intervPlan.DateCompleted_Safety = _dbOperationDate;
                // Safety sessions set only the safety date, lifestyle sessions only the lifestyle
                // date, and any other type sets both.
                if (sessionManager.SessionInfo.SessionRequestsType != SessionRequestsType.SafetyAssessmentRequests)
                    intervPlan.DateCompleted_Lifestyle = _dbOperationDate;
                intervPlan.RecaluclateCompletedToBeCompletedDate(true);
            }
            else
            {
                intervQuestionnaire = _planQuest_Dest as IntervQuestionnaire;
                // Questionnaires have a single completion date.
                intervQuestionnaire.DateCompleted = _dbOperationDate;
            }

            //update in database
            IntervPlanQuestDao.SaveIntervPlanQuest(_planQuest_Dest, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, null, null, false);
            
            //update specific properties in sessions db
            if (sessionManager.SessionInfo.IsIntervPlansSessionInfo)
            {
                // The same dates are applied to the caller's list item, so the list shows the
                // completion without a reload.
                intervPlan = transferredPlanQuest as IntervPlan;
                // A session of all categories completes both parts.
                if (sessionManager.SessionInfo.SessionRequestsType != SessionRequestsType.HealthyLifestyleRequests)
                    intervPlan.DateCompleted_Safety = _dbOperationDate;
                if (sessionManager.SessionInfo.SessionRequestsType != SessionRequestsType.SafetyAssessmentRequests)
                    intervPlan.DateCompleted_Lifestyle = _dbOperationDate;
            }
            transferredPlanQuest.DateCompleted = _dbOperationDate;
            transferredPlanQuest.IsIncludedInSession = false;
            // Clears IsIncluded on the admin-side member row, so a later load of the session
            // members shows the item as no longer included.
            string query = string.Format("UPDATE {0} SET IsIncluded={1} WHERE SessionId={2} AND {3}={4}  ", PlansQuestTablesInfo.PlansQuestInSessionTable.TableName, HelperDBFunctions.ToDBValue(false, DBDataType.Boolean), sessionManager.SessionInfo.SessionId,
                PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName, transferredPlanQuest.Id);
            _spirolaDBConnection_Curr = spirolaDBConn_MainIntervDB;
            HelperDBFunctions.ExecSQLUpdateStatements(_spirolaDBConnection_Curr, new String[] { query });
        }
        /// <summary>
        /// Callback for one destination category schema during the walk. Schemas without a value
        /// type hold no value and are skipped. The matching source schema is found by id, with a
        /// level-1 flag, and if none exists the destination keeps its value. Otherwise the list
        /// item, text, numeric and selected-subcategory values are copied, plus adherence and
        /// success values when both schemas are plan schemas. It never sets stopProcessing, so the
        /// walk always continues.
        /// </summary>
        protected static void TransferredCategorySchemaProcessor(IntervPlanQuestCategorySchema categorySchema_Dest, ref bool stopProcessing, Object[] parameters)
        {
            if (categorySchema_Dest.ValueDataType == null)
                return;

            //copy data from src to dest
            IntervPlanQuestCategorySchema categorySchema_Src = _planQuestSchema_Src.FindCategorySchema(categorySchema_Dest.CategorySchemaID, categorySchema_Dest.Level == 1);
            if (categorySchema_Src == null)
                return;
            categorySchema_Dest.IntervPlanQuestCategoryValue.ListItemValue = categorySchema_Src.IntervPlanQuestCategoryValue.ListItemValue;
            categorySchema_Dest.IntervPlanQuestCategoryValue.TextValue = categorySchema_Src.IntervPlanQuestCategoryValue.TextValue;
            categorySchema_Dest.IntervPlanQuestCategoryValue.NumericValue = categorySchema_Src.IntervPlanQuestCategoryValue.NumericValue;
            categorySchema_Dest.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId = categorySchema_Src.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId;
            IntervPlanCategorySchema intervPlanCategorySchema_Dest = categorySchema_Dest as IntervPlanCategorySchema;
            IntervPlanCategorySchema intervPlanCategorySchema_Src = null;
            if (intervPlanCategorySchema_Dest != null)
            {
                intervPlanCategorySchema_Src = categorySchema_Src as IntervPlanCategorySchema;
                // Entered only when the destination is a plan schema. The source is then cast the
                // same way and assumed to be a plan schema too.
                intervPlanCategorySchema_Dest.IntervPlanCategoryValue.AdherenceToPlanItemValue = intervPlanCategorySchema_Src.IntervPlanCategoryValue.AdherenceToPlanItemValue;
                intervPlanCategorySchema_Dest.IntervPlanCategoryValue.PlanWasSucessfulItemValue = intervPlanCategorySchema_Src.IntervPlanCategoryValue.PlanWasSucessfulItemValue;
            }
        }

        #endregion transfer session plans/quest from new db (source) to main spirola db (destination)        
    }
}
