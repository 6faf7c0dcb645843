/*
 * Declares document load and save calls, dictionary entry creation, and a drawing-engine switch.
 * The switch takes no document handle, so the setting is not tied to any one document.
 */
using System;
using System.Runtime.InteropServices;

using DordeRo.Pdf.Plumbing;
using DordeRo.Interop;


namespace DordeRo.Pdf.Interop
{
    internal static class UnsafeNativeMethods
	{
		#region "PdfDocument Methods"

		[DllImport("Framework.dll")]
		public static extern NativeError PdfOptimizedDocumentSave( IntPtr document );

		
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentLoad( IntPtr document );
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentSave( IntPtr document );




        /// <summary>
        /// The new entry's handle comes back through newItem, and the key is sent as ANSI.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        public static extern NativeError PdfDictionaryCreateEntry( IntPtr item, uint type, string key, ref IntPtr newItem );
        
		[DllImport("Framework.dll")]
		public static extern NativeError PdfSetGraphicsMode( DrawingCore drawingMode );

		/// <summary>
		/// The current engine is written back through the reference as a DrawingCore value.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfGetGraphicsMode(ref DrawingCore drawingMode);

		#endregion
  
	}
}
