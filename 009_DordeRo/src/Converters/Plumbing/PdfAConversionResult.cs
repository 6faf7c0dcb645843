namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Contains information about the conversion to PDF/A.
	/// </summary>
	/// <remarks>
	/// <para>
	/// In order to minimize overhead on ConversionResult, the PdfAStatus property has
	/// been moved from ConversionResult to this object.
	/// </para>
	/// </remarks>
	public class PdfAConversionResult : ConversionResult
	{
		/// <summary>
		/// Set once in the constructor and exposed only through the read-only PdfAStatus.
		/// </summary>
		internal PdfAConversionStatus pdfAstatus;

		internal PdfAConversionResult(string source, ConversionStatus status, PdfAConversionStatus pdfAstatus) :
			base(source, status)
		{
			this.pdfAstatus = pdfAstatus;
		}

		/// <summary>
		/// Gets the <see cref="DordeRo.Converters.PdfAConversionStatus" /> of the conversion.
		/// </summary>
		public PdfAConversionStatus PdfAStatus
		{
			get
			{
				return pdfAstatus;
			}
		}
	}
}
