/*
 * Builds one SQL SELECT that loads either intervention plans or questionnaires, joined to their
 * comments, their participants and, for plans, an optional category value, and turns each result
 * row into an IntervPlan or IntervQuestionnaire for printing.
 * PlansQuestTablesInfo.SetTableAndColumnNames picks which table and column names the query uses.
 * The query text is built in a StringBuilder, with ID and session filters written in as numeric
 * literals, then run through HelperDBFunctions.GetDataTable. Any exception goes to
 * ExceptionProcessor and the method returns null; the connection is closed in every case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Base_Lib.DB;
using Base_Lib.ExceptionHandling;

using SpirolaDataProviderBase.DB;

using BelviVex.Participant.BOL;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Printing.Intervention;
using BelviVex.Intervention.DAL;

using SessionRequestsType = BelviVex.Intervention.BOL.Session.SessionRequestsType;


namespace BelviVex.Printing.DAL
{


    public class PrintDocument_PlansQuestList_DAO
    {

        /// <summary>
        /// Returns rows ordered by participant and then creation date. loadPlans picks plans or
        /// questionnaires. loadPlansQuestInSession adds the session join and lets sessionId filter.
        /// printedColumns decides which category joins are added and which values are read back.
        /// </summary>
        public static List<IntervPlanQuest> LoadPlansQuest(DBConnectionOptions dbConnectionOptions, SpirolaDBConnection.DatabaseType databaseType,
            SessionRequestsType sessionRequestsType, bool loadPlans, bool loadPlansQuestInSession,
            List<PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint> printedColumns, List<long> plansQuestIds, long? sessionId)
        {
            // Holds one flag per ColumnsToPrint value, indexed by the enum's integer value, so
            // each value cast to int must be below the number of enum values.
            bool[] printedColumnsBool = new bool[Enum.GetValues(typeof(PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint)).Length];
           

            // The session filter refers to the PlansQuestInSession alias, which exists only when
            // the session join is added, so the ID is dropped when that join is not requested.
            if (loadPlansQuestInSession == false)
            {
                sessionId = null;
            }


            SpirolaDBConnection spirolaConn = null;
            try
            {

                List<IntervPlanQuest> lstPlans;
                String dataCompleted; String dateToBeCompleted;
                // The completion date columns differ by request type. These names are used only
                // when reading rows, because PlansQuest.* already selects every date column.
                if (sessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                {
                    dataCompleted = "DateCompleted_Safety";
                    dateToBeCompleted = "DateToBeCompleted_Safety";
                }
                else if (sessionRequestsType == SessionRequestsType.HealthyLifestyleRequests)
                {
                    dataCompleted = "DateCompleted_Lifestyle";
                    dateToBeCompleted = "DateToBeCompleted_Lifestyle";
                }
                else
                {
                    dataCompleted = "DateCompleted";
                    dateToBeCompleted = "DateToBeCompleted";
                }


                // Every category join added later ends with ")", so one "(" per category goes in
                // front of the table name to keep the FROM clause balanced.
                StringBuilder queryAddedCategories = new StringBuilder(20);
                StringBuilder categoriesSelect = new StringBuilder(500);
                int joinedCategories = 0;
                int colLoad = 0;
                for (colLoad = 0; colLoad < printedColumns.Count; colLoad++)
                {
                    PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint printedCol = printedColumns[colLoad];
                    printedColumnsBool[(int)printedCol] = true;
                    // Category columns are joined only for plans, so questionnaires never get a
                    // QuestToBeCompleted join even when that column is requested.
                    if (loadPlans == true)
                    {
                        if (printedCol == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.QuestToBeCompleted)
                        {
                            queryAddedCategories.Append(@"(");
                            categoriesSelect.Append(@", QuestToBeCompleted");
                            joinedCategories++;
                        }
                    }
                }


                // Must run before any PlansQuestTablesInfo name is read, since it switches those
                // names between the plan and questionnaire tables.
                PlansQuestTablesInfo.SetTableAndColumnNames(loadPlans);
                string plansTable = PlansQuestTablesInfo.PlanQuestTable.TableName;
                string plansQuestInSessTable = PlansQuestTablesInfo.PlansQuestInSessionTable.TableName;                
                StringBuilder query = new StringBuilder(5000);


                // If opening the connection throws, spirolaConn is still null when it reaches the
                // error handler and CloseConnection.
                spirolaConn = SpirolaDBConnection.OpenSpirolaDBConnection(dbConnectionOptions, databaseType, true, false);


                query.Append(@"SELECT PlansQuest.*, Comments ");
                if (joinedCategories > 0)
                {
                    query.Append(categoriesSelect.ToString());
                }


               
                query.Append(@", ParticipantId_Spirola, ParticipantId_Company, FirstName, LastName, MiddleName, DateOfBirth ");
                // Trace with one category: "FROM ((" plus "(" gives three opens. The comments
                // join, the category join and the Participants join each close one.
                query.Append(@" FROM ((");
                


                if (joinedCategories > 0)
                {
                    query.Append(queryAddedCategories.ToString());
                }
                query.Append(plansTable);
                query.Append(@" AS  PlansQuest LEFT OUTER JOIN ");
                query.Append(PlansQuestTablesInfo.PlanQuestCommentsTable.TableName);
                query.Append(@" AS PlanQuestComments ON PlansQuest.");
                query.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                query.Append(@"=PlanQuestComments.PlanQuestId)");



                if (joinedCategories > 0)
                {
                    // Second pass over the same columns. Any column that is not a category leaves
                    // categoryId null and is skipped, so only QuestToBeCompleted produces a join
                    // here.
                    for (colLoad = 0; colLoad < printedColumns.Count; colLoad++)
                    {
                        PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint printedCol = printedColumns[colLoad];
                        long? categoryId = null;
                        String intervPlanCategoryTbl = null; String categoryTblAlias = null; String newColName = null;

                        if (printedCol == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.QuestToBeCompleted)
                        {
                            categoryId = IntervPlanSchema.TemplateIntervPlanSchema.QuestToBeCompleted_CatSchema.CategorySchemaID;
                            intervPlanCategoryTbl = "IntervPlanCategory1";
                            categoryTblAlias = "QuestToBeCompletedTbl";
                            newColName = "QuestToBeCompleted";
                        }


                        if (categoryId == null)
                        {
                            continue;
                        }



                        query.Append(@" LEFT OUTER JOIN ");
                        // The subquery narrows the category table to a single schema ID and
                        // renames ListItemId to the printed column name, so the row reader can
                        // find it by that name.
                        query.Append(@"(SELECT InterventionPlanId, ListItemId AS ");
                        query.Append(newColName);
                        query.Append(@" FROM ");
                        query.Append(intervPlanCategoryTbl);
                        query.Append(@" WHERE CategorySchemaId=");
                        query.Append(categoryId.Value);
                        query.Append(@") ");
                        query.Append(categoryTblAlias);
                        query.Append(@" ON PlansQuest.");
                        query.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                        query.Append(@"="); query.Append(categoryTblAlias);
                        query.Append(@".InterventionPlanId)");
                    }
                }

                // As an inner join, this drops any plan or questionnaire whose participant has no
                // row in Participants. It also closes the last open parenthesis of the FROM
                // clause.
                query.Append(@"  INNER JOIN Participants ON PlansQuest.ParticipantId=Participants.ParticipantId_Spirola) ");
                


                // Also an inner join, so only items that have a row in the session table are
                // returned, even when no sessionId filter follows.
                if (loadPlansQuestInSession == true)
                {
                    query.Append(@" INNER JOIN ");
                    query.Append(plansQuestInSessTable);
                    query.Append(" AS PlansQuestInSession ON PlansQuest.");
                    query.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                    query.Append(@"=PlansQuestInSession.");
                    query.Append(PlansQuestTablesInfo.PlansQuestInSessionTable.PlanQuestId_ColName);
                }

                // A null or empty ID list means no ID filter. With neither filter, no WHERE is
                // written and all rows are loaded.
                if ((plansQuestIds != null && plansQuestIds.Count > 0) || (sessionId != null))
                {
                    int wheresAdded = 0;
                    query.Append(@" WHERE ");

                    if (plansQuestIds != null && plansQuestIds.Count > 0)
                    {
                        wheresAdded++;
                        query.Append(@"(");
                        // Example: IDs 5 and 9 give "(PlansQuest.<id column>=5 OR PlansQuest.<id
                        // column>=9)".
                        for (int i = 0; i < plansQuestIds.Count; i++)
                        {
                            if (i != 0)
                            {
                                query.Append(@" OR ");
                            }
                            query.Append(@"PlansQuest.");
                            query.Append(PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName);
                            query.Append(@"=");
                            query.Append(plansQuestIds[i]);
                        }
                        query.Append(@")");
                    }

                    if (sessionId != null)
                    {
                        // Example with both filters and session 12: "(...ID list...) AND
                        // (PlansQuestInSession.SessionId=12)".
                        if (wheresAdded > 0)
                        {
                            query.Append(@" AND ");
                        }
                        query.Append(@"(");
                        query.Append(@"PlansQuestInSession.SessionId=");
                        query.Append(sessionId.Value);
                        query.Append(@")");
                    }
                }


                // ParticipantId comes from PlansQuest.*. This ordering keeps each participant's
                // items together, oldest first.
                query.Append(@" ORDER BY ParticipantId, ParticipantId_Spirola,");
                query.Append(PlansQuestTablesInfo.PlanQuestTable.DateCreated_ColName);
                DataTable dt = HelperDBFunctions.GetDataTable(spirolaConn, CommandType.Text, query.ToString());
                



                lstPlans = new List<IntervPlanQuest>(dt.Rows.Count);
                foreach (DataRow row in dt.Rows)
                {

                    // Parsing through ToString accepts any numeric column type. A NULL or
                    // non-numeric ID throws and ends in the catch, which returns null.
                    long id = long.Parse(row[PlansQuestTablesInfo.PlanQuestTable.PlanQuestId_ColName].ToString());


                    // A new participant object is made for every row, so items of the same
                    // participant do not share one instance.
                    ParticipantInfoBasic infoPat = new ParticipantInfoBasic(row["ParticipantId_Company"].ToString());
                    infoPat.Id_Spirola = long.Parse(row["ParticipantId_Spirola"].ToString());
                    infoPat.FirstName = row.IsNull("FirstName") == true ? String.Empty : row["FirstName"].ToString();
                    infoPat.LastName = row.IsNull("LastName") == true ? String.Empty : row["LastName"].ToString();
                    infoPat.MiddleName = row.IsNull("MiddleName") == true ? String.Empty : row["MiddleName"].ToString();



                    IntervPlanQuest planQuest;
                    if (loadPlans)
                    {

                        IntervPlan plan = new IntervPlan(id, infoPat);
                        planQuest = plan;

                        // The flag is tested only inside the plans branch, where a set flag means
                        // the joined QuestToBeCompleted column is present in the result.
                        if (printedColumnsBool[(int)PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.QuestToBeCompleted])
                        {
                            if (!(row.IsNull("QuestToBeCompleted")))
                            {
                                plan.QuestToBeCompleted = long.Parse(row["QuestToBeCompleted"].ToString());
                            }
                        }
                    }
                    else
                    {
                        IntervQuestionnaire quest = new IntervQuestionnaire(id, infoPat);
                        planQuest = quest;
                    }
                   
                    // NULL comments, including items with no comments row from the outer join,
                    // become an empty string.
                    planQuest.Comments = row.IsNull("Comments") == true ? String.Empty : row["Comments"].ToString(); ;
                    if (!(row.IsNull("DateCreated")))
                    {
                        planQuest.DateCreated = (DateTime)(row["DateCreated"]);
                    }
                    // Uses the column names chosen for the request type. A NULL date leaves the
                    // property unchanged.
                    if (!(row.IsNull(dateToBeCompleted)))
                    {
                        planQuest.DateToBeCompleted = (DateTime)(row[dateToBeCompleted]);
                    }
                    if (!(row.IsNull(dataCompleted)))
                    {
                        planQuest.DateCompleted = (DateTime)(row[dataCompleted]);
                    }

                    lstPlans.Add(planQuest);
                }


                return lstPlans;

            }
            catch (Exception ex)
            {
                // Callers get null on failure, which is distinct from an empty list when no rows
                // match.
                ExceptionProcessor.ProcessDBOperationError(spirolaConn, DatabaseOperationType.QueryingDB, ex, false);
                return null;
            }
            finally
            {
                // Runs after the return or the catch, so the connection is released on both
                // success and failure.
                SpirolaDBConnection.CloseConnection(spirolaConn);
            }
        }


    }
}
