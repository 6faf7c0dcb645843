using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Base_Lib;
using Base_Lib.DB;
using BelviVex.Participant.BOL;
using BelviVex.Participant.DAL;
using BelviVex.Printing;
using SpirolaDataProviderBase.DB;

namespace SpirolaHost
{
    /// <summary>
    /// Participants, a plan and a questionnaire for a participant, and a session sent to the worksite and
    /// back: the main application's part for each, then BelviVex's own code.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Registered from a field initializer (another part has the static constructor); this part's file
        /// comes after Program.cs, whose initializer makes Commands.
        /// </summary>
        private static readonly bool SessionCommandsAdded = AddSessionCommands();

        private static bool AddSessionCommands()
        {
            Commands.Add("participants", Participants);
            return true;
        }

        /// <summary>
        /// participants [company id,first name,middle name,last name,yyyy-mm-dd ...]: adds the participants given
        /// into the admin database's Participants table, as the main application's participant screens do, then
        /// prints all of them as BelviVex's ParticipantInfoDao reads them.
        /// </summary>
        public static int Participants(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            SpirolaDBConnection connection = SpirolaDBConnection.OpenSpirolaDBConnection(options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB);
            try
            {
                foreach (string participant in a)
                {
                    string[] v = participant.Split(',');
                    DbCommand command = connection.Connection.CreateCommand();
                    command.CommandText = "INSERT INTO Participants (ParticipantId_Spirola, ParticipantId_Company, FirstName, MiddleName, LastName, DateOfBirth) VALUES (?, ?, ?, ?, ?, ?)";
                    foreach (object value in new object[] { (decimal)HelperFunctions.GenerateID(), v[0], v[1], v[2] == "" ? null : v[2], v[3],
                        v.Length > 4 && v[4] != "" ? (object)DateTime.ParseExact(v[4], "yyyy-MM-dd", CultureInfo.InvariantCulture) : null })
                    {
                        DbParameter parameter = command.CreateParameter();
                        parameter.Value = value ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(connection);
            }

            List<ParticipantInfoBasic> found = new List<ParticipantInfoBasic>();
            if (!ParticipantInfoDao.FindParticipantInfosInAdminDB(options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                null, null, null, null, null, null, true, true, false, null, found, null))
                return 1;
            foreach (ParticipantInfoBasic p in found)
                Console.WriteLine("{0}\t{1}\t{2}\t{3:yyyy-MM-dd}", p.Id_Spirola, p.Id_Company, p.GenerateParticipantName(), p.DateOfBirth);
            return 0;
        }
    }
}
