namespace DordeRo.Pdf.Creators.Plumbing
{
    /// <summary>
    /// Specifies the layout option for documents resulted from conversion from PowerPoint formats.
    /// </summary>
    /// <remarks></remarks>
    public enum PowerPointLayout
    {
        /// <summary>
        /// Separately print each slide. This is the default value.
        /// </summary>
        SingleSlides = 0,
        /// <summary>
        /// Print two slides as handout.
        /// </summary>
        TwoSlidesHandout = 1,
        /// <summary>
        /// Print six slides as handout.
        /// </summary>
        SixSlidesHandout = 2,
        /// <summary>
        /// Print only the notes.
        /// </summary>
        Notes = 3
    }
}
