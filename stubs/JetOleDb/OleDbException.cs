// Stand-in for the MS Access (Jet OLE DB) engine, which Mono does not have: the data is kept in an
// SQLite file through Mono.Data.Sqlite. This file: OleDbException, OleDbError and OleDbErrorCollection,
// which carry every database error the stand-in raises (SQLite's own errors included).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbException : DbException
    {
        private readonly OleDbErrorCollection _errors;

        internal OleDbException(string message, int nativeError, Exception innerException)
            : base(message, innerException)
        {
            // Every error here gets this same fixed HResult and a single OleDbError. The OleDb
            // provider instead reports the failing call's HRESULT and can list several errors.
            HResult = unchecked((int)0x80004005);
            _errors = new OleDbErrorCollection(new OleDbError(message, nativeError));
        }

        public OleDbErrorCollection Errors
        {
            get { return _errors; }
        }

        internal static OleDbException From(SqliteException e)
        {
            return new OleDbException(e.Message, (int)e.ErrorCode, e);
        }
    }

    public sealed class OleDbError
    {
        internal OleDbError(string message, int nativeError)
        {
            Message = message;
            NativeError = nativeError;
        }

        public string Message { get; private set; }
        public int NativeError { get; private set; }
        public string Source { get { return "Microsoft JET Database Engine"; } }
        public string SQLState { get { return string.Empty; } }

        public override string ToString()
        {
            return Message;
        }
    }

    public sealed class OleDbErrorCollection : ICollection
    {
        private readonly List<OleDbError> _items = new List<OleDbError>();

        internal OleDbErrorCollection(OleDbError error)
        {
            _items.Add(error);
        }

        public OleDbError this[int index]
        {
            get { return _items[index]; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
