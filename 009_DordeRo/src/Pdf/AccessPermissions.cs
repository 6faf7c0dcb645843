using System;


namespace DordeRo.Pdf
{
	/// <summary>
	/// Specifies the permissions flags used for encrypting a document.
	/// </summary>
	[Flags]
	public enum AccessPermissions
	{
		/// <summary>
		/// No permission specified.
		/// </summary>
		None,
		/// <summary>
		/// Low-level printing of the document. This is specific to revision 2 of PDF encryption.
		/// </summary>
		LimitedPrinting = 0x0004,
		/// <summary>
		/// Modifying the contents of the document by operations other than those specified by AccessPermissions.DocumentAssemblying, 
		/// AccessPermissions.FormFieldEditing and AccessPermissions.ContentEditing.
		/// </summary>
		ContentEditing = 0x0008,
		/// <summary>
		/// Extracting text and graphics.
		/// </summary>
		Extracting = 0x0010,
		/// <summary>
		/// Adding or modifying text annotations and creating or editing interactive form fields.
		/// </summary>
		FormFieldEditing = 0x0020,
		/// <summary>
		/// Filling in existing interactive form fields if AccessPermissions.FormFieldEditing is disabled.
		/// </summary>
		ExistingFormFieldFilling = 0x0100,
		/// <summary>
		/// Only on revision 2, the document is considered non-conformant.
		/// </summary>
		AccessForDisabilities = 0x0200,
		/// <summary>
		/// Document assembling.
		/// </summary>
		DocumentAssemblying = 0x0400,
		/// <summary>
		/// High-level printing of the document.
		/// </summary>
		HighQualityPrinting = 0x0800, 
		/// <summary>
		/// All encryption permissions specified.
		/// </summary>
		All = 0x0F3C,
        /// <summary>
        /// Specify common permission set
        /// </summary>
        Printing = LimitedPrinting | HighQualityPrinting
	}
}
