using System;
using System.Xml;
using DordeRo.Pdf.Plumbing;

namespace DordeRo.Pdf
{
	/// <summary>
	/// Provides access to the viewer preferences of a PdfDocument.
	/// </summary>
	public partial class ViewerPreferences
	{
		/// <summary>
		/// Stays null when the catalog has no ViewerPreferences entry. Getters then return
		/// defaults, and setters call ConfirmDictionary before touching it.
		/// </summary>
		internal PdfDictionary viewerPreferences = null;
		internal Catalog catalog = null;
		/// <summary>
		/// Cache for PrintPageRange. It is built on the first read and returned unchanged after
		/// that, until a new range is set.
		/// </summary>
		internal PageRange pagerange = null;

		/// <summary>
		/// Only wraps an existing ViewerPreferences entry. Nothing is added to the catalog here, so
		/// just reading a document never changes it.
		/// </summary>
		internal ViewerPreferences(Catalog cat)
		{
			catalog = cat;
			if (catalog.catalog.ContainsKey("ViewerPreferences"))
			{
				viewerPreferences = (PdfDictionary)PdfItem.GetIndirectionItem(catalog.catalog["ViewerPreferences"]);
			}
		}

		/// <summary>
		/// Creates ViewerPreferences associated with a provided Catalog.
		/// </summary>
		/// <param name="catalog">The Catalog for which the Viewer Preferences are to be created.</param>
		/// <returns>The ViewerPreferences that were created.</returns>
		public static ViewerPreferences Create(Catalog catalog)
		{
			// An empty string message is not enough for ArgumentNullException, so the resource
			// text is passed.
			if (catalog == null)
			{
				throw new ArgumentNullException("catalog", Properties.Resources.ArgumentNull);
			}
			// Returns the catalog's own instance rather than a new object, so every caller shares
			// one set of preferences.
			return catalog.ViewerPreferences;
		}

		/// <summary>
		/// Adds the key with a fresh value of the given type only when it is absent; an existing
		/// value is kept as it is. viewerPreferences must already be non-null, so call
		/// ConfirmDictionary first.
		/// </summary>
		internal void ConfirmItem(string key, PdfObjectType type)
		{
			if (!viewerPreferences.ContainsKey(key))
			{
				viewerPreferences.AddPdfType(key, type);
			}
		}

