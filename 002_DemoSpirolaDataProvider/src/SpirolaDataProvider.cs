/*
 * Serves participant and test-result rows from a database that has Participants and TestResults
 * tables. The constructor builds an empty DataSet that describes those two tables, and
 * GetRequiredDatabaseObjects hands it out. Init builds a query that left-joins participants to
 * their test results, optionally filtered by participant ids and a test date range. It runs the
 * query and keeps the open reader, which callers then take from GetDataReader, as
 * RecordRetreiveFunctionType reports. Init must therefore run before GetDataReader returns
 * anything but null, and Dispose closes that reader.
 */
using System;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Collections.Generic;

using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;


namespace DemoSpirolaDataProvider
{
    public class SpirolaDataProvider : ISpirolaDataProvider, IDisposable
    {
        /// <summary>
        /// Set only by Init and null until then; this instance owns the open reader and closes it
        /// in Dispose.
        /// </summary>
        DbDataReader _dbDataReader;
        /// <summary>
        /// Built once in the constructor and returned by reference from GetRequiredDatabaseObjects,
        /// so a caller that changes it changes this instance's copy too.
        /// </summary>
        DataSet _requiredTables;


        public SpirolaDataProvider()
        {
            _requiredTables = new DataSet();
            DataTable dt = null;
            DataColumn dc = null;

            //Here we create two tables Participants and TestResults with
            //the columns this provider reads from the database
            int tableIndex = 0;
            // Index 0 builds Participants and index 1 builds TestResults; each table is added to
            // the DataSet before its columns are filled in.
            while (tableIndex < 2)
            {
                if (tableIndex==0)
                {
                    dt = new DataTable("Participants");

                }
                else
                {
                    dt = new DataTable("TestResults");
                }

                _requiredTables.Tables.Add(dt);

                int columnIndex = 0;
                // Each pass adds one column; the loop ends at the first index with no column
                // defined, which gives 8 Participants columns (0–7) and 9 TestResults columns
                // (0–8).
                while (true)
                {
                    if (tableIndex == 0)
                    {   
                        //Columns for the Participants table
                        if (columnIndex == 0)
                        {
                            dc = new DataColumn("Id", typeof(System.Int64));
                        }
                        else if (columnIndex == 1)
                        {
                            dc = new DataColumn("First_Name", typeof(System.String));
                        }
                        else if (columnIndex == 2)
                        {
                            dc = new DataColumn("Middle_Initial", typeof(System.String));
                        }
                        else if (columnIndex == 3)
                        {
                            dc = new DataColumn("Last_Name", typeof(System.String));
                        }
                        else if (columnIndex == 4)
                        {
                            dc = new DataColumn("Sex", typeof(System.String));
                        }
                        else if (columnIndex == 5)
                        {
                            dc = new DataColumn("Race", typeof(System.String));
                        }
                        else if (columnIndex == 6)
                        {
                            dc = new DataColumn("BirthDate", typeof(System.DateTime));
                        }
                        else if (columnIndex == 7)
                        {
                            dc = new DataColumn("Height", typeof(System.Int16));
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        //Columns for the TestResults table
                        if (columnIndex == 0)
                        {
                            dc = new DataColumn("Id", typeof(System.Int64));
                        }
                        else if (columnIndex == 1)
                        {
                            dc = new DataColumn("TestDate", typeof(System.DateTime));
                        }
                        else if (columnIndex == 2)
                        {
                            dc = new DataColumn("FEV1", typeof(System.Single));
                        }
                        else if (columnIndex == 3)
                        {
                            dc = new DataColumn("FVC", typeof(System.Single));
                        }
                        else if (columnIndex == 4)
                        {
                            dc = new DataColumn("FEV12", typeof(System.Single));
                        }
                        else if (columnIndex == 5)
                        {
                            dc = new DataColumn("FVC2", typeof(System.Single));
                        }
                        else if (columnIndex == 6)
                        {
                            dc = new DataColumn("QFEV1", typeof(System.String));
                        }
                        else if (columnIndex == 7)
                        {
                            dc = new DataColumn("QFVC", typeof(System.String));
                        }
                        else if (columnIndex == 8)
                        {
                            dc = new DataColumn("Oper", typeof(System.String));
                        }
                        else
                        {
                            break;
                        }
                    }

                    dt.Columns.Add(dc);

                    //Set appropriate primary key
                    if (tableIndex==0)
	                {
                        // Participants is keyed on Id alone; the key is reassigned on every pass,
                        // which leaves it on column 0 each time.
                        dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
	                }
                    else if (dt.Columns.Count > 1)
	                {
                        // TestResults is keyed on Id plus TestDate; the count check skips the
                        // first pass, when Columns[1] does not yet exist and indexing it would
                        // throw.
                        dt.PrimaryKey = new DataColumn[] { dt.Columns[0], dt.Columns[1] };
	                }
                    
                    columnIndex++;
                }

                tableIndex++;
            }
        }

        public bool AllowsDeletes
        {
            get
            {
                return true;
            }
        }

        public bool AllowsInserts
        {
            get
            {
                return true;
            }
        }

        public bool AllowsUpdates
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Accepts SQL Server and Access connections directly; any other type is accepted only when
        /// its ODBC driver name names one of those two.
        /// </summary>
        public bool ConnectionTypeIsSupported(DBConnectionOptions dbConnectionOptions)
        {
            string driverName;

            if (dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.SQL_SERVER 
                || dbConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MS_ACCESS)
            {
                return true;
            }
            else if (dbConnectionOptions.OdbcDriverInfo != null)
            {
                //Determine whether connection type is ODBC and
                //it is created for SQL SERVER or for MS Access
                driverName = string.Format(" {0} ", dbConnectionOptions.OdbcDriverInfo.DriverName.Trim().ToLower());
                // Padding with spaces and lowercasing makes these whole-word matches: "SQL Server
                // Native Client 11.0" becomes " sql server native client 11.0 " and matches, but a
                // name such as "MySQLServer" does not.
                if (driverName.Contains(" sql server ") || driverName.Contains(" microsoft access "))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null until Init has run, and after that the same reader each time.
        /// </summary>
        public DbDataReader GetDataReader()
        {
            return _dbDataReader;
        }

        public DataRow GetNextRecord()
        {
            // Always returns null; rows come from GetDataReader instead.
            return null;
        }

        public void GetRequiredDatabaseObjects(out DataSet requiredTables, out DataSet requiredQueriesAndViews, out List<string> requiredStoredProcedureNames)
        {
            // Only tables are required; queries, views and stored procedures are reported as null.
            requiredTables = _requiredTables;
            requiredQueriesAndViews = null;
            requiredStoredProcedureNames = null;
        }

        public void Init(DbConnection dbConnection, DBConnectionOptions dbConnectionOptions, string tempAccessDBPath, IList<string> listOfPartIdsToLoad, DateTime? testResultsDate_Start, DateTime? testResultsDate_End, out DataColumnCollection spirolaTableColumns, out int numOfTestResults)
        {
            // Date parameters are attached to this command while the text is built, so they exist
            // before it executes.
            DbCommand dbCommand = dbConnection.CreateCommand();
            StringBuilder stringBuilder = new StringBuilder(2000);

            stringBuilder.Append("SELECT Participants.Id as ID, First_Name, Middle_Initial, Last_Name, Sex, Race,BirthDate, Height, ");
            stringBuilder.Append("TestDate, FEV1, FVC, FEV12, FVC2, QFEV1,QFVC, Oper FROM  ");
            // The left outer join keeps participants that have no test results, with their test
            // columns null.
            stringBuilder.Append("Participants LEFT OUTER JOIN TestResults ON Participants.Id=TestResults.Id");

            // A WHERE clause is written only when there is an id list with entries or at least one
            // date bound.
            if ((listOfPartIdsToLoad != null && listOfPartIdsToLoad.Count>0) || testResultsDate_Start != null || testResultsDate_End != null )
            {
                stringBuilder.Append(" WHERE ");

                // Counts the conditions written so far, so later conditions know whether they need
                // a leading " AND ". Example: ids "5" and "7" plus a start date give
                // "(Participants.Id=5 OR Participants.Id=7) AND TestDate >= @TestDateStart".
                int recordIndex = 0;

                if (listOfPartIdsToLoad != null && listOfPartIdsToLoad.Count > 0)
                {
                    stringBuilder.Append("(");
                    foreach(string id in listOfPartIdsToLoad)
                    {
                        if (recordIndex > 0)
                        {
                            stringBuilder.Append(" OR ");
                        }
                        // The table name qualifies Id, which avoids an ambiguous Id now that both
                        // tables have that column.
                        stringBuilder.Append("Participants.Id=");
                        long partId;
                        // An id that does not parse as a long is written as NULL, and "Participants.Id=NULL"
                        // matches no row, so a bad id drops out of the filter instead of putting
                        // its text into the SQL.
                        stringBuilder.Append(long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out partId)
                            ? partId.ToString(CultureInfo.InvariantCulture)
                            : "NULL");
                        recordIndex++;
                    }
                    // The parentheses keep the OR list together, so the AND date conditions apply
                    // to every listed id.
                    stringBuilder.Append(")");
                }

                //Add the test date range
                if (testResultsDate_Start != null)
                {
                    if (recordIndex > 0)
                    {
                        stringBuilder.Append(" AND ");
                    }
                    // Under SQL comparison rules a date bound fails for the null TestDate of a
                    // participant with no results, so such participants drop out whenever a date
                    // filter is given.
                    stringBuilder.Append("TestDate >= ");
                    stringBuilder.Append(AddDateParameter(dbCommand, "TestDateStart", testResultsDate_Start.Value));
                    recordIndex++;
                }

                if (testResultsDate_End != null)
                {
                    if (recordIndex > 0)
                    {
                        stringBuilder.Append(" AND ");
                    }
                    stringBuilder.Append("TestDate <= ");
                    // The end parameter is added after the start parameter, the same order as
                    // their places in the text, which positional "?" placeholders depend on.
                    stringBuilder.Append(AddDateParameter(dbCommand, "TestDateEnd", testResultsDate_End.Value));
                    recordIndex++;
                }
            }

            dbCommand.CommandText = stringBuilder.ToString(); ;

            // The reader is left open for callers to read through GetDataReader; it is not closed
            // here.
            _dbDataReader = dbCommand.ExecuteReader();

            DataTable dt = new DataTable();
            // Builds a table with no rows from the reader's field names and types, so callers get
            // the actual result schema, including the "ID" alias.
            for (int i = 0; i < _dbDataReader.FieldCount; i++)
            {
                dt.Columns.Add(_dbDataReader.GetName(i), _dbDataReader.GetFieldType(i));
            }
            // This gives the result columns themselves, each with its name and type.
            spirolaTableColumns = dt.Columns;
            // No row count is taken; -1 is returned in its place.
            numOfTestResults = -1;
        }

        /// <summary>
        /// Attaches a DateTime parameter named "@" plus name to the command and returns the text to
        /// put in the SQL where its value goes.
        /// </summary>
        private static string AddDateParameter(DbCommand dbCommand, string name, DateTime value)
        {
            DbParameter parameter = dbCommand.CreateParameter();
            parameter.ParameterName = "@" + name;
            parameter.DbType = DbType.DateTime;
            parameter.Value = value;
            dbCommand.Parameters.Add(parameter);

            //OLE DB and ODBC use positional placeholders
            return dbCommand is SqlCommand ? parameter.ParameterName : "?";
        }


        public string ProviderDescription
        {
            get
            {
                // Shown to users as the description of this provider.
                return "Allows opening a demo database called 'SimpleProviderDataSetDemo.mdb'"
                        + "provided with SPIROLA or databases, which have exactly the same structure.";
            }
        }

        public string ProviderName
        {
            get { return "Demo Spirola Data Provider"; }
        }

        public RecordRetreiveFunctionType RecordRetreiveFunctionType
        {
            // Tells the caller to read rows through GetDataReader rather than GetNextRecord.
            get { return RecordRetreiveFunctionType.GetDataReader; }
        }

        public string SupportedConnectionTypesDetails
        {
            get
            {
                // Describes the same cases that ConnectionTypeIsSupported accepts.
                return "SQL Server, MS Access, and ODBC connection created for SQL Server or MS Access databases.";
            }
        }


        public void Dispose()
        {
            // The reader is closed only if Init opened it and it is still open; errors from Close
            // are ignored, so Dispose does not throw.
            if (_dbDataReader != null && !_dbDataReader.IsClosed)
            {
                try
                {
                    _dbDataReader.Close();
                }
                catch(Exception)
                {
                }
            }
        }

    }

}
