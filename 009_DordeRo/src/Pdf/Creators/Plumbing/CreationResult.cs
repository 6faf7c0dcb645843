namespace DordeRo.Pdf.Creators.Plumbing
{
	/// <summary>
	/// Specifies the result of the creation process.
	/// </summary>
	/// <remarks></remarks>
	public enum CreationResult
	{
		/// <summary>
		/// Undetermined result.
		/// </summary>
		None = 0,
		/// <summary>
		/// The creation process has been successful.
		/// </summary>
		Success,
		/// <summary>
		/// Error encountered during the creation process.
		/// </summary>
		Error,
		/// <summary>
		/// The user has cancelled the creation process.
		/// </summary>
		Canceled,
		/// <summary>
		/// A timeout was issued during the creation process.
		/// </summary>
		Timeout,
		/// <summary>
		/// Print job failed because of lack of Pdf/A conformance.
		/// </summary>
		PdfANotCompliant
	}
}
