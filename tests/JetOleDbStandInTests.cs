using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Base_Lib.DB;
using Base_Lib.ExceptionHandling;
using SpirolaDataProviderBase.DB;
using Xunit;

namespace SyroLia.Tests
{
    /// <summary>
    /// The MS Access stand-in (stubs/JetOleDb, SQLite underneath) driven through Base_Lib's own
    /// database code: connecting, creating tables and keys from a DataSet schema, Jet SQL, errors.
    /// </summary>
    public class JetOleDbStandInTests
    {
        private static string NewDatabaseFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".spreq");
            // The file is written with zero bytes so it exists for Open, which must fail on a
            // missing file (see the last test); SQLite treats a zero-length file as an empty
            // database.
            File.WriteAllBytes(path, new byte[0]);
            return path;
        }

        private static SpirolaDBConnection Open(string path)
        {
            return SpirolaDBConnection.OpenSpirolaDBConnection(DBConnectionOptions.CreateMSAccessDBConnOptions(path),
                SpirolaDBConnection.DatabaseType.OtherAdminDB, true, true);
        }

        /// <summary>Participants (key ParticipantId) and Quest (key QuestId, foreign key ParticipantId).</summary>
        private static DataSet Schema()
        {
            DataSet dataSet = new DataSet();
            DataTable participants = dataSet.Tables.Add("Participants");
            // The ids are decimal, and the tests below expect decimal back after the round trip
            // through the created tables.
            participants.Columns.Add("ParticipantId", typeof(decimal)).AllowDBNull = false;
            participants.Columns.Add("Name", typeof(string)).MaxLength = 50;
            participants.PrimaryKey = new[] { participants.Columns[0] };
            DataTable quest = dataSet.Tables.Add("Quest");
            quest.Columns.Add("QuestId", typeof(decimal)).AllowDBNull = false;
            quest.Columns.Add("ParticipantId", typeof(decimal));
            quest.Columns.Add("DateCreated", typeof(DateTime));
            quest.Columns.Add("IsCompleted", typeof(bool));
            quest.Columns.Add("Comments", typeof(string)).MaxLength = 1000;
            quest.PrimaryKey = new[] { quest.Columns[0] };
            // This relation is what CreateDBObjectsInDBIfNeeded is expected to turn into the
            // single Quest-to-Participants foreign key found below.
            HelperDBFunctions.CreateRelationInForeignKeyTable(quest, participants, "ParticipantId", "ParticipantId");
            return dataSet;
        }

        [Fact]
        public void CreateDBObjectsInDBIfNeeded_CreatesTablesPrimaryAndForeignKeysOnce()
        {
            string path = NewDatabaseFile();
            SpirolaDBConnection conn = Open(path);
            try
            {
                // Combining the flags with | lets one call create both the tables and their
                // foreign keys.
                DatabaseObjectType tablesAndKeys = DatabaseObjectType.Table | DatabaseObjectType.ForeignKey;
                HelperDBFunctions.CreateDBObjectsInDBIfNeeded(conn, Schema(), true, tablesAndKeys);
                // a second run finds everything in place and creates nothing
                HelperDBFunctions.CreateDBObjectsInDBIfNeeded(conn, Schema(), true, tablesAndKeys);

                DatabaseTableInfosList tables = HelperDBFunctions.GetListOfDatabaseObjectsInOleDB(conn, true, false, null, false);
                // Finding exactly two tables after both runs shows that the second run added no
                // copies.
                Assert.Equal(2, tables.Count);
                List<ForeignKeyInfo> foreignKeys = HelperDBFunctions.FindForeingKeys(conn, "Quest", "Participants", "ParticipantId", "ParticipantId");
                Assert.Single(foreignKeys);
                List<TableIndex> indexes = HelperDBFunctions.GetTableIndexes(conn, "Quest", "QuestId");
                Assert.True(Assert.Single(indexes).IsPrimaryKey);

                DataSet read = new DataSet();
                HelperDBFunctions.GetTablesSchemas(conn, new[] { "Quest" }, null, ref read);
                DataTable quest = read.Tables["Quest"];
                Assert.Equal(new[] { typeof(decimal), typeof(decimal), typeof(DateTime), typeof(bool), typeof(string) },
                    new[] { quest.Columns[0].DataType, quest.Columns[1].DataType, quest.Columns[2].DataType, quest.Columns[3].DataType, quest.Columns[4].DataType });
                Assert.Equal("QuestId", Assert.Single(quest.PrimaryKey).ColumnName);
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(conn);
                File.Delete(path);
            }
        }

        [Fact]
        public void ParameterInsert_ThenSelectTop1AfterADateLiteral_ReadsTheRowBackInJetTypes()
        {
            string path = NewDatabaseFile();
            SpirolaDBConnection conn = Open(path);
            try
            {
                HelperDBFunctions.CreateDBObjectsInDBIfNeeded(conn, Schema(), false, DatabaseObjectType.Table | DatabaseObjectType.ForeignKey);
                // This id is above 2^53, so it cannot pass through a double unchanged; reading it
                // back exactly shows that decimals are not read through one.
                HelperDBFunctions.ExecSQLUpdateStatement(conn, "INSERT INTO Participants (ParticipantId, Name) VALUES (633832505484317247, 'Smith')");
                object[][] rows =
                {
                    new object[] { 1m, new DateTime(2020, 1, 2, 9, 0, 0), false, "early" },
                    new object[] { 2m, new DateTime(2020, 1, 3, 10, 30, 0), true, "it's later" },
                };
                foreach (object[] row in rows)
                {
                    DbCommand insert = conn.Connection.CreateCommand();
                    insert.CommandText = "INSERT INTO Quest (QuestId, ParticipantId, DateCreated, IsCompleted, Comments) VALUES (@Id, @ParticipantId, @Date, @Done, @Comments)";
                    foreach (object value in new[] { row[0], 633832505484317247m, row[1], row[2], row[3] })
                    {
                        // The parameters get no names, so only their order links each value to its
                        // placeholder; the array lists the values in the same order as the
                        // columns.
                        DbParameter parameter = conn.CreateDBParameter();
                        parameter.Value = value;
                        insert.Parameters.Add(parameter);
                    }
                    // Each insert must report exactly one affected row.
                    Assert.Equal(1, insert.ExecuteNonQuery());
                }

                string after = DBMSQueryHandlersFactory.GetDBMSInfo(DBMSType.MSAccess)
                    .ConvertDateTimeValueToDBValue(new DateTime(2020, 1, 2, 9, 0, 0), false);
                DataTable table = HelperDBFunctions.GetDataTable(conn, CommandType.Text,
                    "SELECT TOP 1 Q.QuestId, Q.DateCreated, Q.IsCompleted, Q.Comments, P.ParticipantId, P.Name FROM Quest AS Q INNER JOIN Participants AS P ON Q.ParticipantId=P.ParticipantId WHERE Q.DateCreated > " + after + " ORDER BY Q.DateCreated");

                // A single row must come back: the second Quest row, joined with its participant.
                Assert.Equal(1, table.Rows.Count);
                DataRow read = table.Rows[0];
                // Each value must come back in its Jet type rather than SQLite's: 2m instead of a
                // long, a DateTime parsed from stored text, a bool, and the large id as an exact
                // decimal.
                Assert.Equal(2m, read["QuestId"]);
                Assert.Equal(new DateTime(2020, 1, 3, 10, 30, 0), read["DateCreated"]);
                Assert.Equal(true, read["IsCompleted"]);
                Assert.Equal("it's later", read["Comments"]);
                Assert.Equal(633832505484317247m, read["ParticipantId"]);
                // The name is trimmed before comparing, so any padding from storage does not fail
                // the test.
                Assert.Equal("Smith", read["Name"].ToString().Trim());
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(conn);
                File.Delete(path);
            }
        }

        [Fact]
        public void BadStatementAndMissingFile_ReachTheErrorHandlingAsOleDbExceptions()
        {
            string path = NewDatabaseFile();
            SpirolaDBConnection conn = Open(path);
            try
            {
                conn.SuppressErrorMessages = true;
                Exception bad = Assert.ThrowsAny<Exception>(() => HelperDBFunctions.ExecSQLUpdateStatement(conn, "UPDATE NoSuchTable SET X=1"));
                ErrorsDetailsForm.NorvovikErrorInfo info = new ErrorsDetailsForm.NorvovikErrorInfo(bad, "failed", DateTime.Now);
                Assert.True(info.IsDatabaseError);
                Assert.Contains("NoSuchTable", info.DBException.Errors[0].Message);
                Exception rethrown = Assert.ThrowsAny<Exception>(() =>
                    ExceptionProcessor.ProcessDBOperationError(conn, DatabaseOperationType.ModifyingDBGeneral, bad, true));
                // Called this way, ProcessDBOperationError must throw back the very exception it
                // was given, not a wrapper.
                Assert.Same(bad, rethrown);
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(conn);
                File.Delete(path);
            }

            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".spreq");
            // No file was ever created under this name, so opening it must throw, and the error
            // info must still find a database exception in that error.
            Exception notFound = Assert.ThrowsAny<Exception>(() => Open(missing));
            Assert.NotNull(new ErrorsDetailsForm.NorvovikErrorInfo(notFound, "failed", DateTime.Now).DBException);
        }
    }
}
