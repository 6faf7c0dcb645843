/*
 * Parses the command line and makes the configured ADO.NET factories override the runtime's own.
 * It then finds and creates the provider class in the given assembly and lets LoadTestResults open
 * the database, run the provider's checks and collect its records. Finally it prints them
 * tab-separated with a header and a count. Exit code 0 means success, 1 bad usage, 2 an
 * unsupported connection and 3 a missing table or column.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Reflection;
using Base_Lib.DB;
using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;

namespace ProviderHost
{
    /// <summary>
    /// The main application's part for a data provider: loads the provider assembly by path, reads a
    /// vendor's MS Access database through it and prints the test results it hands over.
    /// </summary>
    public static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: ProviderHost.exe <provider.dll> <vendor database file> [--ids a,b] [--from yyyy-MM-dd] [--to yyyy-MM-dd]");
                return 1;
            }
            List<string> ids = null;
            DateTime? from = null, to = null;
            // Options come in flag/value pairs after the two paths. An unknown flag is skipped
            // together with its value, and a flag with no value after it is ignored. --ids "a,b"
            // gives ["a", "b"] with no trimming, and a date in another format throws
            // FormatException.
            for (int i = 2; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--ids")
                    ids = new List<string>(args[i + 1].Split(','));
                else if (args[i] == "--from")
                    from = DateTime.ParseExact(args[i + 1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                else if (args[i] == "--to") // the whole day
                    to = DateTime.ParseExact(args[i + 1], "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(1).AddSeconds(-1);
            }
            // Runs before any provider code, so the provider's connections already see the
            // configured factories.
            ApplyConfiguredProviderFactories();

            Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(args[0]));
            // Takes the first concrete class implementing ISpirolaDataProvider. If there is none,
            // providerType is null and CreateInstance throws.
            Type providerType = Array.Find(assembly.GetTypes(), t => t.IsClass && !t.IsAbstract && typeof(ISpirolaDataProvider).IsAssignableFrom(t));
            ISpirolaDataProvider provider = (ISpirolaDataProvider)Activator.CreateInstance(providerType);
            Console.WriteLine("{0}: {1}", provider.ProviderName, provider.ProviderDescription);
            DataColumnCollection columns;
            List<object[]> records;
            int exitCode = LoadTestResults(provider, Path.GetFullPath(args[1]), ids, from, to, out columns, out records);
            if (exitCode != 0)
                return exitCode;
            // The header line holds the column names the provider returned from
            // OnInitForDataLoading, in order.
            string[] names = new string[columns.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = columns[i].ColumnName;
            Console.WriteLine(string.Join("\t", names));
            records.ForEach(PrintRecord);
            Console.WriteLine("{0} test results.", records.Count);
            return 0;
        }

        /// <summary>
        /// As the main application loads a provider's data: Init, the connection-type and required-tables checks,
        /// OnInitForDataLoading on the open connection, every record as the provider says, OnLoadingCompleted.
        /// Returns 0, or the exit code of the failed check, which it reports on the error output.
        /// </summary>
        public static int LoadTestResults(ISpirolaDataProvider provider, string path, IList<string> ids, DateTime? from, DateTime? to,
            out DataColumnCollection columns, out List<object[]> records)
        {
            // columns stays null when a check fails; Main returns that exit code before reading
            // it.
            columns = null;
            records = new List<object[]>();
            // The provider gets its own folder and this program's configuration file.
            provider.Init(Path.GetDirectoryName(provider.GetType().Assembly.Location), AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

            SpirolaDBConnection spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(
                DBConnectionOptions.CreateMSAccessDBConnOptions(path), SpirolaDBConnection.DatabaseType.SpirometryDB);
            try
            {
                // The options of the open connection carry the DBMS query handler the provider checks.
                DBConnectionOptions dbConnectionOptions = spirolaDBConnection.DatabaseInfo.DBConnectionOptions;
                if (!provider.ConnectionTypeIsSupported(dbConnectionOptions))
                {
                    Console.Error.WriteLine("Connection type not supported. Supported: " + provider.SupportedConnectionTypesDetails);
                    return 2;
                }
                DataSet requiredTables, requiredQueriesAndViews;
                List<string> requiredStoredProcedureNames;
                provider.GetRequiredDatabaseObjects(out requiredTables, out requiredQueriesAndViews, out requiredStoredProcedureNames);
                DatabaseTableInfosList dbTables = Base_Lib.DB.HelperDBFunctions.GetListOfTablesInDb(spirolaDBConnection, true, false);
                // Every table the provider lists must exist, and every column it lists must exist
                // in that table. The first missing one ends the load with exit code 3.
                foreach (DataTable requiredTable in requiredTables.Tables)
                {
                    if (!dbTables.ContainsTable(requiredTable.TableName))
                    {
                        Console.Error.WriteLine("The database lacks the table {0}.", requiredTable.TableName);
                        return 3;
                    }
                    // Only the result's columns are compared, so one row is enough.
                    DataTable dbTable = Base_Lib.DB.HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text,
                        string.Format("SELECT TOP 1 * FROM [{0}]", requiredTable.TableName));
                    foreach (DataColumn requiredColumn in requiredTable.Columns)
                    {
                        // DataColumnCollection.Contains ignores case, so a column that differs
                        // only in case passes.
                        if (!dbTable.Columns.Contains(requiredColumn.ColumnName))
                        {
                            Console.Error.WriteLine("The database lacks {0}.{1}.", requiredTable.TableName, requiredColumn.ColumnName);
                            return 3;
                        }
                    }
                }

                int numOfTestResults;
                provider.OnInitForDataLoading(spirolaDBConnection.Connection, dbConnectionOptions, ids, from, to, out columns, out numOfTestResults);
                // The provider chooses how records come out: one at a time until null, or through
                // a reader whose rows are copied into arrays of FieldCount values.
                if (provider.RecordRetreiveFunctionType == RecordRetreiveFunctionType.GetNextRecord)
                {
                    object[] record;
                    while ((record = provider.GetNextRecord()) != null)
                        records.Add(record);
                }
                else
                {
                    DbDataReader reader = provider.GetDataReader();
                    while (reader.Read())
                    {
                        object[] record = new object[reader.FieldCount];
                        reader.GetValues(record);
                        records.Add(record);
                    }
                }
                // Reached only on success; after a failed check the provider never gets this call.
                provider.OnLoadingCompleted();
                return 0;
            }
            finally
            {
                // Runs on every return and exception, so the connection is also closed on exit
                // codes 2 and 3.
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }

        /// <summary>
        /// DateTime values print as yyyy-MM-dd HH:mm:ss and all others in the invariant culture, so
        /// the output does not depend on the machine's locale. A null prints as an empty string.
        /// </summary>
        static void PrintRecord(object[] record)
        {
            string[] values = new string[record.Length];
            for (int i = 0; i < record.Length; i++)
                values[i] = record[i] is DateTime ? ((DateTime)record[i]).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                    : Convert.ToString(record[i], CultureInfo.InvariantCulture);
            Console.WriteLine(string.Join("\t", values));
        }

        /// <summary>
        /// Puts the factories named in this program's &lt;DbProviderFactories&gt; over the runtime's own:
        /// the runtime lists its OleDb, Odbc and SqlClient factories first and skips a configured entry
        /// under the same invariant name, and providers ask DbProviderFactories for "System.Data.OleDb".
        /// </summary>
        public static void ApplyConfiguredProviderFactories()
        {
            DataSet systemData = (DataSet)ConfigurationManager.GetSection("system.data");
            // Gets the runtime's factory table through its non-public static GetProviderTable
            // method.
            DataTable providerTable = (DataTable)typeof(DbProviderFactories).GetMethod("GetProviderTable",
                BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            foreach (DataRow configured in systemData.Tables["DbProviderFactories"].Rows)
            {
                // Finds the row by its InvariantName key, removes it and adds the configured row's
                // values in its place, one configured entry at a time.
                providerTable.Rows.Remove(providerTable.Rows.Find(configured["InvariantName"]));
                providerTable.Rows.Add(configured.ItemArray);
            }
        }
    }
}
