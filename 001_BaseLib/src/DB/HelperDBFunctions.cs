/*
 * Static helpers that build SQL text, run it on a SpirolaDBConnection, read schema metadata and
 * turn values into SQL literals. Metadata comes from OLE DB schema rowsets, SQL Server catalog
 * views or ODBC GetSchema. Higher-level calls such as CreateDBObjectsInDBIfNeeded, DeleteColumn
 * and RemoveOrRenameColumnsInTable assemble statement strings, format values through ToDBValue and
 * pass the text to ExecSQLUpdateStatements, which wraps two or more statements in a transaction.
 * Each overload taking DBConnectionOptions opens its own connection, delegates to the connection
 * overload, reports failures through ExceptionProcessor and closes the connection in finally; the
 * connection overloads leave the connection's lifetime to the caller. Most schema paths use
 * MsAccess_Connection, so they need an OLE DB connection.
 */
using System;
using System.Data;
using System.Windows.Forms;

using System.Data.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using Base_Lib.Settings;
using Base_Lib.ExceptionHandling;
using SpirolaDataProviderBase.DB;

namespace Base_Lib.DB
{
	public class HelperDBFunctions
	{
		
		/// <summary>
		/// Writes a table to the console for debugging: a header line listing every column as
		/// name:ordinal, optionally with the CLR type name, then, if printRows, one line per row
		/// with each value followed by its ordinal. Example: a column Id at ordinal 0 of type Int32
		/// prints "Id:0(Int32)| ".
		/// </summary>
		public static void PrintTableInfo(DataTable dataTable, bool printRows, bool printColTypes)
		{
			Console.WriteLine("---<TABLE("+dataTable.TableName+")>---");

			DataColumn col;
			string colValueString;

			foreach (object colObj in dataTable.Columns)
			{
				col = (DataColumn) colObj;
				Console.Write(col.ColumnName +  ":" + col.Ordinal 
					+ (printColTypes ? "("+col.DataType.Name+")":"")+ "| ");
			}

			Console.Write(Environment.NewLine);

			if (printRows)
			{
				foreach (DataRow row in dataTable.Rows)
				{
					foreach (object colObj in dataTable.Columns)
					{
						col = (DataColumn) colObj;
						// IsNull catches DBNull, which would otherwise print as nothing, so the
						// word NULL keeps it apart from an empty string.
						colValueString = row.IsNull(col)? "NULL" : row[col].ToString();
						Console.Write(colValueString +  ":" + col.Ordinal + "|");
					}
					Console.Write(Environment.NewLine);
				}
			}

			Console.WriteLine("---</TABLE("+dataTable.TableName+")>---");
		}

