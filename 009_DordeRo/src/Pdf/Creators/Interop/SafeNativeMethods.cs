/*
 * Declares the print-provider interface used to produce PDF files from other documents. A provider
 * handle is created from a file by a generic call or one of the application-specific calls, and is
 * used by the option, callback, print and result calls. It is finally released with
 * PDFCreatorClosePrintProvider. The target printer is set without a provider handle, so that
 * setting is not tied to any one provider.
 */
using System;
using System.Runtime.InteropServices;

using DordeRo.Pdf.Creators.Plumbing;
using DordeRo.Interop;


namespace DordeRo.Pdf.Creators.Interop
{
    internal static class SafeNativeMethods
    {
        #region Common Methods

        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorSetTargetPrinter( [MarshalAs(UnmanagedType.LPWStr)] string strPrinterName );

        /// <summary>
        /// There is no MarshalAs here, but CharSet.Unicode on the attribute still sends strFileName
        /// as UTF-16, the same as the calls below.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorCreatePrintProvider( string strFileName, ref IntPtr pPrintProvider );
        
        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorCreateMSWordPrintProviderFromFile( [MarshalAs(UnmanagedType.LPWStr)] string strFileName, ref IntPtr pPrintProvider );

        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorCreateExcelPrintProviderFromFile( [MarshalAs(UnmanagedType.LPWStr)] string strFileName, ref IntPtr pPrintProvider );

        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorCreatePowerPointPrintProviderFromFile( [MarshalAs(UnmanagedType.LPWStr)] string strFileName, ref IntPtr pPrintProvider );

        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorCreatePublisherPrintProviderFromFile( [MarshalAs(UnmanagedType.LPWStr)] string strFileName, ref IntPtr pPrintProvider );

        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorCreateImagePrintProviderFromFile( [MarshalAs(UnmanagedType.LPWStr)] string strFileName, ref IntPtr pPrintProvider );

        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorClosePrintProvider( IntPtr pPrintProvider );

        /// <summary>
        /// Hold a reference to the delegate for as long as the provider may report progress,
        /// because native code keeps only a function pointer.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorSetProgressCallback( IntPtr pPrintProvider, ProgressEventDelegate progress );

        /// <summary>
        /// The result code is written back through the reference as an unsigned integer.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorGetCreationResult( IntPtr pPrintProvider, ref uint Result );

        /// <summary>
        /// The value goes across as a COM VARIANT named by strOptionName.
        /// </summary>
        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorSetOption( IntPtr pPrintProvider, [MarshalAs(UnmanagedType.LPWStr)] string strOptionName, [MarshalAs(UnmanagedType.Struct)] object value);
        
        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorGetOption( IntPtr pPrintProvider, [MarshalAs(UnmanagedType.LPWStr)] string strOptionName, [MarshalAs(UnmanagedType.Struct)] ref object value);
        
        [DllImport("Framework.dll", CharSet = CharSet.Unicode)]
        public static extern NativeError PDFCreatorPrint( IntPtr pPrintProvider );

        #endregion
    }
}