		/// <summary>
		/// Write-only. It forwards to the catalog so that a change here marks the whole document as
		/// changed.
		/// </summary>
		internal bool Dirty
		{
			set
			{
				catalog.Dirty = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the window's title bar should display the document title.  If false, it displays the file name.
		/// </summary>
		public bool DisplayDocumentTitle
		{
			// An absent dictionary and an absent key both read as false, the same as an explicit
			// false.
			get
			{
				if (viewerPreferences == null)
				{
					return false;
				}
				else if (!viewerPreferences.ContainsKey("DisplayDocTitle"))
				{
					return false;
				}
				else
				{
					return ((PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["DisplayDocTitle"])).Value;
				}
			}
			set
			{
				// The comparison goes through the getter, so setting the default on a document
				// without the entry neither creates the dictionary nor marks the document dirty.
				if (this.DisplayDocumentTitle != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("DisplayDocTitle", PdfObjectType.Boolean);
					PdfBoolean pb = (PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["DisplayDocTitle"]);
					pb.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the window should be centered on the screen.
		/// </summary>
		public bool CenterWindow
		{
			get
			{
				if (viewerPreferences == null)
				{
					return false;
				}
				else if (!viewerPreferences.ContainsKey("CenterWindow"))
				{
					return false;
				}
				else
				{
					return ((PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["CenterWindow"])).Value;
				}
			}
			set
			{
				if (this.CenterWindow != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("CenterWindow", PdfObjectType.Boolean);
					PdfBoolean pb = (PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["CenterWindow"]);
					pb.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the window should be resized on the screen.
		/// </summary>
		public bool FitWindow
		{
			get
			{
				if (viewerPreferences == null)
				{
					return false;
				}
				else if (!viewerPreferences.ContainsKey("FitWindow"))
				{
					return false;
				}
				else
				{
					return ((PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["FitWindow"])).Value;
				}
			}
			set
			{
				if (this.FitWindow != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("FitWindow", PdfObjectType.Boolean);
					PdfBoolean pb = (PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["FitWindow"]);
					pb.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the Toolbar is viewable.
		/// </summary>
		public bool HideToolBar
		{
			get
			{
				if (viewerPreferences == null)
				{
					return false;
				}
				else if (!viewerPreferences.ContainsKey("HideToolbar"))
				{
					return false;
				}
				else
				{
					return ((PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["HideToolbar"])).Value;
				}
			}
			set
			{
				if (this.HideToolBar != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("HideToolbar", PdfObjectType.Boolean);
					PdfBoolean pb = (PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["HideToolbar"]);
					pb.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the menu bar is viewable.
		/// </summary>
		public bool HideMenuBar
		{
			get
			{
				if (viewerPreferences == null)
				{
					return false;
				}
				else if (!viewerPreferences.ContainsKey("HideMenubar"))
				{
					return false;
				}
				else
				{
					return ((PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["HideMenubar"])).Value;
				}
			}
			set
			{
				if (this.HideMenuBar != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("HideMenubar", PdfObjectType.Boolean);
					PdfBoolean pb = (PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["HideMenubar"]);
					pb.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the user interface should obscure document navigation controls.
		/// </summary>
		public bool HideWindowUI
		{
			get
			{
				if (viewerPreferences == null)
				{
					return false;
				}
				else if (!viewerPreferences.ContainsKey("HideWindowUI"))
				{
					return false;
				}
				else
				{
					return ((PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["HideWindowUI"])).Value;
				}
			}
			set
			{
				if (this.HideWindowUI != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("HideWindowUI", PdfObjectType.Boolean);
					PdfBoolean pb = (PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["HideWindowUI"]);
					pb.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether a printer should pick the paper tray to use based on the size of the PDF document.
		/// </summary>
		public bool PickTrayByPdfSize
		{
			get
			{
				if (viewerPreferences == null)
				{
					return false;
				}
				else if (!viewerPreferences.ContainsKey("PickTrayByPDFSize"))
				{
					return false;
				}
				else
				{
					return ((PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["PickTrayByPDFSize"])).Value;
				}
			}
			set
			{
				if (this.PickTrayByPdfSize != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("PickTrayByPDFSize", PdfObjectType.Boolean);
					PdfBoolean pb = (PdfBoolean)PdfItem.GetIndirectionItem(viewerPreferences["PickTrayByPDFSize"]);
					pb.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of copies to be printed when the Print dialog is opened.  Valid values are 1 through 5 inclusively.
		/// </summary>
		public int NumberOfCopies
		{
			get
			{
				// The stored number is cast to int, so a fractional value such as 2.7 reads as 2.
				if (viewerPreferences != null && viewerPreferences.ContainsKey("NumCopies"))
				{
					return (int)((PdfNumber)PdfItem.GetIndirectionItem(viewerPreferences["NumCopies"])).Value;
				}
				else
				{
					// With no entry the value is 1, one copy.
					return 1;
				}
			}
			set
			{
				// The range check runs before the equality check, so 0 or 6 always throws, even
				// when it matches the stored value. For example 3 is accepted and 6 throws.
				if (value < 1 || value > 5)
				{
					throw new InvalidOperationException(Properties.Resources.BadNumCopies);
				}
				if (this.NumberOfCopies != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("NumCopies", PdfObjectType.Number);
					PdfNumber pn = (PdfNumber)PdfItem.GetIndirectionItem(viewerPreferences["NumCopies"]);
					pn.Value = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="NonFullScreenPageMode" /> enumeration that the viewer should display when exiting from full-screen mode.
		/// </summary>
		public DordeRo.Pdf.NonFullScreenPageMode NonFullScreenPageMode
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("NonFullScreenPageMode"))
				{
					// A name outside the four known values falls through to UseNone below, the
					// same as a missing entry.
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["NonFullScreenPageMode"])).Value)
					{
						case "UseNone":
							return DordeRo.Pdf.NonFullScreenPageMode.UseNone;
						case "UseOutlines":
							return DordeRo.Pdf.NonFullScreenPageMode.UseOutlines;
						case "UseThumbs":
							return DordeRo.Pdf.NonFullScreenPageMode.UseThumbs;
						case "UseOC":
							return DordeRo.Pdf.NonFullScreenPageMode.UseOC;
					}
				}
				return DordeRo.Pdf.NonFullScreenPageMode.UseNone;
			}
			set
			{
				if (this.NonFullScreenPageMode != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("NonFullScreenPageMode", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["NonFullScreenPageMode"]);
					// The enum member name is written as the PDF name. Member names must therefore
					// match the case labels in the getter, or a written value reads back as
					// UseNone.
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="DordeRo.Pdf.ReadingDirection" /> that the document reads.
		/// </summary>
		public DordeRo.Pdf.ReadingDirection ReadingDirection
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("Direction"))
				{
					// Any name other than L2R or R2L reads as L2R.
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["Direction"])).Value)
					{
						case "L2R":
							return DordeRo.Pdf.ReadingDirection.L2R;
						case "R2L":
							return DordeRo.Pdf.ReadingDirection.R2L;
					}
				}
				return DordeRo.Pdf.ReadingDirection.L2R;
			}
			set
			{
				if (this.ReadingDirection != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("Direction", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["Direction"]);
					// Stored as the enum name, so only the spellings L2R and R2L round-trip.
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the boundary that is to be displayed.
		/// </summary>
		public PageBoundary ViewArea
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("ViewArea"))
				{
					// Unknown names and a missing entry both give CropBox. The same rule holds for
					// ViewClip, PrintArea and PrintClip.
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["ViewArea"])).Value)
					{
						case "CropBox":
							return PageBoundary.CropBox;
						case "MediaBox":
							return PageBoundary.MediaBox;
						case "BleedBox":
							return PageBoundary.BleedBox;
						case "TrimBox":
							return PageBoundary.TrimBox;
						case "ArtBox":
							return PageBoundary.ArtBox;
					}
				}
				return PageBoundary.CropBox;
			}
			set
			{
				if (this.ViewArea != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("ViewArea", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["ViewArea"]);
					// The PageBoundary member name is written directly, so it must equal the PDF
					// box name matched in the getter.
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the boundary to which the contents of the page should be clipped when viewed on the screen.
		/// </summary>
		public PageBoundary ViewClip
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("ViewClip"))
				{
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["ViewClip"])).Value)
					{
						case "CropBox":
							return PageBoundary.CropBox;
						case "MediaBox":
							return PageBoundary.MediaBox;
						case "BleedBox":
							return PageBoundary.BleedBox;
						case "TrimBox":
							return PageBoundary.TrimBox;
						case "ArtBox":
							return PageBoundary.ArtBox;
					}
				}
				return PageBoundary.CropBox;
			}
			set
			{
				if (this.ViewClip != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("ViewClip", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["ViewClip"]);
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the boundary that is to be printed.
		/// </summary>
		public PageBoundary PrintArea
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("PrintArea"))
				{
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["PrintArea"])).Value)
					{
						case "CropBox":
							return PageBoundary.CropBox;
						case "MediaBox":
							return PageBoundary.MediaBox;
						case "BleedBox":
							return PageBoundary.BleedBox;
						case "TrimBox":
							return PageBoundary.TrimBox;
						case "ArtBox":
							return PageBoundary.ArtBox;
					}
				}
				return PageBoundary.CropBox;
			}
			set
			{
				if (this.PrintArea != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("PrintArea", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["PrintArea"]);
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the boundary to which the contents of the page should be clipped when printed.
		/// </summary>
		public PageBoundary PrintClip
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("PrintClip"))
				{
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["PrintClip"])).Value)
					{
						case "CropBox":
							return PageBoundary.CropBox;
						case "MediaBox":
							return PageBoundary.MediaBox;
						case "BleedBox":
							return PageBoundary.BleedBox;
						case "TrimBox":
							return PageBoundary.TrimBox;
						case "ArtBox":
							return PageBoundary.ArtBox;
					}
				}
				return PageBoundary.CropBox;
			}
			set
			{
				if (this.PrintClip != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("PrintClip", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["PrintClip"]);
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="DordeRo.Pdf.PrintScaling" /> that a viewer should use when printing this document.
		/// </summary>
		public PrintScaling PrintScaling
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("PrintScaling"))
				{
					// Any name other than AppDefault or None reads as AppDefault.
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["PrintScaling"])).Value)
					{
						case "AppDefault":
							return DordeRo.Pdf.PrintScaling.AppDefault;
						case "None":
							return DordeRo.Pdf.PrintScaling.None;
					}
				}
				return DordeRo.Pdf.PrintScaling.AppDefault;
			}
			set
			{
				if (this.PrintScaling != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("PrintScaling", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["PrintScaling"]);
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the default printing behavior for duplexed prints.
		/// </summary>
		public Duplex Duplex
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("Duplex"))
				{
					// Unrecognised names fall back to Simplex, the same as a missing entry.
					switch (((PdfName)PdfItem.GetIndirectionItem(viewerPreferences["Duplex"])).Value)
					{
						case "Simplex":
							return DordeRo.Pdf.Duplex.Simplex;
						case "DuplexFlipShortEdge":
							return DordeRo.Pdf.Duplex.DuplexFlipShortEdge;
						case "DuplexFlipLongEdge":
							return DordeRo.Pdf.Duplex.DuplexFlipLongEdge;
					}
				}
				return DordeRo.Pdf.Duplex.Simplex;
			}
			set
			{
				if (this.Duplex != value)
				{
					this.ConfirmDictionary();
					this.ConfirmItem("Duplex", PdfObjectType.Name);
					PdfName pn = (PdfName)PdfItem.GetIndirectionItem(viewerPreferences["Duplex"]);
					pn.Value = value.ToString();
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the default <see cref="PageRange" /> that is to be printed.
		/// </summary>
		public PageRange PrintPageRange
		{
			get
			{
				if (viewerPreferences != null && viewerPreferences.ContainsKey("PrintPageRange"))
				{
					// Only the first read, and the first after a new range is set, builds the range.
					// Later reads return the same cached object whether it came from the stored
					// array or from the document.
					if (pagerange == null)
					{
						PdfArray pa = (PdfArray)PdfItem.GetIndirectionItem(viewerPreferences["PrintPageRange"]);
						pagerange = new PageRange(pa);
					}
				}
				else
				{
					if (pagerange == null)
					{
						// With no stored range, the range is built from the document itself.
						pagerange = new PageRange(catalog.document);
					}
				}
				return pagerange;
			}
			set
			{
				this.ConfirmDictionary();
				this.ConfirmItem("PrintPageRange", PdfObjectType.Array);
				PdfArray pn = (PdfArray)PdfItem.GetIndirectionItem(viewerPreferences["PrintPageRange"]);
				if (value == null)
				{
					throw new ArgumentNullException("value", Properties.Resources.ArgumentNull);
				}
				value.ExtractPdfArray(pn);
				pagerange = null;
				this.Dirty = true;
			}
		}

		/// <summary>
		/// Every property is written through its getter. Absent entries therefore appear with their
		/// default values, and the XML cannot tell a missing key from an explicit default. Reading
		/// PrintPageRange here also fills its cache.
		/// </summary>
		internal void Emit(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("ViewerPreferences");
			// bool.ToString gives "True" or "False".
			xmlWriter.WriteAttributeString("CenterWindow", this.CenterWindow.ToString());
			xmlWriter.WriteAttributeString("DisplayDocumentTitle", this.DisplayDocumentTitle.ToString());
			xmlWriter.WriteAttributeString("Duplex", this.Duplex.ToString());
			xmlWriter.WriteAttributeString("FitWindow", this.FitWindow.ToString());
			xmlWriter.WriteAttributeString("HideMenuBar", this.HideMenuBar.ToString());
			xmlWriter.WriteAttributeString("HideToolBar", this.HideToolBar.ToString());
			xmlWriter.WriteAttributeString("HideWindowUI", this.HideWindowUI.ToString());
			xmlWriter.WriteAttributeString("NonFullScreenPageMode", this.NonFullScreenPageMode.ToString());
			xmlWriter.WriteAttributeString("NumberOfCopies", this.NumberOfCopies.ToString());
			xmlWriter.WriteAttributeString("PickTrayByPdfSize", this.PickTrayByPdfSize.ToString());
			xmlWriter.WriteAttributeString("PrintArea", this.PrintArea.ToString());
			xmlWriter.WriteAttributeString("PrintClip", this.PrintClip.ToString());
			xmlWriter.WriteAttributeString("PrintPageRange", this.PrintPageRange.ToString());
			xmlWriter.WriteAttributeString("PrintScaling", this.PrintScaling.ToString());
			xmlWriter.WriteAttributeString("ReadingDirection", this.ReadingDirection.ToString());
			xmlWriter.WriteAttributeString("ViewArea", this.ViewArea.ToString());
			xmlWriter.WriteAttributeString("ViewClip", this.ViewClip.ToString());
			xmlWriter.WriteEndElement();
		}
	}
}
