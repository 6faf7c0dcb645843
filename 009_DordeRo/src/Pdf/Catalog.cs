using System;
using System.Diagnostics;
using System.Xml;
using DordeRo;
using DordeRo.Plumbing;
using DordeRo.Pdf.Plumbing;
using DordeRo.Pdf.Creators.Plumbing;

namespace DordeRo.Pdf
{
	/// <summary>
	/// Represents the catalog for pdf documents. <see href="PdfFreeProgrammersGuide_ENU.pdf">Free API's Programmer's Guide</see>.
	/// </summary>
	public class Catalog : ICatalog
	{
		/// <summary>
		/// The catalog dictionary.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDictionary catalog;

		/// <summary>
		/// The page list of the document represented as a pages collection.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPages pages;

		/// <summary>
		/// The viewer preferences.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ViewerPreferences viewerPreferences;

		/// <summary>
		/// The outlines.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfOutlines outlines;

		/// <summary>
		/// The optional content properties.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal OptionalContentProperties optionalContentProperties;

		/// <summary>
		/// The document for the catalog.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDocument document;

		/// <summary>
		/// The current page.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int currentPage;

		/// <summary>
		/// The catalog dictionary is taken from the document once and kept. Every lazily built
		/// member below reads from it.
		/// </summary>
		internal Catalog(PdfDocument document)
		{
			this.document = document;
			this.catalog = this.document.CatalogDictionary;
		}

		/// <summary>
		/// Creates a wrapper catalog for the document.
		/// </summary>
		/// <param name="document">The document the catalog is for.</param>
		/// <returns>Returns an fiCatalog wrapper for a specific document.</returns>
		public static ICatalog Create(Document document)
		{
			if(document  == null)
				throw new ArgumentNullException("document", Properties.Resources.ArgumentNull);
			
			// No new wrapper is built here. Every call for the same document returns that
			// document's own catalog.
			return document.Catalog;
		}

		/// <summary>
		/// If true, then the catalog requires saving.
		/// </summary>
		internal bool Dirty
		{
			set
			{
				document.Dirty = value;
			}
		}
		
		/// <summary>
		/// Gets the PdfPages (page list) for the catalog.
		/// </summary>
		public IPagesCollection Pages
		{
			get
			{
				// The result is cached only when the entry exists. Without a Pages entry this
				// returns null and checks again on each later get.
				if(pages == null && this.catalog.ContainsKey("Pages"))
					pages = (PdfPages)PdfItem.GetIndirectionItem(this.catalog["Pages"]);

				return pages;
			}
		}

		/// <summary>
		/// Gets and Sets the current page 
		/// </summary>
		public int CurrentPage
		{
			get
			{
				return currentPage;
			}

			set
			{
				// Pages are numbered from 1. The allowed range is 1 to PageCount, and 0 is
				// rejected.
				if ((value > this.Pages.PageCount) ||
					(value < 1))
					throw new ArgumentOutOfRangeException("value", value,
						Properties.Resources.CurrentPageRange);
				currentPage = value;

			}
		}

		/// <summary>
		/// Gets the list of display options.
		/// </summary>
		public ViewerPreferences ViewerPreferences
		{
			get
			{
				// A new wrapper is made only when the catalog has the entry. Otherwise the result
				// is null, so callers must check for it.
				if(viewerPreferences == null && this.catalog.ContainsKey("ViewerPreferences"))
					viewerPreferences = new ViewerPreferences(this);

				return viewerPreferences;
			}
		}

		/// <summary>
		/// Gets the PdfOutlines (Bookmarks) for the catalog.
		/// </summary>
		public PdfOutlines Outlines
		{
			get
			{
				if(outlines == null && this.catalog.ContainsKey("Outlines"))
					outlines = (PdfOutlines)PdfItem.GetIndirectionItem(this.catalog["Outlines"], "Outlines");

				return outlines;
			}
		}

		/// <summary>
		/// Gets the Optional Content Properties for the catalog.
		/// </summary>
		public OptionalContentProperties OptionalContentProperties
		{
			get
			{
				if(optionalContentProperties == null && this.catalog.ContainsKey("OCProperties"))
					optionalContentProperties = new OptionalContentProperties(this);

				return optionalContentProperties;
			}
		}

		/// <summary>
		/// Confirms that the catalog has a dictionary to represent it.
		/// </summary>
		internal void ConfirmDictionary()
		{
			if(this.catalog == null)
				throw new InvalidOperationException(Properties.Resources.NotImplemented);
		}

