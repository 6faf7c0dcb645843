/*
 * Holds one shared, static description per plan or questionnaire table, with table names and some
 * column names for the data layer. SetTableAndColumnNames calls Init on each description with the
 * same flag: true selects the intervention-plan names and false selects the questionnaire names.
 * Each instance starts out with no names set, so every name read through the static properties is
 * null until that call runs. Because the instances are shared, a later call switches the names for
 * every caller at once.
 */
using BelviVex.DB;

namespace BelviVex.Intervention.DAL
{
	public class PlansQuestTablesInfo
	{

		/// <summary>
		/// Can be called again with the other flag. All ten descriptions are reinitialised with
		/// that flag, so names set by the previous call do not survive in any of them.
		/// </summary>
		public static void SetTableAndColumnNames( bool setForIntervPlans )
		{
			_planQuestSchemaTable.Init( setForIntervPlans );
			_planQuestTable.Init( setForIntervPlans );
			_planQuestCommentsTable.Init( setForIntervPlans );
			_planQuestCategorySchemaTable.Init( setForIntervPlans );
			_planQuestCategoryTable.Init( setForIntervPlans );
			_planQuestCatValue_Numeric_Table.Init( setForIntervPlans );
			_planQuestCatValue_Text_Table.Init( setForIntervPlans );
			_planQuestCatValue_SelectedSubcatId_Table.Init( setForIntervPlans );
			_planQuestSessionsTable.Init( setForIntervPlans );
			_plansQuestInSessionTable.Init( setForIntervPlans );
		}


		/// <summary>
		/// Each getter returns the same static instance, so a caller holding a reference also sees
		/// later Init calls.
		/// </summary>
		public static PlanQuestSchemaTableInfo PlanQuestSchemaTable
		{ get{ return _planQuestSchemaTable; } }

		public static PlanQuestCategorySchemaTableInfo PlanQuestCategorySchemaTable
		{ get{ return _planQuestCategorySchemaTable; } }

		public static PlanQuestTableInfo PlanQuestTable
		{ get{ return _planQuestTable; } }

		public static PlanQuestCommentsTableInfo PlanQuestCommentsTable
		{ get{ return _planQuestCommentsTable; } }

		public static PlanQuestCategoryTableInfo PlanQuestCategoryTable
		{ get{ return _planQuestCategoryTable; } }

		public static PlanQuestCatValue_Numeric_TableInfo PlanQuestCatValue_Numeric_Table
		{ get{ return _planQuestCatValue_Numeric_Table; } }

		public static PlanQuestCatValue_Text_TableInfo PlanQuestCatValue_Text_Table
		{ get{ return _planQuestCatValue_Text_Table; } }

		public static PlanQuestCatValue_SelectedSubcatId_TableInfo PlanQuestCatValue_SelectedSubcatId_Table
		{ get{ return _planQuestCatValue_SelectedSubcatId_Table; } }

		public static PlanQuestSessionsTableInfo PlanQuestSessionsTable
		{ get{ return _planQuestSessionsTable; } }

		public static PlansQuestInSessionTableInfo PlansQuestInSessionTable
		{ get{ return _plansQuestInSessionTable; } }


		/// <summary>
		/// Created by the static initializer with no names set; Init fills them in.
		/// </summary>
		protected static PlanQuestSchemaTableInfo _planQuestSchemaTable =
			new PlanQuestSchemaTableInfo( );

		protected static PlanQuestCategorySchemaTableInfo _planQuestCategorySchemaTable =
			new PlanQuestCategorySchemaTableInfo( );

		protected static PlanQuestTableInfo _planQuestTable =
			new PlanQuestTableInfo( );

		protected static PlanQuestCommentsTableInfo _planQuestCommentsTable =
			new PlanQuestCommentsTableInfo( );

		protected static PlanQuestCategoryTableInfo _planQuestCategoryTable =
			new PlanQuestCategoryTableInfo( );

		protected static PlanQuestCatValue_Numeric_TableInfo _planQuestCatValue_Numeric_Table =
			new PlanQuestCatValue_Numeric_TableInfo( );

		protected static PlanQuestCatValue_Text_TableInfo _planQuestCatValue_Text_Table =
			new PlanQuestCatValue_Text_TableInfo( );

		protected static PlanQuestCatValue_SelectedSubcatId_TableInfo _planQuestCatValue_SelectedSubcatId_Table =
			new PlanQuestCatValue_SelectedSubcatId_TableInfo( );

		protected static PlanQuestSessionsTableInfo _planQuestSessionsTable =
			new PlanQuestSessionsTableInfo( );

		protected static PlansQuestInSessionTableInfo _plansQuestInSessionTable =
			new PlansQuestInSessionTableInfo( );




		/// <summary>
		/// Base for the per-table descriptions. Subclasses set _tableName, and any column names
		/// they add, only inside Init.
		/// </summary>
		public abstract class TableInfo
		{
			protected string _tableName ;

			/// <summary>
			/// Sets the table name, and any column names the subclass adds, for plans when true and
			/// for questionnaires when false.
			/// </summary>
			public
			abstract void Init( bool setForIntervPlans ) ;


			/// <summary>
			/// A caller can replace the name here, but the next Init overwrites it.
			/// </summary>
			public string TableName
			{
				get { return _tableName; }
				set { _tableName = value; }
			}
		}


