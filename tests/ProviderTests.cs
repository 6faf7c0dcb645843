/*
 * Runs each vendor data provider against a small MS Access database that VendorDatabases builds at
 * a temporary path. Each test loads the test results as columns and rows and checks how trials are
 * merged into one record per test, how coded values are mapped, and how id and date filters narrow
 * the result. The file also checks which connection options the providers accept and how
 * ProviderHost reports a database that lacks a required table. xUnit makes a new instance for each
 * test, so every test builds its own database file, and Dispose removes it.
 */
using System;
using System.IO;
using Base_Lib.DB;
using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;
using Xunit;
using Records = SyroLia.Tests.VendorDatabases.LoadedRecords;

namespace SyroLia.Tests
{
    public class ProviderTests : IDisposable
    {
        /// <summary>
        /// The Guid in the file name gives each test instance its own database, so tests never
        /// share or overwrite one another's file.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "vendor_" + Guid.NewGuid().ToString("N") + ".mdb");

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so a test that failed before building
            // its database still disposes without error.
            File.Delete(_path);
        }

        private static void AssertValue(double expected, object actual)
        {
            Assert.Equal(expected, Convert.ToDouble(actual), 3);
        }

        [Fact]
        public void Keystone_MergesTrialsOfEachTest_KeepsBestTwoFev1Fvc_MapsPredictionSetToRace()
        {
            VendorDatabases.Keystone(_path);

            // With no ids and no dates, Load returns every record the provider produces.
            Records records = VendorDatabases.Load(new KeystoneSpirolaDataProvider.SpirolaDataProvider.Provider(), _path);

            // Test 4 has no trials and is left out; one record per test, in TestId order.
            Assert.Equal(3, records.Rows.Count);
            // Rows are arrays read by column ordinal. Looking the ordinal up by name keeps these
            // checks independent of column order.
            Assert.Equal(new object[] { 1, 2, 3 }, records.Rows.ConvertAll(r => (object)Convert.ToInt32(r[records.Columns["TestId"].Ordinal])));
            // Test 1: trials 3.1, 3.4, 2.9 beat the stored 3.3; FVC trials 4.2, 4.1, 3.9 beat 4.0.
            AssertValue(3.4, records[0, "FEV1"]);
            // FEV12 and FVC2 hold the second-best values. From trials 3.1, 3.4 and 2.9 the best
            // two are 3.4 and 3.1, and the stored 3.3 is not among them.
            AssertValue(3.1, records[0, "FEV12"]);
            AssertValue(4.2, records[0, "FVC"]);
            AssertValue(4.1, records[0, "FVC2"]);
            // The test's prediction set is mapped to a race code.
            Assert.Equal("A", records[0, "Race"]);
            Assert.Equal("Smith", records[0, "Operator"]);
            // Test 2: one trial (2.4, 3.1): FEV1 stays 2.5, the second-best columns keep the trial's values.
            AssertValue(2.5, records[1, "FEV1"]);
            // A single trial fills both second-best columns with its own values, while FEV1 keeps
            // the stored 2.5 because it is higher than the trial's 2.4.
            AssertValue(2.4, records[1, "FEV12"]);
            AssertValue(3.1, records[1, "FVC"]);
            AssertValue(3.1, records[1, "FVC2"]);
            Assert.Equal("W", records[1, "Race"]);
            // This provider gives DBNull.Value for an absent operator, while the other providers'
            // empty fields are checked against null.
            Assert.Equal(DBNull.Value, records[1, "Operator"]);
            // Test 3: the stored 3.2 / 3.9 beat the trials; an unknown prediction set keeps its text.
            AssertValue(3.2, records[2, "FEV1"]);
            AssertValue(3.0, records[2, "FEV12"]);
            AssertValue(3.9, records[2, "FVC"]);
            AssertValue(3.7, records[2, "FVC2"]);
            Assert.Equal("Other", records[2, "Race"]);

            // An id list and a start date, with no end date, leave only test 3.
            records = VendorDatabases.Load(new KeystoneSpirolaDataProvider.SpirolaDataProvider.Provider(), _path,
                new[] { "K1" }, new DateTime(2021, 4, 1), null);
            Assert.Single(records.Rows);
            Assert.Equal(3, Convert.ToInt32(records[0, "TestId"]));
        }

