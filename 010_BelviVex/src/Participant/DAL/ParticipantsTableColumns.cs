using System;

namespace BelviVex.Participant.DAL
{
    /// <summary>
    /// Columns of the Participants table; each name is the SQL column name. Flags, so a set of
    /// columns (e.g. the columns to update) is one value.
    /// </summary>
    [Flags]
    public enum ParticipantsTableColumns
    {
        ParticipantId_Spirola = 1,
        ParticipantId_Company = 2,
        FirstName = 4,
        LastName = 8,
        MiddleName = 16,
        DateOfBirth = 32,
        Sex = 64,
        Race = 128,
        AllColumns = ParticipantId_Spirola | ParticipantId_Company | FirstName | LastName | MiddleName | DateOfBirth | Sex | Race,
    }
}
