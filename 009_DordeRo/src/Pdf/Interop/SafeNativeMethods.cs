/*
 * Declares the document, object-tree, page and metadata entry points over native handles. A
 * document handle comes from PdfDocumentCreate, is given a path and passwords, and is closed with
 * PdfDocumentClose; load and save live in the companion unsafe class. From PdfDocumentGetRoot or
 * PdfDocumentGetInfo the caller walks the object tree. It asks each item its type, reads
 * dictionaries and arrays by index, reads scalar values, and turns references into objects with
 * PdfReferenceGetObject. All but the last two calls return a NativeError and pass results back
 * through ref or out parameters.
 */
using System;
using System.Runtime.InteropServices;

using DordeRo.Pdf.Plumbing;
using DordeRo.Interop;


namespace DordeRo.Pdf.Interop
{
	internal static class SafeNativeMethods
	{
		#region PdfDocument Methods

		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentCreate( ref IntPtr document, int quiz, int ego );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentClose( IntPtr document );
		/// <summary>
		/// The path arrives as a raw pointer, so the caller allocates the native string, owns it
		/// and frees it after the call. The declaration fixes no encoding, so the caller's choice
		/// must match what the native side reads. The password setters below follow the same rule.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentSetPath( IntPtr document, IntPtr path );
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentSetUserPassword( IntPtr document, IntPtr password );
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentSetOwnerPassword( IntPtr document, IntPtr password );
		/// <summary>
		/// AccessPermissions is a flags enum sent as its integer value; for example, Printing
		/// combines 0x0004 and 0x0800 into 0x0804.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentSetPermissions( IntPtr document, EncryptionAlgorithm algorithm, IntPtr ownerPassword,
											IntPtr userPassword, AccessPermissions permissions );

		/// <summary>
		/// All three outputs are written back through references, so the caller supplies variables
		/// to receive them.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentGetPermissions( IntPtr document, ref EncryptionAlgorithm algorithm,
																	ref AccessPermissions permissions, 
																	ref AuthenticationModeType authenticationMode );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentDecodeAllStreams( IntPtr document );
        
        [DllImport("Framework.dll")]
        public static extern NativeError PdfDocumentAppend( IntPtr document, IntPtr documentToAppend );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentGetRoot( IntPtr document, ref IntPtr item );
		
		[DllImport("Framework.dll")]
		public static extern NativeError PdfDocumentGetInfo( IntPtr document, ref IntPtr item );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfObjectGetType( IntPtr item, IntPtr document, ref uint type );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfObjectGetGenerationID( IntPtr item, ref int id  );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfObjectGetObjectID( IntPtr item, ref int id  );
		
        [DllImport("Framework.dll")]
        public static extern NativeError PdfObjectGetItem( IntPtr item, ref IntPtr  newItem  );
        
        /// <summary>
        /// The count is written back through the reference and bounds the index passed to
        /// PdfDictionaryGetKey and PdfDictionaryGetValue.
        /// </summary>
        [DllImport("Framework.dll")]
        public static extern NativeError PdfDictionaryGetCount( IntPtr item, ref int count );

        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        public static extern NativeError PdfDictionaryGetKey( IntPtr item, int i, ref IntPtr key  );

        [DllImport("Framework.dll")]
        public static extern NativeError PdfDictionaryGetValue( IntPtr item, int i, ref IntPtr newItem  );

        /// <summary>
        /// The key string goes out as ANSI through CharSet.Ansi.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        public static extern NativeError PdfDictionaryGetValueByKey( IntPtr item, string key, ref IntPtr newItem  );

        [DllImport("Framework.dll")]
        public static extern NativeError PdfArrayGetCount( IntPtr item, ref int count  );
        
        [DllImport("Framework.dll")]
        public static extern NativeError PdfArrayGetValue( IntPtr item, int i, ref IntPtr newItem  );
        
        /// <summary>
        /// Size and data pointer come back separately because PDF strings may hold arbitrary bytes,
        /// so the caller copies nSize bytes instead of reading up to a terminator.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        public static extern NativeError PdfStringGetValue( IntPtr item, ref int nSize, ref IntPtr value  );

        /// <summary>
        /// The byte array passes as a bare pointer, so nSize carries its length.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        public static extern NativeError PdfStringSetValue( IntPtr item, int nSize, [MarshalAs(UnmanagedType.LPArray)] byte[] value );

        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        public static extern NativeError PdfNameGetValue( IntPtr item, ref IntPtr value  );
        
        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        public static extern NativeError PdfNameSetValue( IntPtr item, string value  );

        [DllImport("Framework.dll")]
        public static extern NativeError PdfNumberGetValue( IntPtr item, ref double key  );
        
        [DllImport("Framework.dll")]
        public static extern NativeError PdfNumberSetValue( IntPtr item, double key  );

        /// <summary>
        /// U1 makes the bool a single byte, not the four-byte BOOL used by the converter calls.
        /// </summary>
        [DllImport("Framework.dll")]
        public static extern NativeError PdfBooleanGetValue(IntPtr item, [MarshalAs(UnmanagedType.U1)] out bool key);
        
        [DllImport("Framework.dll")]
        public static extern NativeError PdfBooleanSetValue( IntPtr item, [MarshalAs(UnmanagedType.U1)] bool key );

        [DllImport("Framework.dll")]
        public static extern NativeError PdfReferenceGetGenerationID( IntPtr item, ref int id  );

        [DllImport("Framework.dll")]
        public static extern NativeError PdfReferenceGetObjectID( IntPtr item, ref int id  );


        /// <summary>
        /// Unlike the other item calls, this one takes the document handle first.
        /// </summary>
        [DllImport("Framework.dll")]
        public static extern NativeError PdfReferenceGetObject( IntPtr document, IntPtr item, ref IntPtr obj  );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfPageDrawBitmap( IntPtr document, IntPtr item, int nDPI, ref IntPtr bits );

		/// <summary>
		/// The angle is passed by reference, so native code can write a value back into it; the
		/// deskew call below does the same with a double.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfPageAutoRotate( IntPtr document, IntPtr item, ref int nAngle );
		[DllImport("Framework.dll")]
		public static extern NativeError PdfPageDeskew( IntPtr document, IntPtr item, ref double nAngle );

		[DllImport("Framework.dll")]
		public static extern NativeError PdfMetadataPreapare( IntPtr document, IntPtr item );
		/// <summary>
		/// The caller sets the StringBuilder's capacity and passes that size as nSize. The name and
		/// value marshal as ANSI under the default character set.
		/// </summary>
		[DllImport("Framework.dll")]
		public static extern NativeError PdfMetadataGetValue( IntPtr document, IntPtr item, string name, System.Text.StringBuilder value, int nSize );
		[DllImport("Framework.dll")]
		public static extern NativeError PdfMetadataSetValue( IntPtr document, IntPtr item, string name, string value );

        /// <summary>
        /// Returns false if the handle is not a valid GDI object or could not be deleted.
        /// </summary>
        [DllImport("GDI32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Binds to LoadLibraryA, so the file name goes out as ANSI; the result is zero when the
        /// module cannot be loaded.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryA", CharSet = CharSet.Ansi)]
        public static extern int LoadLibrary(string lpLibFileName);

		#endregion
	}
}
