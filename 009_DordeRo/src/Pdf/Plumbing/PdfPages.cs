/*
 * Represents a node of a PDF page tree, a dictionary with /Kids, /Count and optional /Parent, on
 * top of the read-only PdfDictionary wrapper. It overrides the value getters so /Kids and the page
 * box keys come back as PdfKids and PdfRectangle wrappers built from the native handle, instead of
 * the generic item. Resources, MediaBox, CropBox and Rotate follow the /Parent chain when this
 * node lacks the entry. Emit walks the tree recursively, writing a Pages element for each inner
 * node and handing each leaf to PdfPage.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DordeRo.Pdf.Plumbing
{
  public class PdfPages : PdfDictionary, DordeRo.Plumbing.IPagesCollection
  {
    /// <summary>
    /// Cache for the Kids property, filled on first access and never refreshed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfKids kids;

    public PdfPages()
      : base()
    {
    }

    private bool IsRectangleItem(string key)
    {
      if ((key == "MediaBox")
        || (key == "CropBox")
        || (key == "ArtBox")
        || (key == "BleedBox")
        || (key == "TrimBox"))
        return true;
      else
        return false;
    }

    internal override PdfItem GetDictionaryValue(int i)
    {
      // The key at index i is read before the value so Kids and box entries get their typed
      // wrappers during enumeration as well.
      if (GetDictionaryKey(i) == "Kids")
        return new PdfKids(item, i, document);

      if (IsRectangleItem(GetDictionaryKey(i)))
        return new PdfRectangle(item, i, document);

      return base.GetDictionaryValue(i);
    }
    /// <summary>
    /// For Kids and box keys a wrapper is returned without checking that the key exists, so
    /// this["MediaBox"] does not reach the KeyNotFoundException path; callers check ContainsKey
    /// first.
    /// </summary>
    internal override PdfItem GetDictionaryValue(string key)
    {
      if (key == "Kids")
        return new PdfKids(item, key, document);

      if (IsRectangleItem(key))
        return new PdfRectangle(item, key, document);

      return base.GetDictionaryValue(key);
    }

    public int PageCount
    {
      get
      {
        // /Count is resolved through any indirection, read as a PdfNumber and cast to int, which
        // drops any fraction.
        return (int)((PdfNumber)PdfItem.GetIndirectionItem(this["Count"])).Value;
      }
    }

    public PdfPages Parent
    {
      get
      {
        // A node without /Parent is the root, and the inherited-value getters below stop there.
        if (this.ContainsKey("Parent"))
          return (PdfPages)PdfItem.GetIndirectionItem(this["Parent"]);
        else
          return null;
      }
    }

    public PdfKids Kids
    {
      get
      {
        if (kids == null)
          kids = (PdfKids)PdfItem.GetIndirectionItem(this["Kids"]);

        return kids;
      }
    }
    /// <summary>
    /// These values come from this node, or else from the parent chain; a root node without the
    /// entry gives null, and gives 0 for Rotate.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfDictionary Resources
    {
      get
      {
        PdfDictionary retValue = null;
        if (this.ContainsKey("Resources"))
          retValue = (PdfDictionary)PdfItem.GetIndirectionItem(this["Resources"]);
        else if (Parent != null)
          retValue = Parent.Resources;
        return retValue;
      }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfRectangle MediaBox
    {
      get
      {
        PdfRectangle retValue = null;
        // Each Parent step reads and resolves /Parent again, so a deep tree walks the native
        // dictionaries once per level on every call.
        if (this.ContainsKey("MediaBox"))
          retValue = (PdfRectangle)PdfItem.GetIndirectionItem(this["MediaBox"]);
        else if (Parent != null)
          retValue = Parent.MediaBox;
        return retValue;
      }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfRectangle CropBox
    {
      get
      {
        PdfRectangle retValue = null;
        if (this.ContainsKey("CropBox"))
          retValue = (PdfRectangle)PdfItem.GetIndirectionItem(this["CropBox"]);
        else if (Parent != null)
          retValue = Parent.CropBox;
        return retValue;
      }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int Rotate
    {
      get
      {
        if (this.ContainsKey("Rotate"))
          return (int)((PdfNumber)PdfItem.GetIndirectionItem(this["Rotate"])).Value;
        else if (Parent != null)
          return Parent.Rotate;
        else
          return 0;
      }
    }

    /// <summary>
    /// Writes a Pages element with its PageCount attribute and then each kid in /Kids order.
    /// </summary>
    internal override void Emit(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("Pages");
      xmlWriter.WriteAttributeString("PageCount", PageCount.ToString());
      foreach (PdfItem item in Kids)
      {
        PdfDictionary dictionaryItem = (PdfDictionary)PdfItem.GetIndirectionItem(item);
        // Any kid whose /Type is not "Pages" is treated as a PdfPage, and for those the raw kid
        // must be a PdfReference, since the reference itself is passed to PdfPage.Emit.
        if (dictionaryItem.Type == "Pages")
          ((PdfPages)dictionaryItem).Emit(xmlWriter);
        else
          ((PdfPage)dictionaryItem).Emit(xmlWriter, (PdfReference)item);
      }
      xmlWriter.WriteEndElement();
    }
  }
}
