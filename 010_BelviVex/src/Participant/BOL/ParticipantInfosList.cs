/*
 * Keeps participants in a list ordered by company ID, optionally mirrored by a dictionary keyed on
 * Id_Spirola for direct lookup. When all IDs are numeric, ordering and searches use
 * Id_Company_Numeric and CompareNumericIds; otherwise they use ParticipantsComparer on whole
 * participants. Searches go through CollectionsHealper.FindItem, which reads elements through the
 * two ISortedList implementations near the end of the class. Adds and removes touch both the list
 * and, when present, the dictionary; the list-interface Add and Insert do not sort, so callers
 * must supply items in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Base_Lib.Collections;


namespace BelviVex.Participant.BOL
{
    /// <summary>
    /// ParticipantInfo here is the generic element type, constrained to ParticipantInfoBasic; the
    /// two ISortedList views let CollectionsHealper search either by numeric ID or by whole
    /// participant.
    /// </summary>
    public class ParticipantInfosList<ParticipantInfo> : IParticipantInfosCollection, IList<ParticipantInfoBasic>, ISortedList<ParticipantInfo, long>, ISortedList<ParticipantInfo, ParticipantInfoBasic>
        where ParticipantInfo : ParticipantInfoBasic
    {
        public bool AllIDsAreNumeric { get { return _allIDsAreNumeric; } }


        public ParticipantInfosList(bool allowQuickRetrevalBySpirolaId, int capacity, bool allIDsAreNumeric)
        {
            _allIDsAreNumeric = allIDsAreNumeric;
            // The list's initial capacity comes from the argument, while the Capacity property
            // starts at INITIAL_CAPACITY until it is set.
            _listOfParticipants = new List<ParticipantInfo>(capacity);

            if (allowQuickRetrevalBySpirolaId)
            {
                // Without quick retrieval the dictionary stays null, and lookups by Id_Spirola,
                // Contains and the capacity rebuild fall back to list-based paths or skip the
                // dictionary.
                _participantsDictionary = new Dictionary<long, ParticipantInfo>(capacity);
            }
        }

        public ParticipantInfo this[int index] { get { return _listOfParticipants[index]; } }


        public List<ParticipantInfo> FindParticipantInfosWithId(string partId_Company, bool returnOnlyFirstPart, out int indexOfFirstParticipant)
        {
            List<ParticipantInfo> foundParticipants = null;
            indexOfFirstParticipant = -1;

            if (_allIDsAreNumeric)
            {
                long numericPartId;
                // If the text does not parse as a long, no search runs and the method returns an
                // empty list with index -1; for example "12A" finds nothing.
                if (long.TryParse(partId_Company, out numericPartId))
                    foundParticipants = CollectionsHealper.FindItem<ParticipantInfo, long>(this, numericPartId, this.CompareNumericIds, out indexOfFirstParticipant);
            }
            else
            {
                // _partInfoKey is reused as the search key: only its company ID is changed before
                // each comparison-based search, so no new participant is built per call.
                _partInfoKey.Id_Company = partId_Company;
                foundParticipants =  CollectionsHealper.FindItem<ParticipantInfo, ParticipantInfoBasic>(this, _partInfoKey, ParticipantsComparer.Comparer.Compare, out indexOfFirstParticipant);
            }

            // A null result becomes an empty list; with returnOnlyFirstPart, extra matches are
            // removed, e.g. three matches shrink to one, the first.
            if (foundParticipants == null || (returnOnlyFirstPart && foundParticipants.Count > 1))
            {
                if (foundParticipants == null)
                {
                    foundParticipants = new List<ParticipantInfo>(0);
                }
                else
                {
                    foundParticipants.RemoveRange(1, foundParticipants.Count - 1);
                    foundParticipants.Capacity = 1;
                }
            }

            return foundParticipants;
        }

        public IList<ParticipantInfoBasic> FindParticipantInfosWithId(string partId_Company, out int indexOfFirstParticipant)
        {
            List<ParticipantInfoBasic> foundParticipants = null;
            // The called overload never returns null, so this always produces a list, copied into
            // the base type for interface callers.
            List<ParticipantInfo> genericFoundParticipants = FindParticipantInfosWithId(partId_Company, false, out indexOfFirstParticipant);
            if (genericFoundParticipants != null)
            {
                foundParticipants = new List<ParticipantInfoBasic>(genericFoundParticipants.Count);
                foreach (ParticipantInfo info in genericFoundParticipants)
                {
                    foundParticipants.Add(info);
                }
            }

            return foundParticipants;
        }

        public ParticipantInfoBasic FindFirstParticipantInfoWithId(string partId_Company, out int indexOfParticipant)
        {
            List<ParticipantInfo> foundParticipants = FindParticipantInfosWithId(partId_Company, true, out indexOfParticipant);
            // default(ParticipantInfo) is null because the type parameter is a class type, so no
            // match gives null.
            ParticipantInfo foundParticipant = (foundParticipants.Count != 0) ? foundParticipants[0] : default(ParticipantInfo);
            return foundParticipant;
        }

        public int IndexOf(ParticipantInfoBasic participantInfo)
        {
            int firstSimilarParticipantIndex;

            // Matches on company ID are expected to lie next to each other from the first index,
            // as the sorted order gives, so the position is counted up from there.
            IEnumerable<ParticipantInfoBasic> participantsWithSameId = FindParticipantInfosWithId(participantInfo.Id_Company, out firstSimilarParticipantIndex);
            
            if (firstSimilarParticipantIndex < 0)
                return -1;
            
            // Example: the first match is at 5 and the target is the second match, so the result
            // is 6.
            int partIndex = firstSimilarParticipantIndex;
            foreach (ParticipantInfoBasic info in participantsWithSameId)
            {
                // Compared by reference, so a different object with the same IDs is not found.
                if (object.ReferenceEquals(participantInfo, info))
                {
                    return partIndex;
                }
                partIndex++;
            }

            return -1;
        }

        public bool Contains(ParticipantInfoBasic participantInfo)
        {
            // With the dictionary, presence is judged by Id_Spirola alone; without it, the exact
            // object must be in the list by reference.
            if (_participantsDictionary != null)
                return _participantsDictionary.ContainsKey(participantInfo.Id_Spirola);
            else
            {
                return (IndexOf(participantInfo) >= 0);
            }
        }




        #region capacity and size
        
        public int Count { get { return _listOfParticipants.Count; } }

        public int Capacity
        {
            get
            {
                // Returns the last accepted value, not the list's own capacity.
                return _capacity;
            }
            set
            {
                // Values not above Count are ignored, e.g. setting 0 on an empty list leaves the
                // capacity unchanged.
                if (value > this.Count)
                {
                    _capacity = value;

                    if (_participantsDictionary != null)
                    {
                        // Must rebuild the _participantsDictionary with the new capacity
                        List<ParticipantInfo> existingParticipants = new List<ParticipantInfo>(this.Count);
                        // Values are collected first because the dictionary being enumerated is
                        // replaced next.
                        foreach (KeyValuePair<long, ParticipantInfo> participantKeyValue in _participantsDictionary)
                        {
                            existingParticipants.Add(participantKeyValue.Value);
                        }

                        _participantsDictionary = new Dictionary<long, ParticipantInfo>(_capacity);
                        foreach (ParticipantInfo part in existingParticipants)
                        {
                            _participantsDictionary.Add(part.Id_Spirola, part);
                        }
                    }

                    _listOfParticipants.Capacity = _capacity;
                }
            }
        }

        public void TrimExess()
        {
            _listOfParticipants.TrimExcess();
            // Dictionary does not have a TrimExess method. However, since no IDs will be added at this point, its previously set capacity is enough.
        }

        #endregion

        
        public int CompareNumericIds(long x, long y)
        {
            // Maps the sign of the difference to -1, 0 or 1; e.g. 7 and 3 give 1.
            long diff = x - y;
            return (diff > 0) ? 1 : ((diff < 0) ? -1 : 0);
        }

        public void AddSorted(ParticipantInfo participantInfo)
        {
            if (_participantsDictionary != null)
            {
                // Dictionary.Add throws on a duplicate Id_Spirola before the list is touched, so a
                // duplicate leaves the list unchanged.
                _participantsDictionary.Add(participantInfo.Id_Spirola, participantInfo);
            }

            int missedIndex, insertionIndex;

            if (_listOfParticipants.Count > 0)
            {
                if (this._allIDsAreNumeric)
                {
                    long partId = participantInfo.Id_Company_Numeric;
                    // Fast path: an ID not below the last one is appended without a search, so
                    // equal IDs keep arrival order at the end; e.g. with 10, 20, 30, adding 30 or
                    // 40 appends, while 15 is searched.
                    if (partId >= _listOfParticipants[_listOfParticipants.Count - 1].Id_Company_Numeric)
                    {
                        _listOfParticipants.Add(participantInfo);
                        return;
                    }

                    // Only insertionIndex is used; the search supplies where the new item belongs
                    // in the sorted list.
                    CollectionsHealper.FindItem<ParticipantInfo, long>(this, participantInfo.Id_Company_Numeric, this.CompareNumericIds, out missedIndex, out insertionIndex);
                }
                else
                {
                    // Same append shortcut, comparing whole participants with
                    // ParticipantsComparer.
                    if (ParticipantsComparer.Comparer.Compare(participantInfo, (ParticipantInfoBasic)_listOfParticipants[_listOfParticipants.Count - 1]) >= 0)
                    {
                        _listOfParticipants.Add(participantInfo);
                        return;
                    }

                    CollectionsHealper.FindItem<ParticipantInfo, ParticipantInfoBasic>(this, participantInfo, ParticipantsComparer.Comparer.Compare, out missedIndex, out insertionIndex);
                }

                _listOfParticipants.Insert(insertionIndex, participantInfo);
            }
            else
            {
                _listOfParticipants.Add(participantInfo);
            }
        }

        public bool Remove(ParticipantInfo participantInfo)
        {
            // The dictionary is checked first; the list removal uses List.Remove, which matches by
            // Equals.
            if (_participantsDictionary != null)
            {
                if (!_participantsDictionary.Remove(participantInfo.Id_Spirola))
                {
                    // participantInfo wasn't there
                    return false;
                }
            }

            return _listOfParticipants.Remove(participantInfo);
        }

        public void Clear()
        {
            if (_participantsDictionary != null)
            {
                _participantsDictionary.Clear();
            }
                
            _listOfParticipants.Clear();
            // Count is now 0, so this always resets the capacity to INITIAL_CAPACITY.
            this.Capacity = ParticipantInfosList<ParticipantInfo>.INITIAL_CAPACITY;
        }  

        public ParticipantInfoBasic FindParticipantBySpirolaId(long participantSpirolaId)
        {
            // Dictionary lookup when present, otherwise a linear scan of the list; both give null
            // when no participant has the ID.
            if (_participantsDictionary != null)
            {
                ParticipantInfo participant = default(ParticipantInfo);
                if (_participantsDictionary.TryGetValue(participantSpirolaId, out participant))
                {
                    return participant;
                }
            }
            else
            {
                foreach (ParticipantInfo part in _listOfParticipants)
                {
                    if (part.Id_Spirola == participantSpirolaId)
                        return part;
                }
            }

            return null;
        }

        /// <summary>
        /// The input must already be in order, as items are appended without sorting.
        /// </summary>
        public void PopulateFromSortedParticipants(ICollection<ParticipantInfo> sortedParticipantInfos)
        {
            this.Clear();
            // After Clear this sets the capacity to the input size; for an empty input 0 is
            // ignored and the capacity stays at INITIAL_CAPACITY.
            this.Capacity = sortedParticipantInfos.Count;
            
            // Viewed through IList so the explicit ICollection Add is reached, which appends and
            // fills the dictionary.
            IList<ParticipantInfoBasic> copiedParts = this;
            foreach (ParticipantInfo part in sortedParticipantInfos)
            {   copiedParts.Add(part);  }
        }

        /// <summary>
        /// Copies the current ParticipantInfosList to 'copiedParticipantInfos' (that will be cleared and then populated with copies of all participants).
        /// </summary>
        /// <param name="copiedParticipantInfos">ParticipantInfosList that will be populated with copies </param>
        public void CopyTo(IParticipantInfosCollection copiedParticipantInfos)
        {
            copiedParticipantInfos.Clear();
            copiedParticipantInfos.Capacity = this.Count;

            ParticipantInfo currParticipant;
            ParticipantInfoBasic copiedParticipant;
            foreach (ParticipantInfoBasic participantInfo in this)
            {
                currParticipant = (ParticipantInfo)participantInfo;

                // Copies are plain ParticipantInfoBasic objects, so the target must accept that
                // type; a list typed to a derived participant would fail its cast in AddSorted.
                copiedParticipant = new ParticipantInfoBasic(currParticipant.Id_Company, currParticipant.Id_Spirola);
                copiedParticipant.CopyParticipantInfoFrom(currParticipant);

                // The source is in order, so when the target orders the same way each add takes
                // the append shortcut.
                copiedParticipantInfos.AddSorted(copiedParticipant);
            }
        }





        #region IParticipantInfosCollection Members

        public void AddSorted(ParticipantInfoBasic participantInfo)
        {
            // Throws InvalidCastException for a participant not of the element type.
            AddSorted((ParticipantInfo)participantInfo);
        }

        public bool Remove(ParticipantInfoBasic participantInfo)
        {
            return Remove((ParticipantInfo)participantInfo);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<ParticipantInfoBasic> GetEnumerator()
        {
            foreach (ParticipantInfo participantInfo in _listOfParticipants)
            {
                yield return participantInfo;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region ICollection<ParticipantInfoBasic> Members

        /// <summary>
        /// Appends without sorting and adds to the dictionary, so callers must add in order and
        /// with unique Id_Spirola values.
        /// </summary>
        void ICollection<ParticipantInfoBasic>.Add(ParticipantInfoBasic participantInfo)
        {
            ParticipantInfo genericParticipant = (ParticipantInfo)participantInfo;
            if (_participantsDictionary != null)
            {
                _participantsDictionary.Add(participantInfo.Id_Spirola, genericParticipant);
            }

            _listOfParticipants.Add(genericParticipant);
        }

        #endregion

        #region IList<ParticipantInfoBasic> Members

        /// <summary>
        /// Inserts at the caller's index without checking order; the caller keeps the list sorted.
        /// </summary>
        void IList<ParticipantInfoBasic>.Insert(int index, ParticipantInfoBasic participantInfo)
        {
            ParticipantInfo genericParticipant = (ParticipantInfo)participantInfo;

            if (_participantsDictionary != null)
            {
                _participantsDictionary.Add(participantInfo.Id_Spirola, genericParticipant);
            }

            _listOfParticipants.Insert(index, genericParticipant);
        }

        void IList<ParticipantInfoBasic>.RemoveAt(int index)
        {
            // The item is read before removal so its Id_Spirola can then be removed from the
            // dictionary.
            ParticipantInfo participantInfo = _listOfParticipants[index];
            _listOfParticipants.RemoveAt(index);
            if (_participantsDictionary != null)
                _participantsDictionary.Remove(participantInfo.Id_Spirola);
        }

        ParticipantInfoBasic IList<ParticipantInfoBasic>.this[int index]
        {
            get
            {
                return (ParticipantInfoBasic)_listOfParticipants[index];
            }
            set
            {
                // Replacing by index is refused, so the list changes only through members that
                // also update the dictionary.
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection<ParticipantInfoBasic> Members


        /// <summary>
        /// Copies references, not clones, in sorted order; the array needs Count free slots from
        /// arrayIndex.
        /// </summary>
        public void CopyTo(ParticipantInfoBasic[] array, int arrayIndex)
        {
            int index = arrayIndex;
            ParticipantInfo currParticipant;
            foreach (ParticipantInfoBasic participantInfo in this)
            {
                currParticipant = (ParticipantInfo)participantInfo;
                array[index] = (ParticipantInfoBasic)currParticipant;
                index++;
            }
        }

        bool ICollection<ParticipantInfoBasic>.IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region ISortedList<ParticipantInfo,long> Members

        ParticipantInfo ISortedList<ParticipantInfo, long>.GetElement(int index, out long itemsComparableValue)
        {
            ParticipantInfo participantInfo = _listOfParticipants[index];

            // In numeric mode the comparable value is Id_Company_Numeric; otherwise every element
            // reports Int64.MinValue, and searches use the other ISortedList view.
            if (_allIDsAreNumeric)
            {
                itemsComparableValue = participantInfo.Id_Company_Numeric;
            }
            else
            {
                itemsComparableValue = Int64.MinValue;
            }

            return participantInfo;
        }

        int ISortedList<ParticipantInfo, long>.NumOfElements
        {
            get { return _listOfParticipants.Count; }
        }

        #endregion

        #region ISortedList<ParticipantInfo,ParticipantInfoBasic> Members

        ParticipantInfo ISortedList<ParticipantInfo, ParticipantInfoBasic>.GetElement(int index, out ParticipantInfoBasic itemsComparableValue)
        {
            ParticipantInfo participantInfo = _listOfParticipants[index];
            // The participant itself is the comparable value, ordered by ParticipantsComparer.
            itemsComparableValue = participantInfo;
            return participantInfo;
        }

        int ISortedList<ParticipantInfo, ParticipantInfoBasic>.NumOfElements
        {
            get { return _listOfParticipants.Count; }
        }

        #endregion



        protected const int INITIAL_CAPACITY = 10000;
        
        /// <summary>
        /// Null unless quick retrieval by Id_Spirola was requested in the constructor.
        /// </summary>
        protected Dictionary<long, ParticipantInfo> _participantsDictionary;
        protected List<ParticipantInfo> _listOfParticipants;
        
        protected bool _allIDsAreNumeric = false;
        protected int _capacity = ParticipantInfosList<ParticipantInfo>.INITIAL_CAPACITY;

        /// <summary>
        /// Reused search key for text IDs; its company ID is overwritten by each search.
        /// </summary>
        private ParticipantInfoBasic _partInfoKey = new ParticipantInfoBasic("0");
    }
}
