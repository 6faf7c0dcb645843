/*
 * Checks a database opened through a SpirolaDBConnection against the type the caller expects and
 * upgrades it in place when its stored type, version or subversion differ from the current ones.
 * CheckDBValidity is the entry point. It refuses a database of another known type, backs up the
 * data source, renames "tbl"-prefixed tables and creates any missing tables. It then repairs
 * predefined data and plan dates, runs the version upgrade step, creates foreign keys and writes
 * the reached version into DatabaseInfo. Init fills the inherited version id list and per-type
 * subversion table and must run before any validation. The _sessionRequestsType field is set
 * partway through CheckDBValidity and read by the later schema load and save steps, so their order
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Base_Lib;
using Base_Lib.DB;
using Base_Lib.ExceptionHandling;
using Base_Lib.UserControls;
using BelviVex.Intervention;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.DAL;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.DAL.Session;
using BelviVex.Printing;
using BelviVex.Settings;
using DatabaseType = Base_Lib.DB.SpirolaDBConnection.DatabaseType;

namespace BelviVex.DB
{
    /// <summary>
    /// Overrides Init and CheckDBValidity of DatabaseValidatorBase. Every other member is a step
    /// reached from CheckDBValidity, directly or through UpgradeSpirolaAdminDBToVersion_3, and
    /// relies on state that call sets first.
    /// </summary>
    public class SpirolaDBValidator : DatabaseValidatorBase
    {
        /// <summary>
        /// Holds the type passed to the latest CheckDBValidity call. The session-type choice inside
        /// that method reads this field rather than its parameter, so the field is assigned at the
        /// very top of the method.
        /// </summary>
        protected DatabaseType _validatedDatabaseType;
        /// <summary>
        /// Set in CheckDBValidity before CheckDataValidity runs.
        /// ValidatePredefinedIntervPlanCategories and upgrade block (5) load the intervention plan
        /// schema with this value, so calling either of them before it is set loads the schema for
        /// the default enum value instead.
        /// </summary>
        protected SessionRequestsType _sessionRequestsType;

        /// <summary>
        /// Shared signature of version upgrade steps, so the loop in CheckDBValidity can pick a
        /// step by version index and call it the same way. Returning false stops that loop, skips
        /// the foreign-key pass and leaves the stored version as it was.
        /// </summary>
        protected delegate bool UpgradeDBToVersionDelegate(SpirolaDBConnection spirolaDBConnection,
            DatabaseType validatedDBType, AdminDBTables.TypeOfAdminDB typeOfAdminDB, DataSet dataset_UpToDateAdminDB,
            SpirolaDBConnection.DB_Info actualDBInfo);


        /// <summary>
        /// Fills the version tables read during validation. The version id list gets three entries:
        /// indexes 0 and 1 hold 0 and index 2 holds the current version id, which is the only index
        /// the upgrade loop visits. Each of the four listed database type ids maps to the same last
        /// subversion.
        /// </summary>
        public override void Init()
        {
            // Both collections are created fresh here, so calling Init again replaces the earlier
            // tables instead of adding to them.
            this._SPIROLA_DB_VERSION_IDS = new List<long>(3);
            this._lastSubversionForCurVersionOfDB = new SortedList<long, int>(10);
            this._SPIROLA_DB_VERSION_IDS.Add(0L);
            this._SPIROLA_DB_VERSION_IDS.Add(0L);
            this._SPIROLA_DB_VERSION_IDS.Add(633836819622416531L);

            // Raising this value makes every listed type look out of date on its next check,
            // because the fast path in CheckDBValidity compares the stored subversion against it.
            // The subversion-gated blocks in UpgradeSpirolaAdminDBToVersion_3 test against 1, 8,
            // 10 and 11, so a new block needs a matching raise here.
            int lastSubversion = 11;
            // Keys are database type ids with their names noted beside them. SpirometryDB has no
            // entry, which matches CheckDBValidity returning for that type before it asks for a
            // subversion.
            this._lastSubversionForCurVersionOfDB.Add(633832505370726405/*AdminDB*/, lastSubversion);
            this._lastSubversionForCurVersionOfDB.Add(633832505484317247/*IntervPlansRequestsDB*/, lastSubversion);
            this._lastSubversionForCurVersionOfDB.Add(633832505484317248/*QuestionnaireRequestsDB*/, lastSubversion);
            this._lastSubversionForCurVersionOfDB.Add(633832505484317249/*TempDBForScannedQuestionnaires*/, lastSubversion);
        }

        /// <summary>
        /// Returns false when the location holds a different known type (after a warning box) or
        /// has no version and lacks the DataTypes table; otherwise returns true, whether the
        /// database was already current or has just been upgraded. actualDBInfo is passed by
        /// reference, so the caller sees the type, version and subversion written by the upgrade.
        /// Types outside the five handled ones return true without any check.
        /// </summary>
        public override bool CheckDBValidity(SpirolaDBConnection spirolaDBConnection,
            DatabaseType validatedDBType, ref SpirolaDBConnection.DB_Info actualDBInfo)
        {
            // Stored before anything else because the session-type selection further down reads
            // the field, not the parameter.
            this._validatedDatabaseType = validatedDBType;

            // first: make sure, the given database is OK and has the required structure
            if (validatedDBType == DatabaseType.SpirolaAdminDB
                || validatedDBType == DatabaseType.IntervPlansDB
                || validatedDBType == DatabaseType.QuistionnairesDB
                || validatedDBType == DatabaseType.TempDBForScannedQuestionnaires
                || validatedDBType == DatabaseType.SpirometryDB
                )
            {
                // Unknown means no type is recorded, which is treated like a fresh or
                // pre-versioned database and allowed through. Any other recorded type that differs
                // is refused. Example: validating an IntervPlansDB location whose DatabaseInfo
                // says SpirolaAdminDB shows the warning and returns false without changing
                // anything.
                if (actualDBInfo.DbType != DatabaseType.Unknown
                    && actualDBInfo.DbType != validatedDBType)
                {
                    // there is a database at this location, however it is not of the same type as requested to verify
                    StringBuilder message = new StringBuilder();
                    message.Append("Error: Database ");
                    // The friendly description of the connection options names the location in the
                    // message, so the user can tell which database was refused.
                    message.Append(spirolaDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());

                    message.Append(" is ");
                    // Describes the type actually found in the database; each phrase starts with a
                    // space because it is appended straight after " is ".
                    if (actualDBInfo.DbType == DatabaseType.IntervPlansDB)
                        message.Append(" intervention plans requests");
                    else if (actualDBInfo.DbType == DatabaseType.QuistionnairesDB)
                        message.Append(" questionnaire requests");
                    else if (actualDBInfo.DbType == DatabaseType.SpirolaAdminDB)
                        message.Append(" an administrative");
                    else if (actualDBInfo.DbType == DatabaseType.TempDBForScannedQuestionnaires)
                        message.Append(" a temporary database for scanned questionnaires");

                    message.Append(" database.");
                    message.Append(Environment.NewLine);
                    message.Append(" Please chose a valid");

                    // Describes the type the caller asked for, completing the sentence "Please
                    // chose a valid ... database."
                    if (validatedDBType == DatabaseType.IntervPlansDB)
                        message.Append(" intervention plans requests");
                    else if (validatedDBType == DatabaseType.QuistionnairesDB)
                        message.Append(" questionnaire requests");
                    else if (validatedDBType == DatabaseType.SpirolaAdminDB)
                        message.Append(" administrative");
                    message.Append(" database.");

                    // Modal warning; the caller learns nothing more than the false result, so any
                    // follow-up such as asking for another location is up to it.
                    CustomMessageBox.Show(message.ToString(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }// if  actualDBInfo.DbType != 0 && actualDBInfo.DbType != validatedDBType

                // Spirometry databases skip the version check and the whole upgrade path. The
                // called step returns true without touching the database, and its result is not
                // used here.
                if (validatedDBType == DatabaseType.SpirometryDB)
                {
                    UpgradeSpirometryDBToVersion_3(spirolaDBConnection, validatedDBType);
                    return true;
                }

                // Current version id and last subversion for this database type. A negative
                // subversion turns off the subversion comparison in the fast-path test below.
                long actualDbVersion = this.GetSpirolaDBVersionId();
                int actualDbSubverion = this.GetLastSubversionForCurVersionOfDB(validatedDBType);

                // Fast path: matching type, version and subversion means nothing needs doing.
                // Example: stored type IntervPlansDB with the current version and subversion 11,
                // against a current subversion of 11, returns true at once; a stored subversion of
                // 10 falls through to the upgrade.
                if (actualDBInfo.DbType==validatedDBType
                    && actualDBInfo.Db_Version == actualDbVersion                    
                     && (actualDbSubverion < 0 || actualDBInfo.Db_Subversion == actualDbSubverion)
                    )
                {
                    // the database exists and has the right DB Type, version and subversion.
                    // Do not do anything
                    return true;
                }

                // Maps the database type to the table-set kind that AdminDBTables uses to build
                // schemas. SpirometryDB has already returned, so the final else branch only throws
                // if the type list above and this mapping drift apart.
                AdminDBTables.TypeOfAdminDB typeOfAdminDB = AdminDBTables.TypeOfAdminDB.SpirolaAdminDB;

                if (validatedDBType == DatabaseType.SpirolaAdminDB)
                    typeOfAdminDB = AdminDBTables.TypeOfAdminDB.SpirolaAdminDB;
                else if (validatedDBType == DatabaseType.IntervPlansDB)
                    typeOfAdminDB = AdminDBTables.TypeOfAdminDB.IntervPlansRequestsDB;
                else if (validatedDBType == DatabaseType.QuistionnairesDB)
                    typeOfAdminDB = AdminDBTables.TypeOfAdminDB.QuestionnaireRequestsDB;
                else if (validatedDBType == DatabaseType.TempDBForScannedQuestionnaires)
                    typeOfAdminDB = AdminDBTables.TypeOfAdminDB.TempDBForScannedQuestionnaires;            
                else
                    ExceptionProcessor.ThrowTalmerixException("Code Error: SpirolaDBValidator.UpgradeSpirolaAdminDBToVersion_3() was not passed a valid 'validatedDBType' argument value!");


                // Filled only by the DataTypes check for unversioned databases and reused later by
                // the rename retry loop.
                DatabaseTableInfosList foundDBTables = null;

                // A version of zero or below means DatabaseInfo holds no version. Such a database
                // is accepted only if it already has the DataTypes table, under its plain name or
                // with the "tbl" prefix, so an unrelated database at the location is left
                // untouched and the method returns false.
                if (actualDBInfo.Db_Version <= 0)
                {
                    // the database has no version information: it must contain the "DataTypes" table,
                    // either under its own name or with a "tbl" prefix
                    string tableNameAdminDB= string.Format("{0}", AdminDBTables.GetTableName(AdminDBTables.TablesList.DataTypes));
                    string tableNamePatSurvDBReq= string.Format("tbl{0}", tableNameAdminDB);
                    // Lists database tables filtered by the plain DataTypes name; a null result is
                    // treated the same as the table being absent.
                    foundDBTables = Base_Lib.DB.HelperDBFunctions.GetListOfDatabaseObjectsInOleDB(spirolaDBConnection, true, false, tableNameAdminDB, false);
                    if (foundDBTables == null || (!foundDBTables.ContainsTable(tableNameAdminDB) &&
                    !foundDBTables.ContainsTable(tableNamePatSurvDBReq)) )
                    {// the database did not validate as a Spirola AdminDB. Do not do anything
                        return false;
                    }
                }

                // back up the file
                if (spirolaDBConnection.DatabaseInfo.DBConnectionOptions.DataSource != string.Empty)
                {
                    // The backup runs before any rename or schema change, and only when the
                    // connection names a data source. The returned backup path is shown to the
                    // user in the message below.
                    string bckupFile = HelperFunctions.BackupFile(spirolaDBConnection.DatabaseInfo.DBConnectionOptions.DataSource);

                    // Placeholders: {0} is the data source, {1} the backup file and {2} a line
                    // break, used three times to split the message over several lines.
                    CustomMessageBox.Show(string.Format("Database '{0}' {2}will be upgraded to new format and it was backed up to a file {2}'{1}'."
                     + "{2}Please make sure to store the backed up database to a safe location, since it might contain sensitive information!", 
                     spirolaDBConnection.DatabaseInfo.DBConnectionOptions.DataSource, bckupFile, Environment.NewLine),
                     "Database was backed up...");
                }

                // Every value of TablesList produces one rename pair below, so list capacity is
                // based on its length; the two pairs added by hand just exceed that capacity,
                // which the lists absorb by growing.
                Array allTables = Enum.GetValues(typeof(AdminDBTables.TablesList));

                List<string> originalTableNames = new List<string>(allTables.Length);
                List<string> renamedTableNames = new List<string>(allTables.Length);

                // build lists of "tbl"-prefixed tables that need to be renamed to their plain names
                originalTableNames.Add("tblQuestionnaire");
                // Two fixed pairs come first, so tblQuestionnaire and tblTagType are renamed
                // whatever TablesList contains. Index i of originalTableNames and
                // renamedTableNames always describes one rename.
                renamedTableNames.Add("Questionnaire");

                originalTableNames.Add("tblTagType");
                renamedTableNames.Add("TagType");

                // For each table, pairs "tbl<Name>" with "<Name>". Example: the DataTypes entry
                // yields tblDataTypes renamed to DataTypes; a database that never had prefixed
                // names simply has nothing to rename for that pair.
                foreach (AdminDBTables.TablesList tableItem in allTables)
                {
                    string tableName = AdminDBTables.GetTableName(tableItem);
                    string tableNameRenamed = string.Format("tbl{0}", tableName);

                    originalTableNames.Add(tableNameRenamed);
                    renamedTableNames.Add(tableName);
                }
                // Receives the names whose rename reported an error; an empty list means every
                // rename went through and the wait loop below is skipped.
                List<string> errorsOnRenameTableNames = HelperDBFunctions.RenameTables(spirolaDBConnection, originalTableNames, renamedTableNames);

                // apparently, a sequential call to the rename query sometimes returns an error "cannot access the file, which is already open".
                // Let's wait for a bit to rename all the tables
                if (errorsOnRenameTableNames.Count > 0)
                {
                    // Retry loop: lists the tables again and, if any name from the error list is
                    // not yet present, closes the connection, waits 100 ms, reopens it and checks
                    // again. It leaves only once every name in the error list is found.
                    bool retryCheck = false;
                    do
                    {
                        retryCheck = false;
                        // Lists all database tables again without a name filter, so each failed
                        // name can be looked up in one result.
                        foundDBTables = Base_Lib.DB.HelperDBFunctions.GetListOfDatabaseObjectsInOleDB(spirolaDBConnection, true, false, null, true);
                        foreach (string tableToRename in errorsOnRenameTableNames)
                        {
                            if (!foundDBTables.ContainsTable(tableToRename))
                            {
                                retryCheck = true;
                                // The connection is closed and reopened around the pause, so the
                                // next listing runs on a fresh open of the database.
                                spirolaDBConnection.Connection.Close();
                                System.Threading.Thread.Sleep(100);
                                spirolaDBConnection.Connection.Open();
                                break;
                            }
                        }
                    } while (retryCheck);
                }

                // create the tables of the new schema:
                List<AdminDBTables.TablesList> datasetTableNames;
                // Builds the full table schema for this database kind. This dataset is also handed
                // to the upgrade step as dataset_UpToDateAdminDB; the table list written to
                // datasetTableNames is not used further.
                DataSet dataset_NewSchema = AdminDBTables.FillAdminDBSchema(typeOfAdminDB, DatabaseObjectType.Table, out datasetTableNames);
                // Only tables are created in this pass, so the data repairs and upgrade steps can
                // already read and write the new tables and columns before any foreign-key
                // constraint is added.
                Base_Lib.DB.HelperDBFunctions.CreateDBObjectsInDBIfNeeded(spirolaDBConnection, dataset_NewSchema, true, DatabaseObjectType.Table);


                SessionRequestsType loadedSessionRequestsType;
                // Reads the field stored at the top of the method. Administrative databases use
                // all plan categories, and questionnaire and temporary scanned-questionnaire
                // databases use questionnaire requests.
                if (_validatedDatabaseType == DatabaseType.SpirolaAdminDB)
                    loadedSessionRequestsType = SessionRequestsType.IntervPlanAllCategories;                
                else if (_validatedDatabaseType == DatabaseType.IntervPlansDB)
                {
                    // Default for plan request databases, replaced right after by the type stored
                    // in the database's own session info.
                    loadedSessionRequestsType = SessionRequestsType.SafetyAssessmentRequests;
                    AbstrIntervPlanQuestSessionManager sessionManagerBase;
                    // Session info is read with a factory that builds the validation-only session
                    // manager defined at the end of this class; the manager returned through the
                    // out parameter is not used afterwards.
                    IntervPlanQuestSessionInfo sessionInfo = IntervPlanQuestSessionDao.LoadSessionInfoFromRequestsDB(spirolaDBConnection,
                         (sessionReqsType, sessionDBConnOptions)=> { return new PlanQuestSessionManager_ForValidation(sessionReqsType, sessionDBConnOptions); },
                        out sessionManagerBase);                   
                    loadedSessionRequestsType = sessionInfo.SessionRequestsType;
                }
                else// QuestionnaireRequestsDB, TempDBForScannedQuestionnaires
                    loadedSessionRequestsType = SessionRequestsType.QuestionnaireRequests;
                // Stored for CheckDataValidity and upgrade block (5), which both load the plan
                // schema with this session type.
                this._sessionRequestsType = loadedSessionRequestsType;


                // Data repairs run on every pass that misses the fast path, before the version
                // upgrade loop, so they also run when only the type record was missing.
                this.CheckDataValidity(spirolaDBConnection, validatedDBType);

                // upgrade DB structure, if needed
                long lastUpdatedDBVersion = 0;
                // Position of the stored version id in the version id list; the loop compares it
                // with the step index to decide whether the step still applies.
                int indOFResolvedDgVersion = GetDBVersionIndFromVersionId(actualDBInfo.Db_Version);
                bool anyErrorsWhileUpdatingDB = false;

                // Distinguishes the case where the loop skipped its step from the case where it
                // ran it, because the final version write further down only happens when the loop
                // did nothing.
                bool wasAnyUpgradeDone = false;// if any upgrade was performed, we need to set the final db version to the latest version id
                // Visits only index 2, so at most one upgrade step runs. The step is skipped when
                // the stored version index is higher, or equal with a subversion already at or
                // past the current one.
                for (int j = 2; j <= 2; ++j)
                {
                    // Recorded before the skip test, so it always holds the version id of the
                    // index being examined.
                    lastUpdatedDBVersion = this._SPIROLA_DB_VERSION_IDS[j];
                    // Example: stored index 2 with subversion 8 and current subversion 11 runs the
                    // step; stored index 2 with subversion 11 continues, leaving wasAnyUpgradeDone
                    // false and the version write to the block after the loop.
                    if (				
                    indOFResolvedDgVersion > j || (indOFResolvedDgVersion == j && actualDBInfo.Db_Subversion >= actualDbSubverion)
                        )
                        continue;

                    UpgradeDBToVersionDelegate upgrDBFunc = null;
                    // Index 2 maps to the version 3 step; any other index would leave the delegate
                    // null, which the test below treats as success.
                    if (j == 2)
                        upgrDBFunc = new UpgradeDBToVersionDelegate(UpgradeSpirolaAdminDBToVersion_3);                  
                    // A null step counts as success. On success the in-memory info takes this type
                    // and version and is written to DatabaseInfo, with the current subversion when
                    // the version reached is the current one and -1 otherwise, so a later check
                    // still sees the database as behind.
                    if (upgrDBFunc == null || upgrDBFunc(spirolaDBConnection, validatedDBType, typeOfAdminDB,
                        dataset_NewSchema, actualDBInfo))
                    {
                        actualDBInfo.DbType = validatedDBType;
                        actualDBInfo.Db_Version = lastUpdatedDBVersion;

                        if (lastUpdatedDBVersion == actualDbVersion)
                            actualDBInfo.Db_Subversion = actualDbSubverion;
                        else
                            actualDBInfo.Db_Subversion = -1;
                        // Persists the new type, version and subversion right after the step, so
                        // the stored state matches the upgrade just done.
                        this.ModifyDatabaseInfoTable(spirolaDBConnection, actualDBInfo);
                    }
                    else
                    {
                        // A failed step stops the loop and the flag skips both the foreign-key
                        // pass and the final version write, so DatabaseInfo keeps its earlier
                        // values and the upgrade is attempted again on the next check.
                        anyErrorsWhileUpdatingDB = true;
                        break;
                    }
                    // Only reached after a successful step, because the failure branch breaks out
                    // before it.
                    wasAnyUpgradeDone = true;
                }// for j



                if (!anyErrorsWhileUpdatingDB)
                {
                    // create the foreign key constraints in a second pass (tables and constraints cannot be created in one pass,
                    // because of the cyclic schema references)
                    dataset_NewSchema = AdminDBTables.FillAdminDBSchema(typeOfAdminDB, DatabaseObjectType.ForeignKey, out datasetTableNames);
                    // Creating constraints after the upgrade step means data the step moved or
                    // converted is already in place when they are added.
                    Base_Lib.DB.HelperDBFunctions.CreateDBObjectsInDBIfNeeded(spirolaDBConnection, dataset_NewSchema, true, DatabaseObjectType.ForeignKey);

                    // Reached when the loop skipped its step, for example when the stored version
                    // and subversion are already current but the stored type was Unknown; the
                    // current type, version and subversion are then written so the next check
                    // takes the fast path.
                    if (!wasAnyUpgradeDone)
                    {// the schema was recreated, so the database info has to be set to the current version
                        actualDBInfo.DbType = validatedDBType;
                        actualDBInfo.Db_Version = actualDbVersion;
                        actualDBInfo.Db_Subversion = actualDbSubverion;
                        this.ModifyDatabaseInfoTable(spirolaDBConnection, actualDBInfo);
                    }
                }


                // Returns true even when the upgrade step failed; that failure only shows in
                // DatabaseInfo keeping its old version.
                return true;
            }// if db created for this software

            else
            {
                // Connections of other types are accepted without any check or change.
                return true;// other connections - ignore	
            }
        }

        /// <summary>
        /// Runs three repairs in a fixed order: predefined data types, then a load and save of the
        /// plan schema, then the plan date check. The schema load uses _sessionRequestsType, so
        /// CheckDBValidity sets that field before calling this.
        /// </summary>
        protected void CheckDataValidity(SpirolaDBConnection spirolaDBConnection,
            DatabaseType validatedDatabaseType)
        {
            // make sure that the predefined DataTypes, ListItems and numeric data type infos are present in the database
            this.ValidateDataTypes(spirolaDBConnection);

            // load and save the intervention plan schema of the database
            this.ValidatePredefinedIntervPlanCategories(spirolaDBConnection, validatedDatabaseType);

            // make sure that the completion dates of the intervention plans are consistent
            this.ValidateDataIntegrity(spirolaDBConnection, validatedDatabaseType);
        }


        /// <summary>
        /// Writes the type, version and, when the column exists, subversion into DatabaseInfo. If
        /// any row exists, every row is updated (the statement has no WHERE clause); otherwise one
        /// row with Id 1 is inserted. Example: type value 5, version V and subversion 11 on an
        /// existing row give "UPDATE DatabaseInfo SET DB_TYPE_ID=5, DB_VERSION_ID=V,
        /// DB_SUBVERSION=11".
        /// </summary>
        protected void ModifyDatabaseInfoTable(SpirolaDBConnection spirolaDBConnection,
            SpirolaDBConnection.DB_Info dbInfo)
        {
            StringBuilder sbTableQuery = new StringBuilder(1000);

            DataTable dataTableDbInfo = null;

            bool insertNewDbInfo = false;

            // Reads at most one row; the result serves both to see whether a row exists and to see
            // which columns the table has.
            dataTableDbInfo = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, "SELECT TOP 1 * FROM DatabaseInfo");
            // Some DatabaseInfo tables have no DB_SUBVERSION column, so the subversion is written
            // only when the column appears in the read result; without it the stored state carries
            // type and version only.
            bool dbInfoConatinsSubversionField = dataTableDbInfo.Columns.Contains("DB_SUBVERSION");

            // A row being present sets the flag that selects the UPDATE branch; an empty table
            // leads to the INSERT branch.
            if (dataTableDbInfo != null && dataTableDbInfo.Rows.Count > 0)
                insertNewDbInfo = true;

            if (insertNewDbInfo)
            {
                sbTableQuery.Append("UPDATE DatabaseInfo SET ");
                sbTableQuery.Append("DB_TYPE_ID=");
                // The enum is cast to long so its number, not its name, goes into the statement;
                // all values here are numeric and need no quoting.
                sbTableQuery.Append((long)dbInfo.DbType);
                sbTableQuery.Append(", ");

                sbTableQuery.Append("DB_VERSION_ID=");
                sbTableQuery.Append(dbInfo.Db_Version);
                if (dbInfoConatinsSubversionField)
                {
                    sbTableQuery.Append(", ");
                    sbTableQuery.Append("DB_SUBVERSION=");
                    sbTableQuery.Append(dbInfo.Db_Subversion);
                }
            }
            else
            {
                // Inserts with a fixed Id of 1; the column list and value list gain DB_SUBVERSION
                // together, keeping both lists the same length.
                sbTableQuery.Append("INSERT INTO DatabaseInfo(Id, DB_TYPE_ID, DB_VERSION_ID ");
                if (dbInfoConatinsSubversionField)
                    sbTableQuery.Append(", DB_SUBVERSION ");
                sbTableQuery.Append(") VALUES (1, ");
                sbTableQuery.Append((long)dbInfo.DbType);
                sbTableQuery.Append(", ");
                sbTableQuery.Append(dbInfo.Db_Version);
                if (dbInfoConatinsSubversionField)
                {
                    sbTableQuery.Append(", ");
                    sbTableQuery.Append(dbInfo.Db_Subversion);
                }
                sbTableQuery.Append(")");


            }

            // Runs the single built statement on the same connection the upgrade uses.
            Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
        }


        /// <summary>
        /// Returns true without touching the database; CheckDBValidity calls it for spirometry
        /// databases and does not use the result.
        /// </summary>
        protected bool UpgradeSpirometryDBToVersion_3(SpirolaDBConnection spirolaDBConnection,
            DatabaseType validatedDBType)
        {
            return true;
        }


        /// <summary>
        /// Upgrades one database in five numbered blocks, each gated by the stored version index
        /// and subversion: (1) and (2) only before index 2, with (2) only for administrative
        /// databases; (3) below subversion 1 except questionnaire databases; (4) below subversion
        /// 10; (5) below subversion 11. Blocks run in order and later ones use the tables and
        /// columns earlier ones made. It has no false return path.
        /// </summary>
        protected bool UpgradeSpirolaAdminDBToVersion_3(SpirolaDBConnection spirolaDBConnection,
            DatabaseType validatedDBType, AdminDBTables.TypeOfAdminDB typeOfAdminDB, DataSet dataset_UpToDateAdminDB,
            SpirolaDBConnection.DB_Info actualDbInfo)
        {
            // Index of the stored version in the version list; values below 2 mark the older
            // layout that blocks (1) and (2) convert.
            int actualDbVersionNumInd = GetDBVersionIndFromVersionId(actualDbInfo.Db_Version);

            string sql = null;

            StringBuilder sbTableQuery = null;

            List<string> queryStrings = new List<string>(10);

            // Schemas of the old tables, read in block (1). Block (2), the transfer helper and the
            // drop helper all read it, and it stays null when block (1) did not run, which block
            // (2) avoids by using the same index test.
            DataSet dataSet_Spirola_V2_Tables = null;
            // Collects only new columns to be created, one table per entry, so the create call
            // sees nothing but the additions.
            DataSet dataSetNewColumns = new DataSet();
            DataTable dataTbl = null;
            // Set only when Intervention.ParticipantId is stored as text; block (2) converts
            // participant ids only when this is true.
            bool wasDataTypeUpdate = false;
            DataColumn dataColumn;

            // (1)
            // In an old database, read the schemas of the old tables and add the new numeric participant id columns
            if (actualDbVersionNumInd < 2)
            {
                dataSet_Spirola_V2_Tables = new DataSet();
                // Reads the schemas of the twelve listed old tables into the dataset. Each later
                // lookup by table name is checked against null before use, since a database may
                // lack some of these tables.
                Base_Lib.DB.HelperDBFunctions.GetTablesSchemas(spirolaDBConnection,
                      new string[] { 
                          "DataTypes", "Intervention", "IntervPlan", "IntervPlanCategory1", "IntervPlanCategory1_Schema",
                          "IntervPlanCategory2", "IntervPlanCategory2_Schema", "IntervPlanPreferences", "IntervPlanSchema", 
                          "ListItems", "Questionnaire", "TagType"}, null, ref dataSet_Spirola_V2_Tables);

                // Foreign keys on TagType.TagTypeId are removed first, since the TagType table
                // itself is dropped at the end of block (2).
                if (dataSet_Spirola_V2_Tables.Tables["TagType"] != null)
                    Base_Lib.DB.HelperDBFunctions.DeleteForeignKeys(spirolaDBConnection, null, "TagType", null, "TagTypeId");

                dataTbl = dataSet_Spirola_V2_Tables.Tables["Intervention"];
                if (dataTbl != null)
                {
                    // Foreign keys on Intervention.InterventionId are removed before the
                    // Intervention columns are changed and before the InterventionId columns of
                    // IntervPlan and Questionnaire are dropped.
                    Base_Lib.DB.HelperDBFunctions.DeleteForeignKeys(spirolaDBConnection, null, "Intervention", null, "InterventionId");

                    dataColumn =  dataTbl.Columns["ParticipantId"];
                    // A numeric ParticipantId leaves wasDataTypeUpdate false, and block (2) then
                    // skips the whole participant remapping.
                    if (dataColumn != null && dataColumn.DataType == typeof(string))
                    {// the textual "ParticipantId" is converted into a new numeric "ParticipantId_Num" column
                        wasDataTypeUpdate = true;

                        // A fresh DataTable replaces the schema table in dataTbl, so only the new
                        // ParticipantId_Num column is passed on for creation.
                        dataTbl = new DataTable("Intervention");

                        dataSetNewColumns.Tables.Add(dataTbl);
                        AdminDBTables.AddTempColumnToTable(dataTbl, "ParticipantId_Num", NorvovikDataTypes.DecimalType);

                    }// if not of correct type
                }// if intervention table was found

                if (dataSet_Spirola_V2_Tables.Tables["Questionnaire"] != null)
                {
                    // Questionnaire gets a numeric ParticipantId column in the same create pass as
                    // the Intervention column.
                    dataTbl = new DataTable("Questionnaire");
                    AdminDBTables.AddTempColumnToTable(dataTbl, "ParticipantId", NorvovikDataTypes.DecimalType);
                    dataSetNewColumns.Tables.Add(dataTbl);
                }

                // Creates the collected columns in one call before block (2) starts filling them.
                Base_Lib.DB.HelperDBFunctions.CreateDBObjectsInDBIfNeeded(spirolaDBConnection, dataSetNewColumns, true, DatabaseObjectType.Table);
            }// if actualDbVersionNumInd < 2


            // (2)
            // Move the data of an old administrative database into the new structure
            if (actualDbVersionNumInd < 2 && typeOfAdminDB == AdminDBTables.TypeOfAdminDB.SpirolaAdminDB)
            {
                // Old schemas read in block (1): Intervention decides whether the conversion runs,
                // IntervPlan must exist for it, and Questionnaire is optional.
                DataTable interventionTabe = dataSet_Spirola_V2_Tables.Tables["Intervention"];
                DataTable intervPlanTabe = dataSet_Spirola_V2_Tables.Tables["IntervPlan"];
                DataTable questionnaire = dataSet_Spirola_V2_Tables.Tables["Questionnaire"];

                if (interventionTabe != null)
                {
                    if (wasDataTypeUpdate)
                    {
                        bool bPutIdsIntoParticipantsTable = true;

                        // A row in Participants means existing participants must be matched before
                        // new ones are created. An empty table lets every distinct id be inserted
                        // without lookups.
                        dataTbl = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, "SELECT TOP 1 ParticipantId_Spirola FROM Participants ");
                        if (dataTbl.Rows.Count > 0)
                        {// if Participants table is not empty, the existing participants are searched for each ID
                            bPutIdsIntoParticipantsTable = false;
                        }

                        DataColumn dataColumnIntervPlan = null, dataColumnQuest = null;

                        // IntervPlan is required for the conversion; its absence throws, ending
                        // the upgrade before any participant is written.
                        if (intervPlanTabe != null)
                            dataColumnIntervPlan = intervPlanTabe.Columns["InterventionId"];
                        else
                            ExceptionProcessor.ThrowTalmerixException(string.Format("Error: Wrong data format. Table '{0}' is missing.", PlansQuestTablesInfo.PlanQuestTable.TableName));


                        if (questionnaire != null)
                            dataColumnQuest = questionnaire.Columns["InterventionId"];

                        sbTableQuery = new StringBuilder(2000);
                        // Ordering by ParticipantId puts equal ids on adjacent rows, so a repeated
                        // id reuses the previous number instead of another lookup or insert.
                        // Example: rows A12, A12, B7 find or create one participant for A12, reuse
                        // it on the second row, then handle B7.
                        sbTableQuery.Append(" SELECT InterventionId, ParticipantId, ParticipantId_Num, Comments FROM Intervention ORDER BY ParticipantId");

                        dataTbl = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, sbTableQuery.ToString());
                        if (dataTbl != null)
                        {
                            // Memory of the last handled id and its number; null at the start, so
                            // the first row never takes the reuse branch.
                            string previousParticipantId = null;
                            long previousParticipantIdNum = 0;
                            foreach (DataRow r in dataTbl.Rows)
                            {
                                // Each intervention row builds its own batch of statements, run
                                // together at the end of its iteration.
                                queryStrings.Clear();

                                long interventionID = long.Parse(r["InterventionId"].ToString());
                                long newParticipantId = -1;
                                string participantedIdAsStr = r["ParticipantId"].ToString().Trim();
                                string participantNonNumericExtraField = null;
                                // A trimmed, non-empty Comments value is kept to be appended to
                                // the linked plans and questionnaires; blank or null comments
                                // become null and add nothing.
                                if (!r.IsNull("Comments"))
                                {
                                    participantNonNumericExtraField = ((string)r["Comments"]).Trim();
                                    if (participantNonNumericExtraField == string.Empty)
                                        participantNonNumericExtraField = null;
                                }
                                else
                                    participantNonNumericExtraField = null;

                                // Empty ids are grouped under the text Unknown, so all blank ids
                                // map to one participant.
                                if (participantedIdAsStr == string.Empty)
                                    participantedIdAsStr = "Unknown";

                                // The comparison ignores case, so ids that differ only in letter
                                // case share one participant.
                                if (string.Compare(participantedIdAsStr, previousParticipantId, true) == 0)
                                {// if this is the same ID as in the previous iteration, 
                                 // then it can be safely assumed it is this person, and we don't have to search the Participants DB for it

                                    newParticipantId = previousParticipantIdNum;
                                }
                                else
                                {
                                    if (!bPutIdsIntoParticipantsTable)
                                    {// check if there is already such a participant
                                        // The number already stored in ParticipantId_Num is
                                        // accepted only when it is positive and found in
                                        // Participants; otherwise it falls back to -1.
                                        if (!r.IsNull("ParticipantId_Num"))
                                        {
                                            newParticipantId = long.Parse(r["ParticipantId_Num"].ToString());
                                            if (newParticipantId > 0)
                                            {
                                                dataTbl = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text,
                                                    string.Format("SELECT TOP 1 ParticipantId_Spirola, ParticipantId_Company FROM Participants WHERE ParticipantId_Spirola={0}",
                                                    newParticipantId));
                                                if (dataTbl.Rows.Count == 0)
                                                    newParticipantId = -1;// id does not exist
                                            }//  if (newParticipantId > 0)
                                        }

                                        // Without an accepted number, the textual id is looked up
                                        // as the company id, and a match supplies the participant
                                        // number.
                                        if (!(newParticipantId > 0))
                                        {
                                            dataTbl = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text,
                                                    string.Format("SELECT TOP 1 ParticipantId_Spirola, ParticipantId_Company FROM Participants WHERE ParticipantId_Company={0}",
                                                    Base_Lib.DB.HelperDBFunctions.ToDBValue(participantedIdAsStr, DBDataType.Text)));
                                            if (dataTbl.Rows.Count > 0)
                                            {
                                                DataRow thisRow = dataTbl.Rows[0];
                                                newParticipantId = long.Parse(thisRow["ParticipantId_Spirola"].ToString());
                                            }
                                        }
                                    }// if (!bPutIdsIntoParticipantsTable)


                                    // Still negative means no match was found or the lookups were
                                    // skipped; a new id is generated and its insert is queued
                                    // ahead of the updates in the same batch, so the participant
                                    // exists before it is referenced.
                                    if (newParticipantId < 0)
                                    {
                                        sbTableQuery = new StringBuilder(2000);
                                        newParticipantId = HelperFunctions.GenerateID();

                                        sbTableQuery.Append("INSERT INTO Participants(ParticipantId_Spirola, ParticipantId_Company) VALUES( ");
                                        sbTableQuery.Append(newParticipantId);
                                        sbTableQuery.Append(", ");
                                        sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(participantedIdAsStr, DBDataType.Text));
                                        sbTableQuery.Append(")");

                                        queryStrings.Add(sbTableQuery.ToString());
                                    }


                                    // Remembered for the next row's shortcut, including ids that
                                    // were just generated.
                                    previousParticipantId = participantedIdAsStr;
                                    previousParticipantIdNum = newParticipantId;
                                }

                                // store the numeric participant id in the "ParticipantId_Num" column
                                sbTableQuery = new StringBuilder(2000);
                                // Stores the number in the temporary column; after all rows the
                                // text column is dropped and this value is copied into the new
                                // numeric ParticipantId.
                                sbTableQuery.Append("UPDATE Intervention SET ParticipantId_Num=");
                                sbTableQuery.Append(newParticipantId);
                                sbTableQuery.Append(" WHERE InterventionId=");
                                sbTableQuery.Append(interventionID);

                                queryStrings.Add(sbTableQuery.ToString());

                                // change the participant id and append the comments in the associated plans and questionnaires
                                for (int j = 1; j >= 0; --j)
                                {
                                    string tableName;
                                    if (j == 1)
                                    {
                                        if (dataColumnIntervPlan == null)
                                            continue;
                                        tableName = "IntervPlan";
                                    }
                                    else
                                    {
                                        if (dataColumnQuest == null)
                                            continue;
                                        tableName = "Questionnaire";
                                    }
                                    sbTableQuery = new StringBuilder(2000);
                                    sbTableQuery.Append("UPDATE ");
                                    sbTableQuery.Append(tableName);
                                    sbTableQuery.Append(" SET ParticipantId=");
                                    sbTableQuery.Append(newParticipantId);
                                    // The comment is appended after "; " and two spaces using the
                                    // & text operator, so existing plan and questionnaire comments
                                    // are kept in front of it.
                                    if (participantNonNumericExtraField != null)
                                    {
                                        sbTableQuery.Append(", ");
                                        sbTableQuery.Append(" Comments=Comments&");
                                        sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(";  " + participantNonNumericExtraField, DBDataType.Text));
                                    }
                                    sbTableQuery.Append(" WHERE InterventionId=");
                                    sbTableQuery.Append(interventionID);

                                    queryStrings.Add(sbTableQuery.ToString());
                                }// for j

                                // Runs this row's insert and updates as one batch before the next
                                // row is read.
                                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, queryStrings);
                            }
                        }

                        // After all rows: the text column is removed, a numeric ParticipantId of
                        // the same name is created and the saved numbers are copied in. The name
                        // must be free before the new column can take it, which fixes this order.
                        Base_Lib.DB.HelperDBFunctions.DeleteColumn(spirolaDBConnection, "Intervention", "ParticipantId");

                        // add the new numeric "ParticipantId" field and move over the values of the "ParticipantId_Num" field
                        DataSet tmp2 = new DataSet();
                        dataTbl = new DataTable("Intervention");
                        AdminDBTables.AddTempColumnToTable(dataTbl, "ParticipantId", NorvovikDataTypes.DecimalType);

                        tmp2.Tables.Add(dataTbl);
                        Base_Lib.DB.HelperDBFunctions.CreateDBObjectsInDBIfNeeded(spirolaDBConnection, tmp2, true, DatabaseObjectType.Table);

                        // Copies the numbers for every row at once; ParticipantId_Num is dropped
                        // later by the drop helper.
                        Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, "UPDATE Intervention SET ParticipantId=ParticipantId_Num");
                    }// if "ParticipantId" was of type "string"
                }// if intervention table was found


                // update the "DataTypes" column "ControlType" from 3  to 2
                sbTableQuery = new StringBuilder(500);
                // Every data type with ControlType 3 is set to 2. This runs for administrative
                // databases whether or not the participant conversion ran.
                sbTableQuery.Append("UPDATE DataTypes SET ControlType=");
                sbTableQuery.Append(2);
                sbTableQuery.Append(" WHERE ControlType=3");

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());


                // Ensure that "IntervPlanSchema" and "QuestSchema" have one row with Id==1             
                queryStrings.Clear();
                // Index 1 handles IntervPlanSchema and index 0 QuestSchema; an empty table gets a
                // default row with Id 1, an empty description and the current time as both dates.
                // The inserts run together after the loop.
                for (int j = 1; j >= 0; --j)
                {
                    string defaultSchemaName;
                    if (j == 1)
                    {
                        sql = "IntervPlanSchema";
                        defaultSchemaName = "Default Intervention Plan Sample";
                    }
                    else
                    {
                        sql = "QuestSchema";
                        defaultSchemaName = "Medical Questionnaire";
                    }

                    dataTbl = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection,
                      CommandType.Text, string.Format("SELECT TOP 1 * FROM {0}", sql));
                    if (dataTbl == null || dataTbl.Rows.Count == 0)
                    {
                        sbTableQuery = new StringBuilder(2000);
                        sbTableQuery.Append("INSERT INTO ");
                        sbTableQuery.Append(sql);
                        sbTableQuery.Append(" (Id, Name, Description, DateCreated, DateLastModified) VALUES(");
                        sbTableQuery.Append("1, ");
                        sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(defaultSchemaName, DBDataType.Text));
                        sbTableQuery.Append(", '', ");
                        // The date is formatted by the admin database query handler from the
                        // current settings, so it matches how that database expects date literals.
                        sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(DateTime.Now, false));
                        sbTableQuery.Append(",");
                        sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(DateTime.Now, false));
                        sbTableQuery.Append(")");

                        queryStrings.Add(sbTableQuery.ToString());
                    }
                }// for j
                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, queryStrings);


                // fill in the new display mode columns of the category schemas from the deprecated columns
                queryStrings.Clear();
                // Runs for IntervPlanCategory1_Schema and IntervPlanCategory2_Schema. Values are
                // filled only where the new column is null, so a repeated run leaves earlier
                // results alone.
                for (int j = 1; j <= 2; ++j)
                {
                    sql = string.Format("IntervPlanCategory{0}_Schema", j);
                    // Reads the old schema of the same table from block (1) to see which
                    // deprecated columns exist before building statements on them.
                    dataTbl = dataSet_Spirola_V2_Tables.Tables[sql];

                    // HideSubcategoriesIfNo true gives display mode 1 and any other value gives 0.
                    // Rows where HideSubcategoriesIfNo is null match neither comparison in SQL and
                    // keep a null mode.
                    if (dataTbl.Columns["HideSubcategoriesIfNo"] != null)
                    {
                        sbTableQuery = new StringBuilder(2000);
                        sbTableQuery.Append("UPDATE ");
                        sbTableQuery.Append(sql);
                        sbTableQuery.Append(" SET SubcategoriesDisplayModeOnYesNo=");
                        sbTableQuery.Append(1);
                        sbTableQuery.Append("  WHERE HideSubcategoriesIfNo=");
                        sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));
                        sbTableQuery.Append(" AND SubcategoriesDisplayModeOnYesNo IS NULL");

                        queryStrings.Add(sbTableQuery.ToString());

                        sbTableQuery = new StringBuilder(2000);
                        sbTableQuery.Append("UPDATE ");
                        sbTableQuery.Append(sql);
                        sbTableQuery.Append(" SET SubcategoriesDisplayModeOnYesNo=");
                        sbTableQuery.Append(0);
                        sbTableQuery.Append("  WHERE HideSubcategoriesIfNo<>");
                        sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));
                        sbTableQuery.Append(" AND SubcategoriesDisplayModeOnYesNo IS NULL");

                        queryStrings.Add(sbTableQuery.ToString());
                    }

                    // ValueRequired false gives HasListItemForUnknown 2 and true gives 0; null
                    // ValueRequired rows match neither statement.
                    if (dataTbl.Columns["ValueRequired"] != null)
                    {
                        sbTableQuery = new StringBuilder(2000);
                        sbTableQuery.Append("UPDATE ");
                        sbTableQuery.Append(sql);
                        sbTableQuery.Append(" SET HasListItemForUnknown=");
                        sbTableQuery.Append(2);
                        sbTableQuery.Append(" WHERE ValueRequired<>");
                        sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));
                        sbTableQuery.Append(" AND HasListItemForUnknown IS NULL");

                        queryStrings.Add(sbTableQuery.ToString());


                        sbTableQuery = new StringBuilder(2000);
                        sbTableQuery.Append("UPDATE ");
                        sbTableQuery.Append(sql);
                        sbTableQuery.Append(" SET HasListItemForUnknown=0");
                        sbTableQuery.Append(" WHERE ValueRequired=");
                        sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));
                        sbTableQuery.Append(" AND HasListItemForUnknown IS NULL");

                        queryStrings.Add(sbTableQuery.ToString());
                    }

                    // by default set the list items display mode of all categories that have none
                    sbTableQuery = new StringBuilder(2000);
                    // Every category still without a list display mode gets mode 1.
                    sbTableQuery.Append("UPDATE ");
                    sbTableQuery.Append(sql);
                    sbTableQuery.Append(" SET ListItemsDisplayMode=");
                    sbTableQuery.Append(1);
                    sbTableQuery.Append(" WHERE ListItemsDisplayMode IS NULL");

                    queryStrings.Add(sbTableQuery.ToString());
                }// for j
                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, queryStrings);


                queryStrings.Clear();

                // the safety and lifestyle completion dates are initialized from the overall completion date
                sbTableQuery = new StringBuilder(1000);
                // Only null dates are filled, so completion dates already set are kept.
                sbTableQuery.Append("UPDATE IntervPlan SET ");
                sbTableQuery.Append(" DateCompleted_Safety=DateCompleted");
                sbTableQuery.Append(" WHERE DateCompleted_Safety IS NULL");
                queryStrings.Add(sbTableQuery.ToString());

                sbTableQuery = new StringBuilder(1000);
                sbTableQuery.Append("UPDATE IntervPlan SET ");
                sbTableQuery.Append(" DateCompleted_Lifestyle=DateCompleted");
                sbTableQuery.Append(" WHERE DateCompleted_Lifestyle IS NULL");

                queryStrings.Add(sbTableQuery.ToString());

                // Both date statements run together after the display-mode batch.
                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, queryStrings);


                // Transfer the values of the old columns into the new value tables
                TransferIntervPlansQuestRecordsToUpgradeToAdminDB_V3_0(spirolaDBConnection, dataSet_Spirola_V2_Tables);

                // Drop the "TagType" table and the deprecated columns and their indexes
                DropDeprecatedObjects_ToUpgradeToAdminDB_V3_0(spirolaDBConnection, dataSet_Spirola_V2_Tables);
            }// if actualDbVersionNumInd < 2 and administrative DB


            // (3)
            // Convert the listed level 2 categories into yes/no checkboxes
            if (validatedDBType != DatabaseType.QuistionnairesDB && (actualDbVersionNumInd < 2 || actualDbVersionNumInd == 2 && actualDbInfo.Db_Subversion < 1))
            {
                // Category schema ids whose values become yes/no checkboxes; the same ids appear
                // again in the list used by block (5).
                long[] categorySchemaIdsToConvert = new long[] { 633742625188401543L, 633742625381022036L, 633742625505217731L,
                    633742625627226332L, 633742627281961629L, 633742627504693404L, 633742627827615402L, 633742627950782166L,
                    633742627343232405L, 633742627658808162L, 633742627887479451L, 633742628057537115L, 633886034843778848L };
                // Builds a WHERE fragment matching schema rows with one of these ids whose type is
                // not yet the checkbox type. Example for two ids A and B:
                // "(CatSchema.ValueDataTypeId<>X AND ( CatSchema.Id=A OR  CatSchema.Id=B))" with X
                // the checkbox type id.
                StringBuilder sbWhereCatSchema = new StringBuilder(1000);
                List<long> categoryIdsToDeleteSubcatValues = null;

                sbWhereCatSchema.Append("(CatSchema.ValueDataTypeId<>");
                sbWhereCatSchema.Append(CustomDataTypes.YES_NO_CHECKBOX_DATATYPE.Id);
                sbWhereCatSchema.Append(" AND (");
                for (int i = 0; i < categorySchemaIdsToConvert.Length; ++i)
                {
                    long categorySchemaId = categorySchemaIdsToConvert[i];
                    if (i > 0)
                        sbWhereCatSchema.Append(" OR ");
                    sbWhereCatSchema.Append(" CatSchema.Id=");
                    sbWhereCatSchema.Append(categorySchemaId);
                }
                sbWhereCatSchema.Append("))");

                sbTableQuery = new StringBuilder(3000);
                // Selects stored level 2 values whose schema is the parent of a category to
                // convert, together with the subcategory chosen in the selection table.
                sbTableQuery.Append(" SELECT ParCat.Id, ParCat.InterventionPlanId, ParCat.CategorySchemaId, SubcatVal.SelectedSubcategorySchemaId ");
                sbTableQuery.Append(" FROM  IntervPlanCategory2 AS ParCat INNER JOIN IntervPlanCatValue_SubcatId AS SubcatVal ON ParCat.Id=SubcatVal.CategoryId");
                sbTableQuery.Append(" WHERE ParCat.CategorySchemaId IN ");
                sbTableQuery.Append(" (SELECT DISTINCT ParentCategoryId FROM IntervPlanCategory2_Schema AS CatSchema WHERE ");
                sbTableQuery.Append(sbWhereCatSchema);
                sbTableQuery.Append(" )");

                DataTable parentCategoriesTable = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, sbTableQuery.ToString());
                if (parentCategoriesTable != null && parentCategoriesTable.Rows.Count > 0)
                {
                    categoryIdsToDeleteSubcatValues = new List<long>(parentCategoriesTable.Rows.Count);
                    foreach (DataRow r in parentCategoriesTable.Rows)
                    {
                        // Each stored selection marks the chosen subcategory of the same plan with
                        // list item 1, updating an existing row or inserting one with a new
                        // generated id.
                        if (!r.IsNull("SelectedSubcategorySchemaId"))
                        {
                            long selectedSubcategorySchemaId = long.Parse(r["SelectedSubcategorySchemaId"].ToString());
                            long interventionPlanId = long.Parse(r["InterventionPlanId"].ToString());
                            DataTable subcategoryTable = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text,
                                string.Format("SELECT Id FROM IntervPlanCategory2 WHERE InterventionPlanId={0} AND CategorySchemaId={1} ", interventionPlanId, selectedSubcategorySchemaId));
                            if (subcategoryTable != null && subcategoryTable.Rows.Count > 0)
                                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection,
                                    string.Format("UPDATE IntervPlanCategory2 SET ListItemId=1 WHERE InterventionPlanId={0} AND CategorySchemaId={1} ", interventionPlanId, selectedSubcategorySchemaId));
                            else
                                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection,
                                    string.Format("INSERT INTO IntervPlanCategory2 (Id, InterventionPlanId, CategorySchemaId, ListItemId) VALUES ({0},{1},{2},{3})",
                                    HelperFunctions.GenerateID(), interventionPlanId, selectedSubcategorySchemaId, 1));
                        }
                    }
                }

                sbTableQuery = new StringBuilder(3000);
                // The schema change runs after the data pass, because the select above finds
                // parents through schemas whose type is not yet the checkbox type; changing the
                // type first would make it find nothing.
                sbTableQuery.Append("UPDATE IntervPlanCategory2_Schema as CatSchema SET ValueDataTypeId=");
                sbTableQuery.Append(CustomDataTypes.YES_NO_CHECKBOX_DATATYPE.Id);
                sbTableQuery.Append(", HasListItemForUnknown=");
                sbTableQuery.Append(2);
                sbTableQuery.Append(" WHERE ");
                sbTableQuery.Append(sbWhereCatSchema.ToString());
                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());

                if (categoryIdsToDeleteSubcatValues != null)
                {
                    foreach (long categoryId in categoryIdsToDeleteSubcatValues)
                        Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection,
                            string.Format("DELETE FROM IntervPlanCatValue_SubcatId WHERE CategoryId={0}", categoryId));
                }

                // remove the plans from sessions, where none of the level 1 categories of the session type was answered with "yes"
                SessionRequestsType[] sessionRequestsTypes = new SessionRequestsType[] { SessionRequestsType.SafetyAssessmentRequests, SessionRequestsType.HealthyLifestyleRequests };
                // For safety and lifestyle sessions, a plan is removed from a session of that type
                // when none of the type's level 1 categories holds list item 1. A type with no
                // level 1 categories is skipped, since its condition would be empty.
                foreach (SessionRequestsType sessionRequestsType in sessionRequestsTypes)
                {
                    sbTableQuery = new StringBuilder(2000);
                    StringBuilder sbCategoryCondition = new StringBuilder(2000);
                    List<long> level1CategoryIds = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(sessionRequestsType);
                    if (level1CategoryIds.Count > 0)
                    {
                        sbCategoryCondition.Append("(");
                        for (int i = 0; i < level1CategoryIds.Count; ++i)
                        {
                            if (i > 0)
                                sbCategoryCondition.Append(" OR ");
                            sbCategoryCondition.Append("CategorySchemaId=");
                            sbCategoryCondition.Append(level1CategoryIds[i]);
                        }
                        sbCategoryCondition.Append(")");

                        sbTableQuery.Append("DELETE FROM IntervPlansInSession WHERE ");
                        sbTableQuery.Append(" SessionId IN (SELECT SessionId FROM IntervPlanSessions WHERE RequestsType=");
                        // The session type is stored as its integer value in RequestsType.
                        sbTableQuery.Append((int)sessionRequestsType);
                        sbTableQuery.Append(")");
                        sbTableQuery.Append(" AND NOT EXISTS (");
                        sbTableQuery.Append(" SELECT InterventionPlanId FROM IntervPlanCategory1 WHERE InterventionPlanId=IntervPlansInSession.IntervPlanId AND ListItemId=1 AND ");
                        sbTableQuery.Append(sbCategoryCondition.ToString());
                        sbTableQuery.Append(")");
                        Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
                    }
                }
            }


            // (4)
            // Move the deprecated schema columns into the questionnaire cover page and update data types and foreign keys
            if (actualDbVersionNumInd < 2 || actualDbVersionNumInd == 2 && actualDbInfo.Db_Subversion < 10)
            {
                // Spirometry databases skip this part, but the data type ordering, foreign-key
                // removal and birth date change after it run for any type that reaches block (4).
                if (validatedDBType == DatabaseType.SpirolaAdminDB
                    || validatedDBType == DatabaseType.IntervPlansDB
                    || validatedDBType == DatabaseType.QuistionnairesDB
                    || validatedDBType == DatabaseType.TempDBForScannedQuestionnaires)
                {
                    List<string> dropColumnStatements = new List<string>(10);
                    // Plan request databases skip the questionnaire schema work and only get the
                    // IntervPlanSchema column drops below.
                    if (validatedDBType != DatabaseType.IntervPlansDB)
                    {
                        // The extra personal information categories are added only before a fixed
                        // cutoff date and below subversion 8; once the date has passed, this part
                        // never runs.
                        bool addPersonalInfoCategories = DateTime.Now < new DateTime(2010, 6, 15) && actualDbInfo.Db_Subversion < 8;
                        // Question categories are regrouped under their new parents only below
                        // subversion 8.
                        if (actualDbVersionNumInd < 2 || actualDbVersionNumInd == 2 && actualDbInfo.Db_Subversion < 8)
                            ModifyCheckboxTables(spirolaDBConnection);

                        // Loads the questionnaire schema, changes its cover page and categories in
                        // memory and saves it once at the end of this branch. The instructions
                        // object is looked up by a fixed id.
                        IntervQuestionnaireSchema questSchema = IntervPlanQuestDao.LoadIntervPlanQuestSchema(spirolaDBConnection,
                            false, SessionRequestsType.QuestionnaireRequests, false) as IntervQuestionnaireSchema;
                        IntervQuestionnaireSchema.QuestCoverPageObjects coverPageObjects = questSchema.CoverPageObjects;
                        IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject instructionsObject =
                            coverPageObjects.CoverPageObjects[634103049865474929L] as IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject;

                        if (actualDbVersionNumInd < 2 || actualDbVersionNumInd == 2 && actualDbInfo.Db_Subversion < 8)
                        {
                            // Settings from the first QuestSchema row move into cover page
                            // objects, and each old column found is queued for dropping. Example:
                            // MaxLengthOfParticipantId 8 sets the ID grid to 8 digits; a
                            // non-numeric value leaves the grid as it was.
                            DataTable questSchemaTable = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, "SELECT TOP 1 * FROM QuestSchema");
                            if (questSchemaTable != null && questSchemaTable.Rows.Count > 0)
                            {
                                DataRow r = questSchemaTable.Rows[0];
                                if (questSchemaTable.Columns["Name"] != null && !r.IsNull("Name"))
                                    coverPageObjects.TitleObject.Text = r["Name"] as string;

                                if (questSchemaTable.Columns["ParticipantIdsAreNumeric"] != null)
                                    dropColumnStatements.Add("ALTER TABLE QuestSchema DROP ParticipantIdsAreNumeric");

                                if (questSchemaTable.Columns["MaxLengthOfParticipantId"] != null)
                                {
                                    dropColumnStatements.Add("ALTER TABLE QuestSchema DROP MaxLengthOfParticipantId");
                                    int numOfIdDigits;
                                    if (!r.IsNull("MaxLengthOfParticipantId") && int.TryParse(r["MaxLengthOfParticipantId"].ToString(), out numOfIdDigits))
                                        coverPageObjects.MainIDGridObject.NumOfID_Digits = numOfIdDigits;
                                }

                                if (questSchemaTable.Columns["WhereToSendSectionText"] != null)
                                {
                                    dropColumnStatements.Add("ALTER TABLE QuestSchema DROP WhereToSendSectionText");
                                    if (!r.IsNull("WhereToSendSectionText"))
                                        instructionsObject.SetInstrLine(2, r["WhereToSendSectionText"] as string);
                                }

                                if (questSchemaTable.Columns["QuestionsSectionText"] != null)
                                {
                                    dropColumnStatements.Add("ALTER TABLE QuestSchema DROP QuestionsSectionText");
                                    if (!r.IsNull("QuestionsSectionText"))
                                        instructionsObject.SetInstrLine(3, r["QuestionsSectionText"] as string);
                                }
                            }

                            if (addPersonalInfoCategories)
                            {
                                // The first pass (i = 0) finds or creates the section header and
                                // puts it first under the root; the loop then makes it the parent,
                                // so the four text fields after it go under that header.
                                IntervQuestionnaireCategorySchema parentCategorySchema = questSchema.RootCategorySchema as IntervQuestionnaireCategorySchema;
                                for (int i = 0; i < 5; ++i)
                                {
                                    long newCategorySchemaId = 0;
                                    bool isSectionHeader = false;
                                    string newCategoryTitle = null;
                                    CustomDataType newCategoryDataType = null;
                                    if (i == 0)
                                    {
                                        isSectionHeader = true;
                                        newCategorySchemaId = 634088645715230000L;
                                        newCategoryTitle = "Additional personal information";
                                    }
                                    else
                                    {
                                        if (i == 1)
                                        {
                                            newCategorySchemaId = 634088645745070000L;
                                            newCategoryTitle = "Telephone number";
                                        }
                                        else if (i == 2)
                                        {
                                            newCategorySchemaId = 634088645773380000L;
                                            newCategoryTitle = "Job title";
                                        }
                                        else if (i == 3)
                                        {
                                            newCategorySchemaId = 634088645814180000L;
                                            newCategoryTitle = "Job site";
                                        }
                                        else
                                        {
                                            newCategorySchemaId = 634088645844740000L;
                                            newCategoryTitle = "Blood pressure";
                                        }
                                        newCategoryDataType = CustomDataTypes.TEXT_SINGLE_LINE_DATATYPE;
                                    }

                                    // Existing categories are reused, so a rerun adds no
                                    // duplicates; only their layout values are rewritten.
                                    IntervQuestionnaireCategorySchema newCategorySchema =
                                        questSchema.FindCategorySchema(newCategorySchemaId, isSectionHeader) as IntervQuestionnaireCategorySchema;
                                    if (newCategorySchema == null)
                                    {
                                        newCategorySchema = new IntervQuestionnaireCategorySchema(newCategorySchemaId, parentCategorySchema,
                                            newCategoryTitle, newCategoryDataType, IntervPlanQuestCategorySchema.ListItemsDisplayMode.COMBOBOX, false);
                                        if (isSectionHeader)
                                            parentCategorySchema.InsertSubcategory(0, newCategorySchema);
                                        else
                                            parentCategorySchema.AddSubcategory(newCategorySchema);
                                    }

                                    if (isSectionHeader)
                                    {
                                        // Header layout uses larger fonts and a wider title; the
                                        // field layout below uses smaller fonts and narrower
                                        // columns so title and value fit side by side.
                                        newCategorySchema.DistanceFromCategoyAbove = 15;
                                        newCategorySchema.TitleOffsetX = 5;
                                        newCategorySchema.TitleMaxWidth = 485;
                                        newCategorySchema.TitleTextFontSize = 15f;
                                        newCategorySchema.TitleTextStyle = FontStyle.Bold;
                                        newCategorySchema.ValueOffsetX = 500;
                                        newCategorySchema.ValuesTextFontSize = 15f;
                                        newCategorySchema.ValuesTextStyle = FontStyle.Regular;
                                    }
                                    else
                                    {
                                        newCategorySchema.DistanceFromCategoyAbove = 10;
                                        newCategorySchema.TitleOffsetX = 5;
                                        newCategorySchema.TitleMaxWidth = 165;
                                        newCategorySchema.TitleTextFontSize = 11f;
                                        newCategorySchema.TitleTextStyle = FontStyle.Regular;
                                        newCategorySchema.ValueOffsetX = 170;
                                        newCategorySchema.ValuesTextFontSize = 11f;
                                        newCategorySchema.ValuesTextStyle = FontStyle.Regular;
                                    }

                                    if (i == 0)
                                        parentCategorySchema = newCategorySchema;
                                }// for i

                                // The schema name and cover page title are set to the same fixed
                                // text.
                                questSchema.SchemaName = "Medical Questionnaire";
                                questSchema.CoverPageObjects.TitleObject.Text = questSchema.SchemaName;
                                // Logo import is skipped when the bitmap is missing from the
                                // application directory, and any exception during it is swallowed
                                // so the upgrade continues.
                                try
                                {
                                    string appDirectory = Path.GetDirectoryName(Application.ExecutablePath);
                                    string logoFile = Path.Combine(appDirectory, "melsazo_logo.bmp");
                                    if (File.Exists(logoFile))
                                        LoadSaveByteArraysObjectsInAdminDB_Helper.SaveImageInAdminDB(spirolaDBConnection,
                                            LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.QuestLogo, logoFile);
                                }
                                catch (Exception)
                                {
                                }

                                // Runs the title fixes on every category schema of the
                                // questionnaire.
                                questSchema.ProcessCategorySchemas_All(FixQuestionnaireCategoryTitles, true, null);
                            }// if addPersonalInfoCategories
                        }

                        // Saved before the column drops below, which run only after the old values
                        // have been read into this schema.
                        IntervPlanQuestDao.SaveIntervPlanQuestSchema(questSchema, null, false, spirolaDBConnection);
                    }// if not intervention plans requests DB

                    // Old settings columns of IntervPlanSchema are queued here. The list also
                    // holds any QuestSchema drops from above, so all of them run together after
                    // the questionnaire schema has been saved.
                    if (actualDbVersionNumInd < 2 || actualDbVersionNumInd == 2 && actualDbInfo.Db_Subversion < 8)
                    {
                        DataTable intervPlanSchemaTable = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, "SELECT TOP 1 * FROM IntervPlanSchema");
                        if (intervPlanSchemaTable.Columns["ParticipantIdsAreNumeric"] != null)
                            dropColumnStatements.Add("ALTER TABLE IntervPlanSchema DROP ParticipantIdsAreNumeric");
                        if (intervPlanSchemaTable.Columns["MaxLengthOfParticipantId"] != null)
                            dropColumnStatements.Add("ALTER TABLE IntervPlanSchema DROP MaxLengthOfParticipantId");
                        if (intervPlanSchemaTable.Columns["WhereToSendSectionText"] != null)
                            dropColumnStatements.Add("ALTER TABLE IntervPlanSchema DROP WhereToSendSectionText");
                        if (intervPlanSchemaTable.Columns["QuestionsSectionText"] != null)
                            dropColumnStatements.Add("ALTER TABLE IntervPlanSchema DROP QuestionsSectionText");

                        Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, dropColumnStatements);
                    }
                }

                // update the ordering of the data types stored in the database
                CustomDataTypes loadedDataTypes = new CustomDataTypes();
                // Reloads data types from the database and writes each one's ordering value back
                // to OrderInList, matching by Id; ids not found among the loaded types are left
                // alone.
                loadedDataTypes.LoadDataTypes(spirolaDBConnection);
                dataTbl = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, "SELECT Id, OrderInList FROM DataTypes ORDER BY Id");
                if (dataTbl != null)
                {
                    foreach (DataRow r in dataTbl.Rows)
                    {
                        long dataTypeId = long.Parse(r["Id"].ToString());
                        CustomDataType loadedDataType = loadedDataTypes.DataTypes.TryGetValue(dataTypeId);
                        if (loadedDataType != null)
                            Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection,
                                string.Format("UPDATE DataTypes SET OrderInList={0} WHERE Id={1}", loadedDataType.OrderingValue, dataTypeId));
                    }
                }

                // Foreign keys from the ListItemId column of the three category tables to
                // ListItems.Id are removed.
                Base_Lib.DB.HelperDBFunctions.DeleteForeignKeys(spirolaDBConnection, "QuestCategory", "ListItems", "ListItemId", "Id");
                Base_Lib.DB.HelperDBFunctions.DeleteForeignKeys(spirolaDBConnection, "IntervPlanCategory1", "ListItems", "ListItemId", "Id");
                Base_Lib.DB.HelperDBFunctions.DeleteForeignKeys(spirolaDBConnection, "IntervPlanCategory2", "ListItems", "ListItemId", "Id");

                // only the year of birth is kept
                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection,
                    "UPDATE Participants SET DateOfBirth = DateAdd(\"d\", 0, YEAR(DateOfBirth) & \"-1-1\") WHERE DateOfBirth IS NOT NULL");
            }


            // (5)
            // Update the text styles of the categories and convert the listed yes/no categories into lists with checkboxes
            if (actualDbVersionNumInd < 2 || actualDbVersionNumInd == 2 && actualDbInfo.Db_Subversion < 11)
            {
                // Loads the plan schema with the session type stored by CheckDBValidity, restyles
                // and retypes it through the callback and saves it once at the end.
                IntervPlanSchema loadedIntervPlanSchema = IntervPlanQuestDao.LoadIntervPlanQuestSchema(spirolaDBConnection,
                    true, this._sessionRequestsType, false) as IntervPlanSchema;
                // Schema ids whose yes/no values become checkbox lists; categories at level 1 are
                // never retyped, whatever their id.
                HashSet<long> level2CategorySchemaIdsToChangeTypes = new HashSet<long>(new long[] {
                    634003590659899849L, 634003590884425351L, 3L, 4L, 5L, 633742616593713528L, 633742618455763200L,
                    7L, 11L, 12L, 13L, 15L, 16L, 18L, 19L, 24L, 25L, 27L, 28L, 29L, 32L, 33L, 633880863215253016L,
                    633742625188401543L, 633742625381022036L, 633742625505217731L, 633742625627226332L,
                    633742627281961629L, 633742627504693404L, 633742627827615402L, 633742627950782166L,
                    633742627343232405L, 633742627658808162L, 633742627887479451L, 633742628057537115L,
                    633886034843778848L, 633886047567759914L, 633886047914945192L, 633886048077912899L, 633886048207287071L });

                loadedIntervPlanSchema.ProcessCategorySchemas_All(
                    (IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters) =>
                    {
                        // Level 1 categories only get a spacing of 60; all other levels are
                        // restyled below.
                        if (categorySchema.Level == 1)
                            categorySchema.DistanceFromCategoyAbove = 60;
                        else
                        {
                            // keep only the italic and underline styles of titles and values
                            FontStyle previousStyle = categorySchema.TitleTextStyle;
                            // Title and value styles are reset to Regular and then get back Italic
                            // and Underline if they had them, so Bold and Strikeout are dropped.
                            // Example: Bold | Italic becomes Italic.
                            categorySchema.TitleTextStyle = FontStyle.Regular;
                            if ((previousStyle & FontStyle.Italic) == FontStyle.Italic)
                                categorySchema.TitleTextStyle |= FontStyle.Italic;
                            if ((previousStyle & FontStyle.Underline) == FontStyle.Underline)
                                categorySchema.TitleTextStyle |= FontStyle.Underline;

                            previousStyle = categorySchema.ValuesTextStyle;
                            categorySchema.ValuesTextStyle = FontStyle.Regular;
                            if ((previousStyle & FontStyle.Italic) == FontStyle.Italic)
                                categorySchema.ValuesTextStyle |= FontStyle.Italic;
                            if ((previousStyle & FontStyle.Underline) == FontStyle.Underline)
                                categorySchema.ValuesTextStyle |= FontStyle.Underline;

                            // Converts only listed categories that are yes/no lists or use the
                            // yes/no checkbox type. A checkbox category gets no Unknown item,
                            // while a yes/no list keeps its own flag.
                            if (categorySchema.ValueDataType != null
                                && (categorySchema.ValueDataType.IsYesNoType && categorySchema.ValueDataType.ControlType == CustomDataType.ControlTypeEnum.LIST_CNTRL
                                    || categorySchema.ValueDataType == CustomDataTypes.YES_NO_CHECKBOX_DATATYPE)
                                && level2CategorySchemaIdsToChangeTypes.Contains(categorySchema.CategorySchemaID))
                            {
                                bool hasListItemForUnknown;
                                if (categorySchema.ValueDataType == CustomDataTypes.YES_NO_CHECKBOX_DATATYPE)
                                    hasListItemForUnknown = false;
                                else
                                    hasListItemForUnknown = categorySchema.HasListItemForUnknown;

                                categorySchema.ValueDataType = loadedIntervPlanSchema.CustomDataTypes.DataTypes.TryGetValue(1L);
                                // The final type is always the yes/no list type, shown as
                                // checkboxes with labels on the right.
                                categorySchema.ValueDataType = CustomDataTypes.YES_NO_LIST_DATATYPE;
                                categorySchema.HasListItemForUnknown = hasListItemForUnknown;
                                categorySchema.DisplayModeForListItems = IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT;
                            }
                        }
                    }, true, null);

                // Saves the changed plan schema back through the same data access class that
                // loaded it.
                IntervPlanQuestDao.SaveIntervPlanQuestSchema(loadedIntervPlanSchema, null, false, spirolaDBConnection);
            }

            return true;
        }


        /// <summary>
        /// Deletes separator-line question categories, then for sixteen fixed parent pairs moves
        /// children with ListItemsDisplayMode 3 from the old parent to the new one, setting
        /// CategoryLevel to the given level plus one when that column exists. Example: j = 0 moves
        /// such children of 60 under 61 at level 6.
        /// </summary>
        private void ModifyCheckboxTables(SpirolaDBConnection spirolaDBConnection)
        {
            // remove the separator lines and move the sub-categories of the listed questions under their new parent categories
            Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection,
                string.Format("DELETE FROM QuestCategorySchema WHERE IsSeparatorLine={0}", Base_Lib.DB.HelperDBFunctions.ToDBValue(true, DBDataType.Boolean)));

            DataTable structureTable = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection,
                CommandType.Text, string.Format("SELECT TOP 1 * FROM {0} ", AdminDBTables.TablesList.QuestCategorySchema.ToString()));
            // Older QuestCategorySchema tables may have no CategoryLevel column, so the level is
            // written only when the read row shows it.
            bool containsCategoryLevelColumn = structureTable.Columns.Contains("CategoryLevel");

            StringBuilder sbTableQuery = new StringBuilder(2000);

            long newParentId, oldParentId; int categoryLevel;
            // Each pass maps j to one pair of old and new parent ids and a level, then runs one
            // UPDATE for that pair.
            for (int j=0;j<16;++j)
            {
                sbTableQuery = new StringBuilder(2000);
                sbTableQuery.Append("UPDATE ");
                sbTableQuery.Append(AdminDBTables.TablesList.QuestCategorySchema.ToString());

                if (j == 0) { newParentId = 61; oldParentId = 60; categoryLevel = 5; }
                else if (j == 1) { newParentId = 67; oldParentId = 66; categoryLevel = 5; }
                else if (j == 2) { newParentId = 73; oldParentId = 72; categoryLevel = 5; }
                else if (j == 3) { newParentId = 79; oldParentId = 78; categoryLevel = 5; }
                else if (j == 4) { newParentId = 85; oldParentId = 84; categoryLevel = 5; }
                else if (j == 5) { newParentId = 91; oldParentId = 90; categoryLevel = 5; }
                else if (j == 6) { newParentId = 97; oldParentId = 96; categoryLevel = 5; }
                else if (j == 7) { newParentId = 103; oldParentId = 102; categoryLevel = 5; }
                else if (j == 8) { newParentId = 109; oldParentId = 108; categoryLevel = 5; }
                else if (j == 9) { newParentId = 115; oldParentId = 114; categoryLevel = 5; }
                else if (j == 10) { newParentId = 121; oldParentId = 120; categoryLevel = 5; }
                else if (j == 11) { newParentId = 127; oldParentId = 126; categoryLevel = 5; }
                else if (j == 12) { newParentId = 133; oldParentId = 132; categoryLevel = 5; }
                else if (j == 13) { newParentId = 139; oldParentId = 138; categoryLevel = 5; }
                else if (j == 14) { newParentId = 149; oldParentId = 148; categoryLevel = 3; }
                else if (j == 15) { newParentId = 161; oldParentId = 160; categoryLevel = 3; }
                else
                    continue;

                sbTableQuery.Append(" SET ParentCategoryId=");
                sbTableQuery.Append(newParentId);
                if (containsCategoryLevelColumn)
                {
                    sbTableQuery.Append(", CategoryLevel=");
                    sbTableQuery.Append(categoryLevel+1);
                }
                // Excludes the new parent row itself, so it is not moved under itself when it is
                // also a child of the old parent with the same display mode.
                sbTableQuery.Append(" WHERE Id<>");
                sbTableQuery.Append(newParentId);
                sbTableQuery.Append(" AND ParentCategoryId=");
                sbTableQuery.Append(oldParentId);
                sbTableQuery.Append(" AND ListItemsDisplayMode=");
                sbTableQuery.Append(3);

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
            }// for j
        }



        /// <summary>
        /// Final cleanup of block (2): drops TagType when the old schema had it, then removes
        /// deprecated columns table by table, deleting indexes on each column before the column. It
        /// must run after TransferIntervPlansQuestRecordsToUpgradeToAdminDB_V3_0, which still reads
        /// these columns.
        /// </summary>
        private void DropDeprecatedObjects_ToUpgradeToAdminDB_V3_0(SpirolaDBConnection spirolaDBConnection, DataSet dataSet_Spirola_V2_Tables)
        {
            // TagType is dropped only when block (1) found it, so a database without it gets no
            // failing DROP statement.
            if(dataSet_Spirola_V2_Tables.Tables["TagType"]!=null)
                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, "DROP TABLE TagType");

            /// "Intervention" table finishing touches
            /// drop the 'ParticipantId_Num', 'DatabaseName' and 'TableName' fields since they are not used in version 3.0
            Base_Lib.DB.HelperDBFunctions.RemoveOrRenameColumnsInTable(spirolaDBConnection, "Intervention",
               new string[] { "ParticipantId_Num", "DatabaseName", "TableName" }, null);


            // Indexes on IntervPlan.InterventionId and Comments are removed before the columns
            // are.
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlan", "InterventionId");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlan", "Comments");

            Base_Lib.DB.HelperDBFunctions.RemoveOrRenameColumnsInTable(spirolaDBConnection,
                "IntervPlan", new string[] { "InterventionId", "Comments" }, null);



            // Questionnaire loses the same two columns as IntervPlan, after their indexes are
            // removed.
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "Questionnaire", "InterventionId");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "Questionnaire", "Comments");

            Base_Lib.DB.HelperDBFunctions.RemoveOrRenameColumnsInTable(spirolaDBConnection,
                "Questionnaire", new string[] { "InterventionId", "Comments" }, null);




            //////// "IntervPlanCategory1_Schema" finishing touches
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1_Schema", "ValueRequired");
            // IntervPlanCategory1_Schema loses ValueRequired, HideSubcategoriesIfNo and
            // ValueDataTypeId; their values were mapped into the new columns earlier in block (2).
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1_Schema", "HideSubcategoriesIfNo");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1_Schema", "ValueDataTypeId");

            Base_Lib.DB.HelperDBFunctions.RemoveOrRenameColumnsInTable(spirolaDBConnection,
                "IntervPlanCategory1_Schema", new string[] { "ValueRequired", "HideSubcategoriesIfNo", "ValueDataTypeId" }, null);



            //////// "IntervPlanCategory2_Schema" finishing touches
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2_Schema", "ValueRequired");
            // IntervPlanCategory2_Schema keeps ValueDataTypeId, which block (3) and the text
            // transfer still use, and loses the other two columns.
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2_Schema", "HideSubcategoriesIfNo");

            Base_Lib.DB.HelperDBFunctions.RemoveOrRenameColumnsInTable(spirolaDBConnection,
                "IntervPlanCategory2_Schema", new string[] { "ValueRequired", "HideSubcategoriesIfNo" }, null);





            //// "IntervPlanCategory1" finishing touches
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1", "DateLastModified");
            // Indexes on the level 1 value columns go first so the five columns can be removed.
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1", "DateCompleted");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1", "Comment");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1", "TextValueSingleLine");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory1", "TextValueMultiLine");

            Base_Lib.DB.HelperDBFunctions.RemoveOrRenameColumnsInTable(spirolaDBConnection,
                "IntervPlanCategory1", new string[] { "DateLastModified", "DateCompleted", "Comment", "TextValueSingleLine",
            "TextValueMultiLine"}, null);



            //// "IntervPlanCategory2" finishing touches
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "DateLastModified");
            // Level 2 values lose eight columns, whose contents were copied into the separate
            // value tables before this runs.
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "DateCompleted");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "Comment");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "TextValueSingleLine");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "TextValueMultiLine");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "SelectedSubcategorySchemaId");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "AdherenceToPlanItemId");
            Base_Lib.DB.HelperDBFunctions.DeleteIndexes(spirolaDBConnection, "IntervPlanCategory2", "PlanWasSuccessfulItemId");


            Base_Lib.DB.HelperDBFunctions.RemoveOrRenameColumnsInTable(spirolaDBConnection,
                "IntervPlanCategory2", new string[] { "DateLastModified", "DateCompleted", "Comment", "TextValueSingleLine",
            "TextValueMultiLine", "SelectedSubcategorySchemaId", "AdherenceToPlanItemId", "PlanWasSuccessfulItemId"}, null);
        }

        /// <summary>
        /// Copies values from old columns into the new value tables with INSERT ... SELECT. Each
        /// copy is guarded by the old column's presence in the schema from block (1) and by NOT IN
        /// on the target, so a repeated run inserts nothing twice.
        /// </summary>
        private void TransferIntervPlansQuestRecordsToUpgradeToAdminDB_V3_0(SpirolaDBConnection spirolaDBConnection, DataSet dataSet_Spirola_V2_Tables)
        {
            DataTable dataTable = dataSet_Spirola_V2_Tables.Tables["IntervPlan"];
            StringBuilder sbTableQuery;
            // Only non-blank comments are moved; blank ones are dropped with the column later.
            if (dataTable.Columns["Comments"]!=null)
            {
                // move the comments of the IntervPlan table into the IntervPlan_Comments table
                sbTableQuery = new StringBuilder(1000);
                sbTableQuery.Append("INSERT INTO IntervPlan_Comments(PlanQuestId, Comments)  ");
                sbTableQuery.Append(" SELECT Id, Comments FROM IntervPlan ");
                sbTableQuery.Append(" WHERE Comments IS NOT NULL AND LEN(TRIM(Comments)) > 0 ");
                sbTableQuery.Append(" AND Id NOT IN (SELECT PlanQuestId FROM IntervPlan_Comments)");

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
            }

            // move the selected sub-category ids
            dataTable = dataSet_Spirola_V2_Tables.Tables["IntervPlanCategory2"];
            // Null and zero selections are not copied.
            if (dataTable.Columns["SelectedSubcategorySchemaId"] != null)
            {
                sbTableQuery = new StringBuilder(1000);
                sbTableQuery.Append("INSERT INTO IntervPlanCatValue_SubcatId(CategoryId, SelectedSubcategorySchemaId)  ");
                sbTableQuery.Append(" SELECT Id, SelectedSubcategorySchemaId FROM IntervPlanCategory2 ");
                sbTableQuery.Append(" WHERE SelectedSubcategorySchemaId IS NOT NULL AND SelectedSubcategorySchemaId<>0 AND Id NOT IN ");
                sbTableQuery.Append(" (SELECT CategoryId FROM IntervPlanCatValue_SubcatId) ");

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
            }

            // Only rows whose schema type is the single-line text type are copied, and the
            // multi-line pass below does the same for its type. Both write to one table, so a
            // category already given a text value in the first pass is skipped in the second.
            if (dataTable.Columns["TextValueSingleLine"] != null)
            {
                // move Text_values from single line fields
                sbTableQuery = new StringBuilder(1000);
                sbTableQuery.Append("INSERT INTO IntervPlanCatValue_Text(CategoryId, TextValue)  ");
                sbTableQuery.Append(" SELECT IntervPlanCategory2.Id, TextValueSingleLine FROM IntervPlanCategory2 INNER JOIN IntervPlanCategory2_Schema ");
                sbTableQuery.Append(" ON IntervPlanCategory2.CategorySchemaId=IntervPlanCategory2_Schema.Id ");
                sbTableQuery.Append(" WHERE ValueDataTypeId=");
                sbTableQuery.Append(CustomDataTypes.TEXT_SINGLE_LINE_DATATYPE.Id);
                sbTableQuery.Append(" AND TextValueSingleLine IS NOT NULL AND LEN(TRIM(TextValueSingleLine)) > 0 ");
                sbTableQuery.Append(" AND IntervPlanCategory2.Id NOT IN (SELECT CategoryId FROM IntervPlanCatValue_Text)");

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
            }

            if (dataTable.Columns["TextValueMultiLine"] != null)
            {
                // move Text_values from multi line fields
                sbTableQuery = new StringBuilder(1000);
                sbTableQuery.Append("INSERT INTO IntervPlanCatValue_Text(CategoryId, TextValue)  ");
                sbTableQuery.Append(" SELECT IntervPlanCategory2.Id, TextValueMultiLine FROM IntervPlanCategory2 INNER JOIN IntervPlanCategory2_Schema ");
                sbTableQuery.Append(" ON IntervPlanCategory2.CategorySchemaId=IntervPlanCategory2_Schema.Id ");
                sbTableQuery.Append(" WHERE ValueDataTypeId=");
                sbTableQuery.Append(CustomDataTypes.TEXT_MULTI_LINE_DATATYPE.Id);
                sbTableQuery.Append(" AND TextValueMultiLine IS NOT NULL AND LEN(TRIM(TextValueMultiLine)) > 0 ");
                sbTableQuery.Append(" AND IntervPlanCategory2.Id NOT IN (SELECT CategoryId FROM IntervPlanCatValue_Text)");

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
            }

            // AdherenceToPlanItemId
            if(dataTable.Columns["AdherenceToPlanItemId"] != null)
            {
                // Adherence levels are copied for every category with a non-null value.
                sbTableQuery = new StringBuilder(1000);
                sbTableQuery.Append("INSERT INTO IntervPlanCatValue_AdherenceLevel(CategoryId, AdherenceToPlanItemId)  ");
                sbTableQuery.Append(" SELECT Id, AdherenceToPlanItemId FROM IntervPlanCategory2 ");
                sbTableQuery.Append(" WHERE AdherenceToPlanItemId IS NOT NULL AND Id NOT IN ");
                sbTableQuery.Append(" (SELECT CategoryId FROM IntervPlanCatValue_AdherenceLevel) ");

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
            }

            // PlanWasSuccessfulItemId
            if (dataTable.Columns["PlanWasSuccessfulItemId"] != null)
            {
                // Success statuses are copied for every category with a non-null value.
                sbTableQuery = new StringBuilder(1000);
                sbTableQuery.Append("INSERT INTO IntervPlanCatValue_SucessStatus(CategoryId, PlanWasSuccessfulItemId)  ");
                sbTableQuery.Append(" SELECT Id, PlanWasSuccessfulItemId FROM IntervPlanCategory2 ");
                sbTableQuery.Append(" WHERE PlanWasSuccessfulItemId IS NOT NULL AND Id NOT IN ");
                sbTableQuery.Append(" (SELECT CategoryId FROM IntervPlanCatValue_SucessStatus) ");

                Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
            }
        }


        /// <summary>
        /// Makes DataTypes, ListItems and NumericDataTypeInfo hold every predefined data type. Rows
        /// matched by Id are overwritten with the predefined values and missing rows are inserted;
        /// extra types in the database are left alone. All statements are queued and run in one
        /// batch at the end.
        /// </summary>
        private void ValidateDataTypes(SpirolaDBConnection spirolaDBConnection)
        {
            List<string> queryStrings = new List<string>(5);
            StringBuilder sbTableQuery = null;

            CustomDataTypes templateInitializedTypes = new CustomDataTypes();
            templateInitializedTypes.LoadPredefinedCustomDataTypes();

            queryStrings.Add("SELECT * FROM DataTypes");
            queryStrings.Add("SELECT * FROM ListItems");
            queryStrings.Add("SELECT * FROM NumericDataTypeInfo");
            // The three result tables are read below by the names Table_0 to Table_2, in the order
            // of the queries.
            DataSet datasetOfDataTypes = Base_Lib.DB.HelperDBFunctions.GetDataset(spirolaDBConnection, CommandType.Text, queryStrings);

            DataTable tableOfDataTypes = datasetOfDataTypes.Tables["Table_0"];
            DataTable tableOfListItems = datasetOfDataTypes.Tables["Table_1"];
            DataTable tableOfNumDataTypeInfo = datasetOfDataTypes.Tables["Table_2"];

            // make sure that all project predefined types are a subset of the records that are in the database
            for (int i = 0; i < templateInitializedTypes.DataTypes.Count; ++i)
            {
                CustomDataType dataTypeToValidate = templateInitializedTypes.DataTypes.GetItemAt(i);

                sbTableQuery = new StringBuilder(500);
                // first, see if the predefined data type exists in the Database
                DataRow[] foundRows = tableOfDataTypes.Select(string.Format("Id={0}", dataTypeToValidate.Id));

                if (foundRows == null || foundRows.Length == 0)
                {// just insert the new data type
                    // A new type takes its predefined ordering value and is marked predefined with
                    // its type, control and list settings.
                    int orderingValue = dataTypeToValidate.OrderingValue;

                    sbTableQuery.Append("INSERT INTO DataTypes(Id, OrderInList, IsPredefinedType, DataType, ControlType, DisplayName,UsesCustomListItems) VALUES(");

                    sbTableQuery.Append(dataTypeToValidate.Id);
                    sbTableQuery.Append(",");
                    sbTableQuery.Append(orderingValue);
                    sbTableQuery.Append(",");
                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));
                    sbTableQuery.Append(",");
                    sbTableQuery.Append((int)dataTypeToValidate.DataType);
                    sbTableQuery.Append(",");
                    sbTableQuery.Append((int)dataTypeToValidate.ControlType);
                    sbTableQuery.Append(",");
                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(dataTypeToValidate.DisplayName, DBDataType.Text));
                    sbTableQuery.Append(",");
                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(dataTypeToValidate.UsesCustomListItems, DBDataType.Boolean));
                    sbTableQuery.Append(")");
                }
                else
                {// make the "IsPredefinedType" ==1 to mark the type as predefined
                    sbTableQuery.Append("UPDATE DataTypes SET ");

                    sbTableQuery.Append("OrderInList=");
                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(dataTypeToValidate.OrderingValue, DBDataType.Numeric));
                    sbTableQuery.Append(",");

                    sbTableQuery.Append("IsPredefinedType=");
                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(true, DBDataType.Boolean));
                    sbTableQuery.Append(",");

                    sbTableQuery.Append("DataType=");
                    sbTableQuery.Append((int)dataTypeToValidate.DataType);
                    sbTableQuery.Append(",");

                    sbTableQuery.Append("ControlType=");
                    sbTableQuery.Append((int)dataTypeToValidate.ControlType);
                    sbTableQuery.Append(",");

                    sbTableQuery.Append("DisplayName=");
                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(dataTypeToValidate.DisplayName, DBDataType.Text));
                    sbTableQuery.Append(",");

                    sbTableQuery.Append("UsesCustomListItems=");
                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(dataTypeToValidate.UsesCustomListItems, DBDataType.Boolean));

                    sbTableQuery.Append(" WHERE Id=");
                    sbTableQuery.Append(dataTypeToValidate.Id);
                }

                // Queued together with the list item and numeric statements below, all executed
                // once at the end.
                queryStrings.Add(sbTableQuery.ToString());


                // for each list item, validate it too
                if (dataTypeToValidate.IsListType)
                {
                    if (dataTypeToValidate.UsesCustomListItems)
                    {
                        // The list items of the plan-success status and yes/no checkbox types are not written here:
                        // their ids are those of the yes/no list's items, written once with that type (as the schema's save does).
                        if (dataTypeToValidate != CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE
                            && dataTypeToValidate != CustomDataTypes.YES_NO_CHECKBOX_DATATYPE)

                            foreach (CustomDataType.CustomListItem listItemToValidate in dataTypeToValidate.CustomListItems)
                            {
                                // ListItems rows are matched by Id alone; an existing row is
                                // assigned to this type and gets its order and name reset.
                                foundRows = tableOfListItems.Select(string.Format("Id={0}", listItemToValidate.Id));

                                sbTableQuery = new StringBuilder(500);
                                if (foundRows == null || foundRows.Length == 0)
                                {// insert new records
                                    sbTableQuery.Append("INSERT INTO ListItems(Id, ListItemTypeId, OrderInList, ListItemDisplayName) VALUES(");

                                    sbTableQuery.Append(listItemToValidate.Id);
                                    sbTableQuery.Append(",");
                                    sbTableQuery.Append(dataTypeToValidate.Id);
                                    sbTableQuery.Append(",");
                                    sbTableQuery.Append(listItemToValidate.OrderingValue);
                                    sbTableQuery.Append(",");
                                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(listItemToValidate.ListItemName, DBDataType.Text));
                                    sbTableQuery.Append(")");
                                }
                                else
                                {// update the display value of a record
                                    sbTableQuery.Append("UPDATE ListItems SET ");

                                    sbTableQuery.Append("Id=");
                                    sbTableQuery.Append(listItemToValidate.Id);
                                    sbTableQuery.Append(",");

                                    sbTableQuery.Append("ListItemTypeId=");
                                    sbTableQuery.Append(dataTypeToValidate.Id);
                                    sbTableQuery.Append(",");

                                    sbTableQuery.Append("OrderInList=");
                                    sbTableQuery.Append(listItemToValidate.OrderingValue);
                                    sbTableQuery.Append(",");

                                    sbTableQuery.Append("ListItemDisplayName=");
                                    sbTableQuery.Append(Base_Lib.DB.HelperDBFunctions.ToDBValue(listItemToValidate.ListItemName, DBDataType.Text));

                                    sbTableQuery.Append(" WHERE Id=");
                                    sbTableQuery.Append(listItemToValidate.Id);
                                }

                                queryStrings.Add(sbTableQuery.ToString());

                            }// foreach list item
                    }// if UsesCustomListItems
                    else
                    {
                        // A list type without custom items but with numeric info keeps one
                        // NumericDataTypeInfo row per type id holding its minimum, maximum and
                        // step.
                        if (dataTypeToValidate.NumDataTypeInfo != null)
                        {
                            // find out if any records exist in the DB
                            foundRows = tableOfNumDataTypeInfo.Select(string.Format("DataTypeId={0}", dataTypeToValidate.Id));

                            sbTableQuery = new StringBuilder(500);
                            if (foundRows == null || foundRows.Length == 0)
                            {// insert new records
                                sbTableQuery.Append("INSERT INTO NumericDataTypeInfo(DataTypeId, MinValue,MaxValue, Step) VALUES(");

                                sbTableQuery.Append(dataTypeToValidate.Id);
                                sbTableQuery.Append(",");
                                sbTableQuery.Append(dataTypeToValidate.NumDataTypeInfo.MinValue);
                                sbTableQuery.Append(",");
                                sbTableQuery.Append(dataTypeToValidate.NumDataTypeInfo.MaxValue);
                                sbTableQuery.Append(",");
                                sbTableQuery.Append(dataTypeToValidate.NumDataTypeInfo.Step);
                                sbTableQuery.Append(")");
                            }
                            else
                            {// update the values of a record
                                sbTableQuery.Append("UPDATE NumericDataTypeInfo SET ");

                                sbTableQuery.Append("MinValue=");
                                sbTableQuery.Append(dataTypeToValidate.NumDataTypeInfo.MinValue);
                                sbTableQuery.Append(",");

                                sbTableQuery.Append("MaxValue=");
                                sbTableQuery.Append(dataTypeToValidate.NumDataTypeInfo.MaxValue);
                                sbTableQuery.Append(",");

                                sbTableQuery.Append("Step=");
                                sbTableQuery.Append(dataTypeToValidate.NumDataTypeInfo.Step);


                                sbTableQuery.Append(" WHERE DataTypeId=");
                                sbTableQuery.Append(dataTypeToValidate.Id);
                            }

                            queryStrings.Add(sbTableQuery.ToString());
                        }// if number

                    }// if !UsesCustomListItems
                }// if IsListtype                    
            }// for each predefined data type


            // One batch for all queued statements, after every predefined type has been compared.
            Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, queryStrings);
        }



        /// <summary>
        /// Only for administrative databases: reads every plan with the answer of each level 1
        /// category joined in as Cat&lt;id&gt;_Val, derives the six completion dates and rewrites a
        /// plan's dates when any of them differs from the stored value.
        /// </summary>
        protected void ValidateDataIntegrity(SpirolaDBConnection spirolaDBConnection,
           DatabaseType validatedDatabaseType)
        {
            List<string> queryStrings = new List<string>(10);

            if (validatedDatabaseType == DatabaseType.SpirolaAdminDB)
            {
                // re-calculate the completion dates in the IntervPlan table from the answers of the level 1 categories
                StringBuilder sbTableQuery = new StringBuilder(200);
                StringBuilder sbJoinStr = new StringBuilder(2000);
                sbTableQuery.Append("SELECT IntervPlan.*, ");

                // The nine opening parentheses must match the number of level 1 categories, since
                // each join below appends exactly one closing parenthesis.
                sbJoinStr.Append(" FROM (((((((((IntervPlan LEFT JOIN ");

                List<long> detailedPlanIdsInSchemaOrder1 = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(SessionRequestsType.IntervPlanAllCategories);
                List<long> safetyPlanCategoryIds = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(SessionRequestsType.SafetyAssessmentRequests);
                List<long> lifestylePlanCategoryIds = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(SessionRequestsType.HealthyLifestyleRequests);

                int iters = 0;
                long catId;
                // For category id 7, adds "Cat7.ListItemId AS Cat7_Val" to the select list and
                // "(SELECT ListItemId, InterventionPlanId FROM IntervPlanCategory1 WHERE
                // CategorySchemaId=7) AS Cat7 ON IntervPlan.Id=Cat7.InterventionPlanId)" to the
                // join chain.
                foreach (long ind1 in detailedPlanIdsInSchemaOrder1)
                {
                    catId = ind1;
                    sbTableQuery.Append("Cat");
                    sbTableQuery.Append(catId);
                    sbTableQuery.Append(".ListItemId AS Cat");
                    sbTableQuery.Append(catId);
                    sbTableQuery.Append("_Val");

                    sbJoinStr.Append("(SELECT ListItemId, InterventionPlanId FROM IntervPlanCategory1 WHERE CategorySchemaId=");
                    sbJoinStr.Append(catId);
                    sbJoinStr.Append(") AS Cat");
                    sbJoinStr.Append(catId);
                    sbJoinStr.Append(" ON IntervPlan.Id=Cat");
                    sbJoinStr.Append(catId);
                    sbJoinStr.Append(".InterventionPlanId)");

                    // Commas and LEFT JOIN are added between entries but not after the last one,
                    // so both parts end cleanly.
                    if (iters < detailedPlanIdsInSchemaOrder1.Count - 1)
                    {
                        sbTableQuery.Append(", ");
                        sbJoinStr.Append(" LEFT JOIN ");
                    }

                    ++iters;
                }// foreach catId  in detailedPlanIdsInSchemaOrder1

                sbTableQuery.Append(sbJoinStr.ToString());

                DataTable dataTableIntervPlans = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection,
                    CommandType.Text, sbTableQuery.ToString());

                if (dataTableIntervPlans != null && dataTableIntervPlans.Rows != null)
                {
                    int inconsistenciesCount = 0;

                    foreach (DataRow r in dataTableIntervPlans.Rows)
                    {
                        long norIntervPlanId = long.Parse(r["Id"].ToString());

                        bool catLevel2_SafetyDetailsExist_Lifestyle = false, catLevel2_SafetyDetailsExist_Safety = false;
                        DateTime? calc_IntervPlan_DateCompleted0, calc_IntervPlan_DateToBeCompleted0,
                            calc_IntervPlan_DateCompleted_Safety0, calc_IntervPlan_DateToBeCompleted_Safety0,
                            calc_IntervPlan_DateCompleted_Lifestyle0, calc_IntervPlan_DateToBeCompleted_Lifestyle0;

                        // The stored values, suffixed 0, are kept unchanged for the comparison
                        // after the recalculation.
                        if (r.IsNull("DateCompleted"))
                            calc_IntervPlan_DateCompleted0 = null;
                        else
                            calc_IntervPlan_DateCompleted0 = new DateTime?((DateTime)r["DateCompleted"]);

                        if (r.IsNull("DateToBeCompleted"))
                            calc_IntervPlan_DateToBeCompleted0 = null;
                        else
                            calc_IntervPlan_DateToBeCompleted0 = new DateTime?((DateTime)r["DateToBeCompleted"]);

                        if (r.IsNull("DateCompleted_Safety"))
                            calc_IntervPlan_DateCompleted_Safety0 = null;
                        else
                            calc_IntervPlan_DateCompleted_Safety0 = new DateTime?((DateTime)r["DateCompleted_Safety"]);

                        if (r.IsNull("DateToBeCompleted_Safety"))
                            calc_IntervPlan_DateToBeCompleted_Safety0 = null;
                        else
                            calc_IntervPlan_DateToBeCompleted_Safety0 = new DateTime?((DateTime)r["DateToBeCompleted_Safety"]);

                        if (r.IsNull("DateCompleted_Lifestyle"))
                            calc_IntervPlan_DateCompleted_Lifestyle0 = null;
                        else
                            calc_IntervPlan_DateCompleted_Lifestyle0 = new DateTime?((DateTime)r["DateCompleted_Lifestyle"]);

                        if (r.IsNull("DateToBeCompleted_Lifestyle"))
                            calc_IntervPlan_DateToBeCompleted_Lifestyle0 = null;
                        else
                            calc_IntervPlan_DateToBeCompleted_Lifestyle0 = new DateTime?((DateTime)r["DateToBeCompleted_Lifestyle"]);

                        // Working copies start at the stored values and are adjusted below.
                        DateTime? calc_IntervPlan_DateCompleted = calc_IntervPlan_DateCompleted0,
                            calc_IntervPlan_DateCompleted_Safety = calc_IntervPlan_DateCompleted_Safety0,
                            calc_IntervPlan_DateCompleted_Lifestyle = calc_IntervPlan_DateCompleted_Lifestyle0,
                            calc_IntervPlan_DateToBeCompleted = calc_IntervPlan_DateToBeCompleted0,
                            calc_IntervPlan_DateToBeCompleted_Safety = calc_IntervPlan_DateToBeCompleted_Safety0,
                            calc_IntervPlan_DateToBeCompleted_Lifestyle = calc_IntervPlan_DateToBeCompleted_Lifestyle0;


                        // find out whether any safety (1) or lifestyle (0) level 1 category was answered with "yes"
                        for (int patQuestLvl2CatInd = 1; patQuestLvl2CatInd >= 0; --patQuestLvl2CatInd)
                        {
                            List<long> planQuestIdsInSchemaOrder;
                            if (patQuestLvl2CatInd == 1)
                                planQuestIdsInSchemaOrder = safetyPlanCategoryIds;
                            else
                                planQuestIdsInSchemaOrder = lifestylePlanCategoryIds;


                            foreach (long ind2 in planQuestIdsInSchemaOrder)
                            {
                                catId = ind2;
                                string cat_Val_str = string.Format("Cat{0}_Val", catId);
                                if (!r.IsNull(cat_Val_str))
                                {
                                    long catValueId = long.Parse(r[cat_Val_str].ToString());

                                    // List item 1 counts as a yes answer; the first yes ends the
                                    // search in that group.
                                    if (catValueId == 1)
                                    {
                                        if (patQuestLvl2CatInd == 1)
                                            catLevel2_SafetyDetailsExist_Safety = true;
                                        else
                                            catLevel2_SafetyDetailsExist_Lifestyle = true;
                                        break;
                                    }
                                }// if (!r.IsNull(cat_Val_str))
                            }// foreach level 1 category
                        }// for patQuestLvl2CatInd


                        // A group with no yes answer has no details, so both of its dates are
                        // cleared.
                        if (!catLevel2_SafetyDetailsExist_Safety)
                        {
                            calc_IntervPlan_DateCompleted_Safety = null;
                            calc_IntervPlan_DateToBeCompleted_Safety = null;
                        }

                        if (!catLevel2_SafetyDetailsExist_Lifestyle)
                        {
                            calc_IntervPlan_DateCompleted_Lifestyle = null;
                            calc_IntervPlan_DateToBeCompleted_Lifestyle = null;
                        }

                        // the DateCompleted field is the later of DateCompleted_Safety and DateCompleted_Lifestyle.
                        // If only one of them is set, it is used only when the other plan has no details
                        if (!calc_IntervPlan_DateCompleted_Safety.HasValue
                        && !calc_IntervPlan_DateCompleted_Lifestyle.HasValue)
                            calc_IntervPlan_DateCompleted = null;
                        else if (calc_IntervPlan_DateCompleted_Safety.HasValue
                            && calc_IntervPlan_DateCompleted_Lifestyle.HasValue)
                        {
                            // Example: safety completed on day 3 and lifestyle on day 10 give an
                            // overall completion on day 10.
                            if (calc_IntervPlan_DateCompleted_Safety.Value
                                >= calc_IntervPlan_DateCompleted_Lifestyle.Value)
                                calc_IntervPlan_DateCompleted = calc_IntervPlan_DateCompleted_Safety;
                            else
                                calc_IntervPlan_DateCompleted = calc_IntervPlan_DateCompleted_Lifestyle;
                        }
                        else
                        {
                            // With only one group completed, the overall date stays empty while
                            // the other group still has details. Example: safety completed,
                            // lifestyle with a yes but no completion date, gives no overall date.
                            if (calc_IntervPlan_DateCompleted_Safety.HasValue)
                            {
                                if (catLevel2_SafetyDetailsExist_Lifestyle)
                                    calc_IntervPlan_DateCompleted = null;
                                else
                                    calc_IntervPlan_DateCompleted = calc_IntervPlan_DateCompleted_Safety;
                            }
                            else
                            {
                                if (catLevel2_SafetyDetailsExist_Safety)
                                    calc_IntervPlan_DateCompleted = null;
                                else
                                    calc_IntervPlan_DateCompleted = calc_IntervPlan_DateCompleted_Lifestyle;
                            }
                        }


                        // the DateToBeCompleted field is the earlier of the two dates to be completed
                        if (!calc_IntervPlan_DateToBeCompleted_Safety.HasValue
                        && !calc_IntervPlan_DateToBeCompleted_Lifestyle.HasValue)
                            calc_IntervPlan_DateToBeCompleted = null;
                        else if (calc_IntervPlan_DateToBeCompleted_Safety.HasValue
                            && calc_IntervPlan_DateToBeCompleted_Lifestyle.HasValue)
                        {
                            // Example: safety due on day 5 and lifestyle on day 9 give an overall
                            // due date of day 5.
                            if (calc_IntervPlan_DateToBeCompleted_Safety.Value
                                <= calc_IntervPlan_DateToBeCompleted_Lifestyle.Value)
                                calc_IntervPlan_DateToBeCompleted = calc_IntervPlan_DateToBeCompleted_Safety;
                            else
                                calc_IntervPlan_DateToBeCompleted = calc_IntervPlan_DateToBeCompleted_Lifestyle;
                        }
                        else
                        {
                            // With a single due date, it becomes the overall due date regardless
                            // of the other group.
                            if (calc_IntervPlan_DateToBeCompleted_Safety.HasValue)
                                calc_IntervPlan_DateToBeCompleted = calc_IntervPlan_DateToBeCompleted_Safety;
                            else
                                calc_IntervPlan_DateToBeCompleted = calc_IntervPlan_DateToBeCompleted_Lifestyle;

                        }



                        // Nullable comparison: two nulls are equal and a null never equals a
                        // value, so clearing a stored date counts as a change.
                        bool planDatesWereCorrect =
                            calc_IntervPlan_DateCompleted0 == calc_IntervPlan_DateCompleted
                            && calc_IntervPlan_DateToBeCompleted0 == calc_IntervPlan_DateToBeCompleted
                            && calc_IntervPlan_DateCompleted_Safety0 == calc_IntervPlan_DateCompleted_Safety
                            && calc_IntervPlan_DateToBeCompleted_Safety0 == calc_IntervPlan_DateToBeCompleted_Safety
                            && calc_IntervPlan_DateCompleted_Lifestyle0 == calc_IntervPlan_DateCompleted_Lifestyle
                            && calc_IntervPlan_DateToBeCompleted_Lifestyle0 == calc_IntervPlan_DateToBeCompleted_Lifestyle;


                        if (!planDatesWereCorrect)
                        {
                            ++inconsistenciesCount;

                            sbTableQuery = new StringBuilder(2000);

                            sbTableQuery.Append("UPDATE IntervPlan SET ");
                            sbTableQuery.Append(" DateCompleted=");
                            // Each date is formatted by the current settings' query handler; the
                            // true argument is passed for all six values, which may be null.
                            sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(calc_IntervPlan_DateCompleted, true));

                            sbTableQuery.Append(", DateToBeCompleted=");
                            sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(calc_IntervPlan_DateToBeCompleted, true));

                            sbTableQuery.Append(", DateCompleted_Safety=");
                            sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(calc_IntervPlan_DateCompleted_Safety, true));

                            sbTableQuery.Append(", DateToBeCompleted_Safety=");
                            sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(calc_IntervPlan_DateToBeCompleted_Safety, true));

                            sbTableQuery.Append(", DateCompleted_Lifestyle=");
                            sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(calc_IntervPlan_DateCompleted_Lifestyle, true));

                            sbTableQuery.Append(", DateToBeCompleted_Lifestyle=");
                            sbTableQuery.Append(BelviVex.Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(calc_IntervPlan_DateToBeCompleted_Lifestyle, true));

                            sbTableQuery.Append(" WHERE Id=");
                            sbTableQuery.Append(norIntervPlanId);

                            // Each inconsistent plan is written at once with its own statement.
                            Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbTableQuery.ToString());
                        }// if (!planDatesWereCorrect)
                    }//foreach record in dataTableIntervPlans
                }// if (dataTableIntervPlans != null && dataTableIntervPlans.Rows != null)
            }
        }


        /// <summary>
        /// Loads the plan schema for the session type stored by CheckDBValidity, clears the cover
        /// page logo image in memory and saves the schema back.
        /// </summary>
        protected void ValidatePredefinedIntervPlanCategories(SpirolaDBConnection spirolaDBConnection,
            DatabaseType validatedDatabaseType)
        {
            IntervPlanSchema loadedIntervPlanSchema = IntervPlanQuestDao.LoadIntervPlanQuestSchema(spirolaDBConnection, 
                true, this._sessionRequestsType, false) as IntervPlanSchema;
            loadedIntervPlanSchema.CoverPageObjects.LogoObject.LogoImage = null;
            IntervPlanQuestDao.SaveIntervPlanQuestSchema(loadedIntervPlanSchema, null, false, spirolaDBConnection);
        }



        /// <summary>
        /// Session manager used only as the factory result when session info is read from a plan
        /// requests database; it reports IsPartOfSpirola as false and supplies no print manager.
        /// </summary>
        protected class PlanQuestSessionManager_ForValidation : AbstrIntervPlanQuestSessionManager
        {                                                            
            public PlanQuestSessionManager_ForValidation(SessionRequestsType sessionRequestsType,
                SpirolaDataProviderBase.DB.DBConnectionOptions sessionDBConnOptions)
                : base(sessionRequestsType, sessionDBConnOptions)
            { }
            public override bool IsPartOfSpirola { get { return false; } }
            public override PrintManager PrintManager { get { return null; } }

        }


        /// <summary>
        /// Callback for ProcessCategorySchemas_All that corrects fixed title texts of specific
        /// questionnaire category ids and never sets stopProcessing. The exact-match checks compare
        /// trimmed, lower-cased titles, so a title already changed is left as it is.
        /// </summary>
        static private void FixQuestionnaireCategoryTitles(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing,
            object[] parameters)
        {
            long categorySchemaId = categorySchema.CategorySchemaID;

            // the "worked on the task" title is cleared
            if (categorySchemaId == 61L)
            {                
                // Only an exact match of the trimmed, lower-cased title is cleared; any other
                // wording is kept.
                if (categorySchema.Title.Trim().ToLower() == "worked on the task")
                    categorySchema.Title = string.Empty;
            }

            // the "Weeks/Year" and "Hours/Week" titles are written out
            else if (categorySchemaId == 63L || categorySchemaId == 69L || categorySchemaId == 75L
                || categorySchemaId == 81L || categorySchemaId == 87L || categorySchemaId == 93L
                || categorySchemaId == 99L || categorySchemaId == 105L || categorySchemaId == 111L
                || categorySchemaId == 117L || categorySchemaId == 123L || categorySchemaId == 129L
                 || categorySchemaId == 135L || categorySchemaId == 141L)
            {
                // Example: a title " Weeks/Year " matches and becomes "Weeks per year".
                if (categorySchema.Title.Trim().ToLower() == "weeks/year")
                    categorySchema.Title = "Weeks per year";
            }
            else if (categorySchemaId == 64L || categorySchemaId == 70L || categorySchemaId == 76L
                || categorySchemaId == 82L || categorySchemaId == 88L || categorySchemaId == 94L
                || categorySchemaId == 100L || categorySchemaId == 106L || categorySchemaId == 112L
                || categorySchemaId == 118L || categorySchemaId == 124L || categorySchemaId == 130L
                 || categorySchemaId == 136L || categorySchemaId == 142L)
            {
                if (categorySchema.Title.Trim().ToLower() == "hours/week")
                    categorySchema.Title = "Hours per week";
            }

            else if (categorySchemaId == 58L)
            {                
                // Replace leaves titles without the old wording unchanged, so running these fixes
                // twice has no further effect.
                categorySchema.Title = categorySchema.Title.Replace("9.  Please ", "9. Please ");

                categorySchema.Title = categorySchema.Title.Replace("Please indicate whether you ever work in the tasks listed below",
                   "Please indicate whether you have ever worked on the tasks listed below");
            }
            else if (categorySchemaId == 147L)
            {
                // Adds the comma only where the old sentence appears word for word.
                categorySchema.Title = categorySchema.Title.Replace("If you do not do hot work skip to question 13", "If you do not do hot work, skip to question 13");
            }

            else if (categorySchemaId == 148L)
            {
                // Rewords the welding sentence only where the old text appears exactly.
                categorySchema.Title = categorySchema.Title.Replace("indicate approximately what percent of the time you spend welding/cutting) is spent on each process",
                   "indicate approximately what percent of the time you spend welding or cutting on each process");
            }

            else if (categorySchemaId == 252L)
            {
                // Points the skip instruction at the section name instead of the bare question
                // number.
                categorySchema.Title = categorySchema.Title.Replace(", skip to question 9 (Occupational exposure)",
                   ", skip to section on \"Occupational exposure\" below (question 9)");
            }
        }
    }
}
