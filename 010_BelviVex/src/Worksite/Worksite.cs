/*
 * Holds a worksite's id, name and description, plus a static sorted list shared by all instances.
 * A new worksite is marked by an id of -1 and receives a generated id. The setters trim text and
 * turn null into an empty string.
 */
using System;

using Base_Lib;
using Base_Lib.Collections;


using Settings = BelviVex.Settings.Settings;

namespace BelviVex.Worksite {
	public class Worksite : IObjectWithId{
		#region << Constructor(s) >>
		public Worksite() : this(-1, null, null) {
		}

		public Worksite(long worksiteId, string worksiteName, string worksiteDescription) {
			// An id of -1 marks a new worksite: Worksite() passes -1 and the instance receives
			// HelperFunctions.GenerateID(). Any other value, including 0, is kept as given.
			if (worksiteId == -1)
				_worksiteId = HelperFunctions.GenerateID();
			else
				_worksiteId = worksiteId;

			WorksiteName = worksiteName;
			WorksiteDescription = worksiteDescription;
		}

		/// <summary>
		/// The id is copied as well, so this instance takes on the other worksite's identity and
		/// not just its text.
		/// </summary>
		public void CopyFrom(Worksite worksite) {
			_worksiteId = worksite.WorksiteId;
			_worksiteName = worksite.WorksiteName;
			_worksiteDescription = worksite.WorksiteDescription;
		}
		#endregion

		#region << Public Properties >>
		public long WorksiteId {
			get { return _worksiteId; }
		}

		public string WorksiteName {
			get { return _worksiteName; }
			set {
				// For example, "  North  " is stored as "North", and null is stored as an empty
				// string.
				_worksiteName = (value == null ? string.Empty : value.Trim());
			}
		}

		public string WorksiteDescription {
			get { return _worksiteDescription; }
			set {
				_worksiteDescription = (value == null ? string.Empty : value.Trim());
			}
		}
		#endregion

		#region << Public Methods >>
		public override string ToString() {
			return WorksiteName;
		}
		#endregion

		#region << Public Readonly Properties >>
		public bool IsNullWorksie {
			get {
				// A name set through the setter is never null, but an empty one still makes this
				// true.
				return (WorksiteId == 0 || WorksiteName == null || WorksiteName == string.Empty);
			}
		}
		#endregion

		#region << Static Members >>
		public static WorksitesSortedList Worksites {
			get { return _worksites; }
		}


		/// <summary>
		/// Because the list is static, one list is shared by every Worksite. Nothing in this class
		/// adds entries to it.
		/// </summary>
		static protected WorksitesSortedList _worksites = new WorksitesSortedList();
		#endregion;

		#region << IObjectWithId members >>
		long IObjectWithId.Id {
			get { return _worksiteId; }
		}
		#endregion

		#region << Protected Members >>
		protected long _worksiteId;
		protected string _worksiteName;
		protected string _worksiteDescription;
		#endregion
	}
}
