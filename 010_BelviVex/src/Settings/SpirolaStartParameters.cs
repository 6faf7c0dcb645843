/*
 * Holds the participant id given at start-up; the setter turns null into an empty string and trims
 * surrounding whitespace, so "  P7 " reads back as "P7".
 */
namespace BelviVex.Settings {
    public class SpirolaStartParameters {
        protected string _participantId = string.Empty;
        public SpirolaStartParameters() { }
        public string ParticipantId {
            get {
                return _participantId;
            }
            set {
                if (value == null) _participantId = string.Empty;
                else _participantId = value.Trim();
            }
        }
    }
}
