namespace DordeRo.Pdf.Creators.Plumbing
{
	/// <summary>
	/// Specifies the optimization mode applied to the document.
	/// </summary>
	/// <remarks></remarks>
	public enum Optimize
	{
		/// <summary>
		/// No post-processing. This is the default value.
		/// </summary>
		None = 0,
		/// <summary>
		/// Post-processing covers features like Fast Web view and margin fixing for optimal look on the screen.
		/// </summary>
		Web = 1,
		/// <summary>
		/// Post-processing covers removing unnecessary information like fonts and images.
		/// </summary>
		Draft = 2,
		/// <summary>
		/// Post-processing covers features like preservation of the ImageMask bit on jpeg/jpX, removal of all the info not required by professional printing.
		/// </summary>
		Professional = 3,
		/// <summary>
		/// Post-processing type is based on entry for "PostProcessType" option key in Windows registry. This configuration supports user-specific optimization profiles.
		/// </summary>
		Custom = 4
	}
}
