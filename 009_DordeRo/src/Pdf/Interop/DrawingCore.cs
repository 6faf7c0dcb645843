namespace DordeRo.Pdf.Interop
{
	/// <summary>
	/// Specifies the graphics engine used for drawing.
	/// </summary>
	public enum DrawingCore
	{
		/// <summary>
		/// GDI drawing.
		/// </summary>
		Gdi = 0,
		/// <summary>
		/// GDI+ drawing.
		/// </summary>
		GdiPlus = 1
	}
}
