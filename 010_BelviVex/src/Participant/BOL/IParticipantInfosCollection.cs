/*
 * Contract for a list of ParticipantInfoBasic that adds capacity control, sorted insertion and
 * copying into another collection of the same kind. It also adds lookups by a company id string or
 * by a numeric Spirola id. Clear is declared new, so it hides the inherited list member.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Base_Lib;
using SpirolaDataProviderBase.DB;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Session;

namespace BelviVex.Participant.BOL
{
	public interface IParticipantInfosCollection : IList<ParticipantInfoBasic>
	{
		#region IList implementation

		int Count { get; }

		#endregion

		int Capacity { get; set; }

		/// <summary>
		/// Adds the participant at its sort position instead of at the end.
		/// </summary>
		void AddSorted(ParticipantInfoBasic participantInfo);

		bool Remove(ParticipantInfoBasic participantInfo);

		new void Clear();

		bool Contains(ParticipantInfoBasic participantInfo);

		void CopyTo(IParticipantInfosCollection copiedParticipantInfos);

		/// <summary>
		/// Returns every participant matching the company id, and the index of the first match
		/// through the out parameter.
		/// </summary>
		IList<ParticipantInfoBasic> FindParticipantInfosWithId(string partId_Company,
		                                                       out int indexOfFirstParticipant);

		/// <summary>
		/// Returns the first participant matching the company id, with its index through the out
		/// parameter.
		/// </summary>
		ParticipantInfoBasic FindFirstParticipantInfoWithId(string partId_Company,
		                                                    out int indexOfParticipant);

		ParticipantInfoBasic FindParticipantBySpirolaId(long partId_Spirola);
	}
}
