namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the method used to order columns. 
	/// </summary>
	/// <remarks></remarks>
	public enum ReadingDirection
	{
		/// <summary>
		/// Specifies reading from left (the primary direction) to right (the secondary direction) within the page. 
		/// </summary>
		L2R = 0,
		/// <summary>
		/// Specifies reading from right (the primary direction) to left (the secondary direction) within the page. 
		/// </summary>
		R2L = 1
	}
}
