using System;
using System.Collections.Generic;
using System.Text;

namespace Base_Lib.DB
{
	/// <summary>
	/// Provides strongly-typed collection of DatabaseTableInfo objects. The collection is sorted
	/// by Table Name and Schema.
	/// </summary>
	public class DatabaseTableInfosList
	{
	
		// *******************************************************************************************
		// Private and protected variables declarations
		// *******************************************************************************************
		protected SortedList<string, DatabaseTableInfo> _databaseTableInfos = 
			new SortedList<string,DatabaseTableInfo>(StringComparer.CurrentCultureIgnoreCase);
		
		// *******************************************************************************************
		// Constructors
		// *******************************************************************************************

		/// <summary>
		/// Creates new instance of DatabaseTableInfosList and sets capacity of the list to 20.
		/// </summary>
		public DatabaseTableInfosList() : this(20) { }

		/// <summary>
		/// Creates new instance of DatabaseTableInfosList.
		/// </summary>
		/// <param name="capacity">Initial capacity of the list.</param>
		public DatabaseTableInfosList(int capacity)
		{
			// The sorted list grows past this capacity on its own, so the value only presizes
			// storage; a negative value or one below the current count throws.
			_databaseTableInfos.Capacity = capacity;
		}

		// *******************************************************************************************
		// Public methods
		// *******************************************************************************************

		/// <summary>
		/// Returns true if databaseTableInfo with given tableName exists in this list and out parameter databaseTableInfo is not null.
		/// In this case the databaseTableInfo parameter also returns existing DatabaseTableInfo object.
		/// Returns false if databaseTableInfo is not found and databaseTableInfo parameter is null.
		/// </summary>
		/// <param name="tableName">Name of analyzed table object.</param>
		/// <param name="databaseTableInfo">DatabaseTableInfo object found in this list (can be null).</param>
		public bool TryGetValue(string tableName, out DatabaseTableInfo databaseTableInfo)
		{
			// A null schema gives a key with no schema part, so this finds only tables stored
			// without a schema.
			return TryGetValue(tableName, null, out databaseTableInfo);
		}

		/// <summary>
		/// Returns true if databaseTableInfo with given tableName and tableSchema exists in this list and out parameter
		/// databaseTableInfo is not null. In this case the databaseTableInfo parameter also returns existing DatabaseTableInfo object.
		/// Returns false if databaseTableInfo is not found and databaseTableInfo parameter is null.
		/// </summary>
		/// <param name="tableName">Name of analyzed table object.</param>
		/// <param name="tableSchema">Schema of analyzed table object (can be null).</param>
		/// <param name="databaseTableInfo">DatabaseTableInfo object found in this list.</param>
		public bool TryGetValue(string tableName, string tableSchema, out DatabaseTableInfo databaseTableInfo)
		{
			databaseTableInfo = null;
			// A null or empty tableName gives a null key, and a null key makes the sorted list
			// throw instead of returning false.
			string keyForLists = GenerateKeyUsedInLists(tableName, tableSchema);
			// The key folds case, trims spaces and adds the table-kind prefix, so lookups must
			// build it the same way Add does.
			return _databaseTableInfos.TryGetValue(keyForLists, out databaseTableInfo);
		}

		/// <summary>
		/// Adds new DatabaseTableInfo object to this list.
		/// </summary>
		/// <param name="databaseTableInfo">New database table info object.</param>
		public void Add(DatabaseTableInfo databaseTableInfo)
		{
			// Adding a second table whose name and schema map to the same key throws, since sorted
			// list keys are unique.
			string keyForLists = GenerateKeyUsedInLists(databaseTableInfo.TableName, databaseTableInfo.TableSchema);
			_databaseTableInfos.Add(keyForLists, databaseTableInfo);
		}

		/// <summary>
		/// Removes the existing DatabaseTableInfo object from this list.
		/// </summary>
		/// <param name="databaseTableInfo">The database table info to be removed from this list.</param>
		public void Remove(DatabaseTableInfo databaseTableInfo)
		{
			string keyForLists = GenerateKeyUsedInLists(databaseTableInfo.TableName, databaseTableInfo.TableSchema);
			// Removing a table that is not in the list does nothing; a table with no name gives a
			// null key, which throws.
			_databaseTableInfos.Remove(keyForLists);
		}

		/// <summary>
		/// Returns true if this object contains a DatabaseTableInfo object for a table name given as parameter.
		/// </summary>
		public bool ContainsTable(string tableName)
		{
			return ContainsTable(tableName, null);
		}

		/// <summary>
		/// Returns true if this object contains a DatabaseTableInfo object for a table name and table schema given as parameters.
		/// </summary>
		/// <param name="tableName">Analyzed table name.</param>
		/// <param name="tableSchema">Analyzed table schema name.</param>
		/// <returns></returns>
		public bool ContainsTable(string tableName, string tableSchema)
		{
			// Lookup is by exact key, so a table stored with a schema is not found here without
			// that same schema.
			string keyForLists = GenerateKeyUsedInLists(tableName, tableSchema);
			return _databaseTableInfos.ContainsKey(keyForLists);
		}

