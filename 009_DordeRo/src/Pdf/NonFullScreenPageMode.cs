namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the viewer relation between the page mode and the interactive mode.
	/// </summary>
	public enum NonFullScreenPageMode
	{
		/// <summary>
		/// Neither document outline not thumbnail images are visible.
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
		/// Optional content panel visible; value 3, unlike PageMode.UseOC, which is 4.
		/// </summary>
		UseOC
	}
}
