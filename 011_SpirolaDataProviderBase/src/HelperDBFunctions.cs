using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using SpirolaDataProviderBase.DB;

namespace SpirolaDataProviderBase
{
    /// <summary>
    /// Database helpers for data providers. Nothing here names a provider's own types: factories
    /// come from DbProviderFactories by invariant name.
    /// </summary>
    public static class HelperDBFunctions
    {
        /// <summary>
        /// The condition, without "WHERE", that selects the test results of the given participants
        /// taken between the given dates, both bounds included, e.g.
        /// "(Client.ID IN ('7', '9')) AND (PFTSum.TEST_DATE_TIME >= #01/31/2020 00:00:00#)".
        /// Each part is left out when its ids (or id column) or date is missing; with none it is
        /// the empty string. Dates between # are written as Jet reads them (MM/dd/yyyy HH:mm:ss),
        /// other dates in ISO 8601 (yyyy-MM-ddTHH:mm:ss).
        /// </summary>
        public static string GenerateFilterStrForSelectingTestResults(string idColumnName, string dateColumnName,
            string idValuesWrapper, string dateValuesWrapper, IList<string> listOfIds, DateTime? startDate, DateTime? endDate)
        {
            List<string> conditions = new List<string>(3);
            if (idColumnName != null && listOfIds != null && listOfIds.Count > 0)
            {
                string[] wrappedIds = new string[listOfIds.Count];
                for (int i = 0; i < wrappedIds.Length; i++)
                {
                    string id = string.IsNullOrEmpty(idValuesWrapper) ? listOfIds[i] : listOfIds[i].Replace(idValuesWrapper, idValuesWrapper + idValuesWrapper);
                    wrappedIds[i] = idValuesWrapper + id + idValuesWrapper;
                }
                conditions.Add(string.Format("({0} IN ({1}))", idColumnName, string.Join(", ", wrappedIds)));
            }
            string dateFormat = dateValuesWrapper == "#" ? "MM/dd/yyyy HH:mm:ss" : "yyyy-MM-dd'T'HH:mm:ss";
            if (startDate.HasValue)
                conditions.Add(string.Format("({0} >= {1}{2}{1})", dateColumnName, dateValuesWrapper, startDate.Value.ToString(dateFormat, CultureInfo.InvariantCulture)));
            if (endDate.HasValue)
                conditions.Add(string.Format("({0} <= {1}{2}{1})", dateColumnName, dateValuesWrapper, endDate.Value.ToString(dateFormat, CultureInfo.InvariantCulture)));
            return string.Join(" AND ", conditions);
        }

        /// <summary>
        /// Runs the command and returns all its rows; the columns are the result's, even when it
        /// has no rows. No keys or constraints are taken over from the tables.
        /// </summary>
        public static DataTable GetDataTable(DbConnection dbConnection, CommandType commandType, string commandText)
        {
            DbCommand command = dbConnection.CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            DataTable dataTable = new DataTable();
            using (DbDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    dataTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    dataTable.Rows.Add(values);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// The values, each between wrapper, joined by separator: ({2, 3}, ", ", "") gives "2, 3".
        /// </summary>
        public static string ListToString(int[] values, string separator, string wrapper)
        {
            string[] wrappedValues = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
                wrappedValues[i] = wrapper + values[i].ToString(CultureInfo.InvariantCulture) + wrapper;
            return string.Join(separator, wrappedValues);
        }

        /// <summary>
        /// The registered ADO.NET provider factory for the connection type.
        /// </summary>
        public static DbProviderFactory GetDBProviderFactory(DBConnectionOptions.Connection_Type connectionType)
        {
            return DbProviderFactories.GetFactory(
                connectionType == DBConnectionOptions.Connection_Type.MSAccess ? "System.Data.OleDb"
                : connectionType == DBConnectionOptions.Connection_Type.SqlServer ? "System.Data.SqlClient"
                : "System.Data.Odbc");
        }
    }
}
