/*
 * Declares the option, Word-detection and callback entry points that act on a converter handle.
 * Options travel as COM VARIANTs named by a path string. Each callback set is wired up with an
 * attach call and removed with the matching detach call.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace DordeRo.Converters.Interop
{
	using DordeRo.Plumbing;
	using DordeRo.Converters.Plumbing;
	using DordeRo.Interop;

    internal static class SafeNativeMethods
    {
		#region Converter Methods

		/// <summary>
		/// The object is marshaled as a VARIANT, so it must hold a type COM interop can convert,
		/// such as a number, bool or string; the getter below fills a VARIANT back into its ref
		/// object.
		/// </summary>
		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterSetOption( IntPtr converter, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Struct)] object value );

		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterGetOption( IntPtr converter, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Struct)] ref object value );

		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterResetOptions( IntPtr converter );

		/// <summary>
		/// UnmanagedType.Bool maps the flag to a four-byte Win32 BOOL.
		/// </summary>
		[DllImport("ConverterCore.dll")]
		public static extern NativeError PdfConverterIsWordInstalled( IntPtr converter, [MarshalAs(UnmanagedType.Bool)] ref bool bIsWordInstalled );

        /// <summary>
        /// Native code keeps only function pointers, so the caller must hold references to both
        /// delegates until the detach call, or the garbage collector may reclaim them.
        /// </summary>
        [DllImport("ConverterCore.dll")]
        public static extern NativeError PdfConverterAttachProgressCallback( IntPtr converter, ProgressEventDelegate progressCallback, WarningEventDelegate warningCallback );

        [DllImport("ConverterCore.dll")]
        public static extern NativeError PdfConverterDetachProgressCallback( IntPtr converter );
		#endregion

		#region Pdf/A Converter Methods

        /// <summary>
        /// These entries resolve against Framework.dll rather than ConverterCore.dll, as do
        /// PdfAConverterCreate and PdfAConverterClose.
        /// </summary>
        [DllImport("Framework.dll")]
        public static extern NativeError PdfAConverterAttachProgressCallback( IntPtr converter, ProgressEventDelegate progressCallback, WarningEventDelegate warningCallback );

        [DllImport("Framework.dll")]
        public static extern NativeError PdfAConverterDetachProgressCallback( IntPtr converter );

		#endregion
	}
}
