namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the encryption algorithm used for securing the document.
	/// </summary>
	public enum EncryptionAlgorithm
	{
		/// <summary>
		/// Values are not consecutive: 3 is unused and Aes128Bits is 4, so do not treat the value
		/// as an index.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// Use RC4 (Revision 2) encryption of 40 bits.
		/// </summary>
		RC440Bit = 1,
		/// <summary>
		/// Use RC4 (Revision 3) encryption of 128 bits.
		/// </summary>
		RC4128Bit = 2,
        /// <summary>
        /// Use Aes encryption (Revision 6) encryption of 128 bits.
        /// </summary>
        Aes128Bits = 4
	}
}
