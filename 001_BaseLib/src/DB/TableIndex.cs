using System;

namespace Base_Lib.DB
{
	/// <summary>
	/// Describes an index on a table column.
	/// </summary>
	public class TableIndex
	{
		#region Protected members
		/// <summary>
		/// Describes one column only; flags default to false and can be set after construction.
		/// </summary>
		protected string _indexName;
		protected string _tableName;
		protected string _columnName;
		protected bool _isUniqueIndex = false;
		protected bool _isPrimaryKey  = false;
		protected bool _isClustered   = false;
		/// <summary>
		/// Default fill factor is 50. The setter takes any value and does not enforce the 0 to 100
		/// range.
		/// </summary>
		protected double _fillFactor = 50;
		#endregion

		#region Public constructors
		/// <summary>
		/// Creates new index.
		/// </summary>
		/// <param name="indexName">Name of the created TableIndex.</param>
		/// <param name="tableName">Name of the main table.</param>
		/// <param name="columnName">Name of the column involved in an index.</param>
		public TableIndex(string indexName, string tableName, string columnName)
		{
			this._indexName = indexName;
			this._tableName = tableName;
			this._columnName = columnName;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Index name.
		/// </summary>
		public string IndexName
		{
			get
			{
				return _indexName;
			}
		}
		/// <summary>
		/// Table name.
		/// </summary>
		public string TableName
		{
			get
			{
				return _tableName;
			}
		}
		/// <summary>
		/// Column name.
		/// </summary>
		public string ColumnName
		{
			get
			{
				return _columnName;
			}
		}
		/// <summary>
		/// Returns true if index is a unique index.
		/// </summary>
		public bool IsUniqueIndex
		{
			get
			{
				return _isUniqueIndex;
			}
			set
			{
				_isUniqueIndex = value;
			}
		}
		/// <summary>
		/// Returns true if index is a primary key.
		/// </summary>
		public bool IsPrimaryKey
		{
			get
			{
				return _isPrimaryKey;
			}
			set
			{
				_isPrimaryKey = value;
			}
		}
		/// <summary>
		/// Returns true if index is a clustered index.
		/// </summary>
		public bool IsClustered
		{
			get
			{
				return _isClustered;
			}
			set
			{
				_isClustered = value;
			}
		}
		/// <summary>
		/// Index fill factor. Should have value between 0 and 100 inclusive. Default is 50.
		/// </summary>
		public double FillFactor
		{
			get
			{
				return _fillFactor;
			}
			set
			{
				_fillFactor = value;
			}
		}
		#endregion
	}
}
