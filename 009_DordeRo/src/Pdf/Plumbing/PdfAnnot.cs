/*
 * Wraps a PDF annotation dictionary, giving typed access to its Rect, Subtype and action entries
 * and writing it out as an Annot XML element. Lookups of the Rect key, by index or by name, return
 * a PdfRectangle instead of the base item. The A and AA actions are resolved on first read and
 * cached in fields.
 */
using System;
using System.Diagnostics;
using System.Xml;

using DordeRo.Plumbing;
using DordeRo.Pdf.Interop;

namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	///
	/// </summary>
	public class PdfAnnot : PdfDictionary
	{
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private PdfAction action;
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private PdfAction additionalAction;

		/// <summary>
		///
		/// </summary>
		public PdfAnnot()
		{
		}

		private Boolean IsRectangleItem( String key )
		{
			switch ( key )
			{
				case @"Rect":
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Both overloads route the Rect entry to PdfRectangle, so the cast in the Rect property
		/// holds; every other key falls through to the base.
		/// </summary>
		internal override PdfItem GetDictionaryValue( Int32 i )
		{
			if ( IsRectangleItem( GetDictionaryKey( i ) ) )
			{
				return new PdfRectangle( this.item, i, document);
			}

			return base.GetDictionaryValue( i );
		}

		internal override PdfItem GetDictionaryValue( String key )
		{
			if ( IsRectangleItem( key ) )
			{
				return new PdfRectangle( this.item, key, document );
			}

			return base.GetDictionaryValue( key );
		}

		/// <summary>
		///
		/// </summary>
		public PdfRectangle Rect
		{
			get
			{
				return (PdfRectangle) GetIndirectionItem( this[@"Rect"] );
			}
		}

		/// <summary>
		///
		/// </summary>
		public String Subtype
		{
			get
			{
				return ( (PdfName) this[@"Subtype"] ).Value;
			}
		}

		/// <summary>
		///
		/// </summary>
		public PdfAction A
		{
			get
			{
				// If the lookup yields null, the cache stays empty and the lookup repeats on the
				// next read.
				if ( ( ContainsKey( @"A" ) ) && ( action == null ) )
				{
					action = (PdfAction) GetIndirectionItem(
						GetDictionaryValue( @"A", @"Action" ), @"Action" );
				}

				return action;
			}
		}

		/// <summary>
		///
		/// </summary>
		public PdfAction AA
		{
			get
			{
				if ( ( ContainsKey( @"AA" ) ) && ( additionalAction == null ) )
				{
					additionalAction = (PdfAction) GetIndirectionItem(
						GetDictionaryValue( @"AA", "Action" ), "Action" );
				}

				return additionalAction;
			}
		}

		internal override void Emit( XmlWriter xmlWriter )
		{
			xmlWriter.WriteStartElement( @"Annot" );

			xmlWriter.WriteAttributeString( @"Rect", Rect.ToString() );

			// Actions are written as child elements after the Rect attribute, since XmlWriter
			// requires attributes before any child content.
			if ( A != null )
			{
				A.Emit( xmlWriter );
			}

			if ( AA != null )
			{
				AA.Emit( xmlWriter );
			}

			xmlWriter.WriteEndElement();
		}
	}
}
