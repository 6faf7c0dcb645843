namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Specifies the image format for extracted images.
	/// </summary>
	public enum ImageDocumentType
	{
		/// <summary>
		/// The default image format.
		/// </summary>
		Default = 0,
		/// <summary>
		/// Windows Device Independent Bitmap format.
		/// </summary>
		Bmp,
		/// <summary>
		/// JPEG format.
		/// </summary>
		Jpeg,
		/// <summary>
		/// Portable Network Graphics format.
		/// </summary>
		Png,
		/// <summary>
		/// Tagged Image File Format.
		/// </summary>
		Tiff,
        /// <summary>
        /// Graphics Interchange Format.
        /// </summary>
        Gif
	}
}
