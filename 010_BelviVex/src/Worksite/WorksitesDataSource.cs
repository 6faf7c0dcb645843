/*
 * Exposes the worksites in Worksite.Worksites as a non-generic IList, optionally with an empty
 * worksite in front at position 0. It holds no items itself: Count, the indexer, IndexOf, Contains
 * and enumeration read Worksite.Worksites each time and shift indices by one when the empty entry
 * is included. Add, Clear, Insert, Remove and RemoveAt throw, and the indexer setter and CopyTo do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;


namespace BelviVex.Worksite
{
    public class WorksitesDataSource : IList
    {
        public WorksitesDataSource(bool includesEmptyWorksite)
        {
            _includesEmptyWorksite = includesEmptyWorksite;
        }

        public bool IncludesEmptyWorksite { get { return _includesEmptyWorksite; } }

        public int Add(object value)
        {
            throw new Exception("Method: Add(object value) is not implemented in WorksitesDataSource.");
        }

        public void Clear()
        {
            throw new Exception("Method: Clear() is not implemented in WorksitesDataSource.");
        }

        public bool Contains(object value)
        {
            // Casting throws InvalidCastException for values that are not Worksite; matching is by
            // WorksiteId.
            Worksite worksite = (Worksite)value;
            if (this.IncludesEmptyWorksite)
                return worksite.IsNullWorksie ? true : Worksite.Worksites.Contains(worksite.WorksiteId);

            return Worksite.Worksites.Contains(worksite.WorksiteId);
        }

        public int IndexOf(object value)
        {
            Worksite worksite = (Worksite) value;
            if (this.IncludesEmptyWorksite)
            {
                if (worksite.IsNullWorksie)
                    return 0;

                int index = Worksite.Worksites.IndexOf(worksite.WorksiteId);
                // Shifted by one for the empty entry: a worksite at 2 in Worksites gives 3, and a
                // miss stays negative.
                return (index < 0) ? index : index + 1;
            }
            else
            {
                return Worksite.Worksites.IndexOf(worksite.WorksiteId);
            }
        }

        public void Insert(int index, object value)
        {
            throw new Exception("Method: Insert(int index, object value) is not implemented in WorksitesDataSource.");
        }

        public bool IsFixedSize { get { return false; } }
        public bool IsReadOnly { get { return false; } }

        public void Remove(object value)
        {
            throw new Exception("Method: Remove(object value) is not implemented in WorksitesDataSource.");
        }

        public void RemoveAt(int index)
        {
            throw new Exception("Method: RemoveAt(int index) is not implemented in WorksitesDataSource.");
        }

        public object this[int index]
        {
            get
            {
                if (this.IncludesEmptyWorksite)
                    return (index == 0) ? _nullWorksite : (object) Worksite.Worksites.GetItemAt(index - 1);

                return Worksite.Worksites.GetItemAt(index);
            }
            set
            {
            }
        }

        public void CopyTo(Array array, int index) { }

        public int Count
        {
            get
            {
                return (this.IncludesEmptyWorksite) ? Worksite.Worksites.Count + 1 : Worksite.Worksites.Count;
                 
            }
        }

        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public IEnumerator GetEnumerator()
        {
            int endIndex = (Worksite.Worksites.Count);
            // Starting at -1 yields the empty worksite first; with two worksites, indices -1, 0
            // and 1 give three items, matching Count.
            for (int i = this.IncludesEmptyWorksite ? -1 : 0; i < endIndex; i++)
            {
                yield return (i >= 0) ?
                                Worksite.Worksites.GetItemAt(i) :
                                _nullWorksite;
            }
        }




        protected bool _includesEmptyWorksite = false;
        /// <summary>
        /// One static empty worksite with ID 0 and empty strings, shared by all instances.
        /// </summary>
        protected static Worksite _nullWorksite = new Worksite(0, "", ""); 
    }
}