		public class PlanQuestSchemaTableInfo : TableInfo
		{
			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
					_tableName = "IntervPlanSchema";
				else
					_tableName = "QuestSchema";
			}
		}


		/// <summary>
		/// Besides the table name, holds the column that links a category schema to its plan or
		/// questionnaire schema.
		/// </summary>
		public class PlanQuestCategorySchemaTableInfo : TableInfo
		{
			protected string _planQuestSchemaId_ColName ;

			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
			  { _tableName = "IntervPlanCategory2_Schema";
				_planQuestSchemaId_ColName = "PlanSchemaId" ;
			  }
			  else
			  { _tableName = "QuestCategorySchema";
			    _planQuestSchemaId_ColName = "QuestSchemaId" ;
			  }
			}

			public string PlanQuestSchemaId_ColName
			{ get { return _planQuestSchemaId_ColName; }
			}
		}


		/// <summary>
		/// Takes its table names from AdminDBTables rather than literals. The id column differs
		/// between modes ("Id" or "QuestId"), while the two date columns have the same names in
		/// both.
		/// </summary>
		public class PlanQuestTableInfo : TableInfo
		{
			protected string _planQuestId_ColName ;
			protected string _dateCreated_ColName ;
			protected string _dateLastModified_ColName ;

			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
			  { _tableName = AdminDBTables.GetTableName(
												AdminDBTables.TablesList.IntervPlan );
			    _planQuestId_ColName = "Id" ;
				_dateCreated_ColName = "DateCreated" ;
			    _dateLastModified_ColName = "DateLastModified" ;
			  }
			  else
			  { _tableName = AdminDBTables.GetTableName(
												AdminDBTables.TablesList.Quest );
			    _planQuestId_ColName = "QuestId" ;
			    _dateCreated_ColName = "DateCreated" ;
			    _dateLastModified_ColName = "DateLastModified" ;
			  }
			}

			public string PlanQuestId_ColName
			{ get{ return _planQuestId_ColName; } }

			public string DateCreated_ColName
			{ get{ return _dateCreated_ColName; } }

			public string DateLastModified_ColName
			{ get{ return _dateLastModified_ColName; } }
		}


		public class PlanQuestCommentsTableInfo : TableInfo
		{
			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
					_tableName = "IntervPlan_Comments";
				else
					_tableName = "Quest_Comments";
			}
		}


		public class PlanQuestCategoryTableInfo : TableInfo
		{
			protected string _categoryId_ColName ;
			protected string _planQuestId_ColName ;

			/// <summary>
			/// The category id column is set after the branch, so it is "Id" in both modes. For
			/// example, Init(false) gives table "QuestCategory" with link column "QuestId".
			/// </summary>
			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
			  { _tableName = "IntervPlanCategory2";
				_planQuestId_ColName = "InterventionPlanId";
			  }
			  else
			  { _tableName = "QuestCategory" ;
			    _planQuestId_ColName = "QuestId" ;
			  }
			  _categoryId_ColName = "Id" ;
			}


			public string CategoryId_ColName
			{ get{ return _categoryId_ColName; } }

			public string PlanQuestId_ColName
			{ get{ return _planQuestId_ColName; } }
		}


		/// <summary>
		/// This and the next two value tables only switch the table name between the plan and
		/// questionnaire literals.
		/// </summary>
		public class PlanQuestCatValue_Numeric_TableInfo : TableInfo
		{
			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
					_tableName = "IntervPlanCatValue_Numeric" ;
				else
					_tableName = "QuestCatValue_Numeric";
			}
		}


		public class PlanQuestCatValue_Text_TableInfo : TableInfo
		{
			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
					_tableName = "IntervPlanCatValue_Text";
				else
					_tableName = "QuestCatValue_Text";
			}
		}


		public class PlanQuestCatValue_SelectedSubcatId_TableInfo : TableInfo
		{
			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
					_tableName = "IntervPlanCatValue_SubcatId";
				else
					_tableName = "QuestCatValue_SubcatId";
			}
		}



		/// <summary>
		/// Both names come from AdminDBTables, so they follow whatever names that class gives the
		/// two session entries.
		/// </summary>
		public class PlanQuestSessionsTableInfo : TableInfo
		{
			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
			    _tableName = AdminDBTables.GetTableName(
			    								AdminDBTables.TablesList.IntervPlanSessions );
			  else
			    _tableName = AdminDBTables.GetTableName(
			    								AdminDBTables.TablesList.QuestionnaireSessions );
			}
		}


		/// <summary>
		/// Links items to sessions; the item-id column is "IntervPlanId" for plans and "QuestId"
		/// for questionnaires.
		/// </summary>
		public class PlansQuestInSessionTableInfo : TableInfo
		{
			protected string _planQuestId_ColName ;

			public override void Init( bool setForIntervPlans )
			{ if( setForIntervPlans )
			  { _tableName = AdminDBTables.GetTableName( AdminDBTables.TablesList.IntervPlansInSession );
			    _planQuestId_ColName = "IntervPlanId" ;
			  }
			  else
			  { _tableName = AdminDBTables.GetTableName( AdminDBTables.TablesList.QuestionnairesInSession );
			    _planQuestId_ColName = "QuestId" ;
			  }
			}

			public string PlanQuestId_ColName
			{ get{ return _planQuestId_ColName ; } }

		}




	}
}
