/*
 * Checks the shared helpers of the provider base library by their exact output strings. It covers
 * the filter that selects test results by an id list and a date range, the MS Access connection
 * options with their login-free form, and date literals as each database system writes them. Any
 * change to quoting, spacing or date format in these helpers shows up here.
 */
using System;
using System.Data.Common;
using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;
using Xunit;

namespace SyroLia.Tests
{
    public class ProviderBaseTests
    {
        /// <summary>
        /// The first call checks several rules at once. Each id is wrapped in the given quote, and
        /// a quote inside an id is doubled, so O'Brien becomes 'O''Brien'. The ids are joined in
        /// one IN list. Both date bounds are inclusive (&gt;= and &lt;=), and the parts are joined
        /// by AND.
        /// </summary>
        [Fact]
        public void TestResultsFilter_WithIdsAndDates_JoinsIdListAndInclusiveDateBounds()
        {
            // As 005 calls it for an MS Access database: ids in single quotes, dates in #.
            string filter = HelperDBFunctions.GenerateFilterStrForSelectingTestResults("Client.ID", "PFTSum.TEST_DATE_TIME",
                "'", new MSAccess_DBMSQueryHandler().DateTypeValuesWrapper, new[] { "7", "O'Brien" },
                new DateTime(2020, 1, 31), new DateTime(2020, 2, 29, 23, 59, 59));

            Assert.Equal("(Client.ID IN ('7', 'O''Brien')) AND (PFTSum.TEST_DATE_TIME >= #01/31/2020 00:00:00#)"
                + " AND (PFTSum.TEST_DATE_TIME <= #02/29/2020 23:59:59#)", filter);

            // As 008 calls it: numeric ids without wrapper, no dates.
            Assert.Equal("(Participants.Id IN (1, 2))", HelperDBFunctions.GenerateFilterStrForSelectingTestResults(
                "Participants.Id", "TestDate", string.Empty, "#", new[] { "1", "2" }, null, null));
        }

        /// <summary>
        /// A null or empty id list drops the IN clause, and each date bound appears only when it is
        /// given. With neither ids nor dates the result is an empty string, not an empty pair of
        /// brackets.
        /// </summary>
        [Fact]
        public void TestResultsFilter_WithoutIds_FiltersOnlyByGivenDates_AndIsEmptyWithoutAny()
        {
            // As 007 calls it for its side tables: no id column, SQL Server date wrapper.
            Assert.Equal("(Trial.Date >= '2020-01-31T08:05:00')", HelperDBFunctions.GenerateFilterStrForSelectingTestResults(
                null, "Trial.Date", null, "'", null, new DateTime(2020, 1, 31, 8, 5, 0), null));
            // An id wrapper is given but the list is empty, so only the end bound is written. A
            // date with no time of day comes out as midnight.
            Assert.Equal("(BestTest.date <= '2020-01-31T00:00:00')", HelperDBFunctions.GenerateFilterStrForSelectingTestResults(
                "id", "BestTest.date", "'", "'", new string[0], null, new DateTime(2020, 1, 31)));
            Assert.Equal(string.Empty, HelperDBFunctions.GenerateFilterStrForSelectingTestResults(
                "id", "BestTest.date", "'", "'", null, null, null));
        }

        [Fact]
        public void MSAccessConnOptions_BuildJetConnectionString_KeyedWithoutLogin()
        {
            // The arguments are the login user, its password, the database file and the database
            // password, as the assertions below show.
            DBConnectionOptions options = DBConnectionOptions.CreateMSAccessDBConnOptions("admin", "pw", @"C:\data\requests.spreq", "dbsecret");

            // Parsing the string with DbConnectionStringBuilder checks each key by name, whatever
            // its order or quoting.
            DbConnectionStringBuilder connString = new DbConnectionStringBuilder { ConnectionString = options.ConnectionString };
            Assert.Equal("Microsoft.Jet.OLEDB.4.0", connString["Provider"]);
            Assert.Equal(@"C:\data\requests.spreq", connString["Data Source"]);
            Assert.Equal("dbsecret", connString["Jet OLEDB:Database Password"]);
            Assert.Equal("admin", connString["User ID"]);

            // The login-free string keeps the data source but drops User ID and Password. Two
            // option sets that differ only in their login therefore give the same string, as the
            // last assertion shows.
            DbConnectionStringBuilder key = new DbConnectionStringBuilder { ConnectionString = options.ConnStringWithoutUserId };
            Assert.Equal(@"C:\data\requests.spreq", key["Data Source"]);
            Assert.False(key.ContainsKey("User ID") || key.ContainsKey("Password"));
            Assert.Equal(DBConnectionOptions.CreateMSAccessDBConnOptions("other", "x", @"C:\data\requests.spreq", "dbsecret").ConnStringWithoutUserId,
                options.ConnStringWithoutUserId);
        }

        [Fact]
        public void DateLiterals_AreWrappedPerDbms_DateOnlyDropsTime_NullGivesNullValue()
        {
            // The time of day is non-zero so that the date-only form visibly drops it.
            DateTime value = new DateTime(2021, 3, 4, 15, 6, 7);
            DBMSQueryHandler access = new MSAccess_DBMSQueryHandler();

            Assert.Equal("#03/04/2021 15:06:07#", access.ConvertDateTimeValueToDBValue(value, false));
            Assert.Equal("#03/04/2021#", access.ConvertDateTimeValueToDBValue(value, true));
            // A null date gives the bare keyword NULL, without the # wrapper, even when only the
            // date is asked for.
            Assert.Equal("NULL", access.ConvertDateTimeValueToDBValue(null, true));
            // SQL Server takes the ISO 8601 form with a T between date and time, in single quotes.
            Assert.Equal("'2021-03-04T15:06:07'", new MSSQLServer_DBMSQueryHandler().ConvertDateTimeValueToDBValue(value, false));
        }
    }
}
