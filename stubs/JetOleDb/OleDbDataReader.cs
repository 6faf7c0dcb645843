// Stand-in for the MS Access (Jet OLE DB) engine, which Mono does not have: the data is kept in an
// SQLite file through Mono.Data.Sqlite. This file: OleDbDataReader, which hands back values in the .NET
// types Jet gives for the declared column types (kept in the SQLite tables): DATETIME -> DateTime,
// BIT/YESNO -> Boolean, SHORT -> Int16, LONG/INTEGER/COUNTER -> Int32, BYTE -> Byte, DOUBLE -> Double,
// SINGLE -> Single, DECIMAL/CURRENCY -> Decimal, CHAR/TEXT/MEMO -> String, OLEOBJECT -> byte[].
// Columns without a declared type (expressions) keep SQLite's own value types.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Unlike the OleDb provider's reader, Close here also disposes the SqliteCommand that produced
    /// this reader, so that command cannot be used again after the reader is closed.
    /// </summary>
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly SqliteCommand _command;
        private readonly SqliteDataReader _reader;
        private Type[] _types;

        internal OleDbDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            _command = command;
            _reader = reader;
        }

        /// <summary>The .NET type Jet gives a column of the declared type, or null when it is not a Jet type.</summary>
        internal static Type JetType(string declaredType)
        {
            string name = (declaredType ?? string.Empty).Split('(', ' ')[0].ToUpperInvariant();
            switch (name)
            {
                case "CHAR": case "VARCHAR": case "TEXT": case "LONGTEXT": case "MEMO":
                    return typeof(string);
                case "LONG": case "INT": case "INTEGER": case "COUNTER": case "AUTOINCREMENT":
                    return typeof(int);
                case "SHORT": case "SMALLINT":
                    return typeof(short);
                case "BYTE": case "TINYINT":
                    return typeof(byte);
                case "DOUBLE": case "FLOAT":
                    return typeof(double);
                case "SINGLE": case "REAL":
                    return typeof(float);
                case "DECIMAL": case "NUMERIC": case "CURRENCY": case "MONEY":
                    return typeof(decimal);
                case "DATETIME": case "DATE": case "TIME":
                    return typeof(DateTime);
                case "BIT": case "YESNO": case "LOGICAL": case "BOOLEAN":
                    return typeof(bool);
                case "OLEOBJECT": case "LONGBINARY": case "BINARY": case "VARBINARY": case "IMAGE":
                    return typeof(byte[]);
                default:
                    return null;
            }
        }

        private Type[] Types
        {
            get
            {
                if (_types == null)
                {
                    _types = new Type[_reader.FieldCount];
                    for (int i = 0; i < _types.Length; i++)
                        _types[i] = JetType(_reader.GetDataTypeName(i)) ?? _reader.GetFieldType(i);
                }
                return _types;
            }
        }

        public override object GetValue(int ordinal)
        {
            if (_reader.IsDBNull(ordinal))
                return DBNull.Value;
            Type type = Types[ordinal];
            if (type == typeof(decimal))
            {
                // through GetValue SQLite's provider would pass the value through a double
                try
                {
                    return (decimal)_reader.GetInt64(ordinal);
                }
                catch (InvalidCastException)
                {
                }
            }
            else if (type == typeof(DateTime))
            {
                // dates are stored as text; SQLite's provider would only take its own formats
                try
                {
                    return JetSql.ToDate(_reader.GetString(ordinal));
                }
                catch (InvalidCastException)
                {
                }
            }
            object value = _reader.GetValue(ordinal);
            if (type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(byte[]))
                return value is string ? Text.Encoding.UTF8.GetBytes((string)value) : value;
            if (type == typeof(DateTime))
                return JetSql.ToDate(value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override Type GetFieldType(int ordinal)
        {
            return Types[ordinal];
        }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = _reader.GetSchemaTable();
            if (schema != null)
            {
                schema.Columns["DataType"].ReadOnly = false;
                foreach (DataRow row in schema.Rows)
                {
                    int ordinal = Convert.ToInt32(row["ColumnOrdinal"]);
                    if (ordinal < Types.Length)
                        row["DataType"] = Types[ordinal];
                }
            }
            return schema;
        }

        public override bool Read()
        {
            try
            {
                return _reader.Read();
            }
            catch (SqliteException e)
            {
                throw OleDbException.From(e);
            }
        }

        public override bool NextResult()
        {
            try
            {
                _types = null;
                return _reader.NextResult();
            }
            catch (SqliteException e)
            {
                throw OleDbException.From(e);
            }
        }

        public override void Close()
        {
            _reader.Close();
            _command.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return _reader.FieldCount; } }
        public override bool HasRows { get { return _reader.HasRows; } }
        public override bool IsClosed { get { return _reader.IsClosed; } }
        public override int RecordsAffected { get { return _reader.RecordsAffected; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override string GetName(int ordinal) { return _reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _reader.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return _reader.GetDataTypeName(ordinal); }
        public override bool IsDBNull(int ordinal) { return _reader.IsDBNull(ordinal); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        /// <summary>
        /// The typed getters here convert the Jet-typed value with Convert or a cast, so a SHORT
        /// column read with GetInt32 still gives its number. The OleDb provider's typed getters
        /// throw InvalidCastException when the column's type is not the one asked for.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return (DateTime)GetValue(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return (string)GetValue(ordinal); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            byte[] data = (byte[])GetValue(ordinal);
            if (buffer == null)
                return data.Length;
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string data = GetString(ordinal);
            if (buffer == null)
                return data.Length;
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }
    }
}
