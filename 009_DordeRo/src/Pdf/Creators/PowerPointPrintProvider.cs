using System;
using System.IO;
using DordeRo.Interop;
using DordeRo.Plumbing;
using DordeRo.Pdf;
using DordeRo.Pdf.Plumbing;
using DordeRo.Pdf.Creators.Interop;
using DordeRo.Pdf.Creators.Plumbing;

namespace DordeRo.Pdf.Creators
{
	/// <summary>
	/// Class that operates the Solid PDF Creators Office Suite
	/// </summary>
	public class PowerPointPrintProvider : OfficePrintProvider
	{
        /// <summary>
        /// Supported extensions by this printer.
        /// </summary>
        internal static string supportedExtensions = "|.ppt|.pptx|";

        /// <summary>
        /// Slide layout for PowerPoint.
        /// </summary>
		internal PowerPointLayout layout;

        /// <summary>
        /// Frames slides.
        /// </summary>
		internal bool frames;

		/// <summary>
		/// Create a new interface to IxbeRo for printing.
		/// </summary>
		public PowerPointPrintProvider()
		{
		}

        /// <summary>
        /// Supported extensions by this printer.
        /// </summary>
        public override string SupportedExtensions
        {
            // Every extension is enclosed by '|' on both sides, so ".ppt" and ".pptx" are separate
            // entries that cannot match each other.
            get { return PowerPointPrintProvider.supportedExtensions; }
        }

        /// <summary>
        /// Prints the document at the given path using the Creator parameters that have been set.
        /// </summary>
        /// <param name="path">Path of document to load and print.</param>
        public override void Print(string path)
        {
            base.Print(path);
        }

		/// <summary>
		/// Gets/Sets the slide layout output.
		/// </summary>
		public PowerPointLayout Layout
		{
			get { return this.layout; }
			set { this.layout = value; }
		}

		/// <summary>
		/// Gets/Sets the ability to use partial slide animations as seperate frames in the PDF output. Default is false.
		/// </summary>
		public bool Frames
		{
			get { return this.frames; }
			set { this.frames = value; }
		}

		/// <summary>
		/// Sets the options within IxbeRo to operate as the developer intends.
		/// </summary>
		/// <param name="pPrintProvider">Print Provider to set the internal options in.</param>
		internal override void SetInternalOptions(IntPtr pPrintProvider)
		{
			// The options shared by every Office provider are set first. The PowerPoint ones
			// follow.
			base.SetInternalOptions (pPrintProvider);

			// PowerPoint
            Object var = this.layout;
			string option = "PDFC_OPTIONS_PPT_LAYOUT";
			// The layout enum is passed boxed as an object. On failure, the message names the
			// provider handle, the option and the output type to help diagnose the error.
			NativeError error = SafeNativeMethods.PDFCreatorSetOption(pPrintProvider, option, var);
			if(error != NativeError.Ok)
				throw new InvalidOperationException(Properties.Resources.FrameworkError + " PDFCreatorSetOption (" + pPrintProvider.ToString()+" , " + option + " , " + this.OutputType.ToString()+") == "+error.ToString());

			// PowerPoint
			var = this.frames;
			option = "PDFC_OPTIONS_PPT_FRAMESLIDES";
			// The frames flag is passed boxed as a bool through the same option call.
			error = SafeNativeMethods.PDFCreatorSetOption(pPrintProvider, option, var);
			if(error != NativeError.Ok)
				throw new InvalidOperationException(Properties.Resources.FrameworkError + " PDFCreatorSetOption (" + pPrintProvider.ToString()+" , " + option + " , " + this.OutputType.ToString()+") == "+error.ToString());
		}
	}
}
