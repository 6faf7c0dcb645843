using System;
using System.Xml;
using DordeRo;

namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	/// Represents actions within Pdf documents.
	/// </summary>
	public class PdfAction : PdfDictionary
	{
		/// <summary>
		/// This caches the resolved D entry after the first read.
		/// </summary>
		private PdfItem d;

		/// <summary>
		/// Create a new instance of a PdfAction.
		/// </summary>
		public PdfAction() { }

		/// <summary>
		/// The type of the action (the S entry).
		/// </summary>
		public string S
		{
			get
			{
				// The S entry is cast directly, without resolving an indirection. It must be
				// stored as a direct name.
				return ((PdfName)this["S"]).Value;
			}
		}

		/// <summary>
		/// The second entry in the action. Really a PdfItem.
		/// </summary>
		public PdfItem D
		{
			get
			{
				// The lookup resolves indirection and is done only once. Later reads return the
				// cached item.
				if(this.d == null)
					this.d = PdfItem.GetIndirectionItem(this["D"]);
				return this.d;
			}
		}

		/// <summary>
		/// Emits active XML for the action.
		/// </summary>
		/// <param name="xmlWriter">The XmlWriter to write the element to.</param>
		internal override void Emit(System.Xml.XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("Action");  
			// Only the action type is written. Subclasses such as PdfGoTo add their own
			// attributes.
			xmlWriter.WriteAttributeString("S", this.S.ToString());
			xmlWriter.WriteEndElement();
		} 
	}
}
