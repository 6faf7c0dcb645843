namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the mode when the document is authenticated.
	/// </summary>
	/// <remarks></remarks>
	public enum AuthenticationModeType
	{
		/// <summary>
		/// Not authenticated.
		/// </summary>
		None,
		/// <summary>
		/// Authenticated as user.
		/// </summary>
		User,
		/// <summary>
		/// Authenticated as owner.
		/// </summary>
		Owner
	}
}
