/*
 * Reads and writes the Worksites table of the admin database and keeps the shared in-memory list
 * Worksite.Worksites in step with it. Each entry point that takes connection options opens its own
 * admin-database connection. It reports any exception through ExceptionProcessor instead of
 * rethrowing, closes the connection in a finally block, and returns false on failure. The
 * connection overload of LoadWorksites does the actual refresh; it is also called before an insert
 * so that the duplicate-name check sees current data. Insert, modify and delete each build one SQL
 * statement, which is run through HelperDBFunctions.ExecSQLUpdateStatements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;

using Base_Lib.UserControls;
using Base_Lib.DB;
using Base_Lib.ExceptionHandling;
using SpirolaDataProviderBase.DB;
using BelviVex.Intervention.BOL.Session;
using Base_Lib;


namespace BelviVex.Worksite
{
    public class WorksitesDAO
    {
        /// <summary>
        /// Numbering starts at 1, so the enum's default value 0 matches no operation, and
        /// InsertModifyDeleteWorksite builds no statement for it.
        /// </summary>
        public enum OperationType
        {
            InsertWorksite = 1,
            ModifyWorksite,
            DeleteWorksite,
        }

        /// <summary>
        /// Returns true only if the connection opened and the refresh finished without an
        /// exception.
        /// </summary>
        public static bool LoadWorksites(DBConnectionOptions adminDBConnOptions)
        {
            SpirolaDBConnection spirolaDBConnection = null;
            bool result = false;
            try
            {
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(adminDBConnOptions, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, true, false);

                LoadWorksites(spirolaDBConnection);

                result = true;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.UpdatingRecords, ex, false);
            }
            finally
            {
                // Runs on every path, including when opening the connection threw and
                // spirolaDBConnection is still null.
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }

            return result;
        }

        /// <summary>
        /// Refreshes Worksite.Worksites from the table while reusing existing Worksite objects. A
        /// worksite still in the database is updated from the fresh row and re-added; one that is
        /// gone is renamed and left out of the list; rows not known before are added last. For
        /// example, memory 1, 2, 3 and database 1, 3, 4 leave 1 and 3 updated in place, 2 renamed
        /// to Deleted..., and 4 added as a new object. Exceptions propagate to the caller.
        /// </summary>
        public static void LoadWorksites(SpirolaDBConnection spirolaDBConnection)
        {
            // Snapshot of the current list, taken before the list is cleared so the old objects
            // can be reused.
            WorksitesSortedList worksites = new WorksitesSortedList();
            int cnt = Worksite.Worksites.Count;
            for (int i = 0; i < cnt; i++)
            {
                worksites.Add(Worksite.Worksites.GetItemAt(i));
            }

            // Get Worksites from DB
            WorksitesSortedList worksitesFromDB = new WorksitesSortedList();
            // The list is cleared before the query, so if reading the table throws, the shared
            // list is left empty.
            Worksite.Worksites.Clear();

            DataTable questsTable = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, "SELECT WorksiteId, WorksiteName, Description FROM Worksites");
            if (questsTable != null)
            {
                foreach (DataRow dr in questsTable.Rows)
                {
                    // Name and description are read with as string, so database nulls become null;
                    // WorksiteId must parse as a 64-bit integer or the refresh throws.
                    Worksite worksite = new Worksite(Int64.Parse(dr["WorksiteId"].ToString()), dr["WorksiteName"] as string, dr["Description"] as string);
                    worksitesFromDB.Add(worksite);
                }
            }

            int nrDeletedWorksites = 0;
            for (int i = 0; i < cnt; i++)
            {
                Worksite worksite = worksites.GetItemAt(i);
                Worksite worksite2 = worksitesFromDB.TryGetValue(worksite.WorksiteId);
                if (worksite2 == null)
                {
                    nrDeletedWorksites++;

                    // The renamed object is not re-added, but any code still holding it sees the
                    // new name.
                    worksite.WorksiteName = "Deleted...";
                }
                else
                {
                    // Updates the existing instance from the database one rather than replacing
                    // it, so references held elsewhere stay the same object.
                    worksite.CopyFrom(worksite2);

                    Worksite.Worksites.Add(worksite);
                }

            }

            // New rows can exist only if the database now has more worksites or some old ones
            // vanished. With equal counts and no deletions, every old id was found, so both sets
            // match and this pass is skipped.
            if (worksites.Count < worksitesFromDB.Count || nrDeletedWorksites > 0)
            {
                cnt = worksitesFromDB.Count;
                for (int i = 0; i < cnt; i++)
                {
                    Worksite worksite = worksitesFromDB.GetItemAt(i);
                    // Skips ids already re-added above, so each id appears once.
                    if (!Worksite.Worksites.Contains(worksite.WorksiteId))
                    {
                        Worksite.Worksites.Add(worksite);
                    }
                }
            }
        }


        /// <summary>
        /// Insert, modify or delete worksite into/from SPIROLA DB
        /// </summary>
        public static bool InsertModifyDeleteWorksite(DBConnectionOptions adminDBConnOptions, Worksite worksite, OperationType operationType)
        {
            // Returns true only when the built statements ran successfully. A duplicate name on
            // insert, or any referencing rows on delete, shows a message and returns false without
            // changing the database.
            SpirolaDBConnection spirolaDBConnection = null;
            bool result = false;
            List<string> sqlStatements = new List<string>(4);
            DataTable dt = null;
            try
            {
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(adminDBConnOptions, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, true, false);

                StringBuilder updateStatement = new StringBuilder(2000);
                if (operationType == OperationType.InsertWorksite)
                {
                    // Reloads first so the name check runs against the current table rather than a
                    // possibly stale list; as a side effect, this also refreshes
                    // Worksite.Worksites.
                    LoadWorksites(spirolaDBConnection);
                    if (Worksite.Worksites.ContainsWorksiteWithName(worksite.WorksiteName))
                    {
                        CustomMessageBox.Show(string.Format("There is already a worksite with name:{0}!", worksite.WorksiteName), "Worksite name exists...");
                        return false;
                    }

                    updateStatement.Append("INSERT INTO Worksites(WorksiteId, WorksiteName, Description) VALUES(");
                    // The id is appended as a bare number, while the name and description are
                    // converted with ToDBValue as DBDataType.Text.
                    updateStatement.Append(worksite.WorksiteId);
                    updateStatement.Append(",");
                    updateStatement.Append(HelperDBFunctions.ToDBValue(worksite.WorksiteName, DBDataType.Text));
                    updateStatement.Append(",");
                    updateStatement.Append(HelperDBFunctions.ToDBValue(worksite.WorksiteDescription, DBDataType.Text));
                    updateStatement.Append(")");

                    sqlStatements.Add(updateStatement.ToString());
                }
                else if (operationType == OperationType.ModifyWorksite)
                {
                    // Changes only the name and description; the id in the WHERE clause selects
                    // the row and is not altered.
                    updateStatement.Append("UPDATE Worksites SET ");
                    updateStatement.Append("WorksiteName=");
                    updateStatement.Append(HelperDBFunctions.ToDBValue(worksite.WorksiteName, DBDataType.Text));
                    updateStatement.Append(",");
                    updateStatement.Append("Description=");
                    updateStatement.Append(HelperDBFunctions.ToDBValue(worksite.WorksiteDescription, DBDataType.Text));
                    updateStatement.Append(" WHERE WorksiteId=");
                    updateStatement.Append(worksite.WorksiteId);

                    sqlStatements.Add(updateStatement.ToString());
                }
                else if (operationType == OperationType.DeleteWorksite)
                {
                    // Refuses deletion while any of three tables still references the worksite: i
                    // = 0 checks QuestionnaireSessions, 1 checks IntervPlanSessions, and 2 checks
                    // QuestionnaireSurveys. The first table with a match decides the message.
                    for (int i = 0; i < 3; i++)
                    {
                        string tableName;
                        string reqName;
                        if (i == 0)
                        {
                            tableName = "QuestionnaireSessions";
                            reqName = "questionnaire requests";
                        }
                        else if (i == 1)
                        {
                            tableName = "IntervPlanSessions";
                            reqName = "intervention requests";
                        }
                        else
                        {
                            tableName = "QuestionnaireSurveys";
                            reqName = "questionnaire surveys";
                        }

                        // TOP 1 is enough because only the existence of a referencing row matters.
                        dt = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, string.Format("SELECT TOP 1 * FROM {0} WHERE WorksiteId={1}", tableName, worksite.WorksiteId));
                        if (dt != null && dt.Rows.Count >= 1)
                        {
                            CustomMessageBox.Show(string.Format("The worksite cannot be deleted, since there are {0} for worksite: {1}!", reqName, worksite.WorksiteName), "Worksite cannot be deleted...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }

                    updateStatement = new StringBuilder(1000);
                    updateStatement.Append("DELETE FROM Worksites WHERE WorksiteId=");
                    updateStatement.Append(worksite.WorksiteId);

                    sqlStatements.Add(updateStatement.ToString());
                }

                // Success here does not update Worksite.Worksites; only the insert path refreshed
                // it, and it did so before its statement ran.
                if (HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, sqlStatements))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.UpdatingRecords, ex, false);
            }
            finally
            {
                // Also runs after the early returns inside the try block, so the connection is
                // closed on those paths too.
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }

            return result;
        }

    }
}
