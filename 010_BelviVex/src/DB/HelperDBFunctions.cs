/*
 * Renames tables in the database behind a connection through an ADOX catalog, pairing old and new
 * names by position and returning only the new names that were applied.
 */
using System;
using System.Collections.Generic;
using Base_Lib.DB;
using ADOX;
namespace BelviVex.DB
{
    public class HelperDBFunctions : Base_Lib.DB.HelperDBFunctions
    {

        public static List<string> RenameTables(SpirolaDBConnection spirolaDBConnection, IList<string> tableNames_Old, IList<string> tableNames_New)
        {
            List<string> tableNames_Result = new List<string>(tableNames_Old.Count);
            int i = 0;
            // This snapshot of existing tables is taken once, before any rename, so every pair is
            // checked against the state at the start of the call.
            DatabaseTableInfosList tableInfosList = HelperDBFunctions.GetListOfDatabaseObjectsInOleDB(spirolaDBConnection, true, false, null, true);

            Catalog cat = new Catalog();
            string connectionString = spirolaDBConnection.DatabaseInfo.DBConnectionOptions.ConnectionString;
            cat.let_ActiveConnection(connectionString);
            // tableNames_New is read at the same index, so it needs at least as many entries as
            // tableNames_Old.
            for (int t = 0; t < tableNames_Old.Count; t++)
            {
                string tableName_Old = tableNames_Old[t];
                string tableName_New = tableNames_New[t];
                DatabaseTableInfo tblInfo_New;
                DatabaseTableInfo tblInfo_Old;
                // A table is renamed only when the old name exists and the new name is free; the
                // single & always evaluates both lookups.
                if (tableInfosList.TryGetValue(tableName_Old, out tblInfo_Old) & !tableInfosList.TryGetValue(tableName_New, out tblInfo_New))
                {
                    Table t2Rename = cat.Tables[tableName_Old];
                    t2Rename.Name = tableName_New;
                    i++;
                    tableNames_Result.Add(tableName_New);
                }
            }
            // Detaches the catalog from its connection after all renames.
            cat.ActiveConnection = null;
            return tableNames_Result;
        }
    }
}
