/*
 * Enumerations for database column types, three-state yes/no values, known database systems, and
 * bit-flag sets of schema objects and database operations.
 */
using System;

namespace Base_Lib.DB {
	#region DBDataType enum

	public enum DBDataType { Numeric, Date, Text, Boolean, YesNoUndefNumericType }
	public enum YesNoValue { No = 0, Yes = 1, Undefined = -1 }
	#endregion
	#region DBMSType enum

	public enum DBMSType { Unknown, MSAccess, MSSQLServer, Oracle,
		ODBC_InterSystemsCache, ODBC_MSExcel, ODBC_Text, ODBC_SAS }
	#endregion // DBMSType enum
	#region DatabaseObjectType enum

	[Flags]
	public enum DatabaseObjectType { Table = 1, ForeignKey = 2, Index = 4 };
	#endregion
	#region DatabaseOperationType enum

	[Flags]
	public enum DatabaseOperationType { NoDBOperation = 0,
		ConnectingToDB = 1, QueryingDB = 2, InsertingRecords = 4,
		UpdatingRecords = 8, DeletingRecords = 16,
		/// <summary>
		/// The composite flags add up as 4|8|16 = 28 for any write and 1|2|28 = 31 for every
		/// operation, so a test like (op &amp; ModifyingDBGeneral) != 0 matches any insert, update
		/// or delete.
		/// </summary>
		ModifyingDBGeneral = InsertingRecords | UpdatingRecords | DeletingRecords,
		DatabaseOperationGeneral = ConnectingToDB | QueryingDB | ModifyingDBGeneral,
	}
	#endregion
}
