using System.Collections.Generic;

using DatabaseType = Base_Lib.DB.SpirolaDBConnection.DatabaseType;

namespace Base_Lib.DB
{
	/// <summary>
	/// Validator that SpirolaDBConnection uses when a database is opened. It knows no versions and
	/// accepts every database; an application installs a subclass (InitDatabaseValidator) that
	/// fills the version lists in Init and checks the databases in CheckDBValidity.
	/// </summary>
	public class DatabaseValidatorBase
	{
		/// <summary>
		/// Version ids of the database format, oldest first; the last one is the current version.
		/// </summary>
		protected List<long> _SPIROLA_DB_VERSION_IDS = new List<long>();

		/// <summary>
		/// Last subversion of the current version, keyed by the database type id.
		/// </summary>
		protected SortedList<long, int> _lastSubversionForCurVersionOfDB = new SortedList<long, int>();

		public virtual void Init()
		{
		}

		public virtual bool CheckDBValidity(SpirolaDBConnection spirolaDBConnection,
			DatabaseType validatedDBType, ref SpirolaDBConnection.DB_Info actualDBInfo)
		{
			return true;
		}

		/// <summary>
		/// The current version id, or -1 when no version is known.
		/// </summary>
		public long GetSpirolaDBVersionId()
		{
			return _SPIROLA_DB_VERSION_IDS.Count == 0 ? -1 : _SPIROLA_DB_VERSION_IDS[_SPIROLA_DB_VERSION_IDS.Count - 1];
		}

		/// <summary>
		/// -1 when the type has no subversion, meaning that subversions are not compared.
		/// </summary>
		public int GetLastSubversionForCurVersionOfDB(DatabaseType databaseType)
		{
			int lastSubversion;
			return _lastSubversionForCurVersionOfDB.TryGetValue((long)databaseType, out lastSubversion) ? lastSubversion : -1;
		}

		/// <summary>
		/// Index of the version id in the version list, or -1 for an id that is not in it.
		/// </summary>
		public int GetDBVersionIndFromVersionId(long versionId)
		{
			return _SPIROLA_DB_VERSION_IDS.IndexOf(versionId);
		}

		/// <summary>
		/// True when the database has a later version than the current one, or the current version
		/// with a later subversion. Version ids grow with each new format.
		/// </summary>
		public bool DatabaseIsCreatedWithMoreRecentSoftware(SpirolaDBConnection.DB_Info dbInfo)
		{
			if (_SPIROLA_DB_VERSION_IDS.Count == 0)
			{
				return false;
			}
			long currVersionId = GetSpirolaDBVersionId();
			int lastSubversion = GetLastSubversionForCurVersionOfDB(dbInfo.DbType);
			return dbInfo.Db_Version > currVersionId
				|| (dbInfo.Db_Version == currVersionId && lastSubversion >= 0 && dbInfo.Db_Subversion > lastSubversion);
		}
	}
}