		/// <summary>
		/// Return true if <paramref name="dataTable1"/> has all columns of <paramref name="dataTable2"/> 
		/// and vice versa. This used to determine if a dataset returned by the query translator has same strcture
		/// as cached dataset.
		/// </summary>
		public static bool DataTablesHaveSimilarSchemas(DataTable dataTable1, DataTable dataTable2)
		{
			// Different column counts can never match, and this check also lets both loops below
			// index the two tables with the same bound.
			if (dataTable1.Columns.Count != dataTable2.Columns.Count)
				return false;

			int numOfColumns = dataTable1.Columns.Count;
			// Keyed by column name, so Values come back in name order and the comparison does not
			// depend on column position: (Id, Name) and (Name, Id) both line up as Id, then Name.
			SortedList<string, DataColumn> sdc1 = new SortedList<string, DataColumn>(numOfColumns);
			SortedList<string, DataColumn> sdc2 = new SortedList<string, DataColumn>(numOfColumns);

			DataColumn col;
			for (int i=0; i<numOfColumns; i++)
			{
				col = dataTable1.Columns[i];
				sdc1.Add(col.ColumnName, col);				
				col = dataTable2.Columns[i];
				sdc2.Add(col.ColumnName, col);
			}

			for (int i=0; i<numOfColumns; i++)
			{
				DataColumn col1 = sdc1.Values[i];
				DataColumn col2 = sdc2.Values[i];
				// Pairs at the same sorted index must agree on name (ignoring case), nullability
				// and CLR type; MaxLength, defaults and ordinals are not compared.
				if (String.Compare(col1.ColumnName, col2.ColumnName, true) != 0 ||
					col1.AllowDBNull != col2.AllowDBNull ||
					col1.DataType != col2.DataType)
				{
					return false;
				}
			}

			// Primary keys are compared next; when both tables have one, the keys must have the
			// same length and the same column names.
			DataColumn[] key1 = dataTable1.PrimaryKey;
			DataColumn[] key2 = dataTable2.PrimaryKey; 

			if ( (key1 == null) != (key2 == null) )
				return false;

			if(key1 != null)
			{
				if (key1.Length != key2.Length)
					return false;


				// The sorted lists are reused for the key columns, so the table columns must be
				// cleared out first.
				sdc1.Clear();
				sdc2.Clear();

				for (int i=0; i<key1.Length; i++)
				{
					col = key1[i];
					sdc1.Add(col.ColumnName, col);				
					col = key2[i];
					sdc2.Add(col.ColumnName, col);
				}

				// Key columns are compared by name only and again in sorted order, so a key
				// declared as (B, A) matches (A, B); two empty keys pass, and the tables count as
				// similar.
				for (int i=0; i<key1.Length; i++)
				{
					string colNameInKey1 = sdc1.Keys[i];
					string colNameInKey2 = sdc2.Keys[i];
					if (String.Compare(colNameInKey1, colNameInKey2, true) != 0)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Convenience overload that treats the name as a plain table with no schema name and
		/// delegates to the DatabaseTableInfo overload.
		/// </summary>
		public static void RemoveOrRenameColumnsInTable(SpirolaDBConnection norvovikDBConnection,
			string tableName, IList<string> columnNames_Curr, IList<string> columnNames_New)
		{
			DatabaseTableInfo dbTableInfo = new DatabaseTableInfo(DatabaseTableInfo.TableType.Table, tableName, null);
			RemoveOrRenameColumnsInTable(norvovikDBConnection, dbTableInfo,
				columnNames_Curr, columnNames_New);
		}

		/// <summary>
		/// Removes columns in <paramref name="columnNames_Curr"/> (or renames them to <paramref name="columnNames_New"/>)
		/// in the table specified in the <paramref name="dbTableNameInfo"/> parameter.
		/// If a column does not exist in such table, it is ignored.
		/// </summary>
		public static void RemoveOrRenameColumnsInTable(SpirolaDBConnection norvovikDBConnection,
			DatabaseTableInfo dbTableNameInfo, 
			IList<string> columnNames_Curr, IList<string> columnNames_New)
		{
			const string ALTER_TABLE_STMT_PART_WITH_SPACE = "ALTER TABLE ";

			// FullTableName is both the key under which GetTablesSchemas stores the schema in the
			// DataSet and the table text used in the ALTER statements.
			string tableName = dbTableNameInfo.FullTableName;

			DataSet dataSet = new DataSet();
			// Loads only the column schema of this one table, with no rows, so the loop below can
			// tell which of the requested columns really exist.
			HelperDBFunctions.GetTablesSchemas(norvovikDBConnection, new DatabaseTableInfo[] { dbTableNameInfo }, null, ref dataSet);
			DataTable dataTable = dataSet.Tables[tableName];
			if (dataTable == null)
				return;

			StringBuilder statement;
			List<string> querySQLStmts = new List<string>(30);

			// Names in columnNames_Curr and columnNames_New are paired by index, and a name not
			// found in the table is skipped together with its pair. Example: Curr (A, X) and New
			// (B, Y) with only A present give the single statement ALTER TABLE T RENAME COLUMN A
			// TO B.
			for (int i = 0; i < columnNames_Curr.Count; i++)
			{
				string columnNameCurr = columnNames_Curr[i];
				if (dataTable.Columns[columnNameCurr] == null)
				{
					continue;
				}

				statement = new StringBuilder(1000);
				statement.Append(ALTER_TABLE_STMT_PART_WITH_SPACE);
				statement.Append(tableName);
				// A null rename list turns the whole call into a drop of every listed column that
				// exists.
				if (columnNames_New == null)
				{
					statement.Append(" DROP COLUMN ");
					statement.Append(columnNameCurr);
				}
				else
				{
					string columnNameNew = columnNames_New[i];
					statement.Append(" RENAME COLUMN ");
					statement.Append(columnNameCurr);
					statement.Append(" TO ");
					statement.Append(columnNameNew);
				}

				querySQLStmts.Add(statement.ToString());
			}

			// All statements are sent in one call, which runs them inside one transaction when
			// there are two or more, so either every change is applied or none is; an empty list
			// runs nothing.
			ExecSQLUpdateStatements(norvovikDBConnection, querySQLStmts);
		}

		/// <summary>
		/// Opens a connection and calls CreateDBObjectsInDBIfNeeded.
		/// </summary>
		public static bool CreateDBObjectsInDBIfNeeded(DBConnectionOptions dbConnectionOptions,
			SpirolaDBConnection.DatabaseType norvovikDatabaseType, 
			DataSet dataSet, bool checkIfObjectsExtstInDB, 
			DatabaseObjectType objectTypesToCreate, InsertRecordsOptions insertRecordsOptions)
		{
			// Declared outside try so that catch can pass it to the error processor and finally
			// can close it, even when opening failed and it is still null.
			SpirolaDBConnection norvovikDBConnection = null;
			try
			{
				norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(
					dbConnectionOptions, 
					norvovikDatabaseType,
					true, false);

				CreateDBObjectsInDBIfNeeded(norvovikDBConnection, dataSet, 
					checkIfObjectsExtstInDB, 
					objectTypesToCreate,
					insertRecordsOptions);

				// true only when the whole create step finished; any exception is handed to
				// ExceptionProcessor and reported as false.
				return true;
			}
			catch (Exception exc)
			{
				ExceptionProcessor.ProcessDBOperationError(norvovikDBConnection,
					DatabaseOperationType.QueryingDB, 
					exc, false);

				return false;
			}
			finally
			{
				SpirolaDBConnection.CloseConnection(
					norvovikDBConnection);
			}
		}


		/// <summary>
		/// This method will not really create any objects if they already exists. But to check for objects' existence
		/// passing true for checkIfObjectsExtstInDB is required.
		/// </summary>
		public static void CreateDBObjectsInDBIfNeeded(
			SpirolaDBConnection norvovikDBConnection,
			DataSet dataSet, bool checkIfObjectsExtstInDB, 
			DatabaseObjectType objectTypesToCreate)
		{
			// Uses InsertRecordsOnlyIfTableWasCreated, so rows are copied only into tables that
			// this call creates.
			CreateDBObjectsInDBIfNeeded(norvovikDBConnection, dataSet,
				checkIfObjectsExtstInDB, objectTypesToCreate, InsertRecordsOptions.InsertRecordsOnlyIfTableWasCreated);
		}

		public enum InsertRecordsOptions
		{
			/// <summary>
			/// Does not insert records.
			/// </summary>
			NoInsertingOfRecords,

			/// <summary>
			/// Dataset rows are inserted only into a table created during the same call; an
			/// existing table keeps its data untouched.
			/// </summary>
			InsertRecordsOnlyIfTableWasCreated,

			/// <summary>
			/// An existing table is emptied with DELETE before the dataset rows are inserted; a
			/// newly created table is simply filled.
			/// </summary>
			InsertRecordsWithDeletingCurrRecords,
			/// <summary>
			/// Dataset rows are inserted into existing tables too, after the records already there.
			/// </summary>
			AppendRecordsToCurrRecords
		}


		/// <summary>
		/// Brings the database in line with the dataset in two passes. Pass 0 creates missing
		/// tables, adds missing columns and optionally copies rows; pass 1 creates foreign keys
		/// from the dataset's relations. Tables come first so every table a constraint names
		/// already exists. With checkIfObjectsExtstInDB false, every table is created and every
		/// relation added without looking at the database. Each statement or batch runs at once, so
		/// a failure on a later table leaves earlier changes in place.
		/// </summary>
		public static void CreateDBObjectsInDBIfNeeded(SpirolaDBConnection norvovikDBConnection,
			DataSet dataSet, bool checkIfObjectsExtstInDB, 
			DatabaseObjectType objectTypesToCreate, InsertRecordsOptions insertRecordsOptions)
		{
			DataTable dbTablesSchemaTable = null;
			DataTable dbForeignKeysSchemaTable = null;

			StringBuilder querySQLStmtBldr;
			// The pass range follows the requested flags: Table only gives 0..0, ForeignKey only
			// gives 1..1, both give 0..1, and neither gives start 1 and end 0, so the loop does
			// not run.
			int startPass = 0;
			int endPass = 1;

			if ((objectTypesToCreate & DatabaseObjectType.Table) != DatabaseObjectType.Table)
				startPass = 1;

			if ((objectTypesToCreate & DatabaseObjectType.ForeignKey) != DatabaseObjectType.ForeignKey)
				endPass = 0;

			for (int pass = startPass; pass <= endPass; pass++)
			{
				DatabaseObjectType currentDatabaseObjectTypeToCreate;
				if (pass == 0)
				{
					currentDatabaseObjectTypeToCreate = DatabaseObjectType.Table;
					// The existence check reads the OLE DB Tables rowset restricted to type TABLE
					// through MsAccess_Connection; it is fetched once per pass and reused for
					// every dataset table.
					if (checkIfObjectsExtstInDB)
						dbTablesSchemaTable = 
							norvovikDBConnection.MsAccess_Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
							new object[] {null, null, null, "TABLE"});
					
				}
				else
				{
					currentDatabaseObjectTypeToCreate = DatabaseObjectType.ForeignKey;
					// All foreign keys in the database are read once here and then searched per
					// relation.
					if (checkIfObjectsExtstInDB)
                        dbForeignKeysSchemaTable = GetAllForeingKeysSchemaTable(norvovikDBConnection);
				}



				DataRow[] rows;
				// Reused for every dataset table in this pass; each table clears it before adding
				// its own statements.
				List<string> querySQLStmts = new List<string>(10);



				foreach (DataTable dataSetTable in dataSet.Tables)
				{
					if (currentDatabaseObjectTypeToCreate == DatabaseObjectType.Table)
					{
						StringBuilder primaryKeyStmtBldr = null;


						/// create table or check if it exists
						bool createTable = true;
						if (checkIfObjectsExtstInDB)
						{
							// The filter looks for an exact TABLE_NAME; exactly one matching row
							// means the table exists, and then only missing columns are added.
							rows = dbTablesSchemaTable.Select(
								string.Format("TABLE_NAME='{0}'", dataSetTable.TableName));

							if (rows != null && rows.Length == 1)
								createTable = false;
						}

						querySQLStmts.Clear();

						if (createTable)
						{
							querySQLStmtBldr = new StringBuilder(5000);

							/// get primary key if defined
							if (dataSetTable.PrimaryKey != null && dataSetTable.PrimaryKey.Length > 0)
							{
								// Builds the clause ", CONSTRAINT <table>_PK PRIMARY KEY(col1,
								// col2)", which is appended after the last column definition.
								// Example: table Orders keyed on Id gives ", CONSTRAINT Orders_PK
								// PRIMARY KEY(Id)".
								primaryKeyStmtBldr = new StringBuilder(1000);

								primaryKeyStmtBldr.Append(", CONSTRAINT ");
								primaryKeyStmtBldr.Append(dataSetTable.TableName);
								primaryKeyStmtBldr.Append("_PK PRIMARY KEY(");

								for (int i = 0; i < dataSetTable.PrimaryKey.Length; i++)
								{
									DataColumn colForPrimaryKey = dataSetTable.PrimaryKey[i];
									if (i > 0)
										primaryKeyStmtBldr.Append(", ");
									primaryKeyStmtBldr.Append(colForPrimaryKey.ColumnName);
								}
								primaryKeyStmtBldr.Append(")");
							}


							// The table name is bracketed, and each column definition comes from
							// GenerateColumnTypeInfoToTableCreateModifSQL. Example: Id (Int32, no
							// nulls) and Note (String, MaxLength 50) give CREATE TABLE [Orders] (
							// [Id] LONG NOT NULL , [Note] CHAR(50) ...), with the key clause
							// before the closing parenthesis.
							querySQLStmtBldr.Append("CREATE TABLE [");
							querySQLStmtBldr.Append(dataSetTable.TableName);
							querySQLStmtBldr.Append("] (");

							for (int i = 0; i < dataSetTable.Columns.Count; i++)
							{
								DataColumn colInDataSet = dataSetTable.Columns[i];
								if (i > 0)
									querySQLStmtBldr.Append(", ");

								querySQLStmtBldr.Append(
									GenerateColumnTypeInfoToTableCreateModifSQL(colInDataSet.ColumnName, colInDataSet.DataType,
									colInDataSet.MaxLength,
									colInDataSet.AllowDBNull));
							}

							/// insert primary key statement
							if (primaryKeyStmtBldr != null)
								querySQLStmtBldr.Append(primaryKeyStmtBldr.ToString());

							querySQLStmtBldr.Append(")");

							querySQLStmts.Add(querySQLStmtBldr.ToString());

							HelperDBFunctions.ExecSQLUpdateStatements(
								norvovikDBConnection,
								querySQLStmts);
						}
						else
						{
							// One fetched row is enough to learn the current column set of the
							// database table, whose columns are then matched by name with the
							// dataset's.
							DataTable dbSchemaTable = HelperDBFunctions.GetDataTable(norvovikDBConnection, 
								CommandType.Text,
								string.Format("SELECT TOP 1 * FROM {0}", dataSetTable.TableName));



							for (int i = 0; i < dataSetTable.Columns.Count; i++)
							{

								DataColumn colInDataSet = dataSetTable.Columns[i];

								// Only columns absent from the database get an ALTER TABLE ...
								// ADD. Existing columns keep their database type and nullability
								// even if the dataset differs, and database columns missing from
								// the dataset are left alone.
								if (dbSchemaTable.Columns[colInDataSet.ColumnName] == null)
								{

									querySQLStmtBldr = new StringBuilder(5000);
									querySQLStmtBldr.Append("ALTER TABLE ");
									querySQLStmtBldr.Append(dataSetTable.TableName);
									querySQLStmtBldr.Append(" ADD ");

									querySQLStmtBldr.Append(HelperDBFunctions.GenerateColumnTypeInfoToTableCreateModifSQL(
										colInDataSet.ColumnName, colInDataSet.DataType,
										colInDataSet.MaxLength,
										colInDataSet.AllowDBNull));

									querySQLStmts.Add(querySQLStmtBldr.ToString());
								}
							}

							// All ADD statements for one table run together, inside one
							// transaction when there are several.
							if (querySQLStmts.Count > 0)
								HelperDBFunctions.ExecSQLUpdateStatements(
									norvovikDBConnection,
									querySQLStmts);
						}

						// insert records
						if (dataSetTable.Rows.Count > 0 && insertRecordsOptions != InsertRecordsOptions.NoInsertingOfRecords
							&& (createTable || insertRecordsOptions != InsertRecordsOptions.InsertRecordsOnlyIfTableWasCreated))
						{
							// Example of the condition above: an existing table with
							// AppendRecordsToCurrRecords gets its rows inserted, while the same
							// table with InsertRecordsOnlyIfTableWasCreated gets none. Deletion
							// applies only to a table that existed before this call.
							bool deleteDBTableRecords = false;
							if (!createTable && insertRecordsOptions == InsertRecordsOptions.InsertRecordsWithDeletingCurrRecords)
							{
								deleteDBTableRecords = true;
							}


							// Rows are written one INSERT at a time under the dataset table's own
							// name.
							SaveTableRecordsToDB(norvovikDBConnection, dataSetTable,
								dataSetTable.TableName, deleteDBTableRecords);
						}
					}
					else // foreign keys
					{

						// ParentRelations holds the relations in which this table is the child, so
						// each foreign key is emitted once, on the table that carries it.
						// Relations that are not NorvovikDataRelation instances are skipped.
						foreach (DataRelation relationInDataset in dataSetTable.ParentRelations)
						{
							NorvovikDataRelation dataRelation = relationInDataset as NorvovikDataRelation;
							if (dataRelation == null)
								continue;

							bool createForeingKey = true;

							DataTable childTable = dataRelation.ChildTable;
							DataTable parentTable = dataRelation.ParentTable;

							DataColumn[] childColumns = dataRelation.ChildColumns;
							DataColumn[] parentColumns = dataRelation.ParentColumns;

							/// check if foreign key already exists
							if (checkIfObjectsExtstInDB)
							{
								// The existence test uses only the first column pair of the
								// relation, so a multi-column key counts as present when some
								// database key joins the same tables on that first pair.
								List<ForeignKeyInfo> validForeignKeys = FindForeingKeys(
									dbForeignKeysSchemaTable, 
									childTable.TableName,
									parentTable.TableName,
									childColumns[0].ColumnName,  
									parentColumns[0].ColumnName);

		   						if (validForeignKeys != null && validForeignKeys.Count > 0)
									createForeingKey = false;
							}

							if (!createForeingKey)
								continue;

							querySQLStmtBldr = new StringBuilder(1000);
							StringBuilder childColumnsStr = new StringBuilder(2000);
							StringBuilder parentColumnsStr = new StringBuilder(2000);

							// The builder names are crossed: childColumnsStr gathers parent column
							// names and parentColumnsStr gathers child column names. As a result,
							// FOREIGN KEY lists the child's columns and REFERENCES lists the
							// parent's, paired by index.
							for (int j = 0; j < childColumns.Length; j++)
							{
								if (j > 0)
								{
									childColumnsStr.Append(", ");
									parentColumnsStr.Append(", ");
								}
								childColumnsStr.Append(parentColumns[j].ColumnName);
								parentColumnsStr.Append(childColumns[j].ColumnName);
							}

							// Example: relation FK_1 from Customers.Id to Orders.CustomerId with
							// Cascade rules gives ALTER TABLE [Orders] ADD CONSTRAINT [FK_1]
							// FOREIGN KEY (CustomerId) REFERENCES [Customers] (Id) on update
							// cascade on delete cascade.
							querySQLStmtBldr.Append("ALTER TABLE [");
							querySQLStmtBldr.Append(childTable.TableName);
							querySQLStmtBldr.Append("] ");
							querySQLStmtBldr.Append(" ADD CONSTRAINT [");
							querySQLStmtBldr.Append(dataRelation.RelationName);
							querySQLStmtBldr.Append("] FOREIGN KEY (");
							querySQLStmtBldr.Append(parentColumnsStr.ToString());
							querySQLStmtBldr.Append(") REFERENCES ");
							querySQLStmtBldr.Append("[");
							querySQLStmtBldr.Append(parentTable.TableName);
							querySQLStmtBldr.Append("] (");
							querySQLStmtBldr.Append(childColumnsStr.ToString());
							querySQLStmtBldr.Append(")");
							querySQLStmtBldr.Append(" on update");
							// Rule.None maps to no action; every other rule, including SetNull and
							// SetDefault, is written as cascade.
							if (dataRelation.UpdateRule == Rule.None)
								querySQLStmtBldr.Append(" no action ");
							else
								querySQLStmtBldr.Append(" cascade ");

							querySQLStmtBldr.Append("on delete ");
							if (dataRelation.DeleteRule == Rule.None)
								querySQLStmtBldr.Append(" no action ");
							else
								querySQLStmtBldr.Append(" cascade ");

							// Each foreign key runs on its own, so one failing constraint does not
							// roll back those already added.
							querySQLStmts.Clear();
							querySQLStmts.Add(querySQLStmtBldr.ToString());
							HelperDBFunctions.ExecSQLUpdateStatements(
								norvovikDBConnection,
								querySQLStmts);
						}
					}
				}
			}

			return;
		}

		/// <summary>
		/// Turns a column into the text of one column definition, used both in CREATE TABLE and in
		/// ALTER TABLE ADD. The text is a bracketed name, the SQL type chosen from the CLR type,
		/// and NOT NULL when nulls are not allowed. Example: ("Price", DecimalType, -1, false)
		/// gives " [Price] DECIMAL(20,0)  NOT NULL ". A type not in the list returns null.
		/// </summary>
		protected static string GenerateColumnTypeInfoToTableCreateModifSQL(string columnName, Type columnDataType,
			int maxLen, bool allowsNull)
		{
			StringBuilder statementBldr = new StringBuilder(200);

			// column name
			statementBldr.Append(" [");
			statementBldr.Append(columnName);
			statementBldr.Append("]");

			if (columnDataType == NorvovikDataTypes.StringType)
			{
				// Strings of 1 to 250 characters become fixed CHAR(n); an unlimited MaxLength such
				// as -1, or a longer one, falls back to MEMO.
				if (maxLen > 0 && maxLen <= 250)
				{
					statementBldr.Append(" CHAR(");
					statementBldr.Append(maxLen);
					statementBldr.Append(")");
				}
				else
					statementBldr.Append(" MEMO "); // memo type cannot be part of primary key but supports up to 65535 bytes
			}
			else if (columnDataType == NorvovikDataTypes.DecimalType)
				statementBldr.Append(" DECIMAL(20,0) ");
			else if (columnDataType == NorvovikDataTypes.IntType)
				statementBldr.Append(" LONG ");
			else if (columnDataType == NorvovikDataTypes.ShortIntType)
				statementBldr.Append(" SHORT ");
			else if (columnDataType == NorvovikDataTypes.ByteType)
				statementBldr.Append(" BYTE ");
			else if (columnDataType == NorvovikDataTypes.DoubleType)
				statementBldr.Append(" DOUBLE ");
			else if (columnDataType == NorvovikDataTypes.FloatType)
				statementBldr.Append(" SINGLE ");
			else if (columnDataType == NorvovikDataTypes.DateType)
				statementBldr.Append(" DATETIME ");
			else if (columnDataType == NorvovikDataTypes.BooleanType)
				statementBldr.Append(" BIT ");
            else if (columnDataType == NorvovikDataTypes.OleObject)
                statementBldr.Append("OLEOBJECT");
			else
				return null;

			if (!allowsNull)
				statementBldr.Append(" NOT NULL ");

			return statementBldr.ToString();
		}

		/// <summary>
		/// Foreign key is added to <paramref name="foreignKeyTable"/> and <paramref name="primaryKeyTable"/> is 
		/// set as a parent table.
		/// </summary>
		public static NorvovikDataRelation CreateRelationInForeignKeyTable(DataTable foreignKeyTable, DataTable primaryKeyTable,
			string foreignKeyColumnName, string primaryKeyColumnName)
		{
			// Defaults both the update rule and the delete rule to Cascade.
			return CreateRelationInForeignKeyTable(foreignKeyTable, primaryKeyTable,
				foreignKeyColumnName, primaryKeyColumnName, Rule.Cascade, Rule.Cascade);
		}

		/// <summary>
		/// Foreign key is added to <paramref name="foreignKeyTable"/> and <paramref name="primaryKeyTable"/> is 
		/// set as a parent table.
		/// </summary>
		public static NorvovikDataRelation CreateRelationInForeignKeyTable(DataTable foreignKeyTable, DataTable primaryKeyTable,
			string foreignKeyColumnName, string primaryKeyColumnName, Rule updateRecordRule, Rule deleteRecordRule)
		{
			// Without a parent table no relation is created, and null is returned.
			if (primaryKeyTable == null)
				return null;

			DataColumn primaryKeyCol = primaryKeyTable.Columns[primaryKeyColumnName];
			DataColumn foreignKeyCol = foreignKeyTable.Columns[foreignKeyColumnName];

			// The relation gets a generated name with an FK_ prefix; CreateDBObjectsInDBIfNeeded
			// later uses that name as the constraint name.
			NorvovikDataRelation relToAdd = new NorvovikDataRelation(string.Format("FK_{0}", HelperFunctions.GenerateID()),
				primaryKeyCol, foreignKeyCol, false, updateRecordRule, deleteRecordRule);
			// Registered on the child table's ParentRelations, which is where the foreign-key pass
			// of CreateDBObjectsInDBIfNeeded looks for it.
			foreignKeyTable.ParentRelations.Add(relToAdd);

			return relToAdd;
		}

		/// <summary>
		/// Modifications of the output are not effective on the results of this method.
		/// </summary>
		public static List<TableIndex> GetTableIndexes(SpirolaDBConnection norvovikDBConnection,
			string filteredTableName, string filteredColumnName)
		{
			// Reads the OLE DB Indexes rowset, which has one row per index column, and returns one
			// TableIndex per row that passes the filters; a two-column index therefore appears
			// twice, once per column. Null filters match everything, and names are compared
			// ignoring case.
			List<TableIndex> resultIndexes = new List<TableIndex>(20);

			DataTable tablesSchemaTable = norvovikDBConnection.MsAccess_Connection.GetOleDbSchemaTable(
				OleDbSchemaGuid.Indexes, null);

			string tableNameInRow;
			string colNameInRow;
			TableIndex tableIndex2;
			foreach(DataRow row in tablesSchemaTable.Rows)
			{
				tableNameInRow = row["TABLE_NAME"].ToString();
				colNameInRow = row["COLUMN_NAME"].ToString();

				// && binds before ||, so a row is skipped when a given table filter differs or a
				// given column filter differs.
				if(filteredTableName != null && String.Compare(tableNameInRow, filteredTableName, true) != 0
					|| filteredColumnName != null && String.Compare(colNameInRow, filteredColumnName, true) != 0)
				{
					// named param not matching
					continue;
				}


				tableIndex2 = new TableIndex(row["INDEX_NAME"].ToString(),
					tableNameInRow, colNameInRow);
				resultIndexes.Add(tableIndex2);

				// Flags and fill factor are set only when the rowset has a value; otherwise
				// TableIndex keeps its own defaults.
				if (!row.IsNull("UNIQUE"))
					tableIndex2.IsUniqueIndex =  Boolean.Parse(row["UNIQUE"].ToString());

				if (!row.IsNull("PRIMARY_KEY"))
					tableIndex2.IsPrimaryKey = Boolean.Parse(row["PRIMARY_KEY"].ToString());

				if (!row.IsNull("CLUSTERED"))
					tableIndex2.IsClustered = Boolean.Parse(row["CLUSTERED"].ToString());

				if (!row.IsNull("FILL_FACTOR"))
					tableIndex2.FillFactor = Double.Parse(row["FILL_FACTOR"].ToString());
			}

			return resultIndexes;
		}

		/// <summary>
		/// Returns the unrestricted OLE DB Foreign_Keys rowset, with one row per column pair of
		/// every foreign key; FindForeingKeys and DeleteAllTables read its FK_NAME, table and
		/// column fields.
		/// </summary>
		public static DataTable GetAllForeingKeysSchemaTable(SpirolaDBConnection norvovikDBConnection)
		{
			return norvovikDBConnection.MsAccess_Connection.GetOleDbSchemaTable(
				OleDbSchemaGuid.Foreign_Keys, null);
		}

		public static List<ForeignKeyInfo> FindForeingKeys(SpirolaDBConnection norvovikDBConnection,
			string foreignKeyTableName, string primaryKeyTableName,
			string foreignKeyColumnName, string primaryKeyColumnName)
		{
			// Reads the whole rowset on every call; callers that search repeatedly can fetch it
			// once and use the DataTable overload, as CreateDBObjectsInDBIfNeeded does.
			DataTable allForeingKeysSchemaTable = GetAllForeingKeysSchemaTable(norvovikDBConnection);
			return FindForeingKeys(allForeingKeysSchemaTable, foreignKeyTableName, primaryKeyTableName,
				foreignKeyColumnName, primaryKeyColumnName);
		}

		/// <summary>
		/// The search results are constained to a table specified by <paramref name="primaryKeyTableName"/>
		/// (if <paramref name="foreignKeyTableName"/> is set to null)
		/// or to table specified by <paramref name="foreignKeyTableName"/>
		/// (if <paramref name="primaryKeyTableName"/> is set to null). If both params are set to null/empty
		/// strings the returned results are not constrained to any specific table.
		/// </summary>
		public static List<ForeignKeyInfo> FindForeingKeys(DataTable allForeingKeysSchemaTable,
			string foreignKeyTableName, string primaryKeyTableName,
			string foreignKeyColumnName, string primaryKeyColumnName)
		{
			List<ForeignKeyInfo> resultKeysInfo = null;
			// A missing rowset yields an empty list, so callers can iterate the result without
			// checking for null.
			if (allForeingKeysSchemaTable == null)
				return new List<ForeignKeyInfo>(0);

			StringBuilder selectStmt = new StringBuilder(2000);
			int paramCount = 0;
			string paramName;
			string paramValueStr;

			/// define command with search parameter names
			// PK-Table-Name, FK-Table-Name, PK-Column-Name, FK-Column-Name
			for (int i = 0; i < 4; i++)
			{
				// Each of the four positions adds one equality test, and only when its argument is
				// non-empty; the tests are joined with AND.
				paramName = null;
				paramValueStr = null;
				if (i == 0)
				{
					if (primaryKeyTableName != null && primaryKeyTableName.Length > 0)
					{
						paramName = "PK_TABLE_NAME";
						paramValueStr = primaryKeyTableName;						
					}
				}
				else if (i == 1)
				{
					if (foreignKeyTableName != null && foreignKeyTableName.Length > 0)
					{
						paramName = "FK_TABLE_NAME";
						paramValueStr = foreignKeyTableName;						
					}
				}
				else if (i == 2)
				{
					if (primaryKeyColumnName != null && primaryKeyColumnName.Length > 0)
					{
						paramName = "PK_COLUMN_NAME";
						paramValueStr = primaryKeyColumnName;
					}
				}
				else if (i == 3)
				{
					if (foreignKeyColumnName != null && foreignKeyColumnName.Length > 0)
					{
						paramName = "FK_COLUMN_NAME";
						paramValueStr = foreignKeyColumnName;
					}
				}

				if (paramName != null)
				{
					if (paramCount > 0)
						selectStmt.Append(" AND ");

					selectStmt.Append(paramName);
					selectStmt.Append("='");
					selectStmt.Append(paramValueStr);
					selectStmt.Append("'");
					paramCount++;
				}
			}

			// Example: foreign key table Orders and foreign key column CustomerId give the filter
			// FK_TABLE_NAME='Orders' AND FK_COLUMN_NAME='CustomerId'. With every argument null or
			// empty, the filter is empty and Select returns all rows.
			DataRow[] rows = allForeingKeysSchemaTable.Select(selectStmt.ToString());

			resultKeysInfo = new List<ForeignKeyInfo>(rows.Length);
			foreach(DataRow row in rows)
			{
				// Every rowset row becomes its own ForeignKeyInfo with a single column pair, so a
				// key over two columns comes back as two entries sharing one FK_NAME.
				resultKeysInfo.Add(
					new ForeignKeyInfo(row["FK_NAME"].ToString(),
					row["PK_TABLE_NAME"].ToString(),
					row["FK_TABLE_NAME"].ToString(),
					new string[] { row["PK_COLUMN_NAME"].ToString() },
					new string[] { row["FK_COLUMN_NAME"].ToString() }
					));
			}

			return resultKeysInfo;
		}

		/// <summary>
		/// Drops a column together with what depends on it. Foreign keys that reference the column,
		/// foreign keys defined on it and its indexes are removed first, so no constraint or index
		/// still uses the column when ALTER TABLE DROP COLUMN runs.
		/// </summary>
		public static void DeleteColumn(SpirolaDBConnection norvovikDBConnection,
			string tableName, string columnName)
		{
			DataTable dbSchemaTable = HelperDBFunctions.GetDataTable(norvovikDBConnection, 
				CommandType.Text,
				string.Format("SELECT TOP 1 * FROM {0} ", tableName));

			// A column that does not exist is ignored; DataColumnCollection.Contains compares
			// names ignoring case.
			if (!dbSchemaTable.Columns.Contains(columnName))
				return;


			// The argument order is (foreign key table, primary key table, foreign key column,
			// primary key column). This call finds keys in other tables that reference this
			// column; the next call finds keys held by this table's column.
			DeleteForeignKeys(norvovikDBConnection, null, tableName, null, columnName);
			DeleteForeignKeys(norvovikDBConnection, tableName, null, columnName, null);

			DeleteIndexes(norvovikDBConnection, tableName, columnName);

			HelperDBFunctions.ExecSQLUpdateStatements(norvovikDBConnection,
				new string[] { string.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]", tableName, columnName ) });

		}

		/// <summary>
		/// Drops every index covering the given column of the given table through ALTER TABLE ...
		/// DROP CONSTRAINT [name]. Both names are required, and they are passed to GetTableIndexes
		/// as filters.
		/// </summary>
		public static void DeleteIndexes(SpirolaDBConnection norvovikDBConnection, string tableName, string columnName)
		{
			if (tableName == null || columnName == null)
			{
				ExceptionProcessor.ThrowTalmerixException(
					"No tableName or columnName is passed in call to method Base_Lib.DB.HelperDBFunctions.DeleteIndexes(SpirolaDBConnection norvovikDBConnection, string tableName, string columnName)");
			}

			List<TableIndex> indexes = HelperDBFunctions.GetTableIndexes(
				norvovikDBConnection,
				tableName, columnName);

			// GetTableIndexes always returns a list, so an empty list simply means there is
			// nothing to drop.
			if (indexes == null || indexes.Count == 0)
				return;

			StringBuilder indexesToDeleteStr;

			List<string> querySQLStmts = new List<string>(indexes.Count);

			foreach(TableIndex index in indexes)
			{
				indexesToDeleteStr = new StringBuilder(2000);
				indexesToDeleteStr.Append("ALTER TABLE ");
				indexesToDeleteStr.Append(index.TableName);
				indexesToDeleteStr.Append(" DROP CONSTRAINT [");
				indexesToDeleteStr.Append(index.IndexName);
				indexesToDeleteStr.Append("] ");


				querySQLStmts.Add(indexesToDeleteStr.ToString());
			}

			// All drops run together, inside one transaction when there are two or more.
			HelperDBFunctions.ExecSQLUpdateStatements(norvovikDBConnection, querySQLStmts);

		}

		/// <summary>
		/// Finds matching keys through FindForeingKeys, where null or empty arguments act as
		/// wildcards, and drops each one by its FK_NAME on the table that holds it.
		/// </summary>
		public static void DeleteForeignKeys(SpirolaDBConnection norvovikDBConnection,
			string foreignKeyTableName, string primaryKeyTableName,
			string foreignKeyColumnName, string primaryKeyColumnName)
		{
			/// delete foreign keys - constrain name
			List<ForeignKeyInfo> foreignKeys = FindForeingKeys(norvovikDBConnection,
				foreignKeyTableName, primaryKeyTableName,
				foreignKeyColumnName, primaryKeyColumnName);

			StringBuilder foreignKeyConstrainsToDeleteStr;
			List<string> querySQLStmts = null;

			querySQLStmts = new List<string>(foreignKeys.Count);

			foreach(ForeignKeyInfo foreignKey in foreignKeys)
			{
				foreignKeyConstrainsToDeleteStr = new StringBuilder(2000);
				foreignKeyConstrainsToDeleteStr.Append("ALTER TABLE ");
				foreignKeyConstrainsToDeleteStr.Append(foreignKey.ForeignKeyTableName);
				foreignKeyConstrainsToDeleteStr.Append(" DROP CONSTRAINT [");
				foreignKeyConstrainsToDeleteStr.Append(foreignKey.ForeignKeyName);
				foreignKeyConstrainsToDeleteStr.Append("]");

				querySQLStmts.Add(foreignKeyConstrainsToDeleteStr.ToString());
			}

			// When no key matches, no statement is sent at all.
			if (querySQLStmts.Count > 0)
				HelperDBFunctions.ExecSQLUpdateStatements(
					norvovikDBConnection,
					querySQLStmts);
		}

		/// <summary>
		/// Copies every row of savedTable into tableNameInDB with one INSERT per row, optionally
		/// after deleting all existing rows. The column list and each column's DBDataType are
		/// worked out while handling row 0 and reused for later rows, so every row uses the same
		/// columns in the same order. ToDBValue turns the values into SQL literals.
		/// </summary>
		public static void SaveTableRecordsToDB(SpirolaDBConnection norvovikDBConnection,
			DataTable savedTable, string tableNameInDB, bool deleteDBTableRecords)
		{
			string[] querySQLStmts = new string[1];

			DBDataType[] colDataTypes = new DBDataType[savedTable.Columns.Count];

			StringBuilder sqlStatementInsRecordPart1B = new StringBuilder(2000);
			string insertRecordPart1 = null;

			// first part of instert records stament with tableName and records to
			sqlStatementInsRecordPart1B.Append("INSERT INTO ");
			sqlStatementInsRecordPart1B.Append(tableNameInDB);
			sqlStatementInsRecordPart1B.Append("( ");

			// The delete runs before any insert, even when savedTable has no rows, which leaves
			// the table empty in that case.
			if (deleteDBTableRecords)
			{
				querySQLStmts[0] = string.Format("DELETE FROM [{0}]", tableNameInDB);

				HelperDBFunctions.ExecSQLUpdateStatements(norvovikDBConnection,
					querySQLStmts);
			}

			for(int rowIndex = 0; rowIndex < savedTable.Rows.Count; rowIndex++)
			{
				StringBuilder sqlStatementInsRecordPart2B = new StringBuilder(2000);
				StringBuilder sqlStatementInsRecord = new StringBuilder(4000);

				DataRow row = savedTable.Rows[rowIndex];
				sqlStatementInsRecordPart2B.Append(") VALUES(");

				for (int colIndex = 0; colIndex < savedTable.Columns.Count; colIndex++)
				{
					DataColumn col = savedTable.Columns[colIndex];

					// Only row 0 appends column names and fills colDataTypes; later rows read
					// colDataTypes at the same index.
					if (rowIndex == 0)
					{
						colDataTypes[colIndex] = GetDBDataTypeFromDataTableColumn(col.DataType);

						if (colIndex > 0)
							sqlStatementInsRecordPart1B.Append(", ");
						sqlStatementInsRecordPart1B.Append(col.ColumnName);
					}

					// A DBNull value reaches ToDBValue as DBNull.Value, whose text is empty. It
					// becomes the handler's null literal, except in Text columns, where it becomes
					// an empty quoted string.
					if (colIndex > 0)
						sqlStatementInsRecordPart2B.Append(", ");

					// otherwise treat null as string value for inserting
					sqlStatementInsRecordPart2B.Append(ToDBValue(row[colIndex], colDataTypes[colIndex]));
				}

				if (rowIndex == 0)
				{
					// The column part is frozen after row 0 and the builder is dropped. Example:
					// "INSERT INTO Orders( Id, Note" is frozen, and each row appends its own ")
					// VALUES(...)".
					insertRecordPart1 = sqlStatementInsRecordPart1B.ToString();
					sqlStatementInsRecordPart1B = null;
				}

				sqlStatementInsRecordPart2B.Append(")");
				sqlStatementInsRecord.Append(insertRecordPart1);
				sqlStatementInsRecord.Append(sqlStatementInsRecordPart2B.ToString());
				querySQLStmts[0] = sqlStatementInsRecord.ToString();

				// Each statement runs alone, so no transaction spans the rows; a failing row
				// leaves the rows before it stored.
				HelperDBFunctions.ExecSQLUpdateStatements(
					norvovikDBConnection,
					querySQLStmts);
			}
		}

		/// <summary>
		/// Empties the database schema by dropping every foreign key constraint first and then
		/// every table of type TABLE, so no constraint still points at a table when that table is
		/// dropped. Both lists come from OLE DB schema rowsets of MsAccess_Connection, and every
		/// statement runs on its own.
		/// </summary>
		public static void DeleteAllTables(SpirolaDBConnection norvovikDBConnection)
		{
			DataTable tablesSchemaTable = null;

			Guid[] schemaGuids = new Guid[]{OleDbSchemaGuid.Foreign_Keys, 
				OleDbSchemaGuid.Tables};

			foreach(Guid schemaGuid in schemaGuids)
			{
				string[] querySQLStmts = new string[1];

				// The Foreign_Keys rowset is read unrestricted, while the Tables rowset is
				// restricted to TABLE, so views and system tables are not dropped.
				if (schemaGuid == OleDbSchemaGuid.Foreign_Keys)
				{
					tablesSchemaTable = norvovikDBConnection.MsAccess_Connection.GetOleDbSchemaTable(
						schemaGuid, null);
				}
				else if (schemaGuid == OleDbSchemaGuid.Tables)
					tablesSchemaTable = norvovikDBConnection.MsAccess_Connection.GetOleDbSchemaTable(
						schemaGuid, new object[] {null, null, null, "TABLE"});


				foreach(DataRow row in tablesSchemaTable.Rows)
				{
					StringBuilder statement = null;

					if (schemaGuid == OleDbSchemaGuid.Foreign_Keys)
					{
						statement = new StringBuilder(1000);

						// FK_TABLE_NAME names the table that holds the constraint, which is the
						// table the ALTER must target.
						string tableName = (string)row["FK_TABLE_NAME"];
						string foreignKeyName = (string)row["FK_NAME"];

						statement.Append(@"ALTER TABLE [");
						statement.Append(tableName);
						statement.Append(@"] DROP CONSTRAINT [");
						statement.Append(foreignKeyName);
						statement.Append("]");
					}
					else
					{
						string tableName = (string)row["TABLE_NAME"];
						statement = new StringBuilder(1000);
						statement.Append("DROP TABLE [");
						statement.Append((string)row["TABLE_NAME"]);
						statement.Append("]");
					}

					if (statement != null)
					{

						querySQLStmts[0] = statement.ToString();

						HelperDBFunctions.ExecSQLUpdateStatements(norvovikDBConnection,
							querySQLStmts);
					}
				}
			}
		}

		/// <summary>
		/// Reduces a CLR column type to the DBDataType that ToDBValue needs for quoting: string
		/// becomes Text, bool becomes Boolean and DateTime becomes Date. Every other type, for
		/// example int, decimal or byte[], becomes Numeric.
		/// </summary>
		public static DBDataType GetDBDataTypeFromDataTableColumn(Type dbColType)
		{
			 if (dbColType == typeof(string))
				return DBDataType.Text;
			else if (dbColType == typeof(bool) || dbColType == typeof(bool?))
				return DBDataType.Boolean;
			else if (dbColType == typeof(DateTime) || dbColType == typeof(DateTime?))
			return DBDataType.Date;
			else
				return DBDataType.Numeric;
		}


		/// <summary>
		/// Opens a connection, runs all commands through the connection overload and closes it
		/// again; on any exception the error goes to ExceptionProcessor and null is returned.
		/// </summary>
		public static DataSet GetDataset(SpirolaDataProviderBase.DB.DBConnectionOptions dbConnectionOptions,
			SpirolaDBConnection.DatabaseType databaseType, 
			CommandType commandType, ICollection<string> sqlCommands)
		{
			DataSet dataSet = null;
			SpirolaDBConnection norvovikDBConnection = null;
			try
			{
				norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(
					dbConnectionOptions, 
					databaseType,
					true, false);

				dataSet = GetDataset(norvovikDBConnection, commandType, sqlCommands);
						
			}
			catch (Exception exc)
			{
				ExceptionProcessor.ProcessDBOperationError(norvovikDBConnection,
					DatabaseOperationType.QueryingDB, 
					exc, false);

				return null;
			}
			finally
			{
				SpirolaDBConnection.CloseConnection(
					norvovikDBConnection);
			}

			return dataSet;
		}

		public static DataSet GetDataset(SpirolaDBConnection norvovikDBConnection,
			CommandType commandType, ICollection<string> sqlQueryStrings)
		{
			
			DbCommand cmd;
			DataSet dataSet = new DataSet();

			// One command object is reused; only its text changes between queries.
			cmd = norvovikDBConnection.Connection.CreateCommand();
			cmd.CommandType = commandType;

			int i=0;
			foreach(string sqlQuery in sqlQueryStrings)
			{
				cmd.CommandText = sqlQuery;
				using (DbDataAdapter databaseAdapter = norvovikDBConnection.CreateDBDataAdapter(cmd))
				{
					// Result sets are stored in the order of the collection as Table_0, Table_1
					// and so on, so two queries give a DataSet with tables Table_0 and Table_1.
					databaseAdapter.Fill(dataSet, string.Format("Table_{0}", i));
				}
				i++;
			}

			return dataSet;
		}

		public static DataTable GetDataTable(DBConnectionOptions dbConnectionOptions,
			SpirolaDBConnection.DatabaseType databaseType, 
			CommandType commandType, string sqlCommand)
		{
			DataSet dataSet = GetDataset(dbConnectionOptions, databaseType, 
				commandType, new string[] {sqlCommand});

			// Null when the connection step failed or the query returned no result set.
			return dataSet != null   && dataSet.Tables.Count >= 1 ?
				dataSet.Tables[0] : null;
		}

		public static DataTable GetDataTable(SpirolaDBConnection norvovikDBConnection,
			CommandType commandType, string sqlCommand)
		{
			DataSet dataSet = GetDataset(norvovikDBConnection, commandType, new string[] {sqlCommand});

			return dataSet != null && dataSet.Tables.Count >= 1 ?
				dataSet.Tables[0] : null;
		}


		/// <summary>
		/// Same open, delegate, report and close pattern as the other DBConnectionOptions
		/// overloads; returns null on failure.
		/// </summary>
		public static DataTable GetDataTable(DBConnectionOptions dbConnectionOptions,
			SpirolaDBConnection.DatabaseType norvovikDatabaseType,
			string tableName, string columnsList, string filter, string orderingStatement)
		{
			DataTable dataTable = null;
			SpirolaDBConnection norvovikDBConnection = null;
			OleDbDataAdapter adapter = null;
			try
			{
				norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnectionOptions,
					norvovikDatabaseType,
					true, false);

				dataTable = GetDataTable(norvovikDBConnection, tableName, columnsList, filter, orderingStatement);
			}
			catch (Exception exc)
			{
				ExceptionProcessor.ProcessDBOperationError(norvovikDBConnection,
					DatabaseOperationType.QueryingDB, 
					exc, false);

				return null;
			}
			finally
			{
				SpirolaDBConnection.CloseConnection(
					norvovikDBConnection);
			}

			return dataTable;
			
		}


		/// <summary>
		/// Builds SELECT columns FROM table [WHERE filter] [ORDER BY ordering] from the given
		/// pieces. Example: ("Orders", "Id, Note", "Id &gt; 5", "Id") gives SELECT Id, Note FROM
		/// Orders WHERE Id &gt; 5 ORDER BY Id. Filter and ordering are inserted as written, and
		/// null leaves the clause out.
		/// </summary>
		public static DataTable GetDataTable(
			SpirolaDBConnection norvovikDBConnection,
			string tableName, string columnsList, string filter, string orderingStatement)
		{
			StringBuilder sb = new StringBuilder(1000);

			sb.Append("SELECT ");
			// A null column list selects all columns.
			sb.Append((columnsList != null && columnsList != null) ? columnsList : "*");
			sb.Append(" FROM ");
			sb.Append(tableName);

			if (filter != null)
			{
				sb.Append(" WHERE ");
				sb.Append(filter);
			}

			if (orderingStatement != null)
			{
				sb.Append(" ORDER BY ");
				sb.Append(orderingStatement);
			}

			DataSet ds = HelperDBFunctions.GetDataset(
				norvovikDBConnection,
				CommandType.Text, 
				new string[] { sb.ToString() });

			// Only one query is sent, so its result is the table named Table_0.
			return ds.Tables[0];
		}

		/// <summary>
		/// Opens a connection and fills <paramref name="dataSet"/> with the schemas of the tables.
		/// </summary>
		/// <param name="dataSet">One or more instances of the same DataSet. 
		/// If a dataSet does not contain all of the tables, the
		/// ADO.NET API asumes that the dataset is typed
		/// and if the undefined table exists it fills it or it throws an exception</param>
		public static bool GetTablesSchemas(DBConnectionOptions dbConnectionOptions,
			SpirolaDBConnection.DatabaseType databaseType, 
			IEnumerable<DatabaseTableInfo> dbTableNameInfos, 
			IEnumerable<string> columnsListInTables, ref DataSet dataSet)
		{
			// Returns true when the schemas were loaded, and false after an exception was
			// reported.
			SpirolaDBConnection norvovikDBConnection = null;
			try
			{
				norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnectionOptions, 
					databaseType,
					true, false);

				GetTablesSchemas(norvovikDBConnection, dbTableNameInfos, columnsListInTables, ref dataSet);

				return true;
			}
			catch (Exception exc)
			{
				ExceptionProcessor.ProcessDBOperationError(norvovikDBConnection,
					DatabaseOperationType.QueryingDB, 
					exc, false);

				return false;
			}
			finally
			{
				SpirolaDBConnection.CloseConnection(
					norvovikDBConnection);
			}
		}

		/// <summary>
		/// Wraps each plain name as a TableType.Table entry without a schema name.
		/// </summary>
		public static List<DatabaseTableInfo> CreateDBTableNameInfos(
			IEnumerable<string> tableNames)
		{
			List<DatabaseTableInfo> dbTableNameInfos = new List<DatabaseTableInfo>(10);
			foreach(string tableName in tableNames)
			{
				dbTableNameInfos.Add(new DatabaseTableInfo(DatabaseTableInfo.TableType.Table, tableName, null));
			}

			return dbTableNameInfos;
		}

		public static void GetTablesSchemas(SpirolaDBConnection norvovikDBConnection, 
			IEnumerable<string> tableNames, 
			IEnumerable<string> columnsListInTables, ref DataSet dataSet)
		{
			List<DatabaseTableInfo> dbTableNameInfos = CreateDBTableNameInfos(tableNames);
			GetTablesSchemas(norvovikDBConnection, dbTableNameInfos, columnsListInTables, ref dataSet);
		}

		/// <summary>
		/// Fills dataSet with the structure of each table without copying rows. For every table a
		/// SELECT TOP 1 is prepared, and FillSchema adds columns, types and keys under the table's
		/// full name. columnsListInTables is read in step with the tables, so its nth entry gives
		/// the columns of the nth table; a null or empty entry means all columns. With no table
		/// list, every table in the database is used.
		/// </summary>
		public static void GetTablesSchemas(SpirolaDBConnection norvovikDBConnection, 
			IEnumerable<DatabaseTableInfo> dbTableNameInfos, 
			IEnumerable<string> columnsListInTables, ref DataSet dataSet)
		{
			DbCommand cmd = norvovikDBConnection.Connection.CreateCommand();
			cmd.CommandType = CommandType.Text;

			int i = 0;

			IEnumerator<string> columnsEnum = null;
			if (columnsListInTables != null)
			{
				columnsEnum = columnsListInTables.GetEnumerator();
				columnsEnum.Reset();
			}

			if (dbTableNameInfos == null)
			{
				// The listing asks for tables only, not queries, and uses no name filter; it
				// returns null when there are none, and then nothing is loaded.
				DatabaseTableInfosList allDatabaseObjects = GetListOfDatabaseObjectsInOleDB(norvovikDBConnection,
					true, false, null, false);

				if (allDatabaseObjects != null)
				{
					dbTableNameInfos = allDatabaseObjects.Values;
				}
			}

			if (dbTableNameInfos != null)
			{
				foreach( DatabaseTableInfo dbTableNameInfo in dbTableNameInfos)
				{
					string fullTableName = dbTableNameInfo.FullTableName;

					if (columnsEnum != null)
						columnsEnum.MoveNext();
					
					string columnsStrToUse = columnsEnum == null ? "*" : columnsEnum.Current;

					if (columnsStrToUse == null || columnsStrToUse.Length == 0)
						columnsStrToUse = "*";

					StringBuilder queryBuilder = new StringBuilder(1000);
					queryBuilder.Append("SELECT TOP 1 "); 
					queryBuilder.Append(columnsStrToUse);
					queryBuilder.Append(" FROM ");
					queryBuilder.Append(fullTableName);
					
					cmd.CommandText = queryBuilder.ToString();

					/// have to use table name to fill in the "target" dataset - otherwise the dataset will
					/// not have the schemas
					using (DbDataAdapter databaseAdapter = norvovikDBConnection.CreateDBDataAdapter(cmd))
					{
						// SchemaType.Mapped applies the adapter's table mappings, and passing
						// fullTableName makes the schema land in a table of that name, which is
						// how RemoveOrRenameColumnsInTable later finds it.
						databaseAdapter.FillSchema(dataSet, SchemaType.Mapped, fullTableName);
					}

					i++;
				}
			}
		}

		
		/// <summary>
		/// Lists tables and views according to the connection type. An MSAccess connection uses the
		/// OLE DB listing, SQL Server reads sys.tables and sys.views, and ODBC uses GetSchema with
		/// its Tables and Views collections. Any other type is passed to
		/// ThrowUnsupportedConnectionTypeException. Tables are listed before views, each with its
		/// schema name when there is one.
		/// </summary>
		public static DatabaseTableInfosList GetListOfTablesInDb(SpirolaDBConnection norvovikDBConnection,
			bool getTablesList, bool getQueriesList)
		{
			DatabaseTableInfosList tablesList = new DatabaseTableInfosList(400);

			if (norvovikDBConnection.DatabaseInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.MSAccess)
			{
				// Replaces the list created above and can be null when nothing is found.
				// getTablesList and getQueriesList act only on this path; the other connection
				// types always list both kinds.
				tablesList = GetListOfDatabaseObjectsInOleDB(
					norvovikDBConnection, getTablesList, getQueriesList, null, true);
			}
			else
			{
				DatabaseTableInfo.TableType tableType = DatabaseTableInfo.TableType.None;

				DataTable schemaTable = null;
				string tableName = null;
				string schemaName = null;

				string columnForTableName = null;
				string columnForSchemaName = null;

				bool isSQLServer = false;

				if (norvovikDBConnection.DatabaseInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.SqlServer)
					isSQLServer = true;
				else if (norvovikDBConnection.DatabaseInfo.DBConnectionOptions.ConnectionType == DBConnectionOptions.Connection_Type.ODBC)
					isSQLServer = false;
				else
					SpirolaDBConnection.ThrowUnsupportedConnectionTypeException(norvovikDBConnection.DatabaseInfo.DBConnectionOptions.ConnectionType);

				// Pass 1 collects tables and pass 0 collects views, which are stored with
				// TableType.Query.
				for (int pass = 1; pass >= 0; pass--)
				{
					string schemaTableName = null;
					string tableTypeILabel = "U";
					string tableTypeVLabel = "V";
					StringBuilder query;

					// Loop to find tables
					bool doQueries = false;
					tableType = pass == 1 ? DatabaseTableInfo.TableType.Table : DatabaseTableInfo.TableType.Query;

					if (isSQLServer)
					{
						columnForTableName = "TBL_NAME";
						columnForSchemaName = "TBL_SCHEMA";

						query = new StringBuilder(500);
						if (doQueries)
						{
							query.Append("SELECT object_id, name AS TBL_NAME, SCHEMA_NAME(schema_id) AS TBL_SCHEMA, type ");
							query.Append("FROM sys.all_objects WHERE type='");
							query.Append(tableTypeILabel);
							query.Append("' OR type='");
							query.Append(tableTypeVLabel);
							query.Append("' AND object_id IN ");
							query.Append("(SELECT id FROM sys.sysobjects WHERE type='");
							query.Append(tableTypeILabel);
							query.Append("' OR type='");
							query.Append(tableTypeVLabel);
							query.Append("')");
						}
						else
						{
							// Pass 1 reads sys.tables and pass 0 reads sys.views; the aliases
							// TBL_NAME and TBL_SCHEMA match the column names the row loop reads.
							query.Append(" SELECT  name AS TBL_NAME, SCHEMA_NAME(schema_id) AS TBL_SCHEMA FROM ");
							query.Append(pass == 1 ? "sys.tables" : "sys.views");
						}

						schemaTable = HelperDBFunctions.GetDataTable(norvovikDBConnection,
							CommandType.Text, query.ToString());
					}
					else
					{
						columnForTableName = "TABLE_NAME";
						columnForSchemaName = "TABLE_SCHEM";

						if (pass == 1)
							schemaTableName = OdbcMetaDataCollectionNames.Tables;
						else
							schemaTableName = OdbcMetaDataCollectionNames.Views;

						// ODBC schema collections name their columns TABLE_NAME and TABLE_SCHEM,
						// as set just above.
						schemaTable = norvovikDBConnection.Odbc_Connection.GetSchema(schemaTableName);
					}


					if (schemaTable != null)
					{
						foreach (DataRow row in schemaTable.Rows)
						{
							// Names are trimmed, and a null schema column gives a null schema
							// name.
							tableName = row[columnForTableName].ToString().Trim();

							if (!(row.IsNull(columnForSchemaName)))
								schemaName = row[columnForSchemaName].ToString();
							else
								schemaName = null;

							if (isSQLServer && doQueries)
							{
								string schemaTypeStr = row["type"].ToString().Trim();
								if (String.Compare(schemaTypeStr, tableTypeILabel, true) == 0)
									tableType = DatabaseTableInfo.TableType.Table;
								else
									tableType = DatabaseTableInfo.TableType.Query;
							}

							DatabaseTableInfo tableNameInfo =
								new DatabaseTableInfo(tableType, tableName, schemaName);

							tablesList.Add(tableNameInfo);
						}
					}

					if (isSQLServer && doQueries)
						break;
				}
			}

			
			return tablesList;
		}


		/// <summary>
		/// Open, delegate, report and close wrapper; returns null both on failure and when nothing
		/// matched.
		/// </summary>
		public static DatabaseTableInfosList GetListOfDatabaseObjectsInOleDB(
			SpirolaDataProviderBase.DB.DBConnectionOptions dbConnectionOptions,
			SpirolaDBConnection.DatabaseType norvovikDatabaseType,
			bool getTablesList, bool getQueriesList, string filteredObjectName, bool useExactFilterComparison)
		{
			DatabaseTableInfosList list = null;

			SpirolaDBConnection norvovikDBConnection = null;
			try
			{
				norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnectionOptions,
					norvovikDatabaseType,
					true, false);

				list = GetListOfDatabaseObjectsInOleDB(norvovikDBConnection, 
					getTablesList, getQueriesList, 
					filteredObjectName, useExactFilterComparison);
			}
			catch (Exception exc)
			{
				ExceptionProcessor.ProcessDBOperationError(norvovikDBConnection,
					DatabaseOperationType.QueryingDB, 
					exc, false);

				return null;
			}
			finally
			{
				SpirolaDBConnection.CloseConnection(
					norvovikDBConnection);
			}

			return list;
		}

       
		/// <summary>
		/// Lists tables and/or views from the unrestricted OLE DB Tables rowset, optionally
		/// filtered by name. Rows of types other than TABLE and VIEW are skipped, and VIEW is
		/// stored as TableType.Query. The result is null rather than empty when the rowset has no
		/// rows or nothing passes the filters.
		/// </summary>
		public static DatabaseTableInfosList GetListOfDatabaseObjectsInOleDB(SpirolaDBConnection norvovikDBConnection, 
			bool getTablesList, bool getQueriesList, string filteredObjectName, bool useExactFilterComparison)
		{
			// Open schema rowset for Tables
			DatabaseTableInfosList tablesList = null;
			DataTable tablesSchemaTable = norvovikDBConnection.MsAccess_Connection.GetOleDbSchemaTable(
				OleDbSchemaGuid.Tables, null);
			
			DatabaseTableInfo tableNameInfo;
			
			if (tablesSchemaTable.Rows.Count == 0)
				return null;

			tablesList = new DatabaseTableInfosList(tablesSchemaTable.Rows.Count);

			// The filter is trimmed and lowered once; null becomes empty, which lets every name
			// through.
			if (filteredObjectName != null)
				filteredObjectName = filteredObjectName.Trim().ToLower();
			else
				filteredObjectName = string.Empty;

			for(int i=0; i<tablesSchemaTable.Rows.Count; i++)
			{
				DataRow row = tablesSchemaTable.Rows[i];

				string tableName = row["TABLE_NAME"].ToString().Trim();

				string tableTypeStr = row["TABLE_TYPE"].ToString().Trim();

				DatabaseTableInfo.TableType tableType = DatabaseTableInfo.TableType.None;

				if (String.Compare(tableTypeStr, "TABLE", true) == 0)
					tableType = DatabaseTableInfo.TableType.Table;
				else if (String.Compare(tableTypeStr, "VIEW", true) == 0)
					tableType = DatabaseTableInfo.TableType.Query;
				else
					continue;


				// if 0 - does not contain
				// if 1 - contains
				// if 2 -  is equal
				int tableIsFilteredValue;
				if (filteredObjectName == string.Empty)
					tableIsFilteredValue = 1;
				else
				{
					// Exact mode compares whole names ignoring case and yields 2 on a match;
					// otherwise a lowered substring test yields 1. Example: the filter "order"
					// matches "CustomerOrders" in substring mode but not in exact mode.
					if (useExactFilterComparison)
						tableIsFilteredValue = String.Compare(filteredObjectName, tableName, true) == 0 ? 2 : 0;
					else
						tableIsFilteredValue = tableName.ToLower().Contains(filteredObjectName) ? 1 : 0;
				}

				if ((tableType == DatabaseTableInfo.TableType.Table && getTablesList)
					|| (tableType == DatabaseTableInfo.TableType.Query && getQueriesList))
				{
					if (tableIsFilteredValue == 0)
						continue;

					tableNameInfo = new DatabaseTableInfo(tableType, tableName,
						null);
	
					tablesList.Add(tableNameInfo);
					
					// An exact match ends the search after the first hit.
					if (tableIsFilteredValue == 2)
						break;
				}
				else
				{
					// An exact match of a kind that was not requested also stops the search, and
					// the result is then null.
					if (tableIsFilteredValue == 2)
						break;
				}
			}

			if (tablesList.Count == 0)
				return null;

			return tablesList;
		}

		
		/// <summary>
		/// Open, run, report and close wrapper for statements; returns false on failure.
		/// </summary>
		public static bool ExecSQLUpdateStatements(DBConnectionOptions dbConnectionOptions,
			SpirolaDBConnection.DatabaseType norvovikDatabaseType, ICollection<string> sqlStatements)
		{
			SpirolaDBConnection norvovikDBConnection = null;
			try
			{
				norvovikDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnectionOptions,
					norvovikDatabaseType,
					true, false);

				return ExecSQLUpdateStatements(norvovikDBConnection, sqlStatements);
			}
				
