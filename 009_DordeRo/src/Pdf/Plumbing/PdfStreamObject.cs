using System;

namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	/// Pdf Stream Object.
	/// </summary>
	public class PdfStreamObject : PdfDictionary
	{
		/// <summary>
		/// Length of the stream (uncompressed).
		/// </summary>
		public long Length
		{
			get
			{
				if (!this.ContainsKey("Length"))
				{
					return 0;
				}
				// The stream length is truncated to a long. A missing Length entry reads as 0.
				return (long)((PdfNumber)PdfItem.GetIndirectionItem(this["Length"])).Value;
			}
		}

		/// <summary>
		/// Instantiate a new Stream.
		/// </summary>
		public PdfStreamObject() {}
	}
}
