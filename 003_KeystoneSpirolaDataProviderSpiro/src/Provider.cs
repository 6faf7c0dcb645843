/*
 * Reads spirometry test results from Keystone Spirometer databases (Access or SQL Server) and
 * hands them to the caller as one merged record per test. Init declares the tables and columns the
 * database must contain, and GetRequiredDatabaseObjects returns them. OnInitForDataLoading first
 * runs a one-row query to learn the result layout and column positions. It then opens a reader
 * over the full, filtered query, ordered by test id, with one row per trial row joined from fvl.
 * GetNextRecord consumes all rows of one test, maps the race text to a code and picks the best and
 * second-best FEV1 and FVC, leaving the reader on the next test's first row; OnLoadingCompleted
 * closes the reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;

namespace KeystoneSpirolaDataProvider.SpirolaDataProvider
{
    /// <summary>
    /// The fields carry state across calls. The column ordinals and record width set in
    /// OnInitForDataLoading are used by every GetNextRecord call, so loading must be initialized
    /// before any records are requested.
    /// </summary>
    public class Provider : ISpirolaDataProvider
    {
        /// <summary>
        /// Opened by OnInitForDataLoading and kept open between GetNextRecord calls, positioned on
        /// the first row not yet consumed; OnLoadingCompleted closes it.
        /// </summary>
        private DbDataReader _dbDataReader_TestResults;
        /// <summary>
        /// Stays null until Init runs, so GetRequiredDatabaseObjects returns null before that.
        /// </summary>
        private DataSet _requiredTables;
        /// <summary>
        /// Result of the TOP 1 query. Only its column layout is used: to find the ordinals, and as
        /// the column set reported to the caller.
        /// </summary>
        protected DataTable _returnedRecordsMetadata;
        /// <summary>
        /// Width of each record array. The full query selects the same columns as the TOP 1 query,
        /// so this matches the reader's field count.
        /// </summary>
        protected Int32 _numOfTestResultColumns;
        /// <summary>
        /// True while the reader sits on a row that no GetNextRecord call has returned yet.
        /// </summary>
        protected bool _hasMoreRows;
        /// <summary>
        /// Ordinals of the aliased result columns. They are looked up by name on the TOP 1 result
        /// and then used against the reader.
        /// </summary>
        protected int _raceColInd, _testIdColInd, _fev1ColInd, _fvcColInd, _secondBestFev1ColInd, _secondBestFvcColInd;
        /// <summary>
        /// Nothing in this class changes it, so the fvl join is an inner join and tests with no fvl
        /// rows are left out of the results.
        /// </summary>
        private bool _useInnerJoin = true;

        public Provider()
        {
        }

        #region Members of ISpirolaDataProvider

        public string ProviderName
        {
            get { return "Keystone Spirometer Databases"; }
        }

        public string ProviderDescription
        {
            get { return "Allows opening databases created by Keystone Spirometer."; }
        }

        /// <summary>
        /// Tells the caller to pull records through GetNextRecord; GetDataReader accordingly
        /// returns null.
        /// </summary>
        public RecordRetreiveFunctionType RecordRetreiveFunctionType
        {
            get { return RecordRetreiveFunctionType.GetNextRecord; }
        }

        public string SupportedConnectionTypesDetails
        {
            get
            {
                return "SQL Server, MS Access, and ODBC connection created for SQL Server or MS Access databases.";
            }
        }

        public bool AllowsConfiguringProvider
        {
            get
            {
                return false;
            }
        }

        public void InitializeConfiguringProviderForm(Form configuringProviderForm)
        { // this method is not used
        }

        /// <summary>
        /// Accepts a connection only when its query handler is the Access or SQL Server one; a null
        /// handler is rejected.
        /// </summary>
        public bool ConnectionTypeIsSupported(DBConnectionOptions dbConnectionOptions)
        {
            return dbConnectionOptions.DbmsQueryHandler != null
                && (dbConnectionOptions.DbmsQueryHandler is MSAccess_DBMSQueryHandler
                    || dbConnectionOptions.DbmsQueryHandler is MSSQLServer_DBMSQueryHandler);
        }

        public DbDataReader GetDataReader()
        {
            return null;
        }

        /// <summary>
        /// Returns one record per test id, or null once the reader is exhausted. It relies on the
        /// rows being ordered by TestId and on the reader already standing on the current test's
        /// first row.
        /// </summary>
        public object[] GetNextRecord()
        {
            if (_hasMoreRows)
            {
                // Remembered so the loop below can tell when the reader moves on to another test.
                Int64 testId = Int64.Parse(_dbDataReader_TestResults[_testIdColInd].ToString());
                object[] currRecordValue = new object[_numOfTestResultColumns];

                // Copies the group's first row; later rows of the same test only feed the FEV1/FVC
                // maxima below.
                _dbDataReader_TestResults.GetValues(currRecordValue);

                // Race text is matched case-insensitively by lower-casing. Empty or unmatched
                // values are left as they were, in their original case.
                String originalValue = currRecordValue[_raceColInd] as String;
                if (!String.IsNullOrEmpty(originalValue))
                {
                    String newValue = null;
                    originalValue = originalValue.ToLower();
                    // Maps "hankinson african-american" to "A" and the four names in the next
                    // condition to "W".
                    if (originalValue == "hankinson african-american")
                    {
                        newValue = "A";
                    }
                    else if (originalValue == "hankinson caucasian" || originalValue == "caucasian" || originalValue == "knudson enright" || originalValue == "crapo")
                    {
                        newValue = "W";
                    }
                    if (newValue != null)
                    {
                        currRecordValue[_raceColInd] = newValue;
                    }
                }

                // -1 marks that no value has been seen yet; the > 0 checks below treat anything
                // not above zero as absent.
                double bestFev1 = -1d;
                double bestFvc = -1d;
                double secondBestFev1 = -1d;
                double secondBestFvc = -1d;
                double recordFev1 = -1d;
                double recordFvc = -1d;

                // recordFev1 and recordFvc hold the first row's BestTest values (prefev1/prefvc);
                // the fvl maxima replace them only when larger.
                if (!_dbDataReader_TestResults.IsDBNull(_fev1ColInd))
                {
                    recordFev1 = Double.Parse(_dbDataReader_TestResults[_fev1ColInd].ToString());
                }
                if (!_dbDataReader_TestResults.IsDBNull(_fvcColInd))
                {
                    recordFvc = Double.Parse(_dbDataReader_TestResults[_fvcColInd].ToString());
                }
                // The first row's fvl values seed the best values while second best stays unset,
                // so a test with a single fvl row never gets a second best.
                if (!_dbDataReader_TestResults.IsDBNull(_secondBestFev1ColInd))
                {
                    bestFev1 = Double.Parse(_dbDataReader_TestResults[_secondBestFev1ColInd].ToString());
                }
                if (!_dbDataReader_TestResults.IsDBNull(_secondBestFvcColInd))
                {
                    bestFvc = Double.Parse(_dbDataReader_TestResults[_secondBestFvcColInd].ToString());
                }

                // Reads on through the following rows of the same test. On leaving, the reader is
                // either exhausted or parked on the next test's first row, where the next call
                // starts.
                while (true)
                {
                    // No rows remain, so this record is the last one and the next call returns
                    // null.
                    if (!_dbDataReader_TestResults.Read())
                    {
                        _hasMoreRows = false;
                        break;
                    }

                    Int64 nextTestId = Int64.Parse(_dbDataReader_TestResults[_testIdColInd].ToString());
                    // A new test id ends the group without consuming that row.
                    if (nextTestId != testId)
                    {
                        break;
                    }

                    if (!_dbDataReader_TestResults.IsDBNull(_secondBestFev1ColInd))
                    {
                        double fev1 = Double.Parse(_dbDataReader_TestResults[_secondBestFev1ColInd].ToString());
                        // Keeps the top two values, and a value equal to the current best lands in
                        // second place. Example: FEV12 values 3.1, 3.4, 3.2 give best 3.4 and
                        // second 3.1 after the second row, then second 3.2 after the third.
                        if (fev1 > bestFev1)
                        {
                            secondBestFev1 = bestFev1;
                            bestFev1 = fev1;
                        }
                        else if (fev1 > secondBestFev1)
                        {
                            secondBestFev1 = fev1;
                        }
                    }
                    if (!_dbDataReader_TestResults.IsDBNull(_secondBestFvcColInd))
                    {
                        double fvc = Double.Parse(_dbDataReader_TestResults[_secondBestFvcColInd].ToString());
                        if (fvc > bestFvc)
                        {
                            secondBestFvc = bestFvc;
                            bestFvc = fvc;
                        }
                        else if (fvc > secondBestFvc)
                        {
                            secondBestFvc = fvc;
                        }
                    }
                }

                // With a BestTest FEV1 of 3.3, the trace above writes 3.4 into FEV1 and 3.2 into
                // FEV12; a BestTest value of 3.5 would be kept instead.
                if (bestFev1 > recordFev1)
                {
                    currRecordValue[_fev1ColInd] = bestFev1;
                }
                // Without a positive second best, FEV12 keeps the value copied from the group's
                // first row.
                if (secondBestFev1 > 0d)
                {
                    currRecordValue[_secondBestFev1ColInd] = secondBestFev1;
                }
                // FVC and FVC2 follow the same rule as FEV1 and FEV12 above.
                if (bestFvc > recordFvc)
                {
                    currRecordValue[_fvcColInd] = bestFvc;
                }
                if (secondBestFvc > 0d)
                {
                    currRecordValue[_secondBestFvcColInd] = secondBestFvc;
                }
                return currRecordValue;
            }
            // Also reached when OnInitForDataLoading found no rows at all.
            return null;
        }

        /// <summary>
        /// requiredTables is the DataSet built by Init; no queries, views or stored procedures are
        /// required.
        /// </summary>
        public void GetRequiredDatabaseObjects(out DataSet requiredTables, out DataSet requiredQueriesAndViews, out List<string> requiredStoredProcedureNames)
        {
            requiredTables = _requiredTables;
            requiredQueriesAndViews = null;
            requiredStoredProcedureNames = null;
        }

        /// <summary>
        /// Builds three tables describing what the database must contain: BestTest with 20 columns,
        /// Technician with 2 and fvl with 3.
        /// </summary>
        public void Init(string dedicatedDirectoryPath, string appConfigFilePath)
        {
            // define required tables 
            _requiredTables = new DataSet();
            DataTable table = null;
            DataColumn column = null;
            // Each cycle creates one table. The inner loop adds that table's columns by index and
            // stops at the first index with no column defined.
            for ( int cycle = 0; cycle < 3; cycle++)
            {
                if (cycle == 0)
                {
                    table = new DataTable("BestTest");
                } else if (cycle == 1)
                {
                    table = new DataTable("Technician");
                }
                else 
                {
                    table = new DataTable("fvl");
                }
                _requiredTables.Tables.Add(table);

                // The loop condition is always true and only the break in each branch ends it, so
                // each table's column chain must end in an else that breaks.
                for (int i = 0; true; i++)
                {
                    if (cycle == 0)
                    {
                        if (i == 0)
                        {
                            column = new DataColumn("TestId", typeof(System.Int32));
                        }
                        else if (i == 1)
                        {
                            column = new DataColumn("Id", typeof(System.String));
                        }
                        else if (i == 2)
                        {
                            column = new DataColumn("date", typeof(System.DateTime));
                        }
                        else if (i == 3)
                        {
                            column = new DataColumn("first", typeof(System.String));
                        }
                        else if (i == 4)
                        {
                            column = new DataColumn("last", typeof(System.String));
                        }
                        else if (i == 5)
                        {
                            column = new DataColumn("prefev1", typeof(float));
                        }
                        else if (i == 6)
                        {
                            column = new DataColumn("prefvc", typeof(float));
                        }
                        else if (i == 7)
                        {
                            column = new DataColumn("dob", typeof(System.DateTime));
                        }
                        else if (i == 8)
                        {
                            column = new DataColumn("Age", typeof(int));
                        }
                        else if (i == 9)
                        {
                            column = new DataColumn("Sex", typeof(System.String));
                        }
                        else if (i == 10)
                        {
                            column = new DataColumn("predused", typeof(System.String));
                        }
                        else if (i == 11)
                        {
                            column = new DataColumn("Height", typeof(float));
                        }
                        else if (i == 12)
                        {
                            column = new DataColumn("Weight", typeof(float));
                        }
                        else if (i == 13)
                        {
                            column = new DataColumn("QFEV1Pre", typeof(System.String));
                        }
                        else if (i == 14)
                        {
                            column = new DataColumn("QFVCPre", typeof(System.String));
                        }
                        else if (i == 15)
                        {
                            column = new DataColumn("smokeflag", typeof(float));
                        }
                        else if (i == 16)
                        {
                            column = new DataColumn("smokeyrs", typeof(float));
                        }
                        else if (i == 17)
                        {
                            column = new DataColumn("smokepks", typeof(float));
                        }
                        else if (i == 18)
                        {
                            // The column name contains a slash, which is why the query brackets it
                            // as [pk/yrs].
                            column = new DataColumn("pk/yrs", typeof(System.String));
                        }
                        else if (i == 19)
                        {
                            column = new DataColumn("Extra1", typeof(float));
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (cycle == 1)
                    {
                        if (i == 0)
                        {
                            column = new DataColumn("techniciansid", typeof(System.Int32));
                        }
                        else if (i == 1)
                        {
                            column = new DataColumn("Technician", typeof(System.String));
                        } else
                        {
                            break;
                        }
                    }
                    else if (cycle == 2)
                    {
                        if (i == 0)
                        {
                            column = new DataColumn("testid", typeof(System.Int32));
                        }
                        else if (i == 1)
                        {
                            column = new DataColumn("fev1", typeof(float));
                        }
                        else if (i == 2)
                        {
                            column = new DataColumn("fvc", typeof(float));
                        }
                        else
                        {
                            break;
                        }
                    }

                    table.Columns.Add(column);
                }
            }
        }

        /// <summary>
        /// Builds the same query text twice. With stepNum 1 it adds TOP 1 and runs the query only
        /// for its metadata; with stepNum 0 it adds the filter and ordering and opens the reader
        /// that GetNextRecord consumes.
        /// </summary>
        public void OnInitForDataLoading(DbConnection dbConnection, DBConnectionOptions dbConnectionOptions, IList<String> listOfPartIdsToLoad, DateTime? testResultsDate_Start, DateTime? testResultsDate_End,
            out DataColumnCollection spirolaTableColumns, out int numOfTestResults)
        {
            DBMSQueryHandler dbmsQueryHandler = dbConnectionOptions.DbmsQueryHandler;

            _hasMoreRows = false;
            // Counts down from 1 to maxStepNum 0, so the metadata pass runs first and the ordinals
            // exist before the reader opens.
            for (int stepNum = 1, maxStepNum = 0; stepNum >= maxStepNum; stepNum--)
            {
                StringBuilder queryStrSB = new StringBuilder(3000);
                queryStrSB.Append("SELECT " );

                if (stepNum == 1)
                {
                    // The sample query has no WHERE clause, so its layout is available even when
                    // the filter would select nothing.
                    queryStrSB.Append(" TOP 1 "); // get sample meta data first
                }

                // FEV12 and FVC2 come from fvl, so each test appears once per matching fvl row
                // rather than once per BestTest row.
                queryStrSB.Append(" TestResults.*, SecondBestTests.fev1 As FEV12,SecondBestTests.fvc As FVC2 FROM ");
                queryStrSB.Append("(SELECT TestId, id, BestTest.date as TestDate, first as First_Name, last as Last_Name, prefev1 AS FEV1, prefvc AS FVC, dob AS BirthDate, ");
                queryStrSB.Append("Age, Sex, predused AS Race, Height, Weight, QFEV1Pre AS QFEV, QFVCPre AS QFVC, smokeflag, smokeyrs AS Smokeyears, smokepks AS Smokepacks, [pk/yrs] AS PackYears, Extra1, Technician.Technician AS Operator  ");
                queryStrSB.Append("FROM BestTest ");
                // The left join keeps tests whose techniciansid has no Technician row, with
                // Operator left null.
                queryStrSB.Append("LEFT JOIN Technician ON BestTest.techniciansid=Technician.techniciansid ");
                if (stepNum == 0)
                {
                    // Without a query handler, date literals fall back to single quotes.
                    String dateTypeValuesWrapper = dbmsQueryHandler == null ? "'" : dbmsQueryHandler.DateTypeValuesWrapper;
                    // Filters on id for the requested part ids and on BestTest.date for the date
                    // range, quoting strings with single quotes; an empty filter adds no WHERE
                    // clause.
                    string testResultsFilterStr = HelperDBFunctions.GenerateFilterStrForSelectingTestResults("id", "BestTest.date", "'", dateTypeValuesWrapper, listOfPartIdsToLoad, testResultsDate_Start, testResultsDate_End);
                    if (!String.IsNullOrEmpty(testResultsFilterStr))
                    {
                        queryStrSB.Append(" WHERE ");
                        queryStrSB.Append(testResultsFilterStr);
                    }
                }
                queryStrSB.Append(") AS TestResults ");

                if (_useInnerJoin)
                {
                    queryStrSB.Append("INNER JOIN ");
                }
                else
                {
                    queryStrSB.Append("LEFT JOIN ");
                }
                queryStrSB.Append("fvl AS SecondBestTests ON TestResults.TestId=SecondBestTests.testid ");

                // Ordering by TestId keeps each test's rows adjacent, and the grouping in
                // GetNextRecord depends on that.
                if (stepNum == maxStepNum)
                {
                    queryStrSB.Append("ORDER BY TestResults.TestId ");
                }

                string queryString = queryStrSB.ToString();
                if (stepNum == maxStepNum)
                {
                    DbCommand dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = queryString;
                    _dbDataReader_TestResults = dbCommand.ExecuteReader();
                    // Leaves the reader on the first row, the position GetNextRecord expects; an
                    // empty result leaves _hasMoreRows false.
                    if (_dbDataReader_TestResults.Read())
                    {
                        _hasMoreRows = true;
                    }
                }
                else
                { // stepNum == 1
                    _returnedRecordsMetadata = HelperDBFunctions.GetDataTable(dbConnection, System.Data.CommandType.Text, queryString);
                    _numOfTestResultColumns = _returnedRecordsMetadata.Columns.Count;
                    // DataColumnCollection returns null for a missing name, so a result lacking
                    // any of these aliases fails here with a NullReferenceException.
                    _raceColInd = _returnedRecordsMetadata.Columns["Race"].Ordinal;
                    _testIdColInd = _returnedRecordsMetadata.Columns["TestId"].Ordinal;
                    _fev1ColInd = _returnedRecordsMetadata.Columns["FEV1"].Ordinal;
                    _fvcColInd = _returnedRecordsMetadata.Columns["FVC"].Ordinal;
                    _secondBestFev1ColInd = _returnedRecordsMetadata.Columns["FEV12"].Ordinal;
                    _secondBestFvcColInd = _returnedRecordsMetadata.Columns["FVC2"].Ordinal;
                }
            }

            // Hands out the column layout found in the metadata pass.
            spirolaTableColumns = _returnedRecordsMetadata.Columns;
            // Reports -1 instead of a count: no count query is run, and rows are grouped into
            // records only while reading.
            numOfTestResults = -1;

        }

        /// <summary>
        /// Closes the reader if it is still open, ignoring any exception on close; if no loading
        /// ever happened, it does nothing.
        /// </summary>
        public void OnLoadingCompleted()
        {
            if (_dbDataReader_TestResults != null && !_dbDataReader_TestResults.IsClosed)
            {
                try
                {
                    _dbDataReader_TestResults.Close();
                }
                catch (Exception)
                { }
            }
        }

        #endregion

    }
}
