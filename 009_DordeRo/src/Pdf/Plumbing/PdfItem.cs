using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml;
using DordeRo.Interop;
using DordeRo.Pdf.Interop;

namespace DordeRo.Pdf.Plumbing
{
    /// <summary>
    /// Base PdfItem.
    /// </summary>
	public class PdfItem
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfObjectType type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal IntPtr item = IntPtr.Zero;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IntPtr document = IntPtr.Zero;

		///<summary>
		///Default constructor.
		///<summary>
        protected PdfItem()
        {
        }

		///<summary>
		///Constructor that uses a native value.
		///<summary>
		///<param name="item">Pointer.</param>
		///<param name="i">Index.</param>
		///<param name="doc">Document pointer.</param>
		internal PdfItem(IntPtr item, int i, IntPtr doc)
		{
            // Every native call in this file runs under the LicenseCollection.Instance lock, so
            // calls into the native layer are serialised across threads.
            lock (LicenseCollection.Instance)
            {
                IntPtr newItem = IntPtr.Zero;
                // The lookup is by position. Any native failure becomes an exception, so a
                // half-built item is never returned from this path.
                NativeError err = SafeNativeMethods.PdfDictionaryGetValue(item, i, ref newItem);
                if (err == NativeError.Success)
                {
                    // The type is read before the fields are assigned, so this instance always
                    // holds a valid type.
                    PdfObjectType newItemObjectType = GetItemType(newItem, doc);
                    this.item = newItem;
                    this.document = doc;
                    this.type = newItemObjectType;
                    // The direct value is wrapped in its own typed item and resolved; the resolved
                    // native pointer and its type are copied back.
                    PdfItem indirect = PdfItem.GetIndirectionItem(PdfItem.CreatePdfItem(newItem, doc));
                    this.item = indirect.item;
                    this.type = indirect.type;
                }
                else
                {
                    throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                }
            }
		}

		///<summary>
		///Constructor that uses a native value.
		///<summary>
        ///<param name="item">Pointer.</param>
        ///<param name="key">String key.</param>
        ///<param name="doc">Document pointer.</param>
        internal PdfItem(IntPtr item, string key, IntPtr doc)
        {
            lock (LicenseCollection.Instance)
            {
                IntPtr newItem = IntPtr.Zero;
                // A missing key gives a zero pointer. The constructor then returns early and
                // leaves item zero and type at its default, and later accessors on such an
                // instance throw.
                NativeError err = SafeNativeMethods.PdfDictionaryGetValueByKey(item, key, ref newItem);
                // This is checked before err, so a missing key is never reported as an error even
                // if the native call failed.
                if (newItem == IntPtr.Zero)
                    return;
                if (err == NativeError.Success)
                {
                    // Unlike the index constructor, no indirection is resolved here; a reference
                    // value stays a reference.
                    PdfObjectType newItemObjectType = GetItemType(newItem, doc);
                    this.item = newItem;
                    this.document = doc;
                    this.type = newItemObjectType;
                }
                else
                {
                    throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                }
            }
        }

        
		///<summary>
		///Check an item type from the object pointer.
		///<summary>
		///<param name="item">Pointer.</param>
        ///<param name="doc">Document pointer.</param>
        ///<returns>A PdfObjectType from a pointer.</returns>
        internal static PdfObjectType GetItemType(IntPtr item, IntPtr document)
        {
            PdfObjectType value = PdfObjectType.Unknown;
            // A zero pointer is rejected before the native call, so callers can rely on a non-zero
            // item after a successful type lookup.
            if (item == IntPtr.Zero)
                throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
            lock (LicenseCollection.Instance)
            {
                uint t = 0;
                NativeError err = SafeNativeMethods.PdfObjectGetType(item, document, ref t);
                if (err == NativeError.Success)
                {
                    // The native type code is cast directly, so the enum values must stay
                    // numerically aligned with the native codes.
                    value = (PdfObjectType)t;
                }
                else
                {
                    throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                }
            }
            return value;
        }

