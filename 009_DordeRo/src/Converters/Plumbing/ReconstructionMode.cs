namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Specifies the type of text reconstruction mode performed during the conversion process.
	/// </summary>
	public enum ReconstructionMode
	{
		/// <summary>
		/// Content is formatted by aligning each character at the he logical paragraph margins.
		/// </summary>
		Flowing = 0,
		/// <summary>
		/// Content is formatted exactly as seen in the input document.
		/// </summary>
		Exact = 1,
        /// <summary>
        /// The converter will make all efforts to reproduce a continous text flow keeping the as close to the original text as possible. The paragraph boundaries will still be preserved. This setting is recommended for PDF documents that were produced using qnd automatic process and contains non standard text blocks.
        /// </summary>
        Continuous = 2,
        /// <summary>
        /// Detected text is extracted and it's output is a plaintext format. The following is left out: continous text blocks, tables, and images. The layout post-processing is optional: the converter will try to detect and organize the text as it appears in text columns, the text layout is meant to give the document a more structured look, but the paragraphs are not guaranteed to be continuous.
        /// </summary>
        Plaintext = 3
	}
}
