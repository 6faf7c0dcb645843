/*
 * Unit tests for Base_Lib helpers: how values become SQL literals for the DBMSType.MSAccess and
 * MSSQLServer handlers, how an exception with added text builds its message, and how
 * SortedListWithUniqueIds orders, finds and removes items by id. Each test builds its own inputs
 * and shares no state; only the culture test changes the thread, and it puts the culture back.
 */
using System;
using Base_Lib.Collections;
using Base_Lib.DB;
using SpirolaDataProviderBase.DB;
using Xunit;

namespace SyroLia.Tests
{
    public class BaseLibTests
    {
        [Fact]
        public void ToDBValue_WritesNullQuotedTextAndDateLiteralsOfEachDBMS()
        {
            DBMSQueryHandler access = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSAccess);
            DBMSQueryHandler sqlServer = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSSQLServer);
            DateTime date = new DateTime(2024, 3, 5, 14, 30, 0);

            Assert.Equal("NULL", HelperDBFunctions.ToDBValue(null, DBDataType.Text, access));
            // Access text loses its trailing spaces and each single quote is doubled, so the
            // padded input becomes one quoted literal with the inner quote written twice.
            Assert.Equal("'O''Brien'", HelperDBFunctions.ToDBValue("O'Brien  ", DBDataType.Text, access));
            // Access dates are wrapped in hashes as month/day/year, while SQL Server's are quoted
            // as yyyyMMdd; in both, the time of day is dropped.
            Assert.Equal("#03/05/2024#", HelperDBFunctions.ToDBValue(date, DBDataType.Date, access));

            Assert.Equal("NULL", HelperDBFunctions.ToDBValue(null, DBDataType.Date, sqlServer));
            Assert.Equal("'O''Brien'", HelperDBFunctions.ToDBValue("O'Brien", DBDataType.Text, sqlServer));
            Assert.Equal("'20240305'", HelperDBFunctions.ToDBValue(date, DBDataType.Date, sqlServer));

            // A fraction keeps its point under a culture that writes a comma, so the values list stays whole.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // The old culture is restored in finally, so a failing assertion cannot leave de-DE on
            // the thread for later tests.
            try { Assert.Equal("1.5", HelperDBFunctions.ToDBValue(1.5, DBDataType.Numeric, access)); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void ErrorWithAddedInfo_ShowsTheAddedTextThenTheErrorsOwnMessage()
        {
            Exception error = new Base_Lib.ExceptionHandling.ExceptionWithAdditionalInfo("Saving the settings failed.", new System.IO.IOException("Disk full"));
            // The expected message is the added text, a blank line made of two line breaks, and
            // then the inner exception's message.
            Assert.Equal("Saving the settings failed." + Environment.NewLine + Environment.NewLine + "Disk full", error.Message);
        }

        private class Item : IObjectWithId
        {
            public Item(long id, string name) { Id = id; Name = name; }
            public long Id { get; private set; }
            public string Name { get; private set; }
        }

        [Fact]
        public void SortedListWithUniqueIds_SortsByComparerThenId_AndFindsItemsById()
        {
            SortedListWithUniqueIds<Item> list = new SortedListWithUniqueIds<Item>(10,
                (x, y) => string.Compare(x.Name, y.Name, StringComparison.Ordinal));
            list.Add(new Item(3, "b"));
            list.Add(new Item(2, "b"));
            list.Add(new Item(9, "a"));

            // Name decides the order and the id breaks ties: "a" (id 9) comes first, then the two
            // "b" items as id 2 before id 3, even though 3 was added first.
            Assert.Equal(new long[] { 9, 2, 3 }, new[] { list.GetItemAt(0).Id, list.GetItemAt(1).Id, list.GetItemAt(2).Id });
            // IndexOf takes an id and returns its position, so id 3 is at index 2. Once id 2 is
            // removed, TryGetValue finds nothing for it and the count drops to 2.
            Assert.Equal(2, list.IndexOf(3));
            Assert.True(list.Remove(2));
            Assert.Null(list.TryGetValue(2));
            Assert.Equal("b", list.TryGetValue(3).Name);
            Assert.Equal(2, list.Count);
        }
    }
}
