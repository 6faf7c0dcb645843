namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the page boundary of a page in a PDF document.
	/// </summary>
	/// <remarks></remarks>
	public enum PageBoundary
	{
		/// <summary>
		/// Selects the CropBox attribute of the page. 
		/// </summary>
		CropBox = 0,
		/// <summary>
		/// Selects the MediaBox attribute of the page, which is the default behavior.
		/// </summary>
		MediaBox = 1,
		/// <summary>
		/// Selects the BleedBox attribute of the page.
		/// </summary>
		BleedBox = 2,
		/// <summary>
		/// Selects the TrimBox attribute of the page.
		/// </summary>
		TrimBox = 3,
		/// <summary>
		/// Selects the ArtBox attribute of the page.
		/// </summary>
		ArtBox = 4
	}
}
