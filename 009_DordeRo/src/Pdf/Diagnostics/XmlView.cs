#region Using Directives

using System;
using System.Xml;

#endregion

namespace DordeRo.Pdf.Diagnostics
{
    #region Public Classes
	///<summary>
	///Discloses the contents of a PDF document as an XML view.
	///<summary>
    public class XmlView
    {
        #region Private Fields
        private PdfDocument pdfDocument;
        private XmlTextWriter xmlWriter;
        #endregion

        #region Public Properties
		///<summary>
		///Gets or sets the PdfDocument of the current instance.
		///<summary>
        public PdfDocument PdfDocument
        {
            get
            {
                return pdfDocument;
            }
            set
            {
                pdfDocument = value;
            }
        }

		///<summary>
		///Gets or sets the instance of the XmlTextWriter that will be used to disclose the XML view.
		///<summary>
        public XmlTextWriter XmlTextWriter
        {
            get
            {
                return xmlWriter;
            }
            set
            {
                xmlWriter = value;
            }
        }
        #endregion

        #region Public Methods
		///<summary>
		///Produce the PDF document in XML format by using the current PdfDocument 
		///and the XmlTextWriter defined for the object.
		///</summary>
		public void Write()
        {
            this.Write(pdfDocument, xmlWriter);
        }

		///<summary>
		///Produce a PDF document in XML format.
		///</summary>
		///<param name="xmlwriter">An XmlTextWriter instance to be used to display the XML view.</param>
		///<param name="pdfdocument">A PdfDocument instance represents the PDF document to be displayed.</param>
        private void Write(PdfDocument pdfdocument, XmlTextWriter xmlwriter)
        {
            // The fields are tested here, not the parameters, and the argument names in the
            // exceptions match the parameters.
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlwriter", Properties.Resources.ArgumentNull);
            }
            if (pdfDocument == null)
            {
                throw new ArgumentNullException("pdfdocument", Properties.Resources.ArgumentNull);
            }
            // An unopened document is opened on demand, so Write can be called right after the
            // document is assigned.
            if (!pdfDocument.IsPdfLoaded)
            {
                pdfDocument.Open();
            }
            
            // Indentation is forced on the caller's writer, overriding any formatting set on it
            // beforehand.
            xmlWriter.Formatting = System.Xml.Formatting.Indented;
            
            pdfDocument.Emit(xmlWriter);
            // Flush pushes the output to the stream, but the writer is left open for the caller to
            // close.
            xmlWriter.Flush();
        }
        #endregion
    }
    #endregion
}
