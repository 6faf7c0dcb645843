/*
 * Keeps a list of IntervPlanQuest items in the order set by a PlanQuestComparer. A
 * SortedDictionary uses the same comparer instance and holds the same items as a second copy.
 * Single adds and removes update the dictionary first, then place or take the item at the matching
 * list position and raise per-item events. Bulk loads and re-sorts fill the dictionary, then
 * rebuild the whole list from its values and raise one changed event. Lookups search the list
 * itself through the ISortedList members and CollectionsHealper.FindItem, so both copies must hold
 * the same items and changes should come through this class's methods.
 */
namespace BelviVex.Intervention.BOL {
    public class IntervPlanQuestDataSourceSorted : IntervPlanQuestDataSource, Base_Lib.Collections.ISortedList<IntervPlanQuest, IntervPlanQuest> {

        public delegate void IntervPlanQuestDatasourceChangedDelegate(object sender, IntervPlanQuestDatasourceChangedEventArgs e);
        public delegate void IntervPlanQuestAddedRemovedDelegate(object sender, IntervPlanQuestEventArgs e);
        public event IntervPlanQuestDatasourceChangedDelegate IntervPlanQuestDatasourceChanged;
        public event IntervPlanQuestAddedRemovedDelegate IntervPlanQuestAdded;
        public event IntervPlanQuestAddedRemovedDelegate IntervPlanQuestRemoved;
        /// <summary>
        /// Keyed and valued by the item itself and ordered by the comparer, so two items the
        /// comparer rates equal can't both be stored; SortedDictionary.Add throws ArgumentException
        /// on the second.
        /// </summary>
        protected System.Collections.Generic.SortedDictionary<IntervPlanQuest, IntervPlanQuest> _sortedPlansQuest;
        /// <summary>
        /// Wraps the comparer in the delegate shape FindItem expects; the lambda reads the field on
        /// each call, so it follows later changes to the comparer's sort field and direction.
        /// </summary>
        protected Base_Lib.Collections.CompareValues<IntervPlanQuest> _planQuestComparerDelegate;
        protected PlanQuestComparer _planQuestComparer = null;
        protected bool _addedRemovedItemEventsEnabled = true;

        public IntervPlanQuestDataSourceSorted(bool isIntervPlansDataSource, BelviVex.Intervention.BOL.PlanQuestComparer planQuestComparer)
            : base(isIntervPlansDataSource) {
            _planQuestComparer = planQuestComparer;
            _planQuestComparerDelegate =
                (IntervPlanQuest planQuest1, IntervPlanQuest planQuest2) => {
                    return _planQuestComparer.Compare(planQuest1, planQuest2);
                };
            // The dictionary shares this comparer object, so changing its SortField or
            // SortDirection also changes how it orders keys already stored.
            _sortedPlansQuest = new System.Collections.Generic.SortedDictionary<IntervPlanQuest, IntervPlanQuest>(_planQuestComparer);
        }

        public int GetIndexOfPlanQuest(IntervPlanQuest planQuest) {
            int indexOfElement;
            return this.GetIndexOfPlanQuest(planQuest, out indexOfElement);
        }

        /// <summary>
        /// Remove and Contains treat a negative return as not found; the out value is the slot that
        /// would keep the list in order, which Add uses.
        /// </summary>
        public int GetIndexOfPlanQuest(IntervPlanQuest planQuest, out int indexAtWhichElementCanBeInserted) {
            int indexOfElement;
            // Passing this works through the explicit ISortedList members below, so the search
            // reads the list, not the dictionary.
            Base_Lib.Collections.CollectionsHealper.FindItem<IntervPlanQuest, IntervPlanQuest>(this, planQuest, _planQuestComparerDelegate, out indexOfElement, out indexAtWhichElementCanBeInserted);
            return indexOfElement;
        }

        protected PlanQuestComparer PlanQuestComparer {
            get {
                return _planQuestComparer;
            }
        }

