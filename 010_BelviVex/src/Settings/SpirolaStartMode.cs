/*
 * Startup modes: normal, or limited to a single participant.
 */
namespace BelviVex.Settings
{
	public enum SpirolaStartMode
	{
		Normal,

		SingleParticipant 
	}
}
