namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Specifies the conversion status.
	/// </summary>
	public enum ConversionStatus
	{
		/// <summary>
		/// Successfully converted the document.
		/// </summary>
		Success = 0,
		/// <summary>
		/// Conversion was canceled by the user using the callback mechanism.
		/// </summary>
		Canceled,
		/// <summary>
		/// Received document is not valid PDF file.
		/// </summary>
		BadData,
		/// <summary>
		/// Can't open input document for reading.
		/// </summary>
		IOError,
		/// <summary>
		/// The input file is locked and can no be accessed for reading.
		/// </summary>
		IOFileLocked,
		/// <summary>
		/// Unrecognized security protection in the input PDF document. The document can not be decrypted.
		/// </summary>
		ProtectedFile,
		/// <summary>
		/// Values from here on are implicit and follow declaration order; the explicit values 8, 9,
		/// 11, 12 and 13 below must not collide with them when members are added.
		/// </summary>
		InternalError,
		/// <summary>
		/// There is no valid page in the provided range.
		/// </summary>
		InvalidPageRange,
		/// <summary>
		/// Document does not contain tables.
		/// </summary>
		TablesNotFound = 11,
		/// <summary>
		/// Document does not contain image(s).
		/// </summary>
		ImagesNotFound = 12,
		/// <summary>
		/// This status is obsolete and is returned only for the PDFCreator execution.
		/// No conversion from current bpp to the requested bpp.
		/// </summary>
		NoBppConversion = 8,
		/// <summary>
		/// This status is obsolete and is returned only for the PDFCreator execution.
		/// No grayscale image exists in the document.
		/// </summary>
		NoGrayscale = 9,
		/// <summary>
		/// The PDF file contains images with unsupported Photoshop color mode.
		/// </summary>
		PSDUnsupportedMode,
        /// <summary>
        /// Security handler is unknown or authentication failed. The document could not be decrypted.
        /// </summary>
        UnsupportedEncryptionHandler = 13,
        /// <summary>
        /// The digital signature found in the PDF file could not be validated.
        /// </summary>
        MissingCertificate,
        /// <summary>
        /// The converter cannot start OCR for the input files. The ocr.dll is missing, or Extensis OCR application is not installed.
        /// </summary>
        OCRCanceled,
        /// <summary>
        /// Invalid argument for Pdf/A support
        /// </summary>
        PdfAError,
        /// <summary>
        /// Can't run Pdf/A support
        /// </summary>
        PdfAFatalError,
        /// <summary>
        /// Current version of Word doesn't support the "BottomPagesCount" or "RowsInsertDirection" options.
        /// </summary>
        UnavailableAction,
		/// <summary>
		/// Unknown conversion status.
		/// </summary>
		Unknown
	}
}
