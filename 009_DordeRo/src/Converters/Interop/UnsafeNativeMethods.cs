/*
 * Declares the lifetime and batch entry points for two kinds of converter handle: one from
 * ConverterCore.dll and one from the PDF/A functions in Framework.dll. A handle is filled in by a
 * Create call, passed to the batch and log calls, and released by the matching Close call. Batch
 * calls take source and output path arrays together with an explicit file count, and return codes
 * through a status array.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace DordeRo.Converters.Interop
{
	using DordeRo.Plumbing;
	using DordeRo.Converters.Plumbing;
	using DordeRo.Interop;

	internal static class UnsafeNativeMethods
	{
		/// <summary>
		/// The handle comes back through the reference and stays valid until PdfConverterClose is
		/// called with it.
		/// </summary>
		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterCreate( ref IntPtr converter );

		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterClose( IntPtr converter );

		/// <summary>
		/// LPArray passes only a pointer to the first element, so the native side learns the array
		/// length solely from nFilesToConvert; it should not exceed the length of source or output.
		/// </summary>
		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterConvert( IntPtr converter, uint nFilesToConvert, 
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] source, 
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] output, 
			ref uint[] status );

		/// <summary>
		/// Beyond the plain conversion arguments, this call takes two integer format codes, one for
		/// colorFormat and one for monoFormat.
		/// </summary>
		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterExtractImages(  IntPtr converter, uint nFilesToConvert, 
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] source, 
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] output, int colorFormat, int monoFormat, 
			ref uint[] status );

		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterExtractTables( IntPtr converter, uint nFilesToConvert, 
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] source, 
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] output, 
			ref uint[] status );
		#region Pdf/A Converter Methods
		[DllImport("Framework.dll")]
		public static extern NativeError PdfAConverterCreate(ref IntPtr converter);

		[DllImport("Framework.dll")]
		public static extern NativeError PdfAConverterClose(IntPtr converter);

		[DllImport("Framework.dll")]
		public static extern NativeError PdfAConverterConvert(IntPtr converter, uint nFilesToConvert,
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] source,
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] output,
			ref uint[] status);

		/// <summary>
		/// Validation takes only source paths; there is no output path array.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfAConverterValidate(IntPtr converter, uint nFilesToConvert,
			[In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] source,
			ref uint[] status);

		/// <summary>
		/// Both strings are sent as UTF-16 through MarshalAs, not as ANSI under the default
		/// character set.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfAConverterSetLog(IntPtr converter,
			[MarshalAs(UnmanagedType.LPWStr)] string logPath,
			[MarshalAs(UnmanagedType.LPWStr)] string language);
		#endregion

	}
}