        /// <summary>
        /// Hidden with new rather than overridden, like Add and RemoveAt, so this version runs only
        /// when called through this class's type; a call through a base-typed reference leaves the
        /// dictionary untouched.
        /// </summary>
        public new void Clear() {
            // Per-item events are off while clearing; listeners get one changed event at the end
            // instead.
            _addedRemovedItemEventsEnabled = false;
            _sortedPlansQuest.Clear();
            base.Clear();
            _addedRemovedItemEventsEnabled = true;
            RaiseIntervPlanQuestDatasourceChangedEvent();
        }
        protected void RaiseIntervPlanQuestDatasourceChangedEvent() {
            if (IntervPlanQuestDatasourceChanged != null) {
                IntervPlanQuestDatasourceChanged(this, new IntervPlanQuestDatasourceChangedEventArgs(this));
            }
        }

        public void SortPlansQuestionnaires(BelviVex.Intervention.BOL.SortFieldEnum sortField, BelviVex.Intervention.BOL.SortDirectionEnum sortDirection) {
            _planQuestComparer.SortField = sortField;
            _planQuestComparer.SortDirection = sortDirection;
            // The tree was built under the old sort settings, so it is emptied and refilled from
            // the list before its order is used.
            _sortedPlansQuest.Clear();
            foreach (IntervPlanQuest planQuest in this) {
                _sortedPlansQuest.Add(planQuest, planQuest);
            }
            RegenerateFromSortedDictionary();
        }
        private void RegenerateFromSortedDictionary() {
            // base.Clear keeps the dictionary and cannot raise this class's events, unlike
            // this.Clear.
            base.Clear();
            System.Collections.Generic.SortedDictionary<IntervPlanQuest, IntervPlanQuest>.ValueCollection planQuestSortedListValues = _sortedPlansQuest.Values;
            foreach (IntervPlanQuest planQuest in planQuestSortedListValues) {
                base.Add(planQuest);
            }
            RaiseIntervPlanQuestDatasourceChangedEvent();
        }

        /// <summary>
        /// Passing this itself works: the items are all copied into the dictionary before the
        /// rebuild clears the list.
        /// </summary>
        public void PopulateFrom(System.Collections.Generic.IList<IntervPlanQuest> plansQuestionnaires) {
            _sortedPlansQuest.Clear();
            AddRange(plansQuestionnaires);
        }
        /// <summary>
        /// Adds to whatever the dictionary already holds and rebuilds the list once, with one
        /// changed event and no per-item Added events; an item equal under the comparer to one
        /// already held throws before the rebuild.
        /// </summary>
        public void AddRange(System.Collections.Generic.IList<BelviVex.Intervention.BOL.IntervPlanQuest> plansQuestionnaires) {
            foreach (IntervPlanQuest planQuest in plansQuestionnaires) {
                _sortedPlansQuest.Add(planQuest, planQuest);
            }
            RegenerateFromSortedDictionary();
        }

