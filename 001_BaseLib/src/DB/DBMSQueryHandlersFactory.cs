/*
 * Builds one shared query handler per DBMSType in the static constructor and hands it out by type.
 */
using System;
using SpirolaDataProviderBase.DB;

namespace Base_Lib.DB
{
	/// <summary>
    /// Returns query handlers for supported DBMS types
	/// </summary>
	public class DBMSQueryHandlersFactory
    {
        #region class initializations

        protected static DBMSQueryHandler[] _dBMSQueryHandlers;

        static DBMSQueryHandlersFactory()
        {
            // The array is sized by the number of enum members and indexed by each member's
            // integer value. This relies on DBMSType being numbered from zero without gaps.
            _dBMSQueryHandlers = new DBMSQueryHandler[Enum.GetValues(typeof(DBMSType)).Length];
            _dBMSQueryHandlers[(int)DBMSType.Unknown        ] = new Unknown_DBMSQueryHandler()             ;
            _dBMSQueryHandlers[(int)DBMSType.MSAccess       ] = new MSAccess_DBMSQueryHandler()            ;
            _dBMSQueryHandlers[(int)DBMSType.MSSQLServer    ] = new MSSQLServer_DBMSQueryHandler()         ;
            _dBMSQueryHandlers[(int)DBMSType.Oracle         ] = new ODBC_Oracle_DBMSQueryHandler()         ;
            _dBMSQueryHandlers[(int)DBMSType.ODBC_InterSystemsCache] = new ODBC_InterSystemsCache_DBMSQueryHandler();
            _dBMSQueryHandlers[(int)DBMSType.ODBC_MSExcel   ] = new Excel_DBMSQueryHandler()               ;
            _dBMSQueryHandlers[(int)DBMSType.ODBC_Text      ] = new ODBC_Text_DBMSQueryHandler()           ;
            _dBMSQueryHandlers[(int)DBMSType.ODBC_SAS       ] = new ODBC_SAS_DBMSQueryHandler()            ;
        }

        #endregion

		/// <summary>
		/// Every call for a given type returns the same instance, so all callers share it.
		/// </summary>
		public static DBMSQueryHandler GetDBMSInfo(DBMSType dbmsType)
		{
            return _dBMSQueryHandlers[(int)dbmsType];
        }
	}
}
