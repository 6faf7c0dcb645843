/*
 * Builds the intervention-plan questionnaire schema: a root category schema whose children are
 * predetermined level-1 category schemas with fixed ids 1 to 9, two of which carry fixed level-2
 * subtrees. A protected constructor creates the root first. Unless told not to, it then calls
 * AddPredeterminedSubcategorySchemas, which creates all nine schemas, keeps a typed reference to
 * each and attaches them to the root in the order of
 * Level1CategorySchema.AllLevel1CategorySchemaIds. Public factories wrap the constructors and then
 * run OnIntervPlanQuestSchemaCreated. Static helpers build SQL filters and id lists for level-1
 * schemas and pick matching schemas out of a schema's root.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BelviVex.Intervention.BOL.IntervPlans
{
    /// <summary>The predetermined Level2 category schemas are also defined in SpirolaDataProvider.SpirolaDataProvider.SPROCS_SCRIPT_00_Initial.sql
    /// be sure to update CreationDate accordingly when adding/modifying a predetermined category schema.
    /// </summary>
    public class IntervPlanSchema : IntervPlanQuestSchema
    {
        /// <summary>
        /// Typed references to the predetermined level-1 schemas, exposed through the read-only
        /// properties below. They stay null unless AddPredeterminedSubcategorySchemas has run, so a
        /// schema built with addPredefinedCategorySchemas set to false has null in all nine.
        /// </summary>
        protected IntervPlanSchema.CategorySchema_RepeatPulmonaryFunctionTest _repeatPulmonaryFunctionTest_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_SafetyInterv _safetyInterv_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_AdditionalEducTraining _additionalEducTraining_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_RepRespFitTesting _repRespFitTesting_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_WorkModifAgreement _workModifAgreement_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_LifestyleIntervs _lifestyleIntervs_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_DiseaseManagement _diseaseManagement_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_ClinicInterv _clinicInterv_CatSchema = null;
        protected IntervPlanSchema.CategorySchema_QuestToBeCompleted _questToBeCompleted_CatSchema = null;

        
        /// <summary>
        /// Passes -1 as the schema id and always adds the predetermined categories. This is the
        /// constructor the static template instance uses.
        /// </summary>
        protected IntervPlanSchema() : this(-1, true) { }

        /// <summary>
        /// Same as the full constructor with addPredefinedCategorySchemas set to true.
        /// </summary>
        protected IntervPlanSchema(long schemaID) : this(schemaID, true) { }

        /// <summary>
        /// The base constructor runs first with the id. Then the root is created, and only after
        /// that can the predetermined schemas be added, because AddPredeterminedSubcategorySchemas
        /// passes RootCategorySchema to every schema it creates and attaches them to it.
        /// OnIntervPlanQuestSchemaCreated is not called here; the CreateIntervPlanSchema factories
        /// call it after construction.
        /// </summary>
        protected IntervPlanSchema(long schemaID, bool addPredefinedCategorySchemas) : base(schemaID)
        {
            // Must precede AddPredeterminedSubcategorySchemas: that method reads
            // RootCategorySchema and casts it to IntervPlanCategorySchema, so the root has to
            // exist and be of this type before any predetermined schema is built.
            _rootCategorySchema = new IntervPlanCategorySchema(this);
            _schemaName = "Intervention Plan";

            if (addPredefinedCategorySchemas == true)
            {
                AddPredeterminedSubcategorySchemas();
            }
        }

        /// <summary>Returns True if this is an IntervPlanSchema, or False otherwise.
        /// </summary>
        public override bool IsIntervPlanSchema
        {
            // Constant for this type, so callers holding the base type can tell an
            // intervention-plan schema apart without a type test.
            get { return true; }
        }

        /// <summary>Class LifestyleChangeSchema is already implementing an override of method CreateIntervPlanQuestSchema.
        ///  In order to maintain and respect the user of this class, we did not change the signature of        
        ///  CreateIntervPlanQuestSchema, and instead we implement the following publics method
        ///  that just call the protected constructor of the class.
        ///  Also notice that the constructor does not call the mtd OnIntervPlanQuestSchemaCreated,
        ///  so this is why these methods do below.
        /// </summary>
        public static IntervPlanSchema CreateIntervPlanSchema()
        {
            // Construction is complete at this point, predetermined categories included. Only then
            // does the creation hook run, so the hook always sees the finished category tree.
            IntervPlanSchema newPlanQuestSchema = new IntervPlanSchema();
            newPlanQuestSchema.OnIntervPlanQuestSchemaCreated();

            return newPlanQuestSchema;
        }

        /// <summary>
        /// Same as the parameterless factory, but the given id reaches the base constructor and the
        /// predetermined categories are still added.
        /// </summary>
        public static IntervPlanSchema CreateIntervPlanSchema(long schemaID)
        {
            IntervPlanSchema newPlanQuestSchema = new IntervPlanSchema(schemaID);
            newPlanQuestSchema.OnIntervPlanQuestSchemaCreated();

            return newPlanQuestSchema;
        }

        /// <summary>
        /// With addPredefinedCategorySchemas false the hook runs on a schema whose root has no
        /// predetermined children and whose nine typed properties return null.
        /// </summary>
        public static IntervPlanSchema CreateIntervPlanSchema(long schemaID, bool addPredefinedCategorySchemas)
        {
            IntervPlanSchema newPlanQuestSchema = new IntervPlanSchema(schemaID, addPredefinedCategorySchemas);
            newPlanQuestSchema.OnIntervPlanQuestSchemaCreated();

            return newPlanQuestSchema;
        }

        /// <summary>Returns an IntervPlanSchema that has been built only with Predetermined Quest Categories.
        /// The purpose of this schema is to use it as a template whenever it will be required. Now is used
        /// when pasting the layout to another Quest.
        ///  NOTE: We need it for the Description property of Predetermined Quest-Questions. To save time
        /// we don't have predetermined categories for the Weekly and Lifestyle Quests (to save time).
        /// </summary>
        public static IntervPlanSchema TemplateIntervPlanSchema
        {
            // Returns a single static instance created by the field initializer through the
            // parameterless constructor. It therefore has id -1 and all predetermined categories,
            // but OnIntervPlanQuestSchemaCreated was never called on it. Every caller gets the
            // same object, so any change made through it is seen by all other users of the
            // template.
            get { return _templateIntervPlanSchema; }
        }

        /// <param name="isFilterForSafetyCategories">If True uses the safety category schemas, otherwise the healthy lifestyle ones.</param>
        /// <param name="categorySchemaColName">The column compared with each category schema id.</param>
        public static string GenerateSQLFilterForLevel1CategorySchemas(
            bool isFilterForSafetyCategories, string categorySchemaColName)
        {
            // The boolean only chooses between the two id lists kept by Level1CategorySchema; the
            // combined list used by GetIdsOfLevel1CategorySchemas is not reachable from here.
            List<long> level1CategorySchemaIds = isFilterForSafetyCategories ? Level1CategorySchema.SafetyCategorySchemaIds : 
                Level1CategorySchema.HealthyLifestyleCategorySchemaIds;

            // 2000 is only the starting capacity; the builder grows if the ids and column name
            // need more room.
            StringBuilder filter = new StringBuilder(2000);
            // The opening and closing parentheses are always written, so with an empty id list the
            // result is just "()".
            filter.Append("(");
            // append "ROOT_SCHEMA_ID_KEY=629894580288325057 OR ROOT_SCHEMA_ID_KEY=629894857293529149..."
            // for all of Level1 preterminated Category Schemas
            for (int i = 0; i < level1CategorySchemaIds.Count; i++)
            {
                long categorySchemaId = level1CategorySchemaIds[i];
                // The separator goes before every id except the first. For ids [1, 2] and column
                // "COL" the loop yields "COL=1 OR COL=2", and the final parenthesis turns it into
                // "(COL=1 OR COL=2)". The column name is written verbatim, with no quoting.
                if (i > 0) filter.Append(" OR ");
                filter.Append(categorySchemaColName).Append("=").Append(categorySchemaId);
            }
            filter.Append(")"); // e.g. "(ROOT_SCHEMA_ID_KEY=629894580288325057 OR ROOT_SCHEMA_ID_KEY=629894857293529149)"
            return filter.ToString();
        }        

        /// <summary>
        /// Only the two named request types get a narrowed list; every other enum value falls
        /// through to the list of all level-1 ids.
        /// </summary>
        public static List<long> GetIdsOfLevel1CategorySchemas(BelviVex.Intervention.BOL.Session.SessionRequestsType sessionRequestsType)
        {
            if (sessionRequestsType == BelviVex.Intervention.BOL.Session.SessionRequestsType.SafetyAssessmentRequests)
                 return Level1CategorySchema.SafetyCategorySchemaIds; 
            else if (sessionRequestsType == BelviVex.Intervention.BOL.Session.SessionRequestsType.HealthyLifestyleRequests)
                 return Level1CategorySchema.HealthyLifestyleCategorySchemaIds;
            else return Level1CategorySchema.AllLevel1CategorySchemaIds;
        }        

        /// <summary>
        /// Returns the schemas the given schema's root yields when enumerated whose
        /// CategorySchemaID is in the id list. Order follows the root's enumeration, not the order
        /// of the id list. Ids with no matching schema are simply absent, and a repeated id does
        /// not produce a repeated entry.
        /// </summary>
        public static List<IntervPlanQuestCategorySchema> GetLevel1CategorySchemas(
            List<long> idsOfLevel1CategorySchemas, IntervPlanSchema intervPlanSchema)
        {
            List<IntervPlanQuestCategorySchema> level1CategorySchemas = 
                new List<IntervPlanQuestCategorySchema>(idsOfLevel1CategorySchemas.Count);
            // The foreach casts each yielded item to IntervPlanCategorySchema, so every item the
            // root yields must be of that type or the cast throws.
            foreach (IntervPlanCategorySchema childCategorySchema in (IEnumerable<IntervPlanQuestCategorySchema>)intervPlanSchema.RootCategorySchema)
            {
                // List.Contains is a linear scan, so the cost grows with ids times children; this
                // is fine for the nine predetermined ids.
                if (idsOfLevel1CategorySchemas.Contains(childCategorySchema.CategorySchemaID))
                {
                    level1CategorySchemas.Add((IntervPlanQuestCategorySchema)childCategorySchema);
                }
            }
            return level1CategorySchemas;
        }     

        #region PREDETERMINED CATEGORIES

        /// <summary>
        /// Each of these getters returns the instance created in
        /// AddPredeterminedSubcategorySchemas, the same object attached under the root, or null if
        /// the predetermined categories were not added.
        /// </summary>
        public CategorySchema_RepeatPulmonaryFunctionTest RepeatPulmonaryFunctionTest_CatSchema
        {
            get { return _repeatPulmonaryFunctionTest_CatSchema; }
        }

        public CategorySchema_SafetyInterv SafetyInterv_CatSchema
        {
            get { return _safetyInterv_CatSchema; }
        }

        public CategorySchema_AdditionalEducTraining AdditionalEducTraining_CatSchema
        {
            get { return _additionalEducTraining_CatSchema; }
        }

        public CategorySchema_RepRespFitTesting RepRespFitTesting_CatSchema
        {
            get { return _repRespFitTesting_CatSchema; }
        }

        public CategorySchema_WorkModifAgreement WorkModifAgreement_CatSchema
        {
            get { return _workModifAgreement_CatSchema; }
        }

        public CategorySchema_LifestyleIntervs LifestyleIntervs_CatSchema
        {
            get { return _lifestyleIntervs_CatSchema; }
        }

        public CategorySchema_DiseaseManagement DiseaseManagement_CatSchema
        {
            get { return _diseaseManagement_CatSchema; }
        }

        public CategorySchema_ClinicInterv ClinicInterv_CatSchema
        {
            get { return _clinicInterv_CatSchema; }
        }

        public CategorySchema_QuestToBeCompleted QuestToBeCompleted_CatSchema
        {
            get { return _questToBeCompleted_CatSchema; }
        }

        /// <summary>Predetermined categories are those categories that have a pre-fixed ID and whose structure cannot be changed
        /// (only its title can be modified) either during the design mode nor when the Quest is in user mode.
        /// There are several categories that are already defined for gyrResp Quests. The values (if any) and the 
        /// comments (if any) of predetermined categories need to be filled in the Quest, i.e. the user does not need 
        /// to define the data types and the list items of the values for the predetermined category schemas. These 
        /// categories are defined in this class. 
        /// NOTE: when another version of Quest Designer is applied to an existing Quest in database that it is not
        /// empty, the design mode of this existing Quest is disabled.
        /// NOTE-2: the predetermined quest category schemas cannot be moved up nor down, nor deleted (and can't be
        /// changed in another way either in the Design Mode, e.g. list items, data type, and so on).
        /// </summary>
        protected void AddPredeterminedSubcategorySchemas()
        {
            // Every predetermined schema is built with the root as its parent and collected by id
            // before any of them is attached. The attach loop then decides both which schemas join
            // the root and in what order, independent of the creation order below.
            IntervPlanCategorySchema rootCategorySchema = (IntervPlanCategorySchema) this.RootCategorySchema;
            Level1CategorySchema level1CategorySchema = null;
            // SortedList.Add throws ArgumentException on a duplicate key, so every predetermined
            // level-1 schema needs its own id. The fixed ids 1 to 9 are distinct. The sorted order
            // is not used; the map only serves the lookups in the attach loop.
            SortedList<long, Level1CategorySchema> level1CategorySchemasById = 
                new SortedList<long, Level1CategorySchema>(10); // we have up to 9 predetermined Level1CategorySchemas

            // Creating a schema does not attach it. A schema whose id is missing from
            // AllLevel1CategorySchemaIds is still built and kept in its field, but it is never
            // added under the root.
            _repeatPulmonaryFunctionTest_CatSchema = new CategorySchema_RepeatPulmonaryFunctionTest((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _repeatPulmonaryFunctionTest_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _safetyInterv_CatSchema = new CategorySchema_SafetyInterv((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _safetyInterv_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _additionalEducTraining_CatSchema = new CategorySchema_AdditionalEducTraining((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _additionalEducTraining_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _repRespFitTesting_CatSchema = new CategorySchema_RepRespFitTesting((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _repRespFitTesting_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _workModifAgreement_CatSchema = new CategorySchema_WorkModifAgreement((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _workModifAgreement_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _questToBeCompleted_CatSchema = new CategorySchema_QuestToBeCompleted((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _questToBeCompleted_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _lifestyleIntervs_CatSchema = new CategorySchema_LifestyleIntervs((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _lifestyleIntervs_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _diseaseManagement_CatSchema = new CategorySchema_DiseaseManagement((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _diseaseManagement_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            _clinicInterv_CatSchema = new CategorySchema_ClinicInterv((IntervPlanCategorySchema)this.RootCategorySchema);
            level1CategorySchema = _clinicInterv_CatSchema;
            level1CategorySchemasById.Add(level1CategorySchema.CategorySchemaID, level1CategorySchema);

            // add the predetermined category schemas following the order defined in 
            // Level1CategorySchema.AllLevel1CategorySchemaIds (which determined the order in the interfaces)
            foreach (long level1CategorySchemaId in Level1CategorySchema.AllLevel1CategorySchemaIds)
            {
                // The out parameter reuses the level1CategorySchema local. An id in the ordering
                // list with no schema built here is skipped rather than failing.
                if (level1CategorySchemasById.TryGetValue(level1CategorySchemaId, out level1CategorySchema))
                {
                    RootCategorySchema.AddSubcategory(level1CategorySchema);
                }
            }
        }

        /// <summary>
        /// Runs once when the type is initialised; see TemplateIntervPlanSchema for what this
        /// instance contains.
        /// </summary>
        protected static IntervPlanSchema _templateIntervPlanSchema = new IntervPlanSchema();

        /// <summary>
        /// Base for the nine level-1 predetermined schemas. It fixes the settings they share; some
        /// subclasses then turn off the adherence and success flags again.
        /// </summary>
        public class PredefinedLevel1CategorySchema : Level1CategorySchema
        {
            /// <param name="categorySchemaID">The Id of the predefined category schemas.</param>
            public PredefinedLevel1CategorySchema(long categorySchemaID, IntervPlanCategorySchema parentCategorySchema, 
                string title)
                : base(categorySchemaID, parentCategorySchema, title)
            {
                // Marks the schema as predefined and as set by the physician. It turns the
                // adherence-to-plan and plan-was-successful entries on by default. ClinicInterv,
                // QuestToBeCompleted and RepeatPulmonaryFunctionTest switch both back off.
                _isPredefinedCategorySchema = true;
                _isSetByPhysician = true; // all of the predefined categories at level1 are set by the physician
                HasAdherenceToPlan = true;
                HasPlanWasSuccessful = true;
                // Subcategories are hidden when the answer is no, which is the default for every
                // predetermined level-1 schema in this file.
                DisplayModeOnYesNoForSubcategories = IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO;
            }
        }

        /// <summary>
        /// Base for the level-2 predetermined schemas. They are built with the given value data
        /// type, combo-box display of list items and false as the last base argument.
        /// </summary>
        public class PredefinedLevel2CategorySchema : IntervPlanCategorySchema
        {
            /// <param name="categorySchemaID">The Id of the predefined category schemas.</param>
            public PredefinedLevel2CategorySchema(long categorySchemaID, IntervPlanCategorySchema parentCategorySchema, 
                string title, CustomDataType valueDataType) : base(categorySchemaID, 
                parentCategorySchema, title, valueDataType, IntervPlanQuestCategorySchema.ListItemsDisplayMode.COMBOBOX, false)
            {
                // By default there is no empty list item and no unknown list item. Every level-2
                // subclass below sets both flags again for itself.
                _isPredefinedCategorySchema = true; // this is a predefined category schema
                HasListItemForUnknown = false;
                HasEmptyListItem = false;
                DisplayModeOnYesNoForSubcategories = IntervPlanQuestCategorySchema.SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO;
            }
        }

        /// <summary>
        /// Fixed id 1. The earlier title is recorded in the base's _titlesInPrevVersions list next
        /// to the current title.
        /// </summary>
        public class CategorySchema_SafetyInterv : PredefinedLevel1CategorySchema
        {
            public CategorySchema_SafetyInterv(IntervPlanCategorySchema parentCategorySchema) :
                base(1, parentCategorySchema, "Safety intervention:")
            {
                this._titlesInPrevVersions.Add("safety intervention to be done");
            }
        }

        public class CategorySchema_AdditionalEducTraining : PredefinedLevel1CategorySchema
        {
            public CategorySchema_AdditionalEducTraining(IntervPlanCategorySchema parentCategorySchema) :
                base(2, parentCategorySchema, "Additional education/training:")
            {
                this._titlesInPrevVersions.Add("additional education/training provided");
                // Same value the base constructor has already assigned.
                _isSetByPhysician = true;
            }
        }

        public class CategorySchema_RepRespFitTesting : PredefinedLevel1CategorySchema
        {
            public CategorySchema_RepRespFitTesting(IntervPlanCategorySchema parentCategorySchema) :
                base(3, parentCategorySchema, "Repeated respiratory fit testing:")
            {
                this._titlesInPrevVersions.Add("repeated respiratory fit testing to be done");
            }
        }


        public class CategorySchema_WorkModifAgreement : PredefinedLevel1CategorySchema
        {
            public CategorySchema_WorkModifAgreement(IntervPlanCategorySchema parentCategorySchema) :
                base(4, parentCategorySchema, "Work modification agreement:")
            {
                this._titlesInPrevVersions.Add("work modification agreement to be completed");
            }
        }

        public class CategorySchema_LifestyleIntervs : PredefinedLevel1CategorySchema
        {
            public CategorySchema_LifestyleIntervs(IntervPlanCategorySchema parentCategorySchema) :
                base(5, parentCategorySchema, "Lifestyle interventions:")
            {
            }
        }

        public class CategorySchema_DiseaseManagement : PredefinedLevel1CategorySchema
        {
            public CategorySchema_DiseaseManagement(IntervPlanCategorySchema parentCategorySchema) :
                base(6, parentCategorySchema, "Disease management:")
            {
            }
        }

        public class CategorySchema_ClinicInterv : PredefinedLevel1CategorySchema
        {
            public CategorySchema_ClinicInterv(IntervPlanCategorySchema parentCategorySchema) :
                base(7, parentCategorySchema, "Clinic Intervention (referral for respiratory fitness for respirator protection use):") 
            {
                this._titlesInPrevVersions.Add("clinic intervention (general medical fitness for respirator use)");
                // The clinic intervention is the only level-1 schema with no children here that
                // drops the adherence and success entries inherited from the base.
                this.HasAdherenceToPlan = false;
                this.HasPlanWasSuccessful = false;
            }
        }


        public class CategorySchema_QuestToBeCompleted : PredefinedLevel1CategorySchema
        {
            public CategorySchema_QuestToBeCompleted(IntervPlanCategorySchema parentCategorySchema) :
                base(8, parentCategorySchema, "Questionnaire to be completed:")
            {
                HasAdherenceToPlan = false;
                HasPlanWasSuccessful = false;
                // The level-2 child is created and attached inside this constructor. The subtree
                // is therefore complete before AddPredeterminedSubcategorySchemas attaches this
                // schema to the root.
                _questWasGiventToBeCompleted_CatSchema = new CategorySchema_QuestToBeCompleted.CategorySchema_QuestWasGiventToBeCompleted(this);
                AddSubcategory(_questWasGiventToBeCompleted_CatSchema);
            }

            protected CategorySchema_QuestToBeCompleted.CategorySchema_QuestWasGiventToBeCompleted _questWasGiventToBeCompleted_CatSchema = null;
            public CategorySchema_QuestToBeCompleted.CategorySchema_QuestWasGiventToBeCompleted QuestWasGiventToBeCompleted_CatSchema
            {
                get { return _questWasGiventToBeCompleted_CatSchema; }
            }

            public class CategorySchema_QuestWasGiventToBeCompleted : PredefinedLevel2CategorySchema
            {
                /// <summary>
                /// Yes/no level-2 question with a fixed id. It overrides the base defaults to show
                /// list items as checkboxes and to include both an empty item and an unknown item.
                /// Its own subcategories use the normal display mode instead of being hidden on no.
                /// </summary>
                public CategorySchema_QuestWasGiventToBeCompleted(IntervPlanCategorySchema parentCategorySchema) :
                    base(633880863215253016, parentCategorySchema, "Questionnaire was Given to be Completed:",
                    CustomDataTypes.YES_NO_LIST_DATATYPE)
                {
                    IsSetByPhysician = true;
                    DisplayModeOnYesNoForSubcategories = SubcategoriesDisplayModeOnYesNo.NORMAL;
                    DisplayModeForListItems = ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT;
                    HasAdherenceToPlan = false;
                    HasPlanWasSuccessful = false;
                    HasEmptyListItem = true;
                    HasListItemForUnknown = true;
                }
            }
        }

        public class CategorySchema_RepeatPulmonaryFunctionTest : PredefinedLevel1CategorySchema
        {
            public CategorySchema_RepeatPulmonaryFunctionTest(IntervPlanCategorySchema parentCategorySchema) :
                base(9, parentCategorySchema, "Repeat pulmonary function test:")
            {
                HasAdherenceToPlan = false;
                HasPlanWasSuccessful = false;
                // Two level-2 children are attached in a fixed order, soon test first and annual
                // test second. Each of them builds its own "done" child.
                _repeatPulmonaryFunctionTestSoon_CatSchema = new CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatPulmonaryFunctionTestSoon(this);
                AddSubcategory(_repeatPulmonaryFunctionTestSoon_CatSchema);
                _repeatAnnualPulmonaryFunctionTest_CatSchema = new CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTest(this);
                AddSubcategory(_repeatAnnualPulmonaryFunctionTest_CatSchema);
            }

            protected CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatPulmonaryFunctionTestSoon _repeatPulmonaryFunctionTestSoon_CatSchema = null;
            public CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatPulmonaryFunctionTestSoon RepeatPulmonaryFunctionTestSoon_CatSchema
            {
                get { return _repeatPulmonaryFunctionTestSoon_CatSchema; }
            }

            protected CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTest _repeatAnnualPulmonaryFunctionTest_CatSchema = null;
            public CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTest RepeatAnnualPulmonaryFunctionTest_CatSchema
            {
                get { return _repeatAnnualPulmonaryFunctionTest_CatSchema; }
            }

            public class CategorySchema_RepeatPulmonaryFunctionTestSoon : PredefinedLevel2CategorySchema
            {
                /// <summary>
                /// Yes/no level-2 question shown as a combo box with an empty item. It is set by
                /// the physician, and its "done" child is hidden when the answer is no.
                /// </summary>
                public CategorySchema_RepeatPulmonaryFunctionTestSoon(IntervPlanCategorySchema parentCategorySchema) :
                    base(634003590372875947, parentCategorySchema, "Repeat pulmonary function test soon:",
                    CustomDataTypes.YES_NO_LIST_DATATYPE)
                {
                    IsSetByPhysician = true;
                    DisplayModeOnYesNoForSubcategories = SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO;
                    // Unlike the annual sibling, this one is flagged to be checked when its parent
                    // is checked.
                    CheckWhenParentIsChecked = true;
                    DisplayModeForListItems = ListItemsDisplayMode.COMBOBOX;
                    HasAdherenceToPlan = false;
                    HasPlanWasSuccessful = false;
                    HasEmptyListItem = true;
                    HasListItemForUnknown = false;
                    _repeatPulmonaryFunctionTestSoonDone_CatSchema = new CategorySchema_RepeatPulmonaryFunctionTestSoon.CategorySchema_RepeatPulmonaryFunctionTestSoonDone(this);
                    AddSubcategory(_repeatPulmonaryFunctionTestSoonDone_CatSchema);
                }

                protected CategorySchema_RepeatPulmonaryFunctionTestSoon.CategorySchema_RepeatPulmonaryFunctionTestSoonDone _repeatPulmonaryFunctionTestSoonDone_CatSchema = null;
                public CategorySchema_RepeatPulmonaryFunctionTestSoon.CategorySchema_RepeatPulmonaryFunctionTestSoonDone RepeatPulmonaryFunctionTestSoonDone_CatSchema
                {
                    get { return _repeatPulmonaryFunctionTestSoonDone_CatSchema; }
                }

                public class CategorySchema_RepeatPulmonaryFunctionTestSoonDone : PredefinedLevel2CategorySchema
                {
                    public CategorySchema_RepeatPulmonaryFunctionTestSoonDone(IntervPlanCategorySchema parentCategorySchema) :
                        base(634003590659899849, parentCategorySchema, "Pulmonary function test done:",
                        CustomDataTypes.YES_NO_LIST_DATATYPE)
                    {
                        // The two "done" schemas are the only ones in this file marked as not set
                        // by the physician. Both show their yes/no items as checkboxes, with
                        // neither an empty nor an unknown item.
                        IsSetByPhysician = false;
                        DisplayModeOnYesNoForSubcategories = SubcategoriesDisplayModeOnYesNo.NORMAL;
                        CheckWhenParentIsChecked = false;
                        HasAdherenceToPlan = false;
                        HasPlanWasSuccessful = false;
                        HasEmptyListItem = false;
                        HasListItemForUnknown = false;
                        DisplayModeForListItems = ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT;
                    }
                }
            }

            public class CategorySchema_RepeatAnnualPulmonaryFunctionTest : PredefinedLevel2CategorySchema
            {
                /// <summary>
                /// Mirrors the soon-test schema, with a different fixed id and title, and
                /// CheckWhenParentIsChecked is false.
                /// </summary>
                public CategorySchema_RepeatAnnualPulmonaryFunctionTest(IntervPlanCategorySchema parentCategorySchema) :
                    base(634003590776615611, parentCategorySchema, "Repeat annual pulmonary function test:",
                    CustomDataTypes.YES_NO_LIST_DATATYPE)
                {
                    IsSetByPhysician = true;
                    DisplayModeOnYesNoForSubcategories = SubcategoriesDisplayModeOnYesNo.HIDE_SUBCATEGORIES_IF_NO;
                    CheckWhenParentIsChecked = false;
                    DisplayModeForListItems = ListItemsDisplayMode.COMBOBOX;
                    HasAdherenceToPlan = false;
                    HasPlanWasSuccessful = false;
                    HasEmptyListItem = true;
                    HasListItemForUnknown = false;
                    _repeatAnnualPulmonaryFunctionTestDone_CatSchema = new CategorySchema_RepeatAnnualPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTestDone(this);
                    AddSubcategory(_repeatAnnualPulmonaryFunctionTestDone_CatSchema);

                }
                protected CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTestDone _repeatAnnualPulmonaryFunctionTestDone_CatSchema = null;
                public CategorySchema_RepeatPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTest.CategorySchema_RepeatAnnualPulmonaryFunctionTestDone RepeatAnnualPulmonaryFunctionTestDone_CatSchema
                {
                    get { return _repeatAnnualPulmonaryFunctionTestDone_CatSchema; }
                }

                public class CategorySchema_RepeatAnnualPulmonaryFunctionTestDone : PredefinedLevel2CategorySchema
                {
                    public CategorySchema_RepeatAnnualPulmonaryFunctionTestDone(IntervPlanCategorySchema parentCategorySchema) :
                        base(634003590884425351, parentCategorySchema, "Annual pulmonary function test done:",
                        CustomDataTypes.YES_NO_LIST_DATATYPE)
                    {
                        // Same settings as the soon-test "done" schema, but under the annual-test
                        // parent and with its own fixed id.
                        IsSetByPhysician = false;
                        DisplayModeOnYesNoForSubcategories = SubcategoriesDisplayModeOnYesNo.NORMAL;
                        CheckWhenParentIsChecked = false;
                        HasAdherenceToPlan = false;
                        HasPlanWasSuccessful = false;
                        HasEmptyListItem = false;
                        HasListItemForUnknown = false;
                        DisplayModeForListItems = ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT;
                    }
                }
            }
        }

        #endregion
    }
}
