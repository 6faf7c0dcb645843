namespace DordeRo.Plumbing
{
	/// <summary>
	/// Specifies the license type.
	/// </summary>
	public enum LicenseType
	{
		/// <summary>
		/// Invalid license.
		/// </summary>
		Invalid = 0,
        /// <summary>
        /// PDF SDK.
        /// </summary>
        Developer = 1,
        /// <summary>
        /// PDF Professional.
        /// </summary>
        Professional = 2,
        /// <summary>
        /// PDF Pro.
        /// </summary>
        Free = 3,
        /// <summary>
        /// PDF Online/Cloud.
        /// </summary>
        Tools = 4,
	}
}