        public new void Add(IntervPlanQuest planQuest) {
            // A duplicate throws here, before the list is changed.
            _sortedPlansQuest.Add(planQuest, planQuest);
            int indexAtWhichElementCanBeInserted;
            int indexAtWhichPlansQuestWasAdded = this.GetIndexOfPlanQuest(planQuest, out indexAtWhichElementCanBeInserted);
            // A slot equal to Count appends, e.g. Count 3 and slot 3; any lower slot inserts there
            // and later items shift up by one.
            if (indexAtWhichElementCanBeInserted == this.Count) {
                base.Add(planQuest);
            }
            else {
                this.Insert(indexAtWhichElementCanBeInserted, planQuest);
            }
            if (IntervPlanQuestAdded != null && _addedRemovedItemEventsEnabled) {
                IntervPlanQuestAdded(this, new IntervPlanQuestEventArgs(this, planQuest, indexAtWhichElementCanBeInserted));
            }
        }
        public bool Remove(IntervPlanQuest planQuest) {
            // Found by comparer, not by reference, so the removed item may be a different object
            // that compares equal.
            int indexAtWhichPlanQuestWasFound = this.GetIndexOfPlanQuest(planQuest);
            if (indexAtWhichPlanQuestWasFound >= 0) {
                this.RemoveAt(indexAtWhichPlanQuestWasFound);
                return true;
            }
            else {
                return false;
            }
        }
        public new void RemoveAt(int index) {
            // Read before removal so the same object can be taken out of the dictionary and
            // reported in the event with its former index.
            IntervPlanQuest planQuest = this[index];
            _sortedPlansQuest.Remove(planQuest);
            base.RemoveAt(index);
            if (IntervPlanQuestRemoved != null && _addedRemovedItemEventsEnabled) {
                IntervPlanQuestRemoved(this, new IntervPlanQuestEventArgs(this, planQuest, index));
            }
        }
        /// <summary>
        /// Call after changing a field the comparer uses. Only the two neighbours are checked; if
        /// either is now out of order, the dictionary is refilled from the list and the list is
        /// rebuilt from it, raising one changed event.
        /// </summary>
        public void OnPlanQuestSortOrderMightHaveChanged(IntervPlanQuest planQuest) {
            // The lookup is by reference (IndexOf, as IntervPlanQuest keeps Object's Equals), since the
            // item's key may no longer match its slot.
            int planQuestIndex = this.IndexOf(planQuest);
            if (planQuestIndex >= 0) {
                // For list A, B, C in comparer order, if B now sorts before A, Compare(B, A) is
                // negative and the first test triggers a rebuild; if A, B, C still hold in order,
                // nothing happens.
                if ((planQuestIndex > 0 && _planQuestComparer.Compare(planQuest, this[planQuestIndex - 1]) < 0) ||
                    (planQuestIndex < this.Count - 1 && _planQuestComparer.Compare(planQuest, this[planQuestIndex + 1]) > 0)) {
                    // PopulateFrom clears the dictionary first, which matters because the changed
                    // item sits at a tree position its new key no longer fits.
                    PopulateFrom(this);
                }
            }
        }
        public bool Contains(IntervPlanQuest planQuest) {
            return this.GetIndexOfPlanQuest(planQuest) >= 0;
        }
        /// <summary>
        /// Each item is its own comparison value, which is why the comparer compares
        /// IntervPlanQuest to IntervPlanQuest.
        /// </summary>
        IntervPlanQuest Base_Lib.Collections.ISortedList<IntervPlanQuest, IntervPlanQuest>.GetElement(int index, out IntervPlanQuest itemsComparableValue) {
            IntervPlanQuest planQuest = this[index];
            itemsComparableValue = planQuest;
            return planQuest;
        }
        int Base_Lib.Collections.ISortedList<IntervPlanQuest, IntervPlanQuest>.NumOfElements {
            get { return this.Count; }
        }

        public class IntervPlanQuestDatasourceChangedEventArgs : System.EventArgs {
            protected IntervPlanQuestDataSource _planQuestDataSource;
            public IntervPlanQuestDatasourceChangedEventArgs(IntervPlanQuestDataSource planQuestDataSource) {
                _planQuestDataSource = planQuestDataSource;
            }
            public IntervPlanQuestDataSource PlanQuestDataSource {
                get {
                    return _planQuestDataSource;
                }
            }
        }
        /// <summary>
        /// For Added the index is the slot the item was placed at; for Removed it is the position
        /// the item held before removal.
        /// </summary>
        public class IntervPlanQuestEventArgs : IntervPlanQuestDatasourceChangedEventArgs {
            protected IntervPlanQuest _planQuest;
            protected int _planQuestIndex;
            public IntervPlanQuestEventArgs(IntervPlanQuestDataSource planQuestDataSource, IntervPlanQuest planQuest, int planQuestIndex) : base(planQuestDataSource) {
                _planQuest = planQuest;
                _planQuestIndex = planQuestIndex;
            }
            public IntervPlanQuest PlanQuest {
                get {
                    return _planQuest;
                }
            }
            public int PlanQuestIndex {
                get {
                    return _planQuestIndex;
                }
            }
        }
    }
} //namespace
