using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DordeRo.Interop;
using DordeRo.Plumbing;
using DordeRo.Pdf.Interop;

namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	/// Represents the page object. This dictionary needs no Type or Subtype. Refer to the Pdf Specification for more information.
	/// </summary>
	public class PdfPage : PdfDictionary
	{
		/// <summary>
		/// List of annotations for the page.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PdfArray annots;

		/// <summary>
		/// Creates a new instance of a page.
		/// </summary>
		public PdfPage() { }

		/// <summary>
		/// Whether the key represents a Rectangle item.
		/// </summary>
		/// <param name="key">The item's name.</param>
		/// <returns>Whether the item is a rectangle item.</returns>
		private bool IsRectangleItem(string key)
		{
			// These five keys are returned as PdfRectangle wrappers, both by index and by key
			// lookup.
			return key == "MediaBox" || 
				key == "CropBox" || 
				key == "ArtBox" || 
				key == "BleedBox" || 
				key == "TrimBox";
		}

		/// <summary>
		/// Handles page-specific items differently (rectangles).
		/// </summary>
		/// <param name="i">The index of the item to retrieve.</param>
		/// <returns>The PdfItem at the given index.</returns>
		internal override PdfItem GetDictionaryValue(int i)
		{
			if (IsRectangleItem(this.GetDictionaryKey(i)))
			{
				return new PdfRectangle(this.item, i, this.document);
			}
			return base.GetDictionaryValue(i);
		}

		/// <summary>
		/// Handles page-specific items differently (rectangles).
		/// </summary>
		/// <param name="key">The name of the item to retrieve.</param>
		/// <returns>The PdfItem at the given key.</returns>
		internal override PdfItem GetDictionaryValue(string key)
		{
			if (IsRectangleItem(key))
			{
				return new PdfRectangle(this.item, key, this.document);
			}
			return base.GetDictionaryValue(key);
		}

		/// <summary>
		/// Gets the parent dictionary of the page.
		/// </summary>
		public PdfPages Parent
		{
			get { return (PdfPages)PdfItem.GetIndirectionItem(this["Parent"]); }
		}

		/// <summary>
		/// Gets the contents array or stream for the page.
		/// </summary>
		public PdfItem Contents
		{
			get
			{
				PdfItem contents = null;
				if(this.ContainsKey("Contents")) contents = this["Contents"];
				return contents;
			}
		}

		/// <summary>
		/// Gets the dictionary containing the resources of the page.
		/// </summary>
		public PdfDictionary Resources
		{
			get
			{
				PdfDictionary resources = null;
				// When the page has no Resources entry, the parent's resources are used. Each
				// level falls back to its own parent in turn.
				if(this.ContainsKey("Resources")) resources = (PdfDictionary)PdfItem.GetIndirectionItem(this["Resources"]);
				if(resources == null)
				{
					if(this.Parent != null) 
						resources = this.Parent.Resources;
				}
				return resources;
			}
		}

		/// <summary>
		/// The value of the auto-rotation.
		/// </summary>
		public int Rotate
		{
			get
			{
				int rotate = 0;

				if (this.ContainsKey("Rotate"))
				{
					// The number is truncated to an int. When the entry is absent, the parent's
					// value is used, and 0 when there is no parent.
					rotate = (int)((PdfNumber)PdfItem.GetIndirectionItem(this["Rotate"])).Value; 
				}
				else if (this.Parent != null)
				{
					rotate = this.Parent.Rotate;
				}

				return rotate;
			}
		}

		/// <summary>
		/// The Rectangle representing the visible region of the page.
		/// </summary>
		public PdfRectangle CropBox
		{
			get
			{
				PdfRectangle rect = null;
				if(this.ContainsKey("CropBox")) rect = (PdfRectangle)PdfItem.GetIndirectionItem(this["CropBox"]);
				if(rect == null)
				{
					if(this.Parent != null) 
						rect = this.Parent.CropBox;
				}
				if(rect==null)
				{
					// When no CropBox is found on the page or its parent, the MediaBox is used.
					// That throws if no MediaBox can be found either.
					rect = this.MediaBox;
				}
				return rect;
			}
		}

		/// <summary>
		/// The Rectangle representing the boundaries of the page.
		/// </summary>
		public PdfRectangle MediaBox
		{
			get
			{
				PdfRectangle rect = null;

				if(this.ContainsKey("MediaBox")) rect = (PdfRectangle)PdfItem.GetIndirectionItem(this["MediaBox"]);
				if(rect == null)
				{
					if(this.Parent != null) 
					{
						// The parent's lookup returns a wrapper even when the key is missing, with
						// a zero handle. That is why the handle is tested, not null, before moving
						// up another level.
						rect = (PdfRectangle)this.Parent.GetDictionaryValue("MediaBox");
						if(rect.item == IntPtr.Zero && this.Parent.Parent != null)
							rect = (PdfRectangle)this.Parent.Parent.GetDictionaryValue("MediaBox");
						if(rect.item == IntPtr.Zero && this.Parent.Parent.Parent != null)
							rect = (PdfRectangle)this.Parent.Parent.Parent.GetDictionaryValue("MediaBox");
					}
				}
				// With no usable rectangle up to three levels up, this throws instead of returning
				// null.
				if(rect == null || rect.item == IntPtr.Zero)
					throw new InvalidOperationException(Properties.Resources.MediaBoxMissing);
				return rect;
			}
		}

		/// <summary>
		/// The Rectangle, in default user space, representing the region to which the page's contents should be cropped.
		/// </summary>
		public PdfRectangle BleedBox
		{
			get
			{
				PdfRectangle rect = null;
				if(this.ContainsKey("BleedBox")) rect = (PdfRectangle)PdfItem.GetIndirectionItem(this["BleedBox"]);
				if(rect == null)
				{
					// BleedBox, TrimBox and ArtBox all default to the CropBox, and through it to
					// the MediaBox.
					rect = this.CropBox;
				}
				return rect;
			}
		}

		/// <summary>
		/// The Rectangle, in default user space, representing the region of the page containing significant content.
		/// </summary>
		public PdfRectangle TrimBox
		{
			get
			{
				PdfRectangle rect = null;
				if(this.ContainsKey("TrimBox")) rect = (PdfRectangle)PdfItem.GetIndirectionItem(this["TrimBox"]);
				if(rect == null)
				{
					rect = this.CropBox;
				}
				return rect;
			}
		}

		/// <summary>
		/// The Rectangle, in default user space, representing the region of the document which has been preprocessed.
		/// </summary>
		public PdfRectangle ArtBox
		{
			get
			{
				PdfRectangle rect = null;
				if(this.ContainsKey("ArtBox")) rect = (PdfRectangle)PdfItem.GetIndirectionItem(this["ArtBox"]);
				if(rect == null)
				{
					rect = this.CropBox;
				}
				return rect;
			}
		}

		/// <summary>
		/// The array of annotations.
		/// </summary>
		public PdfArray Annots
		{
			get
			{
				// The array is cached after the first lookup. It stays null while there is no
				// Annots entry.
				if(this.ContainsKey("Annots") && this.annots == null)
					this.annots = (PdfArray)PdfItem.GetIndirectionItem(this["Annots"]);

				return this.annots;
			}
		}

		/// <summary>
		/// The date the page was last modified.
		/// </summary>
		public PdfDate LastModified
		{
			get
			{
				if(this.ContainsKey("LastModified"))
				{
					string modified = ((PdfString)PdfItem.GetIndirectionItem(this["LastModified"])).Value;
					// The date is read through PdfString.Value, so it must decode as ASCII or as
					// UTF-16BE with its marker.
					return PdfDate.Parse(modified);
				}
				return null;
			}
		}

		/// <summary>
		/// Draws the PDF page into a bitmap of the specified DPI.
		/// </summary>
		/// <param name="nDpi">The resolution of the image to draw.</param>
		/// <returns>A bitmap version of the PDF page.</returns>
		public Bitmap DrawBitmap(int nDpi)
		{
			if (this.item == System.IntPtr.Zero)
				throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
			lock (LicenseCollection.Instance)
			{
				// Rendering needs the PdfFree permission. The check happens under the same lock as
				// the native calls.
				if (!CynoLio.LicenseCollection.Allows(LicensePermissions.PdfFree))
				{
					throw new InvalidOperationException(Properties.Resources.LicenseViolation);
				}
				else
				{
					IntPtr hbm = IntPtr.Zero;

					DrawingCore drawingCore = DrawingCore.Gdi;
					NativeError error = UnsafeNativeMethods.PdfGetGraphicsMode(ref drawingCore);

					// The drawing mode in use is saved, and GDI+ is forced only for this render.
					// It is set back only after a successful draw.
					if(drawingCore != DrawingCore.GdiPlus)
						error = UnsafeNativeMethods.PdfSetGraphicsMode(DrawingCore.GdiPlus);

					if(error == NativeError.Ok)
					{
						//instantiate a useless pen just to get some functions to load in time
						Pen uselessPen = new Pen(Color.Blue);
						uselessPen.Dispose();

						error = SafeNativeMethods.PdfPageDrawBitmap(document, item, nDpi, ref hbm);

						if(drawingCore != DrawingCore.GdiPlus && error == NativeError.Ok)
							error = UnsafeNativeMethods.PdfSetGraphicsMode(drawingCore);
					}

					if(error != NativeError.Ok)
						throw new System.InvalidOperationException(Properties.Resources.FrameworkError);
				
					// FromHbitmap makes a GDI+ copy. The native handle is therefore freed with
					// DeleteObject below, once the copy exists.
					Bitmap bitmapOut = Image.FromHbitmap(hbm);
				
					if (this.Rotate != 0)
					{
						// Rotate is taken in quarter turns, with negative values turning the other
						// way. For example, 90 gives 1 (Rotate90, clockwise) and -90 gives -1
						// (Rotate270). Values such as 45 or 450 give 0 or 5 and leave the bitmap
						// unrotated.
						int iRotate = this.Rotate/90;
						if(iRotate < 0)
						{
							switch(iRotate)
							{
								case -1: bitmapOut.RotateFlip(RotateFlipType.Rotate270FlipNone);break;
								case -2: bitmapOut.RotateFlip(RotateFlipType.Rotate180FlipNone);break;
								case -3: bitmapOut.RotateFlip(RotateFlipType.Rotate90FlipNone);break;
								default: break;
							}
						}
						else
						{
							switch(iRotate)
							{
								case 1: bitmapOut.RotateFlip(RotateFlipType.Rotate90FlipNone);break;
								case 2: bitmapOut.RotateFlip(RotateFlipType.Rotate180FlipNone);break;
								case 3: bitmapOut.RotateFlip(RotateFlipType.Rotate270FlipNone);break;
								default: break;
							}
						}
					}

					// Without the distribution permission, a red caption is drawn onto the
					// rendered page.
					if(!LicenseCollection.Instance.DistributionOk())
					{
						// The font size is 2.5% of the bitmap width. For example, a width of 800
						// px gives a size of 20.
						float fontSize = ((float)bitmapOut.Width)*0.05f/2.0f;
						Font font = new Font(FontFamily.GenericSansSerif, fontSize);

						Graphics g = Graphics.FromImage(bitmapOut);
							
						Size size = System.Windows.Forms.TextRenderer.MeasureText("www.docvendor.example", font);

						// The text is centred horizontally and sits 2 px above the bottom edge.
						// The bitmap has already been rotated, so the caption follows the rotated
						// orientation.
						g.DrawString("www.docvendor.example", font, System.Drawing.Brushes.Red, new System.Drawing.Point(bitmapOut.Width/2-size.Width/2, bitmapOut.Height-size.Height-2));

						g.Flush();

						font.Dispose();
						g.Dispose();
					}

					DordeRo.Pdf.Interop.SafeNativeMethods.DeleteObject(hbm);    
					return bitmapOut;
				}
			}
		}

	/// <summary>
	/// Finds and corrects rotated to heads-up
	/// </summary>
	/// <returns>The number of degrees the page was rotated.</returns>
	public int AutoRotate()
	{
		int rotate=0;
		if (this.item == System.IntPtr.Zero)
			throw new System.InvalidOperationException(Properties.Resources.UnknownFrameworkError);

		lock (LicenseCollection.Instance)
		{
			// The native engine both changes the page and reports how many degrees it turned it.
			NativeError error = SafeNativeMethods.PdfPageAutoRotate(document, item, ref rotate);
			if(error != NativeError.Ok)
				throw new System.InvalidOperationException(Properties.Resources.FrameworkError);
		}
		return(rotate);
	}

	/// <summary>
	/// Finds and corrects skew and rotation in a page
	/// </summary>
	/// <returns>The number of degrees the page was rotated or skewed.</returns>
	public double Deskew()
	{
		double angle=0.0;
		if (this.item == System.IntPtr.Zero)
			throw new System.InvalidOperationException(Properties.Resources.UnknownFrameworkError);

		lock (LicenseCollection.Instance)
		{
			// The returned angle comes straight from the engine. It covers rotation as well as
			// skew.
			NativeError error = SafeNativeMethods.PdfPageDeskew(document, item, ref angle);
			if(error != NativeError.Ok)
				throw new System.InvalidOperationException(Properties.Resources.FrameworkError);
		}
		return(angle);
	}

		/// <summary>
		/// Emits active XML for the page.
		/// </summary>
		/// <param name="xmlWriter">The XmlWriter for writing to.</param>
		/// <param name="reference">The reference of the page.</param>
		internal override void Emit(System.Xml.XmlWriter xmlWriter, PdfReference reference)
		{
			xmlWriter.WriteStartElement("Page");
			xmlWriter.WriteAttributeString("ObjectId", reference.ObjectId.ToString());
			xmlWriter.WriteAttributeString("GenerationId", reference.GenerationId.ToString());
			
			if(this.LastModified != null)
				xmlWriter.WriteAttributeString("LastModified", this.LastModified.ToString());

			if(this.MediaBox != null)
				xmlWriter.WriteAttributeString("MediaBox", this.MediaBox.ToString());

			if(this.CropBox != null)
				xmlWriter.WriteAttributeString("CropBox", this.CropBox.ToString());

			if(this.BleedBox != null)
				xmlWriter.WriteAttributeString("BleedBox", this.BleedBox.ToString());

			if(this.TrimBox != null)
				xmlWriter.WriteAttributeString("TrimBox", this.TrimBox.ToString());

			if(this.ArtBox != null)
				xmlWriter.WriteAttributeString("ArtBox", this.ArtBox.ToString());

			xmlWriter.WriteAttributeString("Rotate",this.Rotate.ToString());

			// Annotation entries may be references, so each one is resolved before it is emitted.
			if(this.Annots != null)
			{
				xmlWriter.WriteStartElement("Annots");
				foreach(PdfItem annot in this.Annots)
				{
					PdfDictionary annotation = (PdfDictionary)PdfItem.GetIndirectionItem(annot);
					annotation.Emit(xmlWriter);
				}
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteEndElement();
		}
	}
}
