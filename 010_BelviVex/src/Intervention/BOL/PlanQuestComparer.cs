using System.Collections.Generic;

namespace BelviVex.Intervention.BOL
{
    public class PlanQuestComparer : Comparer<IntervPlanQuest>
    {
        public PlanQuestComparer() : this(SortFieldEnum.ParticipantId, SortDirectionEnum.Ascending) { }

        protected SortFieldEnum _sortField = SortFieldEnum.ParticipantId;
        protected SortDirectionEnum _sortDirection = SortDirectionEnum.Ascending;

        public PlanQuestComparer(SortFieldEnum sortField, SortDirectionEnum sortDirection)
        {
            _sortField = sortField;
            _sortDirection = sortDirection;
        }

        public SortFieldEnum SortField
        {
            get { return _sortField; }
            set { _sortField = value; }
        }

        public SortDirectionEnum SortDirection
        {
            get { return _sortDirection; }
            set { _sortDirection = value; }
        }

        /// <summary>Compares two plan quest objects. The result of the participant comparison depends upon the value
        /// of the enumeration member <c>SortDirection</c>.
        /// </summary>
        /// <param name="planQuest1">The first plan quest to compare.</param>
        /// <param name="planQuest2">The second plan quest to compare.</param>
        /// <returns>A signed integer that indicates the relative values of the items.
        /// * If 0, the two items are equal.
        /// * If less than 0, <c>planQuest1</c> precedes <c>planQuest2</c> in the sort order.
        /// * If greater than 0, <c>planQuest1</c> follows <c>planQuest2</c> in the sort order.
        /// </returns>
        public override int Compare(IntervPlanQuest planQuest1, IntervPlanQuest planQuest2)
        {
            // Objects with the same Id count as equal before any other field is compared.
            if (planQuest1.Id == planQuest2.Id)
                return 0; // plan quest 1 == plan quest 2

            int comparisonValue;

            // first comparison: sort by participant
            comparisonValue = BelviVex.Participant.BOL.ParticipantsComparer.Comparer.Compare(planQuest1.ParticipantInfo, planQuest2.ParticipantInfo);
            if (comparisonValue != 0)
            {
                if (_sortDirection == SortDirectionEnum.Ascending)
                {
                    return comparisonValue;
                }
                else
                {
                    // The value is flipped to -1 or 1 rather than negated, so the size of the
                    // participant comparison is not kept.
                    return comparisonValue < 0 ? 1 : -1;
                }
            }

            // second comparison: sort by participant ID Spirola
            if (planQuest1.ParticipantInfo.Id_Spirola != planQuest2.ParticipantInfo.Id_Spirola)
            {
                return planQuest1.ParticipantInfo.Id_Spirola > planQuest2.ParticipantInfo.Id_Spirola ? 1 : -1;
            }

            // third comparison: sort by creation date
            if (!planQuest1.DateCreated.HasValue && !planQuest2.DateCreated.HasValue)
                return planQuest1.Id > planQuest2.Id ? 1 : -1; // cannot compare the dates, compare by ids

            // A plan with no creation date sorts before any plan that has one.
            if (planQuest2.DateCreated == null)
            {
                return 1; // planQuest1 is the bigger, since planQuest2.DateCreated == null
            }
            else if (planQuest1.DateCreated == null)
            {
                return -1; // planQuest2 is the bigger, since planQuest1.DateCreated == null
            }
            else if (planQuest1.DateCreated != planQuest2.DateCreated)
            {
                return planQuest1.DateCreated > planQuest2.DateCreated ? 1 : -1;
            }

            // fourth comparison: sort by plan quest ID
            return planQuest1.Id > planQuest2.Id ? 1 : -1; // both plan quests have the same DateCreated
        }
    }
}
