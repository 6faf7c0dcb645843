namespace DordeRo.Plumbing
{
	 /// <summary>
	 /// Numeric values 0 and 1 are passed on as-is.
	 /// </summary>
	 public enum OverwriteMode
    {
        /// <summary>
        /// Throw exception if the output file already exists.
        /// </summary>
        FailIfExists = 0x0000000,
        /// <summary>
        /// Overwrite the output file.
        /// </summary>
        ForceOverwrite = 0x0000001
	}
}
