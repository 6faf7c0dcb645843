/*
 * Reads and writes intervention plan and questionnaire schemas, and the plans and questionnaires
 * filled out from them, in the administrative database through SpirolaDBConnection and SQL text
 * built in code. Public wrappers open a connection, call an overload that takes an open
 * connection, report any exception through ExceptionProcessor and close the connection in a
 * finally block. A plan or questionnaire is always loaded against a schema, which
 * LoadCreateIntervPlanQuestSchema builds from the schema, category schema and cover page tables
 * plus the shared cached custom data types. Saves queue one DbCommand per statement while walking
 * the category schema tree, run them in one transaction, and update the in-memory existence flags
 * only after commit.
 */
using System;
using System.Data;
using System.Text;
using Base_Lib;
using Base_Lib.DB;
using System.Collections.Generic;
using Base_Lib.ExceptionHandling;
using System.Data.Common;
using BelviVex.Participant.BOL;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.DB;
using Base_Lib.UserControls;
using Base_Lib.Styles;
using SpirolaDataProviderBase.DB;
using HelperDBFunctions = BelviVex.DB.HelperDBFunctions;
using CustomListItem = BelviVex.Intervention.BOL.CustomDataType.CustomListItem;
using NumericDataTypeInfo = BelviVex.Intervention.BOL.CustomDataType.NumericDataTypeInfo;
using CoverPageObject = BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject;
using LogoCoverPageObject = BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.LogoCoverPageObject;

namespace BelviVex.Intervention.DAL
{
    /// <summary>
    /// IntervPlanQuestDao is class which generates or loads intervention plan or questionnaire schemas, or
    /// intervention plans or questionnaires (intervention plan or questionnaire values) from administrative database.
    /// </summary>
    public class IntervPlanQuestDao
    {
        /// <summary>
        /// The values assigned to column HasListItemForUnknown in the category schema tables in the administrative database,
        /// if the category has either an empty list item or unknown item, or both
        /// </summary>
        public enum CategorySchemaUnknownEmptyListOptions { HasUnknownAndEmptyItems = 1, HasEmptyItem = 2, HasUnknownItem = 3 };

        #region Public static methods

        /// <summary>
        /// It retrieves latest value in column DateLastModified in Select Top 1 * From IntervPlanSchema or QuestSchema
        /// If value does not exist it gets 24 hours later, or in other words it returns Now.AddDays(1)
        /// </summary>
        /// <param name="spirolaDBConnection">Spirola Database connection</param>
        /// <param name="isIntervPlanOper">true - we use IntervPlanSchema, false - we use QuestSchema</param>
        public static DateTime? GetPlanQuestSchemaModifiedDate(SpirolaDBConnection spirolaDBConnection, bool isIntervPlanOper)
        {
            //Set the date in the future
            DateTime? dbModifDate = new DateTime?(DateTime.Now.AddDays(1));
            
            DataTable dataTable;
            string tableName;
            if (isIntervPlanOper)
            {
                tableName = "IntervPlanSchema";
            }
            else
            {
                tableName = "QuestSchema";
            }
            // The table name comes only from the two literals above, so no caller text reaches the
            // formatted query. TOP 1 without ORDER BY is enough because the schema loader requires
            // each schema table to hold exactly one record.
            dataTable = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text,
                string.Format("SELECT TOP 1 DateLastModified FROM {0}", tableName));
            // A null table, an empty table or a NULL DateLastModified in the single row all leave
            // the one-day-ahead default in place.
            if ((dataTable != null) && (dataTable.Rows.Count > 0))
            {
                DataRow dataRow = dataTable.Rows[0];
                if (!dataRow.IsNull("DateLastModified"))
                {
                    // The value is turned into text and parsed back with DateTime.Parse, so it
                    // round-trips through the current culture's date format instead of being cast
                    // to DateTime as the other loaders in this class do.
                    dbModifDate = DateTime.Parse(dataRow["DateLastModified"].ToString());
                }//END: if (!dataRow.IsNull(0))
            }//END: if dataTable is not null, etc.

            // Never null in practice: either the stored date or a moment one day after now, which
            // compares as later than any timestamp taken before this call.
            return dbModifDate;
        }//END: method GetPlanQuestSchemaModifiedDate

        /// <summary>
        /// It generates intervention plan controls for admin db
        /// </summary>
        /// <param name="participantInfo">Participant info to be used for creation</param>
        /// <param name="intervDBConnOptions">DBConnectionOptions to be used for connecting to intervention plan schema and plan values</param>
        /// <param name="databaseType">Type of database</param>
        /// <returns>The new plan</returns>
        public static IntervPlan CreateIntervPlan(ParticipantInfoBasic participantInfo,
                                                        DBConnectionOptions intervDBConnOptions, SpirolaDBConnection.DatabaseType databaseType)
        {
            // Both start as null: a null plan tells the connection-level LoadCreateIntervPlanQuest
            // to build a new IntervPlan instead of reading one, and a null schema makes it load
            // the schema from the same connection first.
            IntervPlanQuest plan = null;
            IntervPlanQuestSchema planSchema = null;
            
            // IntervPlanAllCategories is passed as the request type, so the new plan's completed
            // and due dates are later recalculated over every category type.
            bool success = LoadCreateIntervPlanQuest(participantInfo, ref planSchema, ref plan, intervDBConnOptions, databaseType,
                                                    SessionRequestsType.IntervPlanAllCategories);
            // On failure the error has already been reported and false comes back, so callers get
            // null instead of a half-built plan; the as cast also gives null if the object built
            // is not an IntervPlan.
            return (success ? plan as IntervPlan : null);
        }//END: method  CreateIntervPlan

        /// <summary>
        /// It generates questionnaire controls for admin db
        /// </summary>
        /// <param name="participantInfo">Participant info to be used for creation</param>
        /// <param name="intervDBConnOptions">DBConnectionOptions to be used for connecting to intervention plan schema and plan values</param>
        /// <param name="databaseType">Type of database</param>
        /// <returns>The new questionnaire</returns>
        public static IntervQuestionnaire CreateQuestionnaire(ParticipantInfoBasic participantInfo,
                                                       DBConnectionOptions intervDBConnOptions,
                                                       SpirolaDBConnection.DatabaseType databaseType)
        {
            IntervPlanQuest intervPlanQuest = null;
            IntervPlanQuestSchema intervPlanQuestSchema = null;
            // QuestionnaireRequests makes the connection-level loader take its questionnaire
            // branch and create an IntervQuestionnaire linked to a freshly loaded questionnaire
            // schema.
            bool success = LoadCreateIntervPlanQuest(participantInfo, ref intervPlanQuestSchema, ref intervPlanQuest,
                                                    intervDBConnOptions, databaseType, SessionRequestsType.QuestionnaireRequests);
            // Null when loading failed and was reported, or when the object is not an
            // IntervQuestionnaire.
            return (success ? intervPlanQuest as IntervQuestionnaire : null);
        }//END: method  CreateQuestionnaire

        /// <summary>
        /// It generates new instance (a copy) of an intervention plan schema based on the passed value
        /// </summary>
        /// <param name="intervDBConnOptions">intervention plan db connection options</param>
        /// <returns>A  new copy instance of IntervPlanSchema, loaded from database</returns>
        public static IntervPlanSchema CreateIntervPlanSchema(DBConnectionOptions intervDBConnOptions)
        {
            // loadExisting is false, so the schema loader requires the IntervPlanSchema table to
            // be empty and throws otherwise; the last argument true makes it work on a clone of
            // the cached custom data types. The database type is fixed to the administrative
            // database whatever the options describe.
            IntervPlanSchema intervPlanSchema = LoadCreateIntervPlanQuestSchema(false, intervDBConnOptions,
                                                    SpirolaDBConnection.DatabaseType.SpirolaAdminDB, SessionRequestsType.IntervPlanAllCategories, true) as IntervPlanSchema;
            // Null when the loader reported an error without building a schema, or when what it
            // built is not an IntervPlanSchema.
            return intervPlanSchema;
        }//END: method CreateIntervPlanSchema

        /// <summary>
        /// It generates new instance (a copy) of a questionnaire schema based on the passed value
        /// </summary>
        /// <param name="intervDBConnOptions">intervention plan db connection options</param>
        /// <returns>A copy instance of IntervQuestionnaireSchema, loaded from database</returns>
        public static IntervQuestionnaireSchema CreateQuestionnaireSchema(DBConnectionOptions intervDBConnOptions)
        {
            // Same path as CreateIntervPlanSchema with QuestionnaireRequests, so the QuestSchema
            // table must be empty and the questionnaire category schemas are read into a new
            // schema using cloned data types.
            IntervQuestionnaireSchema intervQuestionnaireSchema = LoadCreateIntervPlanQuestSchema(false, intervDBConnOptions,
                     SpirolaDBConnection.DatabaseType.SpirolaAdminDB, SessionRequestsType.QuestionnaireRequests, true) as IntervQuestionnaireSchema;

            return intervQuestionnaireSchema;
        }//END: method CreateQuestionnaireSchema

        /// <summary>
        /// It loads instance of IntervPlanQuestSchema from plan and quest administrative database file.
        /// It doesn't make new copy of the schema from database.
        /// </summary>
        /// <param name="intervDBConnOptions">Plan and schema administrative database connection</param>
        /// <param name="databaseType">Database type</param>
        /// <param name="sessionRequestsType">sessionRequestsType</param>
        /// <param name="isCalledFromPlanQuestDesigner">true - indicated that the loading operation is called from plan and quest designer (Intervention Plan Designer</param>
        /// <returns>An instance IntervPlanQuestSchema of loaded from administrative database</returns>
        public static IntervPlanQuestSchema LoadIntervPlanQuestSchema(DBConnectionOptions intervDBConnOptions,
                                                                       SpirolaDBConnection.DatabaseType databaseType,
                                                                       SessionRequestsType sessionRequestsType, bool isCalledFromPlanQuestDesigner)
        {
            // Loads the existing schema record; unlike the connection overload below, this path
            // always asks for predefined category schemas because the connection-opening loader
            // passes true for them.
            return LoadCreateIntervPlanQuestSchema(true, intervDBConnOptions, databaseType, sessionRequestsType, isCalledFromPlanQuestDesigner);
        }//END: method LoadIntervPlanQuestSchema

        /// <summary>
        /// It loads instance of IntervPlanQuestSchema from admin database.
        /// It doesn't make new copy of the schema from database.
        /// </summary>
        /// <param name="spirolaDBConnection">plan and schema administrative database connection</param>
        /// <param name="addPredefinedCategorySchemas">if true, it will add predeifned question category schemas</param>
        /// <param name="sessionRequestsType">sessionRequestsType</param>
        /// <param name="isCalledFromPlanQuestDesigner">true - indicated that the loading operation is called from plan and quest designer (Intervention Plan Designer</param>
        /// <returns>An instance IntervPlanQuestSchema of loaded from administrative database</returns>
        public static IntervPlanQuestSchema LoadIntervPlanQuestSchema(SpirolaDBConnection spirolaDBConnection, bool addPredefinedCategorySchemas,
            SessionRequestsType sessionRequestsType, bool isCalledFromPlanQuestDesigner)
        {
            // Uses the caller's open connection and never closes it; the caller also decides
            // whether predefined category schemas are added.
            return LoadCreateIntervPlanQuestSchema(spirolaDBConnection, true, addPredefinedCategorySchemas, sessionRequestsType, isCalledFromPlanQuestDesigner);
        }//END: method LoadIntervPlanQuestSchema


        /// <summary>
        /// It generates new instance (copy) of an intervention plan or questionnaire schema loaded from the administrative database.
        /// </summary>
        /// <param name="loadExistingIntervPlanQuestSchema">true - it will load existing intervention plan or questionnaire, false - new one will be generated</param>
        /// <param name="intervDBConnOptions">DbConnection options</param>
        /// <param name="databaseType">Type of database</param>
        /// <param name="sessionRequestsType">Type of requested intervention plan or questionnaire schema</param>
        /// <param name="isCalledFromPlanQuestDesigner">true - indicated that the loading operation is called from plan and quest designer (Intervention Plan Designer</param>
        /// <returns>An IntervPlanQuestSchema instance</returns>
        protected static IntervPlanQuestSchema LoadCreateIntervPlanQuestSchema(bool loadExistingIntervPlanQuestSchema, DBConnectionOptions intervDBConnOptions,
                                                                                SpirolaDBConnection.DatabaseType databaseType, 
                                                                                SessionRequestsType sessionRequestsType,
                                                                                bool isCalledFromPlanQuestDesigner)
        {
            IntervPlanQuestSchema intervPlanQuestSchema = null;
            // Declared outside the try so the finally block can close it; CloseConnection is
            // called whether or not opening succeeded.
            SpirolaDBConnection spirolaDBConnection = null;
            try
            {
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervDBConnOptions, databaseType, true, false);
                // Always asks for predefined category schemas. There is no catch here: the inner
                // loader reports its own errors through ExceptionProcessor and returns whatever
                // schema it built, and the finally only closes the connection.
                intervPlanQuestSchema = LoadCreateIntervPlanQuestSchema(spirolaDBConnection, loadExistingIntervPlanQuestSchema, true, sessionRequestsType, isCalledFromPlanQuestDesigner);
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
            return intervPlanQuestSchema;
       
        }//END: method LoadCreateIntervPlanQuestSchema


        /// <summary>
        /// It loads intervention plan or questionnaire from the administrative database.
        /// The intervention plan or questionnaire types are generated based on the value in SessionRequestsType paramater. 
        /// </summary>
        /// <param name="intervPlanQuest">The instance of IntervPlanQuest</param>
        /// <param name="intervDBConnOptions">DbConnection options</param>
        /// <param name="databaseType">Db type</param>
        /// <param name="sessionRequestsType">Indicates type of history operation (Q or P)</param>
        /// <returns>true if finishes successfuly, false otherwise</returns>
        public static bool LoadIntervPlanQuest(IntervPlanQuest intervPlanQuest, DBConnectionOptions intervDBConnOptions,
                                                SpirolaDBConnection.DatabaseType databaseType, SessionRequestsType sessionRequestsType)
        {
            // The schema starts as null, so the inner loader reads it from the database before
            // filling the passed object from its records.
            IntervPlanQuestSchema intervPlanQuestSchema = null;
            // The object passed in is not null, so the inner loader fills that same instance in
            // place instead of creating another one.
            return LoadCreateIntervPlanQuest(intervPlanQuest.ParticipantInfo, ref intervPlanQuestSchema, ref intervPlanQuest, intervDBConnOptions, databaseType, sessionRequestsType);
        }//END: method LoadIntervPlanQuest

        /// <summary>
        /// It loads intervention plan or questionnaire from the administrative database.
        /// The intervention plan or questionnaire types are generated based on the value in SessionRequestsType paramater. 
        /// </summary>
        /// <param name="intervPlanQuestSchema">IntervPlanQuestSchema to link the loaded intervention plan, or questionnaire to</param>
        /// <param name="intervPlanQuest">The instance of IntervPlanQuest</param>
        /// <param name="databaseType">Db type</param>
        /// <param name="sessionRequestsType">Indicates type of history operation (Q or P)</param>
        /// <returns>true if finishes successfuly, false otherwise</returns>
        public static bool LoadIntervPlanQuest(IntervPlanQuestSchema intervPlanQuestSchema, IntervPlanQuest intervPlanQuest, SpirolaDBConnection.DatabaseType databaseType, SessionRequestsType sessionRequestsType)
        {
            // Connection options come from the schema, so the plan or questionnaire is read from
            // the database the schema was loaded from; the schema is already set, so it is reused
            // rather than loaded again.
            return LoadCreateIntervPlanQuest(intervPlanQuest.ParticipantInfo, ref intervPlanQuestSchema, ref intervPlanQuest, intervPlanQuestSchema.IntervDBConnOptions, databaseType, sessionRequestsType);
        }//END: method LoadIntervPlanQuest

        /// <summary>
        /// It loads intervention plan or questionnaire from database file.
        /// The intervention plan or questionnaire types are generated based on the value in SessionRequestsType paramater. 
        /// </summary>
        /// <param name="intervPlanQuestSchema">IntervPlanQuestSchema to link the loaded intervention plan, or questionnaire to</param>
        /// <param name="intervPlanQuest">The instance of IntervPlanQuest</param>
        /// <param name="spirolaDBConnection">SpirolaDBConnection  instance</param>
        /// <param name="databaseType">Db type</param>
        /// <param name="sessionRequestsType">Indicates type of history operation (Q or P)</param>
        public static void LoadIntervPlanQuest(ref IntervPlanQuestSchema intervPlanQuestSchema, IntervPlanQuest intervPlanQuest, SpirolaDBConnection spirolaDBConnection, 
            SpirolaDBConnection.DatabaseType databaseType, SessionRequestsType sessionRequestsType)
        {
            // No catch here: exceptions from loading reach the caller, and the connection stays
            // open because the caller owns it. TransferPlanQuestBetweenDBs relies on this to load
            // from two connections in turn.
            LoadCreateIntervPlanQuest(intervPlanQuest.ParticipantInfo, ref intervPlanQuestSchema, ref intervPlanQuest, spirolaDBConnection, databaseType, sessionRequestsType);
        }//END: method LoadIntervPlanQuest