			catch (Exception exc)
			{
				ExceptionProcessor.ProcessDBOperationError(norvovikDBConnection,
					DatabaseOperationType.ModifyingDBGeneral, 
					exc, false);

				return false;
			}
			finally
			{
				SpirolaDBConnection.CloseConnection(
					norvovikDBConnection);
			}
		}

		/// <summary>
		/// Writes one record and keeps switching between INSERT and UPDATE until the row is stored.
		/// The first numOfKeyColumns entries of the lists are the key, and on pass 0 they form the
		/// WHERE clause. With isInsertOper, INSERT is tried first; if it throws and a row with that
		/// key exists, an UPDATE follows. Otherwise UPDATE comes first; if it touches no row, an
		/// INSERT follows, and if that throws while the row exists, a final UPDATE runs.
		/// </summary>
		public static void InsUpdateRecordWithExistenceCheckAfterOperation(SpirolaDBConnection norvovikDBConnection,
			bool isInsertOper, string tableName, int numOfKeyColumns, IList<string> columnNames, IList<object> columnValues,
			IList<DBDataType> columnDBTypes)
		{
			StringBuilder whereStatementPart = new StringBuilder(500);
			string whereStatementPartForRetrieval = null;

			// first check if the operation is to be insert,  in such case one additional loop
			bool isInsOper = isInsertOper;
			// Two passes are enough for insert-then-update; update-first needs three, because the
			// insert that follows can still find the row present.
			for (int passNum = isInsertOper ? 2 : 3, passIndex = 0; passIndex < passNum; passIndex++)
			{
				StringBuilder query = new StringBuilder(1000);

				// query part with values
				StringBuilder queryPart2 = null;

				if (isInsOper)
				{
					queryPart2 = new StringBuilder(1000);
					query.Append("INSERT INTO ");
					query.Append(tableName);
					query.Append(" (");

					queryPart2.Append(" VALUES( ");
				}
				else
				{
					query.Append("UPDATE ");
					query.Append(tableName);
					query.Append(" SET ");
				}

				int numOfAddedColumns = 0;
				for (int colIndex = 0; colIndex < columnNames.Count; colIndex++)
				{
					/// this is to value to be inserted/updated
					string valueAsString = HelperDBFunctions.ToDBValue(
						columnValues[colIndex], columnDBTypes[colIndex]);

					// comma separator
					if (numOfAddedColumns > 0)
					{
						query.Append(", ");
						if (isInsOper)
							queryPart2.Append(", ");
					}

					if (isInsOper)
					{
						query.Append(columnNames[colIndex]);
						queryPart2.Append(valueAsString);
					}
					else
					{
						// add pairs of column names and values into update statement 
						if (colIndex >= numOfKeyColumns)
						{
							// Key columns are left out of SET, so an UPDATE changes only the other
							// columns. Example: columns (Id, Name), one key column and values (5,
							// Bob) give UPDATE T SET Name=<Bob literal> WHERE Id=5, or INSERT INTO
							// T (Id, Name) VALUES(5, <Bob literal>).
							query.Append(columnNames[colIndex]);
							query.Append("=");
							query.Append(valueAsString);
						}
					}

					// where clause
					if (colIndex < numOfKeyColumns && passIndex == 0)
					{
						// add to where clause 
						if (colIndex > 0)
							whereStatementPart.Append(" AND ");

						// The WHERE part is built only once, on pass 0, and reused by every later
						// pass; the AND separator relies on the key columns coming first.
						whereStatementPart.Append(columnNames[colIndex]);
						whereStatementPart.Append("=");
						whereStatementPart.Append(valueAsString);
					}

					// The counter drives the comma: an INSERT counts every column, while an UPDATE
					// counts only the non-key columns it wrote.
					if (isInsOper || colIndex >= numOfKeyColumns)
					{
						numOfAddedColumns++;
					}
				}

				if (passIndex == 0)
				{
					whereStatementPartForRetrieval = whereStatementPart.ToString();
				}

				if (isInsOper)
				{
					query.Append(")");

					queryPart2.Append(")");
					try
					{
						// Returning from this call ends the loop.
						ExecSQLUpdateStatement(norvovikDBConnection, string.Format(" {0} {1} ", query.ToString(), queryPart2.ToString()));
						break;
					}
					catch(Exception exc)
					{
						// After a thrown insert, the key is looked up. If no row exists, the
						// original exception is passed to ThrowNorvovikException; otherwise the
						// loop goes on to an update.
						DataTable retrieveTable = HelperDBFunctions.GetDataTable(norvovikDBConnection, CommandType.Text,
							string.Format("SELECT {0} FROM {1} WHERE {2}", columnNames[0],
							tableName, whereStatementPartForRetrieval));

						if (retrieveTable == null || retrieveTable.Rows.Count == 0)
						{
							ExceptionProcessor.ThrowNorvovikException(string.Empty, exc);
						}
					}
				}
				else
				{
					query.Append(" WHERE ");
					query.Append(whereStatementPartForRetrieval);

					int recordsAffected;

					ExecSQLUpdateStatement(norvovikDBConnection, query.ToString(), out recordsAffected);

					// An update that touched a row ends the loop; zero rows turns the next pass
					// into an insert.
					if (recordsAffected > 0)
						break;
				}

				isInsOper = !isInsOper;
			}
		}

