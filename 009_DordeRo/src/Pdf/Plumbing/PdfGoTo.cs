using System;
using System.Xml;
using DordeRo;

namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	/// Represents the GoTo action.
	/// </summary>
	public class PdfGoTo : PdfAction
	{
		/// <summary>
		/// Create a new instance of a GoTo action.
		/// </summary>
		public PdfGoTo() { }

		/// <summary>
		/// Emits active XML for the action.
		/// </summary>
		/// <param name="xmlWriter">The XmlWriter to write the element to.</param>
		internal override void Emit(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("Action");  
			xmlWriter.WriteAttributeString("S", this.S.ToString());
			// D can be any item, so its ToString form is written. For a string destination that is
			// the text in parentheses.
			xmlWriter.WriteAttributeString("D", this.D.ToString());
			xmlWriter.WriteEndElement();
		} 
	}
}
