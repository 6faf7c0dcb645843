using System;
using System.Collections;
using System.Collections.Generic;

namespace Base_Lib.Collections
{
    /// <summary>
    /// A list of items implementing the IObjectWithId interface, that the items are unique according to their id (2 items with the same id are considered to be the same).
    /// The internal SortedList inside the class compares and sorted by the comparer function supplied.
    /// When two items compared by the supplied comparer are equal, the one with the smaller id is considered smaller.
    /// </summary>
    public class SortedListWithUniqueIds<T> : IEnumerable<T> where T : class, IObjectWithId
    {
        public delegate int CompareSortedElements(T x, T y);

        #region ItemsComparer class

        /// <summary>
        /// Orders items by the caller's comparison, and falls back to the id when that comparison
        /// gives 0, so two different ids never compare equal and both can be keys in the
        /// SortedList.
        /// </summary>
        protected class ItemsComparer : IComparer<T>
        {
            protected CompareSortedElements _compareElementsOriginal;
            public ItemsComparer(CompareSortedElements compareElementsOriginal)
            {
                _compareElementsOriginal = compareElementsOriginal;
            }

            public int Compare(T x, T y)
            {
                //no check for reference match is needed because the sortedList class knows how to check that
                if (x.Id != y.Id)
                {
                    int comparationResult = _compareElementsOriginal(x, y);
                    if (comparationResult != 0)
                        return comparationResult;
                    else
                        return x.Id < y.Id ? -1 : 1; // this last comparison sorts uniquely the rest of the elements
                }
                else
                {
                    return 0; //x==y
                }
            }
        }

        #endregion

        protected IComparer<T> _soringComparer;
        public IComparer<T> SoringComparer
        {
            get { return _soringComparer; }
        }

        /// <summary>
        /// The dictionary gives lookup by id; it and the sorted list must always hold the same
        /// items, so every change updates both.
        /// </summary>
        protected Dictionary<long, T> _items;
        protected System.Collections.Generic.SortedList<T, T> _sortedItems;

        public SortedListWithUniqueIds(int capacity, CompareSortedElements compareSortedElements)
        {
            _soringComparer = new ItemsComparer(compareSortedElements);

            _items = new Dictionary<long, T>(capacity);
            _sortedItems = new System.Collections.Generic.SortedList<T, T>(_soringComparer);
            _sortedItems.Capacity = capacity;
        }

        public int Count
        {
            get { return _sortedItems.Count; }
        }

        /// <summary>
        /// Never shrinks below the current count; the dictionary is rebuilt only so that it gets
        /// the new capacity.
        /// </summary>
        public void SetCapacity(int capacity)
        {
            if (capacity <= _sortedItems.Count)
                return;

            _sortedItems.Capacity = capacity;

            _items = new Dictionary<long, T>(capacity);
            foreach (var val in _sortedItems.Values)
            {
                _items.Add(val.Id, val);
            }
        }

        public void Clear()
        {
            _items.Clear();
            _sortedItems.Clear();
        }

        /// <summary>
        /// Gives null for an index out of range instead of throwing.
        /// </summary>
        public T GetItemAt(int index)
        {
            try
            {
                return _sortedItems.Values[index];
            }
            catch
            {
                return default(T);
            }
        }

        public T TryGetValue(long itemId)
        {
            T val;
            if (_items.TryGetValue(itemId, out val))
            {
                return val;
            }
            else
            {
                return null;
            }
        }

        public int IndexOf(long itemId)
        {
            T item = TryGetValue(itemId);
            if (item != null)
            {
                return _sortedItems.IndexOfKey(item);
            }
            else
            {
                return -1;
            }
        }

        public bool Contains(long itemId)
        {
            return (TryGetValue(itemId) != null);
        }

        /// <summary>
        /// A duplicate id throws in the dictionary before the sorted list is touched, so the two
        /// stay in step.
        /// </summary>
        public void Add(T item)
        {
            _items.Add(item.Id, item);
            _sortedItems.Add(item, item);
        }

        public bool Remove(long itemId)
        {
            int itemIndex = IndexOf(itemId);
            if (itemIndex >= 0)
            {
                RemoveAt(itemIndex);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The item is read before the removal so its id is still known for the dictionary.
        /// </summary>
        public void RemoveAt(int index)
        {
            T item = _sortedItems.Values[index];
            _items.Remove(item.Id);
            _sortedItems.RemoveAt(index);
        }        
       
        #region IEnumerable<Item> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this._sortedItems.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._sortedItems.Values.GetEnumerator();
        }

        #endregion
    }
}
