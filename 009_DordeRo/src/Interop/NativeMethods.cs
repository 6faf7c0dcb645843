/*
 * Declares the callback signatures and error codes used by the interop classes, plus global entry
 * points that take no document or converter handle.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DordeRo.Interop
{
	using DordeRo.Converters.Interop;
	using DordeRo.Interop;

	/// <summary>
	/// Native code calls back through this signature with UTF-16 status text, and the int result is
	/// handed back to the native caller.
	/// </summary>
	internal delegate int ProgressEventDelegate( int progress, int progressMax, int statusCode, [MarshalAs( UnmanagedType.LPWStr )] string statusText );
	internal delegate int WarningEventDelegate( [MarshalAs( UnmanagedType.LPWStr )] string message );

	/// <summary>
	/// Pdf processing errors.
	/// </summary>
	public enum NativeError
	{
		/// <summary>
		/// Every entry-point declaration in these interop classes that returns a code returns one
		/// of these values.
		/// </summary>
		Success = 0,
		Fail = -1,
		AlreadyLoaded = -2,
		BadData = -3,
		IOError = -4,
		WrongPassword = -5,
		NoUserNoOwner = -6,
		NoUserOwner = -7,
		UserNoOwner = -8,
		UserOwner = -9,
		InvalidLicense = -10,
		UnavailableAction = -11,
        /// <summary>
        /// Unlike the other codes this one is positive, so a failure test written as result &lt; 0
        /// would let it through, while result != Success catches it.
        /// </summary>
        FileHasCopyProtection = 5
	}

    internal static class NativeMethods
    {
        #region Global Functions

        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        static public extern NativeError Ipsum( int a, int b, int c, ref IntPtr d );
        
        [DllImport("Framework.dll", CharSet = CharSet.Ansi)]
        static public extern NativeError Lorem( string a, int b, int c, ref int d );

        /// <summary>
        /// All five strings are sent as UTF-16 through MarshalAs, even though the attribute sets no
        /// CharSet.
        /// </summary>
        [DllImport("ConverterCore.dll")]
        static public extern NativeError PdfServerSessionUnlock(
            [MarshalAs(UnmanagedType.LPWStr)] string email,
            [MarshalAs(UnmanagedType.LPWStr)] string unlockCode, 
            [MarshalAs(UnmanagedType.LPWStr)] string orgName, 
            [MarshalAs(UnmanagedType.LPWStr)] string userName,
            [MarshalAs(UnmanagedType.LPWStr)] string packageCode);
#endregion
    }
}
