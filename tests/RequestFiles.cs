using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Base_Lib.DB;
using BelviVex.DB;
using BelviVex.Intervention.BOL.Session;
using SpirolaDataProviderBase.DB;
using DatabaseType = Base_Lib.DB.SpirolaDBConnection.DatabaseType;

namespace SyroLia.Tests
{
    /// <summary>
    /// Request files (.spreq) as the main SPIROLA application sends them: the schema of the program's own
    /// AdminDBTables made by HelperDBFunctions.CreateDBObjectsInDBIfNeeded, the DatabaseInfo row the
    /// validator expects, one session with three plans or questionnaires of two participants, their schema
    /// (a custom list data type, custom categories under the predefined level 1 ones) and category values.
    /// </summary>
    public static class RequestFiles
    {
        public const long SessionId = 9001, Participant1 = 3001, Participant2 = 3002, SchemaId = 4001;
        /// <summary>Plans or questionnaires in the session: 6001 and 6002 included, 6003 not included.</summary>
        public const long PlanQuest1 = 6001, PlanQuest2 = 6002, PlanQuest3 = 6003;
        /// <summary>The custom list data type "Frequency" and its items.</summary>
        public const long FrequencyTypeId = 1001, Daily = 2001, Weekly = 2002, Monthly = 2003;
        /// <summary>Custom categories: a list (Frequency), a text and a whole number one.</summary>
        public const long ListCategory = 5001, TextCategory = 5002, NumberCategory = 5003;
        /// <summary>Questionnaires only: the level 1 category above the three custom ones.</summary>
        public const long QuestSectionCategory = 5000;
        public static readonly DateTime Created1 = new DateTime(2024, 3, 1, 9, 30, 0), Created2 = new DateTime(2024, 3, 5, 14, 0, 0),
            Created3 = new DateTime(2024, 3, 8, 8, 15, 0), ToBeCompleted = new DateTime(2024, 6, 30);

        private static readonly Lazy<string> _settingsFolder = new Lazy<string>(delegate
        {
            string dataHome = Path.Combine(Path.GetTempPath(), "syrolia-tests-" + Guid.NewGuid().ToString("N"));
            string settingsFile = CreateSettings(dataHome);
            AppDomain.CurrentDomain.ProcessExit += delegate { Directory.Delete(dataHome, true); };
            return Path.GetDirectoryName(settingsFile);
        });

        /// <summary>
        /// In dataHome (the XDG_DATA_HOME of a start): a Requests folder, and SyroLia's settings file, returned,
        /// that names it the default requests folder.
        /// </summary>
        public static string CreateSettings(string dataHome)
        {
            Directory.CreateDirectory(Path.Combine(dataHome, "Requests"));
            Directory.CreateDirectory(Path.Combine(dataHome, "SyroLia"));
            string settingsFile = Path.Combine(dataHome, "SyroLia", "app.config");
            File.WriteAllText(settingsFile, "<?xml version=\"1.0\"?><configuration><appSettings>"
                + "<add key=\"REQUESTS_DATABASE_FOLDER_PATH\" value=\"" + Path.Combine(dataHome, "Requests") + "\" /></appSettings></configuration>");
            return settingsFile;
        }

        /// <summary>
        /// A settings folder for SyroLia in a temporary folder, whose settings name RequestsFolder as the default
        /// requests folder: Mono's LocalApplicationData follows XDG_DATA_HOME, so with that variable set to the
        /// folder above it the program reads these and leaves a user's settings alone.
        /// </summary>
        public static string SettingsFolder { get { return _settingsFolder.Value; } }

        public static string RequestsFolder { get { return Path.Combine(Path.GetDirectoryName(SettingsFolder), "Requests"); } }

