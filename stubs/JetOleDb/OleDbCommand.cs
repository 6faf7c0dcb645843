// Stand-in for the MS Access (Jet OLE DB) engine, which Mono does not have: the data is kept in an
// SQLite file through Mono.Data.Sqlite. This file: OleDbCommand (runs the Jet SQL turned into SQLite's
// by JetSql; parameters are bound by position, as Jet does, whatever their names), OleDbParameter,
// OleDbParameterCollection and OleDbTransaction. SQLite errors come out as OleDbException.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        private OleDbConnection _connection;
        private OleDbTransaction _transaction;
        private readonly OleDbParameterCollection _parameters = new OleDbParameterCollection();

        public OleDbCommand()
            : this(null, null)
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            _connection = connection;
            CommandType = CommandType.Text;
            CommandTimeout = 30;
            UpdatedRowSource = UpdateRowSource.Both;
        }

        public override string CommandText { get; set; }
        /// <summary>
        /// The timeout is only stored and never given to the SQLite command, whereas the real
        /// OleDbCommand applies it to execution.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OleDbConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (OleDbConnection)value; }
        }

        public new OleDbParameterCollection Parameters
        {
            get { return _parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        public new OleDbTransaction Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (OleDbTransaction)value; }
        }

        /// <summary>
        /// Does nothing in this stub, whereas the real OleDbCommand tries to cancel the command
        /// that is running.
        /// </summary>
        public override void Cancel()
        {
        }

        /// <summary>
        /// Does nothing in this stub, whereas the real OleDbCommand prepares the command on the
        /// data source.
        /// </summary>
        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new OleDbParameter();
        }

        private SqliteCommand CreateSqliteCommand()
        {
            if (_connection == null || _connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            int placeholders;
            string sql = JetSql.Translate(CommandText ?? string.Empty, out placeholders);
            if (placeholders > _parameters.Count)
                throw new OleDbException("No value given for one or more required parameters.", 0, null);
            SqliteCommand cmd = _connection.Sqlite.CreateCommand();
            cmd.CommandText = sql;
            // With no transaction set, the command just runs, even while the connection has a
            // transaction pending; the real OleDbCommand throws InvalidOperationException in that
            // case.
            if (_transaction != null)
                cmd.Transaction = _transaction.Sqlite;
            foreach (OleDbParameter parameter in _parameters)
                cmd.Parameters.Add(new SqliteParameter { Value = JetSql.ToSqlite(parameter.Value) });
            return cmd;
        }

        public override int ExecuteNonQuery()
        {
            try
            {
                using (SqliteCommand cmd = CreateSqliteCommand())
                    return JetSql.TryAlterConstraint(cmd.Connection, CommandText) ? 0 : cmd.ExecuteNonQuery();
            }
            catch (SqliteException e)
            {
                throw OleDbException.From(e);
            }
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public new OleDbDataReader ExecuteReader()
        {
            return (OleDbDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            SqliteCommand cmd = CreateSqliteCommand();
            try
            {
                return new OleDbDataReader(cmd, cmd.ExecuteReader(behavior));
            }
            catch (SqliteException e)
            {
                cmd.Dispose();
                throw OleDbException.From(e);
            }
        }
    }

    public sealed class OleDbParameter : DbParameter
    {
        private string _parameterName = string.Empty;
        private string _sourceColumn = string.Empty;

        public OleDbParameter()
        {
            Direction = ParameterDirection.Input;
            SourceVersion = DataRowVersion.Current;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override int Size { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        public override string ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value ?? string.Empty; }
        }

        public override string SourceColumn
        {
            get { return _sourceColumn; }
            set { _sourceColumn = value ?? string.Empty; }
        }

        public override void ResetDbType()
        {
            DbType = DbType.AnsiString;
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> _items = new List<OleDbParameter>();

        public override int Count
        {
            get { return _items.Count; }
        }

        public override object SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }

        public override int Add(object value)
        {
            _items.Add((OleDbParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override void Clear()
        {
            _items.Clear();
        }

        public override bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        protected override DbParameter GetParameter(int index)
        {
            return _items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            // An unknown name gives index -1 here, so List throws ArgumentOutOfRangeException,
            // whereas the real OleDbParameterCollection throws IndexOutOfRangeException.
            return _items[IndexOf(parameterName)];
        }

        public override int IndexOf(object value)
        {
            return _items.IndexOf(value as OleDbParameter);
        }

        public override int IndexOf(string parameterName)
        {
            return _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value)
        {
            _items.Insert(index, (OleDbParameter)value);
        }

        public override void Remove(object value)
        {
            _items.Remove((OleDbParameter)value);
        }

        public override void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            _items.RemoveAt(IndexOf(parameterName));
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _items[index] = (OleDbParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            _items[IndexOf(parameterName)] = (OleDbParameter)value;
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection _connection;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction sqlite)
        {
            _connection = connection;
            Sqlite = sqlite;
        }

        internal SqliteTransaction Sqlite { get; private set; }

        public new OleDbConnection Connection
        {
            get { return _connection; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return IsolationLevel.ReadCommitted; }
        }

        public override void Commit()
        {
            try
            {
                Sqlite.Commit();
            }
            catch (SqliteException e)
            {
                throw OleDbException.From(e);
            }
        }

        public override void Rollback()
        {
            try
            {
                Sqlite.Rollback();
            }
            catch (SqliteException e)
            {
                throw OleDbException.From(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Sqlite.Dispose();
            base.Dispose(disposing);
        }
    }
}
