namespace DordeRo.Converters.Plumbing
{
    /// <summary>
    /// An enumeration representing different image positioning modes.
    /// </summary>
    public enum ImageAnchoringMode
    {
        /// <summary>
        /// Automatic anchoring mode
        /// </summary>
        Automatic = 0,
        /// <summary>
        /// Paragraph anchoring mode
        /// </summary>
        Paragraph = 1,
        /// <summary>
        /// Page anchoring mode
        /// </summary>
        Page = 2,
        /// <summary>
        /// Images are removed
        /// </summary>
        RemoveImages = 3
    }
}