		///<summary>
		///Creates a new PdfItem from a pointer.
		///<summary>
		///<param name="newItem">Pointer.</param>
		///<param name="doc">Document pointer.</param>
		///<returns>A new object of the correct type.</returns>
        internal static PdfItem CreatePdfItem(IntPtr newItem, IntPtr doc)
        {
            // An empty forceType means the dictionary's own /Type entry decides the subclass.
            return CreatePdfItem(newItem, doc, string.Empty);
        }

        ///<summary>
        ///Creates a new PdfItem from a pointer.
        ///<summary>
        ///<param name="newItem">Pointer.</param>
        ///<param name="doc">Document pointer.</param>
        ///<returns>A new object of the correct type.</returns>
        internal static PdfItem CreatePdfItem(IntPtr newItem, IntPtr doc, string forceType)
        {
            PdfItem returnItem = null;
            // The base type picks the first-level class. Dictionaries may then be replaced by a
            // more specific class below.
            PdfObjectType type = GetItemType(newItem, doc);
            switch (type)
            {
                case PdfObjectType.Object:
                    returnItem = new PdfObject();
                    break;
                case PdfObjectType.Reference:
                    returnItem = new PdfReference();
                    break;
                case PdfObjectType.Dictionary:
                    returnItem = new PdfDictionary();
                    break;
                case PdfObjectType.String:
                    returnItem = new PdfString();
                    break;
                case PdfObjectType.Name:
                    returnItem = new PdfName();
                    break;
                case PdfObjectType.Number:
                    returnItem = new PdfNumber();
                    break;
                case PdfObjectType.Boolean:
                    returnItem = new PdfBoolean();
                    break;
                case PdfObjectType.Array:
                    returnItem = new PdfArray();
                    break;
                case PdfObjectType.Stream:
                    returnItem = new PdfStreamObject();
                    break;
                case PdfObjectType.Null:
                    returnItem = new PdfNull();
                    break;
                default:
                    returnItem = new PdfItem();
                    break;
            }
            // These three fields are what every accessor reads. Any newly created replacement
            // object must receive all three again.
            returnItem.item = newItem;
            returnItem.document = doc;
            returnItem.type = type;
            if (type == PdfObjectType.Dictionary)
            {
                PdfDictionary dictionary = (PdfDictionary)returnItem;
                int count = dictionary.GetDictionaryCount();
                for (int i = 0; i < count; i++)
                {
                    string key = dictionary.GetDictionaryKey(i);
                    // With a non-empty forceType, the first key of any name triggers
                    // classification and the dictionary's own /Type is ignored. An empty
                    // dictionary, with count 0, always stays a plain PdfDictionary.
                    if (key == "Type" || !string.IsNullOrEmpty(forceType))
                    {
                        string dictionaryType = forceType;
                        if (string.IsNullOrEmpty(forceType))
                        {
                            // This cast assumes /Type holds a name; any other value type throws
                            // InvalidCastException here.
                            PdfName value = (PdfName)dictionary.GetDictionaryValue(i);
                            dictionaryType = value.Value;
                        }
                        // An unrecognised type name lets the loop continue with the next key. A
                        // dictionary whose /Type matches nothing is returned as a plain
                        // PdfDictionary.
                        if (dictionaryType == "Pages")
                        {
                            returnItem = new PdfPages();
                            returnItem.item = newItem;
                            returnItem.document = doc;
                            returnItem.type = type;
                            return returnItem;
                        }
                        else if (dictionaryType == "Page")
                        {
                            returnItem = new PdfPage();
                            returnItem.item = newItem;
                            returnItem.document = doc;
                            returnItem.type = type;
                            return returnItem;
                        }
                        else if (dictionaryType == "Outlines")
                        {
                            returnItem = new PdfOutlines();
                            returnItem.item = newItem;
                            returnItem.document = doc;
                            returnItem.type = type;
                            return returnItem;
                        }
                        else if (dictionaryType == "OutlineItem")
                        {
                            returnItem = new PdfOutlineItem();
                            returnItem.item = newItem;
                            returnItem.document = doc;
                            returnItem.type = type;
                            return returnItem;
                        }
                        else if (dictionaryType == "Annot")
                        {
                            // The object is built as PdfAnnot first so that Subtype can be read
                            // through it. It is then rebuilt as PdfLink when the subtype is
                            // "Link".
                            returnItem = new PdfAnnot();
                            returnItem.item = newItem;
                            returnItem.document = doc;
                            returnItem.type = type;
                            if (((PdfAnnot)returnItem).Subtype == "Link")
                            {
                                returnItem = new PdfLink();
                                returnItem.item = newItem;
                                returnItem.document = doc;
                                returnItem.type = type;
                                return returnItem;
                            }
                            return returnItem;
                        }
                        else if (dictionaryType == "Action")
                        {
                            // This works the same way as Annot: the S entry is read through
                            // PdfAction, then the object is rebuilt as PdfUriDictionary for "URI"
                            // or PdfGoTo for "GoTo". Other actions stay PdfAction.
                            returnItem = new PdfAction();
                            returnItem.item = newItem;
                            returnItem.document = doc;
                            returnItem.type = type;
                            if (((PdfAction)returnItem).S == "URI")
                            {
                                returnItem = new PdfUriDictionary();
                                returnItem.item = newItem;
                                returnItem.document = doc;
                                returnItem.type = type;
                                return returnItem;
                            }
                            if (((PdfAction)returnItem).S == "GoTo")
                            {
                                returnItem = new PdfGoTo();
                                returnItem.item = newItem;
                                returnItem.document = doc;
                                returnItem.type = type;
                                return returnItem;
                            }
                            return returnItem;
                        }
                    }
                }
            }
            return returnItem;
        }

