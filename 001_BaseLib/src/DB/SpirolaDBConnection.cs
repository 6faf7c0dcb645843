/*
 * Opens a connection to a database through the OLE DB, SQL Server or ODBC provider and attaches a
 * description of that database: its type, version, subversion and the query handler for its DBMS.
 * OpenSpirolaDBConnection is the entry point. It takes a DB_Info from a static pool keyed by the
 * connection string without user id, or builds one through CreateDBInfo, and passes it to the
 * protected constructor, which creates the matching provider connection. It then opens the
 * connection and, on first use, reads the version table and driver name before pooling the info.
 * Finally it checks the database with the static validator; any failure reaches one catch that
 * evicts the pooled entry, reports, closes and returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;

using SpirolaDataProviderBase.DB;


using Base_Lib;
using Base_Lib.ExceptionHandling;
using Base_Lib.DB.ConnectionForms;

using Base_Lib.UserControls;

namespace Base_Lib.DB
{
    /// <summary>
    /// Wraps one provider connection together with the DB_Info describing its database. Instances
    /// are created only through the protected constructor, which OpenSpirolaDBConnection calls.
    /// </summary>
    public class SpirolaDBConnection
    {
        #region Public Fields And Properties
        /// <summary>
        /// Set in the constructor to the same object as whichever provider-specific field matches
        /// the connection type, so Connection and that typed property are two views of one
        /// connection.
        /// </summary>
        protected DbConnection _connection;
        public DbConnection Connection
        {
            get { return _connection; }
        }
        /// <summary>
        /// Non-null only for an MSAccess connection type; SqlServer_Connection and Odbc_Connection
        /// are likewise set only for their own type and stay null otherwise.
        /// </summary>
        public OleDbConnection MsAccess_Connection
        {
            get { return _msAccess_Connection; }
        }
        public SqlConnection SqlServer_Connection
        {
            get { return _sqlServer_Connection; }
        }
        public OdbcConnection Odbc_Connection
        {
            get { return _odbc_Connection; }
        }

        /// <summary>
        /// The database type the caller asked for; this is kept apart from DatabaseInfo.DbType,
        /// which holds what was actually read from the database.
        /// </summary>
        protected DatabaseType _expectedDatabaseType;
        public DatabaseType ExpectedDatabaseType
        {
            get { return _expectedDatabaseType; }
            set { _expectedDatabaseType = value; }
        }

        protected DB_Info _dbInfo;
        public DB_Info DatabaseInfo
        {
            get { return _dbInfo; }
            set { _dbInfo = value; }
        }

        /// <summary>
        /// Static cache shared by every connection, keyed by ConnStringWithoutUserId, so two logins
        /// to the same database share one entry. Entries are added after the first successful
        /// metadata read and removed on expiry, on a call from the connection form, or when opening
        /// fails. The value 20 is only the initial capacity.
        /// </summary>
        protected static SortedList<string, DB_Info> _poolOfQueriedDBInfos = new SortedList<string, DB_Info>(20);

        protected bool _suppressErrorMessages;
        public bool SuppressErrorMessages
        {
            get { return _suppressErrorMessages; }
            set { _suppressErrorMessages = value; }
        }
        #endregion Public Fields And Properties
       
        #region Some Specific Fields And Properties
        #region Fields For Different Connection Types

        //MsAccess
        protected OleDbConnection _msAccess_Connection = null;
        //SqlServer
        protected SqlConnection _sqlServer_Connection = null;
        //Odbc
        protected OdbcConnection _odbc_Connection = null;
        #endregion Fields For Different Connection Types

        #region Other Specific Fields And Properties
        protected bool _databaseErrorIfAnyIsProcessed = false;
        public bool DatabaseErrorIfAnyIsProcessed
        {
            get { return _databaseErrorIfAnyIsProcessed; }
            set { _databaseErrorIfAnyIsProcessed = value; }
        }
        #endregion Other Specific Fields And Properties
        #endregion Some Specific Fields And Properties

        #region Constructors
        /// <summary>
        /// Creates the provider connection object from DBConnectionOptions.ConnectionString without
        /// opening it. The connection type picks the provider class, and the result goes into both
        /// the typed field and _connection.
        /// </summary>
        protected SpirolaDBConnection(DB_Info dbInfo, DatabaseType expectedDatabaseType, bool suppressErrorMessages)
        {
            // Installs the base validator lazily if none was set, so the validator calls in
            // OpenSpirolaDBConnection always find one. Calling InitDatabaseValidator before the
            // first connection lets a different validator be used instead.
            if (_databaseValidator == null) { InitDatabaseValidator(new DatabaseValidatorBase()); }

            _expectedDatabaseType = expectedDatabaseType;
            _dbInfo = dbInfo;
            _suppressErrorMessages = suppressErrorMessages;

            if (_dbInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
            {
                _msAccess_Connection = new OleDbConnection(_dbInfo.DBConnectionOptions.ConnectionString);
                _connection = _msAccess_Connection;
            }
            else if (_dbInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
            {
                _sqlServer_Connection = new SqlConnection(_dbInfo.DBConnectionOptions.ConnectionString);
                _connection = _sqlServer_Connection;
            }
            else if (_dbInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
            {
                _odbc_Connection = new OdbcConnection(_dbInfo.DBConnectionOptions.ConnectionString);
                _connection = _odbc_Connection;
            }
            else
            {
                // Reached for a connection type outside the three handled ones. DatabaseInfo
                // already returns _dbInfo here because it was assigned above.
                ThrowUnsupportedConnectionTypeException(DatabaseInfo.DBConnectionOptions.ConnectionType);
            }
        }

        /// <summary>
        /// Builds a message from the enum's type and value name, in the form "Unhandled &lt;enum
        /// type&gt;value:&lt;name&gt;!", and hands it to ExceptionProcessor.
        /// </summary>
        public static void ThrowUnsupportedConnectionTypeException(DBConnectionOptions.Connection_Type connectionType)
        {
            ExceptionProcessor.ThrowTalmerixException(string.Format("Unhandled {0} value:{1}!",
                connectionType.GetType(), connectionType.ToString()));
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Returns the adapter class matching this connection's provider. The command must come
        /// from the same provider: for example, passing a SqlCommand on an MSAccess connection
        /// fails the cast with InvalidCastException.
        /// </summary>
        public DbDataAdapter CreateDBDataAdapter(DbCommand command)
        {
            switch (DatabaseInfo.DBConnectionOptions.ConnectionType)
            {
                case DBConnectionOptions.Connection_Type.MSAccess:
                    return new OleDbDataAdapter((OleDbCommand)command);
                case DBConnectionOptions.Connection_Type.SqlServer:
                    return new SqlDataAdapter((SqlCommand)command);
                case DBConnectionOptions.Connection_Type.ODBC:
                    return new OdbcDataAdapter((OdbcCommand)command);
                 default:
                    // The return null that follows exists because the compiler cannot tell that
                    // this call ends the method.
                    ThrowUnsupportedConnectionTypeException(DatabaseInfo.DBConnectionOptions.ConnectionType);
                    return null;
            }
        }

        /// <summary>
        /// Returns an empty parameter object of the provider matching the connection type, so
        /// callers can build commands without knowing the provider.
        /// </summary>
        public DbParameter CreateDBParameter()
        {
            switch (DatabaseInfo.DBConnectionOptions.ConnectionType)
            {
                case DBConnectionOptions.Connection_Type.MSAccess:
                    return new OleDbParameter();
                case DBConnectionOptions.Connection_Type.SqlServer:
                    return new SqlParameter();
                case DBConnectionOptions.Connection_Type.ODBC:
                    return new OdbcParameter();
                 default:
                    ThrowUnsupportedConnectionTypeException(DatabaseInfo.DBConnectionOptions.ConnectionType);
                    return null;
            }
        }
        #endregion Methods

        #region Delegates And Events
        public delegate void SpirolaDBConnectionSettingsChangedDelegate(DBConnectionOptions dbConnectionOptions, DatabaseType expectedDatabaseType);
        /// <summary>
        /// Static, so subscribers hear about every connection. It is raised only after the
        /// connection form has supplied working settings in place of failed ones, and it carries
        /// the new options and the originally expected type.
        /// </summary>
        public static event SpirolaDBConnectionSettingsChangedDelegate SpirolaDBConnectionSettingsChangedEvent;
        #endregion Delegates And Events

        #region Static
        /// <summary>
        /// Picks the DB_Info subclass matching the connection type. The new object has type
        /// Unknown, version and subversion -1, and an expiry 24 hours ahead.
        /// </summary>
        protected static DB_Info CreateDBInfo(DBConnectionOptions dbConnectionOptions)
        {
            DB_Info result = null;

            if (dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
            {
                result = new MSAccess_DB_Info(dbConnectionOptions);
            }
            else if (dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
            {
                result = new SQL_DB_Info(dbConnectionOptions);
            }
            else if (dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
            {
                result = new ODBC_DB_Info(dbConnectionOptions);
            }
            else
                ThrowUnsupportedConnectionTypeException(dbConnectionOptions.ConnectionType);

            return result;
        }

        /// <summary>For all the cases when the caller (method "DBConnectionForm.OkButton_Click()") has the same actions.</summary>
        public static SpirolaDBConnection OpenSpirolaDBConnection(DBConnectionOptions dbConnectionOptions,
            SpirolaDBConnection.DatabaseType expectedDatabaseType, bool rethrowException = true, bool suppressErrorMessages = false)
        {
            // This overload never opens the connection form: a failed open is rethrown internally
            // and reported through ExceptionProcessor instead.
            bool noPromptingForUserCredentialsIfConnFails = true;
            return OpenSpirolaDBConnection(dbConnectionOptions, expectedDatabaseType, rethrowException,
                suppressErrorMessages, false, noPromptingForUserCredentialsIfConnFails);
        }

        /// <summary>
        /// Main entry point. Returns an open connection, or null after reporting the error when
        /// rethrowException lets ProcessDBOperationError return. isCalledFromConnectToDBForm forces
        /// a fresh metadata read and shows a detailed failure message. When neither that flag nor
        /// noPromptingForUserCredentialsIfConnFails is set, a failed open brings up
        /// DBConnectionForm instead.
        /// </summary>
        public static SpirolaDBConnection OpenSpirolaDBConnection(DBConnectionOptions dbConnectionOptions,
            SpirolaDBConnection.DatabaseType expectedDatabaseType, bool rethrowException, bool suppressErrorMessages,
            bool isCalledFromConnectToDBForm,
            bool noPromptingForUserCredentialsIfConnFails /*If true:
                Exception is thrown, if the attempt to connect fails.
                Login forms (DBConnectionForm and SettingsForm are not shown).
                This makes the method suitable for attempting to override user credentials that the user has specified
                when the application was started for the first time.
                In this case we need to suppress any typical error / login form, if at least one attempt fails.
                 We don't want the user to get appropriate error database connection experience,
                 if he has specified a wrong valid domain name ro logon name;*/)
        {
            #region DB_Info

            /*Attempt to retrieve cached db info (and thus not to retrieve again database schema and other properties) for that data base,
             * if such info exists in a database-info-pool*/
            DB_Info dbInfo = null;
            /*Flag indicating that a databbase connectioins was attempted, and the OpenSpirolaDBConnection method was called
             * before, and now we will only refrish the DB Info without asking some questions about database, because
             * we checked those questions the first time we connected to the database*/
            bool dbInfoRetrievedFromCachedValues = false;
            // True for the four types carried in a DatabaseInfo table plus OtherAdminDB; only
            // these databases get their version table read and go through CheckDBValidity below,
            // except OtherAdminDB.
            bool performDatabaseVersionValidation =
                (expectedDatabaseType == DatabaseType.SpirolaAdminDB || expectedDatabaseType == DatabaseType.IntervPlansDB
                    || expectedDatabaseType == DatabaseType.QuistionnairesDB || expectedDatabaseType == DatabaseType.TempDBForScannedQuestionnaires)
                    || expectedDatabaseType == DatabaseType.OtherAdminDB;
            // A cached entry is reused only while unexpired and when the call does not come from
            // the connection form. Either condition failing removes it, so the code below queries
            // everything again.
            if (_poolOfQueriedDBInfos.TryGetValue(dbConnectionOptions.ConnStringWithoutUserId, out dbInfo))
            {
                /*If the db info found in the pool has expired (or the connection form asks for a fresh one),
                 * it is dropped so that it gets queried again.*/
                if (dbInfo.DbInfoExpireTime < DateTime.Now || isCalledFromConnectToDBForm)
                {
                    //Get rid off that db info (for that database) and allow a new query for its db schema be performed.
                    _poolOfQueriedDBInfos.Remove(dbConnectionOptions.ConnStringWithoutUserId);
                    // Cleared so that the check below builds a fresh DB_Info for this call.
                    dbInfo = null;
                }
                else
                {
                    //To renew schema expiration time
                    dbInfo.RefreshExpireTimeOnConnUsed();
                    // Reuse pushes the expiry another 24 hours ahead and makes the method skip the
                    // version-table and driver reads. The pooled object itself becomes this
                    // connection's DatabaseInfo.
                    dbInfoRetrievedFromCachedValues = true;
                }
            }
            //If db info in cache does not exist then get specific one:
            if (dbInfo == null)
            {
                dbInfo = CreateDBInfo(dbConnectionOptions);
            }
            #endregion DB_Info

            // Constructed before the try so that the outer catch can still evict and close it; a
            // constructor failure escapes this method unhandled.
            SpirolaDBConnection result = new SpirolaDBConnection(dbInfo, expectedDatabaseType, suppressErrorMessages);
            try
            {
                try
                {
                    //Open DB Connection
                    result.Connection.Open();
                }
                catch (Exception exc)
                {
                    // The form path shows its own message and always rethrows, so the outer catch
                    // evicts the pool entry, reports and returns null.
                    if (isCalledFromConnectToDBForm)
                    {
                        if (!suppressErrorMessages)
                        {
                            // The exception is marked as shown, and this message box then
                            // describes it.
                            ExceptionProcessor.MarkExceptionAsShown(exc);

                            StringBuilder msg = new StringBuilder(1000);
                            msg.Append("ERROR: Failed to connect to a database ");
                            msg.Append(result.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
                            msg.Append("!");
                            msg.Append(Environment.NewLine);
                            msg.Append("Please make sure that:");
                            msg.Append(Environment.NewLine);
                            msg.Append(Environment.NewLine);
                            msg.Append("   1) The user id");
                            // For MSAccess the text reads "The user id, password and database
                            // password are correct (... user id and passwords are required)";
                            // other types get "user id and password ... password are required".
                            if (dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
                            {
                                msg.Append(", password and database password");
                            }
                            else
                            {
                                msg.Append(" and password");
                            }
                            msg.Append(" are correct (consult database administrator to see if user id and password");
                            if (dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
                            { msg.Append("s"); } msg.Append(" are required).");
                            msg.Append(Environment.NewLine);
                            msg.Append("   2) The datase exists and the connection  settings are correct.");
                            CustomMessageBox.Show(msg.ToString(), "Database connection failed...", System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        // Rethrowing inside the outer try sends control to the outer catch rather
                        // than out of the method.
                        throw exc;
                    }
                    else
                    {
                        // With prompting disabled, the failure goes straight to the outer catch
                        // and no form is shown.
                        if (noPromptingForUserCredentialsIfConnFails) throw exc;
                        //On attempt to connect to BD first time - show the db connection form.
                        /*Error will be shown within DBConnectionForm.OpenDBConnectionForm() using:
                                        * CustomMessageBox.Show(CustomMessageBox.MessageType.Error, ...*/
                        ExceptionProcessor.MarkExceptionAsShown(exc);
                        // Marked as shown because the form reports the error itself. The form's
                        // returned connection replaces result entirely, including its
                        // DatabaseInfo, and null means the user closed the form.
                        result = DBConnectionForm.OpenDBConnectionForm(false, result.DatabaseInfo.DbType, result.DatabaseInfo.DBConnectionOptions);

                        if (result != null)
                        {
                            // Set so the metadata read below is skipped for the connection the
                            // form returned.
                            dbInfoRetrievedFromCachedValues = true;

                            if (SpirolaDBConnectionSettingsChangedEvent != null)
                            { SpirolaDBConnectionSettingsChangedEvent(result.DatabaseInfo.DBConnectionOptions, expectedDatabaseType); }
                        }
                        else
                        {//If: DBConnectionForm is OK: it should retry to connect, therefore, error indicates that user has closed the form
                            // At this point result is null, so the outer catch skips pool removal
                            // and CloseConnection does nothing.
                            throw exc;
                        }
                    }
                }

                #region Retrieve DB-Info That Is Missing
                // Runs only for freshly built DB_Info. After filling in type, version and query
                // handler, it adds the info to the pool under the caller's
                // ConnStringWithoutUserId.
                if (!dbInfoRetrievedFromCachedValues)
                {
                    #region Retrieve DB Version And DB Type From DataBaseInfo Table If Required
                    if (performDatabaseVersionValidation)
                    {
                        bool dbIsSpiromDbWhoseVersionMustBeInspected = false;
                        string table_DatabaseInfo = "DatabaseInfo";
                        // Asks the schema for an object named DatabaseInfo. Null or an empty list
                        // skips version reading entirely, and DbType stays as it was.
                        DatabaseTableInfosList dbSchema = HelperDBFunctions.GetListOfDatabaseObjectsInOleDB(result,
                                                        true, false, table_DatabaseInfo, false);
                        DatabaseTableInfo dbInfoTableInfo;
                        if (dbSchema != null && dbSchema.Count >= 1)
                        {
                            if (dbSchema.TryGetValue(table_DatabaseInfo, out dbInfoTableInfo))
                            {
                                //In that case we don't change value of table_DatabaseInfo
                                dbIsSpiromDbWhoseVersionMustBeInspected = true;
                            }
                            else
                            {
                                // The fallback looks for the same table with a "tbl" prefix, that
                                // is "tblDatabaseInfo", and uses that name in the query if found.
                                string table_DatabaseInfo2 = string.Format("tbl{0}", table_DatabaseInfo);
                                if (dbSchema.TryGetValue(table_DatabaseInfo2, out dbInfoTableInfo))
                                {
                                    table_DatabaseInfo = table_DatabaseInfo2;
                                    dbIsSpiromDbWhoseVersionMustBeInspected = true;
                                }
                            }
                            if (dbIsSpiromDbWhoseVersionMustBeInspected)
                            {
                                DataTable dbInfo_RetrievedDataTable = HelperDBFunctions.GetDataTable(result, CommandType.Text,
                                    String.Format("SELECT TOP 1 * FROM {0}", table_DatabaseInfo));
                                // Zero rows, or a null table, leaves type and version unchanged.
                                if (dbInfo_RetrievedDataTable != null && dbInfo_RetrievedDataTable.Rows.Count == 1)
                                {
                                    DataRow row = dbInfo_RetrievedDataTable.Rows[0];

                                    long dbTypeId = -1;
                                    // A DBNull value turns into an empty string and fails the
                                    // parse, which skips both type and version. A missing
                                    // DB_TYPE_ID column makes the indexer throw, which goes to the
                                    // outer catch.
                                    if (long.TryParse(row["DB_TYPE_ID"].ToString(), out dbTypeId))
                                    {
                                        // Only the four large enum values are recognised; any
                                        // other id leaves DbType unchanged, which is Unknown for a
                                        // freshly created DB_Info.
                                        if (dbTypeId == (long)DatabaseType.SpirolaAdminDB)
                                        { result.DatabaseInfo.DbType = DatabaseType.SpirolaAdminDB; }
                                        else if (dbTypeId == (long)DatabaseType.IntervPlansDB)
                                        { result.DatabaseInfo.DbType = DatabaseType.IntervPlansDB; }
                                        else if (dbTypeId == (long)DatabaseType.QuistionnairesDB)
                                        { result.DatabaseInfo.DbType = DatabaseType.QuistionnairesDB; }
                                        else if (dbTypeId == (long)DatabaseType.TempDBForScannedQuestionnaires)
                                        { result.DatabaseInfo.DbType = DatabaseType.TempDBForScannedQuestionnaires; }
                                        //else: it should be identified as some other

                                        long dbVersionId = -1;
                                        // The version is read only when DB_TYPE_ID parsed, even if
                                        // the type id matched none of the four.
                                        if (long.TryParse(row["DB_VERSION_ID"].ToString(), out dbVersionId))
                                        {
                                            result.DatabaseInfo.Db_Version = dbVersionId;
                                            // DB_SUBVERSION is optional; when the column is absent
                                            // or unparsable, Db_Subversion stays -1.
                                            if (dbInfo_RetrievedDataTable.Columns.Contains("DB_SUBVERSION"))
                                            {
                                                int dbSubversion;
                                                if (int.TryParse(row["DB_SUBVERSION"].ToString(), out dbSubversion))
                                                {
                                                    result.DatabaseInfo.Db_Subversion = dbSubversion;
                                                }
                                            }
                                        }
                                    }
                                }//if DatabaseInfo table is retrieved successfully
                            }//if the database if spirom project's database
                        }//if the schema has been retrieved successfully
                    }//if database validation is required
                    #endregion Retrieve DB Version And DB Type From DataBaseInfo Table If Required

                    #region Get dbms type and set IDBMSInfo in DatabaseInfo.DBConnectionOptions based upon it
                    DBMSQueryHandler dbmsInfo = null;

                    // For ODBC, the DBMS behind the driver is unknown until the open connection is
                    // asked for its driver info.
                    if (result.DatabaseInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
                    {
                        result.DatabaseInfo.
                            DBConnectionOptions.InitODBCDriverInfoOfCurrConnection(result.Connection);
                        DBConnectionOptions.Odbc_Driver_Info odbDrvInfo = result.DatabaseInfo.DBConnectionOptions.OdbcDriverInfo;
                        if (odbDrvInfo != null)
                        {
                            // Trimming, lowercasing and padding with spaces makes the checks below
                            // match whole words. For example, "Microsoft Access Driver (*.mdb)"
                            // becomes " microsoft access driver (*.mdb) ", which contains "
                            // microsoft access ".
                            string odbcDriverName = string.Format(" {0} ", odbDrvInfo.DriverName.Trim().ToLower());
                            // The first match wins, so the order of these checks decides between
                            // driver names containing several keywords. An unmatched name or
                            // missing driver info leaves dbmsInfo null.
                            if (odbcDriverName.Contains(" microsoft access "))
                            {
                                dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSAccess);
                            }
                            else if (odbcDriverName.Contains(" sql server "))
                            {
                                dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSSQLServer);
                            }
                            else if (odbcDriverName.Contains(" oracle "))
                            {
                                dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.Oracle);
                            }
                            else if (odbcDriverName.Contains(" microsoft excel "))
                            {
                                dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.ODBC_MSExcel);
                            }
                            else if (odbcDriverName.Contains(" microsoft text "))
                            {
                                dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.ODBC_Text);
                            }
                            else if (odbcDriverName.Contains(" sas "))
                            {
                                dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.ODBC_SAS);
                            }
                            else if (odbcDriverName.Contains(" InterSystems "))
                            {
                                dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.ODBC_InterSystemsCache);
                            }
                        }
                    }
                    else
                    {
                        // OLE DB connections are treated as Access and SqlClient connections as
                        // SQL Server without inspecting the server.
                        if (result.DatabaseInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
                        {
                            dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSAccess);
                        }
                        else if (result.DatabaseInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
                        {
                            dbmsInfo = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSSQLServer);
                        }
                    }
                    // Can be null for an unrecognised ODBC driver. The info is then added to the
                    // pool; SortedList.Add throws ArgumentException if the key is already present,
                    // and that exception reaches the outer catch.
                    result.DatabaseInfo.DBConnectionOptions.DbmsQueryHandler = dbmsInfo;
                    #endregion Get dbms type and set IDBMSInfo in DatabaseInfo.DBConnectionOptions based upon it

                    //Put the obtained DatabaseInfo to pool
                    _poolOfQueriedDBInfos.Add(dbConnectionOptions.ConnStringWithoutUserId, result.DatabaseInfo);
                }//if database db info has been retrieved successfully
                #endregion Retrieve DB-Info That Is Missing

                //Validate database
                if (result.DatabaseInfo.DbType == DatabaseType.SpirolaAdminDB
                    || result.DatabaseInfo.DbType == DatabaseType.IntervPlansDB
                    || result.DatabaseInfo.DbType == DatabaseType.QuistionnairesDB)
                {
                    // Applied to three types, whether the info was freshly read or cached.
                    // TempDBForScannedQuestionnaires and OtherAdminDB are not checked here.
                    if (_databaseValidator.DatabaseIsCreatedWithMoreRecentSoftware(result.DatabaseInfo))
                    {
                        StringBuilder msg = new StringBuilder(5000);
                        msg.Append("The datase ");
                        msg.Append(result.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
                        msg.Append(" might have been upgraded to a newer format, not supported by '");
                        // The product name comes from the entry assembly's attributes, so the
                        // message names the running application rather than this library.
                        msg.Append(HelperFunctions.GetAssemblyAttributeInfo(HelperFunctions.AssemblyInfoType.Product,
                            System.Reflection.Assembly.GetEntryAssembly()));
                        msg.Append("'!");
                        msg.Append(Environment.NewLine);
                        msg.Append("Please make sure that the most recent version of ");
                        string productNameWithoutVersion = HelperFunctions.GetAssemblyAttributeInfo(
                            HelperFunctions.AssemblyInfoType.ProductWithoutVersion,
                            System.Reflection.Assembly.GetEntryAssembly());
                        // An empty product name falls back to the words "the software".
                        if (productNameWithoutVersion != string.Empty)
                        {
                            msg.Append("'");
                            msg.Append(productNameWithoutVersion);
                            msg.Append("'");
                        }
                        else
                        {
                            msg.Append("the software");
                        }
                        msg.Append(" is installed on the computer.");

                        // This box appears even when suppressErrorMessages is true.
                        CustomMessageBox.Show(msg.ToString(), "Not supported database format...", System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error);

                        // Ends the method through the outer catch, which evicts the pool entry,
                        // passes the exception to ProcessDBOperationError and closes the
                        // connection.
                        ExceptionProcessor.ThrowNoErrorMessageException();
                    }
                }

                // Covers the four types carried in a DatabaseInfo table; OtherAdminDB gets the
                // version read but no format check.
                if (performDatabaseVersionValidation && expectedDatabaseType != DatabaseType.OtherAdminDB)
                {
                    // Validation works on a copy of the matching subclass, so a failed check
                    // cannot alter the info held in the pool.
                    DB_Info tempDBInfoForRetrieveValidationResult = CreateDBInfo(dbConnectionOptions);
                    tempDBInfoForRetrieveValidationResult.CopyFrom(result.DatabaseInfo);
                    bool dataBaseHasExpectedFormat = false;
                    // The validator receives the open connection and may update or replace the
                    // copy through the ref parameter.
                    dataBaseHasExpectedFormat = _databaseValidator.CheckDBValidity(result,
                        expectedDatabaseType, ref tempDBInfoForRetrieveValidationResult);

                    #region If Valid - Copy All Fields
                    if (dataBaseHasExpectedFormat)
                    {
                        // result.DatabaseInfo is the same object stored in the pool, so copying
                        // back also updates the cached entry.
                        result.DatabaseInfo.CopyFrom(tempDBInfoForRetrieveValidationResult);
                    }
                    #endregion If Valid - Copy All Fields
                    else
                    {
                        if (!suppressErrorMessages)
                        {
                            CustomMessageBox.Show(string.Format("Database {0} has wrong format!",
                                result.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription()),
                                "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                        // Closed before throwing; the later CloseConnection call in the catch then
                        // finds it closed and skips it.
                        result.Connection.Close();
                        ExceptionProcessor.ThrowNoErrorMessageException();
                   }
                }
                // The returned connection is open, and its DatabaseInfo is the pooled object.
                return result;
            }
            catch (Exception ie)
            {
                //For any of those reasons application might crash on start up, so clear the from-pool-retrieved info, to be able to show the login form
                if (result != null && result.DatabaseInfo != null
                    && _poolOfQueriedDBInfos.ContainsKey(result.DatabaseInfo.DBConnectionOptions.ConnStringWithoutUserId))
                {
                    // The key comes from result's options, which after the form path may differ
                    // from the caller's options. This ensures the next attempt reads everything
                    // again.
                    _poolOfQueriedDBInfos.Remove(result.DatabaseInfo.DBConnectionOptions.ConnStringWithoutUserId);
                }

                // Whether the exception propagates is up to ProcessDBOperationError and
                // rethrowException; the close and the null return run only when it returns.
                ExceptionProcessor.ProcessDBOperationError(result, DatabaseOperationType.ConnectingToDB, ie, rethrowException);
                //Close the connection...
                CloseConnection(result);

                //Return null
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Accepts null and already-closed connections, and swallows any exception from Close, so
        /// it can be called freely during error handling.
        /// </summary>
        public static void CloseConnection(SpirolaDBConnection spirolaDBConnection)
        {
            if (spirolaDBConnection != null && spirolaDBConnection.Connection.State != ConnectionState.Closed)
            {
                try
                {
                    spirolaDBConnection.Connection.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// One validator is shared by all connections; it is set by InitDatabaseValidator or lazily
        /// by the first constructor call.
        /// </summary>
        protected static DatabaseValidatorBase _databaseValidator = null;
        public static DatabaseValidatorBase DatabaseValidator
        {
            get { return _databaseValidator; }
        }
        /// <summary>
        /// Replaces the shared validator and calls its Init at once. Passing null fails with
        /// NullReferenceException on that Init call.
        /// </summary>
        public static void InitDatabaseValidator(DatabaseValidatorBase databaseValidator)
        {
            _databaseValidator = databaseValidator;
            _databaseValidator.Init();
        }
        #endregion Static

        #region Enums
        /// <summary>
        /// Backed by long so that the large ids below fit. The four large values are compared with
        /// DB_TYPE_ID read from the DatabaseInfo table, while the smaller ones are never produced
        /// by that mapping.
        /// </summary>
        public enum DatabaseType : long
        {
            /// <summary>
            /// Unknown is the value every new DB_Info starts with.
            /// </summary>
            Unknown = 0,
            SpirometryDB = 1,
            RiskListDB = 2,
            OtherAdminDB = 3,
            /*We will use those ids as id's of rows in our admin dabatase table described below
             * to know which type of database we are using;         */
            /*DatabaseInfo table design*/
            /*--------------------------------------                --------------------------------------
                        SpirolaAdminDB Table                            IntervPlansDB Table

            --------------------------------------                --------------------------------------
            Column               Type                             Column               Type
            --------------------------------------                --------------------------------------
            *DB_TYPE_ID          Long Integer                     *DB_TYPE_ID          Long Integer
            DB_TYPE_NAME         Memo                             DB_TYPE_NAME         Memo
            --------------------------------------
            Values:                                               Values:
            SpirolaAdminDB       633832505370726405               IntervPlansDB         633832505484317247
            --------------------------------------                --------------------------------------

            --------------------------------------                --------------------------------------
            QuistionnairesDB Table                                TempDBForScannedQuestionnaires Table
            --------------------------------------                --------------------------------------
            Column               Type                             Column               Type
            --------------------------------------                --------------------------------------
            *DB_TYPE_ID          Long Integer                     *DB_TYPE_ID          Long Integer
            DB_TYPE_NAME         Memo                             DB_TYPE_NAME         Memo
            --------------------------------------
            Values:                                               Values:
            QuistionnairesDB      633832505484317248              TempDBForScannedQuestionnaires 633832505484317249
            --------------------------------------                --------------------------------------

             DatabaseInfo table design
            --------------------------------------                --------------------------------------
                            Tbl_DBVersion                           ODBC_Sys_CredentialsInfo
            --------------------------------------                --------------------------------------
            Column               Type                             Column               Type
            --------------------------------------                --------------------------------------
            *DB_VERSION_ID       Long Integer                     *ID                  Long Integer
            DB_VERSION_NAME      Memo                             *ODBC_DRIVER         Memo
            DB_SUBVERSION        Integer                          ODBC_DRIVER_VERSION  Memo
            DB_VER_DATE          Date/Time                        HAS_DATABASE_ATTRIBUTE Memo
            -------------------------------------                --------------------------------------*/
            SpirolaAdminDB = 633832505370726405,
            IntervPlansDB = 633832505484317247,
            QuistionnairesDB = 633832505484317248,
            TempDBForScannedQuestionnaires = 633832505484317249,
        }
        #endregion Enums

        #region DBInfo Classes
        /*Class that is used internally only to cache queried objects like db schemas and db info
         * connections, in order not to make the software too slow.
         * Is never exposed to the outside world except details retrieved after the schema has been queried.*/
        public abstract class DB_Info
        {
            /// <summary>
            /// 24 * 60 = 1440 minutes. For example, an info created or reused at 09:00 expires at
            /// 09:00 the next day.
            /// </summary>
            protected const int EXPIRE_DURATION_MINUTES = 24 * 60;
            protected DateTime _dbInfoExpireTime;
            public DateTime DbInfoExpireTime
            {
                get { return _dbInfoExpireTime; }
            }

            protected DBConnectionOptions _dbConnectionOptions;
            public DBConnectionOptions DBConnectionOptions
            {
                get { return _dbConnectionOptions; }
            }

            /// <summary>
            /// Passes Unknown, -2 and -1 to the full constructor.
            /// </summary>
            public DB_Info(DBConnectionOptions dbConnectionOptions)
                : this(dbConnectionOptions, DatabaseType.Unknown, -2, -1)
            {
            }

            #region Fields
            protected DatabaseType _databaseType = DatabaseType.Unknown;
            public DatabaseType DbType
            {
                get { return _databaseType; }
                set { _databaseType = value; }
            }

            protected long _db_Version = -1;
            public long Db_Version
            {
                get { return _db_Version; }
                set { _db_Version = value; }
            }

            protected int _db_Subversion = -1;
            public int Db_Subversion
            {
                get { return _db_Subversion; }
                set { _db_Subversion = value; }
            }

            protected bool _dbValidationWasPerformed = false;
            public bool DbValidationWasPerformed
            {
                get { return _dbValidationWasPerformed; }
                set { _dbValidationWasPerformed = value; }
            }
            #endregion Fields

            /// <summary>
            /// Only stores the options and starts the expiry clock. Type, version and subversion
            /// keep their field initial values Unknown, -1 and -1, whatever arguments are passed.
            /// </summary>
            public DB_Info(DBConnectionOptions dbConnectionOptions, DatabaseType databaseType, long db_Version, int db_Subversion)
            {
                _dbConnectionOptions = dbConnectionOptions;
                RefreshExpireTimeOnConnUsed();
            }

            /// <summary>
            /// Sets the expiry 24 hours from now. The pool lookup calls this on every reuse, so a
            /// frequently used entry does not expire.
            /// </summary>
            public void RefreshExpireTimeOnConnUsed()
            {
                _dbInfoExpireTime = DateTime.Now.AddMinutes(EXPIRE_DURATION_MINUTES);
            }

            /// <summary>
            /// Copies every field, including the expiry time. The options are shared by reference,
            /// not cloned, so both objects point to the same DBConnectionOptions afterwards.
            /// </summary>
            public void CopyFrom(DB_Info dbInfo)
            {
                DbType = dbInfo.DbType;
                Db_Version = dbInfo.Db_Version;
                Db_Subversion = dbInfo.Db_Subversion;
                _dbInfoExpireTime = dbInfo.DbInfoExpireTime;
                _dbConnectionOptions = dbInfo.DBConnectionOptions;
                DbValidationWasPerformed = dbInfo.DbValidationWasPerformed;
                CopyFrom_Virtual(dbInfo);
            }
            /// <summary>
            /// Hook for subclasses to copy their own fields. None of the three subclasses overrides
            /// it.
            /// </summary>
            protected virtual void CopyFrom_Virtual(DB_Info dbInfo)
            {
            }
        }

        /// <summary>
        /// The three subclasses add no members; they exist so that CreateDBInfo can choose an info
        /// type matching the connection type.
        /// </summary>
        public class MSAccess_DB_Info : DB_Info
        {
            public MSAccess_DB_Info(DBConnectionOptions dbConnectionOptions) : base(dbConnectionOptions) { }
            public MSAccess_DB_Info(DBConnectionOptions dbConnectionOptions, DatabaseType databaseType, long db_Version, int db_Subversion)
                : base(dbConnectionOptions, databaseType, db_Version, db_Subversion) { }
        }
        public class SQL_DB_Info : DB_Info
        {
            public SQL_DB_Info(DBConnectionOptions dbConnectionOptions) : base(dbConnectionOptions) { }
            public SQL_DB_Info(DBConnectionOptions dbConnectionOptions, DatabaseType databaseType, long db_Version, int db_Subversion)
                : base(dbConnectionOptions, databaseType, db_Version, db_Subversion) { }
        }
        public class ODBC_DB_Info : DB_Info
        {
            public ODBC_DB_Info(DBConnectionOptions dbConnectionOptions) : base(dbConnectionOptions) { }
            public ODBC_DB_Info(DBConnectionOptions dbConnectionOptions, DatabaseType databaseType, long db_Version, int db_Subversion)
                : base(dbConnectionOptions, databaseType, db_Version, db_Subversion) { }
        }
        #endregion DBInfo Classes
    }
}
