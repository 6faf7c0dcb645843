namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies different ways to arrange pages.
	/// </summary>
	/// <remarks></remarks>
	public enum PageLayout
	{
		/// <summary>
		/// Specifies one page is visible at a time.
		/// </summary>
		/// <remarks></remarks>
		SinglePage = 0,
		/// <summary>
		/// Specifies vertical scrolling is enabled with pages laid out in one column.
		/// </summary>
		OneColumn = 1,
		/// <summary>
		/// Specifies two columns are visible at a time, with the document's first page positioned on the left. Vertical scrolling is enabled.
		/// </summary>
		TwoColumnLeft = 2,
		/// <summary>
		/// Specifies two columns are visible at a time, with the document's first page positioned on the right. Vertical scrolling is enabled.
		/// </summary>
		TwoColumnRight = 3,
		/// <summary>
		/// Specifies two pages are visible at a time, with the document's first page positioned on the left. Vertical scrolling is disabled.
		/// </summary>
		TwoPageLeft = 4,
		/// <summary>
		/// Specifies two pages are visible at a time, with the document's first page positioned on the right. Vertical scrolling is disabled.
		/// </summary>
		/// <remarks></remarks>
		TwoPageRight = 5
	}
}
