/*
 * Reads participant and spirometry test rows from a database laid out with Participants and
 * TestResults tables, for a host that loads them through the ISpirolaDataProvider interface. Init
 * builds an in-memory DataSet that describes the required tables and columns, and
 * GetRequiredDatabaseObjects hands it back. OnInitForDataLoading runs a one-row query to get the
 * result columns. It then opens a reader or loads every row, depending on
 * RecordRetreiveFunctionType. Because that property returns GetDataReader, rows come from
 * GetDataReader and GetNextRecord yields null. OnLoadingCompleted closes the reader, so calls go
 * Init, then OnInitForDataLoading, then the reads, then OnLoadingCompleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;

using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;


namespace SpirolaDataProviderDemo.SpirolaDataProvider
{
    public class Provider : ISpirolaDataProvider
    {
        /// <summary>
        /// Null until OnInitForDataLoading opens it in reader mode; it stays open on the caller's
        /// connection until OnLoadingCompleted.
        /// </summary>
        DbDataReader _dbDataReader = null;
        /// <summary>
        /// Built by Init and returned unchanged by GetRequiredDatabaseObjects; null before Init
        /// runs.
        /// </summary>
        DataSet _requiredTables = null;

        /// <summary>
        /// Column schema taken from the preliminary TOP 1 query, so it matches the column list of
        /// the full query.
        /// </summary>
        DataColumnCollection _spirolaTableColumns;

        /// <summary>
        /// Holds every filtered row only when loading runs in GetNextRecord mode.
        /// </summary>
        DataTable _loadedRecords;
        /// <summary>
        /// Row count in GetNextRecord mode; set to -1 in reader mode, where no count is computed.
        /// </summary>
        int _numOfTestResults;
        /// <summary>
        /// Index of the next row of _loadedRecords that GetNextRecord returns; reset to 0 on each
        /// load.
        /// </summary>
        protected int _numOfReturnedRecords = 0;
        

        #region ISpirolaDataProvider Members

        public string ProviderName
        {
            get { return "Spirola Data Provider Demo"; }
        }

        public string ProviderDescription
        {
            get
            {
                return "Allows opening a demo database 'SpirolaDataProviderDemo.mdb' in SPIROLA installation folder, or databases, which have exactly the same structure.";
            }
        }

        /// <summary>
        /// Chooses the loading path in OnInitForDataLoading and the guard in GetNextRecord.
        /// </summary>
        public RecordRetreiveFunctionType RecordRetreiveFunctionType
        {
            get
            {
                return RecordRetreiveFunctionType.GetDataReader;
            }
        }

        public string SupportedConnectionTypesDetails
        {
            get
            {
                return "SQL Server, MS Access, and ODBC connection created for SQL Server or MS Access databases.";
            }
        }

        /// <summary>
        /// Returning false means InitializeConfiguringProviderForm has nothing to set up.
        /// </summary>
        public bool AllowsConfiguringProvider
        {
            get { return false; }
        }

        public void InitializeConfiguringProviderForm(System.Windows.Forms.Form configuringProviderForm)
        {
            //do nothing
        }

        public bool ConnectionTypeIsSupported(DBConnectionOptions dbConnectionOptions)
        {
            // The null check comes first and short-circuits, so a missing handler gives false
            // instead of failing the type tests.
            return dbConnectionOptions.DbmsQueryHandler != null &&
                (dbConnectionOptions.DbmsQueryHandler is MSAccess_DBMSQueryHandler ||
                 dbConnectionOptions.DbmsQueryHandler is MSSQLServer_DBMSQueryHandler);
        }

        public System.Data.Common.DbDataReader GetDataReader()
        {
            // Null unless OnInitForDataLoading has run in reader mode.
            return _dbDataReader;
        }


        public object[] GetNextRecord()
        {
            // Gives the rows in order and advances the index. With 3 loaded rows, successive calls
            // return rows 0, 1 and 2, then null. In reader mode the first test fails and null is
            // returned at once.
            if (RecordRetreiveFunctionType == RecordRetreiveFunctionType.GetNextRecord &&
                _numOfReturnedRecords < _numOfTestResults)
                return _loadedRecords.Rows[_numOfReturnedRecords++].ItemArray;
            else
                return null;
        }

        /// <summary>
        /// This method will be called only on 'exact' method of preliminary checking of database structure.
        /// </summary>
        /// <param name="requiredTables"></param>
        /// <param name="requiredQueriesAndViews"></param>
        /// <param name="requiredStoredProcedureNames"></param>
        public void GetRequiredDatabaseObjects(out DataSet requiredTables, out DataSet requiredQueriesAndViews, out List<string> requiredStoredProcedureNames)
        {
            // Returns the same DataSet instance that Init built; the two nulls mean no queries,
            // views or stored procedures are required.
            requiredTables = _requiredTables;
            requiredQueriesAndViews = null;
            requiredStoredProcedureNames = null;
        }

        public void Init(String dedicatedFolderName, String appConfigFilePath)
        {
            // A new DataSet replaces any earlier one on each call; neither parameter is used.
            _requiredTables = new DataSet();
            
            DataTable requiredTable = null;
            DataColumn requiredColumn = null;

            // Index i selects the table: 0 builds Participants and 1 builds TestResults.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    requiredTable = new DataTable("Participants");
                }
                else
                {
                    requiredTable = new DataTable("TestResults");
                }

                _requiredTables.Tables.Add(requiredTable);

                // The loop has no upper bound on j; the final else in each branch breaks once j
                // passes the last column. Participants therefore gets 8 columns (j 0 to 7) and
                // TestResults gets 9 (j 0 to 8).
                for (int j = 0; ; j++)
                {
                    if (i == 0)
                    {

                        if (j == 0)
                        {
                            requiredColumn = new DataColumn("Id", typeof(Int64));
                        }
                        else if (j == 1)
                        {
                            requiredColumn = new DataColumn("First_Name", typeof(string));
                        }
                        else if (j == 2)
                        {
                            requiredColumn = new DataColumn("Middle_Initial", typeof(string));
                        }
                        else if (j == 3)
                        {
                            requiredColumn = new DataColumn("Last_Name", typeof(string));
                        }
                        else if (j == 4)
                        {
                            requiredColumn = new DataColumn("Sex", typeof(string));
                        }
                        else if (j == 5)
                        {
                            requiredColumn = new DataColumn("Race", typeof(string));
                        }
                        else if (j == 6)
                        {
                            requiredColumn = new DataColumn("BirthDate", typeof(DateTime));
                        }
                        else if (j == 7)
                        {
                            requiredColumn = new DataColumn("Height", typeof(Int16));
                        }
                        else
                            break;
                    }
                    else
                    {
                        if (j == 0)
                        {
                            requiredColumn = new DataColumn("Id", typeof(Int64));
                        }
                        else if (j == 1)
                        {
                            requiredColumn = new DataColumn("TestDate", typeof(DateTime));
                        }
                        else if (j == 2)
                        {
                            requiredColumn = new DataColumn("FEV1", typeof(Single));
                        }
                        else if (j == 3)
                        {
                            requiredColumn = new DataColumn("FVC", typeof(Single));
                        }
                        else if (j == 4)
                        {
                            requiredColumn = new DataColumn("FEV12", typeof(Single));
                        }
                        else if (j == 5)
                        {
                            requiredColumn = new DataColumn("FVC2", typeof(Single));
                        }
                        else if (j == 6)
                        {
                            requiredColumn = new DataColumn("QFEV1", typeof(string));
                        }
                        else if (j == 7)
                        {
                            requiredColumn = new DataColumn("QFVC", typeof(string));
                        }
                        else if (j == 8)
                        {
                            requiredColumn = new DataColumn("Oper", typeof(string));
                        }
                        else
                            break;
                    }

                    // Reached only with the column just created for this j, because the break
                    // leaves the loop before the add.
                    requiredTable.Columns.Add(requiredColumn);
                }
            }

        }


        public void OnInitForDataLoading(DbConnection dbConnection, DBConnectionOptions dbConnectionOptions,
            IList<string> listOfPartIdsToLoad, DateTime? testResultsDate_Start, DateTime? testResultsDate_End,
            out DataColumnCollection spirolaTableColumns, out int numOfTestResults)
        {

            AssmReferencedInSpirolaDataProviderDemo.Test test = new AssmReferencedInSpirolaDataProviderDemo.Test();
            test.DoSomething();

            // The handler supplies the wrapper placed around date literals in the filter text.
            DBMSQueryHandler dbmsQueryHandler = dbConnectionOptions.DbmsQueryHandler;

            string preliminaryQueryString = null;
            string queryString = null;

            // The pass with i = 1 builds the TOP 1 preliminary query and the pass with i = 0
            // builds the full query. Both share one select list and join, so their columns match.
            for (int i = 1; i >= 0; i--)
            {
                StringBuilder sb = new StringBuilder(2000);

                if (i == 1)
                    sb.Append("SELECT TOP 1 ");
                else
                    sb.Append("SELECT ");

                // Participants.Id is aliased to ID, so the result has one id column although both
                // tables have Id.
                sb.Append("Participants.Id as ID, First_Name, Middle_Initial, Last_Name, Sex, Race,");
                sb.Append("BirthDate, Height, ");
                sb.Append("TestDate, FEV1, FVC, FEV12, FVC2, QFEV1,QFVC, Oper FROM  ");

                // The table order of the INNER JOIN depends only on whether participant ids were
                // given; an inner join returns the same rows in either order.
                if (listOfPartIdsToLoad != null && listOfPartIdsToLoad.Count > 0)
                {
                    sb.Append("Participants INNER JOIN TestResults ");
                }
                else
                {
                    sb.Append("TestResults INNER JOIN Participants ");
                }

                sb.Append("ON Participants.Id=TestResults.Id ");

                // Only the full query gets a WHERE clause, so the preliminary query returns any
                // single joined row.
                if (i == 0)
                {//creating query to get only the actual data
                    String dateTypeValuesWrapper = dbmsQueryHandler.DateTypeValuesWrapper;

                    // The filter combines the participant id list and the optional date range. An
                    // empty result means no WHERE, so every joined row is loaded.
                    String filter = HelperDBFunctions.GenerateFilterStrForSelectingTestResults(
                        "Participants.Id", "TestDate", string.Empty, dateTypeValuesWrapper,
                        listOfPartIdsToLoad, testResultsDate_Start, testResultsDate_End);

                    if (!string.IsNullOrEmpty(filter))
                    {
                        sb.Append(" WHERE ");
                        sb.Append(filter);
                    }


                    queryString = sb.ToString();
                }
                else
                {//creating query to get required table columns and to check, whether any data exists at all
                    preliminaryQueryString = sb.ToString();
                }
            }



            // Only the Columns of this result are kept; its row is not used.
            DataTable specDataTable = HelperDBFunctions.GetDataTable(dbConnection, CommandType.Text,
                preliminaryQueryString);

            _spirolaTableColumns = specDataTable.Columns;
            spirolaTableColumns = _spirolaTableColumns;

            // Reader mode streams rows through GetDataReader instead of holding them all in
            // memory.
            if (RecordRetreiveFunctionType == RecordRetreiveFunctionType.GetDataReader)
            {
                DbCommand queryCommand = dbConnection.CreateCommand();
                queryCommand.CommandText = queryString;
                _dbDataReader = queryCommand.ExecuteReader();

                _numOfTestResults = -1;
            }
            else
            {
                // Loads every matching row at once; GetNextRecord then walks them by index.
                _loadedRecords = HelperDBFunctions.GetDataTable(dbConnection, CommandType.Text, queryString);
                _numOfReturnedRecords = 0;
                // A null table or null row collection gives a count of 0, so GetNextRecord returns
                // null straight away.
                _numOfTestResults = _loadedRecords == null || _loadedRecords.Rows == null ? 0 : _loadedRecords.Rows.Count;
            }

            // The caller receives -1 in reader mode and the real row count in table mode.
            numOfTestResults = _numOfTestResults;
        }
        
        public void OnLoadingCompleted()
        {
            // The IsClosed check makes repeat calls, or calls after the caller has closed the
            // reader, do nothing. Any exception from Close is swallowed, so finishing a load never
            // throws from here.
            if (_dbDataReader != null && !_dbDataReader.IsClosed)
            {
                try
                {
                    _dbDataReader.Close();
                }
                catch (Exception) { }
            }
        }

        #endregion
    }
}
