namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Result of a PDF to PDF/A conversion; values count up from zero in declaration order.
	/// </summary>
	public enum PdfAConversionStatus
	{
		Compliant = 0, /// PDF -> PDF/A ; already compliant
		Failure, ///PDF -> PDF/A; non compliant, couldn't fix
		ErrorsFixed, ///PDF -> PDF/A; error fixed
		ErrorsNotFixed, ///PDF -> PDF/A; non compliant, errors not fixed
		ErrorsFatal ///PDF -> PDF/A; fatal error in extracting metadata
	}
}
