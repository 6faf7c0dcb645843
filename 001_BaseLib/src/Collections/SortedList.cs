/*
 * Keeps items in the order that a caller-supplied delegate gives to a key, which subclasses
 * extract with GetComparableValue. Searches go through CollectionsHealper.FindItem. It reads the
 * list back through the ISortedList members GetElement and NumOfElements and returns the run of
 * items sharing a key, together with the run's first index. Add appends when the new key does not
 * sort before the last item and otherwise inserts where FindItem says, so equal keys stay next to
 * each other. The IList members that take an index cannot break the order: Insert ignores the
 * index, the indexer setter throws, and RemoveAt only deletes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Base_Lib.ExceptionHandling;

namespace Base_Lib.Collections
{
    /// <summary>
    /// Subclasses supply only GetComparableValue; equal keys may appear more than once.
    /// </summary>
    public abstract class SortedList<ItemsType, ComparableValueType> : ISortedList<ItemsType, ComparableValueType>, IList<ItemsType>
    {
        protected List<ItemsType> _sortedElements;
        private CompareValues<ComparableValueType> _compareValuesDelegate;

        public abstract ComparableValueType GetComparableValue(ItemsType itemValue);

        /// <summary>
        /// Default starting capacity of 100 items.
        /// </summary>
        public SortedList(CompareValues<ComparableValueType> compareValuesDelegate) : this(compareValuesDelegate, 100)
        {
            
        }

        public SortedList(CompareValues<ComparableValueType> compareValuesDelegate, int capacity)
        {
            _sortedElements = new List<ItemsType>(capacity);
            _compareValuesDelegate = compareValuesDelegate;
        }
        
        public int Capacity
        {
            get 
            {
                return _sortedElements.Capacity; 
            }
            set 
            {
                // Values below Count are ignored instead of passed on, since List<T> rejects a
                // capacity smaller than its count.
                if(value >= _sortedElements.Count)
                {   
                    _sortedElements.Capacity = value;
                }
            }
        }

        /// <summary>
        /// Removes every item whose key compares equal and returns whether any existed. Assumes
        /// FindItem returns the run whenever it reports an index of zero or more.
        /// </summary>
        public bool RemoveAllWithValue(ComparableValueType comparableValue)
        {
            int indexOfFirstFoundElem;

            List<ItemsType> itemsWithSortedValueOfInterest 
                = CollectionsHealper.FindItem<ItemsType, ComparableValueType>(this, 
                                                    comparableValue, 
                                                    _compareValuesDelegate, 
                                                    out indexOfFirstFoundElem);
                        
            if (indexOfFirstFoundElem >= 0)
            {
                int indexOfNextElemAfterLastFoundElem = indexOfFirstFoundElem + itemsWithSortedValueOfInterest.Count;
                int rangeLength = indexOfNextElemAfterLastFoundElem - indexOfFirstFoundElem;

                // Shifts the tail left over the run, then trims the duplicated end. Example: for
                // keys [1,2,2,3,4], removing 2 gives first index 1 and run length 2. The loop
                // copies index 3 to 1 and index 4 to 2, giving [1,3,4,3,4], and the last two are
                // removed to leave [1,3,4].
                for (int i = indexOfNextElemAfterLastFoundElem; i < _sortedElements.Count; i++)
                {
                    _sortedElements[i - rangeLength] = _sortedElements[i];
                }

                _sortedElements.RemoveRange(_sortedElements.Count - itemsWithSortedValueOfInterest.Count, 
                                            itemsWithSortedValueOfInterest.Count);

                return true;
            }

            return false; //Not found
        }


        /// <summary>
        /// The three overloads differ only in which positions FindItem also reports.
        /// </summary>
        public List<ItemsType> FindItem(ComparableValueType comparableValueToFind)
        {
            return CollectionsHealper.FindItem(this, comparableValueToFind, _compareValuesDelegate);
        }

        public List<ItemsType> FindItem(ComparableValueType comparableValueToFind, out int indexOfFirstFoundElem)
        {
            return CollectionsHealper.FindItem(this, comparableValueToFind, 
                                                _compareValuesDelegate, out indexOfFirstFoundElem);
        }
        public List<ItemsType> FindItem(ComparableValueType comparableValueToFind, 
                                        out int indexOfFirstFoundElem, out int indexAtWhichElementCanBeInserted)
        {
            return CollectionsHealper.FindItem(this, comparableValueToFind, _compareValuesDelegate, 
                                                out indexOfFirstFoundElem, out indexAtWhichElementCanBeInserted);
        }

        #region ISortedList<ItemsType,ComparableValueType> Members

        /// <summary>
        /// Gives FindItem the item and its key in one call.
        /// </summary>
        ItemsType ISortedList<ItemsType, ComparableValueType>.GetElement(int index, out ComparableValueType itemsComparableValue)
        {
            ItemsType item = _sortedElements[index];
            itemsComparableValue = GetComparableValue(item);
            return item;
        }

        int ISortedList<ItemsType, ComparableValueType>.NumOfElements
        {
            get { return _sortedElements.Count; }
        }
        #endregion

        #region IList<ItemsType> Members

        /// <summary>
        /// Finds the run with the item's key, then walks it with Equals, counting up from the run's
        /// first index. Returns -1 when the key is absent or when no item in the run is equal.
        /// </summary>
        public int IndexOf(ItemsType item)
        {
            int index = -1;
            ComparableValueType comparableValue = GetComparableValue(item);

            List<ItemsType> itemsWithSortedValueOfInterest 
                    = CollectionsHealper.FindItem(this, comparableValue, 
                                                _compareValuesDelegate, out index);


            if (itemsWithSortedValueOfInterest != null)
            {
                foreach(ItemsType currItem in itemsWithSortedValueOfInterest)
                {                        
                    if (currItem.Equals(item))
                    {
                            return index;                        
                    }
                    index++;
                }
            }

            return -1;
        }

        /// <summary>
        /// The index is ignored; the item goes to its sorted place.
        /// </summary>
        void IList<ItemsType>.Insert(int index, ItemsType item)
        {
            Add(item);
        }

        void IList<ItemsType>.RemoveAt(int index)
        {
            // Removing at any index leaves the remaining items in order.
            _sortedElements.RemoveAt(index);
        }

        public ItemsType this[int index]
        {
            get
            {
                return _sortedElements[index];
            }
            set
            {
                // Any assignment by index throws; reads go straight to the backing list.
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion
                
        #region ICollection<ItemsType> Members

        /// <summary>
        /// Appending is the fast path. Example with keys [1,3,5]: adding 7 or 5 compares the last
        /// key 5 against it, the delegate returns zero or less, and the item is appended. Adding 2
        /// gets a positive result, and the item is inserted at the index from FindItem's last out
        /// parameter.
        /// </summary>
        public void Add(ItemsType item)
        {
            int count = _sortedElements.Count;
            // An empty list needs no comparison.
            if (count == 0)
            {
                _sortedElements.Add(item);
            }
            else
            {                
                ItemsType maxItem = _sortedElements[count - 1];                            
                ComparableValueType valueToInsert = GetComparableValue(item);
                ComparableValueType maxItemValue = GetComparableValue(maxItem);
                int direction = _compareValuesDelegate(maxItemValue, valueToInsert);
				
                if (direction <= 0)
                {
                    _sortedElements.Add(item);
                }
                else
                {
                    int indexOfFirst;
                    int indexOfElemAfter = -1;

                    CollectionsHealper.FindItem(this, valueToInsert, _compareValuesDelegate,
                                                 out indexOfFirst, out indexOfElemAfter);

                    _sortedElements.Insert(indexOfElemAfter, item);
                }
            }
        }

        public void Clear()
        {
            _sortedElements.Clear();
        }

        public bool Contains(ItemsType item)
        {
            // Goes through IndexOf, so membership needs both an equal key and Equals.
            return IndexOf(item) >= 0;
        }

        public void CopyTo(ItemsType[] array, int arrayIndex)
        {
            _sortedElements.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _sortedElements.Count; }
        }

        bool ICollection<ItemsType>.IsReadOnly
        {
            // Reported through the interface only; Add, Remove and Clear still change the list.
            get { return true; }
        }

        /// <summary>
        /// Removes only the first equal item within its key run.
        /// </summary>
        public bool Remove(ItemsType item)
        {
            int itemIndex = IndexOf(item);
            if (itemIndex >= 0)
            {
                _sortedElements.RemoveAt(itemIndex);
                return true;                
            }
            else
            {
                return false; //No such item
            }
        }

        #endregion

        #region IEnumerable<ItemsType> Members

        IEnumerator<ItemsType> IEnumerable<ItemsType>.GetEnumerator()
        {
            // Enumerates in sorted order straight from the backing list.
            return _sortedElements.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _sortedElements.GetEnumerator();
        }
        #endregion
    }
}
