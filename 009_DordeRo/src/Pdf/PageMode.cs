namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the viewer organization of document pages display when the document is opened.
	/// </summary>
	public enum PageMode
	{
		/// <summary>
		/// Neither document outline nor thumbnail images are visible.
		/// </summary>
		UseNone = 0,
		/// <summary>
		/// Document outline visible.
		/// </summary>
		UseOutlines,
		/// <summary>
		/// Thumbnail images visible.
		/// </summary>
		UseThumbs,
		/// <summary>
		/// Full-screen mode, with no menu bar, window controls, or any other window visible.
		/// </summary>
		FullScreen,
		/// <summary>
		/// Optional content group panel visible.
		/// </summary>
		UseOC,
		/// <summary>
		/// Attachments panel visible.
		/// </summary>
		UseAttachments
	}
}
