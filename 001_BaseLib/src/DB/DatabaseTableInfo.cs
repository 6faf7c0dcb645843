/*
 * Describes one database table, stored procedure or query by its type, trimmed name and trimmed
 * schema. The constructor computes everything else once: a full name in which any part holding a
 * special character is wrapped in square brackets, and a display string returned by ToString.
 * Apart from the protected fields, Metadata is the only value that can change after construction.
 * SimilarTo compares instances, and Clone rebuilds one through the same constructor.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;

using Base_Lib;

namespace Base_Lib.DB
{
    #region public class DatabaseTableInfo

    // Summary:
    //     Provides info about a database table.	
    public class DatabaseTableInfo : ICloneable
    {
        #region Public Enums

        // Sammary:
        //     The different type of tables.
        public enum TableType
        {
            // Summary:
            //     None specified.
            [Description("")] 
            None = -1,
            // Summary:
            //     Regular table.
            [Description("Table")]
            Table = 1,
            // Summary: 
            //     ADO Stored proc.
            [Description("Stored Procedure")]
            StoredProc = 2,
            // Summary:
            //     ADO query.
            [Description("Query")]
            Query = 3
        }

        #endregion

        #region Constants

        /// <summary>
        /// A space is in this set too, so a name such as "Order Details" counts as special.
        /// </summary>
        protected const string SPECIAL_CHARS_IN_OBJ_NAMES = "$ #.,;:&*@^!%&()+='\"<>/";

        #endregion

        #region Public Methods

        /// <summary>
        /// Tests one character at a time and stops at the first one found in the set, so "Order
        /// Details" returns true at its space; null and empty names return false.
        /// </summary>
        public static bool ObjectNameContainsSpecialChars(string objectName)
        {
            if (objectName == null) return false;

            for (int i = 0; i < objectName.Length; i++)
            {
                // Takes a one-character substring so that string.Contains can be used on the
                // constant.
                string currChar = objectName.Substring(i, 1);
                if (SPECIAL_CHARS_IN_OBJ_NAMES.Contains(currChar))
                    return true;
            }

            return false;
        }

        #endregion Public Methods

        #region Public Constructor

        public DatabaseTableInfo(TableType tableType, string tableName, string tableSchema)
        {
            _tableType = tableType;
            // Null becomes empty and surrounding whitespace is removed, so the later checks never
            // see null.
            _tableName = tableName == null ? string.Empty : tableName.Trim();
            _tableSchema = tableSchema == null ? string.Empty : tableSchema.Trim();

            StringBuilder strFullName = new StringBuilder(100);

            // The schema and its trailing dot are written only when a schema was given.
            if (TableSchema != string.Empty)
            {
                bool containsSpecialChars = ObjectNameContainsSpecialChars(TableSchema);
                // Brackets are added only on a side that lacks one, so "my schema" becomes "[my
                // schema]" and "[my schema]" stays as it is; indexing is safe because a name with
                // a special character is never empty.
                if (containsSpecialChars && TableSchema[0] != '[')
                    strFullName.Append("[");
                strFullName.Append(TableSchema);
                if (containsSpecialChars && TableSchema[TableSchema.Length - 1] != ']')
                    strFullName.Append("]");
                strFullName.Append(".");
            }

            // The table name is quoted the same way, so schema "dbo" with table "Order Details"
            // gives "dbo.[Order Details]".
            bool containsSpecialCharsInTableName = ObjectNameContainsSpecialChars(TableName);
            if (containsSpecialCharsInTableName && TableName[0] != '[')
                strFullName.Append("[");
            strFullName.Append(TableName);
            if (containsSpecialCharsInTableName && TableName[TableName.Length - 1] != ']')
                strFullName.Append("]");

            _fullTableName = strFullName.ToString();

            strFullName = new StringBuilder(strFullName.Length + 30);
            strFullName.Append(FullTableName);

            // Every type other than Table, None included, gets the suffix, so a stored procedure
            // gives "dbo.GetOrders:Query".
            if (TblType != TableType.Table)
            {
                strFullName.Append(":Query");
            }

            _toString = strFullName.ToString();
        }

        #endregion Public Constructor

        #region Public Properties

        // Summary:
        //     Gets the table type.
        //
        // Returns:
        //     The enumerated table type.
        public TableType TblType
        {
            get
            {
                return _tableType;
            }
        }
	
        // Summary:
        //     Gets the table name.
        //
        // Returns:
        //     The table name.
        public string TableName
        {
            get
            {
                return _tableName;
            }
        }

        // Summary:
        //     Gets the table name preceeded by its schema (if any).
        //
        // Returns:
        //     The table name preceeded by its schema (if any).
        public string FullTableName
        {
            get
            {
                return _fullTableName;
            }
        }

        // Summary:
        //     Gets the table schema (if any).
        //
        // Returns:
        //     The table schema.
        public string TableSchema
        {
            get
            {
                return _tableSchema;
            }
        }

        // Summary:
        //     Gets the object as a string.
        //
        // Returns:
        //     A string describing the table info object.
        public override string ToString()
        {
            return _toString;
        }

        /// <summary>
        /// Not used by SimilarTo or Clone.
        /// </summary>
        public DataTable Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        /// <summary>
        /// Name and schema match regardless of case and the type must be equal, so "DBO"/"orders"
        /// matches "dbo"/"Orders"; the full name and Metadata play no part.
        /// </summary>
        public bool SimilarTo(DatabaseTableInfo tableInfo)
        {
            return string.Compare(TableName, tableInfo.TableName, true) == 0 &&
                   string.Compare(TableSchema, tableInfo.TableSchema, true) == 0 &&
                   TblType == tableInfo.TblType;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Calling the constructor recomputes the full name and ToString; Metadata is not passed
        /// on, so the clone starts without it.
        /// </summary>
        public object Clone()
        {
            return new DatabaseTableInfo(TblType, TableName, TableSchema);
        }

        #endregion
        #region Protected Fields

        /// <summary>
        /// Every field except _metadata is assigned in the constructor, which replaces these
        /// defaults.
        /// </summary>
        protected string _tableName = string.Empty;
        protected string _fullTableName = string.Empty;
        protected string _tableSchema = string.Empty;
        protected DataTable _metadata;
        protected TableType _tableType;
        protected string _toString = string.Empty;

        #endregion
    }

    #endregion
}
