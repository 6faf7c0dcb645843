// Stand-in for the MS Access (Jet OLE DB) engine, which Mono does not have: the data is kept in an
// SQLite file through Mono.Data.Sqlite. This file: OleDbConnection. It takes the Jet connection string
// ("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=<file>;..."), opens the SQLite file named by Data
// Source (any extension), fails like Jet on a missing file or one that is not a database, keeps
// foreign keys enforced, and answers GetOleDbSchemaTable for Tables, Indexes and Foreign_Keys from
// SQLite's catalogue.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        private string _connectionString = string.Empty;
        private SqliteConnection _sqlite;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Sqlite
        {
            get
            {
                if (_sqlite == null)
                    throw new InvalidOperationException("The connection is not open.");
                return _sqlite;
            }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value ?? string.Empty; }
        }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = _connectionString };
                object dataSource;
                return builder.TryGetValue("Data Source", out dataSource) ? (string)dataSource : string.Empty;
            }
        }

        public override string ServerVersion
        {
            // A fixed string that is returned even when the connection is closed, whereas the real
            // OleDbConnection asks the provider and throws InvalidOperationException while closed.
            get { return "04.00.0000"; }
        }

        public override ConnectionState State
        {
            get { return _sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return OleDbFactory.Instance; }
        }

        public override void Open()
        {
            if (_sqlite != null)
                throw new InvalidOperationException("The connection was not closed.");
            JetSql.Init();
            // Only Data Source is read, and Provider and every other keyword are ignored, whereas
            // the real OleDbConnection needs a Provider keyword and passes the rest to it.
            string path = DataSource;
            if (!File.Exists(path))
                throw new OleDbException(string.Format("Could not find file '{0}'.", Path.GetFullPath(path)), 0, null);
            SqliteConnection sqlite = new SqliteConnection(
                new SqliteConnectionStringBuilder { DataSource = path, FailIfMissing = true }.ConnectionString);
            try
            {
                sqlite.Open();
                JetSql.Scalar(sqlite, "PRAGMA foreign_keys=ON");
                JetSql.Scalar(sqlite, "SELECT count(*) FROM sqlite_master");
            }
            catch (SqliteException e)
            {
                sqlite.Dispose();
                throw new OleDbException(e.ErrorCode == SQLiteErrorCode.NotADatabase
                    ? string.Format("Unrecognized database format '{0}'.", Path.GetFullPath(path)) : e.Message, (int)e.ErrorCode, e);
            }
            _sqlite = sqlite;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (_sqlite == null)
                return;
            _sqlite.Dispose();
            _sqlite = null;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new OleDbTransaction BeginTransaction()
        {
            return (OleDbTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        /// <summary>
        /// The isolation level argument is ignored and SQLite's default transaction is begun,
        /// whereas the real OleDbConnection passes the level to the provider.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            try
            {
                return new OleDbTransaction(this, Sqlite.BeginTransaction());
            }
            catch (SqliteException e)
            {
                throw OleDbException.From(e);
            }
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        #region Schema rowsets

        /// <summary>
        /// Tables (restrictions: catalog, schema, table name, table type), Indexes and Foreign_Keys
        /// (no restrictions), with the OLE DB rowset columns the program reads.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            try
            {
                if (schema == OleDbSchemaGuid.Tables)
                    return GetTables(restrictions);
                // Indexes and Foreign_Keys ignore the restrictions and list every table, whereas
                // the real provider filters these rowsets by them.
                if (schema == OleDbSchemaGuid.Indexes)
                    return GetIndexes();
                if (schema == OleDbSchemaGuid.Foreign_Keys)
                    return GetForeignKeys();
            }
            catch (SqliteException e)
            {
                throw OleDbException.From(e);
            }
            // Only Tables, Indexes and Foreign_Keys are answered here, whereas the real provider
            // also gives rowsets such as Columns, Views and Procedures.
            throw new ArgumentException("The schema rowset " + schema + " is not supported by this stand-in.");
        }

        private static DataTable NewTable(string name, params object[] columns)
        {
            DataTable table = new DataTable(name);
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            return table;
        }

        private List<KeyValuePair<string, string>> TablesSql()
        {
            List<KeyValuePair<string, string>> tables = new List<KeyValuePair<string, string>>();
            foreach (object[] row in JetSql.Rows(Sqlite, "SELECT name, sql FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%' ORDER BY name"))
                tables.Add(new KeyValuePair<string, string>((string)row[0], row[1] as string ?? string.Empty));
            return tables;
        }

        private DataTable GetTables(object[] restrictions)
        {
            DataTable result = NewTable("Tables", "TABLE_CATALOG", typeof(string), "TABLE_SCHEMA", typeof(string),
                "TABLE_NAME", typeof(string), "TABLE_TYPE", typeof(string), "TABLE_GUID", typeof(Guid),
                "DESCRIPTION", typeof(string), "TABLE_PROPID", typeof(long),
                "DATE_CREATED", typeof(DateTime), "DATE_MODIFIED", typeof(DateTime));
            string nameFilter = restrictions != null && restrictions.Length > 2 ? restrictions[2] as string : null;
            string typeFilter = restrictions != null && restrictions.Length > 3 ? restrictions[3] as string : null;
            // SQLite's own tables are left out, and no SYSTEM TABLE or ACCESS TABLE rows ever
            // appear, whereas Jet lists its MSys tables as system tables; TABLE_GUID, DESCRIPTION
            // and the dates stay null.
            foreach (object[] row in JetSql.Rows(Sqlite, "SELECT name, upper(type) FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' ORDER BY name"))
            {
                if ((nameFilter == null || string.Equals(nameFilter, (string)row[0], StringComparison.OrdinalIgnoreCase))
                    && (typeFilter == null || string.Equals(typeFilter, (string)row[1], StringComparison.OrdinalIgnoreCase)))
                    result.Rows.Add(null, null, row[0], row[1]);
            }
            return result;
        }

        /// <summary>The name Jet gives a table's primary key: its CONSTRAINT name, else "PrimaryKey".</summary>
        private static string PrimaryKeyName(string tableSql)
        {
            Match m = JetSql.PkClauseRx.Match(tableSql);
            return m.Success ? JetSql.Unquote(m.Groups[1].Value) : "PrimaryKey";
        }

        private DataTable GetIndexes()
        {
            DataTable result = NewTable("Indexes", "TABLE_CATALOG", typeof(string), "TABLE_SCHEMA", typeof(string),
                "TABLE_NAME", typeof(string), "INDEX_CATALOG", typeof(string), "INDEX_SCHEMA", typeof(string),
                "INDEX_NAME", typeof(string), "PRIMARY_KEY", typeof(bool), "UNIQUE", typeof(bool),
                "CLUSTERED", typeof(bool), "TYPE", typeof(int), "FILL_FACTOR", typeof(int),
                "ORDINAL_POSITION", typeof(long), "COLUMN_NAME", typeof(string));
            foreach (KeyValuePair<string, string> table in TablesSql())
            {
                foreach (object[] index in JetSql.Rows(Sqlite, "PRAGMA index_list([" + table.Key + "])"))
                {
                    bool isPrimaryKey = (string)index[3] == "pk";
                    string indexName = isPrimaryKey ? PrimaryKeyName(table.Value) : (string)index[1];
                    foreach (object[] col in JetSql.Rows(Sqlite, "PRAGMA index_info([" + index[1] + "])"))
                    {
                        result.Rows.Add(null, null, table.Key, null, null, indexName, isPrimaryKey,
                            Convert.ToInt64(index[2]) != 0, false, 1, 100, Convert.ToInt64(col[0]) + 1, col[2]);
                    }
                }
            }
            return result;
        }

        private DataTable GetForeignKeys()
        {
            DataTable result = NewTable("Foreign_Keys", "PK_TABLE_CATALOG", typeof(string), "PK_TABLE_SCHEMA", typeof(string),
                "PK_TABLE_NAME", typeof(string), "PK_COLUMN_NAME", typeof(string),
                "FK_TABLE_CATALOG", typeof(string), "FK_TABLE_SCHEMA", typeof(string),
                "FK_TABLE_NAME", typeof(string), "FK_COLUMN_NAME", typeof(string), "ORDINAL", typeof(long),
                "UPDATE_RULE", typeof(string), "DELETE_RULE", typeof(string),
                "PK_NAME", typeof(string), "FK_NAME", typeof(string), "DEFERRABILITY", typeof(short));
            List<KeyValuePair<string, string>> tables = TablesSql();
            foreach (KeyValuePair<string, string> table in tables)
            {
                foreach (Match fk in JetSql.FkClauseRx.Matches(table.Value))
                {
                    string pkTable = JetSql.Unquote(fk.Groups[3].Value);
                    string pkName = "PrimaryKey";
                    foreach (KeyValuePair<string, string> parent in tables)
                    {
                        if (string.Equals(parent.Key, pkTable, StringComparison.OrdinalIgnoreCase))
                        {
                            pkTable = parent.Key;
                            pkName = PrimaryKeyName(parent.Value);
                        }
                    }
                    string rules = fk.Groups[5].Value.ToUpperInvariant();
                    List<string> fkColumns = JetSql.SplitNames(fk.Groups[2].Value);
                    List<string> pkColumns = JetSql.SplitNames(fk.Groups[4].Value);
                    for (int i = 0; i < fkColumns.Count; i++)
                    {
                        result.Rows.Add(null, null, pkTable, pkColumns[i], null, null, table.Key, fkColumns[i], i + 1,
                            Rule(rules, "UPDATE"), Rule(rules, "DELETE"), pkName, JetSql.Unquote(fk.Groups[1].Value), (short)3);
                    }
                }
            }
            return result;
        }

        private static string Rule(string rules, string action)
        {
            Match m = Regex.Match(rules, @"ON\s+" + action + @"\s+(NO\s+ACTION|CASCADE|SET\s+NULL|SET\s+DEFAULT|RESTRICT)");
            return m.Success ? Regex.Replace(m.Groups[1].Value, @"\s+", " ") : "NO ACTION";
        }

        #endregion
    }
}
