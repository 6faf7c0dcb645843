namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Specifies the text recovery mode.
	/// </summary>
	public enum TextRecovery
	{
		/// <summary>
		/// Recover the text contained in images based on the properties of the pages in the PDF document. This is the default value.
		/// </summary>
		Automatic = 2,
		/// <summary>
		/// Recover the text contained in images on all pages.
		/// </summary>
		Always = 1,
		/// <summary>
		/// Don't recover the text from embedded images.
		/// </summary>
		Never = 0,

		/// <summary>
		/// Default equals Never (0) rather than Automatic, even though the comment on Automatic
		/// calls it the default; code that checks for Default also matches Never.
		/// </summary>
		Default = Never
	}

	/// <summary>
	/// Specifies the text recovery language.
	/// </summary>
	public enum TextRecoveryLang
	{
		/// <summary>
		/// The current language.
		/// </summary>
		Current = 0,
		/// <summary>
		/// English.
		/// </summary>
		English = 1,
		/// <summary>
		/// Simplified Chinese.
		/// </summary>
		ChineseSimplified = 2,
		/// <summary>
		/// Traditional Chinese.
		/// </summary>
		ChineseTraditional = 3,
		/// <summary>
		/// Czech.
		/// </summary>
		Czech = 4,
		/// <summary>
		/// Danish.
		/// </summary>
		Danish = 5,
		/// <summary>
		/// Dutch.
		/// </summary>
		Dutch = 6,
		/// <summary>
		/// Finnish.
		/// </summary>
		Finnish = 7,
		/// <summary>
		/// French.
		/// </summary>
		French = 8,
		/// <summary>
		/// German.
		/// </summary>
		German = 9,
		/// <summary>
		/// Greek.
		/// </summary>
		Greek = 10,
		/// <summary>
		/// Hungarian.
		/// </summary>
		Hungarian = 11,
		/// <summary>
		/// Italian.
		/// </summary>
		Italian = 12,
		/// <summary>
		/// Japanese.
		/// </summary>
		Japanese = 13,
		/// <summary>
		/// Korean.
		/// </summary>
		Korean = 14,
		/// <summary>
		/// Norwegian.
		/// </summary>
		Norwegian = 15,
		/// <summary>
		/// Polish.
		/// </summary>
		Polish = 16,
		/// <summary>
		/// Portuguese.
		/// </summary>
		Portuguese = 17,
		/// <summary>
		/// Russian.
		/// </summary>
		Russian = 18,
		/// <summary>
		/// Spanish.
		/// </summary>
		Spanish = 19,
		/// <summary>
		/// Swedish.
		/// </summary>
		Swedish = 20,
		/// <summary>
		/// Turkish.
		/// </summary>
		Turkish = 21
	}

    /// <summary>
    /// Selects whether text is recovered from layers; unlike TextRecovery, Default here is
    /// Automatic (2).
    /// </summary>
    public enum TextRecoveryNSE
    {
        /// <summary>
        /// Recover the text contained in layers for Document Cloud Scanner PDF.
        /// </summary>
        Automatic = 2,
        /// <summary>
        /// Recover the text contained in layers for all pages.
        /// </summary>
        Always = 1,
        /// <summary>
        /// Don't recover the text from layers for Document Cloud Scanner PDF.
        /// </summary>
        Never = 0,
        /// <summary>
        /// Recover the text contained in layers for Document Cloud Scanner PDF.
        /// </summary>
        Default = Automatic
    }
}
