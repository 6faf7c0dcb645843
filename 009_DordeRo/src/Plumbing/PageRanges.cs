using System;


namespace DordeRo.Plumbing
{
	/// <summary>
	/// Specifies the selection mode used for choosing specified pages in the PDF document.
	/// </summary>
	/// <remarks></remarks>
	[Flags]
	public enum PageRanges
	{
		/// <summary>
		/// No pages selected.
		/// </summary>
		None = 0,
		/// <summary>
		/// Odd pages selected.
		/// </summary>
		Odd = 1,
		/// <summary>
		/// Even pages selected.
		/// </summary>
		Even = Odd << 1,
		/// <summary>
		/// All pages selected.
		/// </summary>
		All = Even | Odd,
		/// <summary>
		///  Portrait pages selected. 
		/// </summary>
		Portrait = Even << 1,
		/// <summary>
		/// Landscape pages selected.
		/// </summary>
		Landscape = Portrait << 1,
		/// <summary>
		/// Selected pages.
		/// </summary>
		Selected = Landscape << 1,
		/// <summary>
		/// Current page.
		/// </summary>
		Current = Selected << 1
	}
}
