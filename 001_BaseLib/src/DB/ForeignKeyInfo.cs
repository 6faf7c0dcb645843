using System;

using Base_Lib.ExceptionHandling;

namespace Base_Lib.DB
{
	/// <summary>
	/// Describes a foreign key between two tables.
	/// </summary>
	public class ForeignKeyInfo
	{
		#region Protected members
		protected string _foreignKeyName;
		protected string _primaryKeyTableName;
		protected string _foreignKeyTableName;
		protected string[] _primaryKeyTableCols;
		protected string[] _foreignKeyTableCols;
		#endregion

		#region Public constructors
		/// <summary>
		/// Creates new instance of ForeignKeyInfo.
		/// </summary>
		/// <param name="foreignKeyName">Foreign key name.</param>
		/// <param name="primaryKeyTableName">Primary key table name.</param>
		/// <param name="foreignKeyTableName">Foreign key table name.</param>
		/// <param name="primaryKeyTableCols">Primary key column name(s).</param>
		/// <param name="foreignKeyTableCols">Foreign key column name(s).</param>
		public ForeignKeyInfo(string foreignKeyName, string primaryKeyTableName, 
			string foreignKeyTableName, string[] primaryKeyTableCols, string[] foreignKeyTableCols)
		{	
			// Null arrays throw before this check. Each primary key column pairs with the foreign
			// key column at the same index, so the counts must match.
			if(!(primaryKeyTableCols.Length == foreignKeyTableCols.Length))
			{
				ExceptionProcessor.ThrowTalmerixException("String arrays primaryKeyTableCols and " + 
					" foreignKeyTableCols should have same number of elements!");
			}
			this._foreignKeyName       = foreignKeyName;
			this._primaryKeyTableName  = primaryKeyTableName;
			this._foreignKeyTableName  = foreignKeyTableName;
			// Copying into new arrays means later changes to the caller's arrays do not affect
			// this object; both copies are sized from the shared length.
			this._primaryKeyTableCols  = new string[primaryKeyTableCols.Length];
			this._foreignKeyTableCols  = new string[primaryKeyTableCols.Length];
			for (int i = 0; i < this._primaryKeyTableCols.Length; i++)
			{
				this._primaryKeyTableCols[i] = primaryKeyTableCols[i];
				this._foreignKeyTableCols[i] = foreignKeyTableCols[i]; 
			}
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Returns foreign key name.
		/// </summary>
		public string ForeignKeyName
		{
			get{ return this._foreignKeyName; }
		}
		/// <summary>
		/// Returns primary key table name.
		/// </summary>
		public string PrimaryKeyTableName
		{
			get{ return this._primaryKeyTableName; }
		}
		/// <summary>
		/// Returns foreign key table name. 
		/// </summary>
		public string ForeignKeyTableName
		{
			get{ return this._foreignKeyTableName; }
		}
		/// <summary>
		/// Returns primary key column name(s). 
		/// </summary>
		public string[] PrimaryKeyTableCols
		{
			// The stored array is returned as is, so a caller who writes into it changes this
			// object.
			get{ return this._primaryKeyTableCols; }
		}
		/// <summary>
		/// Returns foreign key column name(s). 
		/// </summary>
		public string[] ForeignKeyTableCols
		{
			// Same as the primary key columns: writes to the returned array change this object.
			get{ return this._foreignKeyTableCols; }
		}
		#endregion

	}
}
