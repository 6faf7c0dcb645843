/*
 * Builds small spirometry database files for the Keystone, GalriVex, EasyOne and demo providers,
 * and loads them back the way the main application does. Each builder creates an empty file and
 * opens it through Open. It then makes the tables, either from the provider's required tables
 * through the program's DDL code or with explicit CREATE TABLE statements, fills them with
 * positional-parameter INSERTs through Insert and Execute, and closes the connection in a finally
 * block. The static constructor applies ProviderHost's configured provider factories before any
 * member of the class runs. Load calls ProviderHost's LoadTestResults and wraps the announced
 * columns and rows in LoadedRecords.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Base_Lib.DB;
using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;

namespace SyroLia.Tests
{
    /// <summary>
    /// Small spirometry databases of the four vendors whose providers are built (MS Access files, here
    /// the stand-in's SQLite files), and the main application's part in loading them through a provider.
    /// </summary>
    public static class VendorDatabases
    {
        /// <summary>
        /// Runs once, before the first access to any member, so the call below always precedes
        /// every Open, builder and Load in this class.
        /// </summary>
        static VendorDatabases()
        {
            ProviderHost.Program.ApplyConfiguredProviderFactories();
        }

        /// <summary>
        /// Opens the file with Access connection options as a spirometry database; the caller owns
        /// the returned connection and closes it with SpirolaDBConnection.CloseConnection, as each
        /// builder does.
        /// </summary>
        public static SpirolaDBConnection Open(string path)
        {
            return SpirolaDBConnection.OpenSpirolaDBConnection(DBConnectionOptions.CreateMSAccessDBConnOptions(path),
                SpirolaDBConnection.DatabaseType.SpirometryDB);
        }

        /// <summary>A new, empty database file (an empty SQLite file for the stand-in).</summary>
        private static SpirolaDBConnection Create(string path)
        {
            // WriteAllBytes replaces any existing file at path, so running a builder twice on one
            // path does not keep the rows from the earlier run.
            File.WriteAllBytes(path, new byte[0]);
            return Open(path);
        }

        /// <summary>The tables of the provider's GetRequiredDatabaseObjects, made by the program's own DDL code.</summary>
        private static void CreateRequiredTables(SpirolaDBConnection connection, DataSet requiredTables)
        {
            // The providers leave text columns without a length, which the DDL code would write as CHAR(-1).
            foreach (DataTable table in requiredTables.Tables)
                foreach (DataColumn column in table.Columns)
                    if (column.DataType == typeof(string))
                        column.MaxLength = 50;
            // With NoInsertingOfRecords the DDL code adds no rows from the DataSet; each builder
            // inserts its own rows with Insert afterwards.
            Base_Lib.DB.HelperDBFunctions.CreateDBObjectsInDBIfNeeded(connection, requiredTables, false,
                DatabaseObjectType.Table, Base_Lib.DB.HelperDBFunctions.InsertRecordsOptions.NoInsertingOfRecords);
        }

        /// <summary>
        /// Each value becomes one unnamed parameter, added in order, so the values must match the
        /// statement's ? markers one for one and in the same order.
        /// </summary>
        private static void Execute(SpirolaDBConnection connection, string sql, params object[] values)
        {
            DbCommand command = connection.Connection.CreateCommand();
            command.CommandText = sql;
            foreach (object value in values)
            {
                DbParameter parameter = connection.CreateDBParameter();
                // A null argument becomes DBNull.Value so the column is stored as NULL, as with
                // GalriVex's session that has no test date.
                parameter.Value = value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// tableAndColumns holds the table name and its column list, and one ? marker is added per
        /// value. Example: three values give INSERT INTO fvl (testid, fev1, fvc) VALUES (?, ?, ?).
        /// </summary>
        private static void Insert(SpirolaDBConnection connection, string tableAndColumns, params object[] values)
        {
            Execute(connection, string.Format("INSERT INTO {0} VALUES ({1})", tableAndColumns,
                string.Join(", ", Enumerable.Repeat("?", values.Length))), values);
        }

        /// <summary>
        /// Init is given the temp directory and null before the provider is asked for its objects;
        /// only the tables are used, while the queries, views and stored procedure names are
        /// dropped.
        /// </summary>
        private static DataSet RequiredTables(ISpirolaDataProvider provider)
        {
            DataSet requiredTables, requiredQueriesAndViews;
            List<string> requiredStoredProcedureNames;
            provider.Init(Path.GetTempPath(), null);
            provider.GetRequiredDatabaseObjects(out requiredTables, out requiredQueriesAndViews, out requiredStoredProcedureNames);
            // Copy returns a separate DataSet with the same structure and data, so the added
            // columns and the MaxLength changes made later alter only this copy and not the
            // provider's DataSet.
            return requiredTables.Copy();
        }

        /// <summary>
        /// Keystone: BestTest (one row per test), its fvl trials and the Technician. K1 has tests 1 and 3,
        /// K2 has test 2 and test 4, which has no trials.
        /// </summary>
        public static void Keystone(string path)
        {
            // The column is added to the copy before CreateRequiredTables runs, so the created
            // BestTest table includes techniciansid.
            DataSet requiredTables = RequiredTables(new KeystoneSpirolaDataProvider.SpirolaDataProvider.Provider());
            // The query joins BestTest.techniciansid, which the required tables leave out.
            requiredTables.Tables["BestTest"].Columns.Add("techniciansid", typeof(int));
            SpirolaDBConnection connection = Create(path);
            try
            {
                CreateRequiredTables(connection, requiredTables);
                // Technician 1 is the row that BestTest rows with techniciansid 1 join to; test 2
                // is inserted with a NULL techniciansid and so has no technician to join.
                Insert(connection, "Technician (techniciansid, Technician)", 1, "Smith");
                const string bestTest = "BestTest (TestId, Id, [date], [first], [last], prefev1, prefvc, Sex, predused, techniciansid)";
                // The predused values vary in case (CRAPO, Crapo) and include other texts, giving
                // the provider several reference-equation spellings to map.
                Insert(connection, bestTest, 1, "K1", new DateTime(2021, 3, 1, 10, 0, 0), "Anna", "Berg", 3.3f, 4.0f, "F", "Hankinson African-American", 1);
                Insert(connection, bestTest, 2, "K2", new DateTime(2021, 4, 15, 9, 30, 0), "Bob", "Cole", 2.5f, 3.0f, "M", "CRAPO", null);
                Insert(connection, bestTest, 3, "K1", new DateTime(2021, 5, 20, 11, 0, 0), "Anna", "Berg", 3.2f, 3.9f, "F", "Other", 1);
                Insert(connection, bestTest, 4, "K2", new DateTime(2021, 6, 1, 8, 0, 0), "Bob", "Cole", 2.6f, 3.1f, "M", "Crapo", 1);
                // Each inner array is passed as Insert's params array itself, so its three
                // elements fill testid, fev1 and fvc. Test 1 gets three trials, test 3 two, test 2
                // one, and test 4 none.
                foreach (object[] trial in new[] { new object[] { 1, 3.1f, 4.2f }, new object[] { 1, 3.4f, 4.1f }, new object[] { 1, 2.9f, 3.9f },
                    new object[] { 2, 2.4f, 3.1f }, new object[] { 3, 3.0f, 3.7f }, new object[] { 3, 3.1f, 3.8f } })
                    Insert(connection, "fvl (testid, fev1, fvc)", trial);
            }
            finally
            {
                // Runs even when a CREATE or INSERT throws, so the connection is closed and the
                // exception still reaches the caller.
                SpirolaDBConnection.CloseConnection(connection);
            }
        }

        /// <summary>
        /// GalriVex: Client, PFTSum (one row per session) and its ResFV trials. G1 has sessions 1 and 2
        /// (the latter without a test date), G2 has session 1 with one trial.
        /// </summary>
        public static void GalriVex(string path)
        {
            SpirolaDBConnection connection = Create(path);
            try
            {
                // GalriVex's required tables are created as the provider declares them, apart from
                // the string length that CreateRequiredTables sets.
                CreateRequiredTables(connection, RequiredTables(new GalriVex.SpirolaDataProvider.Provider()));
                const string client = "Client (ID, FIRST_NAME, LAST_NAME, MIDDLE_INITIAL, HEIGHT, GENDER, RACE, DATE_OF_BIRTH)";
                Insert(connection, client, "G1", "Anna", "Berg", "L", 170f, "F", "W", new DateTime(1970, 1, 2));
                // The second client's middle initial is null and is stored as NULL through
                // Execute.
                Insert(connection, client, "G2", "Bob", "Cole", null, 160f, "M", "B", new DateTime(1965, 5, 6));
                const string pftSum = "PFTSum (ID, SESSION_NUMBER, TEST_DATE_TIME, FEV1, FVC, WEIGHT, SMOKER, TEST_REP, OPERATOR_INITIALS, FEF2575, Height, QFEV, QFVC)";
                // Values follow the column order in pftSum. G1's second session has a NULL
                // TEST_DATE_TIME, and G2's row has Height 0 and a NULL QFEV.
                Insert(connection, pftSum, "G1", 1, new DateTime(2021, 2, 10, 10, 0, 0), 3.0f, 4.0f, 60f, "N", true, "AB", 3.1f, 172f, 4, 3);
                Insert(connection, pftSum, "G1", 2, null, 3.6f, 4.5f, 61f, "N", true, "AB", 3.2f, 170f, 0, 7);
                Insert(connection, pftSum, "G2", 1, new DateTime(2021, 3, 5, 8, 0, 0), 2.0f, 2.8f, 80f, "Y", false, "CD", 2.1f, 0f, null, 2);
                const string resFV = "ResFV (ID, SESSION_NUMBER, TRIAL, TEST_DATE_TIME, FEV1, FVC)";
                // day2 is the trial time for G1's session 2, whose PFTSum row has no test date, so
                // for that session only the trials carry a time.
                DateTime day1 = new DateTime(2021, 2, 10, 10, 0, 0), day2 = new DateTime(2021, 6, 1, 9, 0, 0), day3 = new DateTime(2021, 3, 5, 8, 0, 0);
                Insert(connection, resFV, "G1", 1, 1, day1, 3.1f, 4.1f);
                Insert(connection, resFV, "G1", 1, 2, day1, 3.5f, 3.9f);
                Insert(connection, resFV, "G1", 1, 3, day1, 3.3f, 4.3f);
                Insert(connection, resFV, "G1", 2, 1, day2, 3.2f, 4.4f);
                Insert(connection, resFV, "G1", 2, 2, day2, 3.4f, 4.2f);
                Insert(connection, resFV, "G2", 1, 1, day3, 2.2f, 2.7f);
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(connection);
            }
        }

        /// <summary>
        /// EasyOne: TestDescr, PrePost and Trial keyed by device serial number and record number. Its
        /// required tables declare every column as text, so the tables are made with their Access types.
        /// Device 100: E1's spirometry test (100,1), a test of another type (100,2) and E2's test (100,3)
        /// without a pre-test grade; device 200: E2's test (200,1).
        /// </summary>
        public static void EasyOne(string path)
        {
            SpirolaDBConnection connection = Create(path);
            try
            {
                // Access type names are written out directly because the provider's required
                // tables declare every column as text.
                Execute(connection, "CREATE TABLE TestDescr (SerNr LONG, RecNum LONG, PatientID TEXT(20), [Date] DATETIME, BirthDate DATETIME, "
                    + "Gender BIT, Height SINGLE, Ethnic LONG, Name TEXT(50), TechnID TEXT(10), Weight SINGLE, Smoker BIT, Asthma BIT, "
                    + "TypeOfTest LONG, AutoQCOn BIT, CRC LONG)");
                Execute(connection, "CREATE TABLE PrePost (SerNr LONG, RecNum LONG, PrePost LONG, QCGrade LONG, [Date] DATETIME)");
                Execute(connection, "CREATE TABLE Trial (SerNr LONG, RecNum LONG, TrialNum LONG, Accept BIT, FEV1 SINGLE, FVC SINGLE, [Date] DATETIME)");
                const string testDescr = "TestDescr (SerNr, RecNum, PatientID, [Date], BirthDate, Gender, Height, Ethnic, Name, TechnID, Weight, Smoker, Asthma, TypeOfTest, AutoQCOn, CRC)";
                DateTime t1 = new DateTime(2021, 1, 10, 10, 0, 0), t2 = new DateTime(2021, 1, 10, 10, 30, 0),
                    t3 = new DateTime(2021, 2, 20, 9, 0, 0), t4 = new DateTime(2021, 3, 15, 14, 0, 0);
                // Rows are keyed by SerNr and RecNum. Gender, Smoker, Asthma and AutoQCOn are BIT
                // columns and take true or false. E2's two records differ in Ethnic (3 and 7),
                // Weight and Name.
                Insert(connection, testDescr, 100, 1, "E1", t1, new DateTime(1980, 2, 3), true, 165f, 1, "Anna Maria Berg", "T1", 60f, false, false, 2, true, 111);
                Insert(connection, testDescr, 100, 2, "E1", t2, new DateTime(1980, 2, 3), true, 165f, 1, "Anna Maria Berg", "T1", 60f, false, false, 1, true, 112);
                Insert(connection, testDescr, 100, 3, "E2", t3, new DateTime(1975, 7, 8), false, 180f, 3, "Bob Cole", "T2", 85f, true, false, 3, true, 113);
                Insert(connection, testDescr, 200, 1, "E2", t4, new DateTime(1975, 7, 8), false, 180f, 7, "Bob", "T2", 86f, true, false, 5, true, 114);
                const string prePost = "PrePost (SerNr, RecNum, PrePost, QCGrade, [Date])";
                // Record (100,1) has two PrePost rows, PrePost 0 with QCGrade 5 and PrePost 1 with
                // QCGrade 0; record (100,3) has no PrePost row.
                Insert(connection, prePost, 100, 1, 0, 5, t1);
                Insert(connection, prePost, 100, 1, 1, 0, t1);
                Insert(connection, prePost, 100, 2, 0, 1, t2);
                Insert(connection, prePost, 200, 1, 0, 4, t4);
                const string trial = "Trial (SerNr, RecNum, TrialNum, Accept, FEV1, FVC, [Date])";
                Insert(connection, trial, 100, 1, 1, true, 3.1f, 4.0f, t1);
                Insert(connection, trial, 100, 1, 2, true, 3.4f, 4.3f, t1);
                // This is the only trial with Accept false, and its FEV1 3.9 and FVC 4.9 are the
                // largest of record (100,1), so results built on every trial differ from results
                // built on accepted trials 1, 2 and 4.
                Insert(connection, trial, 100, 1, 3, false, 3.9f, 4.9f, t1);
                Insert(connection, trial, 100, 1, 4, true, 3.2f, 4.1f, t1);
                Insert(connection, trial, 100, 2, 1, true, 1.0f, 1.0f, t2);
                Insert(connection, trial, 100, 3, 1, true, 2.6f, 3.2f, t3);
                Insert(connection, trial, 200, 1, 1, true, 2.8f, 3.5f, t4);
                Insert(connection, trial, 200, 1, 2, true, 2.9f, 3.4f, t4);
            }
            finally
            {
                // Closes the connection whether or not the inserts succeeded.
                SpirolaDBConnection.CloseConnection(connection);
            }
        }

        /// <summary>
        /// The demo provider's database: Participants and their TestResults. Its required Id columns are
        /// Int64, which the program's DDL code has no Access type for, so the tables are made here.
        /// </summary>
        public static void Demo(string path)
        {
            SpirolaDBConnection connection = Create(path);
            try
            {
                // The Id columns are made as LONG here, since the DDL code has no Access type for
                // the provider's Int64 Ids.
                Execute(connection, "CREATE TABLE Participants (Id LONG, First_Name TEXT(50), Middle_Initial TEXT(1), Last_Name TEXT(50), "
                    + "Sex TEXT(1), Race TEXT(10), BirthDate DATETIME, Height SHORT)");
                Execute(connection, "CREATE TABLE TestResults (Id LONG, TestDate DATETIME, FEV1 SINGLE, FVC SINGLE, FEV12 SINGLE, FVC2 SINGLE, "
                    + "QFEV1 TEXT(1), QFVC TEXT(1), Oper TEXT(10))");
                const string participants = "Participants (Id, First_Name, Middle_Initial, Last_Name, Sex, Race, BirthDate, Height)";
                // Height is passed as a short to match the SHORT column. Participant 2 below has a
                // NULL Middle_Initial.
                Insert(connection, participants, 1, "Anna", "L", "Berg", "F", "W", new DateTime(1970, 1, 2), (short)170);
                Insert(connection, participants, 2, "Bob", null, "Cole", "M", "B", new DateTime(1965, 5, 6), (short)180);
                const string testResults = "TestResults (Id, TestDate, FEV1, FVC, FEV12, FVC2, QFEV1, QFVC, Oper)";
                // Id links each result to Participants and is not unique here: participant 1 has
                // two results and participant 2 has one.
                Insert(connection, testResults, 1, new DateTime(2021, 1, 5, 9, 0, 0), 3.1f, 4.0f, 3.0f, 3.9f, "A", "B", "AB");
                Insert(connection, testResults, 1, new DateTime(2021, 6, 5, 9, 0, 0), 3.2f, 4.1f, 3.1f, 4.0f, "A", "A", "AB");
                Insert(connection, testResults, 2, new DateTime(2021, 3, 3, 15, 0, 0), 2.5f, 3.3f, 2.4f, 3.2f, "C", "B", "CD");
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(connection);
            }
        }

        /// <summary>The records a provider hands over, with the columns it announced.</summary>
        public class LoadedRecords
        {
            /// <summary>
            /// Filled by LoadTestResults with the columns the provider announced. The indexer uses
            /// each column's Ordinal as the position in a row array, so every row must follow this
            /// column order.
            /// </summary>
            public DataColumnCollection Columns;
            public List<object[]> Rows;

            /// <summary>
            /// Example: records[0, "FEV1"] finds FEV1's Ordinal in Columns and returns that element
            /// of Rows[0]. For an unknown column name, Columns[column] returns null and the access
            /// throws NullReferenceException.
            /// </summary>
            public object this[int row, string column]
            {
                get { return Rows[row][Columns[column].Ordinal]; }
            }
        }

        /// <summary>As the main application loads a provider's data (ProviderHost's LoadTestResults).</summary>
        public static LoadedRecords Load(ISpirolaDataProvider provider, string path, IList<string> ids = null,
            DateTime? start = null, DateTime? end = null)
        {
            LoadedRecords records = new LoadedRecords();
            // LoadTestResults signals success with 0. Any other result becomes an
            // InvalidOperationException naming the provider and path, so the records are returned
            // only after a 0 result. Null ids, start and end are passed on unchanged.
            if (ProviderHost.Program.LoadTestResults(provider, path, ids, start, end, out records.Columns, out records.Rows) != 0)
                throw new InvalidOperationException(provider.ProviderName + " cannot load " + path);
            return records;
        }
    }
}
