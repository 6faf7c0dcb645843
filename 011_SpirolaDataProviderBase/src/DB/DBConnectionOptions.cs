using System;
using System.Data.Common;
using System.Data.Odbc;
using Microsoft.Win32;

namespace SpirolaDataProviderBase.DB
{
    /// <summary>
    /// What is needed to connect to one database: the connection type and its parameters, from
    /// which the connection string for that type's ADO.NET provider is built.
    /// </summary>
    public class DBConnectionOptions : ICloneable
    {
        /// <summary>
        /// Values run from 0 without gaps: the settings index a list by them.
        /// </summary>
        public enum Connection_Type { MSAccess, SqlServer, ODBC }

        public enum ODBC_DatasourceType { UserDSN, SystemDSN, Excel }

        /// <summary>
        /// TCP/IP is the one protocol the connection form offers.
        /// </summary>
        public enum NetworkProtocol { TCP_IP }

        public class Odbc_Driver_Info
        {
            public string DriverName { get; set; }
        }

        public Connection_Type ConnectionType { get; set; }
        public ODBC_DatasourceType OdbcDatasourceType { get; set; }
        public NetworkProtocol SqlConnNetworkProtocol { get; set; }
        public Odbc_Driver_Info OdbcDriverInfo { get; set; }
        /// <summary>
        /// The database file (MS Access), the server name (SQL Server) or the data source name (ODBC).
        /// </summary>
        public string DataSource { get; set; } = string.Empty;
        public string DatabaseName { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string MSAccessDBPassword { get; set; } = string.Empty;
        public bool UseSQLServerAuthentication { get; set; }
        public bool EncryptSQLServerConnection { get; set; }
        /// <summary>
        /// Set once the connection is open and its DBMS is known; null while it is not.
        /// </summary>
        public DBMSQueryHandler DbmsQueryHandler { get; set; }

        public string ConnectionString
        {
            get { return BuildConnectionString(true); }
        }

        /// <summary>
        /// The connection string without the login user name and password: the same database
        /// gives the same string whoever logs in.
        /// </summary>
        public string ConnStringWithoutUserId
        {
            get { return BuildConnectionString(false); }
        }

        protected string BuildConnectionString(bool withUserId)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder(ConnectionType == Connection_Type.ODBC);
            if (ConnectionType == Connection_Type.MSAccess)
            {
                builder["Provider"] = "Microsoft.Jet.OLEDB.4.0";
                builder["Data Source"] = DataSource;
                if (!string.IsNullOrEmpty(MSAccessDBPassword))
                    builder["Jet OLEDB:Database Password"] = MSAccessDBPassword;
                if (withUserId && !string.IsNullOrEmpty(UserName))
                {
                    builder["User ID"] = UserName;
                    builder["Password"] = Password;
                }
            }
            else if (ConnectionType == Connection_Type.SqlServer)
            {
                builder["Data Source"] = DataSource;
                builder["Initial Catalog"] = DatabaseName;
                if (!UseSQLServerAuthentication)
                    builder["Integrated Security"] = "SSPI";
                else if (withUserId)
                {
                    builder["User ID"] = UserName;
                    builder["Password"] = Password;
                }
                if (EncryptSQLServerConnection)
                    builder["Encrypt"] = "True";
                if (SqlConnNetworkProtocol == NetworkProtocol.TCP_IP)
                    builder["Network Library"] = "DBMSSOCN";
            }
            else
            {
                builder["DSN"] = DataSource;
                if (withUserId && !string.IsNullOrEmpty(UserName))
                {
                    builder["Uid"] = UserName;
                    builder["Pwd"] = Password;
                }
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// False when a parameter that the connection form requires for this type is empty.
        /// </summary>
        public bool HasRequiredParameters
        {
            get
            {
                if (string.IsNullOrEmpty(DataSource))
                    return false;
                if (ConnectionType == Connection_Type.SqlServer)
                    return !string.IsNullOrEmpty(DatabaseName) && (!UseSQLServerAuthentication || !string.IsNullOrEmpty(UserName));
                return true;
            }
        }

        /// <summary>
        /// Names the database for messages such as "Database connection to ... failed!".
        /// </summary>
        public string GetFriendlyDescription()
        {
            if (ConnectionType == Connection_Type.SqlServer)
                return string.Format("'{0}' on SQL Server '{1}'", DatabaseName, DataSource);
            if (ConnectionType == Connection_Type.ODBC)
                return string.Format("ODBC data source '{0}'", DataSource);
            return string.Format("'{0}'", DataSource);
        }

        /// <summary>
        /// Records the ODBC driver of the open connection: the driver name under which the data
        /// source is registered (e.g. "Microsoft Access Driver (*.mdb)"), or else the driver file
        /// the connection reports. Null for a connection that is not ODBC.
        /// </summary>
        public void InitODBCDriverInfoOfCurrConnection(DbConnection dbConnection)
        {
            OdbcConnection odbcConnection = dbConnection as OdbcConnection;
            if (odbcConnection == null)
            {
                OdbcDriverInfo = null;
                return;
            }
            RegistryKey root = OdbcDatasourceType == ODBC_DatasourceType.SystemDSN ? Registry.LocalMachine : Registry.CurrentUser;
            string driverName = Registry.GetValue(root.Name + @"\Software\ODBC\ODBC.INI\ODBC Data Sources", DataSource, null) as string;
            OdbcDriverInfo = new Odbc_Driver_Info { DriverName = driverName ?? odbcConnection.Driver };
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public void CopyFrom(DBConnectionOptions other)
        {
            ConnectionType = other.ConnectionType;
            OdbcDatasourceType = other.OdbcDatasourceType;
            SqlConnNetworkProtocol = other.SqlConnNetworkProtocol;
            OdbcDriverInfo = other.OdbcDriverInfo;
            DataSource = other.DataSource;
            DatabaseName = other.DatabaseName;
            UserName = other.UserName;
            Password = other.Password;
            MSAccessDBPassword = other.MSAccessDBPassword;
            UseSQLServerAuthentication = other.UseSQLServerAuthentication;
            EncryptSQLServerConnection = other.EncryptSQLServerConnection;
            DbmsQueryHandler = other.DbmsQueryHandler;
        }

        public static DBConnectionOptions CreateMSAccessDBConnOptions(string dataSource)
        {
            return CreateMSAccessDBConnOptions(string.Empty, string.Empty, dataSource, string.Empty);
        }

        public static DBConnectionOptions CreateMSAccessDBConnOptions(string userName, string password, string dataSource, string msAccessDBPassword)
        {
            return new DBConnectionOptions
            {
                ConnectionType = Connection_Type.MSAccess,
                UserName = userName,
                Password = password,
                DataSource = dataSource,
                MSAccessDBPassword = msAccessDBPassword
            };
        }

        public static DBConnectionOptions CreateSQLServerDBConnOptions(string userName, string password, string dataSource, string databaseName,
            bool useSQLServerAuthentication, bool encryptSQLServerConnection)
        {
            return new DBConnectionOptions
            {
                ConnectionType = Connection_Type.SqlServer,
                UserName = userName,
                Password = password,
                DataSource = dataSource,
                DatabaseName = databaseName,
                UseSQLServerAuthentication = useSQLServerAuthentication,
                EncryptSQLServerConnection = encryptSQLServerConnection
            };
        }

        public static DBConnectionOptions CreateOdbcDBConnOptions(string userName, string password, string dataSource, ODBC_DatasourceType odbcDatasourceType)
        {
            return new DBConnectionOptions
            {
                ConnectionType = Connection_Type.ODBC,
                UserName = userName,
                Password = password,
                DataSource = dataSource,
                OdbcDatasourceType = odbcDatasourceType
            };
        }
    }
}