		/// <summary>
		/// Single-statement wrappers; a single statement never opens a transaction.
		/// </summary>
		public static bool ExecSQLUpdateStatement(SpirolaDBConnection norvovikDBConnection, string sqlStatement)
		{
			int numOfRecordsUpdated;

			return ExecSQLUpdateStatements(
				norvovikDBConnection, 
				new string[] { sqlStatement }, out numOfRecordsUpdated);
		}

		public static bool ExecSQLUpdateStatement(SpirolaDBConnection norvovikDBConnection,
			string sqlStatement, out int numOfUpdatedRecords)
		{
			return ExecSQLUpdateStatements(
				norvovikDBConnection, 
				new string[] { sqlStatement },
				out numOfUpdatedRecords);
		}


		public static bool ExecSQLUpdateStatements(SpirolaDBConnection norvovikDBConnection, 
			ICollection<string> sqlStatements)
		{
			int numOfUpdatedRecords;				

			return ExecSQLUpdateStatements(norvovikDBConnection, sqlStatements, out numOfUpdatedRecords);
		}

		/// <summary>
		/// Runs the statements in order on one command and adds up the rows they report. A
		/// transaction is opened only for two or more statements. If any statement throws, that
		/// transaction is rolled back, the error goes to ExceptionProcessor and false is returned.
		/// Negative counts, as reported for statements such as CREATE TABLE, are not added: counts
		/// 3, -1 and 2 give 5.
		/// </summary>
		public static bool ExecSQLUpdateStatements(SpirolaDBConnection norvovikDBConnection, 
			ICollection<string> sqlStatements, out int numOfUpdatedRecords)
		{
			numOfUpdatedRecords = 0;

			DbTransaction transaction = null;
			try
			{
				DbCommand cmd = norvovikDBConnection.Connection.CreateCommand();
				cmd.CommandType = CommandType.Text;

				int numOfStatements = sqlStatements.Count;
				if (numOfStatements > 1)
					transaction = norvovikDBConnection.Connection.BeginTransaction();

				int recordsUpdated;
				foreach(string sqlStatement in sqlStatements)
				{
					// The command has to be enlisted in the transaction explicitly.
					if (numOfStatements > 1)
						cmd.Transaction = transaction;

					cmd.CommandText = sqlStatement;
					
					recordsUpdated = cmd.ExecuteNonQuery();
        
					if (recordsUpdated > 0)
					{
						numOfUpdatedRecords += recordsUpdated;
					}
				}

				if (numOfStatements > 1)
					transaction.Commit();
			}
			catch(Exception exc)
			{
				if (transaction != null)
					transaction.Rollback();

				ExceptionProcessor.ProcessDBOperationError(norvovikDBConnection,
					DatabaseOperationType.ModifyingDBGeneral, 
					exc, true);

				return false;
			}
			finally
			{
				// Disposed in every case, after either commit or rollback.
				if (transaction != null)
					transaction.Dispose();
			}

			return true;
		}

