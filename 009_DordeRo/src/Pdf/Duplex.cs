namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the layout direction to use for documents.
	/// </summary>
	public enum Duplex
	{
		/// <summary>
		/// Order fixes the numeric values 0, 1 and 2.
		/// </summary>
		Simplex,
		DuplexFlipShortEdge,
		DuplexFlipLongEdge,
	}
}