		///<summary>
		///Gets the PdfObjectType for an item.
		///<summary>
		///<returns>PdfObjectType of the item.</returns>
		public PdfObjectType PdfObjectType
		{
			get
			{
				return type;
			}
		}

		///<summary>
		///Gets the indirected item. In the case where a reference points to an object, it will get the
		///resolved item.
		///<summary>
		///<param name="item">Current item to check.</param>
		///<returns>Item that the reference or object points to.</returns>
		public static PdfItem GetIndirectionItem(PdfItem item)
        {
            return GetIndirectionItem(item, string.Empty);
        }

        ///<summary>
        ///Gets the indirected item. In the case where a reference points to an object, it will get the
        ///resolved item.
        ///<summary>
        ///<param name="item">Current item to check.</param>
        ///<param name="forceType">What item type the object or reference must point to.</param>
        ///<returns>Item that the reference or object points to.</returns>
        public static PdfItem GetIndirectionItem(PdfItem item, string forceType)
        {
            // QPS1677114
            PdfItem retItem = item;
            // Only one Object wrapper is unwrapped, and only at the start. A reference that
            // resolves to an Object wrapper is not unwrapped again.
            if (retItem.PdfObjectType == PdfObjectType.Object)
                retItem = ((PdfObject)retItem).Item;
            // References are followed until a non-reference item is reached. A reference met a
            // second time raises an exception.
            List<string> visited = new List<string>();
            while (retItem.PdfObjectType == PdfObjectType.Reference)
            {
                PdfReference reference = (PdfReference)retItem;
                string id = reference.ObjectId.ToString() + " " + reference.GenerationId.ToString();
                if (visited.Contains(id))
                    throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                visited.Add(id);
                // forceType is passed on so that the target dictionary is classified as the
                // requested type rather than by its /Type.
                retItem = reference.Object.GetItem(forceType);
            }
            return retItem;
        }

		///<summary>
		///Emits an XML file.
		///<summary>
		///<param name="xmlWriter">XML writer.</param>
		///<param name="reference">Indirect reference to emit.</param>
		internal virtual void Emit(XmlWriter xmlWriter, PdfReference reference)
		{
			// A referenced item is written as an empty Item element carrying only its object and
			// generation numbers, not its contents.
			xmlWriter.WriteStartElement("Item");
			xmlWriter.WriteAttributeString("ObjectId", reference.ObjectId.ToString());
			xmlWriter.WriteAttributeString("GenerationId", reference.GenerationId.ToString());
			xmlWriter.WriteEndElement();
		}

		///<summary>
		///Emits an XML file.
		///<summary>
		///<param name="xmlWriter">XML writer.</param>
		internal virtual void Emit(XmlWriter xmlWriter)
		{
			// The base form writes an empty Item element; subclasses override this to write their
			// contents.
			xmlWriter.WriteStartElement("Item");
			xmlWriter.WriteEndElement();
		}
	}
}
