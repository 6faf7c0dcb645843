/*
 * A bindable list of plans or questionnaires with lookups by participant, either by the numeric
 * participant ID or by the company ID.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace BelviVex.Intervention.BOL
{
    public class IntervPlanQuestDataSource : BindingList<IntervPlanQuest>
    {
        /// <summary>
        /// Only stored by the constructor. No member here reads it.
        /// </summary>
        protected bool _isIntervPlansDataSource;

        public IntervPlanQuestDataSource(bool isIntervPlansDataSource)
        {
            _isIntervPlansDataSource = isIntervPlansDataSource;
        }

        #region Public class methods

        /// <summary>
        /// Returns the list wrapped by BindingList, not a copy. Changes made through it raise no
        /// ListChanged events.
        /// </summary>
        public IList<IntervPlanQuest> IntervPlansQuestToList()
        {
            return Items;
        }

        public List<IntervPlanQuest> FindPlansQuestForParticipant(long participantId_Spirola)
        {
            List<IntervPlanQuest> newList = new List<IntervPlanQuest>(3);
            foreach (IntervPlanQuest intervPlan in this)
            {
                // Entries whose participant has no ID (null) never match.
                if (intervPlan.ParticipantId_Spirola == participantId_Spirola && intervPlan.ParticipantId_Spirola != null)
                {
                    newList.Add(intervPlan);
                }
            }
            return newList;
        }


        public List<IntervPlanQuest> FindPlansQuestForParticipant(string participantId_Company)
        {
            // A null or blank ID returns an empty list instead of matching anything.
            participantId_Company = participantId_Company == null ? string.Empty : participantId_Company.Trim();

            List<IntervPlanQuest> newList = new List<IntervPlanQuest>(3);
            if (participantId_Company == string.Empty) return newList;
            else
            {
                foreach (IntervPlanQuest intervPlan in this)
                {
                    // Case-insensitive. Entries without a company ID report "N/A", so an input of
                    // "n/a" matches them.
                    if (string.Compare(intervPlan.ParticipantId_Company, participantId_Company, true) == 0)
                    {
                        newList.Add(intervPlan);
                    }
                }
                return newList;
            }
        }
        #endregion

    }
}
