using System;


namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	/// Represents the Pdf object type.
	/// </summary>
	/// <remarks></remarks>
	public enum PdfObjectType
	{
		/// <summary>
		/// Unknown object.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// An object.
		/// </summary>
		Object,
		/// <summary>
		/// A reference to an object.
		/// </summary>
		Reference,
		/// <summary>
		/// A dictionary.
		/// </summary>
		Dictionary,
		/// <summary>
		/// An array.
		/// </summary>
		Array,
		/// <summary>
		/// A stream.
		/// </summary>
		Stream,
		/// <summary>
		/// A Boolean value.
		/// </summary>
		Boolean,
		/// <summary>
		/// A number value.
		/// </summary>
		Number,
		/// <summary>
		/// A String value.
		/// </summary>
		String,
		/// <summary>
		/// A Name value.
		/// </summary>
		Name,
		/// <summary>
		/// A Null value.
		/// </summary>
		Null = 11,
	}
}
