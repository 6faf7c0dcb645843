/*
 * Binary-searches a list kept sorted by a comparison delegate and returns every consecutive
 * element equal to the target, or null when none matches. The two shorter overloads call the full
 * one and drop the indices it reports. The full version reports the index of the first match and
 * the index just after the last match. That second index is also where a new element with the
 * target value keeps the order. On no match the first index is -1.
 */
using System;
using System.Collections.Generic;

namespace Base_Lib.Collections
{
    public class CollectionsHealper
    {
        public static List<ItemsType> FindItem<ItemsType, ComparableValueType>(ISortedList<ItemsType, ComparableValueType> sortedArray,
                                                                               ComparableValueType comparableValueToFind,
                                                                               CompareValues<ComparableValueType> compareValuesDelegate)
        {
            int indexOfFirstFoundElem, indexAtWhichElementCanBeInserted;
            return FindItem(sortedArray, comparableValueToFind, compareValuesDelegate, 
                            out indexOfFirstFoundElem, out indexAtWhichElementCanBeInserted);
        }

        public static List<ItemsType> FindItem<ItemsType, ComparableValueType>(ISortedList<ItemsType, ComparableValueType> sortedArray,
                                                                               ComparableValueType comparableValueToFind,
                                                                               CompareValues<ComparableValueType> compareValuesDelegate,
                                                                               out int indexOfFirstFoundElem)
        {
            int indexAtWhichElementCanBeInserted;

            return FindItem(sortedArray, comparableValueToFind, compareValuesDelegate,
                            out indexOfFirstFoundElem, out indexAtWhichElementCanBeInserted);

        }

        /// <summary>
        /// Elements must be in ascending order under compareValuesDelegate, which returns negative,
        /// zero or positive. Example with values [1, 3, 3, 5] and target 3: midpoint 1 holds 3, so
        /// indMax becomes 1. The interval [0,1] then collapses to indMin 1, which matches. Items at
        /// 1 and 2 are collected, giving first index 1 and insert index 3. Target 4 narrows to
        /// indMin 3, where 5 &gt; 4, so the call returns null with insert index 3.
        /// </summary>
        public static List<ItemsType> FindItem<ItemsType, ComparableValueType>(ISortedList<ItemsType, ComparableValueType> sortedArray,
                                                                               ComparableValueType comparableValueToFind,
                                                                               CompareValues<ComparableValueType> compareValuesDelegate,
                                                                               out int indexOfFirstFoundElem,
                                                                               out int indexAtWhichElementCanBeInserted)
        {
            List<ItemsType> foundElement = null;
            //
            indexOfFirstFoundElem = -1;
            indexAtWhichElementCanBeInserted = 0;

            int numberOfElements = sortedArray.NumOfElements;
            // An empty list returns null, with insert index 0 and first index -1.
            if (numberOfElements == 0)
            {
                return null;
            }

            #region BinarySearch

            int indMin = 0, indMax = numberOfElements - 1, indM;
            
            ItemsType elemMin, elemMax;
            ComparableValueType valueMin, valueMax, valueM;
            elemMin = sortedArray.GetElement(indMin, out valueMin);
            elemMax = sortedArray.GetElement(indMax, out valueMax);

            int compValue;

            while (true)
            {
                #region HandleBoundariesOfInterval

                compValue = compareValuesDelegate(valueMax, comparableValueToFind);
                // The target is above the largest value in range, so a new element goes at the
                // end.
                if (compValue < 0)
                {
                    indexAtWhichElementCanBeInserted = sortedArray.NumOfElements;

                    return null;
                }

                compValue = compareValuesDelegate(valueMin, comparableValueToFind);
                // The target is below the smallest value in range, so a new element goes at
                // indMin.
                if (compValue > 0)
                {
                    indexAtWhichElementCanBeInserted = indMin;

                    return null;
                }

                #endregion

                // compValue still holds the comparison of valueMin from the check above. Negative
                // means keep narrowing; zero means indMin matches.
                if (compValue < 0)
                {
                    if (indMax - indMin <= 1)
                    {
                        if (indMin == indMax)
                        {
                            indexAtWhichElementCanBeInserted = indMax;

                            return null;
                        }

                        // With two adjacent indices and the lower one below the target, only the
                        // upper can match, so the next pass tests it as indMin.
                        indMin = indMax;
                        elemMin = elemMax;
                        valueMin = valueMax;
                    }
                    else
                    {
                        // A midpoint at or above the target becomes the upper bound, which keeps
                        // the leftmost equal element inside the interval.
                        indM = (indMin + indMax) >> 1;
                        sortedArray.GetElement(indM, out valueM);
                        if (compareValuesDelegate(valueM, comparableValueToFind) >= 0)
                        {
                            indMax = indM;
                            elemMax = sortedArray.GetElement(indMax, out valueMax);
                        }
                        else
                        {
                            indMin = indM;
                            elemMin = sortedArray.GetElement(indMin, out valueMin);
                        }
                    }
                }
                else
                {
                    // We have found first element - in this branch
                    // we'll look at following elements and add
                    // all of them to temporary array
                    // they are added to list till there are any
                    // elements that generate followin return value:
                    // CompareValues(elemValue, comparableValueToFind) <= 0
                    //
                    foundElement = new List<ItemsType>(Math.Min(5, indMax - indMin + 1));
                    // indMin only ever moves to values below the target or to the collapsed bound,
                    // so it is the first equal element.
                    indexOfFirstFoundElem = indMin;

                    // Find all other elements:
                    indM = indexOfFirstFoundElem;
                    ItemsType currItem = elemMin;
                    while (true)
                    {
                        foundElement.Add(currItem);

                        indM++;

                        if (indM == numberOfElements)
                        {
                            break;
                        }

                        currItem = sortedArray.GetElement(indM, out valueM);
                        // Collection stops at the first greater value or at the list end. The stop
                        // index is where an equal new element would go after the existing ones.
                        if (compareValuesDelegate(valueM, comparableValueToFind) > 0)
                        {
                            break;
                        }
                    }
                    indexAtWhichElementCanBeInserted = indM;

                    return foundElement;
                }
            }

            #endregion
        }
    }
}
