/*
 * Builds in memory the tables, columns, primary keys and optional foreign keys of the
 * administrative database and of the request databases derived from it. The result is a DataSet
 * plus a list of table identifiers in the order the tables were created. FillAdminDBSchema reads
 * the database type to decide which groups of tables to include. It lays each table out with
 * AddTable and AddColumn and the shared column helpers, and links child tables to parents created
 * earlier through AddForeignKey. The plan and questionnaire groups come from a single loop that
 * swaps table and column names on each pass. Relations are requested only when the caller's
 * object-type flags include foreign keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Base_Lib.DB;

namespace BelviVex.DB
{
    /// <summary>
    /// The tables of the administrative database and of the request databases made from it, as a
    /// DataSet that HelperDBFunctions.CreateDBObjectsInDBIfNeeded turns into tables and foreign
    /// keys. Ids are DECIMAL(20,0), so they hold the generated long ids.
    /// </summary>
    public class AdminDBTables
    {
        /// <summary>
        /// The kinds of database FillAdminDBSchema can lay out. Only SpirolaAdminDB gets the
        /// Intervention, QuestionnaireSurveys and ...ListTemp tables, and it is the only type that
        /// gets both the plan and the questionnaire groups.
        /// </summary>
        public enum TypeOfAdminDB
        {
            SpirolaAdminDB,
            IntervPlansRequestsDB,
            QuestionnaireRequestsDB,
            TempDBForScannedQuestionnaires
        }

        /// <summary>
        /// The name of each member is the name of its table.
        /// </summary>
        public enum TablesList
        {
            DatabaseInfo,
            DataTypes,
            ListItems,
            NumericDataTypeInfo,
            Images,
            Worksites,
            Participants,
            Intervention,
            IntervPlanSchema,
            IntervPlanSchemaElements,
            IntervPlanCategory1_Schema,
            IntervPlanCategory2_Schema,
            IntervPlan,
            IntervPlan_Comments,
            IntervPlanCategory1,
            IntervPlanCategory2,
            IntervPlanCatValue_Numeric,
            IntervPlanCatValue_Text,
            IntervPlanCatValue_SubcatId,
            IntervPlanCatValue_AdherenceLevel,
            IntervPlanCatValue_SucessStatus,
            IntervPlanSessions,
            IntervPlansInSession,
            QuestSchema,
            QuestSchemaElements,
            QuestCategorySchema,
            Quest,
            Quest_Comments,
            QuestCategory,
            QuestCatValue_Numeric,
            QuestCatValue_Text,
            QuestCatValue_SubcatId,
            QuestionnaireSessions,
            QuestionnairesInSession,
            QuestionnaireSurveys,
            IntervPlansQuestListTemp,
            IntervPlansQuestCategListTemp,
            IntervPlansQuestCategSchema1ListTemp,
            IntervPlansQuestCategSchema2ListTemp
        }

        /// <summary>
        /// Returns the member name unchanged, so TablesList.IntervPlan gives "IntervPlan". AddTable
        /// names every DataTable this way, so renaming a member also renames its table.
        /// </summary>
        public static string GetTableName(TablesList table)
        {
            return table.ToString();
        }

        /// <summary>
        /// Adds a nullable column, e.g. for adding it to an existing table through
        /// CreateDBObjectsInDBIfNeeded.
        /// </summary>
        public static void AddTempColumnToTable(DataTable dataTable, string columnName, Type columnType)
        {
            // The column gets the DataColumn defaults: it accepts nulls and has no length limit.
            // It is not part of any key.
            dataTable.Columns.Add(columnName, columnType);
        }

        /// <summary>
        /// String columns longer than 250 become MEMO columns.
        /// </summary>
        protected const int MEMO = 1000;

        /// <summary>
        /// The tables of the given database type, in tableNames in the order they were added. Foreign
        /// keys (cascading updates and deletes) are added only when objectTypes includes them.
        /// </summary>
        public static DataSet FillAdminDBSchema(TypeOfAdminDB typeOfAdminDB, DatabaseObjectType objectTypes,
            out List<TablesList> tableNames)
        {
            DataSet dataSet = new DataSet();
            // tableNames is replaced on every call and gains one entry per AddTable call, so its
            // order always matches the order of dataSet.Tables.
            tableNames = new List<TablesList>();

            // Traced per type: SpirolaAdminDB gives isAdminDB, hasPlans and hasQuest all true.
            // IntervPlansRequestsDB gives hasPlans true and hasQuest false.
            // QuestionnaireRequestsDB and TempDBForScannedQuestionnaires give hasPlans false and
            // hasQuest true. Every type therefore gets at least one of the two groups.
            bool isAdminDB = typeOfAdminDB == TypeOfAdminDB.SpirolaAdminDB;
            bool hasPlans = isAdminDB || typeOfAdminDB == TypeOfAdminDB.IntervPlansRequestsDB;
            bool hasQuest = !hasPlans || isAdminDB;

            // Each column type is read once from NorvovikDataTypes, so every table below maps a
            // given kind of value to the same .NET type.
            Type decimalType = NorvovikDataTypes.DecimalType;
            Type intType = NorvovikDataTypes.IntType;
            Type byteType = NorvovikDataTypes.ByteType;
            Type doubleType = NorvovikDataTypes.DoubleType;
            Type dateType = NorvovikDataTypes.DateType;
            Type boolType = NorvovikDataTypes.BooleanType;
            Type stringType = NorvovikDataTypes.StringType;

            DataTable t;

            // DatabaseInfo through Participants sit outside every flag check, so every database
            // type gets them. DatabaseInfo is the only table whose key uses the int type instead
            // of the decimal id type.
            t = AddTable(dataSet, tableNames, TablesList.DatabaseInfo, "Id", intType);
            AddColumn(t, "DB_TYPE_ID", decimalType);
            AddColumn(t, "DB_VERSION_ID", decimalType);
            AddColumn(t, "DB_SUBVERSION", intType);

            t = AddTable(dataSet, tableNames, TablesList.DataTypes, "Id", decimalType);
            AddColumn(t, "OrderInList", intType);
            AddColumn(t, "IsPredefinedType", boolType);
            AddColumn(t, "DataType", byteType);
            AddColumn(t, "ControlType", byteType);
            AddColumn(t, "DisplayName", stringType, 250);
            AddColumn(t, "UsesCustomListItems", boolType);

            t = AddTable(dataSet, tableNames, TablesList.ListItems, "Id", decimalType);
            AddColumn(t, "ListItemTypeId", decimalType);
            AddColumn(t, "OrderInList", intType);
            AddColumn(t, "ListItemDisplayName", stringType, 250);

            // Because DataTypeId is the primary key, each data type has at most one row of
            // minimum, maximum and step.
            t = AddTable(dataSet, tableNames, TablesList.NumericDataTypeInfo, "DataTypeId", decimalType);
            AddColumn(t, "MinValue", doubleType);
            AddColumn(t, "MaxValue", doubleType);
            AddColumn(t, "Step", doubleType);

            // The columns in the order of "INSERT INTO Images VALUES (@Id, @ImageTypeId, @ImageBytes)".
            t = AddTable(dataSet, tableNames, TablesList.Images, "Id", decimalType);
            AddColumn(t, "ImageTypeId", decimalType);
            AddColumn(t, "Image", NorvovikDataTypes.OleObject);

            t = AddTable(dataSet, tableNames, TablesList.Worksites, "WorksiteId", decimalType);
            AddColumn(t, "WorksiteName", stringType, 250);
            AddColumn(t, "Description", stringType, MEMO);

            // Participants are keyed by ParticipantId_Spirola. ParticipantId_Company is an
            // ordinary 50-character string with no uniqueness constraint in this schema.
            t = AddTable(dataSet, tableNames, TablesList.Participants, "ParticipantId_Spirola", decimalType);
            AddColumn(t, "ParticipantId_Company", stringType, 50);
            AddColumn(t, "FirstName", stringType, 50);
            AddColumn(t, "LastName", stringType, 50);
            AddColumn(t, "MiddleName", stringType, 50);
            AddColumn(t, "DateOfBirth", dateType);
            AddColumn(t, "Sex", stringType, 50);
            AddColumn(t, "Race", stringType, 50);

            if (isAdminDB)
            {
                t = AddTable(dataSet, tableNames, TablesList.Intervention, "InterventionId", decimalType);
                AddColumn(t, "ParticipantId", decimalType);
                AddColumn(t, "Comments", stringType, MEMO);

                // The questionnaire surveys of a worksite, which WorksitesDAO checks before deleting one.
                t = AddTable(dataSet, tableNames, TablesList.QuestionnaireSurveys, "QuestionnaireSurveyId", decimalType);
                AddColumn(t, "WorksiteId", decimalType);
            }

            // The plan and questionnaire tables differ only in names: i == 0 plans, i == 1
            // questionnaires.
            for (int i = 0; i < 2; i++)
            {
                bool isPlan = i == 0;
                // Skips the pass whose group the flags exclude. For IntervPlansRequestsDB,
                // hasQuest is false, so only the i == 0 pass adds tables.
                if (isPlan ? !hasPlans : !hasQuest)
                    continue;

                // Within a pass, tables are added in this order: schema, elements, category
                // schemas, plan or questionnaire, comments, categories, values, sessions,
                // membership. Every AddForeignKey below therefore points at a table that already
                // exists, and parents come before children in tableNames.
                t = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanSchema : TablesList.QuestSchema, "Id", decimalType);
                AddColumn(t, "Name", stringType, 250);
                AddColumn(t, "Description", stringType, MEMO);
                AddColumn(t, "DateCreated", dateType);
                AddColumn(t, "DateLastModified", dateType);

                t = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanSchemaElements : TablesList.QuestSchemaElements, "Id", decimalType);
                AddColumn(t, "ElementText", stringType, MEMO);
                AddColumn(t, "Description", stringType, 250);
                AddColumn(t, "AdditionalProperties", stringType, MEMO);
                AddColumn(t, "X", intType);
                AddColumn(t, "Y", intType);
                AddColumn(t, "Offset_Y", intType);
                AddColumn(t, "Width", intType);
                AddColumn(t, "Height", intType);

                // Level 1 plan categories have their own schema table without the tree, type and
                // physician columns; questionnaires keep all levels in one table.
                DataTable schema1Table = null;
                // schema1Table stays null on the questionnaire pass. It is read only on the plan
                // path when IntervPlanCategory1 gets its foreign key, so it is never passed to
                // AddForeignKey as null.
                if (isPlan)
                {
                    schema1Table = AddTable(dataSet, tableNames, TablesList.IntervPlanCategory1_Schema, "Id", decimalType);
                    AddCategorySchemaColumns(schema1Table);
                    AddColumn(schema1Table, "HasAdherenceToPlan", boolType);
                    AddColumn(schema1Table, "HasPlanWasSuccessful", boolType);
                }

                // This level-2 plan schema table, or the single questionnaire category schema
                // table, holds the tree columns RootCategoryId, ParentCategoryId and
                // CategoryLevel, plus the link to its plan or questionnaire schema. No foreign key
                // is declared for these links here.
                DataTable schemaTable = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanCategory2_Schema : TablesList.QuestCategorySchema, "Id", decimalType);
                AddCategorySchemaColumns(schemaTable);
                AddColumn(schemaTable, isPlan ? "PlanSchemaId" : "QuestSchemaId", decimalType);
                AddColumn(schemaTable, "RootCategoryId", decimalType);
                AddColumn(schemaTable, "ParentCategoryId", decimalType);
                AddColumn(schemaTable, "CategoryLevel", intType);
                AddColumn(schemaTable, "ValueDataTypeId", decimalType);
                AddColumn(schemaTable, "IsSeparatorLine", boolType);
                AddColumn(schemaTable, "DisplayCategoryOnlyOnPrint", intType);
                // Only the plan side gets the physician and parent-check columns. It also repeats
                // the adherence and success flags that the level-1 table carries.
                if (isPlan)
                {
                    AddColumn(schemaTable, "CheckWhenParentIsChecked", boolType);
                    AddColumn(schemaTable, "IsSetByPhysician", boolType);
                    AddColumn(schemaTable, "HasAdherenceToPlan", boolType);
                    AddColumn(schemaTable, "HasPlanWasSuccessful", boolType);
                }

                // The plan table's key is "Id" but the questionnaire table's key is "QuestId".
                // planQuestIdColumn carries the right name into every foreign key below that
                // points at this table.
                string planQuestIdColumn = isPlan ? "Id" : "QuestId";
                DataTable planQuestTable = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlan : TablesList.Quest, planQuestIdColumn, decimalType);
                AddColumn(planQuestTable, "ParticipantId", decimalType);
                AddColumn(planQuestTable, isPlan ? "InterventionPlanSchemaId" : "QuestSchemaId", decimalType);
                AddColumn(planQuestTable, "DateCreated", dateType);
                AddColumn(planQuestTable, "DateLastModified", dateType);
                AddColumn(planQuestTable, "DateCompleted", dateType);
                AddColumn(planQuestTable, "DateToBeCompleted", dateType);
                // Plans keep separate completion and target dates for their _Safety and _Lifestyle
                // parts alongside the general pair. Questionnaires carry a SurveyId instead.
                if (isPlan)
                {
                    AddColumn(planQuestTable, "DateCompleted_Safety", dateType);
                    AddColumn(planQuestTable, "DateToBeCompleted_Safety", dateType);
                    AddColumn(planQuestTable, "DateCompleted_Lifestyle", dateType);
                    AddColumn(planQuestTable, "DateToBeCompleted_Lifestyle", dateType);
                }
                else
                {
                    AddColumn(planQuestTable, "SurveyId", decimalType);
                }

                // PlanQuestId is both the primary key and the foreign key, so each plan or
                // questionnaire has at most one comments row.
                t = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlan_Comments : TablesList.Quest_Comments, "PlanQuestId", decimalType);
                AddColumn(t, "Comments", stringType, MEMO);
                AddForeignKey(objectTypes, t, "PlanQuestId", planQuestTable, planQuestIdColumn);

                // Category tables name their link column "InterventionPlanId" for plans and
                // "QuestId" for questionnaires. On the questionnaire side this matches the
                // parent's key name; on the plan side it differs from the parent's "Id".
                string categoryPlanQuestIdColumn = isPlan ? "InterventionPlanId" : "QuestId";
                if (isPlan)
                {
                    // Level-1 plan answers live in IntervPlanCategory1 and point at
                    // IntervPlanCategory1_Schema. All deeper plan answers go to
                    // IntervPlanCategory2 below, which points at IntervPlanCategory2_Schema.
                    t = AddTable(dataSet, tableNames, TablesList.IntervPlanCategory1, "Id", decimalType);
                    AddCategoryColumns(t, categoryPlanQuestIdColumn);
                    AddColumn(t, "AdherenceToPlanItemId", decimalType);
                    AddColumn(t, "PlanWasSuccessfulItemId", decimalType);
                    AddForeignKey(objectTypes, t, categoryPlanQuestIdColumn, planQuestTable, planQuestIdColumn);
                    AddForeignKey(objectTypes, t, "CategorySchemaId", schema1Table, "Id");
                }

                // categoryTable is the table every value table below points at. For plans this is
                // IntervPlanCategory2, so level-1 categories never get rows in the value tables.
                DataTable categoryTable = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanCategory2 : TablesList.QuestCategory, "Id", decimalType);
                AddCategoryColumns(categoryTable, categoryPlanQuestIdColumn);
                AddForeignKey(objectTypes, categoryTable, categoryPlanQuestIdColumn, planQuestTable, planQuestIdColumn);
                AddForeignKey(objectTypes, categoryTable, "CategorySchemaId", schemaTable, "Id");

                // One value table per kind of value, each row keyed by its category.
                t = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanCatValue_Numeric : TablesList.QuestCatValue_Numeric, "CategoryId", decimalType);
                AddColumn(t, "NumericValue", doubleType);
                AddForeignKey(objectTypes, t, "CategoryId", categoryTable, "Id");

                t = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanCatValue_Text : TablesList.QuestCatValue_Text, "CategoryId", decimalType);
                AddColumn(t, "TextValue", stringType, MEMO);
                AddForeignKey(objectTypes, t, "CategoryId", categoryTable, "Id");

                t = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanCatValue_SubcatId : TablesList.QuestCatValue_SubcatId, "CategoryId", decimalType);
                AddColumn(t, "SelectedSubcategorySchemaId", decimalType);
                AddForeignKey(objectTypes, t, "CategoryId", categoryTable, "Id");

                if (isPlan)
                {
                    t = AddTable(dataSet, tableNames, TablesList.IntervPlanCatValue_AdherenceLevel, "CategoryId", decimalType);
                    AddColumn(t, "AdherenceToPlanItemId", decimalType);
                    AddForeignKey(objectTypes, t, "CategoryId", categoryTable, "Id");

                    t = AddTable(dataSet, tableNames, TablesList.IntervPlanCatValue_SucessStatus, "CategoryId", decimalType);
                    AddColumn(t, "PlanWasSuccessfulItemId", decimalType);
                    AddForeignKey(objectTypes, t, "CategoryId", categoryTable, "Id");
                }

                DataTable sessionsTable = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlanSessions : TablesList.QuestionnaireSessions, "SessionId", decimalType);
                AddColumn(sessionsTable, "RequestsType", intType);
                AddColumn(sessionsTable, "Description", stringType, 250);
                AddColumn(sessionsTable, "WorksiteId", decimalType);
                AddColumn(sessionsTable, "DateCreated", dateType);
                AddColumn(sessionsTable, "DateLastModified", dateType);
                AddColumn(sessionsTable, "Status", byteType);
                AddColumn(sessionsTable, "StatusAtWorksite", byteType);
                AddColumn(sessionsTable, "DateRangeStart", dateType);
                AddColumn(sessionsTable, "DateRangeEnd", dateType);

                string inSessionIdColumn = isPlan ? "IntervPlanId" : "QuestId";
                // The membership table is added without a key and then given a two-column key.
                // Each plan or questionnaire can appear at most once in a given session but can
                // belong to several sessions.
                t = AddTable(dataSet, tableNames, isPlan ? TablesList.IntervPlansInSession : TablesList.QuestionnairesInSession, null, null);
                DataColumn sessionIdColumn = AddColumn(t, "SessionId", decimalType);
                DataColumn inSessionPlanQuestIdColumn = AddColumn(t, inSessionIdColumn, decimalType);
                AddColumn(t, "IsIncluded", boolType);
                AddColumn(t, "IsCompleted", boolType);
                // Both key columns are made non-null before the composite key is set, in the same
                // way AddTable treats its single key column.
                sessionIdColumn.AllowDBNull = false;
                inSessionPlanQuestIdColumn.AllowDBNull = false;
                t.PrimaryKey = new DataColumn[] { sessionIdColumn, inSessionPlanQuestIdColumn };
                // Both links use cascading updates and deletes when foreign keys are requested.
                // Deleting a session or a plan or questionnaire then also removes its membership
                // rows.
                AddForeignKey(objectTypes, t, "SessionId", sessionsTable, "SessionId");
                AddForeignKey(objectTypes, t, inSessionIdColumn, planQuestTable, planQuestIdColumn);
            }

            // The working tables of the export of a session into a request database, with the
            // rows of each Windows user.
            if (isAdminDB)
            {
                // The export working tables have no primary key. The same PlanQuestId or
                // CategoryId can appear in several rows, for example once for each WindowsUserSID.
                t = AddTable(dataSet, tableNames, TablesList.IntervPlansQuestListTemp, null, null);
                AddColumn(t, "PlanQuestId", decimalType);
                AddColumn(t, "ParticipantId", decimalType);
                AddColumn(t, "WindowsUserSID", stringType, 250);
                AddColumn(t, "DateLastModified", dateType);

                // The three category working tables have identical columns and are built in array
                // order, which is also their order in tableNames.
                TablesList[] categoryTempTables = new TablesList[] { TablesList.IntervPlansQuestCategListTemp,
                    TablesList.IntervPlansQuestCategSchema1ListTemp, TablesList.IntervPlansQuestCategSchema2ListTemp };
                foreach (TablesList categoryTempTable in categoryTempTables)
                {
                    t = AddTable(dataSet, tableNames, categoryTempTable, null, null);
                    AddColumn(t, "CategoryId", decimalType);
                    AddColumn(t, "WindowsUserSID", stringType, 250);
                    AddColumn(t, "DateLastModified", dateType);
                }
            }

            return dataSet;
        }

        /// <summary>
        /// The layout and display columns shared by all category schema tables.
        /// </summary>
        protected static void AddCategorySchemaColumns(DataTable table)
        {
            // These seventeen columns follow the Id key in IntervPlanCategory1_Schema,
            // IntervPlanCategory2_Schema and QuestCategorySchema. Each caller appends its own
            // columns after them.
            AddColumn(table, "Title", NorvovikDataTypes.StringType, MEMO);
            AddColumn(table, "VariableName", NorvovikDataTypes.StringType, 100);
            AddColumn(table, "OrderInList", NorvovikDataTypes.IntType);
            AddColumn(table, "HasListItemForUnknown", NorvovikDataTypes.IntType);
            AddColumn(table, "ListItemsDisplayMode", NorvovikDataTypes.IntType);
            AddColumn(table, "SubcategoriesDisplayModeOnYesNo", NorvovikDataTypes.IntType);
            AddColumn(table, "DisplaySubcategoriesInPanel", NorvovikDataTypes.BooleanType);
            AddColumn(table, "TitleTextFontSize", NorvovikDataTypes.FloatType);
            AddColumn(table, "TitleTextStyle", NorvovikDataTypes.IntType);
            AddColumn(table, "ValuesTextFontSize", NorvovikDataTypes.FloatType);
            AddColumn(table, "ValuesTextStyle", NorvovikDataTypes.IntType);
            AddColumn(table, "IsValueBelowTitle", NorvovikDataTypes.BooleanType);
            AddColumn(table, "OffsetYFromCategoryAbove", NorvovikDataTypes.IntType);
            AddColumn(table, "TitleOffsetX", NorvovikDataTypes.IntType);
            AddColumn(table, "TitleMaxWidth", NorvovikDataTypes.IntType);
            AddColumn(table, "ValueOffsetX", NorvovikDataTypes.IntType);
            AddColumn(table, "StartOnNewPage", NorvovikDataTypes.IntType);
        }

        /// <summary>
        /// The columns shared by all category (answer) tables.
        /// </summary>
        protected static void AddCategoryColumns(DataTable table, string planQuestIdColumn)
        {
            // The link column to the plan or questionnaire comes right after Id. The caller adds
            // the foreign keys on it and on CategorySchemaId.
            AddColumn(table, planQuestIdColumn, NorvovikDataTypes.DecimalType);
            AddColumn(table, "CategorySchemaId", NorvovikDataTypes.DecimalType);
            AddColumn(table, "ListItemId", NorvovikDataTypes.DecimalType);
            AddColumn(table, "ListItemIdInitial", NorvovikDataTypes.DecimalType);
        }

        /// <summary>
        /// Adds the table with its primary key column first (none when keyColumnName is null).
        /// </summary>
        protected static DataTable AddTable(DataSet dataSet, List<TablesList> tableNames, TablesList table,
            string keyColumnName, Type keyColumnType)
        {
            // DataTableCollection.Add throws when the name is already in the DataSet, so each
            // TablesList member can be added only once per DataSet.
            DataTable dataTable = dataSet.Tables.Add(GetTableName(table));
            tableNames.Add(table);
            // When keyColumnName is null, the table has no primary key and keyColumnType is
            // ignored, which is why callers pass null for both.
            if (keyColumnName != null)
            {
                // The key column is added right after the table is created, so it is always the
                // table's first column.
                DataColumn keyColumn = AddColumn(dataTable, keyColumnName, keyColumnType);
                keyColumn.AllowDBNull = false;
                dataTable.PrimaryKey = new DataColumn[] { keyColumn };
            }
            return dataTable;
        }

        protected static DataColumn AddColumn(DataTable table, string columnName, Type columnType)
        {
            // -1 means no length limit, because the overload below sets MaxLength only for
            // positive values.
            return AddColumn(table, columnName, columnType, -1);
        }

        protected static DataColumn AddColumn(DataTable table, string columnName, Type columnType, int maxLength)
        {
            DataColumn column = table.Columns.Add(columnName, columnType);
            // Zero or a negative maxLength leaves MaxLength at its default. AddColumn(t, "Name",
            // stringType, 250) caps the column at 250 characters, while numeric and date columns
            // go through the -1 overload.
            if (maxLength > 0)
                column.MaxLength = maxLength;
            return column;
        }

        /// <summary>
        /// foreignKeyColumn of foreignKeyTable refers to primaryKeyColumn of primaryKeyTable, with
        /// cascading updates and deletes.
        /// </summary>
        protected static void AddForeignKey(DatabaseObjectType objectTypes, DataTable foreignKeyTable, string foreignKeyColumn,
            DataTable primaryKeyTable, string primaryKeyColumn)
        {
            // Tests the ForeignKey bit, so it passes even when other flags are also set. When the
            // bit is clear, no relation is created, and the tables keep their primary keys but are
            // not linked.
            if ((objectTypes & DatabaseObjectType.ForeignKey) == DatabaseObjectType.ForeignKey)
                Base_Lib.DB.HelperDBFunctions.CreateRelationInForeignKeyTable(foreignKeyTable, primaryKeyTable, foreignKeyColumn, primaryKeyColumn);
        }
    }
}