		/// <summary>
		/// In comparison to list.Contains method this function tries to find a DatabaseTableInfo object with table name equal
		/// to a tableName given as input (optionally enclosed in square brackets) and with a table type equal to searchedTableType.
		/// I.e. if I have table in database with name MyDbo.MyTable, then following table names given as input to this function
		/// will result in a DatabaseTableInfo object of table MyDbo.MyTable:
		///		- MyDbo.MyTable
		///		- [MyDbo].[MyTable]
		///		- MyTable
		///		- [MyTable]
		/// Only the first match will be returned.
		/// Results are not compatible if a function returns null.
		/// </summary>
		/// <param name="tableName">SchemaName.TableName or TableName string.</param>
		/// <param name="searchedTableType">Type of the searched table.</param>
		public DatabaseTableInfo GetFirstTableWithNameMatch(string tableName, DatabaseTableInfo.TableType searchedTableType)
		{
			// A null tableName throws here. Only the first dot splits schema from table, so
			// "a.b.c" gives schema "a" and table "b.c".
			tableName = tableName.Trim();
			string theSchema = null;
			string theTable = tableName;
			int i = tableName.IndexOf(".");
			// A leading dot (index 0) is not taken as a schema separator, so ".T" is matched as a
			// whole name.
			if (i > 0)
			{
				theSchema = tableName.Substring(0, i);
				theTable = tableName.Substring(i + 1);
			}

			// Values are walked in key order, so tables whose upper-cased name holds NORVOVIK are
			// tried before the rest and decide which match comes first.
			foreach (DatabaseTableInfo dti in this._databaseTableInfos.Values)
			{
				// Comparisons ignore case. The whole input is first tried against the bare and
				// bracketed table name; schema and table parts are compared only when a dot was
				// found, each either bare or in brackets.
				if (dti.TblType == searchedTableType &&
					(
						string.Compare(tableName, dti.TableName, true) == 0 ||
						string.Compare(tableName, string.Format("[{0}]", dti.TableName), true) == 0 ||
						(
							theSchema != null &&
						    (
								string.Compare(theSchema, dti.TableSchema, true) == 0 ||
								string.Compare(theSchema, string.Format("[{0}]", dti.TableSchema), true) == 0
							) &&
							(
								string.Compare(theTable, dti.TableName, true) == 0 ||
								string.Compare(theTable, string.Format("[{0}]", dti.TableName), true) == 0
							)
						)
					)
				)
				{
					return dti;
				}
			}
			return null;
		}

		// *******************************************************************************************
		// Properties
		// *******************************************************************************************

		/// <summary>
		/// Returns a list of all keys in a list of DatabaseTableInfo objects. Keys are strings
		/// constructed from a table name and table schema. Keys can be used to search for a 
		/// DatabaseTableInfo in this list.
		/// </summary>
		public IList<string> Keys
		{
			// This is a live view of the keys in sorted order, not a copy.
			get { return this._databaseTableInfos.Keys; }
		}

		/// <summary>
		/// Returns a list of DatabaseTableInfo objects.
		/// </summary>
		public IList<DatabaseTableInfo> Values
		{
			get { return this._databaseTableInfos.Values; }
		}

		/// <summary>
		/// Gets the number of items actually contained in the list instance.
		/// </summary>
		public int Count
		{
			get { return _databaseTableInfos.Count; }
		}

		/// <summary>
		/// Generates a list key from a table name and table schema strings.
		/// </summary>
		/// <param name="tableName">Input: Table name to analyze.</param>
		/// <param name="tableSchema">Input: Table schema can be null.</param>
		protected static string GenerateKeyUsedInLists(string tableName, string tableSchema)
		{
			// Callers get null for a missing name, which the sorted list will not accept as a key.
			if (tableName == null || tableName == string.Empty) return null;
			StringBuilder sb = new StringBuilder(100);

			//Put norvovik default tables at top and the rest of the tables to bottom.
			//This is necessary for sorting.
			if (tableName.Substring(0, 1) == " " || tableName.Substring(tableName.Length - 1, 1) == " ")
			{ tableName = tableName.Trim(); }
			// Upper-casing makes the key independent of case, and the list's case-insensitive
			// comparer also makes keys differing only in case equal.
			tableName = tableName.ToUpper();

			// 1a. Insert "0" for norvovik depository tables.
			if (tableName.Contains("NORVOVIK"))
			{
				// The "0" prefix sorts these tables before the "1" tables. Example: "
				// norvovik_users " with schema "dbo" gives "0_NORVOVIK_USERS.DBO"; "Orders" with
				// no schema gives "1_ORDERS".
				sb.Append("0");
			}
			else
			{
				// 1b. Insert "1" for user application tables.
				sb.Append("1");
			}

			// 2. Insert underline.
			sb.Append("_");

			// 3. Insert table name.
			sb.Append(tableName);

			// A schema of only spaces trims to empty and adds nothing, so it keys the same as a
			// null schema.
			if (tableSchema != null && tableSchema != string.Empty)
			{
				// Trim leading and ending spaces.
				if (tableSchema.Substring(0, 1) == " " || tableSchema.Substring(tableSchema.Length - 1, 1) == " ")
				{ tableSchema = tableSchema.Trim(); }

				// Only append schema name if it exists.
				if (tableSchema != string.Empty)
				{
					// 4. Append table schema.
					tableSchema = tableSchema.ToUpper();
					// Schema goes after the table name, so keys sort by table name first and
					// schema second.
					sb.Append(".");
					sb.Append(tableSchema);
				}
			}

			return sb.ToString();
		}

	}
}