        [Fact]
        public void GalriVex_MergesTrialsOfEachSession_PicksBestTwo_MapsQualityGrades_HeightAndDate()
        {
            VendorDatabases.GalriVex(_path);

            Records records = VendorDatabases.Load(new GalriVex.SpirolaDataProvider.Provider(), _path);

            // The three records are two sessions of one participant and one session of another, in
            // that order.
            Assert.Equal(3, records.Rows.Count);
            // G1 session 1: trials 3.1, 3.5, 3.3 / 4.1, 3.9, 4.3; grades 4, 3; height at test 172.
            Assert.Equal("G1", records[0, "ID"]);
            // From 3.1, 3.5 and 3.3 the best two are 3.5 and 3.3; from 4.1, 3.9 and 4.3 they are
            // 4.3 and 4.1.
            AssertValue(3.5, records[0, "FEV1"]);
            AssertValue(3.3, records[0, "FEV12"]);
            AssertValue(4.3, records[0, "FVC"]);
            AssertValue(4.1, records[0, "FVC2"]);
            // Numeric quality grades become letters: 4 gives A and 3 gives B here, and the next
            // session shows 0 giving F and 7 giving null.
            Assert.Equal("A", records[0, "QFEV1"]);
            Assert.Equal("B", records[0, "QFVC"]);
            AssertValue(172, records[0, "HEIGHT"]);
            // The expected value is a boxed int and is compared with object equality, so the
            // column must hold Int32 for this check to pass; a long would fail.
            Assert.Equal(3, records[0, "NUM_OF_TRIALS"]);
            // G1 session 2: stored 3.6 / 4.5 beat the trials; grade 0 is F, grade 7 none; no test date,
            // so the trials' date is taken.
            AssertValue(3.6, records[1, "FEV1"]);
            AssertValue(3.2, records[1, "FEV12"]);
            AssertValue(4.5, records[1, "FVC"]);
            AssertValue(4.2, records[1, "FVC2"]);
            Assert.Equal("F", records[1, "QFEV1"]);
            Assert.Null(records[1, "QFVC"]);
            AssertValue(170, records[1, "HEIGHT"]);
            // The session has no test date of its own, so TESTDATE is taken from its trials.
            Assert.Equal(new DateTime(2021, 6, 1, 9, 0, 0), records[1, "TESTDATE"]);
            Assert.Equal(2, records[1, "NUM_OF_TRIALS"]);
            // G2 session 1: one trial; no FEV1 grade, so no grades at all; height at test 0 keeps 160.
            Assert.Equal("G2", records[2, "ID"]);
            AssertValue(2.2, records[2, "FEV1"]);
            AssertValue(2.2, records[2, "FEV12"]);
            AssertValue(2.8, records[2, "FVC"]);
            AssertValue(2.7, records[2, "FVC2"]);
            // Without an FEV1 grade the FVC grade is dropped as well.
            Assert.Null(records[2, "QFEV1"]);
            Assert.Null(records[2, "QFVC"]);
            // A height at test of 0 counts as absent, so the participant's stored 160 is used.
            AssertValue(160, records[2, "HEIGHT"]);
            Assert.Equal(1, records[2, "NUM_OF_TRIALS"]);

            // The date filter leaves out G1's session without a test date.
            records = VendorDatabases.Load(new GalriVex.SpirolaDataProvider.Provider(), _path, new[] { "G1" }, new DateTime(2021, 1, 1), null);
            Assert.Single(records.Rows);
            // Only session 1 of that participant remains, and its values are the same as in the
            // unfiltered load.
            Assert.Equal(1, Convert.ToInt32(records[0, "SESSION_NUMBER"]));
            AssertValue(3.5, records[0, "FEV1"]);
        }

