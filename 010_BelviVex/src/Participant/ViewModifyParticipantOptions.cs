/*
 * Modes for opening participant details: no action, view only, or editable.
 */
namespace BelviVex.Participant
{
	public enum ViewModifyParticipantOptions
	{
		None,
		ViewParticipantDetails,
		ModifyParticipantDetails
	}
}
