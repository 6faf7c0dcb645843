/*
 * Declares the contract for a pluggable data provider: descriptive properties, an optional
 * configuration form, connection support checks, the database objects it requires, and members for
 * a data loading pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using SpirolaDataProviderBase.DB;

namespace SpirolaDataProviderBase
{
    /// <summary>
    /// Its two values share names with the two record-retrieval methods declared below.
    /// </summary>
    public enum RecordRetreiveFunctionType
    {
        GetNextRecord,
        GetDataReader
    }

    public interface ISpirolaDataProvider
    {
        string ProviderName { get; }
        string ProviderDescription { get; }
        bool AllowsConfiguringProvider { get; }
        void InitializeConfiguringProviderForm(Form configuringProviderForm);
        RecordRetreiveFunctionType RecordRetreiveFunctionType { get; }
        string SupportedConnectionTypesDetails { get; }
        bool ConnectionTypeIsSupported(DBConnectionOptions dbConnectionOptions);
        void GetRequiredDatabaseObjects(out DataSet requiredTables, out DataSet requiredQueriesAndViews, out List<string> requiredStoredProcedureNames);
        void Init(string dedicatedDirectoryPath, string appConfigFilePath);
        /// <summary>
        /// Both date bounds are nullable, and the column layout and result count come back through
        /// out parameters.
        /// </summary>
        void OnInitForDataLoading(DbConnection dbConnection, DBConnectionOptions dbConnectionOptions, IList<string> listOfPartIdsToLoad, DateTime? testResultsDate_Start, DateTime? testResultsDate_End, out DataColumnCollection spirolaTableColumns, out int numOfTestResults);
        void OnLoadingCompleted();
        DbDataReader GetDataReader();
        object[] GetNextRecord();
    }
}
