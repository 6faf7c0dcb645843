using System;

namespace DordeRo.Pdf.Creators
{
    /// <summary>
    /// The PublisherPrintProvider is a GenericPrintProvider that is already
    /// setup to convert Microsoft Publisher documents into PDF documents.
    /// </summary>
    public class PublisherPrintProvider : OfficePrintProvider
    {
        /// <summary>
        /// This constructor just tried to assure that Publisher is actually available.
        /// The active properties including WindowState and RegistrySettings are set up to work
        /// with Publisher.
        /// </summary>
        public PublisherPrintProvider()
            : base()
        {
            if (string.IsNullOrEmpty(CynoLio.Publisher))
            {
                throw new InvalidOperationException(Properties.Resources.NeedsPublisher);
            }
        }
        /// <summary>
        /// Tells whether a file extension represents a file of this creators type.
        /// This is used to sort generic file lists into the correct types
        /// and can be useful for Windows drag and drop programming.
        /// As an example, the PublisherPrintProvider would return ".pub" and the
        /// WordDocument would return "|.doc|.docx|".
        /// </summary>
        public override string SupportedExtensions
        {
            get { return supportedExtensions; }
        }
        /// <summary>
        /// Each extension is wrapped in bars, so a lookup can include the delimiters and match
        /// whole entries only.
        /// </summary>
        internal static string supportedExtensions = "|.pub|";
    }
}
