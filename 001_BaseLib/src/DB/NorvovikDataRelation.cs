using System;
using System.Data;

namespace Base_Lib.DB
{
	/// <summary>
	/// Data relation that also carries update and delete rules.
	/// </summary>
	public class NorvovikDataRelation : DataRelation
	{
		#region Protected members
		protected Rule _deleteRule;
		protected Rule _updateRule;
		#endregion

		#region Public constructors
		/// <summary>
		/// Creates an instance of DataRelation with parameters the same as in the DataRelation constructor,
		/// but missing deleteRule and updateRule parameters. Accepts only single column parent and child tables.
		/// </summary>
		public NorvovikDataRelation(string relationName, DataColumn primaryKeyColumn, 
			DataColumn foreignKeyColumn, bool createConstraints) :
			this(relationName, primaryKeyColumn, foreignKeyColumn, createConstraints, Rule.Cascade, Rule.Cascade)
		{}

		/// <summary>
		/// Starts false; callers set it once the relation has been created in a database.
		/// </summary>
		protected bool _relationExistsInDB = false;

		/// <summary>
		/// Creates an instance of DataRelation with parameters the same as in the DataRelation constructor,
		/// but adding deleteRule and updateRule parameters. Accepts only single column parent and child tables.
		/// </summary>
		public NorvovikDataRelation(string relationName, DataColumn primaryKeyColumn, 
			DataColumn foreignKeyColumn, bool createConstraints, Rule updateRule, Rule deleteRule) 
			: base(relationName, primaryKeyColumn, foreignKeyColumn, createConstraints)
		{
			// Rules are only stored here; they are not copied onto the base relation's foreign key
			// constraint.
			this._updateRule = updateRule;
			this._deleteRule = deleteRule;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Type of action to take when something is deleted.
		/// </summary>
		public Rule DeleteRule
		{
			get
			{
				return this._deleteRule;
			}
		}

		/// <summary>
		/// Type of action to take when something is updated.
		/// </summary>
		public Rule UpdateRule
		{
			get
			{
				return _updateRule;
			}
		}

		/// <summary>
		/// True if this relation has already been set in a database.
		/// </summary>
		public bool RelationExistsInDB
		{
			get
			{
				return this._relationExistsInDB;
			}
			set
			{
				this._relationExistsInDB = value;
			}
		}
		#endregion
	}
}
