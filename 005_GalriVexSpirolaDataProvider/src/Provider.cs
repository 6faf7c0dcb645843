/*
 * Turns spirometry tables into one record per client test session. Init describes the three tables
 * the provider needs, and GetRequiredDatabaseObjects hands them out. OnInitForDataLoading builds a
 * joined query and fixes column ordinals from a one-row metadata query. It then opens an ordered
 * reader over the full query. Each GetNextRecord call folds all reader rows with the same ID and
 * session into one object array, with the best two trial values, letter quality grades and a trial
 * count. The reader, the ordinals and _hasMoreRows are shared state, so OnInitForDataLoading must
 * run before GetNextRecord, and OnLoadingCompleted closes the reader at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Windows.Forms.Design;

using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;

namespace GalriVex.SpirolaDataProvider
{
    /// <summary>
    /// Records are pulled one at a time through GetNextRecord, which relies on the reader and the
    /// ordinals set up by OnInitForDataLoading.
    /// </summary>
    public class Provider : SpirolaDataProviderBase.ISpirolaDataProvider
    {
        #region Private fields
        /// <summary>
        /// Reader over the full ordered query; it stays open between GetNextRecord calls until
        /// OnLoadingCompleted closes it.
        /// </summary>
        private DbDataReader _dbDataReader_TestResults;
        /// <summary>
        /// Schema-only tables built by Init and returned unchanged by GetRequiredDatabaseObjects;
        /// null until Init runs.
        /// </summary>
        private DataSet _requiredTables;
        protected string _tempAccessFilePath;
        
        /// <summary>
        /// Column layout of every record GetNextRecord returns: the columns of the TOP 1 query
        /// followed by the added QFEV1, QFVC and NUM_OF_TRIALS.
        /// </summary>
        protected DataTable _returnedRecordsMetadata;
        /// <summary>
        /// Count of leading columns copied as-is from the reader into each record; the full query's
        /// four extra columns lie beyond this count and are read only by ordinal.
        /// </summary>
        private int _numOfColumnsCopiedFromDBReader;
        protected int _numOfColumnsInReturnedRecord;
        /// <summary>
        /// True while the reader is positioned on a row that no returned record has consumed yet.
        /// </summary>
        protected bool _hasMoreRows;
        // Data Columns
        protected int _sessionNumColInd;
        /// <summary>
        /// The ID, session, FEV1, FVC, FEV12, FVC2, HEIGHT and TESTDATE ordinals are valid both in
        /// the reader and in the returned record, because those columns are among the copied ones.
        /// </summary>
        protected int _fev1ColInd;
        protected int _fvcColInd;
        protected int _secondBestFev1ColInd;
        protected int _secondBestFvcColInd;
        protected int _idColInd;
        protected int _numOfTrialsColInd;
        protected int _heightColInd;
        /// <summary>
        /// Reader-only ordinal, like _resFV_TestDateColInd, _qfev1NumColInd and _qfvcNumColInd:
        /// these columns follow the copied ones in the full query and have no slot of their own in
        /// the returned record.
        /// </summary>
        protected int _heightAtTestColInd;
        protected int _testDateColInd;
        protected int _resFV_TestDateColInd;
        /// <summary>
        /// Record-only ordinals for the added QFEV1 and QFVC columns; _numOfTrialsColInd is also
        /// record-only.
        /// </summary>
        protected int _qfev1ColInd;
        protected int _qfvcColInd;
        protected int _qfev1NumColInd;
        protected int _qfvcNumColInd;
        /// <summary>
        /// Chooses INNER or LEFT joins when the query is built; with this initial true value, a row
        /// exists only where Client, PFTSum and ResFV all match.
        /// </summary>
        bool _useInnerJoin = true;
        protected int _numOfPossibleQualityGrades;
        /// <summary>
        /// The array index is the numeric grade, so 0 maps to "F" and 4 maps to "A"; numbers
        /// outside 0 to 4 leave the grade column null.
        /// </summary>
        protected string[] _numericValuesMappingToQualityGrades =
            new string[] { "F", "D", "C", "B", "A" };
        #endregion
    
        public Provider()
        {
            // Stores the number of letter grades, which is five with the array above.
            _numOfPossibleQualityGrades = _numericValuesMappingToQualityGrades.Length;
        }
    
        // This method is called after Init to determine tables and other database objects
        // necessary for the provider to be able to retrieve records.
        public void GetRequiredDatabaseObjects(out DataSet requiredTables, out DataSet requiredQueriesAndViews, out List<string> requiredStoredProcedureNames)
        {
            // Hands back the DataSet built by Init, so it is null if Init has not run; no queries,
            // views or stored procedures are required.
            requiredTables = _requiredTables;
            requiredQueriesAndViews = null;
            requiredStoredProcedureNames = null;
        }

        // This method is called before loading to build the query for the test results
        // and open the reader that GetNextRecord reads from.
        public void OnInitForDataLoading(DbConnection dbConnection, DBConnectionOptions dbConnectionOptions,
            IList<string> listOfPartIdsToLoad,
            DateTime? testResultsDate_Start, DateTime? testResultsDate_End,
            out DataColumnCollection spirolaTableColumns, out int numOfTestResults)
        {
            // Supplies the DBMS-specific wrapper for date literals used in the filter.
            DBMSQueryHandler dbmsQueryHandler = dbConnectionOptions.DbmsQueryHandler;

            // Cleared first, so if a query throws, GetNextRecord returns null instead of reading a
            // stale reader.
            _hasMoreRows = false;
            // Two passes: pass 1 (TOP 1, base columns only) fetches the column layout, and pass 0
            // adds four columns, the filter and ORDER BY, and opens the reader GetNextRecord uses.
            for (int topInd = 1; topInd >= 0; topInd--)
            {
                StringBuilder sqlCommandStrBuilder = new StringBuilder(3000);
                sqlCommandStrBuilder.Append("SELECT ");
                if (topInd == 1)
                {
                    sqlCommandStrBuilder.Append(" TOP 1 ");
                }
                sqlCommandStrBuilder.Append("Client.ID, PFTSum.SESSION_NUMBER, PFTSum.TEST_DATE_TIME As TESTDATE, Client.FIRST_NAME, Client.LAST_NAME, Client.MIDDLE_INITIAL, Client.HEIGHT, Client.GENDER as SEX, Client.RACE, Client.DATE_OF_BIRTH AS BIRTHDATE, PFTSum.FEV1, PFTSum.FVC, PFTSum.WEIGHT, PFTSum.SMOKER, PFTSum.TEST_REP AS TEST_REPEATABLE, PFTSum.OPERATOR_INITIALS as OPER, PFTSum.FEF2575, ");
                sqlCommandStrBuilder.Append("ResFV.FEV1 AS FEV12,ResFV.FVC AS FVC2 ");
                if (topInd == 0)
                {
                    // Appended only in the full query so they sit after the base columns, at
                    // ordinals computed from the metadata column count.
                    sqlCommandStrBuilder.Append(", PFTSum.Height as HeightAtTest, PFTSum.QFEV as QFEV1_NUM,PftSum.QFVC as QFVC_NUM, ResFV.TEST_DATE_TIME as ResFV_TestDate ");
                }
                sqlCommandStrBuilder.Append("FROM ");
                // With a part ID list, Client is the leading table; otherwise PFTSum is. With
                // inner joins both orders yield the same rows.
                if (listOfPartIdsToLoad != null && listOfPartIdsToLoad.Count > 0)
                {
                    if (_useInnerJoin)
                    {
                        sqlCommandStrBuilder.Append("(Client INNER JOIN PFTSum ");
                    }
                    else
                    {
                        sqlCommandStrBuilder.Append("(Client LEFT JOIN PFTSum ");
                    }
                }
                else
                {
                    if (_useInnerJoin)
                    {
                        sqlCommandStrBuilder.Append("(PFTSum INNER JOIN Client ");
                    }
                    else
                    {
                        sqlCommandStrBuilder.Append("(PFTSum LEFT JOIN Client ");
                    }
                }
                if (_useInnerJoin)
                {
                    sqlCommandStrBuilder.Append("ON Client.ID=PFTSum.ID) INNER JOIN ResFV ");
                }
                else
                {
                    sqlCommandStrBuilder.Append("ON Client.ID=PFTSum.ID) LEFT JOIN ResFV ");
                }
                // Joining ResFV on both ID and session number gives one row per ResFV row of the
                // session; GetNextRecord later folds these rows back into a single record and
                // counts them as trials.
                sqlCommandStrBuilder.Append("ON PFTSum.ID=ResFV.ID AND PFTSum.SESSION_NUMBER = ResFV.SESSION_NUMBER ");
                if (topInd == 0)
                {
                    // String values are quoted with a single quote and dates with the handler's
                    // wrapper; an empty filter means no WHERE clause, so every joined row is
                    // loaded.
                    string wrapperForDateValues = dbmsQueryHandler.DateTypeValuesWrapper;
                    string filterStr = HelperDBFunctions.GenerateFilterStrForSelectingTestResults("Client.ID", "PFTSum.TEST_DATE_TIME",
                        "'", wrapperForDateValues,
                        listOfPartIdsToLoad, testResultsDate_Start, testResultsDate_End);
                    if (!string.IsNullOrEmpty(filterStr))
                    {
                        sqlCommandStrBuilder.Append(" WHERE ");
                        sqlCommandStrBuilder.Append(filterStr);
                    }
                    // Sorting by ID and then session keeps all rows of a session adjacent, which
                    // GetNextRecord needs for its grouping; without it one session could come out
                    // as several records.
                    sqlCommandStrBuilder.Append("ORDER By Client.ID, PFTSum.SESSION_NUMBER ");
                }
                
                // Retrieve table metadata and use it to generate a list of additional columns for the returned table to each return record
                if (topInd == 1)
                {
                    // Run only to learn column names and ordinals; only its Columns are used
                    // afterwards.
                    _returnedRecordsMetadata = HelperDBFunctions.GetDataTable(dbConnection, CommandType.Text,
                        sqlCommandStrBuilder.ToString());

                    // Columns selected only by the full query follow the columns copied from the reader.
                    _numOfColumnsCopiedFromDBReader = _returnedRecordsMetadata.Columns.Count;
                    // Example: with the 19 columns named in the base SELECT, HeightAtTest,
                    // QFEV1_NUM, QFVC_NUM and ResFV_TestDate are reader ordinals 19, 20, 21 and 22
                    // in the full query.
                    _heightAtTestColInd = _returnedRecordsMetadata.Columns.Count;
                    _qfev1NumColInd = _heightAtTestColInd + 1;
                    _qfvcNumColInd = _heightAtTestColInd + 2;
                    _resFV_TestDateColInd = _heightAtTestColInd + 3;

                    _idColInd = _returnedRecordsMetadata.Columns["ID"].Ordinal;
                    _sessionNumColInd = _returnedRecordsMetadata.Columns["SESSION_NUMBER"].Ordinal;
                    _fev1ColInd = _returnedRecordsMetadata.Columns["FEV1"].Ordinal;
                    _fvcColInd = _returnedRecordsMetadata.Columns["FVC"].Ordinal;
                    _secondBestFev1ColInd = _returnedRecordsMetadata.Columns["FEV12"].Ordinal;
                    _secondBestFvcColInd = _returnedRecordsMetadata.Columns["FVC2"].Ordinal;
                    DataColumn dataColumn = null;
                    // Quality grades
                    dataColumn = new DataColumn("QFEV1", typeof(string));
                    dataColumn.AllowDBNull = true;
                    _returnedRecordsMetadata.Columns.Add(dataColumn);
                    dataColumn = new DataColumn("QFVC", typeof(string));
                    dataColumn.AllowDBNull = true;
                    _returnedRecordsMetadata.Columns.Add(dataColumn);
                    // Number of trials
                    dataColumn = new DataColumn("NUM_OF_TRIALS", typeof(Int32));
                    dataColumn.AllowDBNull = true;
                    _returnedRecordsMetadata.Columns.Add(dataColumn);
                    // Sets the length of every array GetNextRecord allocates.
                    _numOfColumnsInReturnedRecord = _returnedRecordsMetadata.Columns.Count;

                    // These names belong to the base SELECT, so their ordinals are unaffected by
                    // the added columns.
                    _heightColInd = _returnedRecordsMetadata.Columns["HEIGHT"].Ordinal;
                    _testDateColInd = _returnedRecordsMetadata.Columns["TESTDATE"].Ordinal;
                    _qfev1ColInd = _returnedRecordsMetadata.Columns["QFEV1"].Ordinal;
                    _qfvcColInd = _returnedRecordsMetadata.Columns["QFVC"].Ordinal;
                    _numOfTrialsColInd = _returnedRecordsMetadata.Columns["NUM_OF_TRIALS"].Ordinal;
                }
                else
                {//topInd==0
                    DbCommand cmd = dbConnection.CreateCommand();
                    cmd.CommandText = sqlCommandStrBuilder.ToString();
                    // The reader stays open and belongs to this instance until OnLoadingCompleted
                    // closes it.
                    _dbDataReader_TestResults = cmd.ExecuteReader();
                    // Positions the reader on its first row, because GetNextRecord always starts
                    // from a row that has already been read.
                    if (_dbDataReader_TestResults.Read())
                    {
                        _hasMoreRows = true;
                    }
                }
            }

            // Includes the three added columns, so it describes each record GetNextRecord returns.
            spirolaTableColumns = _returnedRecordsMetadata.Columns;
            numOfTestResults = -1; //unknown
        }

        #region Initialization
        // This method is called once at program initialization to allow the data provider
        // to create datasets of required tables.
        public void Init(string dedicatedDirectoryPath, string appConfigFilePath)
        {
            // Create required tables
            _requiredTables = new DataSet();
            DataTable table;
            DataColumn column;
            // The inner loop counts colInd upward, and each table's final else breaks, so the
            // branches fix the column counts: 8 for Client, 13 for PFTSum and 6 for ResFV.
            for (int tableInd = 0; tableInd < 3; tableInd++)
            {
                if (tableInd == 0)
                {
                    table = new DataTable("Client");
                }
                else if (tableInd == 1)
                {
                    table = new DataTable("PFTSum");
                }
                else
                {//tableInd==2
                    table = new DataTable("ResFV");
                }
                _requiredTables.Tables.Add(table);
                for (int colInd = 0; true; colInd++)
                {
                    if (tableInd == 0)
                    {
                        if (colInd == 0)
                        {
                            column = new DataColumn("ID", typeof(string));
                        }
                        else if (colInd == 1)
                        {
                            // Client defines no column at position 1; continue moves on to colInd
                            // 2 without adding anything.
                            continue;
                        }
                        else if (colInd == 2)
                        {
                            column = new DataColumn("FIRST_NAME", typeof(string));
                        }
                        else if (colInd == 3)
                        {
                            column = new DataColumn("LAST_NAME", typeof(string));
                        }
                        else if (colInd == 4)
                        {
                            column = new DataColumn("MIDDLE_INITIAL", typeof(string));
                        }
                        else if (colInd == 5)
                        {
                            column = new DataColumn("HEIGHT", typeof(float));
                        }
                        else if (colInd == 6)
                        {
                            // The loading query reads this column under the alias SEX.
                            column = new DataColumn("GENDER", typeof(string));
                        }
                        else if (colInd == 7)
                        {
                            column = new DataColumn("RACE", typeof(string));
                        }
                        else if (colInd == 8)
                        {
                            column = new DataColumn("DATE_OF_BIRTH", typeof(DateTime));
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (tableInd == 1)
                    {
                        if (colInd == 0)
                        {
                            column = new DataColumn("ID", typeof(string));
                        }
                        else if (colInd == 1)
                        {
                            column = new DataColumn("SESSION_NUMBER", typeof(Int32));
                        }
                        else if (colInd == 2)
                        {
                            column = new DataColumn("TEST_DATE_TIME", typeof(DateTime));
                        }
                        else if (colInd == 3)
                        {
                            column = new DataColumn("FEV1", typeof(float));
                        }
                        else if (colInd == 4)
                        {
                        column = new DataColumn("FVC", typeof(float));
                        }
                        else if (colInd == 5)
                        {
                            column = new DataColumn("WEIGHT", typeof(float));
                        }
                        else if (colInd == 6)
                        {
                            column = new DataColumn("SMOKER", typeof(string));
                        }
                        else if (colInd == 7)
                        {
                            column = new DataColumn("TEST_REP", typeof(bool));
                        }
                        else if (colInd == 8)
                        {
                            column = new DataColumn("OPERATOR_INITIALS", typeof(string));
                        }
                        else if (colInd == 9)
                        {
                            column = new DataColumn("FEF2575", typeof(float));
                        }
                        else if (colInd == 10)
                        {
                            // Height, QFEV and QFVC are the sources of HeightAtTest, QFEV1_NUM and
                            // QFVC_NUM, which only the full loading query selects.
                            column = new DataColumn("Height", typeof(float));
                        }
                        else if (colInd == 11)
                        {
                            column = new DataColumn("QFEV", typeof(Int32));
                        }
                        else if (colInd == 12)
                        {
                            column = new DataColumn("QFVC", typeof(Int32));
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {// (tableInd == 2)
                        if (colInd == 0)
                        {
                            column = new DataColumn("ID", typeof(string));
                        }
                        else if (colInd == 1)
                        {
                            column = new DataColumn("SESSION_NUMBER", typeof(Int32));
                        }
                        else if (colInd == 2)
                        {
                            column = new DataColumn("TRIAL", typeof(Int32));
                        }
                        else if (colInd == 3)
                        {
                            column = new DataColumn("TEST_DATE_TIME", typeof(DateTime));
                        }
                        else if (colInd == 4)
                        {
                            column = new DataColumn("FEV1", typeof(float));
                        }
                        else if (colInd == 5)
                        {
                            column = new DataColumn("FVC", typeof(float));
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Always assigned here, because every branch that does not assign column
                    // either continues or breaks.
                    table.Columns.Add(column);
                }//for(int colInd=0;true;colInd++)
            } // for (int tableInd...
        } // public void Init
        #endregion

        // This method closes the reader used while loading records
        public void OnLoadingCompleted()
        {
            // The null and IsClosed checks make repeated calls, or calls without a loading pass,
            // do nothing; any exception from Close is swallowed.
            if (_dbDataReader_TestResults != null && !_dbDataReader_TestResults.IsClosed)
            {
                try
                {
                    _dbDataReader_TestResults.Close();
                }
                catch (Exception)
                {
                }
            }
        } // public void OnLoadingCompleted()


        public DbDataReader GetDataReader()
        {
            // Records come from GetNextRecord instead, as RecordRetreiveFunctionType reports.
            return null;
        }


        // This method returns the next record in the batch.
        public object[] GetNextRecord()
        {
            // Returns null once the reader is exhausted, which ends the caller's loading loop.
            if (!_hasMoreRows)
            {
                return null;
            }
            // ID is handled as text; a NULL ID stays null and routes the row to the single-row
            // path below.
            string idOfCurrentRecord = null;
            if (!_dbDataReader_TestResults.IsDBNull(_idColInd))
            {
                idOfCurrentRecord = _dbDataReader_TestResults[_idColInd].ToString();
            }
            int numOfTrials = 0;
            Int64? sessionNumOfCurrentRecord = null;
            if (!_dbDataReader_TestResults.IsDBNull(_sessionNumColInd))
            {
                // Parsed from its text form; Int64.Parse throws on text that is not an integer.
                sessionNumOfCurrentRecord = Int64.Parse(_dbDataReader_TestResults[_sessionNumColInd].ToString());
            }
            // The added columns start null and are filled only when a value is computed for them.
            object[] returnedRecord = new object[_numOfColumnsInReturnedRecord];
            // Copies the base columns of the group's first row, so uncombined values such as names
            // and weight come from that row.
            for (int fieldInd = 0; fieldInd < _numOfColumnsCopiedFromDBReader; fieldInd++)
            {
                returnedRecord[fieldInd] = _dbDataReader_TestResults[fieldInd];
            }

            // A NULL client height counts as 0 in the comparison below.
            float heightFromClient = 0F;
            if (!_dbDataReader_TestResults.IsDBNull(_heightColInd))
            {
                heightFromClient = Single.Parse(_dbDataReader_TestResults[_heightColInd].ToString());
            }

            if (!_dbDataReader_TestResults.IsDBNull(_heightAtTestColInd))
            {
                Object heightAtTestObj = _dbDataReader_TestResults[_heightAtTestColInd];
                float heightAtTest = Single.Parse(heightAtTestObj.ToString());
                // Example: a client height of 170 and a test height of 168 put 168 in HEIGHT; a
                // test height of 0 or 170 keeps the client value.
                if (heightAtTest != heightFromClient && heightAtTest > 0)
                {
                    // HeightAtTest is different from client height, and is > 0, Use it instead
                    returnedRecord[_heightColInd] = heightAtTestObj;
                }
            }

            // Without both keys the row cannot be grouped, so it is returned alone: the reader
            // advances one row and NUM_OF_TRIALS stays 0.
            if (!sessionNumOfCurrentRecord.HasValue || string.IsNullOrEmpty(idOfCurrentRecord))
            {
                // This happens when one of ID or SESSION_NUMBER is NULL
                if (!_dbDataReader_TestResults.Read())
                {
                    _hasMoreRows = false;
                }
            }
            else
            {
                Int64? sessionNumOfPreviousRecord = null;
                // When the session has no test date, the test date of a ResFV trial is used instead
                bool testDateIsMissing = _dbDataReader_TestResults.IsDBNull(_testDateColInd);
                if (testDateIsMissing && !_dbDataReader_TestResults.IsDBNull(_resFV_TestDateColInd))
                {
                    returnedRecord[_testDateColInd] = _dbDataReader_TestResults[_resFV_TestDateColInd];
                    testDateIsMissing = false;
                }
                int numOfPossibleQualityGrades = _numericValuesMappingToQualityGrades.Length;
                int quailityGradeNum;
                // The QFVC number is read only when the QFEV1 number is not NULL. A NULL QFVC
                // yields empty text, which fails TryParse and leaves QFVC null. Example: 4 gives
                // "A", 0 gives "F", 7 gives null.
                if (!_dbDataReader_TestResults.IsDBNull(_qfev1NumColInd))
                {
                    if (Int32.TryParse(_dbDataReader_TestResults[_qfev1NumColInd].ToString(), out quailityGradeNum) &&
                        quailityGradeNum>=0 && quailityGradeNum<numOfPossibleQualityGrades)
                    {
                        returnedRecord[_qfev1ColInd] = _numericValuesMappingToQualityGrades[quailityGradeNum];
                    }
                    if (Int32.TryParse(_dbDataReader_TestResults[_qfvcNumColInd].ToString(), out quailityGradeNum) &&
                        quailityGradeNum>=0 && quailityGradeNum<numOfPossibleQualityGrades)
                    {
                        returnedRecord[_qfvcColInd] = _numericValuesMappingToQualityGrades[quailityGradeNum];
                    }
                }
                // -1 marks a value as unavailable and stays when the column is NULL;
                // Single.TryParse sets 0 when parsing fails.
                float fev1_OfChosenTrial = -1F;
                float fvc_OfChosenTrial = -1F;
                double fev1_OfFirstBestTrial = -1;
                double fvc_OfFirstBestTrial = -1;
                double fev1_OfSecondBestTrial = -1;
                double fvc_OfSecondBestTrial = -1;
                if (!_dbDataReader_TestResults.IsDBNull(_fev1ColInd))
                {
                    Single.TryParse(_dbDataReader_TestResults[_fev1ColInd].ToString(),out fev1_OfChosenTrial);    
                }
                if (!_dbDataReader_TestResults.IsDBNull(_fvcColInd))
                {
                    Single.TryParse(_dbDataReader_TestResults[_fvcColInd].ToString(), out fvc_OfChosenTrial);
                }
                // FEV12 and FVC2 hold the current ResFV row's values; the first row seeds the best
                // value, and the second best starts at -1.
                if (!_dbDataReader_TestResults.IsDBNull(_secondBestFev1ColInd))
                {
                    fev1_OfFirstBestTrial = double.Parse(_dbDataReader_TestResults[_secondBestFev1ColInd].ToString());
                }
                if (!_dbDataReader_TestResults.IsDBNull(_secondBestFvcColInd))
                {
                    fvc_OfFirstBestTrial = double.Parse(_dbDataReader_TestResults[_secondBestFvcColInd].ToString());
                }
                // Each pass counts the row just handled and reads the next one. The loop ends at
                // the end of the reader or on a row of another ID or session, which is left
                // current for the next call.
                while (true)
                {
                    numOfTrials++;
                    sessionNumOfPreviousRecord = sessionNumOfCurrentRecord;
                    if (!_dbDataReader_TestResults.Read())
                    {
                        _hasMoreRows = false;
                        break;
                    }
                    if (!_dbDataReader_TestResults.IsDBNull(_sessionNumColInd))
                    {
                        sessionNumOfCurrentRecord = Int64.Parse(_dbDataReader_TestResults[_sessionNumColInd].ToString());
                        string currRecord_Id = _dbDataReader_TestResults[_idColInd].ToString();
                        // A row with a NULL session skips this block and ends the group, like a
                        // row with a different key.
                        if (sessionNumOfCurrentRecord == sessionNumOfPreviousRecord &&
                            idOfCurrentRecord == currRecord_Id)
                        {
                            if (testDateIsMissing && !_dbDataReader_TestResults.IsDBNull(_resFV_TestDateColInd))
                            {
                                returnedRecord[_testDateColInd] = _dbDataReader_TestResults[_resFV_TestDateColInd];
                                testDateIsMissing = false;
                            }
                            if (!_dbDataReader_TestResults.IsDBNull(_secondBestFev1ColInd))
                            {
                                double fev1OfCurrentRecord = 
                                    double.Parse(_dbDataReader_TestResults[_secondBestFev1ColInd].ToString());
                                // Example: trials 2.9, 3.4 and 3.1 give best 2.9 and second -1,
                                // then best 3.4 and second 2.9, then second 3.1. A value equal to
                                // the best becomes the second best.
                                if (fev1OfCurrentRecord > fev1_OfFirstBestTrial)
                                {
                                    fev1_OfSecondBestTrial = fev1_OfFirstBestTrial;
                                    fev1_OfFirstBestTrial = fev1OfCurrentRecord;
                                }
                                else if (fev1OfCurrentRecord > fev1_OfSecondBestTrial)
                                {
                                    fev1_OfSecondBestTrial = fev1OfCurrentRecord;
                                }
                            }
                            if (!_dbDataReader_TestResults.IsDBNull(_secondBestFvcColInd))
                            {
                                double fvcOfCurrentRecord = 
                                    double.Parse(_dbDataReader_TestResults[_secondBestFvcColInd].ToString());
                                // Ranks FVC trials the same way as FEV1.
                                if (fvcOfCurrentRecord > fvc_OfFirstBestTrial)
                                {
                                    fvc_OfSecondBestTrial = fvc_OfFirstBestTrial;
                                    fvc_OfFirstBestTrial = fvcOfCurrentRecord;
                                }
                                else if (fvcOfCurrentRecord > fvc_OfSecondBestTrial)
                                {
                                    fvc_OfSecondBestTrial = fvcOfCurrentRecord;
                                }
                            }
                            continue;
                        }
                    }
                    // Here we have finished a session for this ID
                    break; 
                }
                // Check that secondBest is said to be available, (a value of -1 for FEV1 etc means not available)
                if (fev1_OfFirstBestTrial > 0) 
                {
                    // Replaces the PFTSum value only when a trial is larger. Example: PFTSum 3.2
                    // against best trial 3.4 stores 3.4 as a boxed double.
                    if (fev1_OfFirstBestTrial > fev1_OfChosenTrial) // Choose the best trial
                    {
                        returnedRecord[_fev1ColInd] = fev1_OfFirstBestTrial;
                    }
                    // With a single trial the second best stays -1, and FEV12 keeps the value
                    // copied from the first row.
                    if (fev1_OfSecondBestTrial > 0) // If second trial is available, include it
                    {
                        returnedRecord[_secondBestFev1ColInd] = fev1_OfSecondBestTrial;
                    }
                }
                // FVC follows the same rules as FEV1 above.
                if (fvc_OfFirstBestTrial > 0)
                {
                    if (fvc_OfFirstBestTrial > fvc_OfChosenTrial) // Choose the best trial
                    {
                        returnedRecord[_fvcColInd] = fvc_OfFirstBestTrial;
                    }
                    if (fvc_OfSecondBestTrial > 0) // If second trial is available, include it
                    {
                        returnedRecord[_secondBestFvcColInd] = fvc_OfSecondBestTrial;
                    }
                }
            }
            // Stays 0 for a row missing ID or session; otherwise it equals the number of rows in
            // the group.
            returnedRecord[_numOfTrialsColInd] = numOfTrials;
            return returnedRecord;
        }

        // This message returns provider name.
        public String ProviderName
        {
            get
            {
                return "BRAVITEC Spirometer Databases";
            }
        }

        // This method returns description of the Data Provider
        public String ProviderDescription
        {
            get
            {
                return "Allows opening databases created by BRAVITEC Spirometer.";
            }
        }

        // This method returns the type of the method used to create records
        // (i.e. GetNextRecord or GetDataReader)
        public RecordRetreiveFunctionType RecordRetreiveFunctionType
        {
            get
            {
                // Tells the caller to pull records through GetNextRecord; GetDataReader only
                // returns null.
                return RecordRetreiveFunctionType.GetNextRecord;
            }
        }
        
        public string SupportedConnectionTypesDetails
        {
            // Text for display only; ConnectionTypeIsSupported performs the actual check.
            get { return "SQL Server, MS Access, and ODBC connection created for SQL Server or MS Access databases.";}
        }

        /// <summary>
        /// False, so InitializeConfiguringProviderForm is left empty.
        /// </summary>
        public bool AllowsConfiguringProvider { get { return false; } }

        public void InitializeConfiguringProviderForm(Form configuringProviderForm)
        { }

        public bool ConnectionTypeIsSupported(SpirolaDataProviderBase.DB.DBConnectionOptions dbConnectionOptions)
        {
            // True only for the two handler types named here, and false for a null handler; an
            // ODBC connection passes only if its handler is one of these types.
            return dbConnectionOptions.DbmsQueryHandler != null && 
                (dbConnectionOptions.DbmsQueryHandler is MSAccess_DBMSQueryHandler ||
                dbConnectionOptions.DbmsQueryHandler is MSSQLServer_DBMSQueryHandler);
        }
    }
}