        [Fact]
        public void EasyOne_MergesAcceptedTrialsAndPreTestGrade_MapsSexRaceGradeAndSplitsName()
        {
            VendorDatabases.EasyOne(_path);

            Records records = VendorDatabases.Load(new EasyOneSpirolaDataProvider.SpirolaDataProvider.Provider(), _path);

            // Test (100,2) is of a type not loaded.
            Assert.Equal(3, records.Rows.Count);
            // (100,1): accepted trials 3.1, 3.4, 3.2 / 4.0, 4.3, 4.1; pre-test grade 5.
            Assert.Equal("E1", records[0, "ID"]);
            // Only accepted trials count. From 3.1, 3.4 and 3.2 the best two are 3.4 and 3.2; from
            // 4.0, 4.3 and 4.1 they are 4.3 and 4.1.
            AssertValue(3.4, records[0, "FEV1"]);
            AssertValue(3.2, records[0, "FEV12"]);
            AssertValue(4.3, records[0, "FVC"]);
            AssertValue(4.1, records[0, "FVC2"]);
            Assert.Equal(3, records[0, "NumOfTrials"]);
            // The pre-test grade 5 maps to A, and below, grade 4 maps to B.
            Assert.Equal("A", records[0, "QTest"]);
            Assert.Equal("F", records[0, "Sex"]);
            Assert.Equal("W", records[0, "Race"]);
            // The stored full name is split into first name, middle name and last name.
            Assert.Equal(new object[] { "Anna", "Maria", "Berg" },
                new[] { records[0, "First_Name"], records[0, "Middle_Initial"], records[0, "Last_Name"] });
            // (100,3): one trial, no pre-test grade.
            AssertValue(2.6, records[1, "FEV1"]);
            // Unlike the other providers, this one leaves the second-best column null when there
            // is only one trial.
            Assert.Null(records[1, "FEV12"]);
            AssertValue(3.2, records[1, "FVC"]);
            Assert.Equal(1, records[1, "NumOfTrials"]);
            Assert.Null(records[1, "QTest"]);
            Assert.Equal("M", records[1, "Sex"]);
            Assert.Equal("Asian", records[1, "Race"]);
            // A name without a middle part gives null for Middle_Initial.
            Assert.Equal(new object[] { "Bob", null, "Cole" },
                new[] { records[1, "First_Name"], records[1, "Middle_Initial"], records[1, "Last_Name"] });
            // (200,1), on the second device: grade 4; ethnic code 7 is none.
            AssertValue(2.9, records[2, "FEV1"]);
            AssertValue(2.8, records[2, "FEV12"]);
            AssertValue(3.5, records[2, "FVC"]);
            AssertValue(3.4, records[2, "FVC2"]);
            Assert.Equal("B", records[2, "QTest"]);
            // The ethnic code 7 has no mapping, so Race is null.
            Assert.Null(records[2, "Race"]);

            // The filter keeps only the record on the second device, for id E2, from the given
            // start date.
            records = VendorDatabases.Load(new EasyOneSpirolaDataProvider.SpirolaDataProvider.Provider(), _path,
                new[] { "E2" }, new DateTime(2021, 3, 1), null);
            Assert.Single(records.Rows);
            Assert.Equal(200, Convert.ToInt32(records[0, "SerNr"]));
            AssertValue(2.9, records[0, "FEV1"]);
            // The filtered record still reports its two trials.
            Assert.Equal(2, records[0, "NumOfTrials"]);
            Assert.Equal("B", records[0, "QTest"]);
        }

        [Fact]
        public void Demo_HandsOverEachTestResultWithItsParticipant_ThroughItsReader()
        {
            VendorDatabases.Demo(_path);

            Records records = VendorDatabases.Load(new SpirolaDataProviderDemo.SpirolaDataProvider.Provider(), _path);

            Assert.Equal(3, records.Rows.Count);
            // The record is found by its ID rather than by position.
            object[] bob = records.Rows.Find(r => Convert.ToInt32(r[records.Columns["ID"].Ordinal]) == 2);
            // The provider reads the participant's fields together with each test result, so name,
            // test date, grade and operator all arrive in one row.
            Assert.Equal(new object[] { "Bob", "Cole", new DateTime(2021, 3, 3, 15, 0, 0), "C", "CD" }, new[] { bob[records.Columns["First_Name"].Ordinal],
                bob[records.Columns["Last_Name"].Ordinal], bob[records.Columns["TestDate"].Ordinal], bob[records.Columns["QFEV1"].Ordinal], bob[records.Columns["Oper"].Ordinal] });
            AssertValue(2.4, bob[records.Columns["FEV12"].Ordinal]);

            // Only an end date is given, so only id 1's test on or before it is kept.
            records = VendorDatabases.Load(new SpirolaDataProviderDemo.SpirolaDataProvider.Provider(), _path,
                new[] { "1" }, null, new DateTime(2021, 3, 31));
            Assert.Single(records.Rows);
            Assert.Equal(new DateTime(2021, 1, 5, 9, 0, 0), records[0, "TestDate"]);
        }

