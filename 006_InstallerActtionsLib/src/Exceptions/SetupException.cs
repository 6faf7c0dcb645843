/*
 * Defines installer exceptions that carry an InstallationInfo and replace the base message with
 * their own text. SetupException returns whatever text is stored in _errorMessage.
 * AssemblyAttributeValueMissingException calls the base constructor with no text and then builds
 * its own message from the assembly path and the attribute name.
 */
using System.Text;
using System.Configuration.Install;
namespace InstallerActtionsLib.Exceptions {
    public class SetupException : InstallException {
        #region "Constructors & Destructros"

        /// <summary>
        /// Leaves the message null; derived classes are expected to assign _errorMessage in their
        /// own constructors.
        /// </summary>
        public SetupException(InstallationInfo installationInfo) : this(installationInfo, null) {
        }

        public SetupException(InstallationInfo installationInfo, string message) {
            _installationInfo = installationInfo;
            _errorMessage = message;
        }
        #endregion

        #region "Properties"

        protected string _errorMessage;
        protected InstallationInfo _installationInfo;

        /// <summary>
        /// Replaces the inherited message entirely, so Message returns null when no text was
        /// stored.
        /// </summary>
        public override string Message {
            get {
                return _errorMessage;
            }
        }
        #endregion
    }

    public class AssemblyAttributeValueMissingException : SetupException {

        public AssemblyAttributeValueMissingException(InstallationInfo installationInfo, string attributeName)
            : base(installationInfo) {
            StringBuilder sm = new StringBuilder(1000);
            sm.Append("The assembly ");
            sm.Append(installationInfo.MainAssemblyPath);
            sm.Append(" has no value for attribute '");
            sm.Append(attributeName);
            sm.Append(" '!");
            _errorMessage = sm.ToString();
        }
    }
}
