// Stand-in for the ADOX COM type library (Microsoft ADO Ext. for DDL and Security), which is not
// available here. Only the members that BelviVex calls (BelviVex.DB.HelperDBFunctions.RenameTables)
// exist: a catalog on an MS Access connection string whose tables are renamed by setting
// Table.Name. The rename is sent as SQL (ALTER TABLE old RENAME TO new) over a connection that
// Base_Lib's SpirolaDBConnection opens on the same connection string.
using System;
using System.Data.Common;
using Base_Lib.DB;
using SpirolaDataProviderBase.DB;

namespace ADOX
{
    public class Catalog
    {
        private string _connectionString;

        /// <summary>The connection string of the catalog's database; null detaches the catalog.</summary>
        public object ActiveConnection
        {
            get { return _connectionString; }
            set { _connectionString = (string)value; }
        }

        public void let_ActiveConnection(object connection)
        {
            ActiveConnection = connection;
        }

        public Tables Tables
        {
            get { return new Tables(this); }
        }

        internal void ExecuteNonQuery(string sql)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = _connectionString;
            DBConnectionOptions options = new DBConnectionOptions();
            options.ConnectionType = DBConnectionOptions.Connection_Type.MSAccess;
            options.DataSource = (string)builder["Data Source"];
            object value;
            if (builder.TryGetValue("Jet OLEDB:Database Password", out value)) options.MSAccessDBPassword = (string)value;
            if (builder.TryGetValue("User ID", out value)) options.UserName = (string)value;
            if (builder.TryGetValue("Password", out value)) options.Password = (string)value;

            DbConnection connection = new CatalogConnection(options).Connection;
            connection.Open();
            try
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>Makes the provider connection (not opened, no database validation) for the options.</summary>
        private class CatalogConnection : SpirolaDBConnection
        {
            public CatalogConnection(DBConnectionOptions options)
                : base(new MSAccess_DB_Info(options), DatabaseType.Unknown, true)
            {
            }
        }
    }

    public class Tables
    {
        private readonly Catalog _catalog;

        internal Tables(Catalog catalog)
        {
            _catalog = catalog;
        }

        public Table this[object item]
        {
            get { return new Table(_catalog, (string)item); }
        }
    }

    public class Table
    {
        private readonly Catalog _catalog;
        private string _name;

        internal Table(Catalog catalog, string name)
        {
            _catalog = catalog;
            _name = name;
        }

        /// <summary>Setting the name renames the table in the database.</summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _catalog.ExecuteNonQuery(String.Format("ALTER TABLE [{0}] RENAME TO [{1}]", _name, value));
                _name = value;
            }
        }
    }
}