        [Theory]
        [InlineData(typeof(KeystoneSpirolaDataProvider.SpirolaDataProvider.Provider))]
        [InlineData(typeof(GalriVex.SpirolaDataProvider.Provider))]
        [InlineData(typeof(EasyOneSpirolaDataProvider.SpirolaDataProvider.Provider))]
        [InlineData(typeof(SpirolaDataProviderDemo.SpirolaDataProvider.Provider))]
        public void ConnectionTypeIsSupported_OnlyForMSAccessAndSqlServer(Type providerType)
        {
            // Activator.CreateInstance needs each provider to have a parameterless constructor.
            ISpirolaDataProvider provider = (ISpirolaDataProvider)Activator.CreateInstance(providerType);

            // As OpenSpirolaDBConnection sets the handler: an ODBC data source on Oracle or Excel, an
            // ODBC driver it does not know (no handler), SQL Server.
            DBConnectionOptions odbc = DBConnectionOptions.CreateOdbcDBConnOptions("", "", "dsn", DBConnectionOptions.ODBC_DatasourceType.SystemDSN);
            // The answer depends on the DbmsQueryHandler set on the options, not on the factory
            // method that made them. ODBC options with an Oracle handler, an Excel handler or no
            // handler at all are refused.
            odbc.DbmsQueryHandler = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.Oracle);
            Assert.False(provider.ConnectionTypeIsSupported(odbc));
            odbc.DbmsQueryHandler = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.ODBC_MSExcel);
            Assert.False(provider.ConnectionTypeIsSupported(odbc));
            odbc.DbmsQueryHandler = null;
            Assert.False(provider.ConnectionTypeIsSupported(odbc));
            // SQL Server options carrying the SQL Server handler are accepted.
            DBConnectionOptions sqlServer = DBConnectionOptions.CreateSQLServerDBConnOptions("", "", "server", "spiro", false, false);
            sqlServer.DbmsQueryHandler = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSSQLServer);
            Assert.True(provider.ConnectionTypeIsSupported(sqlServer));

            // An MS Access database opened through SpirolaDBConnection.
            VendorDatabases.Demo(_path);
            // These options come from a real opened connection, so the handler is the one the
            // connection itself sets for an MS Access file.
            SpirolaDBConnection connection = VendorDatabases.Open(_path);
            try
            {
                Assert.True(provider.ConnectionTypeIsSupported(connection.DatabaseInfo.DBConnectionOptions));
            }
            finally
            {
                // The connection is closed in finally so that Dispose can delete the file even
                // when the assertion fails.
                SpirolaDBConnection.CloseConnection(connection);
            }
        }
    
        [Fact]
        public void Load_OfDatabaseWithoutARequiredTable_ReportsTheTable_AndEndsWithCode3()
        {
            VendorDatabases.Keystone(_path);
            SpirolaDBConnection connection = VendorDatabases.Open(_path);
            // The table is dropped through a separate connection, which is closed before loading,
            // so that LoadTestResults opens the file on its own and finds the table missing.
            try { Base_Lib.DB.HelperDBFunctions.ExecSQLUpdateStatement(connection, "DROP TABLE fvl"); }
            finally { SpirolaDBConnection.CloseConnection(connection); }
            // Console.Error is redirected to capture the message, and it is restored in finally so
            // that later tests write to the real stream.
            TextWriter error = Console.Error;
            StringWriter written = new StringWriter();
            Console.SetError(written);
            try
            {
                System.Data.DataColumnCollection columns;
                System.Collections.Generic.List<object[]> rows;
                // A missing table makes LoadTestResults return 3. The null arguments give no id or
                // date filter.
                Assert.Equal(3, ProviderHost.Program.LoadTestResults(new KeystoneSpirolaDataProvider.SpirolaDataProvider.Provider(), _path, null, null, null, out columns, out rows));
            }
            finally { Console.SetError(error); }
            Assert.Contains("The database lacks the table fvl.", written.ToString());
        }
}
}
