namespace DordeRo.Pdf.Creators.Plumbing
{
    /// <summary>
    /// Specifies the PDF document type.
    /// </summary>
    /// <remarks></remarks>
    public enum PdfDocumentType
    {
        /// <summary>
        /// Standard PDF version 1.7 (Not PDF/A compliant). This is the default value.
        /// </summary>
        Pdf = 0,
        /// <summary>
        /// PDF version 1.4, Pdf/A compliant.
        /// </summary>
        PdfA
    }
}