		/// <summary>
		/// Confirms that the catalog contains a dictionary item already, if it doesn't create one of the specified type.
		/// </summary>
		/// <param name="key">The dictionary key.</param>
		/// <param name="type">The dictionary type.</param>
		internal void ConfirmItem(string key, PdfObjectType type)
		{
			// An existing entry is kept and reused. Only a missing one is created with the given
			// type.
			if (!this.catalog.ContainsKey(key))
				this.catalog.AddPdfType(key, type);
		}

		/// <summary>
		/// The version of the pdf file in the document.
		/// </summary>
		public string Version
		{
			get
			{
				// This returns null both when the catalog dictionary is absent and when it has no
				// Version entry.
				if (this.catalog != null && this.catalog.ContainsKey("Version"))
					return ((PdfName)PdfItem.GetIndirectionItem(this.catalog["Version"])).Value;
				return null;
			}
		}

		/// <summary>
		/// The Type value of the Catalog dictionary.
		/// </summary>
		public string Type
		{
			get
			{
				if (this.catalog != null)
					return this.catalog.Type;
				return null;
			}
		}

		/// <summary>
		/// Gets or sets the page layout.
		/// </summary>
		public PageLayout PageLayout
		{
			get
			{
				if(this.catalog != null && this.catalog.ContainsKey("PageLayout"))
				{
					// An unknown name or a missing entry both read as SinglePage. That is the same
					// value as the fallback below.
					switch(((PdfName)PdfItem.GetIndirectionItem(this.catalog["PageLayout"])).Value)
					{
						case "SinglePage": return PageLayout.SinglePage;
						case "OneColumn": return PageLayout.OneColumn;
						case "TwoColumnLeft": return PageLayout.TwoColumnLeft;
						case "TwoColumnRight": return PageLayout.TwoColumnRight;
						case "TwoPageLeft": return PageLayout.TwoPageLeft;
						case "TwoPageRight": return PageLayout.TwoPageRight;
					}
				}
				return PageLayout.SinglePage;
			}

			set
			{
				// The comparison goes through the getter. So setting SinglePage on a catalog with
				// no entry writes nothing and leaves the document clean.
				if(this.PageLayout != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("PageLayout", PdfObjectType.Name);
					PdfName pdfName = (PdfName)PdfItem.GetIndirectionItem(this.catalog["PageLayout"]);
					// The enum name is written as the PDF name. The getter maps those same names
					// back, so a value read back matches the one set.
					pdfName.Value = value.ToString();
					// This marks the owning document as needing to be saved.
					this.Dirty = true;
				}
			}		
		}

		/// <summary>
		/// Gets or sets the page mode.
		/// </summary>
		public PageMode PageMode
		{
			get
			{
				if(this.catalog != null && this.catalog.ContainsKey("PageMode"))
				{
					switch(((PdfName)PdfItem.GetIndirectionItem(this.catalog["PageMode"])).Value)
					{
						case "UseNone": return PageMode.UseNone;
						case "UseOutlines": return PageMode.UseOutlines;
						case "UseThumbs": return PageMode.UseThumbs;
						case "FullScreen": return PageMode.FullScreen;
						case "UseOC": return PageMode.UseOC;
						case "UseAttachments": return PageMode.UseAttachments;
					}
				}
				return PageMode.UseNone;
			}

			set
			{
				if(this.PageMode != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("PageMode", PdfObjectType.Name);
					PdfName pdfName = (PdfName)PdfItem.GetIndirectionItem(this.catalog["PageMode"]);
					pdfName.Value = value.ToString();
					this.Dirty = true;
				}
			}		
		}

		/// <summary>
		/// Adds active nodes for the catalog. Active nodes provide debugging value.
		/// </summary>
		/// <param name="xmlWriter">The XmlWriter to write into.</param>
		internal void Emit(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("Catalog");
			// XmlWriter requires attributes to come before child elements, so PageLayout, PageMode
			// and Version must be written before any nested Emit.
			xmlWriter.WriteAttributeString("PageLayout", this.PageLayout.ToString());
			xmlWriter.WriteAttributeString("PageMode", this.PageMode.ToString());
	
			if(this.Version != null)
				xmlWriter.WriteAttributeString("Version", this.Version.ToString());

			if(this.ViewerPreferences != null)
				this.ViewerPreferences.Emit(xmlWriter);

			if(this.Outlines != null)
				this.Outlines.Emit(xmlWriter);

			if(this.OptionalContentProperties != null)
				this.OptionalContentProperties.Emit(xmlWriter);

			if(this.Pages != null)
				((PdfPages)this.Pages).Emit(xmlWriter);
			
			xmlWriter.WriteEndElement();
		}
	}
}
