using DordeRo.Plumbing;

namespace DordeRo.Pdf.Creators
{
	/// <summary>
	/// Creates a PDF by printing an HTML document to a printer.
	/// </summary>
	public class HtmlPrintProvider : GenericPrintProvider
	{
		/// <summary>
		/// Each extension is wrapped in bars so a lookup of "|.ext|" cannot match part of a longer
		/// extension; "new" hides the base field, which is reachable only through this property.
		/// </summary>
		internal static new string supportedExtensions = @"|.htm|.html|.mht|";

		/// <summary>
		/// Creates a new PDF printer provider which will print documents of
		/// type <c>HTM</c>, <c>HTML</c> or <c>MHT</c>
		/// to <c>PDF</c>.
		/// </summary>
		public HtmlPrintProvider()
			:
			base( LicensePermissions.PdfToWord
				|
				LicensePermissions.PdfTools
				|
				LicensePermissions.PdfFree )
		{
		}

		/// <summary>
		/// Gets a list of supported extensions.
		/// </summary>
		/// <value>Stringified</value>
		public override string SupportedExtensions
		{
			get
			{
				return supportedExtensions;
			}
		}
	}
}
