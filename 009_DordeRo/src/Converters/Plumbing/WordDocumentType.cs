namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Specifies the document format of Word processors.
	/// </summary>
	public enum WordDocumentType
	{
		/// <summary>
		/// Microsoft® Word Extensible Markup Language document.
		/// </summary>
		WordML = 0,
		/// <summary>
		/// Microsoft® Windows® Rich Text format.
		/// </summary>
		Rtf,
		/// <summary>
		/// Plain text.
		/// </summary>
		Txt,
		/// <summary>
		/// Microsoft® Word binary DOC format.
		/// </summary>
		Doc,
	}
}
