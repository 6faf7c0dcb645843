namespace DordeRo.Converters.Plumbing
{
    /// <summary>
    /// Specifies the work mode of the Header/Footer Removal mechanism.
    /// </summary>
    public enum HeaderAndFooterMode
    {
        /// <summary>
        /// Detect and don't remove the headers and footers. This is the default value.
        /// </summary>
        Detect,
        /// <summary>
        /// Ignore the headers and footers.
        /// </summary>
        Ignore,
        /// <summary>
        /// Detect and remove the headers and footers.
        /// </summary>
        Remove
    }
}
