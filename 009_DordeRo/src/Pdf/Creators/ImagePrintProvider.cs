using DordeRo.Plumbing;

namespace DordeRo.Pdf.Creators
{
    /// <summary>
    /// The ImagePrintProvider is a GenericPrintProvider that is already
    /// setup to convert image files.
    /// </summary>
    public class ImagePrintProvider : GenericPrintProvider
    {
        /// <summary>
        /// This constructor sets up the license permissions used for image files.
        /// </summary>
        public ImagePrintProvider()
            : base(LicensePermissions.PdfToWord | LicensePermissions.PdfTools | LicensePermissions.PdfFree)
        {
        }
        /// <summary>
        /// Tells whether a file extension represents a file of this creators type.
        /// This is used to sort generic file lists into the correct types
        /// and can be useful for Windows drag and drop programming.
        /// As an example, the PDFPrintProvider would return ".pdf" and the
        /// WordDocument would return "|.doc|.docx|".
        /// </summary>
        public override string SupportedExtensions
        {
            get { return supportedExtensions; }
        }
        /// <summary>
        /// Each extension is bracketed by '|', so ".tif" can be matched without also hitting
        /// ".tiff".
        /// </summary>
        internal static string supportedExtensions = "|.jpg|.jpeg|.gif|.png|.bmp|.tif|.tiff|";
    }
}
