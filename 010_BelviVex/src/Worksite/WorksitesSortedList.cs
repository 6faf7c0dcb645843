/*
 * Keeps worksites in a SortedListWithUniqueIds ordered by name, ignoring case under the current
 * culture. Name lookups scan every item rather than using the order, and match names with the same
 * culture-based case-insensitive comparison.
 */
using System;
using System.Collections.Generic;

using Base_Lib.Collections;


namespace BelviVex.Worksite
{
    public class WorksitesSortedList : SortedListWithUniqueIds<Worksite>
    {
        public bool ContainsWorksiteWithName(string worksiteName)
        {
            return FindWorksitesByName(worksiteName).Count > 0;
        }

        public List<Worksite> FindWorksitesByName(string worksiteName)
        {
            // The index is discarded; only the matching worksites are returned.
            int indexOfFirstFoundWorksite = 0;
            return FindWorksitesByName(worksiteName, out indexOfFirstFoundWorksite);
        }

        public List<Worksite> FindWorksitesByName(string worksiteName, out int indexOfFirstFoundWorksite)
        {
            // With no match the index stays -1 and an empty list is returned; otherwise the index
            // is that of the first match.
            indexOfFirstFoundWorksite = -1;
            List<Worksite> foundWorksites = new List<Worksite>(10);

            for (int i = 0; i < this.Count; i++)
            {
                Worksite currWorksite = this.GetItemAt(i);

                if (String.Compare(worksiteName, currWorksite.WorksiteName, true) == 0)
                {
                    if (indexOfFirstFoundWorksite == -1)
                    {
                        indexOfFirstFoundWorksite = i;
                    }

                    foundWorksites.Add(currWorksite);
                }
            }

            return foundWorksites;
        }




        public WorksitesSortedList() : base(100, CompareWorksitesByName)
        {
        }

        protected static int CompareWorksitesByName(Worksite worksite1, Worksite worksite2)
        {
            // The same object compares 0 without reading names; two different worksites with equal
            // names, e.g. "North" and "north", also compare 0.
            return (object.ReferenceEquals(worksite1, worksite2)) ?
                        0 :
                        StringComparer.CurrentCultureIgnoreCase.Compare(worksite1.WorksiteName, worksite2.WorksiteName);
        }
    }
}
