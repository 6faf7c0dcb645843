using System;
using System.IO;
using DordeRo.Interop;
using DordeRo.Properties;
using DordeRo.Pdf;
using DordeRo.Pdf.Creators;
using DordeRo.Pdf.Creators.Interop;
using Microsoft.Win32;
using System.Collections.Generic;


namespace DordeRo.Pdf.Creators
{
    /// <summary>
    /// Converts files to PDF that are supported by the Microsoft Word application.
    /// </summary>
    public class WordPrintProvider : OfficePrintProvider
    {
        internal static string supportedExtensions = "|.doc|.rtf|.docx|";

        public WordPrintProvider()
        {
            if( string.IsNullOrEmpty( CynoLio.Word ) )
            {
                throw new InvalidOperationException( Properties.Resources.NeedsWord );
            }

            // The list is created here, so derived providers such as WordPerfectPrintProvider get
            // it through this constructor.
            headingStyles = new List<string>();
        }

        public override string SupportedExtensions
        {
            get
            {
                return supportedExtensions;
            }
        }

        /// <summary>
        /// The PDF bookmarks ("marks") created will be a hierarchy based on the headingStyles.
        /// For example, passing in "Heading1" and "Heading2" will cause ALL text in the
        /// Word document that uses the "Heading1" style to be marked with PDF bookmarks.
        /// In addition, ALL text referred to as "Heading2" style will be marked too.
        /// The style "Heading2" will be a child of "Heading1".
        /// </summary>
        /// <param name="headingStyle">String containing the name of the document style to be marked.</param>
        public void AddHeadingStyle( string headingStyle )
        {
            headingStyles.Add( headingStyle );
        }

        public override void Print( string path )
        {
            // A .docx file needs Word with major version 12 or later. Other extensions skip this
            // check.
            if( Path.GetExtension( path ).ToLower() == ".docx" )
            {
                if( CynoLio.WordVersion.ProductMajorPart < 12 )
                {
                    throw new InvalidOperationException( Resources.NeedsWord2007 );
                }
            }
            base.Print( path );
        }

        /// <exclude />
        internal override void SetInternalOptions( IntPtr pPrintProvider )
        {
            base.SetInternalOptions( pPrintProvider );

            // keep the default bookmark hierarchy when no heading styles were added
            if( Bookmarks && headingStyles.Count == 0 )
            {
                // The defaults are added to the list itself, so later calls find three styles and
                // do not add them again.
                AddHeadingStyle( "Heading 1" );
                AddHeadingStyle( "Heading 2" );
                AddHeadingStyle( "Heading 3" );
            }

            int i = 0;
            NativeError retCmd = NativeError.Success;
            // The nth style maps to bookmark level n through headingLevelOptionNames. A tenth
            // style maps to level 1 again, and an eleventh runs past the array and throws
            // IndexOutOfRangeException. A native failure aborts with the option name and error
            // code in the message.
            foreach( string headingStyle in headingStyles )
            {
                object option = headingStyle;
                string name = headingLevelOptionNames[i];
                retCmd = Interop.SafeNativeMethods.PDFCreatorSetOption( pPrintProvider, name, option );
                if( retCmd != NativeError.Success )
                {
                    throw new InvalidOperationException( Properties.Resources.FrameworkError
                      + " PDFCreatorSetOption (" + pPrintProvider.ToString()
                      + " , " + name + " , "
                      + this.OutputType.ToString() + ") == " + retCmd.ToString() );
                }
                i++;
            }
        }

        private static string[] headingLevelOptionNames = new string[] {
      "PDFC_OPTIONS_BOOKMARK_LEVEL1",
      "PDFC_OPTIONS_BOOKMARK_LEVEL2",
      "PDFC_OPTIONS_BOOKMARK_LEVEL3",
      "PDFC_OPTIONS_BOOKMARK_LEVEL4",
      "PDFC_OPTIONS_BOOKMARK_LEVEL5",
      "PDFC_OPTIONS_BOOKMARK_LEVEL6",
      "PDFC_OPTIONS_BOOKMARK_LEVEL7",
      "PDFC_OPTIONS_BOOKMARK_LEVEL8",
      "PDFC_OPTIONS_BOOKMARK_LEVEL9",
      "PDFC_OPTIONS_BOOKMARK_LEVEL1"         // Last item is a duplicate of the first
    };

        internal List<string> headingStyles;
    }

    public class WordPerfectPrintProvider : WordPrintProvider
    {
        internal static string supportedExtensions2 = "|.wpd|";

        public WordPerfectPrintProvider()
        {
            if( string.IsNullOrEmpty( CynoLio.Word ) )
            {
                throw new InvalidOperationException( Properties.Resources.NeedsWord );
            }
        }

        public override string SupportedExtensions
        {
            get
            {
                return supportedExtensions2;
            }
        }


        /// <summary>
        /// WordPerfect files go through the Word print provider created from the file, so Word must
        /// be present.
        /// </summary>
        public override NativeError CreatePrintProvider( string strFileName, ref IntPtr pPrintProvider )
        {
            return Interop.SafeNativeMethods.PDFCreatorCreateMSWordPrintProviderFromFile(
              strFileName,
              ref pPrintProvider );
        }
    }
}
