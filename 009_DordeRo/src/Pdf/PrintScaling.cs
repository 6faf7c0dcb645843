namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the print scaling option.
	/// </summary>
	/// <remarks></remarks>
	public enum PrintScaling
	{
		/// <summary>
		/// Application default scaling.
		/// </summary>
		AppDefault = 0,
		/// <summary>  
		/// No scaling. The print clipped to the printer's margins.
		/// </summary>
		None
	}
}