        /// <summary>
        /// For each start of the program in the test process: the program starts once in its process, and
        /// SyroLia.Settings.CurrSettings keeps the first settings object it meets, so a later start in the same
        /// process would go on with an earlier start's settings. This makes it read the new start's settings.
        /// </summary>
        public static void ForgetSettingsOfEarlierStarts()
        {
            typeof(SyroLia.Settings).GetField("_currSettingsCust", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// A plan request file; the session's type may also be a safety or lifestyle assessment, the file
        /// may be one sent at an older subversion of the current database version, and it may hold more
        /// included plans, each of a participant of its own (EMP-003, ...).
        /// </summary>
        public static string CreatePlansRequestFile(string path, SessionRequestsType requestsType = SessionRequestsType.IntervPlanAllCategories,
            int? subversion = null, int morePlans = 0)
        {
            return Create(path, requestsType, subversion, morePlans);
        }

        public static string CreateQuestionnairesRequestFile(string path)
        {
            return Create(path, SessionRequestsType.QuestionnaireRequests, null, 0);
        }

        /// <summary>
        /// A database of another type, here an admin database as the installer's template. Its schemas are saved
        /// through the program's settings, which take the started program's folder: where no program has started
        /// in the test process yet, InstallerHost starts and, given no arguments, only prints its usage.
        /// </summary>
        public static string CreateAdminDatabaseFile(string path)
        {
            if (Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(InstallerHost.Program).Assembly.Location, new string[0]);
            InstallerHost.Program.CreateTemplateAdminDB(path + ".new");
            File.Move(path + ".new", path);
            return path;
        }

        /// <summary>
        /// The file is made under another name and then moved: SpirolaDBConnection keeps the type and version it
        /// read of each database it opened (here still none), and the program has to read them from the file.
        /// </summary>
        private static string Create(string path, SessionRequestsType requestsType, int? subversion, int morePlans)
        {
            bool plans = requestsType != SessionRequestsType.QuestionnaireRequests;
            string newPath = path + ".new";
            File.WriteAllBytes(newPath, new byte[0]);
            List<AdminDBTables.TablesList> tables;
            DataSet schema = AdminDBTables.FillAdminDBSchema(plans ? AdminDBTables.TypeOfAdminDB.IntervPlansRequestsDB
                : AdminDBTables.TypeOfAdminDB.QuestionnaireRequestsDB, DatabaseObjectType.Table | DatabaseObjectType.ForeignKey, out tables);
            SpirolaDBConnection c = SpirolaDBConnection.OpenSpirolaDBConnection(
                DBConnectionOptions.CreateMSAccessDBConnOptions(newPath), DatabaseType.Unknown);
            try
            {
                Base_Lib.DB.HelperDBFunctions.CreateDBObjectsInDBIfNeeded(c, schema, true, DatabaseObjectType.Table | DatabaseObjectType.ForeignKey);
                DatabaseType type = plans ? DatabaseType.IntervPlansDB : DatabaseType.QuistionnairesDB;
                SpirolaDBValidator validator = new SpirolaDBValidator();
                validator.Init();
                Insert(c, "DatabaseInfo", "Id, DB_TYPE_ID, DB_VERSION_ID, DB_SUBVERSION", 1, (decimal)(long)type,
                    (decimal)validator.GetSpirolaDBVersionId(), subversion ?? validator.GetLastSubversionForCurVersionOfDB(type));

                // Data types: a custom list with its items (the predefined ones, e.g. 4 text and 11 numeric list 0-100, are in code).
                Insert(c, "DataTypes", "Id, OrderInList, IsPredefinedType, DataType, ControlType, DisplayName, UsesCustomListItems",
                    FrequencyTypeId, 20, false, (byte)5 /*UNNUMBERED_LIST_TYPE*/, (byte)1 /*LIST_CNTRL*/, "Frequency", true);
                Insert(c, "ListItems", "Id, ListItemTypeId, OrderInList, ListItemDisplayName", Daily, FrequencyTypeId, 0, "Daily");
                Insert(c, "ListItems", "Id, ListItemTypeId, OrderInList, ListItemDisplayName", Weekly, FrequencyTypeId, 1, "Weekly");
                Insert(c, "ListItems", "Id, ListItemTypeId, OrderInList, ListItemDisplayName", Monthly, FrequencyTypeId, 2, "Monthly");

                Insert(c, "Participants", "ParticipantId_Spirola, ParticipantId_Company, FirstName, MiddleName, LastName, DateOfBirth",
                    Participant1, "EMP-001", "Anna", "B", "Smith", new DateTime(1970, 5, 1));
                Insert(c, "Participants", "ParticipantId_Spirola, ParticipantId_Company, FirstName, MiddleName, LastName, DateOfBirth",
                    Participant2, "EMP-002", "John", null, "Doe", new DateTime(1965, 11, 20));

                string p = plans ? "IntervPlan" : "Quest";
                Insert(c, p + "Schema", "Id, Name, Description, DateCreated, DateLastModified",
                    SchemaId, plans ? "Test plan schema" : "Test questionnaire schema", "Made by the tests", Created1.AddYears(-1), Created1.AddYears(-1));
                string categorySchema = plans ? "IntervPlanCategory2_Schema" : "QuestCategorySchema";
                string schemaIdColumn = plans ? "PlanSchemaId" : "QuestSchemaId";
                string categoryColumns = "Id, Title, VariableName, OrderInList, CategoryLevel, RootCategoryId, ParentCategoryId, ValueDataTypeId, ListItemsDisplayMode, " + schemaIdColumn;
                // Plans: under the predefined level 1 categories 1 (safety) and 5 (lifestyle), stored with their ids.
                // Questionnaires: under a level 1 section of their own.
                long listParent = 1, otherParent = 5;
                if (plans)
                {
                    foreach (long level1Id in new long[] { 9, 1, 2, 3, 4, 8, 5, 6, 7 })
                        Insert(c, "IntervPlanCategory1_Schema", "Id, Title, OrderInList, HasAdherenceToPlan, HasPlanWasSuccessful",
                            level1Id, BelviVex.Intervention.BOL.IntervPlans.IntervPlanSchema.TemplateIntervPlanSchema.FindCategorySchema(level1Id, true).Title,
                            (int)level1Id, true, true);
                }
                else
                {
                    listParent = otherParent = QuestSectionCategory;
                    Insert(c, categorySchema, categoryColumns, QuestSectionCategory, "General", "General", 0, 1, null, null, null, null, SchemaId);
                }
                Insert(c, categorySchema, categoryColumns, ListCategory, "How often are protective glasses worn?", "GlassesWorn", 0, 2,
                    listParent, listParent, FrequencyTypeId, 0, SchemaId);
                Insert(c, categorySchema, categoryColumns, TextCategory, "Notes:", "Notes", 1, 2,
                    otherParent, otherParent, 4L, null, SchemaId);
                Insert(c, categorySchema, categoryColumns, NumberCategory, "Minutes of exercise per day:", "ExerciseMinutes", 2, 2,
                    otherParent, otherParent, 11L, null, SchemaId);

                // Three plans/questionnaires with their comments and category values.
                string id = plans ? "Id" : "QuestId";
                // Plans have the two dates for all categories and for the safety and the lifestyle ones.
                string planQuestColumns = id + ", ParticipantId, " + (plans ? "InterventionPlanSchemaId" : "QuestSchemaId")
                    + ", DateCreated, DateLastModified, DateCompleted, DateToBeCompleted" + (plans
                    ? ", DateCompleted_Safety, DateToBeCompleted_Safety, DateCompleted_Lifestyle, DateToBeCompleted_Lifestyle" : "");
                foreach (object[] row in new[] { new object[] { PlanQuest1, Participant1, Created1, null, ToBeCompleted },
                    new object[] { PlanQuest2, Participant2, Created2, Created2.AddDays(2), ToBeCompleted }, new object[] { PlanQuest3, Participant1, Created3, null, null } })
                {
                    object[] dates = Enumerable.Repeat(new[] { row[3], row[4] }, plans ? 3 : 1).SelectMany(d => d).ToArray();
                    Insert(c, p, planQuestColumns, new[] { row[0], row[1], SchemaId, row[2], row[2] }.Concat(dates).ToArray());
                }
                Insert(c, p + "_Comments", "PlanQuestId, Comments", PlanQuest1, "First request of Anna");
                Insert(c, p + "_Comments", "PlanQuestId, Comments", PlanQuest2, "Request of John");

                string category = plans ? "IntervPlanCategory2" : "QuestCategory";
                string planQuestIdColumn = plans ? "InterventionPlanId" : "QuestId";
                long categoryId = 7000;
                foreach (long planQuestId in new long[] { PlanQuest1, PlanQuest2, PlanQuest3 })
                {
                    if (plans)
                        foreach (long level1Id in new long[] { 1, 5 })
                            Insert(c, "IntervPlanCategory1", "Id, InterventionPlanId, CategorySchemaId, ListItemId", ++categoryId, planQuestId, level1Id, 1L /*Yes*/);
                    Insert(c, category, "Id, " + planQuestIdColumn + ", CategorySchemaId, ListItemId", ++categoryId, planQuestId, ListCategory,
                        planQuestId == PlanQuest1 ? Daily : Weekly);
                    Insert(c, category, "Id, " + planQuestIdColumn + ", CategorySchemaId, ListItemId", ++categoryId, planQuestId, TextCategory, null);
                    Insert(c, p + "CatValue_Text", "CategoryId, TextValue", categoryId, "Note " + planQuestId);
                    Insert(c, category, "Id, " + planQuestIdColumn + ", CategorySchemaId, ListItemId", ++categoryId, planQuestId, NumberCategory, null);
                    Insert(c, p + "CatValue_Numeric", "CategoryId, NumericValue", categoryId, 30.0);
                }

                // The one session and its members.
                Insert(c, plans ? "IntervPlanSessions" : "QuestionnaireSessions",
                    "SessionId, RequestsType, Description, WorksiteId, DateCreated, DateLastModified, Status, StatusAtWorksite, DateRangeStart, DateRangeEnd",
                    SessionId, (int)requestsType, plans ? "Plan requests of March" : "Questionnaire requests of March",
                    null, Created3.AddDays(1), Created3.AddDays(1), (byte)0, (byte)0, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));
                string inSession = plans ? "IntervPlansInSession" : "QuestionnairesInSession";
                string inSessionColumns = "SessionId, " + (plans ? "IntervPlanId" : "QuestId") + ", IsIncluded, IsCompleted";
                Insert(c, inSession, inSessionColumns, SessionId, PlanQuest1, true, false);
                Insert(c, inSession, inSessionColumns, SessionId, PlanQuest2, true, true);
                Insert(c, inSession, inSessionColumns, SessionId, PlanQuest3, false, false);
                for (int i = 1; i <= morePlans; i++)
                {
                    Insert(c, "Participants", "ParticipantId_Spirola, ParticipantId_Company, FirstName, LastName, DateOfBirth",
                        Participant2 + i, string.Format("EMP-{0:000}", i + 2), "Worker", "No " + (i + 2), new DateTime(1980, 1, 1));
                    Insert(c, p, planQuestColumns, PlanQuest3 + i, Participant2 + i, SchemaId, Created3, Created3, null, ToBeCompleted, null, ToBeCompleted, null, ToBeCompleted);
                    Insert(c, inSession, inSessionColumns, SessionId, PlanQuest3 + i, true, false);
                }
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(c);
            }
            File.Move(newPath, path);
            return path;
        }

        /// <summary>INSERT INTO table (columns) VALUES (?, ...) with the values as parameters.</summary>
        public static void Insert(SpirolaDBConnection connection, string table, string columns, params object[] values)
        {
            DbCommand command = connection.Connection.CreateCommand();
            command.CommandText = "INSERT INTO " + table + " (" + columns + ") VALUES (" + string.Join(", ", Array.ConvertAll(values, v => "?")) + ")";
            foreach (object value in values)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.Value = value is long ? (object)(decimal)(long)value : value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            command.ExecuteNonQuery();
        }
    }
}