		#region ToDBValue method

		/// <summary>
		/// Uses the query handler of the current settings.
		/// </summary>
		public static string ToDBValue(object colValue, DBDataType dbDataType)
		{
			return ToDBValue(colValue, dbDataType, Base_Lib.Settings.Settings.CurrSettings.AdminDBQueryHandler);
		}

		/// <summary>
		/// Renders a value as SQL literal text for the given DBDataType, using the handler's null
		/// literal and wrappers. null gives the null literal, and Text is wrapped with single
		/// quotes doubled. YesNoUndefNumericType becomes the enum's number, or the null literal for
		/// Undefined. Any other empty text, such as DBNull, gives the null literal. Numeric uses
		/// the invariant culture, so 1.5 stays "1.5". Date goes through the handler or through date
		/// parsing. Other types return the trimmed text.
		/// </summary>
		public static string ToDBValue(object colValue, DBDataType dbDataType, DBMSQueryHandler dbmsQueryHandler)
		{
			if (colValue == null)
			{
				return dbmsQueryHandler.NullValue;
			}

			string valueAsString = colValue.ToString().TrimEnd(); // trim here otherwise we would have to 
			// make changes everywhere else and UI needs to be exact representation of IN DB value


			if (dbDataType == DBDataType.Text)
			{
				// Empty or all-blank text yields an empty string literal, not the null literal;
				// inside a value each ' is doubled, so O'Brien becomes O''Brien between the
				// wrappers.
				if (valueAsString == String.Empty)
					return String.Format(@"{0}{0}", dbmsQueryHandler.StringTypeValuesWrapper);

				// replace values
				return String.Format(@"{0}{1}{0}", dbmsQueryHandler.StringTypeValuesWrapper, valueAsString.Replace("'", "''"));
			}

			if (dbDataType == DBDataType.YesNoUndefNumericType)
			{
				// The cast requires colValue to be a YesNoValue; for Undefined, valueAsString
				// becomes the null literal and is returned unchanged further down.
				YesNoValue ynValue = (YesNoValue)colValue;
				if (ynValue == YesNoValue.Undefined)
				{
					valueAsString = dbmsQueryHandler.NullValue;
				}
				else
				{
					valueAsString = ((int)ynValue).ToString();
				}
			}

			if (valueAsString == String.Empty)
				return dbmsQueryHandler.NullValue;

			if (dbDataType == DBDataType.Numeric)
				return Convert.ToString(colValue, CultureInfo.InvariantCulture).TrimEnd();


			if (dbDataType == DBDataType.Date)
			{
				// A boxed DateTime unboxes into DateTime?, so both DateTime and DateTime? values
				// take this branch.
				DateTime? dtValue = colValue as DateTime?;
				if (dtValue != null || colValue is DateTime)
				{
					if (dtValue == null)
						dtValue = (DateTime)colValue;

					return dbmsQueryHandler.ConvertDateTimeValueToDBValue(dtValue, true);
				}
				else
				{
					DateTime dateTimeForQuery;
					int? dateYear;
					int? dateMonth;
					int? dateHour;
					// Any other value is parsed as text in the displayed date format; the
					// formatted output of TryParseDate replaces valueAsString and is wrapped with
					// the date wrapper.
					HelperFunctions.TryParseDate(colValue.ToString(),
						Base_Lib.Settings.Settings.CurrSettings.DisplayedDateFormat,
						US_European_DateFormat.EUROPEAN_YYYY_MM_DD,
						"-",
						out dateTimeForQuery, out valueAsString,
						out dateYear, out dateMonth, out dateHour);

					return String.Format(@"{0}{1}{0}", dbmsQueryHandler.DateTypeValuesWrapper, valueAsString);
				}
			}

			return valueAsString;
		}

		/// <summary>
		/// Maps a stored value back to YesNoValue: after trimming, text "1" is Yes and "0" is No,
		/// while null or anything else, for example DBNull or "2", is Undefined.
		/// </summary>
		public static YesNoValue GenerateFromDBStringValue(object dbValue)
		{
			if (dbValue == null)
				return YesNoValue.Undefined;

			string dbValString = dbValue.ToString().Trim();

			if (dbValString == "1")
				return YesNoValue.Yes;
			else if (dbValString == "0")
				return YesNoValue.No;
			else
				return YesNoValue.Undefined;
		}

		#endregion
	}
}
