using System;


namespace DordeRo.Plumbing
{
	/// <summary>
	/// Specifies the possible license permissions.
	/// </summary>
	[Flags]
	public enum LicensePermissions
	{
		/// <summary>
		/// Flags combine: a license holding PdfToWord and PdfTools has the value 0x03.
		/// </summary>
		None = 0x00,
        /// <summary>
        /// Pdf to Word conversion.
        /// </summary>
		PdfToWord = 0x01,
        /// <summary>
        /// Pdf editing tools.
        /// </summary>
		PdfTools = 0x02,
        /// <summary>
        /// Limited PDF Online/Cloud.
        /// </summary>
		PdfFree = 0x04
	}
}