        /// <summary>
        /// It loads intervention plan or questionnaire from the administrative database.
        /// The intervention plan or questionnaire types are generated based on the value in SessionRequestsType paramater. 
        /// </summary>
        /// <param name="participantInfo">Participant info instance</param>
        /// <param name="intervPlanQuestSchema">IntervPlanQuestSchema to link the loaded intervention plan to</param>
        /// <param name="intervPlanQuest">The instance of IntervPlanQuest</param>
        /// <param name="intervDBConnOptions">DbConnection options</param>
        /// <param name="databaseType">Db type</param>
        /// <param name="sessionRequestsType">Indicates type of history operation (Q or P)</param>
        /// <returns>true if finishes successfuly, false otherwise</returns>
        private static bool LoadCreateIntervPlanQuest(ParticipantInfoBasic participantInfo, ref IntervPlanQuestSchema intervPlanQuestSchema, ref IntervPlanQuest intervPlanQuest,
                                        DBConnectionOptions intervDBConnOptions, SpirolaDBConnection.DatabaseType databaseType, SessionRequestsType sessionRequestsType)
        {
            SpirolaDBConnection spirolaDBConnection = null;
            try
            {
                //Connect to admin database
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervDBConnOptions, databaseType, true, false);

                // Delegates to the overload taking an open connection; reaching the next line
                // means the whole load, including any save caused by recalculated dates, finished
                // without an exception.
                LoadCreateIntervPlanQuest(participantInfo, ref intervPlanQuestSchema, ref intervPlanQuest, spirolaDBConnection, databaseType, sessionRequestsType);
                return true;
            }
            catch (Exception exc)
            {
                // Errors are reported as a querying operation; the false result makes wrappers
                // such as CreateIntervPlan return null.
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.QueryingDB, exc, false);
                return false;
            }
            finally
            {
                // The inner method restores event processing in its own finally; repeating it here
                // covers failures before the inner method runs, such as opening the connection,
                // when a caller passed an existing object.
                if(intervPlanQuest != null)
                {
                    intervPlanQuest.ProcessCategoryValueChangedEvents = true;
                }//END: if(intervPlanQuest != null)

                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }

        }//END: method LoadCreateIntervPlanQuest

        /// <summary>
        /// It loads intervention plan or questionnaire from database file.
        /// The intervention plan or questionnaire types are generated based on the value in SessionRequestsType paramater. 
        /// </summary>
        /// <param name="participantInfo">Participant info instance</param>
        /// <param name="intervPlanQuestSchema">IntervPlanQuestSchema to link the loaded intervention plan to</param>
        /// <param name="intervPlanQuest">The instance of IntervPlanQuest</param>
        /// <param name="spirolaDBConnection">Database connection instance</param>
        /// <param name="databaseType">Db type</param>
        /// <param name="sessionRequestsType">Indicates type of history operation (Q or P)</param>
        private static void LoadCreateIntervPlanQuest(ParticipantInfoBasic participantInfo, ref IntervPlanQuestSchema intervPlanQuestSchema, ref IntervPlanQuest intervPlanQuest, SpirolaDBConnection spirolaDBConnection,
                                        SpirolaDBConnection.DatabaseType databaseType, SessionRequestsType sessionRequestsType)
        {
            // Every request type other than QuestionnaireRequests takes the plan path, so safety,
            // lifestyle and all-categories requests share the same queries.
            bool isIntervPlanRequest = (sessionRequestsType != SessionRequestsType.QuestionnaireRequests);
            // Only the administrative database carries the ListItemIdInitial column, so both the
            // category query and the later read of that column depend on this flag.
            bool isSpirolaDB = (databaseType == SpirolaDBConnection.DatabaseType.SpirolaAdminDB);
            // Stays false for a freshly created object, which keeps the save at the end from
            // running; a new plan or questionnaire is written only when a caller saves it.
            bool isLoadedFromDB = false;
            IntervPlan intervPlan = null;
            IntervQuestionnaire questionnaire = null;
            IntervPlanSchema intervPlanSchema = null;
            IntervQuestionnaireSchema questionnaireSchema = null;
            
            // Exactly one of the two typed references is set, matching the request type; the as
            // cast leaves it null if a caller passes the other kind of object.
            if (isIntervPlanRequest)
            {
                intervPlan = intervPlanQuest as IntervPlan;
            }
            else
            {
                questionnaire = intervPlanQuest as IntervQuestionnaire;
            }
            //Proceed with operation
            try
            {
                //Construct object hierarchy
                string subcategoryIdColumnName;
                // This is the column holding the schema id in the IntervPlan or Quest table; it is
                // selected in the base query and read back from the base row by the same name.
                if (isIntervPlanRequest)
                {
                    subcategoryIdColumnName = "InterventionPlanSchemaId";
                }
                else
                {
                    subcategoryIdColumnName = "QuestSchemaId";
                }
                // A null object means create rather than read: no value queries run, and the new
                // object is only mapped to the schema further down.
                if (intervPlanQuest == null)
                {
                    //No plan or quest exists with passed id - so just generate a new one
                    isLoadedFromDB = false;

                    // A schema passed in by the caller is reused; otherwise the existing schema is
                    // loaded with predefined categories and the shared cached data types, since
                    // the designer flag is false.
                    if (intervPlanQuestSchema == null)
                    {
                        //Generate plan schema
                        intervPlanQuestSchema = LoadCreateIntervPlanQuestSchema(spirolaDBConnection, true, true, sessionRequestsType, false);
                    }

                    if (isIntervPlanRequest)
                    {
                        intervPlanSchema = intervPlanQuestSchema as IntervPlanSchema;
                        // The constructor links the new plan to the schema and participant;
                        // intervPlan is set too so the date recalculation after mapping can see
                        // it.
                        intervPlan = new IntervPlan(intervPlanSchema, participantInfo);
                        intervPlanQuest = intervPlan;
                    }
                    else
                    {
                        questionnaireSchema = intervPlanQuestSchema as IntervQuestionnaireSchema;
                        questionnaire = new IntervQuestionnaire(questionnaireSchema, participantInfo);
                        intervPlanQuest = questionnaire;
                    }
                    // Category value-change events are switched off while values are assigned and
                    // switched back on by the finally blocks, so building or loading does not
                    // trigger change handling.
                    intervPlanQuest.ProcessCategoryValueChangedEvents = false;
                }
                else
                {
                    isLoadedFromDB = true;
                    // The object already carries its Id, which every query below filters on;
                    // events are switched off before any value is assigned to it.
                    intervPlanQuest.ProcessCategoryValueChangedEvents = false;

                    // Capacity three fits the plan case of base row, level 1 categories and level
                    // 2 categories; a questionnaire needs only the base row and one category
                    // query.
                    List<string> sqlQueries = new List<string>(3);
                    long idPlanQuest;
                    StringBuilder sbQuery = null;
                    DataSet dsIntervPlanAndSchema = null;

                    //Generate query for reading intervention plan or questionnaire base info
                    sbQuery = new StringBuilder(2000);
                    sbQuery.Append("SELECT ");
                    sbQuery.Append(subcategoryIdColumnName);
                    // The comments table is left-joined, so a plan or questionnaire without
                    // comments still returns its base row, with NULL Comments and NULL
                    // IdInComments.
                    sbQuery.Append(", ParticipantId, DateCreated, DateLastModified, tblComments.Comments AS Comments ");

                    if (isIntervPlanRequest)
                    {
                        // Plans keep separate completed and due dates for safety and lifestyle
                        // categories. IdInComments is the joined comments key, and whether it is
                        // NULL later tells if a comments row exists.
                        sbQuery.Append(", DateCompleted_Safety, DateToBeCompleted_Safety, DateCompleted_Lifestyle, DateToBeCompleted_Lifestyle, tblComments.PlanQuestId as IdInComments FROM IntervPlan LEFT OUTER JOIN ");
                        sbQuery.Append("IntervPlan_Comments AS tblComments ON IntervPlan.Id=tblComments.PlanQuestId");
                        // The Id is appended as a number; the same value filters every category
                        // query built below.
                        sbQuery.Append(" WHERE IntervPlan.Id="); sbQuery.Append(intervPlanQuest.Id);
                    }
                    else
                    {
                        // Questionnaires have one completed and due date pair plus an optional
                        // SurveyId in place of the per-type plan dates.
                        sbQuery.Append(", DateCompleted, DateToBeCompleted, SurveyId, tblComments.PlanQuestId as IdInComments FROM Quest LEFT OUTER JOIN ");
                        sbQuery.Append("Quest_Comments AS tblComments ON Quest.QuestId=tblComments.PlanQuestId");
                        sbQuery.Append(" WHERE Quest.QuestId="); sbQuery.Append(intervPlanQuest.Id);
                    }
                    sqlQueries.Add(sbQuery.ToString());
                    bool isCategoryLevel2Queries = false;
                    bool isCategoryLevel1Queries = false;
                    int maxLvl = 0;
                    // maxLvl sets how many category queries follow: 0 gives one QuestCategory
                    // query for a questionnaire, 1 gives an IntervPlanCategory1 query and an
                    // IntervPlanCategory2 query for a plan.
                    if (isIntervPlanRequest)
                        maxLvl = 1;
                    // Each pass appends one query; its position in sqlQueries becomes its table
                    // name Table_N in the returned data set, so the order here must match the qI
                    // checks in the reading loop.
                    for (int lvlI = 0; lvlI <= maxLvl; lvlI++)
                    {
                        //Generate query for reading intervention plan or questionnaire categories

                        sbQuery = new StringBuilder(2000);
                        // Id, CategorySchemaId and ListItemId exist in every category table;
                        // ListItemIdInitial is requested only from the administrative database.
                        sbQuery.Append("SELECT Id, CategorySchemaId, ListItemId ");
                        if (isSpirolaDB)
                        {
                            sbQuery.Append(", ListItemIdInitial");
                        }

                        if (isIntervPlanRequest && lvlI == 0)
                        {
                            // Level 1 plan categories live in IntervPlanCategory1 with no value
                            // tables, so only the list item and the adherence and success ids are
                            // selected; the reader therefore skips numeric and text values for
                            // these rows.
                            sbQuery.Append(", AdherenceToPlanItemId, PlanWasSuccessfulItemId FROM IntervPlanCategory1 ");
                        }
                        else
                        {
                            // The CatId... columns are the keys of the left-joined value tables; a
                            // NULL key means no row exists in that table, and the reader turns
                            // each non-NULL key into a CategoryValueExistsInDB bit.
                            sbQuery.Append(", tblNumValue.CategoryId AS CatIdNumVal");
                            sbQuery.Append(", tblTextValue.CategoryId AS CatIdTextVal");
                            sbQuery.Append(", tblSubcategoryId.CategoryId AS CatIdSubcatId");
                            sbQuery.Append(", NumericValue, TextValue, SelectedSubcategorySchemaId ");
                            string numValTblName;
                            string textValTblName;
                            string selSubcatIdValTblName;
                            if (isIntervPlanRequest)
                            {
                                // Plans use five value tables: numeric, text, selected
                                // subcategory, adherence level and success status; questionnaires
                                // use only the first three.
                                numValTblName = "IntervPlanCatValue_Numeric";
                                textValTblName = "IntervPlanCatValue_Text";
                                selSubcatIdValTblName = "IntervPlanCatValue_SubcatId";
                                sbQuery.Append(", tblAdherenceLevel.CategoryId AS CatIdAdhLev");
                                sbQuery.Append(", tblSuccessStatus.CategoryId AS CatIdSuccessSt");
                                // Five opening parentheses are matched by the five LEFT OUTER
                                // JOINs appended here and below, each join closing one, so adding
                                // or removing a join means changing this count.
                                sbQuery.Append(", AdherenceToPlanItemId, PlanWasSuccessfulItemId FROM (((((IntervPlanCategory2 AS CategoryTbl ");
                                // For level 2 and deeper, the save stores adherence and success
                                // ids in these two value tables, so the unqualified id columns in
                                // the select list are read through these joins.
                                sbQuery.Append(" LEFT OUTER JOIN IntervPlanCatValue_AdherenceLevel AS tblAdherenceLevel ON tblAdherenceLevel.CategoryId=CategoryTbl.Id) ");
                                sbQuery.Append(" LEFT OUTER JOIN IntervPlanCatValue_SucessStatus AS tblSuccessStatus  ON tblSuccessStatus.CategoryId=CategoryTbl.Id) ");
                            }
                            else
                            {
                                numValTblName = "QuestCatValue_Numeric";
                                textValTblName = "QuestCatValue_Text";
                                selSubcatIdValTblName = "QuestCatValue_SubcatId";
                                // Three opening parentheses for the three shared value-table joins
                                // that follow.
                                sbQuery.Append(" FROM (((QuestCategory AS CategoryTbl ");
                            }
                            // These three joins are shared by plans and questionnaires; only the
                            // table names chosen above differ.
                            sbQuery.Append(" LEFT OUTER JOIN "); sbQuery.Append(numValTblName); sbQuery.Append(" AS tblNumValue  ON tblNumValue.CategoryId=CategoryTbl.Id) ");
                            sbQuery.Append(" LEFT OUTER JOIN "); sbQuery.Append(textValTblName); sbQuery.Append(" AS tblTextValue  ON tblTextValue.CategoryId=CategoryTbl.Id) ");
                            sbQuery.Append(" LEFT OUTER JOIN "); sbQuery.Append(selSubcatIdValTblName); sbQuery.Append(" AS tblSubcategoryId  ON tblSubcategoryId.CategoryId=CategoryTbl.Id) ");
                        }
                        sbQuery.Append(" WHERE "); 
                        if (isIntervPlanRequest)
                        {
                            // Both plan category tables are tied to the plan by
                            // InterventionPlanId, so one filter serves level 1 and level 2 alike.
                            sbQuery.Append(" InterventionPlanId=");
                        }
                        else
                        {
                            sbQuery.Append(" QuestId=");
                        }
                        sbQuery.Append(intervPlanQuest.Id);
                        sqlQueries.Add(sbQuery.ToString());
                    }//END: for(int lvlI = 0; lvlI <= maxLvl; lvlI++)
               
                    // All queries run in one call, and the results come back as tables named
                    // Table_0, Table_1 and so on in list order.
                    dsIntervPlanAndSchema = HelperDBFunctions.GetDataset(spirolaDBConnection, CommandType.Text, sqlQueries);
                    

                    // qI indexes the same list that produced the queries: 0 is the base row; for a
                    // plan 1 is level 1 and 2 is level 2; for a questionnaire 1 holds every
                    // category.
                    for (int qI = 0; qI < sqlQueries.Count; qI++)
                    {
                        isCategoryLevel2Queries = false;                        
                        isCategoryLevel1Queries = false;
                        // For a questionnaire both flags stay false, so its rows take every
                        // value-reading branch; for a plan, qI 0 also sets the level 2 flag, but
                        // the base-row branch never reads it.
                        if (isIntervPlanRequest)
                        {
                            if (qI == 1)
                            {
                                isCategoryLevel1Queries = true;
                            }
                            else
                            {
                                isCategoryLevel2Queries = true;
                            }
                        }
                        
                        DataTable dtIntervPlanBase = dsIntervPlanAndSchema.Tables[string.Format("Table_{0}", qI)];

                        // The base query filters on one Id, so at most one row is expected; with
                        // no row, the schema is not loaded here and the object is not
                        // re-initialised.
                        if ((qI == 0))
                        {
                            //Load base info: dates and comments of intervention plan or questionnaire
                            foreach (DataRow drIntervPlanBase in dtIntervPlanBase.Rows)
                            {
                                idPlanQuest = long.Parse(drIntervPlanBase[subcategoryIdColumnName].ToString());
                                // The schema is loaded only when the caller supplied none, with
                                // predefined categories and the cached data types.
                                if (intervPlanQuestSchema == null)
                                {
                                    //Generate plan schema
                                    intervPlanQuestSchema = LoadCreateIntervPlanQuestSchema(spirolaDBConnection, true, true, sessionRequestsType, false);
                                }
                                // The typed schema reference is kept because FindCategorySchema
                                // differs between plan and questionnaire schemas in the category
                                // loop below.
                                if (isIntervPlanRequest)
                                {
                                    intervPlanSchema = intervPlanQuestSchema as IntervPlanSchema;
                                }
                                else
                                {
                                    questionnaireSchema = intervPlanQuestSchema as IntervQuestionnaireSchema;
                                }

                                // Re-initialises the object with its own Id, the schema and the
                                // participant before any field is set, so the values read next are
                                // not overwritten by initialisation.
                                intervPlanQuest.InitIntervPlanQuest(intervPlanQuest.Id, intervPlanQuestSchema, participantInfo);

                                // Date columns are cast directly to DateTime, so the provider must
                                // return that type; NULL becomes a null nullable date.
                                intervPlanQuest.DateCreated = drIntervPlanBase.IsNull("DateCreated") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateCreated"];
                                intervPlanQuest.DateLastModified = drIntervPlanBase.IsNull("DateLastModified") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateLastModified"];

                                if (isIntervPlanRequest)
                                {
                                    // intervPlan was taken from the passed object at the start, so
                                    // these assignments need that object to be an IntervPlan
                                    // whenever the request is for a plan.
                                    intervPlan.DateCompleted_Safety = drIntervPlanBase.IsNull("DateCompleted_Safety") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateCompleted_Safety"];
                                    intervPlan.DateToBeCompleted_Safety = drIntervPlanBase.IsNull("DateToBeCompleted_Safety") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateToBeCompleted_Safety"];
                                    intervPlan.DateCompleted_Lifestyle = drIntervPlanBase.IsNull("DateCompleted_Lifestyle") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateCompleted_Lifestyle"];
                                    intervPlan.DateToBeCompleted_Lifestyle = drIntervPlanBase.IsNull("DateToBeCompleted_Lifestyle") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateToBeCompleted_Lifestyle"];
                                }
                                else
                                {
                                    questionnaire.DateCompleted = drIntervPlanBase.IsNull("DateCompleted") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateCompleted"];
                                    questionnaire.DateToBeCompleted = drIntervPlanBase.IsNull("DateToBeCompleted") ? (DateTime?)null : (DateTime)drIntervPlanBase["DateToBeCompleted"];
                                    // SurveyId goes through text and long.Parse, so any integer
                                    // column type is accepted; NULL gives a null id.
                                    questionnaire.SurveyId = drIntervPlanBase.IsNull("SurveyId") ? (long?)null : (long.Parse(drIntervPlanBase["SurveyId"].ToString()));
                                }//END: if(isIntervPlanRequest)...else

                                // A comments row exists whenever the joined key is not NULL, even
                                // if its text is empty; the save uses this flag to choose between
                                // UPDATE, INSERT and DELETE.
                                intervPlanQuest.CommentsExistsInDB = !(drIntervPlanBase.IsNull("IdInComments"));
                                // The as cast turns DBNull into null, so a missing comment stays
                                // null instead of becoming text.
                                intervPlanQuest.Comments = drIntervPlanBase["Comments"] as string;
                                if (intervPlanQuest.Comments != null)
                                {
                                    // Only trailing whitespace is removed; leading spaces are kept
                                    // as stored.
                                    intervPlanQuest.Comments = intervPlanQuest.Comments.TrimEnd();
                                }
                            }

                        }
                        else
                        {
                            //Load also level 1 categories and subcategories  
                            long categoryId, categorySchemaId;
                            IntervPlanQuestCategorySchema categorySchema;
                            IntervPlanCategorySchema intervPlanCategorySchema;
                            IntervQuestionnaireCategorySchema questionnaireCategorySchema;
                            IntervPlanQuestCategory intervPlanQuestCategory;
                            IntervPlanCategory intervPlanCategory;
                            IntervQuestionnaireCategory intervQuestionnaireCategory;
                            long listItemId;
                            CustomListItem listItem;
                            double num;

                            foreach (DataRow drIntervPlanBase in dtIntervPlanBase.Rows)
                            {
                                // Every category row needs non-NULL Id and CategorySchemaId; both
                                // are parsed through their text form.
                                categoryId = long.Parse(drIntervPlanBase["Id"].ToString());
                                categorySchemaId = long.Parse(drIntervPlanBase["CategorySchemaId"].ToString());
                                // Schema and category references are cleared for each row, so a
                                // row whose schema is not found cannot reuse objects set by the
                                // previous row.
                                categorySchema = null;
                                intervPlanCategorySchema = null;
                                questionnaireCategorySchema = null;

                                intervPlanQuestCategory = null;
                                intervPlanCategory = null;
                                intervQuestionnaireCategory = null;

                                if (isIntervPlanRequest)
                                {
                                    // qI == 1 is true for the level 1 query, telling
                                    // FindCategorySchema to search level 1 category schemas; level
                                    // 2 rows are searched among deeper levels.
                                    categorySchema = intervPlanSchema.FindCategorySchema(categorySchemaId, qI == 1);
                                    // A row whose schema id is not in the loaded schema, for
                                    // example a level 1 category left out by the request type's
                                    // filter, is skipped without error.
                                    if (categorySchema != null)
                                    {
                                        intervPlanCategorySchema = categorySchema as IntervPlanCategorySchema;
                                        // The constructor ties the new category to the plan and
                                        // its schema; the setters below act on this object.
                                        intervPlanCategory = new IntervPlanCategory(categoryId, intervPlan, intervPlanCategorySchema);
                                        intervPlanQuestCategory = intervPlanCategory;
                                    }//if (categorySchema != null)
                                }
                                else
                                {
                                    // Questionnaire schemas are searched by id alone, without a
                                    // level flag.
                                    categorySchema = questionnaireSchema.FindCategorySchema(categorySchemaId);
                                    if (categorySchema != null)
                                    {
                                        questionnaireCategorySchema = categorySchema as IntervQuestionnaireCategorySchema;
                                        intervQuestionnaireCategory = new IntervQuestionnaireCategory(categoryId, questionnaire, questionnaireCategorySchema);
                                        intervPlanQuestCategory = intervQuestionnaireCategory;
                                    }//if (categorySchema != null)
                                }
                                if (intervPlanQuestCategory != null)
                                {
                                    // Level 1 plan rows lack the value-table columns, so the
                                    // selected subcategory and existence bits are read only for
                                    // level 2 plan rows and questionnaire rows.
                                    if (!isCategoryLevel1Queries)
                                    {
                                        // A NULL selected subcategory becomes -1, which the save
                                        // treats as no selection because it writes only ids of 0
                                        // or more.
                                        intervPlanQuestCategory.SelectedSubcategorySchemaId = drIntervPlanBase.IsNull("SelectedSubcategorySchemaId") ? -1 : (Int64)HelperFunctions.ConvertDecimalToLong(drIntervPlanBase["SelectedSubcategorySchemaId"]);
                                        // Each bit records that a row already sits in that value
                                        // table, so the save will update or delete it rather than
                                        // insert. Bits are OR-ed in, so bits already on the object
                                        // are kept.
                                        if (!drIntervPlanBase.IsNull("CatIdNumVal"))
                                        {
                                            intervPlanQuestCategory.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.NumericValueExistsInDB;
                                        }//END: if (!drIntervPlanBase.IsNull("CatIdNumVal"))

                                        if (!drIntervPlanBase.IsNull("CatIdTextVal"))
                                        {
                                            intervPlanQuestCategory.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.TextValueExistsInDB;
                                        }//END: if (!drIntervPlanBase.IsNull("CatIdTextVal"))

                                        if (!drIntervPlanBase.IsNull("CatIdSubcatId"))
                                        {
                                            intervPlanQuestCategory.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.SelectedSubcatSchemaIdExistsInDB;
                                        }//END: if (!drIntervPlanBase.IsNull("CatIdSubcatId"))       

                                        // Only level 2 plan rows carry the adherence and
                                        // success-status join keys.
                                        if (isCategoryLevel2Queries)
                                        {
                                            if (!drIntervPlanBase.IsNull("CatIdAdhLev"))
                                            {
                                                intervPlanQuestCategory.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.AdherenceToPlanIdExistsInDB;
                                            }

                                            if (!drIntervPlanBase.IsNull("CatIdSuccessSt"))
                                            {
                                                intervPlanQuestCategory.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.PlanSuccessStatusIdExistsInDB;
                                            }
                                        }//END: if (isCategoryLevel2Queries) 

                                    }//END: if (!isCategoryLevel1Queries)
                                    //Reset initial list item id
                                    intervPlanQuestCategory.ListItemIdInitial = null;

                                    //Set custom list item value to category
                                    listItemId = -1;
                                    // listItemId and listItem are reset for each row, with -1
                                    // meaning no stored item; ListItemIdInitial was just cleared
                                    // and is set again only from the administrative database
                                    // further down.
                                    listItem = null;
                                    // A category schema without a value data type, such as a
                                    // header, gets neither a list nor a text value.
                                    if (categorySchema.ValueDataType != null)
                                    {
                                        if (categorySchema.ValueDataType.IsListType)
                                        {
                                            // Custom list types store the chosen item's id in
                                            // ListItemId; numeric list types store the item's
                                            // number in the numeric value table instead.
                                            if (categorySchema.ValueDataType.UsesCustomListItems)
                                            {
                                                // NULL means no choice: listItemId stays -1 and no
                                                // item is assigned.
                                                listItemId = drIntervPlanBase.IsNull("ListItemId") ? -1 : long.Parse(drIntervPlanBase["ListItemId"].ToString());
                                                if (listItemId != -1)
                                                {
                                                    // The unknown item is shared across types and is not
                                                    // part of a type's own item collection, so its id is
                                                    // checked before the lookup.
                                                    if (listItemId != CustomDataTypes.LIST_ITEM_FOR_UNKNOWN.Id)
                                                    {
                                                        // If the stored id is not among the type's current
                                                        // items, the lookup gives null and the category
                                                        // keeps its default value.
                                                        listItem = categorySchema.ValueDataType.CustomListItems.TryGetValue(listItemId);
                                                    }
                                                    else
                                                    {
                                                        listItem = CustomDataTypes.LIST_ITEM_FOR_UNKNOWN;
                                                    }
                                                }//if (listItemId != -1)
                                            }
                                            else
                                            {
                                                // Numeric list values come from the numeric value
                                                // table, which level 1 plan rows do not join.
                                                if (!isCategoryLevel1Queries)
                                                {
                                                    if (drIntervPlanBase.IsNull("NumericValue"))
                                                    {
                                                        listItem = null;
                                                    }
                                                    else
                                                    {
                                                        // Parsed through text, so the column may hold any
                                                        // numeric type.
                                                        num = double.Parse(drIntervPlanBase["NumericValue"].ToString());
                                                        // Negative values stand for the unknown answer,
                                                        // matching the save, which writes -1 for the unknown
                                                        // item. Example: a stored -1 loads as the unknown
                                                        // item, while a stored 3 loads the item whose
                                                        // numeric value is 3.
                                                        if (num >= 0)
                                                        {
                                                            listItem = categorySchema.ValueDataType.GetCustomListItemByNumericValue(num);
                                                        }
                                                        else
                                                        {
                                                            listItem = CustomDataTypes.LIST_ITEM_FOR_UNKNOWN;
                                                        }//END: if (num >= 0)
                                                    }//END: if (drIntervPlanBase.IsNull("NumericValue")) 
                                                }//END: if (!isCategoryLevel1Queries)
                                            }//END: if (categorySchema.ValueDataType.UsesCustomListItems)

                                            // Only a non-null item is assigned, so a lookup that
                                            // found nothing leaves the category's current value
                                            // untouched.
                                            if (listItem != null)
                                            {
                                                intervPlanQuestCategory.ListItemValue = listItem;
                                            }//END: if(listItem != null)
                                        }
                                        else
                                        {
                                            if (!isCategoryLevel1Queries)
                                            {
                                                // Non-list types restore only their text here; level
                                                // 1 plan rows have no text column, so the branch is
                                                // skipped for them.
                                                intervPlanQuestCategory.TextValue = (drIntervPlanBase.IsNull("TextValue") ? null : (string)drIntervPlanBase["TextValue"]);
                                            }
                                        }
                                    }//END: if (categorySchema.ValueDataType != null)


                                    // Restored only from the administrative database, because only
                                    // its query selects the column. The save treats a non-null
                                    // ListItemIdInitial as a reason to keep the category row.
                                    if (isSpirolaDB)
                                    {
                                        if (!drIntervPlanBase.IsNull("ListItemIdInitial"))
                                        {
                                            intervPlanQuestCategory.ListItemIdInitial = long.Parse(drIntervPlanBase["ListItemIdInitial"].ToString());
                                        }//END: if (!drIntervPlanBase.IsNull("ListItemIdInitial"))
                                    }//END: if (isSpirolaDB)

                                    // Both plan category queries return these two columns, so
                                    // adherence and success values are restored for level 1 and
                                    // level 2 plan categories.
                                    if (isIntervPlanRequest)
                                    {
                                        //Load values for adherence to plan
                                        listItemId = -1;
                                        listItem = null;
                                        if (!drIntervPlanBase.IsNull("AdherenceToPlanItemId"))
                                        {
                                            // The id is resolved against the predefined adherence
                                            // level data type; an id not found there leaves the
                                            // value unset.
                                            listItemId = long.Parse(drIntervPlanBase["AdherenceToPlanItemId"].ToString());
                                            if (listItemId != -1)
                                            {
                                                listItem = CustomDataTypes.ADHERENCE_LEVEL_DATATYPE.CustomListItems.TryGetValue(listItemId);
                                                if (listItem != null)
                                                {
                                                    // intervPlanCategory is not null here because, for
                                                    // plan requests, intervPlanQuestCategory is only
                                                    // ever set from it.
                                                    intervPlanCategory.AdherenceToPlanItemValue = listItem;
                                                }//END: if(listItem != null)
                                            }

                                        }//END: if (!drIntervPlanBase.IsNull("AdherenceToPlanItemId"))


                                        //Load values for plan was successful id
                                        listItemId = -1;
                                        listItem = null;
                                        if (!drIntervPlanBase.IsNull("PlanWasSuccessfulItemId"))
                                        {
                                            listItemId = long.Parse(drIntervPlanBase["PlanWasSuccessfulItemId"].ToString());
                                            if (listItemId != -1)
                                            {
                                                // Resolved against the predefined plan-success
                                                // status data type; an unknown id leaves the value
                                                // unset.
                                                listItem = CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE.CustomListItems.TryGetValue(listItemId);
                                                if (listItem != null)
                                                {
                                                    intervPlanCategory.PlanWasSucessfulItemValue = listItem;
                                                }//END: if(listItem != null)
                                            }
                                        }//END: if (!drIntervPlanBase.IsNull("PlanWasSuccessfulItemId")) 
                                    }

                                }//END: if (intervPlanQuestCategory != null)
                            }// END: foreach (DataRow dr in dt.Rows)
                        }//END: if(qI == 0)...else 
                    }//END: for(int qI = 0; qI < sqlQueries.Count; qI++)
                }//END: if (intervPlanQuest == null)...else

                //Map current states of intervention plan or questionnaire categories to intervention plan or questionnaire category schemas
                intervPlanQuestSchema.MapToIntervPlanQuest(intervPlanQuest, false);

                //Reset the flags
                intervPlanQuest.IsDirty = false;
                // The dirty flag is cleared right after mapping, so only changes made by the date
                // recalculation below count as changes needing a save.
                if ((intervPlan != null) && isIntervPlanRequest)
                {
                    IntervPlanCategorySchema.CategoryType categoryType;
                    // The request type picks which categories the completed and due dates are
                    // recalculated from: all, safety, or lifestyle for any other plan request.
                    switch (sessionRequestsType)
                    {
                        case SessionRequestsType.IntervPlanAllCategories:
                            {
                                categoryType = IntervPlanCategorySchema.CategoryType.Any;
                                break;
                            }//END: case SessionRequestsType.IntervPlanAllCategories:
                        case SessionRequestsType.SafetyAssessmentRequests:
                            {
                                categoryType = IntervPlanCategorySchema.CategoryType.SafetyCategory;
                                break;
                            }//END: case SessionRequestsType.SafetyAssessmentRequests:
                        default:
                            {
                                // Any plan request other than the two named above, such as the
                                // lifestyle request, maps to lifestyle categories.
                                categoryType = IntervPlanCategorySchema.CategoryType.LifestyleCategory;
                                break;
                            }
                    }//END: switch(sessionRequestsType)

                    //Update dates in intervention plan
                    intervPlan.RecaluclateCompletedToBeCompletedDate(categoryType, true);
                }//END: if (intervPlan != null)

                //if the loaded plan/quest was changed, save the current data
                if ((intervPlanQuest.IsDirty) && (isLoadedFromDB))
                {
                    // Saves on the same connection so recalculated dates reach the database at
                    // once; freshly created objects never reach this call. Exceptions from the
                    // save leave this method after the finally re-enables events.
                    SaveIntervPlanQuest(intervPlanQuest, spirolaDBConnection, null, null, false);
                }//END: if ((intervPlanQuest.IsDirty) && (isLoadedFromDB))
                
            }
            finally
            {
                // Re-enables value-change events on every exit, including exceptions, so the
                // object is never left with events switched off.
                if(intervPlanQuest != null)
                {
                    intervPlanQuest.ProcessCategoryValueChangedEvents = true;
                }//END: if(intervPlanQuest != null)
            }
        }//END: method LoadCreateIntervPlanQuest

        /// <summary>
        /// It creates new or updates existing intervention plan or questionnaire record in database.
        /// </summary>
        /// <param name="intervPlanQuest">Instance of IntervPlanQuest</param>
        /// <param name="databaseType">Database type</param>
        /// <param name="queriesBeforeSaveQuest">Additional queries to be executed before intervention plan or questionnaire is saved to database</param>
        /// <param name="queriesAfterSaveQuest">Additional queries to be executed after intervention plan or questionnaire is saved to database</param>
        /// <param name="showConfirmationMessage">Indicates whether or not to show confirmation message upon successful completion of the operation</param>
        /// <returns>true if completed successfuly, false otherwise</returns>
        public static bool SaveIntervPlanQuest(IntervPlanQuest intervPlanQuest, SpirolaDBConnection.DatabaseType databaseType, IList<string> queriesBeforeSaveQuest,
                                            IList<string> queriesAfterSaveQuest,  bool showConfirmationMessage)
        {
            SpirolaDBConnection spirolaDBConnection = null;
            try
            {
                //Open connection
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervPlanQuest.IntervPlanQuestSchema.IntervDBConnOptions, databaseType, true, false);
                // Exceptions thrown before the inner transaction starts, such as the plan
                // validation stop, land in the catch and make this method return false.
                SaveIntervPlanQuest(intervPlanQuest, spirolaDBConnection, queriesBeforeSaveQuest, queriesAfterSaveQuest, showConfirmationMessage);
                return true;
            }
            catch (Exception exc)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.UpdatingRecords, exc, false);
                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }//END: method SaveIntervPlanQuest


        /// <summary>
        /// It creates new or updates existing intervention plan or questionnaire record in database.
        /// </summary>
        /// <param name="intervPlanQuest">Instance of IntervPlanQuest</param>
        /// <param name="queriesBeforeSaveQuest">Additional queries to be executed before intervention plan or questionnaire is saved to database</param>
        /// <param name="queriesAfterSaveQuest">Additional queries to be executed after intervention plan or questionnaire is saved to database</param>
        /// <param name="spirolaDBConnection">Administrative database connection</param>
        /// <param name="showConfirmationMessage">Indicates whether or not to show confirmation message upon successful completion of the operation</param>
        public static void SaveIntervPlanQuest(IntervPlanQuest intervPlanQuest, SpirolaDBConnection spirolaDBConnection,
                                        IList<string> queriesBeforeSaveQuest, IList<string> queriesAfterSaveQuest,
                                        bool showConfirmationMessage)
        {
            // Holds a failure caught during the transaction so the flag updates in the finally can
            // see it; the error is reported only after them.
            Exception exception = null;
            StringBuilder sbQueryStr = new StringBuilder(1000);
            IntervPlan intervPlan = null;
            IntervQuestionnaire quest = null;
            // All category values are read through the schema's category tree, so the object must
            // be mapped to this schema before saving.
            IntervPlanQuestSchema intervPlanQuestSchema = intervPlanQuest.IntervPlanQuestSchema;
            
            //Perform data validation for intervention plans only -for now
            IntervPlanSchema intervPlanSchema = null;
            IntervQuestionnaireSchema questSchema = null;
            // The participant is synchronised with the administrative database before any
            // statement is built, outside the transaction.
            intervPlanQuest.ParticipantInfo.SynchParticipantInfoWithAdminDB(spirolaDBConnection, true); 
            if (intervPlanQuest is IntervPlan)
            {
                intervPlan = intervPlanQuest as IntervPlan;
                intervPlanSchema = intervPlanQuestSchema as IntervPlanSchema;
                
                //VALIDATION moved from Save Menu Item Event Handler
                //Make sure that at least one of the safety or lifestyle categories are checked
                bool isInterventionPlanCategoryValueChecked = false;
                // A plan may be saved only if at least one level 1 category directly under the
                // root has a Yes value; the loop stops at the first one found.
                for (int catI = 0; catI < intervPlan.IntervPlanQuestSchema.RootCategorySchema.NumOfSubcategories; catI++)
                {
                    IntervPlanQuestCategorySchema intervPlanCategorySchema = intervPlan.IntervPlanQuestSchema.RootCategorySchema[catI];

                    if (intervPlanCategorySchema.IntervPlanQuestCategoryValue.IsYesValue)
                    {
                        isInterventionPlanCategoryValueChecked = true;
                        break;
                    }//END: if(intervPlanCategorySchema.IntervPlanQuestCategoryValue.IsYesValue)

                }//END: for (int catI = 0; catI < intervPlan.IntervPlanQuestSchema.RootCategorySchema.NumOfSubcategories; catI++)

                //Check to see if a Yes is checked
                if (isInterventionPlanCategoryValueChecked == false)
                {
                    // The user sees the message and the method leaves through an exception meant
                    // to carry no further message; this happens before the transaction opens, so
                    // nothing is written.
                    CustomMessageBox.Show("Plan cannot be saved, unless at least one safety or lifestyle category is checked!", "No selection made...");
                    ExceptionProcessor.ThrowNoErrorMessageException();
                }//END: if(isInterventionPlanCategoryValueChecked == false)

                //Recalculate the Completed and ToBeCompleted dates
                intervPlan.RecaluclateCompletedToBeCompletedDate(IntervPlanCategorySchema.CategoryType.Any, true);
                
            }//END: if (intervPlanQuest is IntervPlan) 
            else
            {
                quest = intervPlanQuest as IntervQuestionnaire;
                questSchema = intervPlanQuestSchema as IntervQuestionnaireSchema;
            }//if (intervPlanQuest is IntervPlan)
            

            // Commands are only collected at first; none runs until every statement has been
            // built, so a failure while building leaves the database untouched.
            DbTransaction dbTransaction = null;
            List<DbCommand> dbCommands = new List<DbCommand>(30);

            // One timestamp serves DateLastModified, a new DateCreated and the category values,
            // and it is copied into the object only after commit.
            DateTime dbModifDate = DateTime.Now;
            try
            {
                //Create new transaction
                dbTransaction = spirolaDBConnection.Connection.BeginTransaction();

                //Add custom queries
                if (queriesBeforeSaveQuest != null)
                {
                    // Caller queries run first, inside the same transaction and in the order
                    // given.
                    foreach (string sqlQuery in queriesBeforeSaveQuest)
                    {
                        AddSQLCommandToTransaction(dbTransaction, dbCommands, sqlQuery);
                    }//END: foreach(string sqlQuery in queriesBeforeSaveQuest)
                }//END: if (queriesBeforeSaveQuest != null)
                
                //Plan or quest
                if (intervPlanQuest.RecordExistsInDB)
                {
                    // An existing record is updated by its key, Id for plans and QuestId for
                    // questionnaires; DateCreated is never changed by an update.
                    sbQueryStr.Append("UPDATE "); sbQueryStr.Append(intervPlan != null ? "IntervPlan" : "Quest");
                    sbQueryStr.Append(" SET ");
                    sbQueryStr.Append("DateLastModified="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dbModifDate, false));
                    // DateCompleted and DateToBeCompleted are written for both kinds of record, in
                    // addition to the plan-only safety and lifestyle dates.
                    sbQueryStr.Append(", DateCompleted="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlanQuest.DateCompleted, true));
                    sbQueryStr.Append(", DateToBeCompleted="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlanQuest.DateToBeCompleted, true));
                    if (intervPlan != null)
                    {
                        sbQueryStr.Append(", DateCompleted_Safety="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateCompleted_Safety, true));
                        sbQueryStr.Append(", DateToBeCompleted_Safety="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateToBeCompleted_Safety, true));
                        sbQueryStr.Append(", DateCompleted_Lifestyle="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateCompleted_Lifestyle, true));
                        sbQueryStr.Append(", DateToBeCompleted_Lifestyle="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateToBeCompleted_Lifestyle, true));
                    }
                    else
                    {
                        // SurveyId may be null; ToDBValue turns it into the matching SQL literal.
                        sbQueryStr.Append(", SurveyId="); sbQueryStr.Append(HelperDBFunctions.ToDBValue(quest.SurveyId, DBDataType.Numeric));
                    }
                    sbQueryStr.Append(" WHERE "); sbQueryStr.Append(intervPlan != null ? "Id" : "QuestId"); sbQueryStr.Append("="); sbQueryStr.Append(intervPlanQuest.Id);
                }
                else
                {
                    // A new record takes its Id from the object, so ids are assigned before saving
                    // rather than by the database; DateCreated and DateLastModified both get the
                    // save timestamp.
                    sbQueryStr.Append("INSERT INTO "); sbQueryStr.Append(intervPlan != null ? "IntervPlan" : "Quest");
                    sbQueryStr.Append("("); sbQueryStr.Append(intervPlan != null ? "Id, " : "QuestId, ");
                    sbQueryStr.Append("ParticipantId, "); sbQueryStr.Append(intervPlan != null ? "InterventionPlanSchemaId" : "QuestSchemaId");
                    sbQueryStr.Append(", DateCreated, DateLastModified, DateCompleted, DateToBeCompleted");
                    if (intervPlan != null)
                    {
                        sbQueryStr.Append(", DateCompleted_Safety, DateToBeCompleted_Safety, DateCompleted_Lifestyle, DateToBeCompleted_Lifestyle ");
                    }
                    else
                    {
                        sbQueryStr.Append(", SurveyId ");
                    }
                    sbQueryStr.Append(") VALUES(");
                    sbQueryStr.Append(intervPlanQuest.Id); sbQueryStr.Append(", ");
                    sbQueryStr.Append(intervPlanQuest.ParticipantId_Spirola); sbQueryStr.Append(", ");
                    // SchemaID links the record to the schema it was filled out from.
                    sbQueryStr.Append(intervPlanQuest.IntervPlanQuestSchema.SchemaID); sbQueryStr.Append(", ");
                    sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dbModifDate, false)); sbQueryStr.Append(", ");
                    sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dbModifDate, false)); sbQueryStr.Append(", ");
                    sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlanQuest.DateCompleted, true)); sbQueryStr.Append(", ");
                    sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlanQuest.DateToBeCompleted, true));
                    if (intervPlan != null)
                    {
                        sbQueryStr.Append(", "); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateCompleted_Safety, true));
                        sbQueryStr.Append(", "); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateToBeCompleted_Safety, true));
                        sbQueryStr.Append(", "); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateCompleted_Lifestyle, true));
                        sbQueryStr.Append(", "); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(intervPlan.DateToBeCompleted_Lifestyle, true));
                    }
                    else
                    {
                        sbQueryStr.Append(", "); sbQueryStr.Append(HelperDBFunctions.ToDBValue(quest.SurveyId, DBDataType.Numeric));
                    }
                    sbQueryStr.Append(")");
                }//END: if (intervPlanQuest.RecordExistsInDB)
                // The plan or questionnaire row is queued before comments and category values, so
                // those rows run after their parent record.
                AddSQLCommandToTransaction(dbTransaction, dbCommands, sbQueryStr.ToString());
                
                //End: plan or quest

                //Save comments
                if ((intervPlanQuest.Comments != null) && (intervPlanQuest.Comments != string.Empty))
                {
                    // A non-empty comment is updated in place when a comments row was loaded and
                    // inserted otherwise; the requested operation is recorded now and applied to
                    // CommentsExistsInDB only after commit.
                    sbQueryStr = new StringBuilder(1000);

                    if (intervPlanQuest.CommentsExistsInDB)
                    {
                        intervPlanQuest.RequestedDBOperOnComments = IntervPlanQuest.RequestedDBOper.Update;

                        sbQueryStr.Append("UPDATE "); sbQueryStr.Append(intervPlan != null ? "IntervPlan_Comments" : "Quest_Comments"); 
                        sbQueryStr.Append(" SET Comments="); sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanQuest.Comments, DBDataType.Text));
                        // Comments rows are keyed by PlanQuestId, which holds the plan or
                        // questionnaire Id.
                        sbQueryStr.Append(" WHERE PlanQuestId="); sbQueryStr.Append(intervPlanQuest.Id);
                    }
                    else
                    {
                        intervPlanQuest.RequestedDBOperOnComments = IntervPlanQuest.RequestedDBOper.Insert;
                        
                        sbQueryStr.Append("INSERT INTO "); sbQueryStr.Append(intervPlan != null ? "IntervPlan_Comments" : "Quest_Comments"); 
                        sbQueryStr.Append("(PlanQuestId, Comments) VALUES(");
                        sbQueryStr.Append(intervPlanQuest.Id); sbQueryStr.Append(",");
                        sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanQuest.Comments, DBDataType.Text));
                        sbQueryStr.Append(")");
                    }

                    AddSQLCommandToTransaction(dbTransaction, dbCommands, sbQueryStr.ToString());
                }
                else
                {
                    // A null or empty comment deletes an existing comments row; when no row exists
                    // nothing is queued.
                    if (intervPlanQuest.CommentsExistsInDB)
                    {
                        //Delete comments in database
                        intervPlanQuest.RequestedDBOperOnComments = IntervPlanQuest.RequestedDBOper.Delete;

                        sbQueryStr = new StringBuilder(1000);
                        sbQueryStr.Append("DELETE FROM "); sbQueryStr.Append(intervPlan != null ? "IntervPlan_Comments" : "Quest_Comments"); 
                        sbQueryStr.Append(" WHERE PlanQuestId="); sbQueryStr.Append(intervPlanQuest.Id);
                        AddSQLCommandToTransaction(dbTransaction, dbCommands, sbQueryStr.ToString());
                    }//END: if (intervPlanQuest.CommentsExistsInDB)

                }
                
                //Save category values
                AddUpdateInsertCommands_ModifyPlanQuest(intervPlanQuestSchema.RootCategorySchema, dbTransaction, dbCommands, dbModifDate);

                //Add custom queries
                if (queriesAfterSaveQuest != null)
                {
                    // Caller queries for after the save run last, still inside the same
                    // transaction.
                    foreach (string sqlQuery in queriesAfterSaveQuest)
                    {
                        AddSQLCommandToTransaction(dbTransaction, dbCommands, sqlQuery);
                    }//END: foreach(string sqlQuery in queriesAfterSaveQuest)
                }//END: if (queriesAfterSaveQuest != null)

                // Commands run strictly in list order: before-queries, record, comments, category
                // values and after-queries.
                foreach (DbCommand cmd in dbCommands)
                {
                    cmd.ExecuteNonQuery();
                }

                // Only after commit does the in-memory state change, so a failure anywhere above
                // leaves the object exactly as it was.
                dbTransaction.Commit();

                // RecordExistsInDB still holds the old value here, so DateCreated is set only for
                // a record that was just inserted.
                if (!intervPlanQuest.RecordExistsInDB)
                {
                    intervPlanQuest.DateCreated = dbModifDate;
                }
                intervPlanQuest.DateLastModified = dbModifDate;
                // From now on a second save updates this record instead of inserting it.
                intervPlanQuest.RecordExistsInDB = true;
                intervPlanQuest.IsDirty = false;

            }
            catch (Exception exc)
            {
                // Rollback undoes every command run so far; the in-memory flags were not yet
                // touched, so object and database stay consistent.
                if (dbTransaction != null)
                    dbTransaction.Rollback();

                exception = exc;
            }
            finally
            {
                // The single parameter tells the category processor whether the save succeeded; on
                // failure it leaves every flag as it was.
                object[] parameters = new object[] {exception == null};
                // The delegate captures intervPlanSchema so the processor knows whether to handle
                // the plan-only value tables and the level 1 rule.
                IntervPlanQuestSchema.CategorySchemaProcessor categoryStatusProcessor = delegate (IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] processorParameters)
                {
                    SetCategoryRecordExistsInDBStatus(categorySchema, processorParameters, intervPlanSchema != null);
                };
                // Runs over every category schema in the tree whether or not the save succeeded,
                // but the processor acts only when parameters[0] is true.
                intervPlanQuestSchema.ProcessCategorySchemas_All(categoryStatusProcessor, true, parameters);
                // Comment flags follow the operation recorded while building the SQL: insert or
                // update means a row now exists, delete means none does; the recorded operation is
                // then reset to None.
                if (exception == null)
                {
                    //Proceed to further operations Comments, etc
                    if (intervPlanQuest.RequestedDBOperOnComments == IntervPlanQuest.RequestedDBOper.Insert
                        || intervPlanQuest.RequestedDBOperOnComments == IntervPlanQuest.RequestedDBOper.Update)
                    {
                        intervPlanQuest.CommentsExistsInDB = true;
                    }
                    else if (intervPlanQuest.RequestedDBOperOnComments == IntervPlanQuest.RequestedDBOper.Delete)
                    {
                        intervPlanQuest.CommentsExistsInDB = false;
                    }
                    intervPlanQuest.RequestedDBOperOnComments = IntervPlanQuest.RequestedDBOper.None;

                    // The confirmation text says plan or questionnaire depending on whether the
                    // object is a plan.
                    if (showConfirmationMessage)
                    {
                        CustomMessageBox.Show(string.Format("The {0} was saved!",
                            (intervPlan != null ? "plan" : "questionnaire")),
                            string.Format("{0} saved...", (intervPlan != null ? "Plan" : "Questionnaire")));
                    }
                }
            }
            // The error is reported only after the finally block, with true as the last argument,
            // unlike the wrapper methods that pass false.
            if (exception != null)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.UpdatingRecords, exception, true);
            }
           
        }//END: SaveIntervPlanQuest

        /// <summary>
        /// It saves cover page object (PlanQuestCoverPageObjects.CoverPageObject) to database
        /// </summary>
        /// <param name="spirolaDBConnection">DB Connection</param>
        /// <param name="coverPageObject">Cover page object to be saved</param>
        /// <param name="isIntervPlanSchemaElement">true - new IntervPlanSchemaElements element record is saved, false - then QuestSchemaElements</param>
        protected static void SavePlanQuestSchemaCoverPageObject(SpirolaDBConnection spirolaDBConnection, CoverPageObject coverPageObject, bool isIntervPlanSchemaElement)
        {
            string tableName;
            // Three parallel lists: the column name, value and SQL type at one index belong
            // together, so each column must be added to all three in the same order.
            List<string> dbColumnsToInsUpdate = new List<string>(10);
            // Capacity is copied from the first list's capacity of ten; nine columns are added
            // below.
            List<object> dbValuesToInsUpdate = new List<object>(dbColumnsToInsUpdate.Capacity);
            List<DBDataType> columnsSqlDataType = new List<DBDataType>(dbColumnsToInsUpdate.Capacity);
            if (isIntervPlanSchemaElement)
            {
                tableName = "IntervPlanSchemaElements";
            }
            else
            {
                tableName = "QuestSchemaElements";
            }

            // Id comes first and holds the object's key, which the loader matches against the
            // schema's cover page dictionary.
            dbColumnsToInsUpdate.Add("Id");
            dbValuesToInsUpdate.Add(coverPageObject.CoverPageObjKey);
            columnsSqlDataType.Add(DBDataType.Numeric);

            dbColumnsToInsUpdate.Add("ElementText");
            dbValuesToInsUpdate.Add(coverPageObject.Text);
            columnsSqlDataType.Add(DBDataType.Text);

            dbColumnsToInsUpdate.Add("Description");
            dbValuesToInsUpdate.Add(coverPageObject.Description);
            columnsSqlDataType.Add(DBDataType.Text);

            dbColumnsToInsUpdate.Add("AdditionalProperties");
            // Extra properties are serialised to text here and parsed back by
            // OnAdditionalPropertiesLoadedFromDB when the schema is loaded.
            dbValuesToInsUpdate.Add(coverPageObject.GenerateAdditionalPropertiesOnSave());
            columnsSqlDataType.Add(DBDataType.Text);

            dbColumnsToInsUpdate.Add("X");
            dbValuesToInsUpdate.Add(coverPageObject.X);
            columnsSqlDataType.Add(DBDataType.Numeric);

            dbColumnsToInsUpdate.Add("Y");
            // Y is written from Coord_Y and read back into it; Offset_Y below holds
            // DistanceFromObjectAbove.
            dbValuesToInsUpdate.Add(coverPageObject.Coord_Y);
            columnsSqlDataType.Add(DBDataType.Numeric);

            dbColumnsToInsUpdate.Add("Offset_Y");
            dbValuesToInsUpdate.Add(coverPageObject.DistanceFromObjectAbove);
            columnsSqlDataType.Add(DBDataType.Numeric);

            dbColumnsToInsUpdate.Add("Width");
            dbValuesToInsUpdate.Add(coverPageObject.Width);
            columnsSqlDataType.Add(DBDataType.Numeric);

            dbColumnsToInsUpdate.Add("Height");
            dbValuesToInsUpdate.Add(coverPageObject.Height);
            columnsSqlDataType.Add(DBDataType.Numeric);

            // The helper inserts or updates the row in the element table chosen above, so the same
            // call serves new and existing cover page objects.
            HelperDBFunctions.InsUpdateRecordWithExistenceCheckAfterOperation(spirolaDBConnection, false, tableName, 1, dbColumnsToInsUpdate, dbValuesToInsUpdate, columnsSqlDataType);
        }//END: SavePlanQuestSchemaCoverPageObject

        /// <summary>
        /// It saves IntervPlanQuestSchema logo cover page object record to database
        /// </summary>
        /// <param name="intervPlanQuestSchema">Schema object</param>
        /// <param name="databaseType">Database type</param>
        /// <param name="saveLogoImageToo">true - logo image is saved too, false only cover page object graph is saved</param>
        /// <returns>true - successfuly completed, false - error</returns>
        public static bool SaveIntervPlanQuestLogoCoverPageObject(IntervPlanQuestSchema intervPlanQuestSchema, SpirolaDBConnection.DatabaseType databaseType, bool saveLogoImageToo)
        {
            SpirolaDBConnection spirolaDBConnection = null; 
            try
            {
                //Open connection
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervPlanQuestSchema.IntervDBConnOptions, databaseType, true, false);
                // The schema's runtime type picks both the element table and the image type,
                // keeping plan and questionnaire logos apart.
                bool isPlanSchema = intervPlanQuestSchema is IntervPlanSchema;
                LogoCoverPageObject logoCoverPageObject = intervPlanQuestSchema.CoverPageObjects.LogoObject;
                // The logo's position and size are saved first; the schema save skips the logo
                // object, so this method is how it is written.
                SavePlanQuestSchemaCoverPageObject(spirolaDBConnection, logoCoverPageObject, isPlanSchema);
                // The image is written only on request and when one is set; with a null image
                // nothing is written, so a stored image stays as it is.
                if(saveLogoImageToo && logoCoverPageObject.LogoImage != null)
                {
                    //Save Image byte array in db
                    LoadSaveByteArraysObjectsInAdminDB_Helper.SaveImageInAdminDB(spirolaDBConnection, (isPlanSchema ? LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.IntervPlanLogo : LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.QuestLogo), logoCoverPageObject.LogoImage);
                }
                return true;
            }
            catch (Exception exception)
            {
                // Reported as a general modifying operation; the caller only sees false.
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.ModifyingDBGeneral, exception, false);
                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }//END: SaveIntervPlanQuestLogoCoverPageObject

        /// <summary>
        /// It saves intervention plan or questionnaire schema in administrative database.
        /// </summary>
        /// <param name="intervPlanQuestSchema">The intervention plan or questionnaire schema to be saved</param>
        /// <param name="idsOfDeletedCategoriesAtLevel">Ids of deleted category schemas per level, which will be deleted
        /// from administrative database.</param>        
        /// <param name="saveAlsoCustomDataTypes">true - saves value types also, false saves boolean values only</param>
        /// <param name="databaseType">Database type</param>
        /// <returns> true if completed succesfully, false otherwise</returns>
        public static bool SaveIntervPlanQuestSchema(IntervPlanQuestSchema intervPlanQuestSchema, List<List<Int64>> idsOfDeletedCategoriesAtLevel,
                                                        bool saveAlsoCustomDataTypes, SpirolaDBConnection.DatabaseType databaseType)
        {
            SpirolaDBConnection spirolaDBConnection = null;
            try
            {
                //Open connection
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervPlanQuestSchema.IntervDBConnOptions, databaseType, true, false);
                // The inner save throws on failure after rolling back in its own finally; the
                // catch here reports the error and returns false.
                SaveIntervPlanQuestSchema(intervPlanQuestSchema, idsOfDeletedCategoriesAtLevel, saveAlsoCustomDataTypes, spirolaDBConnection);
                return true;
            }
            catch (Exception exception)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.ModifyingDBGeneral, exception, false);
                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }//END: method SaveIntervPlanQuestSchema

       

        /// <summary>
        /// It adds updates and insert new intervention plan and category values to the passed list of commands.
        /// </summary>
        /// <param name="categorySchema">the category schema</param>
        /// <param name="dbTransaction">Transaction the commands belong to</param>
        /// <param name="dbCommandsList">List of commands to be executed</param>
        /// <param name="dbModifDate">Modification date</param>
        private static void AddUpdateInsertCommands_ModifyPlanQuest(IntervPlanQuestCategorySchema categorySchema, DbTransaction dbTransaction, List<DbCommand> dbCommandsList, DateTime dbModifDate)
        {
            //if the root category schema, process only subcategories
            if (categorySchema.Level < 1)
            {
                // The root holds no record of its own, so only its children are processed before
                // returning.
                foreach (IntervPlanQuestCategorySchema subcatSchema in categorySchema)
                {
                    AddUpdateInsertCommands_ModifyPlanQuest(subcatSchema, dbTransaction, dbCommandsList, dbModifDate);
                }//END: foreach(IntervPlanCategorySchema subcatSchema in categorySchema)
                return;
            }//if (categorySchema.Level < 1)

            // Per-category working state; the SQL literals start as NULL and the flags as false,
            // and each check below can only switch them on.
            string tableName = null;
            IntervPlanCategorySchema intervPlanCategorySchema = null;
            IntervQuestionnaireCategorySchema questCategorySchema = null;
            IntervPlanQuestCategory intervPlanQuestCategory = null;
            IntervPlanCategory intervPlanCategory = null;

            string tableNameNumberVal = null;
            string tableNameTextVal = null;
            string tableNameSelSubcatId = null;
            string intervPlanOrQuestFldName;

            // These hold SQL text ready to paste into a statement, not typed values; NULL is
            // written wherever nothing sets them.
            string sqlListItemId = "NULL";
            string valNum = "NULL";
            string sqlSelectedSubcategorySchemaId = "NULL";
            string sqlValText = "NULL";
            string listItemIdAdherenceLevel = "NULL";
            string listItemIdPlanSuccessfulLevel = "NULL";

            // recordExistsInDB here means the category row should exist after this save, not that
            // it exists now; the other ...Exists flags mean the same for each value table.
            bool recordExistsInDB = false;
            bool numValExistsExists = false;
            bool textValExistsExists = false;
            bool selSubcatIdExistsExists = false;
            bool adherenceToPlanExistsExists = false;
            bool planSuccessStatusExistsExists = false;

            StringBuilder sbQueryStr = null;
            if (categorySchema is IntervPlanCategorySchema)
            {
                intervPlanCategorySchema = categorySchema as IntervPlanCategorySchema;
                intervPlanCategory = intervPlanCategorySchema.IntervPlanCategoryValue;
                intervPlanQuestCategory = intervPlanCategory;

                // Plans tie categories to the plan by InterventionPlanId, questionnaires by
                // QuestId.
                intervPlanOrQuestFldName = "InterventionPlanId";
                // Level 1 plan categories have their own table and no value tables, so the value
                // table names stay null for them.
                if (categorySchema.Level == 1)
                {
                    tableName = "IntervPlanCategory1";
                }
                else
                {
                    tableName = "IntervPlanCategory2";

                    //Determine values to store in database
                    tableNameNumberVal = "IntervPlanCatValue_Numeric";
                    tableNameTextVal = "IntervPlanCatValue_Text";
                    tableNameSelSubcatId = "IntervPlanCatValue_SubcatId";
                }
            }//if (categorySchema is IntervPlanCategorySchema)
            else
            {
                questCategorySchema = categorySchema as IntervQuestionnaireCategorySchema;
                // From here on questionnaire categories are handled through the common base type.
                intervPlanQuestCategory = questCategorySchema.IntervPlanQuestCategoryValue as IntervQuestionnaireCategory;
                intervPlanOrQuestFldName = "QuestId";
                tableName = "QuestCategory";

                //Determine values to store in database
                tableNameNumberVal = "QuestCatValue_Numeric";
                tableNameTextVal = "QuestCatValue_Text";
                tableNameSelSubcatId = "QuestCatValue_SubcatId";
            }//END: if (categorySchema is IntervPlanCategorySchema)

            // Requested operations are cleared at the start of every save, which also drops flags
            // left over from a save that failed.
            intervPlanQuestCategory.RequestedDBOperForCat = IntervPlanQuestCategory.RequestedDBOperForCatEnum.NoOperation;

            //Determine values
            if (intervPlanQuestCategory.ListItemIdInitial != null)
            {
                // A loaded initial list item keeps the category row even when no other value is
                // set.
                recordExistsInDB = true;
            }//END: if (intervPlanQuestCategory.ListItemIdInitial.HasValue)

            // Only categories with radio-button subcategories and a selection of 0 or more store a
            // selected subcategory id; -1 means no selection.
            if ((categorySchema.HasRadiobuttonSubcategories) && (intervPlanQuestCategory.SelectedSubcategorySchemaId >= 0))
            {
                recordExistsInDB = true;
                selSubcatIdExistsExists = true;
                sqlSelectedSubcategorySchemaId = intervPlanQuestCategory.SelectedSubcategorySchemaId.ToString();
            }

            if (intervPlanCategory != null)
            {
                if (categorySchema.Level == 1)
                {
                    // Level 1 plan categories always keep their row.
                    recordExistsInDB = true;
                }


                // A set adherence or success value is written, and its presence alone keeps the
                // category row.
                if (!intervPlanCategory.AdherenceToPlanItemValue.IsNull)
                {
                    recordExistsInDB = true;
                    adherenceToPlanExistsExists = true;
                    listItemIdAdherenceLevel = intervPlanCategory.AdherenceToPlanItemValue.Id.ToString();
                }
                if (!intervPlanCategory.PlanWasSucessfulItemValue.IsNull)
                {
                    recordExistsInDB = true;
                    planSuccessStatusExistsExists = true;
                    listItemIdPlanSuccessfulLevel = intervPlanCategory.PlanWasSucessfulItemValue.Id.ToString();
                }
            }
            if (categorySchema.ValueDataType != null)
            {
                // Radio-button categories store nothing of their own; their choice is recorded in
                // the parent's selected subcategory id.
                if (!categorySchema.IsRadiobuttonType)
                {
                    if (categorySchema.ValueDataType.IsListType)
                    {
                        CustomListItem listItemValue = intervPlanQuestCategory.ListItemValue;

                        // For Yes/No checkboxes, Yes keeps the row and writes the Yes id; anything
                        // else writes the No id but does not keep the row by itself. Example: a
                        // category with only No and no other value is deleted if it existed and
                        // not inserted otherwise.
                        if (categorySchema.ValueDataType == CustomDataTypes.YES_NO_CHECKBOX_DATATYPE)
                        {
                            if (listItemValue == CustomDataTypes.YES_LIST_ITEM)
                            {
                                recordExistsInDB = true;
                                sqlListItemId = CustomDataTypes.YES_LIST_ITEM.Id.ToString();
                            }
                            else
                            {
                                sqlListItemId = CustomDataTypes.NO_LIST_ITEM.Id.ToString();
                            }//END: if (listItemValue == CustomDataTypes.YES_LIST_ITEM)

                        }
                        else
                        {
                            // Custom list items are stored by id in the category row's ListItemId.
                            if (intervPlanQuestCategory.CategorySchema.ValueDataType.UsesCustomListItems)
                            {
                                if (!listItemValue.IsNull)
                                {
                                    recordExistsInDB = true;
                                    sqlListItemId = listItemValue.Id.ToString();
                                }//if(!listItemValue.IsNull)
                            }
                            else
                            {
                                // Numeric list items go to the numeric value table: the unknown
                                // item as -1 and other items as their number, matching the loader,
                                // which maps negative numbers back to the unknown item.
                                if (!listItemValue.IsNull)
                                {
                                    recordExistsInDB = true;
                                    numValExistsExists = true;

                                    //Numeric list item
                                    if (listItemValue.IsUnkwnown)
                                    {
                                        valNum = "-1";
                                    }
                                    else
                                    {
                                        // The cast throws InvalidCastException unless the item is
                                        // a NumericListItem, so non-custom list types may hold
                                        // only such items besides the unknown one.
                                        valNum = ((CustomDataType.NumericListItem)listItemValue).NumericValue.ToString();
                                    }

                                }//END: if (!listItemValue.IsNull)

                            }//END: if (intervPlanQuestCategory.CategorySchema.ValueDataType.UsesCustomListItems)
                        }

                    }
                    else
                    {//! ValueDataType.IsListType  

                        // Single and multi-line text types write an escaped text literal; an empty
                        // string counts as no value, so clearing a text deletes its value row.
                        if (categorySchema.ValueDataType.DataType == CustomDataType.DataTypeEnum.TEXT_MULTI_LINE_TYPE
                            || categorySchema.ValueDataType.DataType == CustomDataType.DataTypeEnum.TEXT_SINGLE_LINE_TYPE)
                        {
                            if (intervPlanQuestCategory.TextValue != null
                                && intervPlanQuestCategory.TextValue != string.Empty)
                            {
                                sqlValText = HelperDBFunctions.ToDBValue(intervPlanQuestCategory.TextValue, DBDataType.Text);
                                recordExistsInDB = true;
                                textValExistsExists = true;
                            }
                        }
                        else
                        {
                            // Other non-list types with numeric info write NumericValue when it is
                            // set; a null value leaves the numeric literal NULL and the flag
                            // false.
                            if (categorySchema.ValueDataType.NumDataTypeInfo != null)
                            {
                                if (intervPlanQuestCategory.NumericValue != null)
                                {
                                    valNum = intervPlanQuestCategory.NumericValue.Value.ToString();
                                    recordExistsInDB = true;
                                    numValExistsExists = true;
                                }
                            }
                        }

                    }
                }
            }

            // Level 1 plan categories only ever get an UPDATE or INSERT of IntervPlanCategory1
            // carrying the list item, adherence and success ids; they are never deleted here and
            // get no value-table statements.
            if (intervPlanCategory != null && categorySchema.Level == 1)
            {
                #region CASE Level 1 category schema
                sbQueryStr = new StringBuilder(1000);

                //Update first the link to custom data types Ids
                if (intervPlanQuestCategory.RecordExistsInDB)
                {
                    // RecordExistsInDB is the category's own flag from loading or an earlier save,
                    // unlike the local recordExistsInDB computed above.
                    sbQueryStr.Append(" UPDATE IntervPlanCategory1 SET ");
                    sbQueryStr.Append("ListItemId="); sbQueryStr.Append(sqlListItemId);
                    sbQueryStr.Append(", AdherenceToPlanItemId="); sbQueryStr.Append(listItemIdAdherenceLevel);
                    sbQueryStr.Append(", PlanWasSuccessfulItemId="); sbQueryStr.Append(listItemIdPlanSuccessfulLevel);
                    sbQueryStr.Append(" WHERE Id=");
                    sbQueryStr.Append(intervPlanQuestCategory.CategoryID);
                }
                else
                {
                    sbQueryStr.Append(" INSERT INTO  IntervPlanCategory1 (");
                    sbQueryStr.Append("Id, ");
                    sbQueryStr.Append("InterventionPlanId, ");
                    sbQueryStr.Append("CategorySchemaId, ");
                    sbQueryStr.Append("ListItemId, AdherenceToPlanItemId, PlanWasSuccessfulItemId");
                    sbQueryStr.Append(") VALUES(");
                    sbQueryStr.Append(intervPlanQuestCategory.CategoryID.ToString()); sbQueryStr.Append(", ");
                    sbQueryStr.Append(intervPlanQuestCategory.IntervPlanQuest.Id.ToString()); sbQueryStr.Append(", ");
                    sbQueryStr.Append(categorySchema.CategorySchemaID.ToString()); sbQueryStr.Append(", ");
                    sbQueryStr.Append(sqlListItemId); sbQueryStr.Append(", ");
                    sbQueryStr.Append(listItemIdAdherenceLevel); sbQueryStr.Append(", ");
                    sbQueryStr.Append(listItemIdPlanSuccessfulLevel); sbQueryStr.Append(")");
                }
                AddSQLCommandToTransaction(dbTransaction, dbCommandsList, sbQueryStr.ToString());
                #endregion CASE Level 1 category schema
            }
            else
            {
                #region Insert/Update or Delete category
                //FIRST Insert, Update or Delete category value
                sbQueryStr = new StringBuilder(1000);
                // Row decision: in the database and still needed gives UPDATE, in the database and
                // no longer needed gives DELETE, not in the database but needed gives INSERT, and
                // otherwise nothing.
                if (intervPlanQuestCategory.RecordExistsInDB)
                {

                    if (recordExistsInDB)
                    {
                        // Flags are OR-ed in, so the category gathers every operation requested in
                        // this save for the processing after commit.
                        intervPlanQuestCategory.RequestedDBOperForCat |= IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateCategory;

                        sbQueryStr.Append("UPDATE "); sbQueryStr.Append(tableName);
                        sbQueryStr.Append(" SET ListItemId="); sbQueryStr.Append(sqlListItemId);
                        sbQueryStr.Append(" WHERE Id=");
                        sbQueryStr.Append(intervPlanQuestCategory.CategoryID);
                    }
                    else
                    {
                        //The category does not hold any value anymore, so delete it
                        intervPlanQuestCategory.RequestedDBOperForCat |= IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteCategory;

                        sbQueryStr.Append("DELETE FROM "); sbQueryStr.Append(tableName);
                        sbQueryStr.Append(" WHERE Id=");
                        sbQueryStr.Append(intervPlanQuestCategory.CategoryID);
                    }
                }
                else if (recordExistsInDB)
                {
                    intervPlanQuestCategory.RequestedDBOperForCat |= IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertCategory;

                    sbQueryStr.Append("INSERT INTO "); sbQueryStr.Append(tableName); sbQueryStr.Append("(");
                    sbQueryStr.Append("Id,"); sbQueryStr.Append(intervPlanOrQuestFldName); sbQueryStr.Append(",");
                    sbQueryStr.Append("CategorySchemaId,"); sbQueryStr.Append("ListItemId");
                    sbQueryStr.Append(") VALUES(");
                    sbQueryStr.Append(intervPlanQuestCategory.CategoryID); sbQueryStr.Append(",");
                    sbQueryStr.Append(intervPlanQuestCategory.IntervPlanQuest.Id); sbQueryStr.Append(", ");
                    sbQueryStr.Append(categorySchema.CategorySchemaID); sbQueryStr.Append(", ");
                    sbQueryStr.Append(sqlListItemId); sbQueryStr.Append(")");

                }
                // sbQueryStr is an empty builder when no operation was chosen; this flag check
                // keeps an empty command out of the list.
                if ((intervPlanQuestCategory.RequestedDBOperForCat & (IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertCategory | IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateCategory | IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteCategory)) > 0 )
                {
                    AddSQLCommandToTransaction(dbTransaction, dbCommandsList, sbQueryStr.ToString());
                }//END: if category operation requested
                #endregion Insert/Update or Delete category

                //THEN Insert, Update or Delete category-related values
                //Numeric text values and subcategory Ids
                int numOfRadiobuttonValues = intervPlanCategory == null ? 2 : 4;
                // The bound is inclusive: questionnaire categories run passes 0 to 2 for numeric,
                // text and selected subcategory, plan categories run 0 to 4, adding adherence and
                // success status.
                for (int qI = 0; qI <= numOfRadiobuttonValues; qI++)
                {
                    string fieldName = null;
                    string fieldValue = null;
                    tableName = null;
                    recordExistsInDB = false;
                    IntervPlanQuestCategory.CategoryValueExistsInDBEnum tempEnum = IntervPlanQuestCategory.CategoryValueExistsInDBEnum.NoStatus;
                    IntervPlanQuestCategory.RequestedDBOperForCatEnum reqOperInsert = IntervPlanQuestCategory.RequestedDBOperForCatEnum.NoOperation;
                    IntervPlanQuestCategory.RequestedDBOperForCatEnum reqOperUpdate = IntervPlanQuestCategory.RequestedDBOperForCatEnum.NoOperation;
                    IntervPlanQuestCategory.RequestedDBOperForCatEnum reqOperDelete = IntervPlanQuestCategory.RequestedDBOperForCatEnum.NoOperation;
                    // Each pass sets the table, column and SQL value, whether the value should
                    // exist, its existence bit and the three operation flags for that one value
                    // table.
                    if (qI == 0)
                    {
                        tableName = tableNameNumberVal;
                        fieldName = "NumericValue";
                        fieldValue = valNum;
                        recordExistsInDB = numValExistsExists;
                        tempEnum = IntervPlanQuestCategory.CategoryValueExistsInDBEnum.NumericValueExistsInDB;
                        reqOperInsert = IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertNumericValue;
                        reqOperUpdate = IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateNumericValue;
                        reqOperDelete = IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteNumericValue;
                    }
                    else if (qI == 1)
                    {
                        tableName = tableNameTextVal;
                        fieldName = "TextValue";
                        fieldValue = sqlValText;
                        recordExistsInDB = textValExistsExists;
                        tempEnum = IntervPlanQuestCategory.CategoryValueExistsInDBEnum.TextValueExistsInDB;
                        reqOperInsert = IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertTextValue;
                        reqOperUpdate = IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateTextValue;
                        reqOperDelete = IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteTextValue;
                    }
                    else if (qI == 2)
                    {
                        tableName = tableNameSelSubcatId;
                        fieldName = "SelectedSubcategorySchemaId";
                        fieldValue = sqlSelectedSubcategorySchemaId;
                        recordExistsInDB = selSubcatIdExistsExists;
                        tempEnum = IntervPlanQuestCategory.CategoryValueExistsInDBEnum.SelectedSubcatSchemaIdExistsInDB;
                        reqOperInsert = IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertSelSubcatId;
                        reqOperUpdate = IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateSelSubcatId;
                        reqOperDelete = IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteSelSubcatId;
                    }
                    else if (qI == 3)
                    {
                        tableName = "IntervPlanCatValue_AdherenceLevel";
                        fieldName = "AdherenceToPlanItemId";
                        fieldValue = listItemIdAdherenceLevel;
                        recordExistsInDB = adherenceToPlanExistsExists;
                        tempEnum = IntervPlanQuestCategory.CategoryValueExistsInDBEnum.AdherenceToPlanIdExistsInDB;
                        reqOperInsert = IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertAdherenceToPlanId;
                        reqOperUpdate = IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateAdherenceToPlanId;
                        reqOperDelete = IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteAdherenceToPlanId;
                    }
                    else
                    {
                        tableName = "IntervPlanCatValue_SucessStatus";
                        fieldName = "PlanWasSuccessfulItemId";
                        fieldValue = listItemIdPlanSuccessfulLevel;
                        recordExistsInDB = planSuccessStatusExistsExists;
                        tempEnum = IntervPlanQuestCategory.CategoryValueExistsInDBEnum.PlanSuccessStatusIdExistsInDB; 
                        reqOperInsert = IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertPlanSuccessStatusId; 
                        reqOperUpdate = IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdatePlanSuccessStatusId; 
                        reqOperDelete = IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeletePlanSuccessStatusId;
                    }
                    // The existence bit says a row was in the table when loaded or after the last
                    // save. Example: a loaded text that was then cleared has its bit set but no
                    // value, so a DELETE is queued and DeleteTextValue is flagged.
                    if ((intervPlanQuestCategory.CategoryValueExistsInDB & tempEnum) > 0)
                    {
                        if (recordExistsInDB)
                        {
                            intervPlanQuestCategory.RequestedDBOperForCat |= reqOperUpdate;

                            //Update
                            sbQueryStr = new StringBuilder(1000);
                            sbQueryStr.Append("UPDATE "); sbQueryStr.Append(tableName); sbQueryStr.Append(" SET ");
                            sbQueryStr.Append(fieldName); sbQueryStr.Append("=");
                            sbQueryStr.Append(fieldValue);
                            sbQueryStr.Append(" WHERE CategoryId=");
                            sbQueryStr.Append(intervPlanQuestCategory.CategoryID);
                        }
                        else
                        {
                            //Delete
                            intervPlanQuestCategory.RequestedDBOperForCat |= reqOperDelete;

                            sbQueryStr = new StringBuilder(1000);
                            sbQueryStr.Append("DELETE FROM "); sbQueryStr.Append(tableName);
                            sbQueryStr.Append(" WHERE CategoryId=");
                            sbQueryStr.Append(intervPlanQuestCategory.CategoryID);
                        }
                    }
                    else
                    {
                        // With no row in the table and no value, nothing is queued for this pass.
                        if (recordExistsInDB)
                        {
                            intervPlanQuestCategory.RequestedDBOperForCat |= reqOperInsert;
                            //Insert
                            sbQueryStr = new StringBuilder(1000);
                            sbQueryStr.Append("INSERT INTO "); sbQueryStr.Append(tableName); sbQueryStr.Append("(");
                            sbQueryStr.Append("CategoryId, "); sbQueryStr.Append(fieldName); sbQueryStr.Append(") VALUES(");
                            sbQueryStr.Append(intervPlanQuestCategory.CategoryID); sbQueryStr.Append(",");
                            sbQueryStr.Append(fieldValue); sbQueryStr.Append(")");
                        }
                    }

                    //Add to the list command
                    if (((int)intervPlanQuestCategory.RequestedDBOperForCat & ((int)reqOperInsert | (int)reqOperUpdate | (int)reqOperDelete)) > 0)
                    {
                        // sbQueryStr still holds the previous pass's statement when this pass
                        // chose nothing; checking only this pass's three flags keeps that
                        // statement from being queued twice.
                        AddSQLCommandToTransaction(dbTransaction, dbCommandsList, sbQueryStr.ToString());
                    }
                }
            }//END: if (intervPlanCategory != null && categorySchema.Level == 1)...else


            //Add subcategories
            foreach (IntervPlanQuestCategorySchema intervPlanQuestSubcatSchema in categorySchema)
            {
                // Children are processed after their parent, so a parent's row comes before any
                // child rows in the command list.
                AddUpdateInsertCommands_ModifyPlanQuest(intervPlanQuestSubcatSchema, dbTransaction,
                                                        dbCommandsList, dbModifDate);
            }//END: foreach(IntervPlanCategorySchema subcatSchema in categorySchema)
        }//END: method AddUpdateInsertCommands_ModifyPlanQuest

        /// <summary>
        /// It adds specified query to transaction and database command list
        /// </summary>
        /// <param name="dbTransaction">Transaction</param>
        /// <param name="dbCommands">List of commands</param>
        /// <param name="sqlQueryStr">SQL Query string</param>
        private static void AddSQLCommandToTransaction(DbTransaction dbTransaction, List<DbCommand> dbCommands, string sqlQueryStr)
        {
            // The command is created on the transaction's connection and bound to the transaction;
            // it is only stored here, and runs later in list order.
            DbCommand cmdModifPlanSchl = dbTransaction.Connection.CreateCommand();
            cmdModifPlanSchl.Transaction = dbTransaction;
            cmdModifPlanSchl.CommandText = sqlQueryStr;
            dbCommands.Add(cmdModifPlanSchl);
        }//END: method AddSQLCommandToTransaction

        /// <summary>
        /// It generates queries for saving new, or updating existing custom data types
        /// </summary>
        /// <param name="spirolaDBConnection">Admin connection</param>
        /// <param name="customDataTypes">Custom data types to be saved</param>
        /// <param name="dataTypesTablesUpdateQueries">Save/update queries generated for DataTypes, NumericDataType tables</param>
        /// <param name="categorySchemasUpdateQueries">Save/update queries generated for unlinking removed list items from IntervPlanCategory2 and QuestCategory tables</param>
        public static void GenerateSaveQueriesForCustomDataTypes(SpirolaDBConnection spirolaDBConnection, CustomDataTypes customDataTypes, out List<string> dataTypesTablesUpdateQueries,
            out List<string> categorySchemasUpdateQueries)
        {
            //Create initial list
            dataTypesTablesUpdateQueries = new List<string>(200); //This parameter cannot be null
            // Both lists are always created, even when nothing changes, so callers can iterate
            // them without null checks.
            categorySchemasUpdateQueries = new List<string>(200); //This parameter cannot be null

            string strSQLQuery;
            DataTable dt;
            DataRow dr;
            int count = customDataTypes.DataTypes.Count;

            int count2;
            Dictionary<Int64, DataRow> dictListItems;
            Dictionary<Int64, DataRow> dictDataTypes;
            Dictionary<Int64, DataRow> dictNumDataType;

            // These dictionaries hold the in-memory list items and numeric infos by id; database
            // rows whose ids are absent from them are removed.
            Dictionary<Int64, CustomListItem> dictListItemsAdmDB = new Dictionary<Int64, CustomListItem>(10000);
            Dictionary<Int64, NumericDataTypeInfo> dictNumDataTypeAdmDB = new Dictionary<Int64, NumericDataTypeInfo>(200);

            #region Load data from the administrative database

            //Create a list of all values in admin db
            for (int varI = 0; varI < count; varI++)
            {
                CustomDataType dataType = customDataTypes.DataTypes.GetItemAt(varI);
                if (dataType.IsListType)
                {
                    //Numeric list items have corresponding records in NumericDataTypeInfo table 
                    if (dataType.UsesCustomListItems)
                    {
                        // List items of the Yes/No and plan-success types are left out of the
                        // dictionary.
                        if ((dataType.Id != CustomDataTypes.YES_NO_CHECKBOX_DATATYPE.Id) && (dataType.Id != CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE.Id))
                        {
                            count2 = dataType.CustomListItems.Count;
                            for (int itemI = 0; itemI < count2; itemI++)
                            {
                                CustomListItem listItemAdmDB = dataType.CustomListItems.GetItemAt(itemI);
                                // Add throws if two data types share a list item id, which stops
                                // the save before any statement runs.
                                dictListItemsAdmDB.Add(listItemAdmDB.Id, listItemAdmDB);
                            }//END: for(int itemI = 0; itemI < count2; itemI++)
                        }//END: if ((dataType.Id != CustomDataTypes.YES_NO_CHECKBOX_DATATYPE.Id) && (dataType.Id != CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE.Id))
                    }
                    else
                    {
                        // Non-custom list types keep their range in NumericDataTypeInfo, keyed by
                        // the data type id.
                        dictNumDataTypeAdmDB.Add(dataType.Id, dataType.NumDataTypeInfo);
                    }//END: if (dataType.UsesCustomListItems)
                } //END: if (dataType.IsListType)
            }//END: for (int varI = 0; varI < count; varI++)

            //Load existing custom list items first because they have foreign key to the custom data types
            strSQLQuery = "SELECT Id, ListItemTypeId, OrderInList, ListItemDisplayName FROM ListItems ";
            // Reads all ListItems rows; each one absent from memory yields category unlinks and a
            // delete, the rest are kept for comparison below.
            dt = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, strSQLQuery);
            if ((dt.Rows == null) || (dt.Rows.Count == 0))
            {
                dictListItems = new Dictionary<long, DataRow>(1);
            }
            else
            {
                dictListItems = new Dictionary<long, DataRow>(dt.Rows.Count);
                for (int rowI = 0; rowI < dt.Rows.Count; rowI++)
                {
                    dr = dt.Rows[rowI];
                    Int64 listItemId = Int64.Parse(dr["Id"].ToString());

                    if (dictListItemsAdmDB.ContainsKey(listItemId) == false)
                    {
                        // The unlink statements go to the second list, which the schema save runs
                        // after committing; the ListItems delete goes into the transaction list.
                        categorySchemasUpdateQueries.Add(string.Format("UPDATE IntervPlanCategory2 SET ListItemId=NULL WHERE ListItemId={0}", listItemId));
                        categorySchemasUpdateQueries.Add(string.Format("UPDATE QuestCategory SET ListItemId=NULL WHERE ListItemId={0}", listItemId));
                        dataTypesTablesUpdateQueries.Add(string.Format("DELETE FROM ListItems WHERE Id={0}", listItemId));
                    }
                    else
                    {
                        dictListItems.Add(listItemId, dr);
                    }//END: if(dictListItemsAdmDB.ContainsKey(listItemId) == false)
                }//END: for(int rowI = 0; rowI < dt.Rows.count; rowI++)
            }//END: if ((dt.Rows == null) || (dt.Rows.Count == 0))


            //Load existing numeric types
            strSQLQuery = "SELECT Id, DataType, DisplayName, ControlType, UsesCustomListItems, IsPredefinedType, OrderInList,  DataTypeId, MinValue, MaxValue, Step FROM DataTypes LEFT OUTER JOIN NumericDataTypeInfo ON DataTypes.Id=NumericDataTypeInfo.DataTypeId";
            // Reads every data type left-joined to its numeric info; DataTypeId is non-NULL only
            // where a numeric info row exists.
            dt = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, strSQLQuery);
            if ((dt.Rows == null) || (dt.Rows.Count == 0))
            {
                dictDataTypes = new Dictionary<long, DataRow>(1);
                dictNumDataType = new Dictionary<long, DataRow>(1);
            }
            else
            {
                dictDataTypes = new Dictionary<long, DataRow>(200);
                dictNumDataType = new Dictionary<long, DataRow>(200);
                for (int rowI = 0; rowI < dt.Rows.Count; rowI++)
                {
                    dr = dt.Rows[rowI];
                    // This value is the data type Id from the DataTypes row.
                    Int64 listItemId = Int64.Parse(dr["Id"].ToString());
                    if(dr.IsNull("DataTypeId") == false)
                    {
                        // A numeric info row is kept only if the in-memory type is a non-custom
                        // list type; any other numeric info row is deleted.
                        if (dictNumDataTypeAdmDB.ContainsKey(listItemId) == true)
                        {
                            dictNumDataType.Add(listItemId, dr);
                        }
                        else
                        {
                            dataTypesTablesUpdateQueries.Add(string.Format("DELETE FROM NumericDataTypeInfo WHERE DataTypeId={0}", listItemId));
                        } //END: if ((dictNumDataTypeAdmDB.ContainsKey(id) == true)
                    }//END: if(dr.IsNull("DataTypeId") == false)
                    

                    // A data type absent from memory is unlinked from both category schema tables
                    // and then deleted, all inside the transaction.
                    if (customDataTypes.DataTypes.TryGetValue(listItemId) != null)
                    {
                        dictDataTypes.Add(listItemId, dr);
                    }
                    else
                    {
                        dataTypesTablesUpdateQueries.Add(string.Format("UPDATE IntervPlanCategory2_Schema SET ValueDataTypeId=NULL WHERE ValueDataTypeId={0}", listItemId));
                        dataTypesTablesUpdateQueries.Add(string.Format("UPDATE QuestCategorySchema SET ValueDataTypeId=NULL WHERE ValueDataTypeId={0}", listItemId));
                        dataTypesTablesUpdateQueries.Add(string.Format("DELETE FROM DataTypes WHERE Id={0}", listItemId));
                        
                    }//END: if(customDataTypes.DataTypes.TryGetValue(id) != null)
                }//END: for(int rowI = 0; rowI < dt.Rows.count; rowI++)
            }//END: if ((dt.Rows == null) || (dt.Rows.Count == 0))

            #endregion
            //Iterate through each collection
            for (int varI = 0; varI < count; varI++)
            {
                CustomDataType dataType = customDataTypes.DataTypes.GetItemAt(varI);

                #region Data types
                //Save data type
                if (dictDataTypes.TryGetValue(dataType.Id, out dr) == true)
                {
                    // Every stored column must match for no change; DisplayName is trimmed before
                    // a case-sensitive compare, so padding alone causes no update but a change of
                    // case does. Any NULL column forces an update.
                    if ((dr.IsNull("DataType") != true) && (int.Parse(dr["DataType"].ToString()) == (byte)dataType.DataType) &&
                        (dr.IsNull("DisplayName") != true) && (string.Compare((((string)dr["DisplayName"]).Trim()), dataType.DisplayName, false) == 0) &&
                        (dr.IsNull("ControlType") != true) && (int.Parse(dr["ControlType"].ToString()) == (byte)dataType.ControlType) &&
                        (dr.IsNull("UsesCustomListItems") != true) && (bool.Parse(dr["UsesCustomListItems"].ToString()) == dataType.UsesCustomListItems) &&
                        (dr.IsNull("IsPredefinedType") != true) && (bool.Parse(dr["IsPredefinedType"].ToString()) == dataType.IsPredefinedType) &&
                        (dr.IsNull("OrderInList") != true) && (int.Parse(dr["OrderInList"].ToString()) == dataType.OrderingValue)
                       )
                    { //No change
                    }
                    else
                    {
                        // The update rewrites all columns at once, not only the ones that differ.
                        strSQLQuery = string.Format("UPDATE DataTypes SET DataType={0}, DisplayName={1}, ControlType={2}, UsesCustomListItems={3}, IsPredefinedType={4}, OrderInList={5} WHERE Id={6}",
                                (int)dataType.DataType,
                                HelperDBFunctions.ToDBValue(dataType.DisplayName, DBDataType.Text),
                                (int)dataType.ControlType,
                                HelperDBFunctions.ToDBValue(dataType.UsesCustomListItems, DBDataType.Boolean),
                                HelperDBFunctions.ToDBValue(dataType.IsPredefinedType, DBDataType.Boolean),
                                dataType.OrderingValue, dataType.Id);

                        dataTypesTablesUpdateQueries.Add(strSQLQuery);
                    }//END: if(no change
                }
                else
                {
                    //Insert new value
                    strSQLQuery = string.Format("INSERT INTO DataTypes(Id, DataType, DisplayName, ControlType, UsesCustomListItems, IsPredefinedType, OrderInList) VALUES ({0},{1},{2},{3},{4},{5},{6})",
                            dataType.Id, (int)dataType.DataType, HelperDBFunctions.ToDBValue(dataType.DisplayName, DBDataType.Text),
                            (int)dataType.ControlType, 
                            HelperDBFunctions.ToDBValue(dataType.UsesCustomListItems, DBDataType.Boolean),
                            HelperDBFunctions.ToDBValue(dataType.IsPredefinedType, DBDataType.Boolean),
                            dataType.OrderingValue); 
                    // A new data type's INSERT is queued before its list items and numeric info,
                    // so those rows can refer to it.
                    dataTypesTablesUpdateQueries.Add(strSQLQuery);
                }//END: if (dictDataTypes.TryGetValue(dataType.Id, out dr) == true)
                #endregion Data types

                #region Custom List Items
                if (dataType.IsListType)
                { 
                    // The Yes/No and plan-success types never get list item statements here.
                    if((dataType.Id == CustomDataTypes.YES_NO_CHECKBOX_DATATYPE.Id) || (dataType.Id == CustomDataTypes.PLAN_SUCCESSFUL_STATUS_DATATYPE.Id))
                    {
                        //NOP for these two - list items for both are predefined in database

                    }
                    else if (dataType.UsesCustomListItems)
                    {
                        //Save list items 
                        count2 = dataType.CustomListItems.Count;
                        for (int itemsI = 0; itemsI < count2; itemsI++)
                        {
                            CustomListItem listItem = dataType.CustomListItems.GetItemAt(itemsI);
                            
                            // Existing items are compared by type, trimmed name and order; a
                            // mismatch rewrites the row and an absent row is inserted.
                            if (dictListItems.TryGetValue(listItem.Id, out dr) == true)
                            {
                                if ((dr.IsNull("ListItemTypeId") != true) && (long.Parse(dr["ListItemTypeId"].ToString()) == dataType.Id) &&
                                    (dr.IsNull("ListItemDisplayName") != true) && (string.Compare((((string)dr["ListItemDisplayName"]).Trim()), listItem.ListItemName, false) == 0) &&
                                    (dr.IsNull("OrderInList") != true) && (int.Parse(dr["OrderInList"].ToString()) == listItem.OrderingValue)
                                   )
                                { //No change
                                }
                                else
                                {
                                    strSQLQuery = string.Format("UPDATE ListItems SET ListItemTypeId={0}, ListItemDisplayName={1}, OrderInList={2} WHERE Id={3}",
                                            dataType.Id,
                                            HelperDBFunctions.ToDBValue(listItem.ListItemName, DBDataType.Text),   
                                            listItem.OrderingValue,
                                            listItem.Id);

                                    dataTypesTablesUpdateQueries.Add(strSQLQuery);
                                }
                            }
                            else
                            {
                                //Insert new value
                                strSQLQuery = string.Format("INSERT INTO ListItems (Id, ListItemTypeId, ListItemDisplayName, OrderInList) VALUES ({0},{1},{2},{3})",
                                    listItem.Id, dataType.Id, HelperDBFunctions.ToDBValue(listItem.ListItemName, DBDataType.Text), listItem.OrderingValue);
 
                                dataTypesTablesUpdateQueries.Add(strSQLQuery);
                            }//END: if (dictListItems.TryGetValue(listItem.Id, out dr) == true)
                        }//END: for(itemsI...)
                    }
                    else if (dataType.NumDataTypeInfo != null)
                    {
                        long id = dataType.Id;
                        if (dictNumDataType.TryGetValue(id, out dr) == true)
                        {
                            #region Numeric data type

                            // Min, max and step are compared as doubles after a text round trip,
                            // so any stored difference, however small, leads to an update.
                            if ((dr.IsNull("MinValue") != true) && (double.Parse(dr["MinValue"].ToString()) == dataType.NumDataTypeInfo.MinValue) && 
                                (dr.IsNull("MaxValue") != true) && (double.Parse(dr["MaxValue"].ToString()) == dataType.NumDataTypeInfo.MaxValue) &&
                                (dr.IsNull("Step") != true) && (double.Parse(dr["Step"].ToString()) == dataType.NumDataTypeInfo.Step))
                            { //No change
                            }
                            else
                            {
                                strSQLQuery = string.Format("UPDATE NumericDataTypeInfo SET MinValue={0}, MaxValue={1}, Step={2} WHERE DataTypeId={3}",
                                        dataType.NumDataTypeInfo.MinValue,
                                        dataType.NumDataTypeInfo.MaxValue,
                                        dataType.NumDataTypeInfo.Step,
                                        dataType.Id);

                                dataTypesTablesUpdateQueries.Add(strSQLQuery);
                            }
                            #endregion Numeric data type
                        }
                        else
                        {
                            strSQLQuery = string.Format("INSERT INTO NumericDataTypeInfo (DataTypeId, MinValue, MaxValue, Step) VALUES({0},{1},{2},{3})",
                                    dataType.Id, dataType.NumDataTypeInfo.MinValue,
                                    dataType.NumDataTypeInfo.MaxValue, dataType.NumDataTypeInfo.Step);

                            dataTypesTablesUpdateQueries.Add(strSQLQuery);
                        }//END: if (dictNumDataType.TryGetValue(id, out dr) == true)
                    }
                }//END: if (dataType.IsListType)

                #endregion Custom List Items
            }//END: for(int varI...)
        }//END: method GenerateSaveQueriesForCustomDataTypes

        /// <summary>
        /// It Saves passed intervention plan or questionnaire schema to database connection.
        /// </summary>
        /// <param name="intervPlanQuestSchema">The intervention plan or questionnaire schema to be saved</param>
        /// <param name="idsOfDeletedCategoriesAtLevel">Ids of deleted category schemas per level, which will be deleted
        /// from administrative database.</param>                
        /// <param name="saveAlsoCustomDataTypes">true - saves value types also, false saves boolean values only</param>
        /// <param name="spirolaDBConnection">The spirola database connection</param>
        public static void SaveIntervPlanQuestSchema(IntervPlanQuestSchema intervPlanQuestSchema, List<List<Int64>> idsOfDeletedCategoriesAtLevel, bool saveAlsoCustomDataTypes, SpirolaDBConnection spirolaDBConnection)
        {
            // The schema's runtime type chooses the table names: QuestSchema and
            // QuestCategorySchema for questionnaires, IntervPlanSchema for plans, whose category
            // table depends on the level.
            IntervPlanSchema intervPlanSchema = intervPlanQuestSchema as IntervPlanSchema;
            IntervQuestionnaireSchema questionnaireSchema = null;
            string escapeSequenceFld; string tableNameForStayInDbCategory = null;

            if(intervPlanSchema == null)
            {
                questionnaireSchema = intervPlanQuestSchema as IntervQuestionnaireSchema;
                escapeSequenceFld = "QuestSchema";
                tableNameForStayInDbCategory = "QuestCategorySchema";
            }
            else
            { 
                escapeSequenceFld = "IntervPlanSchema";
            }
            //Save plan schema
            StringBuilder sbQueryStr = new StringBuilder(1000);
            DbTransaction dbTransaction = null;
            List<DbCommand> dbCommands = new List<DbCommand>(30);

            List<string> dataTypesTablesUpdateQueries = null;
            List<string> categorySchemasUpdateQueries = null;

            // One timestamp for DateCreated on insert and for DateLastModified in both cases.
            DateTime dbModifDate = DateTime.Now;
            try
            {
                //Save 1. custom data types first
                if (saveAlsoCustomDataTypes)
                {
                    // Ordering values are renumbered first, so the OrderInList the query generator
                    // compares and writes is current.
                    intervPlanQuestSchema.CustomDataTypes.DataTypes.RecalculateAndUpdateOrderingValues(true);
                    // The generator reads the database before the transaction is opened, outside
                    // it.
                    GenerateSaveQueriesForCustomDataTypes(spirolaDBConnection, intervPlanQuestSchema.CustomDataTypes, out dataTypesTablesUpdateQueries, out categorySchemasUpdateQueries);
                }//END: if(saveAlsoCustomDataTypes)

                dbTransaction = spirolaDBConnection.Connection.BeginTransaction();

                DbCommand cmdModifPlanSchl = null;
                // Deleted categories are removed only for a schema already in the database; a new
                // schema has no rows to delete.
                if (intervPlanQuestSchema.RecordExistsInDB)
                {
                    //Remove deleted categories
                    if (idsOfDeletedCategoriesAtLevel != null)
                    {

                        // Levels are walked from the last list to the first, so deeper category
                        // schemas are deleted before their parents. Example: three lists give
                        // passes for level 3, then 2, then 1.
                        for (int lvlIndx = idsOfDeletedCategoriesAtLevel.Count; lvlIndx >= 1; lvlIndx--)
                        {
                            List<Int64> categoryIdsToDelete = idsOfDeletedCategoriesAtLevel[lvlIndx - 1];
                            if (intervPlanSchema != null)
                            {
                                // For plans level 1 uses IntervPlanCategory1_Schema and deeper
                                // levels IntervPlanCategory2_Schema; questionnaires keep
                                // QuestCategorySchema for every level.
                                if (lvlIndx == 1)
                                {
                                    tableNameForStayInDbCategory = "IntervPlanCategory1_Schema";
                                }
                                else
                                {
                                    tableNameForStayInDbCategory = "IntervPlanCategory2_Schema";
                                }
                                
                            } //END: if (intervPlanSchema != null)       

                            string sqlDelCategSchema;
                            foreach (long categoryId in categoryIdsToDelete)
                            {
                                //Delete Category Schema
                                sqlDelCategSchema = string.Format(" DELETE FROM {0} WHERE {0}.Id={1}", tableNameForStayInDbCategory, categoryId);
                                // The same table name fills both placeholders of the DELETE; each
                                // command joins the transaction and waits in the list.
                                cmdModifPlanSchl = spirolaDBConnection.Connection.CreateCommand();
                                cmdModifPlanSchl.Transaction = dbTransaction;
                                cmdModifPlanSchl.CommandText = sqlDelCategSchema;
                                dbCommands.Add(cmdModifPlanSchl);
                            }//END: foreach(Int64 categoryId in categoryIdsToDelete)

                        }

                    } //END: idsOfDeletedCategoriesAtLevel != null

                    // The schema row keeps Name, Description and DateLastModified current;
                    // DateCreated is written only on insert.
                    sbQueryStr.Append("UPDATE "); sbQueryStr.Append(escapeSequenceFld);
                    sbQueryStr.Append(" SET ");
                    sbQueryStr.Append("Name="); sbQueryStr.Append(HelperDBFunctions.ToDBValue( intervPlanQuestSchema.SchemaName, DBDataType.Text)); sbQueryStr.Append(", ");
                    sbQueryStr.Append("Description="); sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanQuestSchema.SchemaDescription, DBDataType.Text)); 
                    sbQueryStr.Append(", ");
                    sbQueryStr.Append("DateLastModified="); sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dbModifDate, false)); 
                    sbQueryStr.Append(" WHERE Id="); sbQueryStr.Append(intervPlanQuestSchema.SchemaID);
                }
                else
                {
                    sbQueryStr.Append("INSERT INTO "); sbQueryStr.Append(escapeSequenceFld);
                    sbQueryStr.Append("(Id, Name, Description, DateCreated, DateLastModified)");
                    sbQueryStr.Append(" VALUES(");
                    sbQueryStr.Append(intervPlanQuestSchema.SchemaID); sbQueryStr.Append(", ");
                    sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanQuestSchema.SchemaName, DBDataType.Text)); sbQueryStr.Append(", ");
                    sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanQuestSchema.SchemaDescription, DBDataType.Text)); sbQueryStr.Append(", ");
                    sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dbModifDate, false)); sbQueryStr.Append(", ");
                    sbQueryStr.Append(Settings.Settings.CurrSettings.AdminDBQueryHandler.ConvertDateTimeValueToDBValue(dbModifDate, false));
                    sbQueryStr.Append(")");
                }//END: if (intervPlanQuestSchema.RecordExistsInDB)
                cmdModifPlanSchl = spirolaDBConnection.Connection.CreateCommand();
                cmdModifPlanSchl.Transaction = dbTransaction;
                cmdModifPlanSchl.CommandText = sbQueryStr.ToString();
                dbCommands.Add(cmdModifPlanSchl);

                // Data type statements run after the schema row and before category schemas, so
                // category schemas can point at newly inserted data types.
                if (dataTypesTablesUpdateQueries != null)
                {
                    foreach (string queryStr in dataTypesTablesUpdateQueries)
                    {
                        cmdModifPlanSchl = spirolaDBConnection.Connection.CreateCommand();
                        cmdModifPlanSchl.Transaction = dbTransaction;
                        cmdModifPlanSchl.CommandText = queryStr;
                        dbCommands.Add(cmdModifPlanSchl);
                    }//END: foreach(string queryStr in dataTypesTablesUpdateQueries)
                }//if (dataTypesTablesUpdateQueries != null)


                //Save category schemas
                AddUpdateInsertCommands_ModifyPlanSchema(intervPlanQuestSchema.RootCategorySchema, 0, dbTransaction, dbCommands, dbModifDate);

                //Execute commands
                foreach (DbCommand cmd in dbCommands)
                {
                    cmd.ExecuteNonQuery();
                }
                // Setting the transaction to null after commit makes the finally skip its
                // rollback, which therefore runs only after a failure.
                dbTransaction.Commit();
                dbTransaction.Dispose();
                dbTransaction = null;
                if (saveAlsoCustomDataTypes)
                {
                    // Clearing the shared cache makes the next schema load read data types from
                    // the database again, including the ones just saved.
                    IntervPlanQuestSchema.CachedCustomDataTypes.DataTypes.Clear();
                }

                //Set flag that the scheme now exists in database
                if (!(intervPlanQuestSchema.RecordExistsInDB))
                {
                    intervPlanQuestSchema.DateCreated = dbModifDate;
                }
                intervPlanQuestSchema.DateLastModified = dbModifDate;
                intervPlanQuestSchema.RecordExistsInDB = true;

                // Cleared ids are not deleted again by a later save.
                if (idsOfDeletedCategoriesAtLevel != null) idsOfDeletedCategoriesAtLevel.Clear();

                //Mark all category schemas as existing in database - so that update operations are made later
                intervPlanQuestSchema.ProcessCategorySchemas_All(SetCategoryRecordExistsInDB, true, null);

                // Cover page objects are saved after commit, each in its own call; the logo object
                // is skipped because SaveIntervPlanQuestLogoCoverPageObject writes it.
                foreach (CoverPageObject coverPageObject in intervPlanQuestSchema.CoverPageObjects.CoverPageObjects.Values)
                {
                    if (coverPageObject == intervPlanQuestSchema.CoverPageObjects.LogoObject)
                    {
                        continue;
                    }
                    SavePlanQuestSchemaCoverPageObject(spirolaDBConnection, coverPageObject, intervPlanSchema != null);

                }//END: foreach(CoverPageObject coverPageObject in intervPlanQuestSchema.CoverPageObjects.CoverPageObjects.Values)

                if (categorySchemasUpdateQueries != null)
                {
                    try
                    {
                        // The category unlink statements from the data type generator run after
                        // commit as separate updates; an exception from them is caught and
                        // ignored, so the schema save still completes.
                        HelperDBFunctions.ExecSQLUpdateStatements(spirolaDBConnection, categorySchemasUpdateQueries);
                    }
                    catch (Exception)
                    {
                    }
                }//END: if (categorySchemasUpdateQueries != null)

                // Cleared last, so a failure anywhere above leaves the schema marked dirty.
                intervPlanQuestSchema.IsDirty = false;

            }
            finally
            {
                //In error case roll back the transaction
                try
                {
                    // Reached with a transaction only when something failed before commit; a
                    // failing rollback is ignored so the original exception keeps propagating.
                    if (dbTransaction != null) 
                        dbTransaction.Rollback();
                }
                catch (Exception)
                {
                }
            }
        }//END: SaveIntervPlanQuestSchema

        /// <summary>
        /// It processes each category and adds commands that update database after schema has been saved
        /// </summary>
        /// <param name="categorySchema">Category schema currently being processed</param>
        /// <param name="categorySchemaOrderInList">Order value of the category schema</param>
        /// <param name="dbTransaction">Transaction to be used, if some of the save operations fails</param>
        /// <param name="dbCommandsList">List of previously generated queries for saving plan or quest schema</param>
        /// <param name="dbModifDate">Date and time the entire save operation started</param>
        private static void AddUpdateInsertCommands_ModifyPlanSchema(IntervPlanQuestCategorySchema categorySchema, int categorySchemaOrderInList, DbTransaction dbTransaction, List<DbCommand> dbCommandsList, DateTime dbModifDate)
        {
            //if the root category schema, save only subcategories
            #region CASE Save schema category: Root category schema
            if (categorySchema.Level < 1)
            {
                //Save subcategories
                for (int catSchemaLoopI = 0; catSchemaLoopI < categorySchema.NumOfSubcategories; catSchemaLoopI++)
                {
                    // The root writes no row; each child gets its index under the root as
                    // OrderInList.
                    AddUpdateInsertCommands_ModifyPlanSchema(categorySchema[catSchemaLoopI], catSchemaLoopI, dbTransaction, dbCommandsList, dbModifDate);
                }//END: for(int catSchemaLoopI...)
                return;
            }//if (categorySchema.Level < 1)
            #endregion CASE Save schema category: Root category schema

            string tableName = null;
            string categorySchemaIdFldName = null;
            // RootCategoryId is written from level 2 on. ParentCategoryId starts at level 2 for
            // questionnaires but at level 3 for plans, whose level 2 parent is the root category
            // itself. Example: a plan level 2 schema gets RootCategoryId set and ParentCategoryId
            // NULL; a level 3 schema gets both.
            int minLevelWithRootCategory = 2;
            int minLevelWithParentCategory;
            IntervPlanQuestCategorySchema rootCategorySchema = null;
            IntervPlanCategorySchema intervPlanCategorySchema = categorySchema as IntervPlanCategorySchema;
            StringBuilder sbQueryStr = new StringBuilder(1000);

            if (intervPlanCategorySchema == null)
            {
                tableName = "QuestCategorySchema";
                categorySchemaIdFldName = "QuestSchemaId";
                minLevelWithParentCategory = 2;
            }
            else
            {
                tableName = categorySchema.Level == 1 ? "IntervPlanCategory1_Schema" : "IntervPlanCategory2_Schema";
                categorySchemaIdFldName = "PlanSchemaId";
                minLevelWithParentCategory = 3;
            }

            //Find level 1 category schema the current category schema belongs to
            rootCategorySchema = categorySchema;
            // Level is at least 1 here, so the walk stops at the level 1 ancestor, or at the
            // schema itself when it is level 1.
            while (rootCategorySchema.Level != 1)
            {
                rootCategorySchema = rootCategorySchema.ParentCategorySchema;
            }

            DbCommand cmdModifPlanSchl = dbTransaction.Connection.CreateCommand();
            // The command is added to the list before its text is set at the end, which keeps this
            // schema ahead of its subcategories in execution order.
            dbCommandsList.Add(cmdModifPlanSchl);
            cmdModifPlanSchl.Transaction = dbTransaction;

            //Determine the unknown and empty list item option
            int categorySchemaHasListItemEnumInt = 0;
            // Folds the two flags into one column: 1 for both, 3 for unknown only, 2 for empty
            // only, 0 for neither; the loader maps these values back.
            if (categorySchema.HasListItemForUnknown && categorySchema.HasEmptyListItem)
            {
                categorySchemaHasListItemEnumInt = (int)CategorySchemaUnknownEmptyListOptions.HasUnknownAndEmptyItems;
            }
            else if (categorySchema.HasListItemForUnknown)
            {
                categorySchemaHasListItemEnumInt = (int)CategorySchemaUnknownEmptyListOptions.HasUnknownItem;
            }
            else if (categorySchema.HasEmptyListItem)
            {
                categorySchemaHasListItemEnumInt = (int)CategorySchemaUnknownEmptyListOptions.HasEmptyItem;
            }

            if (categorySchema.RecordExistsInDB)
            {
                sbQueryStr.Append(" UPDATE "); sbQueryStr.Append(tableName); sbQueryStr.Append(" SET ");
                sbQueryStr.Append(" Title="); sbQueryStr.Append(HelperDBFunctions.ToDBValue(categorySchema.Title, DBDataType.Text));
                sbQueryStr.Append(", VariableName="); sbQueryStr.Append(HelperDBFunctions.ToDBValue(categorySchema.VariableName, DBDataType.Text));
                // OrderInList is the position under the parent passed in by the caller, not a
                // stored property.
                sbQueryStr.Append(", OrderInList="); sbQueryStr.Append(categorySchemaOrderInList);
                sbQueryStr.Append(", HasListItemForUnknown="); sbQueryStr.Append(categorySchemaHasListItemEnumInt);
                sbQueryStr.Append(", ListItemsDisplayMode=");
                sbQueryStr.Append((int)categorySchema.DisplayModeForListItems);
                sbQueryStr.Append(", SubcategoriesDisplayModeOnYesNo=");
                sbQueryStr.Append((int)categorySchema.DisplayModeOnYesNoForSubcategories);
                sbQueryStr.Append(", DisplaySubcategoriesInPanel=");
                sbQueryStr.Append(HelperDBFunctions.ToDBValue(categorySchema.DisplaySubcategoriesInPanel, DBDataType.Boolean));
                sbQueryStr.Append(", TitleTextFontSize=");
                sbQueryStr.Append(categorySchema.TitleTextFontSize);
                sbQueryStr.Append(", TitleTextStyle=");
                sbQueryStr.Append((int)categorySchema.TitleTextStyle);
                sbQueryStr.Append(", ValuesTextFontSize=");
                sbQueryStr.Append(categorySchema.ValuesTextFontSize);
                sbQueryStr.Append(", ValuesTextStyle=");
                sbQueryStr.Append((int)categorySchema.ValuesTextStyle);
                sbQueryStr.Append(", OffsetYFromCategoryAbove=");
                sbQueryStr.Append(categorySchema.DistanceFromCategoyAbove.ToString());
                sbQueryStr.Append(", IsValueBelowTitle=");
                sbQueryStr.Append(HelperDBFunctions.ToDBValue(categorySchema.IsValueBelowTitle, DBDataType.Boolean));
                sbQueryStr.Append(", TitleOffsetX=");
                sbQueryStr.Append(categorySchema.TitleOffsetX.ToString());
                sbQueryStr.Append(", TitleMaxWidth=");
                sbQueryStr.Append(categorySchema.TitleMaxWidth.ToString());
                sbQueryStr.Append(", ValueOffsetX=");
                sbQueryStr.Append(categorySchema.ValueOffsetX.ToString());
                // StartOnNewPage and DisplayCategoryOnlyOnPrint are written as 1 or 0 literals,
                // and the loader reads them back as integers.
                sbQueryStr.Append(", StartOnNewPage="); sbQueryStr.Append(categorySchema.StartCategoryOnNewPage ? 1 : 0);

                // Level 1 plan schemas have no link, level, data type or separator columns; every
                // questionnaire schema and plan schemas from level 2 down do.
                if (intervPlanCategorySchema == null || categorySchema.Level > 1)
                {
                    sbQueryStr.Append(", RootCategoryId="); sbQueryStr.Append(categorySchema.Level >= minLevelWithRootCategory ? rootCategorySchema.CategorySchemaID.ToString() : "NULL");
                    sbQueryStr.Append(", ParentCategoryId="); sbQueryStr.Append(categorySchema.Level >= minLevelWithParentCategory ? categorySchema.ParentCategorySchema.CategorySchemaID.ToString() : "NULL");
                    sbQueryStr.Append(", CategoryLevel="); sbQueryStr.Append(categorySchema.Level);
                    sbQueryStr.Append(", ValueDataTypeId=");
                    sbQueryStr.Append(categorySchema.ValueDataType == null ? "NULL" : categorySchema.ValueDataType.Id.ToString());
                    sbQueryStr.Append(", IsSeparatorLine=");
                    sbQueryStr.Append(HelperDBFunctions.ToDBValue(categorySchema.IsSeparatorLine, DBDataType.Boolean));
                    sbQueryStr.Append(", DisplayCategoryOnlyOnPrint=");
                    sbQueryStr.Append(categorySchema.DisplayCategoryOnlyOnPrint ? 1 : 0);

                    if (intervPlanCategorySchema != null)
                    {
                        sbQueryStr.Append(", CheckWhenParentIsChecked=");
                        sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.CheckWhenParentIsChecked, DBDataType.Boolean));
                        sbQueryStr.Append(", IsSetByPhysician=");
                        sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.IsSetByPhysician, DBDataType.Boolean));
                    }
                }
                // Adherence and success flags exist for plan schemas at every level.
                if (intervPlanCategorySchema != null)
                {
                    sbQueryStr.Append(", HasAdherenceToPlan=");
                    sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.HasAdherenceToPlan, DBDataType.Boolean));
                    sbQueryStr.Append(", HasPlanWasSuccessful=");
                    sbQueryStr.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.HasPlanWasSuccessful, DBDataType.Boolean));
                }
                sbQueryStr.Append(" WHERE Id="); sbQueryStr.Append(categorySchema.CategorySchemaID);
            }
            else
            {
                #region CASE Save category schema - INSERT 
                // The column list and the VALUES list are built side by side and joined at the
                // end; each column added to one builder needs its value added to the other in the
                // same order.
                StringBuilder sbQueryStr2 = new StringBuilder(1000);
                sbQueryStr2.Append(" VALUES(");
                sbQueryStr.Append(" INSERT INTO  ");
                sbQueryStr.Append(tableName);
                sbQueryStr.Append("(Id, Title, VariableName, OrderInList, HasListItemForUnknown, ListItemsDisplayMode");
                sbQueryStr.Append(", SubcategoriesDisplayModeOnYesNo, DisplaySubcategoriesInPanel");
                sbQueryStr.Append(", TitleTextFontSize, TitleTextStyle, ValuesTextFontSize, ValuesTextStyle");
                sbQueryStr.Append(", IsValueBelowTitle, OffsetYFromCategoryAbove, TitleOffsetX, TitleMaxWidth");
                sbQueryStr.Append(", ValueOffsetX, StartOnNewPage ");

                sbQueryStr2.Append(categorySchema.CategorySchemaID); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(HelperDBFunctions.ToDBValue(categorySchema.Title, DBDataType.Text)); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(HelperDBFunctions.ToDBValue(categorySchema.VariableName, DBDataType.Text)); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchemaOrderInList); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchemaHasListItemEnumInt); sbQueryStr2.Append(", ");
                sbQueryStr2.Append((int)categorySchema.DisplayModeForListItems); sbQueryStr2.Append(", ");
                sbQueryStr2.Append((int)categorySchema.DisplayModeOnYesNoForSubcategories); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(HelperDBFunctions.ToDBValue(categorySchema.DisplaySubcategoriesInPanel, DBDataType.Boolean)); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchema.TitleTextFontSize); sbQueryStr2.Append(", ");
                sbQueryStr2.Append((int)categorySchema.TitleTextStyle); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchema.ValuesTextFontSize); sbQueryStr2.Append(", ");
                sbQueryStr2.Append((int)categorySchema.ValuesTextStyle); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(HelperDBFunctions.ToDBValue(categorySchema.IsValueBelowTitle, DBDataType.Boolean)); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchema.DistanceFromCategoyAbove.ToString()); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchema.TitleOffsetX.ToString()); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchema.TitleMaxWidth.ToString()); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchema.ValueOffsetX.ToString()); sbQueryStr2.Append(", ");
                sbQueryStr2.Append(categorySchema.StartCategoryOnNewPage ? "1" : "0");

                if (intervPlanCategorySchema == null || categorySchema.Level > 1)
                {
                    sbQueryStr.Append(", "); sbQueryStr.Append(categorySchemaIdFldName);
                    // New rows are tied to their schema through PlanSchemaId or QuestSchemaId;
                    // updates leave that column untouched.
                    sbQueryStr2.Append(", "); sbQueryStr2.Append(HelperDBFunctions.ToDBValue(categorySchema.IntervPlanQuestSchema.SchemaID, DBDataType.Numeric));

                    sbQueryStr.Append(", RootCategoryId");
                    sbQueryStr2.Append(", "); sbQueryStr2.Append(categorySchema.Level >= minLevelWithRootCategory ? rootCategorySchema.CategorySchemaID.ToString() : "NULL");

                    sbQueryStr.Append(", ParentCategoryId");
                    sbQueryStr2.Append(", "); sbQueryStr2.Append(categorySchema.Level >= minLevelWithParentCategory ? categorySchema.ParentCategorySchema.CategorySchemaID.ToString() : "NULL");
                        
                    sbQueryStr.Append(", CategoryLevel");
                    sbQueryStr2.Append(", "); sbQueryStr2.Append(categorySchema.Level);

                    sbQueryStr.Append(", ValueDataTypeId");
                    sbQueryStr2.Append(", "); sbQueryStr2.Append(categorySchema.ValueDataType == null ? "NULL" : categorySchema.ValueDataType.Id.ToString());
                    sbQueryStr.Append(", IsSeparatorLine");
                    sbQueryStr2.Append(", ");
                    sbQueryStr2.Append(HelperDBFunctions.ToDBValue(categorySchema.IsSeparatorLine, DBDataType.Boolean));
                    sbQueryStr.Append(", DisplayCategoryOnlyOnPrint");
                    sbQueryStr2.Append(", ");
                    sbQueryStr2.Append(categorySchema.DisplayCategoryOnlyOnPrint ? 1 : 0);

                    if (intervPlanCategorySchema != null)
                    {
                        sbQueryStr.Append(", CheckWhenParentIsChecked");
                        sbQueryStr2.Append(", ");
                        sbQueryStr2.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.CheckWhenParentIsChecked, DBDataType.Boolean));
                        sbQueryStr.Append(", IsSetByPhysician");
                        sbQueryStr2.Append(", ");
                        sbQueryStr2.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.IsSetByPhysician, DBDataType.Boolean));
                    }

                }//END: if (intervPlanCategorySchema == null || categorySchema.Level > 1)

                if (intervPlanCategorySchema != null)
                {
                    sbQueryStr.Append(", HasAdherenceToPlan");
                    sbQueryStr2.Append(", ");
                    sbQueryStr2.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.HasAdherenceToPlan, DBDataType.Boolean));

                    sbQueryStr.Append(", HasPlanWasSuccessful");
                    sbQueryStr2.Append(", ");
                    sbQueryStr2.Append(HelperDBFunctions.ToDBValue(intervPlanCategorySchema.HasPlanWasSuccessful, DBDataType.Boolean));
                }//END: if (intervPlanCategorySchema != null)
                            
                sbQueryStr.Append(") ");
                sbQueryStr2.Append(")");

                sbQueryStr.Append(sbQueryStr2.ToString());
                #endregion CASE Save category schema - INSERT 
            }//END: if (categorySchema.RecordExistsInDB)...else

            // The text is filled into the command already in the list; the children below queue
            // their own commands after it.
            cmdModifPlanSchl.CommandText = sbQueryStr.ToString(); 

            //Save subcategories
            for (int catSchemaLoopI = 0; catSchemaLoopI < categorySchema.NumOfSubcategories; catSchemaLoopI++)
            {
                // Subcategories recurse with their index under this schema as their order.
                AddUpdateInsertCommands_ModifyPlanSchema(categorySchema[catSchemaLoopI], catSchemaLoopI, dbTransaction, dbCommandsList, dbModifDate);
            }//END: for(int catSchemaLoopI...)
        }//END: method AddUpdateInsertCommands_ModifyPlanSchema


        /// <summary>
        /// It deletes intervention plan or questionnaire record in database
        /// </summary>
        /// <param name="intervDBConnOptions">DbConnection options</param>
        /// <param name="intervPlanQuestId">Db intervention plan or questionnaire id</param>
        /// <param name="isDeletingIntervPlan">true - it will delete intervention plan, false - it will delete questionnaire</param>
        /// <returns>true if completed successfuly, false otherwise</returns>
        public static bool DeleteIntervPlanQuest(DBConnectionOptions intervDBConnOptions, Int64 intervPlanQuestId, bool isDeletingIntervPlan)
        {
            SpirolaDBConnection spirolaDBConnection = null;
            try
            {
                // Unlike the other wrappers the database type is fixed to the administrative
                // database and the third flag passed is false.
                spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(intervDBConnOptions, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, false, false);
                DeleteIntervPlanQuest(spirolaDBConnection, intervPlanQuestId, isDeletingIntervPlan);
                return true;
            }
            catch (Exception exception)
            {
                // Errors are reported as a querying operation, and false is returned.
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.QueryingDB, exception, false);
                return false;
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(spirolaDBConnection);
            }
        }//END: method DeleteIntervPlanQuest

        /// <summary>
        /// It deletes intervention plan or questionnaire record in database
        /// </summary>
        /// <param name="intervPlanQuestId">Db intervention plan or questionnaire id</param>
        /// <param name="spirolaDBConnection">Database connection</param>
        /// <param name="isDeletingIntervPlan">true - it will delete intervention plan, false - it will delete questionnaire</param>
        public static void DeleteIntervPlanQuest(SpirolaDBConnection spirolaDBConnection, Int64 intervPlanQuestId, bool isDeletingIntervPlan)
        {
            StringBuilder sbQueryStr = new StringBuilder(500);
            if (isDeletingIntervPlan)
            {
                sbQueryStr.Append("DELETE FROM IntervPlan WHERE Id=");
            }
            else
            {
                sbQueryStr.Append("DELETE FROM Quest WHERE QuestId=");
            }
            sbQueryStr.Append(intervPlanQuestId);
            // This statement removes only the IntervPlan or Quest row with the given key.
            HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, sbQueryStr.ToString());
        }//END: method DeleteIntervPlanQuest

        #endregion

        #region Shared / Private static methods

        /// <summary>
        /// it loads intervention plan or questionnaire schema from the administrative database.
        /// It creates and loads the schemas with their corresponding categories
        /// It doesnot read complete intervention plan schema with the  intervention plan or questionnaire categories
        /// </summary>
        /// <param name="spirolaDBConnection">SpirolaDBConnection to Administrative database</param>
        /// <param name="loadExistingIntervPlanQuestSchema">true - it will load existing intervention plan or questionnaire, false - new one will be generated</param>
        /// <param name="addPredefinedCategorySchemas">if true, it will add predefined category schemas</param>
        /// <param name="sessionRequestsType">sessionRequestsType </param>
        /// <param name="isCalledFromPlanQuestDesigner">true - indicated that the loading operation is called from plan and quest designer (Intervention Plan Designer</param>
        /// <returns>An IntervPlanQuestSchema instance</returns>
        private static IntervPlanQuestSchema LoadCreateIntervPlanQuestSchema(SpirolaDBConnection spirolaDBConnection, bool loadExistingIntervPlanQuestSchema, bool addPredefinedCategorySchemas, SessionRequestsType sessionRequestsType, bool isCalledFromPlanQuestDesigner)
        {
            #region Preliminaries

            IntervPlanQuestSchema retPlanQuestSchema = null;
            IntervPlanSchema intervPlanSchema = null;
            IntervQuestionnaireSchema questSchema = null;

            bool isIntervPlanRequest = (sessionRequestsType != SessionRequestsType.QuestionnaireRequests);

            //Get database entity names
            string schemaEntityName;
            // The friendly name only feeds the error messages below.
            string schemaFriendlySchemaName;

            if (isIntervPlanRequest)
            {
                schemaEntityName = "IntervPlanSchema";
                schemaFriendlySchemaName = "intervention plan";
            }
            else
            {
                schemaEntityName = "QuestSchema";
                schemaFriendlySchemaName = "questionnaire";
            }

            //Text style and font size values read from database
            Int32 StringCategory;
            float FloatCategory;
            // All enum values are fetched once so each row's stored integer can be mapped back to
            // a defined value.
            System.Array CategoryListItemsDisplayModes = Enum.GetValues(typeof(IntervPlanQuestCategorySchema.ListItemsDisplayMode));
            System.Array CategoryListDisplaySubcategories = Enum.GetValues(typeof(IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo));

            #endregion Preliminaries

            try
            {//START: Try


                #region Load custom data types

                // The shared cache loads data types only when empty, so the first schema load, or
                // the first after a schema save clears it, reads them from the database.
                if (IntervPlanQuestSchema.CachedCustomDataTypes.DataTypes.Count == 0)
                {
                    IntervPlanQuestSchema.CachedCustomDataTypes.LoadDataTypes(spirolaDBConnection);
                }
                CustomDataTypes customDataTypes;

                // The designer edits a clone so unsaved changes stay out of the shared cache;
                // other callers share the cached instance.
                if (isCalledFromPlanQuestDesigner)
                {
                    //Create a new copy until Save Changes is clicked
                    customDataTypes = IntervPlanQuestSchema.CachedCustomDataTypes.Clone() as CustomDataTypes;
                }
                else
                {
                    //Use cached ones
                    customDataTypes = IntervPlanQuestSchema.CachedCustomDataTypes;
                }
                #endregion Load custom data types


                StringBuilder sbQuerystr = new StringBuilder(2000);
                DataSet dtToReturn = null;
                DataTable dt = null;


                //Load schema
                sbQuerystr = new StringBuilder(2000);
                // Reads the schema's base row; the checks below expect exactly one row when
                // loading and none when creating.
                sbQuerystr.Append("SELECT TOP 1 Id, Name,Description,DateCreated,DateLastModified ");
                sbQuerystr.Append(" FROM ");
                sbQuerystr.Append(schemaEntityName);

                dt = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, sbQuerystr.ToString());

                int rowCnt = dt.Rows.Count;
                DataRow dr;
                if (loadExistingIntervPlanQuestSchema == true)
                {

                    #region CASE  Load existing plan or schema

                    // Loading needs exactly one schema record; otherwise an explanatory message is
                    // built and thrown.
                    if (rowCnt != 1)
                    {
                        StringBuilder sbMsg = new StringBuilder(1000);
                        sbMsg.Append("The table '");
                        sbMsg.Append(schemaEntityName);
                        sbMsg.Append("' in the database file ");
                        sbMsg.Append(spirolaDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
                        sbMsg.Append(" should contain exactly one record!");
                        sbMsg.Append(Environment.NewLine);
                        if (rowCnt > 1)
                        {
                            sbMsg.Append("In other words the database can contain only one intervention plan schema and one questionnaire schema. If you need to store multiple intervention plan or questionnaire schemas, you can store them in different administrative databases!");
                        }
                        else
                        {
                            sbMsg.Append("Currently there is no ");
                            sbMsg.Append(schemaFriendlySchemaName);
                            sbMsg.Append(" schema record in table '");
                            sbMsg.Append(schemaEntityName);
                            sbMsg.Append("', and therefore the database is not valid.");
                            sbMsg.Append(Environment.NewLine);
                            sbMsg.Append("You can create new administrative database by selecting 'File/Select Administrative Database' menu item, and then by pressing on button 'Create New Administrative Database'.");
                        }

                        // The throw is caught by this method's own catch and reported there.
                        ExceptionProcessor.ThrowTalmerixException(sbMsg.ToString()); 
                        
                    }
                    else
                    {
                        dr = dt.Rows[0];

                        Int64 idPlanQuestSchema = Int64.Parse(dr["Id"].ToString());

                        if (isIntervPlanRequest)
                        {
                            // Only the plan schema factory takes the predefined-categories flag;
                            // questionnaire schemas get no predefined categories here.
                            intervPlanSchema = IntervPlanSchema.CreateIntervPlanSchema(idPlanQuestSchema, addPredefinedCategorySchemas);
                            retPlanQuestSchema = intervPlanSchema;
                        }
                        else
                        {
                            questSchema = IntervQuestionnaireSchema.CreateIntervQuestionnaireSchema(idPlanQuestSchema);
                            retPlanQuestSchema = questSchema;
                        }//END: if (isIntervPlanRequest)... else

                        // NULL name or description become empty strings; NULL dates leave the
                        // schema's dates unset.
                        retPlanQuestSchema.SchemaName = dr.IsNull("Name") ? string.Empty : (string)dr["Name"];
                        retPlanQuestSchema.SchemaDescription = dr.IsNull("Description") ? string.Empty : (string)dr["Description"];

                        if (!(dr.IsNull("DateCreated")))
                        {
                            retPlanQuestSchema.DateCreated = (DateTime)dr["DateCreated"];
                        }
                        if (!(dr.IsNull("DateLastModified")))
                        {
                            retPlanQuestSchema.DateLastModified = (DateTime)dr["DateLastModified"];
                        }
                    }//END: if (rowCnt != 1)...else

                    #endregion CASE  Load existing plan or schema
                }
                else
                {
                    // Creating requires an empty schema table, otherwise a message is thrown.
                    if (rowCnt != 0)
                    {
                        StringBuilder sbMsg = new StringBuilder(1000);
                        sbMsg.Append("The table '");
                        sbMsg.Append(schemaEntityName);
                        sbMsg.Append("' in the database ");
                        sbMsg.Append(spirolaDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription());
                        sbMsg.Append(" already contains a reord for ");
                        sbMsg.Append(schemaFriendlySchemaName);
                        sbMsg.Append("schema!");
                        ExceptionProcessor.ThrowTalmerixException(sbMsg.ToString());
                    }
                    else
                    {
                        //Create new plan or questionnaire schema
                        if (isIntervPlanRequest)
                        {
                            intervPlanSchema = IntervPlanSchema.CreateIntervPlanSchema();
                            retPlanQuestSchema = intervPlanSchema;
                        }
                        else
                        {
                            questSchema = IntervQuestionnaireSchema.CreateIntervQuestionnaireSchema();
                            retPlanQuestSchema = questSchema;
                        }//END: if (isIntervPlanRequest)... else  
                    }
                }
                // The schema always uses the data types chosen above, cached or cloned.
                retPlanQuestSchema.CustomDataTypes = customDataTypes;

                #region Load plan or quest schema tree objects
                List<String> sqlQuerries = new List<string>(2);

                // Plans read positions 0 and 1, level 1 then deeper levels; questionnaires start
                // at 1 so their single query takes the deeper-level branch, which also builds
                // their level 1 schemas.
                int qStart = 0;
                int qEnd = 1;
                List<Int64> lvl1CategSchemaIds;

                if (isIntervPlanRequest)
                {
                    lvl1CategSchemaIds = null;

                    #region Generate query for Level1 categories
                    if (loadExistingIntervPlanQuestSchema == true)
                    {
                        // Only loads of an existing schema filter level 1 categories by request
                        // type; creating reads all of them.
                        lvl1CategSchemaIds = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(sessionRequestsType);
                    }

                    //Generate query for level 1 of category 
                    sbQuerystr = new StringBuilder(1000);
                    StringBuilder sbQueryStrFilter = new StringBuilder(1000);

                    sbQuerystr.Append("SELECT Id,Title, VariableName, OrderInList, ListItemsDisplayMode,HasListItemForUnknown,SubcategoriesDisplayModeOnYesNo, DisplaySubcategoriesInPanel, TitleTextFontSize, TitleTextStyle, ValuesTextFontSize, ValuesTextStyle ");
                    sbQuerystr.Append(", OffsetYFromCategoryAbove, IsValueBelowTitle, TitleOffsetX, TitleMaxWidth, ValueOffsetX, StartOnNewPage");
                    sbQuerystr.Append(", HasAdherenceToPlan,HasPlanWasSuccessful ");
                    sbQuerystr.Append(" FROM IntervPlanCategory1_Schema C1");


                    if (lvl1CategSchemaIds != null)
                    {
                        if (lvl1CategSchemaIds.Count == 0)
                        {
                            // An empty id list is turned into a filter meant to select no level 1
                            // row.
                            sbQuerystr.Append(" WHERE C1.Id=-1");
                        }
                        else
                        {
                            sbQuerystr.Append(" WHERE ");
                            sbQueryStrFilter.Append(" WHERE ");
                            int numCats = 0;
                            // Example: ids 5 and 7 give WHERE C1.Id=5 OR C1.Id=7 for level 1 and
                            // WHERE RootCategoryId=5 OR RootCategoryId=7 for deeper levels.
                            foreach (Int64 lvl1CategSchemaId in lvl1CategSchemaIds)
                            {
                                if (numCats > 0)
                                {
                                    sbQuerystr.Append(" OR ");
                                    sbQueryStrFilter.Append(" OR ");
                                }//END: if(numCats > 0)

                                sbQuerystr.Append("C1.Id=");
                                sbQuerystr.Append(lvl1CategSchemaId);

                                sbQueryStrFilter.Append("RootCategoryId=");
                                sbQueryStrFilter.Append(lvl1CategSchemaId);

                                numCats++;
                            }//END: foreach(Int64 lvl1CategSchemaId in lvl1CategSchemaIds)

                            // Level 1 schemas already in the tree but not requested are removed;
                            // walking backwards keeps the indexes of entries not yet visited
                            // valid.
                            for (int schemaSubcatI = intervPlanSchema.RootCategorySchema.NumOfSubcategories - 1; schemaSubcatI >= 0; schemaSubcatI--)
                            {
                                IntervPlanQuestCategorySchema intervPlanCategSchema = intervPlanSchema.RootCategorySchema[schemaSubcatI];
                                if (lvl1CategSchemaIds.Contains(intervPlanCategSchema.CategorySchemaID) == false)
                                {
                                    intervPlanSchema.RootCategorySchema.RemoveSubcategory(intervPlanCategSchema);
                                }//END: if(lvl1CategSchemaIds.Contains(...) == false)

                            }//END: for(int schemaSubcatI...)                        
                        }
                    }//END: if (lvl1CategSchemaIds != null)
                    #endregion

                    sbQuerystr.Append(" ORDER BY C1.OrderInList ");
                    sqlQuerries.Add(sbQuerystr.ToString());

                    //Generate query for level 2 and lower categories
                    sbQuerystr = new StringBuilder(1000);
                    sbQuerystr.Append(" SELECT Id, Title, VariableName, PlanSchemaId,RootCategoryId,CategoryLevel,ParentCategoryId,OrderInList,ValueDataTypeId,ListItemsDisplayMode, HasListItemForUnknown");
                    sbQuerystr.Append(",SubcategoriesDisplayModeOnYesNo,HasAdherenceToPlan,HasPlanWasSuccessful,OffsetYFromCategoryAbove, IsValueBelowTitle, TitleOffsetX, TitleMaxWidth, ValueOffsetX, StartOnNewPage, IsSeparatorLine, IsSetByPhysician, CheckWhenParentIsChecked, DisplaySubcategoriesInPanel, DisplayCategoryOnlyOnPrint, TitleTextFontSize, TitleTextStyle, ValuesTextFontSize, ValuesTextStyle ");
                    sbQuerystr.Append(" FROM  IntervPlanCategory2_Schema ");
                    // sbQueryStrFilter is never null, so the filter is always appended; it is
                    // empty unless ids were listed, which leaves the deeper-level query
                    // unfiltered.
                    if (sbQueryStrFilter != null)
                    {
                        sbQuerystr.Append(sbQueryStrFilter.ToString());
                    }
                    // Sorting by level first makes every parent schema exist before its children;
                    // within a level, rows are grouped by root and parent so the cached parent is
                    // reused across consecutive rows.
                    sbQuerystr.Append(" ORDER BY CategoryLevel, RootCategoryId, ParentCategoryId, OrderInList ");
                    sqlQuerries.Add(sbQuerystr.ToString());
                }
                else
                {
                    qStart = 1;
                    sbQuerystr = new StringBuilder(1000);
                    sbQuerystr.Append(" SELECT Id, Title, VariableName, QuestSchemaId,RootCategoryId,CategoryLevel,ParentCategoryId,OrderInList,ValueDataTypeId,ListItemsDisplayMode,HasListItemForUnknown");
                    sbQuerystr.Append(",SubcategoriesDisplayModeOnYesNo, OffsetYFromCategoryAbove, IsValueBelowTitle, TitleOffsetX, TitleMaxWidth, ValueOffsetX, StartOnNewPage, IsSeparatorLine, DisplaySubcategoriesInPanel, DisplayCategoryOnlyOnPrint, TitleTextFontSize, TitleTextStyle, ValuesTextFontSize, ValuesTextStyle ");
                    sbQuerystr.Append(" FROM  QuestCategorySchema ");
                    sbQuerystr.Append(" ORDER BY CategoryLevel, RootCategoryId, ParentCategoryId, OrderInList ");
                    sqlQuerries.Add(sbQuerystr.ToString());

                }//END: if (isIntervPlanRequest)...else

                dtToReturn = HelperDBFunctions.GetDataset(spirolaDBConnection, CommandType.Text, sqlQuerries);

                for (int qI = qStart; qI <= qEnd; qI++)
                {
                    // qI - qStart maps the position to the table name, so a questionnaire's qI 1
                    // reads Table_0.
                    dt = dtToReturn.Tables[string.Format("Table_{0}", qI - qStart)];
                    // The parent starts at the root and is kept across rows, so consecutive rows
                    // with the same parent skip the lookup.
                    IntervPlanQuestCategorySchema parentCategorySchemaPreserved = retPlanQuestSchema.RootCategorySchema; 
                    IntervPlanCategorySchema parentIntervPlanCategorySchema = null;
                    IntervQuestionnaireCategorySchema parentQuestCategorySchema = null;
                    if (isIntervPlanRequest)
                    {
                        parentIntervPlanCategorySchema = parentCategorySchemaPreserved as IntervPlanCategorySchema;
                    }
                    else
                    {
                        parentQuestCategorySchema = parentCategorySchemaPreserved as IntervQuestionnaireCategorySchema;
                    }//END: if (isIntervPlanRequest)
                    foreach (object objRow in dt.Rows)
                    {
                        dr = (DataRow)objRow;

                        IntervPlanCategorySchema intervPlanCategorySchema = null;
                        IntervQuestionnaireCategorySchema questCategorySchema = null;
                        IntervPlanQuestCategorySchema tempSchemaCategory = null;

                        Int64 schema_Id = Int64.Parse(dr["Id"].ToString());

                        string title = dr.IsNull("Title") ? string.Empty : (string)dr["Title"];
 
                        // Level 1 plan rows reuse a schema already in the tree with that id,
                        // otherwise a new level 1 schema is created under the root.
                        if (qI == 0)
                        {
                            tempSchemaCategory = retPlanQuestSchema.FindCategorySchema(schema_Id, true);
                            if (tempSchemaCategory == null)
                            {
                                intervPlanCategorySchema = new Level1CategorySchema(schema_Id, parentIntervPlanCategorySchema, title);
                                tempSchemaCategory = intervPlanCategorySchema;
                            }
                            else
                            {
                                intervPlanCategorySchema = tempSchemaCategory as IntervPlanCategorySchema;
                            }
                        }//END: if (qI == 0) 
                        else if (qI == 1)
                        {
                            byte level = byte.Parse(dr["CategoryLevel"].ToString());
                            Int64? parentCategorySchemaId = null;
                            // ParentCategoryId is used except for plan level 2, whose parent is
                            // the level 1 category held in RootCategoryId.
                            string parentCategorySchemaIdFld = "ParentCategoryId"; //Either RootCategoryId or ParentCategoryId

                            CustomDataType dataType = null;
                            IntervPlanQuestCategorySchema.ListItemsDisplayMode listItemsDisplay = IntervPlanQuestCategorySchema.ListItemsDisplayMode.COMBOBOX;
                            Boolean isValueBelowTitle = false;
                            Int64? dataTypeId;
                            if (dr.IsNull("ValueDataTypeId"))
                            {
                                dataTypeId = null;
                            }
                            else
                            {
                                dataTypeId = Int64.Parse(dr["ValueDataTypeId"].ToString());
                            }

                            // An unknown data type id leaves dataType null, so the category loads
                            // without a value type.
                            dataType = dataTypeId == null ? null : customDataTypes.DataTypes.TryGetValue(dataTypeId.Value);

                            // A NULL or unmatched display mode keeps the COMBOBOX default.
                            int listDisplayType = dr.IsNull("ListItemsDisplayMode") ? -1 : int.Parse(dr["ListItemsDisplayMode"].ToString());
                            object listDisplayTypeObj = null;
                            if (listDisplayType != -1)
                            {
                                listDisplayTypeObj = HelperFunctions.GetEnumValue(listDisplayType, CategoryListItemsDisplayModes);
                                if (listDisplayTypeObj != null)
                                {
                                    listItemsDisplay = (IntervPlanQuestCategorySchema.ListItemsDisplayMode)listDisplayTypeObj;
                                }
                            }//END: if (listDisplayType != -1)

                            if (dr.IsNull("IsValueBelowTitle") == false)
                            {
                                isValueBelowTitle = Boolean.Parse(dr["IsValueBelowTitle"].ToString());
                            }//END: if(dr.IsNull("IsValueBelowTitle") == false)

                            // A schema already in the tree keeps its current parent; only new ones
                            // need the parent lookup below.
                            tempSchemaCategory = retPlanQuestSchema.FindCategorySchema(schema_Id, level == 1);
                            if (tempSchemaCategory != null)
                            {
                                parentCategorySchemaPreserved = tempSchemaCategory.ParentCategorySchema;
                            }
                            else
                            {

                                if(isIntervPlanRequest)
                                {
                                    if (level >= 2)
                                    {
                                        if (level == 2)
                                        {
                                            parentCategorySchemaIdFld = "RootCategoryId";
                                        }

                                        if (dr.IsNull(parentCategorySchemaIdFld))
                                        {
                                            parentCategorySchemaId = null; parentCategorySchemaPreserved = null;
                                        }
                                        else
                                        {
                                            parentCategorySchemaId = Int64.Parse(dr[parentCategorySchemaIdFld].ToString());
                                            // The lookup runs only when the id differs from the
                                            // cached parent's; plan level 2 parents are searched
                                            // among level 1 schemas.
                                            if (parentCategorySchemaPreserved.CategorySchemaID != parentCategorySchemaId.Value)
                                            {
                                                parentCategorySchemaPreserved = intervPlanSchema.FindCategorySchema(parentCategorySchemaId.Value, level == 2);
                                            }
                                        }//END: if(dr.IsNull(parentCategorySchemaIdFld))...else
                                    }
                                    else
                                    {
                                        parentCategorySchemaPreserved = null;
                                    }//END: if (level >= 2)

                                }
                                else
                                {
                                    if (level >= 2)
                                    {
                                        if (dr.IsNull(parentCategorySchemaIdFld))
                                        {
                                            parentCategorySchemaId = null; parentCategorySchemaPreserved = null;
                                        }
                                        else
                                        {
                                            parentCategorySchemaId = Int64.Parse(dr[parentCategorySchemaIdFld].ToString());
                                            if (parentCategorySchemaPreserved.CategorySchemaID != parentCategorySchemaId.Value)
                                            {
                                                parentCategorySchemaPreserved = questSchema.FindCategorySchema(parentCategorySchemaId.Value, level == 2);
                                            }
                                        }//END: if(dr.IsNull(parentCategorySchemaIdFld))...else
                                    }
                                    else if (level == 1)
                                    {
                                        // Level 1 questionnaire schemas hang directly under the
                                        // root.
                                        parentCategorySchemaPreserved = retPlanQuestSchema.RootCategorySchema;
                                    }
                                    else
                                    {
                                        parentCategorySchemaPreserved = null;
                                    }//END: if (level >= 2)

                                }

                                //The parentCategorySchema with the given Id cannot be loaded
                                if (parentCategorySchemaPreserved == null)
                                {
                                    // A NULL or unresolved parent stops the whole load with a
                                    // message naming the schema id and the column used.
                                    ExceptionProcessor.ThrowTalmerixException(string.Format("Category schema with Id:{0} does not have valid value specified in column {1} in table 'IntervPlanCategory2_Schema' of database {2}!",
                                        schema_Id, parentCategorySchemaIdFld, spirolaDBConnection.DatabaseInfo.DBConnectionOptions.GetFriendlyDescription()));
                                }
                            }//END: if (tempSchemaCategory != null)

                            // Rows under a parent that cannot hold subcategories are skipped
                            // entirely: no properties, no AddSubcategory and no RecordExistsInDB.
                            if (parentCategorySchemaPreserved.FindIfCanHaveSubcategories() == false)
                            {
                                //The parent category schema cannot hold subcategories, so skip this one
                                continue;
                            }//END: if (parentCategorySchemaPreserved.FindIfCanHaveSubcategories() == false)

                            if (isIntervPlanRequest)
                            {
                                parentIntervPlanCategorySchema = parentCategorySchemaPreserved as IntervPlanCategorySchema;

                                if (tempSchemaCategory == null)
                                {
                                    intervPlanCategorySchema = new IntervPlanCategorySchema(schema_Id, parentIntervPlanCategorySchema,
                                        title, dataType, listItemsDisplay, isValueBelowTitle);
                                    tempSchemaCategory = intervPlanCategorySchema;
                                }
                                else
                                {
                                    intervPlanCategorySchema = tempSchemaCategory as IntervPlanCategorySchema;
                                }

                                // A NULL CheckWhenParentIsChecked becomes false.
                                if (dr.IsNull("CheckWhenParentIsChecked") == false)
                                {
                                    intervPlanCategorySchema.CheckWhenParentIsChecked = Boolean.Parse(dr["CheckWhenParentIsChecked"].ToString());
                                }
                                else
                                {
                                    intervPlanCategorySchema.CheckWhenParentIsChecked = false;
                                }//END: if(dr.IsNull("CheckWhenParentIsChecked") == false)

                                // Predefined category schemas keep their own IsSetByPhysician;
                                // stored values apply only to the others.
                                if (intervPlanCategorySchema.IsPredefinedCategorySchema == false)
                                {
                                    if (dr.IsNull("IsSetByPhysician") == false)
                                    {
                                        intervPlanCategorySchema.IsSetByPhysician = Boolean.Parse(dr["IsSetByPhysician"].ToString());
                                    }
                                    else
                                    {
                                        intervPlanCategorySchema.IsSetByPhysician = false;
                                    }//END: if(dr.IsNull("IsSetByPhysician") == false)
                                }//END: if (intervPlanCategorySchema.IsPredefinedCategorySchema == false)
                            }
                            else
                            {
                                parentQuestCategorySchema = parentCategorySchemaPreserved as IntervQuestionnaireCategorySchema;
                                if (tempSchemaCategory == null)
                                {
                                    questCategorySchema = new IntervQuestionnaireCategorySchema(schema_Id, parentQuestCategorySchema,
                                        title, dataType, listItemsDisplay, isValueBelowTitle);
                                    tempSchemaCategory = questCategorySchema;
                                }
                                else
                                {
                                    tempSchemaCategory = tempSchemaCategory as IntervQuestionnaireCategorySchema;
                                }
                            }//END: if(isIntervPlanRequest)

                            int showSubcategories = dr.IsNull("SubcategoriesDisplayModeOnYesNo") ? -1 :
                                int.Parse(dr["SubcategoriesDisplayModeOnYesNo"].ToString());
                            object cdslObject = null;
                            // Predefined schemas keep their subcategory display mode; NULL or
                            // unmatched stored values are ignored.
                            if (tempSchemaCategory.IsPredefinedCategorySchema == false && showSubcategories != -1)
                            {
                                cdslObject = HelperFunctions.GetEnumValue(showSubcategories, CategoryListDisplaySubcategories);
                                if (cdslObject != null)
                                {
                                    tempSchemaCategory.DisplayModeOnYesNoForSubcategories = (IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo)cdslObject;
                                }
                            }//END: if (tempSchemaCategory.IsPredefinedCategorySchema == false)

                            if (dr.IsNull("IsSeparatorLine") == false)
                            {
                                tempSchemaCategory.IsSeparatorLine = Boolean.Parse(dr["IsSeparatorLine"].ToString());
                            }
                            
                            if (dr.IsNull("DisplayCategoryOnlyOnPrint") == false)
                            {
                                // Stored as an integer, so any non-zero value means true.
                                tempSchemaCategory.DisplayCategoryOnlyOnPrint = int.Parse(dr["DisplayCategoryOnlyOnPrint"].ToString()) != 0;

                            }
                           
                        }
                         

                        // The properties from here on apply to level 1 rows and deeper rows alike.
                        if (dr.IsNull("VariableName") == false)
                        {
                            tempSchemaCategory.VariableName = (String)dr["VariableName"];
                        }//END: if(dr.IsNull("VariableName") == false)

                        if (dr.IsNull("OffsetYFromCategoryAbove") == false)
                        {
                            tempSchemaCategory.DistanceFromCategoyAbove = int.Parse(dr["OffsetYFromCategoryAbove"].ToString());
                        }//END: if(dr.IsNull("OffsetYFromCategoryAbove") == false)

                        if (dr.IsNull("TitleOffsetX") == false)
                        {
                            tempSchemaCategory.TitleOffsetX = int.Parse(dr["TitleOffsetX"].ToString());
                        }//END: if(dr.IsNull("TitleOffsetX") == false)

                        if (dr.IsNull("TitleMaxWidth") == false)
                        {
                            tempSchemaCategory.TitleMaxWidth = int.Parse(dr["TitleMaxWidth"].ToString());
                        }//END: if(dr.IsNull("TitleMaxWidth") == false)

                        if (dr.IsNull("ValueOffsetX") == false)
                        {
                            tempSchemaCategory.ValueOffsetX = int.Parse(dr["ValueOffsetX"].ToString());
                        }//END: if(dr.IsNull("ValueOffsetX") == false)

                        if (dr.IsNull("StartOnNewPage") == false)
                        {
                            // Only exactly 1 means true here, while DisplayCategoryOnlyOnPrint
                            // treats any non-zero value as true.
                            tempSchemaCategory.StartCategoryOnNewPage = int.Parse(dr["StartOnNewPage"].ToString()) == 1;
                        }//END: if(dr.IsNull("StartOnNewPage") == false)

                        if (isIntervPlanRequest)
                        {
                            if (dr.IsNull("HasAdherenceToPlan") == false)
                            {
                                intervPlanCategorySchema.HasAdherenceToPlan = Boolean.Parse(dr["HasAdherenceToPlan"].ToString());
                            }//END: if(dr.IsNull("HasAdherenceToPlan") == false)

                            if (dr.IsNull("HasPlanWasSuccessful") == false)
                            {
                                intervPlanCategorySchema.HasPlanWasSuccessful = Boolean.Parse(dr["HasPlanWasSuccessful"].ToString());
                            }//END: if(dr.IsNull("HasPlanWasSuccessful") == false)

                            // AddSubcategory takes the schema by ref and the variable is reused
                            // afterwards, so whatever it leaves there receives the remaining
                            // properties.
                            parentIntervPlanCategorySchema.AddSubcategory(ref intervPlanCategorySchema);
                            tempSchemaCategory = intervPlanCategorySchema;
                        }
                        else
                        {
                            parentQuestCategorySchema.AddSubcategory(tempSchemaCategory);
                        }//END if(isIntervPlanRequest)


                        // Decodes the combined column written by the save: 1 both items, 3 unknown
                        // only, 2 empty only; 0, NULL or other values keep the defaults, as do
                        // predefined schemas.
                        int optionForHasListItem = dr.IsNull("HasListItemForUnknown") ? -1 : int.Parse(dr["HasListItemForUnknown"].ToString());
                        if (optionForHasListItem > 0)
                        {
                            if (tempSchemaCategory.IsPredefinedCategorySchema == false)
                            {
                                if (optionForHasListItem == ((int)CategorySchemaUnknownEmptyListOptions.HasUnknownAndEmptyItems))
                                {
                                    tempSchemaCategory.HasListItemForUnknown = true;
                                    tempSchemaCategory.HasEmptyListItem = true;
                                }
                                else if (optionForHasListItem == ((int)CategorySchemaUnknownEmptyListOptions.HasUnknownItem))
                                {
                                    tempSchemaCategory.HasListItemForUnknown = true;
                                    tempSchemaCategory.HasEmptyListItem = false;
                                }
                                else if (optionForHasListItem == ((int)CategorySchemaUnknownEmptyListOptions.HasEmptyItem))
                                {
                                    tempSchemaCategory.HasListItemForUnknown = false;
                                    tempSchemaCategory.HasEmptyListItem = true;
                                }
                            }//END: if(tempSchemaCategory.IsPredefinedCategorySchema == false)
                        }//END: if (optionForHasListItem > 0)
                        
                        // Default title and value styles from the schema serve as fallbacks below.
                        ControlStyle titleControlStyle = retPlanQuestSchema.GetControlStyleForCategorySchema(tempSchemaCategory, true);
                        ControlStyle controlStyle = retPlanQuestSchema.GetControlStyleForCategorySchema(tempSchemaCategory, false);



                        #region Text Sizes and Styles
                        //Title Text Sizes
                    
                        FloatCategory = -1;
                        if (dr.IsNull("TitleTextFontSize") == false)
                        {
                            FloatCategory = float.Parse(dr["TitleTextFontSize"].ToString());
                            tempSchemaCategory.TitleTextFontSize = FloatCategory;
                        }
                        else
                        {
                            FloatCategory = -1;
                        }
                        // Falls back to the default title size whenever the property does not hold
                        // the value just read. Example: a NULL column sets only the local to -1,
                        // so unless the property already is -1 the style's font size is used.
                        if (FloatCategory != tempSchemaCategory.TitleTextFontSize)
                        {
                            tempSchemaCategory.TitleTextFontSize = titleControlStyle.Font.Size;
                        }

                        //Value Text Sizes
                        FloatCategory = -1;
                        if (dr.IsNull("ValuesTextFontSize") == false)
                        {
                            FloatCategory = float.Parse(dr["ValuesTextFontSize"].ToString());
                            tempSchemaCategory.ValuesTextFontSize = FloatCategory;
                        }
                        else
                        {
                            FloatCategory = -1;
                        }
                        // The values size falls back to the title size settled just above, not to
                        // a style size.
                        if (FloatCategory != tempSchemaCategory.ValuesTextFontSize)
                        {
                            tempSchemaCategory.ValuesTextFontSize = tempSchemaCategory.TitleTextFontSize;
                        }
                        //Title text style
                        StringCategory = -1;
                        if (dr.IsNull("TitleTextStyle") == false)
                        {
                            StringCategory = int.Parse(dr["TitleTextStyle"].ToString());
                        }
                        else
                        {
                            StringCategory = -1;
                        }
                        // Negative or NULL styles fall back to the default title style's font
                        // style.
                        if (StringCategory >= 0)
                        {
                            tempSchemaCategory.TitleTextStyle = HelperFunctions.GenerateFontStyleFromInt(StringCategory);
                        }
                        else
                        {
                            tempSchemaCategory.TitleTextStyle = titleControlStyle.Font.Style;
                        }

                        //Values Text Style 
                        StringCategory = -1;
                        if (dr.IsNull("ValuesTextStyle") == false)
                        {
                            StringCategory = int.Parse(dr["ValuesTextStyle"].ToString());
                        }
                        else
                        {
                            StringCategory = -1;
                        }
                        if (StringCategory >= 0)
                        {
                            tempSchemaCategory.ValuesTextStyle = HelperFunctions.GenerateFontStyleFromInt(StringCategory);
                        }
                        else
                        {
                            // The values style falls back to the value control style, not the
                            // title style.
                            tempSchemaCategory.ValuesTextStyle = controlStyle.Font.Style;
                        }

                        #endregion Text Sizes and Styles

                        if (dr.IsNull("DisplaySubcategoriesInPanel") == false)
                        {
                            tempSchemaCategory.DisplaySubcategoriesInPanel = Boolean.Parse(dr["DisplaySubcategoriesInPanel"].ToString());
                        }//END: if(dr.IsNull("DisplaySubcategoriesInPanel") == false)

                        // Marks the schema as stored so the next schema save updates it instead of
                        // inserting.
                        tempSchemaCategory.RecordExistsInDB = true;
                    }//END: foreach (DataRow dr in dt.Rows)

                }//END: for(int qI = qStart; qI <= qEnd; qI++)
                #endregion Load plan or quest schema tree objects

                string queryCoverPage;
                if (intervPlanSchema != null)
                {

                    // Cover page rows come from the element table matching the schema kind.
                    queryCoverPage = "SELECT Id, Description, ElementText, X, Y, Offset_Y, Width, Height, AdditionalProperties  FROM IntervPlanSchemaElements";
                }
                else
                {
                    queryCoverPage = "SELECT Id, Description, ElementText, X, Y, Offset_Y, Width, Height, AdditionalProperties  FROM QuestSchemaElements";
                }

                dt = HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text, queryCoverPage);

                foreach (DataRow drCoverPage in dt.Rows)
                {
                    Int64 schemaId = Int64.Parse(drCoverPage["Id"].ToString());
                    CoverPageObject coverPageObject;
                    // Only cover page objects the schema already defines are filled; rows with
                    // other ids are ignored.
                    if (retPlanQuestSchema.CoverPageObjects.CoverPageObjects.TryGetValue(schemaId, out coverPageObject) == false)
                    {
                        continue;
                    }
                    // Read with as, so NULL gives null text.
                    coverPageObject.Text = drCoverPage["ElementText"] as string;

                    if (drCoverPage.IsNull("X"))
                    {
                        coverPageObject.X = null;
                    }
                    else
                    {
                        coverPageObject.X = int.Parse(drCoverPage["X"].ToString());
                    }//END: if(drCoverPage.IsNull("X"))...else..

                    if (drCoverPage.IsNull("Y"))
                    {
                        coverPageObject.Coord_Y = null;
                    }
                    else
                    {
                        coverPageObject.Coord_Y = int.Parse(drCoverPage["Y"].ToString());
                    }//END: if(drCoverPage.IsNull("Y"))...else..

                    // Offset_Y is left as it is when NULL, while NULL X, Y, Width and Height
                    // become null.
                    if (drCoverPage.IsNull("Offset_Y") == false)
                    {
                        coverPageObject.DistanceFromObjectAbove = int.Parse(drCoverPage["Offset_Y"].ToString());
                    }//END: if(drCoverPage.IsNull("Offset_Y") == false)


                    if (drCoverPage.IsNull("Width"))
                    {
                        coverPageObject.Width = null;
                    }
                    else
                    {
                        coverPageObject.Width = int.Parse(drCoverPage["Width"].ToString());
                    }//END: if(drCoverPage.IsNull("Width"))...else..

                    if (drCoverPage.IsNull("Height"))
                    {
                        coverPageObject.Height = null;
                    }
                    else
                    {
                        coverPageObject.Height = int.Parse(drCoverPage["Height"].ToString());
                    }//END: if(drCoverPage.IsNull("Height"))...else..

                    if (drCoverPage.IsNull("AdditionalProperties") == false)
                    {
                        string strAdditionalProperties = drCoverPage["AdditionalProperties"] as string;
                        coverPageObject.OnAdditionalPropertiesLoadedFromDB(strAdditionalProperties);

                    }//END: if(drCoverPage.IsNull("AdditionalProperties") == false)

                }//END: foreach(DataRow drCoverPage in dt.Rows)


                // The logo image is read only when the logo is to be shown on the cover page.
                if (retPlanQuestSchema.CoverPageObjects.LogoObject.ShowLogoOnCoverPage)
                {
                    LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes logoType; 
                    if(intervPlanSchema != null)
                    {
                        logoType = LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.IntervPlanLogo;
                    }
                    else
                    {
                        logoType = LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.QuestLogo;    
                    }
                    
                    retPlanQuestSchema.CoverPageObjects.LogoObject.LogoImage = LoadSaveByteArraysObjectsInAdminDB_Helper.LoadImageFromAdminDB(spirolaDBConnection, logoType);
                }
                
                // After the tree and cover page are built, post-load processing runs, then
                // variable names are assigned, the connection options recorded and the dirty flag
                // cleared.
                retPlanQuestSchema.ProcessIntervPlanQuestSchemaAfterLoaded();

                retPlanQuestSchema.AssignVariableNameToCategories();

                // Options come from the connection actually used, so later saves go to the same
                // database.
                retPlanQuestSchema.IntervDBConnOptions = spirolaDBConnection.DatabaseInfo.DBConnectionOptions;

                retPlanQuestSchema.IsDirty = false;
            }//END: Try
            catch (Exception exception)
            {
                // Every error, including the thrown validation messages, is reported here with
                // true as the last argument; if the call returns, whatever retPlanQuestSchema
                // holds is returned.
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.QueryingDB, exception, true);
            }
            return retPlanQuestSchema;
        }//END: method LoadCreateIntervPlanQuestSchema
 

        /// <summary>
        /// It transfer intervention plan or questionnaire between two databases. 
        /// </summary>
        /// <param name="sessionRequestsType">Graphically filled out intervention plan or questionnaire </param>
        /// <param name="planQuestSchema_Src">Intervention plan or questionnaire source schema</param>
        /// <param name="planQuestSchema_Dest">Intervention plan or questionnaire destination schema</param>
        /// <param name="srcPlanQuestId">Intervention plan or questionnaire source id</param>
        /// <param name="destPlanQuestId">Intervention plan or questionnaire destination id</param>
        /// <param name="participantInfo">Participant</param>
        /// <param name="surveyId">Attached safety survey</param>
        /// <param name="planQuestExistsInDestDB">if true it wil override existing plan, or questionnaire with the passed one. if null it will determine this parameter based on the passed destPlanQuestId</param>
        /// <param name="dateCompleted">Date the safety asssessment, or questionnaire was completed</param>
        /// <param name="spirolaDBConnection_Src">Source  database connection</param>
        /// <param name="spirolaDBConnection_Dest">Destination  database connection</param>
        /// <param name="showConfirmMessage">show confirm message upon succesful completion</param>
        public static void TransferPlanQuestBetweenDBs(SessionRequestsType sessionRequestsType, IntervPlanQuestSchema planQuestSchema_Src,
                                                    IntervPlanQuestSchema planQuestSchema_Dest, Int64 srcPlanQuestId, Int64 destPlanQuestId, ParticipantInfoBasic participantInfo,
                                                    Int64? surveyId,
                                                    bool? planQuestExistsInDestDB,
                                                    DateTime? dateCompleted,
                                                    SpirolaDBConnection spirolaDBConnection_Src,
                                                    SpirolaDBConnection spirolaDBConnection_Dest,
                                                    bool showConfirmMessage)
        {
            // Tracks the connection in use at each step so an error is reported against the right
            // database; this method neither opens nor closes either connection.
            SpirolaDBConnection spirolaDBConnection = null;
            try
            {

                // When the caller does not say whether the destination record exists, it is looked
                // up by destPlanQuestId in the IntervPlan or Quest table.
                if (planQuestExistsInDestDB.HasValue == false)
                {
                    //Check if the record exists in destination database
                    spirolaDBConnection = spirolaDBConnection_Dest;
                    // The participant is synchronised with the destination before the check; the
                    // save at the end synchronises again.
                    participantInfo.SynchParticipantInfoWithAdminDB(spirolaDBConnection, true);
                    DataTable dtIntervPlan = HelperDBFunctions.GetDataTable(spirolaDBConnection_Dest,
                        CommandType.Text, string.Format("Select Top 1 * FROM {0} Where {1}={2}",
                           (sessionRequestsType != SessionRequestsType.QuestionnaireRequests ? "IntervPlan" : "Quest"),
                           (sessionRequestsType != SessionRequestsType.QuestionnaireRequests ? "Id" : "QuestId"), destPlanQuestId));
                    // From here the flag always has a value, true when a row with destPlanQuestId
                    // was found.
                    planQuestExistsInDestDB = !(dtIntervPlan.Rows.Count == 0);
                }//END: if (planQuestExistsInDestDB == null)



                List<Int64> lvl1CategSchemaIds = null;
                if (sessionRequestsType != SessionRequestsType.QuestionnaireRequests)
                {
                    //Load only requested categories and corresponding data in the intervention plan records
                    lvl1CategSchemaIds = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(sessionRequestsType);
                }


                #region Load plan or questionnaire schema and plan or questionnaire
                // Both schemas drop any plan or questionnaire they were linked to before new
                // objects are created and mapped to them.
                planQuestSchema_Src.ReleaseIntervPlanQuest();
                planQuestSchema_Dest.ReleaseIntervPlanQuest();
                IntervPlanQuest intervPlanQuest_Src = null;
                IntervPlanQuest intervPlanQuest_Dest = null;
                if (sessionRequestsType != SessionRequestsType.QuestionnaireRequests)
                {
                    intervPlanQuest_Src = new IntervPlan(srcPlanQuestId, planQuestSchema_Src as IntervPlanSchema, participantInfo);
                    //If interventionPlan record exists in new database, load it otherwise, save new one
                    intervPlanQuest_Dest = new IntervPlan(destPlanQuestId, planQuestSchema_Dest as IntervPlanSchema, participantInfo);
                }
                else
                {
                    intervPlanQuest_Src = new IntervQuestionnaire(srcPlanQuestId, planQuestSchema_Src as IntervQuestionnaireSchema, participantInfo);
                    intervPlanQuest_Dest = new IntervQuestionnaire(destPlanQuestId, planQuestSchema_Dest as IntervQuestionnaireSchema, participantInfo);
                }

                spirolaDBConnection = spirolaDBConnection_Src;
                // The source is loaded with its connection's own database type; exceptions from
                // this overload go straight to the catch below.
                LoadIntervPlanQuest(ref planQuestSchema_Src, intervPlanQuest_Src, spirolaDBConnection, spirolaDBConnection.DatabaseInfo.DbType, sessionRequestsType);

                spirolaDBConnection = spirolaDBConnection_Dest;
                // An existing destination record is loaded so its category rows and existence
                // flags are known, and the save updates rather than inserts them.
                if (planQuestExistsInDestDB.Value)
                {
                    LoadIntervPlanQuest(ref planQuestSchema_Dest, intervPlanQuest_Dest,
                        spirolaDBConnection, spirolaDBConnection_Dest.DatabaseInfo.DbType, sessionRequestsType);
                }
                else
                {
                    //Map schema to intervention plan, and reset all categories for further operation
                    intervPlanQuest_Dest.RecordExistsInDB = planQuestExistsInDestDB.Value;
                    // A new destination is mapped with reset true, so every copied value starts
                    // from cleared categories.
                    planQuestSchema_Dest.MapToIntervPlanQuest(intervPlanQuest_Dest, true);
                }//END: if(planQuestExistsInDestDB.Value)
                #endregion Load plan or questionnaire schema and plan or questionnaire

                //Map source category values to destination categories
                object[] parameters = new object[] { planQuestSchema_Src };
                // Only level 1 destination categories in the requested set are copied; for
                // questionnaires the filter is null and every category is copied.
                foreach (IntervPlanQuestCategorySchema categorySchema_Dest in planQuestSchema_Dest.RootCategorySchema)
                {
                    //Process only requested categories
                    if ((lvl1CategSchemaIds != null) && (lvl1CategSchemaIds.Contains(categorySchema_Dest.CategorySchemaID) == false))
                    {
                        continue;
                    }//END: if ((lvl1CategSchemaIds != null) && ...

                    // The processor receives the source schema as parameters[0].
                    planQuestSchema_Dest.ProcessCurrCategorySchema(categorySchema_Dest, TransferredQuestPlanCategorySchemaProcessor, true, false, parameters);
                }//END: foreach(IntervPlanQuestCategorySchema categorySchema_Dest in planQuestSchema_Dest.RootCategorySchema)

                //Set completion data and save to destination database
                IntervPlan intervPlan_Dest = null;
                IntervQuestionnaire intervQuest_Dest = null;
                if (sessionRequestsType != SessionRequestsType.QuestionnaireRequests)
                {
                    intervPlan_Dest = intervPlanQuest_Dest as IntervPlan;
                    // Safety requests set the safety completion date; any other plan request sets
                    // the lifestyle one.
                    if (sessionRequestsType == SessionRequestsType.SafetyAssessmentRequests)
                    {
                        intervPlan_Dest.DateCompleted_Safety = dateCompleted;
                    }
                    else
                    {
                        intervPlan_Dest.DateCompleted_Lifestyle = dateCompleted;
                    }


                    //Update dates in intervention plan
                    intervPlan_Dest.RecaluclateCompletedToBeCompletedDate(true);

                }
                else
                {
                    intervQuest_Dest = intervPlanQuest_Dest as IntervQuestionnaire;

                    // For questionnaires the caller's completion date and survey id replace
                    // whatever was loaded.
                    intervQuest_Dest.DateCompleted = dateCompleted;
                    intervQuest_Dest.SurveyId = surveyId;
                }

                intervPlanQuest_Dest.ParticipantInfo = participantInfo;
                // Comments are copied from the source record.
                intervPlanQuest_Dest.Comments = intervPlanQuest_Src.Comments;

                spirolaDBConnection = spirolaDBConnection_Dest;
                // One transaction on the destination writes everything and updates the destination
                // object's flags after commit.
                SaveIntervPlanQuest(intervPlanQuest_Dest, spirolaDBConnection, null, null, showConfirmMessage);
            }
            catch (Exception exception)
            {
                ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.ModifyingDBGeneral, exception, true);
            }
        }//END: method TransferPlanQuestBetweenDBs

        /// <summary>
        /// It copies the category values of the source category schema to the passed destination category schema.
        /// </summary>
        /// <param name="categorySchema_Dest">Currently processed category schema</param>
        /// <param name="stopProcessing">if true, it stops processing</param>
        /// <param name="parameters">intervPlanQuestSchema_Src</param>
        protected static void TransferredQuestPlanCategorySchemaProcessor(IntervPlanQuestCategorySchema categorySchema_Dest, ref bool stopProcessing, object[] parameters)
        {
            // Schemas without a value type, such as headers, have nothing to copy.
            if (categorySchema_Dest.ValueDataType == null) //No value datatype for labels (headers)
                return;

            IntervPlanQuestSchema intervPlanQuestSchema_Src = parameters[0] as IntervPlanQuestSchema;

            // Source and destination are matched by category schema id, so both schemas must share
            // ids; level 1 lookups are flagged for FindCategorySchema.
            IntervPlanQuestCategorySchema categorySchema_Src = intervPlanQuestSchema_Src.FindCategorySchema(categorySchema_Dest.CategorySchemaID, categorySchema_Dest.Level == 1);

            // A destination category with no source counterpart keeps its values.
            if (categorySchema_Src == null)
                return;
            //Set custom list item on the destination
            categorySchema_Dest.IntervPlanQuestCategoryValue.ListItemValue = categorySchema_Src.IntervPlanQuestCategoryValue.ListItemValue;

            //Other properties
            categorySchema_Dest.IntervPlanQuestCategoryValue.TextValue = categorySchema_Src.IntervPlanQuestCategoryValue.TextValue;
            // List item, text, numeric value and selected subcategory are copied as they are,
            // including null or -1.
            categorySchema_Dest.IntervPlanQuestCategoryValue.NumericValue = categorySchema_Src.IntervPlanQuestCategoryValue.NumericValue;
             
            categorySchema_Dest.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId = categorySchema_Src.IntervPlanQuestCategoryValue.SelectedSubcategorySchemaId;
            IntervPlanCategorySchema intervPlanCategorySchema_Dest = categorySchema_Dest as IntervPlanCategorySchema;
            IntervPlanCategorySchema intervPlanCategorySchema_Src = null;
            // Plan categories also copy adherence and success values, casting the source as a plan
            // category schema as well.
            if (intervPlanCategorySchema_Dest != null)
            {
                intervPlanCategorySchema_Src = categorySchema_Src as IntervPlanCategorySchema;
                intervPlanCategorySchema_Dest.IntervPlanCategoryValue.AdherenceToPlanItemValue = intervPlanCategorySchema_Src.IntervPlanCategoryValue.AdherenceToPlanItemValue;
                intervPlanCategorySchema_Dest.IntervPlanCategoryValue.PlanWasSucessfulItemValue = intervPlanCategorySchema_Src.IntervPlanCategoryValue.PlanWasSucessfulItemValue;
            }//END: if(intervPlanCategorySchema_Dest != null)           


        }//END: method TransferredQuestPlanCategorySchemaProcessor

        /// <summary>
        /// It sets that the category itself is saved to database
        /// </summary>
        /// <param name="categorySchema">Intervention plan or questionnaire category for which to perform operation</param>
        /// <param name="stopProcessing">Currently unused</param>
        /// <param name="parameters">Currently unused</param>
        private static void SetCategoryRecordExistsInDB(IntervPlanQuestCategorySchema categorySchema, ref bool stopProcessing, object[] parameters)
        {
            // Used after a schema save to mark every category schema as stored, so later schema
            // saves issue updates.
            categorySchema.RecordExistsInDB = true;
        }//END: method SetCategoryRecordExistsInDB

        /// <summary>
        /// It updates the database existence flags of the category value of the passed category schema
        /// according to the database operations requested during the save operation
        /// </summary>
        /// <param name="categorySchema">Intervention plan or questionnaire category schema for which to perform operation</param>
        /// <param name="parameters">parameters[0] - true if the save operation completed successfully</param>
        /// <param name="isIntervPlanSchema">true - the category belongs to intervention plan schema</param>
        private static void SetCategoryRecordExistsInDBStatus(IntervPlanQuestCategorySchema categorySchema, object[] parameters, bool isIntervPlanSchema)
        {
            // Nothing happens after a failed save or for schemas without a category value; their
            // requested flags are reset at the start of the next save.
            if ((bool)parameters[0] && categorySchema.IntervPlanQuestCategoryValue != null)
            {
                IntervPlanQuestCategory category = categorySchema.IntervPlanQuestCategoryValue;
                // Level 1 plan categories are always written by UPDATE or INSERT, so they always
                // exist after a successful save.
                if (isIntervPlanSchema && categorySchema.Level == 1)
                {
                    category.RecordExistsInDB = true;
                }
                else
                {
                    // Insert or update means the row now exists and delete means it is gone; with
                    // no operation the flag stays as it was.
                    if ((category.RequestedDBOperForCat & (IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertCategory | IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateCategory)) > 0)
                    {
                        category.RecordExistsInDB = true;
                    }
                    else if ((category.RequestedDBOperForCat & IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteCategory) > 0)
                    {
                        category.RecordExistsInDB = false;
                    }
                }

                //Numeric value
                if ((category.RequestedDBOperForCat & (IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertNumericValue | IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateNumericValue)) > 0)
                {
                    // Each value-table bit is set after an insert or update and cleared with its
                    // reset mask after a delete.
                    category.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.NumericValueExistsInDB;
                }
                else if ((category.RequestedDBOperForCat & IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteNumericValue) > 0)
                {
                    category.CategoryValueExistsInDB &= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.NumericValueExistsInDB_RESET_MASK;
                }

                //Text value
                if ((category.RequestedDBOperForCat & (IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertTextValue | IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateTextValue)) > 0)
                {
                    category.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.TextValueExistsInDB;
                }
                else if ((category.RequestedDBOperForCat & IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteTextValue) > 0)
                {
                    category.CategoryValueExistsInDB &= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.TextValueExistsInDB_RESET_MASK;
                }

                //Selected subcategory schema id
                if ((category.RequestedDBOperForCat & (IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertSelSubcatId | IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateSelSubcatId)) > 0)
                {
                    category.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.SelectedSubcatSchemaIdExistsInDB;
                }
                else if ((category.RequestedDBOperForCat & IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteSelSubcatId) > 0)
                {
                    category.CategoryValueExistsInDB &= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.SelectedSubcatSchemaIdExistsInDB_RESET_MASK;
                }

                // The adherence and success tables exist only for plans.
                if (isIntervPlanSchema)
                {
                    //Adherence to plan
                    if ((category.RequestedDBOperForCat & (IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertAdherenceToPlanId | IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdateAdherenceToPlanId)) > 0)
                    {
                        category.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.AdherenceToPlanIdExistsInDB;
                    }
                    else if ((category.RequestedDBOperForCat & IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeleteAdherenceToPlanId) > 0)
                    {
                        category.CategoryValueExistsInDB &= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.AdherenceToPlanIdExistsInDB_RESET_MASK;
                    }

                    //Plan success status
                    if ((category.RequestedDBOperForCat & (IntervPlanQuestCategory.RequestedDBOperForCatEnum.InsertPlanSuccessStatusId | IntervPlanQuestCategory.RequestedDBOperForCatEnum.UpdatePlanSuccessStatusId)) > 0)
                    {
                        category.CategoryValueExistsInDB |= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.PlanSuccessStatusIdExistsInDB;
                    }
                    else if ((category.RequestedDBOperForCat & IntervPlanQuestCategory.RequestedDBOperForCatEnum.DeletePlanSuccessStatusId) > 0)
                    {
                        category.CategoryValueExistsInDB &= IntervPlanQuestCategory.CategoryValueExistsInDBEnum.PlanSuccessStatusIdExistsInDB_RESET_MASK;
                    }
                }//END: if (isIntervPlanSchema)

                // Operations are cleared so the next save starts from a clean state.
                category.RequestedDBOperForCat = IntervPlanQuestCategory.RequestedDBOperForCatEnum.NoOperation;
            }
        }//END: method SetCategoryRecordExistsInDBStatus
         #endregion 
    }//END: class IntervPlanQuestDao
}//END: namespace BelviVex.Intervention.DAL
