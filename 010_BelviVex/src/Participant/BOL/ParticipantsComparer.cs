/*
 * Orders participants by company id. Ids are compared numerically when both numeric ids exceed
 * long.MinValue; otherwise the text ids are compared with a current-culture, case-insensitive
 * string comparison. One shared instance is exposed through Comparer.
 */
using System;
using System.Collections.Generic;



namespace BelviVex.Participant.BOL
{
    public class ParticipantsComparer : IComparer<ParticipantInfoBasic>
    {
        protected static ParticipantsComparer _comparer = new ParticipantsComparer();
 
        public static ParticipantsComparer Comparer
        {
            get { return _comparer; }
        }

        public int Compare(ParticipantInfoBasic participant1, ParticipantInfoBasic participant2)
        {
            if(participant1.Id_Company_Numeric > long.MinValue && participant2.Id_Company_Numeric > long.MinValue)
            {
                long compResult = participant1.Id_Company_Numeric - participant2.Id_Company_Numeric;

                if(compResult == 0)
                {
                    return 0;
                }
                else
                {
                    // The long difference is reduced to -1, 0 or 1 because Compare returns an int;
                    // for ids 7 and 3 the difference 4 gives 1.
                    if(compResult > 0)
                        return 1;
                    else
                        return -1 ;
                }
            }
            else
            {
                return System.StringComparer.CurrentCultureIgnoreCase.Compare(participant1.Id_Company, participant2.Id_Company);
            }
        }
    }
}
