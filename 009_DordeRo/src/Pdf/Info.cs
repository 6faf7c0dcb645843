/*
 * Exposes a PDF document's information dictionary as typed properties. Each getter reads a
 * PdfString entry by key and returns null when the dictionary or the key is absent. Each setter
 * compares with the current value, creates the entry if it is missing, writes the new text, and
 * mirrors it into the catalog's XMP Metadata stream if one exists. The setter then marks the
 * owning document dirty. Dates are kept as PDF date strings and converted through PdfDate, and
 * Emit writes every field as an attribute of one XML element.
 */
using System;
using System.Diagnostics;
using System.Xml;
using DordeRo.Plumbing;
using DordeRo.Pdf;
using DordeRo.Pdf.Plumbing;
using DordeRo.Pdf.Interop;
using DordeRo.Interop;

// Spec: "The standard entries in the document information dictionary are: Author, 
// CreationDate, Creator, Keywords, ModDate, Producer, Subject, and Title. Default entries 
// may contain up to 32 characters. A conforming reader should be prepared to accept and 
// display (possibly truncated) arbitrary strings up to 255 characters in length"

namespace DordeRo.Pdf
{
    /// Access classes for document info.
    public class Info
    {
        /// <summary>
        /// Taken from document.InfoDictionary once, at construction. When it is null, getters
        /// return null and setters fail in ConfirmDictionary.
        /// </summary>
        internal PdfDictionary info;
        internal PdfDocument document;
        /// <summary>
        /// Written only by the Producer setter. It is set to true after the licence check passes,
        /// even when the value being assigned equals the current one.
        /// </summary>
        internal bool producerSet = false;

        #region Constructors
        /// <summary>
        /// Internal, so callers outside the assembly reach an instance through Create, which hands
        /// back document.Info.
        /// </summary>
        internal Info( PdfDocument doc )
        {
            document = doc;
            info = document.InfoDictionary;
        }
        /// <summary>
        /// Gets the Info composite object for the document.
        /// </summary>
        public static Info Create( PdfDocument document )
        {
            // Returns the document's own Info object rather than constructing a new one, so all
            // callers share the same dictionary view.
            if( document == null )
                throw new ArgumentNullException( "document", Properties.Resources.ArgumentNull );
            return document.Info;
        }
        #endregion

        /// <summary>
        /// Write-only forwarder, so the setters below can flag the owning document as changed
        /// without holding a separate flag.
        /// </summary>
        internal bool Dirty
        {
            set
            {
                document.Dirty = value;
            }
        }

        /// <summary>
        /// Setters call this before touching the dictionary; a document without an info dictionary
        /// cannot have its fields set.
        /// </summary>
        internal void ConfirmDictionary()
        {
            if( info == null )
                throw new NotImplementedException( Properties.Resources.NotImplemented );
        }

        /// <summary>
        /// Creates an empty entry of the requested type only when the key is absent, so the
        /// PdfString cast that follows in each setter has an entry to find.
        /// </summary>
        internal void ConfirmItem( string key, PdfObjectType type )
        {
            if( !info.ContainsKey( key ) )
            {
                info.AddPdfType( key, type );
            }
        }

        /// <summary>
        /// <summary> The title of the document. </summary>
        /// </summary>
        public string Title
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "Title" ) )
                {
                    return ( ( PdfString )info["Title"] ).Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The comparison goes through the getter, so assigning the current value skips
                // both the dictionary write and the metadata update.
                if( this.Title != value )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "Title", PdfObjectType.String );
                    PdfString s = ( PdfString )info["Title"];
                    s.Value = value;
                    // Each string property maps to one XMP key: Title to dc:title, Author to
                    // dc:creator, Subject to dc:subject, Keywords to pdf:Keywords, Creator to
                    // xmp:CreatorTool, Producer to pdf:Producer.
                    CheckAndUpdateMetadata( "dc:title", value );
                }
                // Runs outside the comparison, so any assignment marks the document dirty,
                // including one that repeats the current value.
                this.Dirty = true;
                }
        }

        /// <summary>
        /// <summary> The author of the document. </summary>
        /// </summary>
        public string Author
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "Author" ) )
                {
                    return ( ( PdfString )info["Author"] ).Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if( this.Author != value )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "Author", PdfObjectType.String );
                    PdfString s = ( PdfString )info["Author"];
                    s.Value = value;
                    CheckAndUpdateMetadata( "dc:creator", value );
                }
                this.Dirty = true;
            }
        }

        /// <summary>
        /// <summary> The subject of the document. </summary>
        /// </summary>
        public string Subject
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "Subject" ) )
                {
                    return ( ( PdfString )info["Subject"] ).Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if( this.Subject != value )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "Subject", PdfObjectType.String );
                    PdfString s = ( PdfString )info["Subject"];
                    s.Value = value;
                    CheckAndUpdateMetadata( "dc:subject", value );
                }
                this.Dirty = true;
            }
        }

        /// <summary>
        /// <summary> The keywords associated with the document. </summary>
        /// </summary>
        public string Keywords
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "Keywords" ) )
                {
                    return ( ( PdfString )info["Keywords"] ).Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if( this.Keywords != value )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "Keywords", PdfObjectType.String );
                    PdfString s = ( PdfString )info["Keywords"];
                    s.Value = value;
                    CheckAndUpdateMetadata( "pdf:Keywords", value );
                }
                this.Dirty = true;
            }
        }

        /// <summary>
        /// <summary> The creator of this document. </summary>
        /// </summary>
        public string Creator
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "Creator" ) )
                {
                    return ( ( PdfString )info["Creator"] ).Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if( this.Creator != value )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "Creator", PdfObjectType.String );
                    PdfString s = ( PdfString )info["Creator"];
                    s.Value = value;
                    CheckAndUpdateMetadata( "xmp:CreatorTool", value );
                }
                this.Dirty = true;
            }
        }

        /// <summary>
        /// <summary> The producer of the document. </summary>
        /// Setting it requires a distribution license.
        /// </summary>
        public string Producer
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "Producer" ) )
                {
                    return ( ( PdfString )info["Producer"] ).Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The licence check comes before any other step, so an unlicensed caller changes
                // nothing, not even producerSet.
                if( !CynoLio.LicenseCollection.DistributionOk() )
                {
                    throw new InvalidOperationException( Properties.Resources.ProducerNotFree );
                }
                producerSet = true;

                if( this.Producer != value )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "Producer", PdfObjectType.String );
                    PdfString s = ( PdfString )info["Producer"];
                    s.Value = value;
                    CheckAndUpdateMetadata( "pdf:Producer", value );
                }
                this.Dirty = true;
            }
        }

        /// <summary>
        /// <summary> The creation date of the document. </summary>
        /// </summary>
        public PdfDate CreationDate
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "CreationDate" ) )
                {
                    // An empty stored string reads as null. Any other text goes to PdfDate.Parse,
                    // which throws InvalidOperationException if the stored text is not a valid PDF
                    // date.
                    string s = ( ( PdfString )info["CreationDate"] ).Value;
                    if( string.IsNullOrEmpty( s ) )
                        return null;
                    else
                        return PdfDate.Parse( s );
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Assigning null stores an empty string rather than removing the key, and the
                // getter later reads that empty string back as null.
                string sNew = "";

                if( value != null )
                {
                    sNew = value.ToString();
                }

                PdfDate current = CreationDate;
                // Compares the PDF text forms. A current value of null counts as "", so assigning
                // null to an already empty date changes nothing.
                if( ( current == null ? "" : current.ToString() ) != sNew )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "CreationDate", PdfObjectType.String );
                    PdfString s = ( PdfString )info["CreationDate"];
                    s.Value = sNew;
                    // XMP takes the ISO-like form from ToStringXmp, and clearing the date passes
                    // null to the metadata call.
                    CheckAndUpdateMetadata( "xmp:CreateDate", value == null ? null : value.ToStringXmp() );
                }
                this.Dirty = true;
            }

        }

        /// <summary>
        /// <summary> The modification date of the document. </summary>
        /// </summary>
        public PdfDate ModificationDate
        {
            get
            {
                if( ( info != null ) && info.ContainsKey( "ModDate" ) )
                {
                    string s = ( ( PdfString )info["ModDate"] ).Value;
                    if( string.IsNullOrEmpty( s ) )
                        return null;
                    else
                        return PdfDate.Parse( s );
                }
                else
                {
                    return null;
                }
            }
            set
            {
                string sNew = "";

                if( value != null )
                {
                    sNew = value.ToString();
                }

                PdfDate current = ModificationDate;
                // Same text comparison as CreationDate, applied to the ModDate key.
                if( ( current == null ? "" : current.ToString() ) != sNew )
                {
                    this.ConfirmDictionary();
                    this.ConfirmItem( "ModDate", PdfObjectType.String );
                    PdfString s = ( PdfString )info["ModDate"];
                    s.Value = sNew;
                    CheckAndUpdateMetadata( "xmp:ModifyDate", value == null ? null : value.ToStringXmp() );
                }
                this.Dirty = true;
            }

        }

        // transfer item in Info to item in Metadata
        private void CheckAndUpdateMetadata( string key, string value )
        {
            PdfItem outitem;
            // Metadata is looked up in the document catalog each time. If the catalog has no such
            // entry, only the info dictionary is updated.
            bool isMetadata =
                    document.CatalogDictionary.TryGetValue( "Metadata", out outitem );

            if( isMetadata == true )
            {
                PdfItem item;

                // The catalog usually holds the Metadata stream as an indirect reference, so it is
                // resolved to the referenced object before its native handle is used.
                if( outitem.PdfObjectType == PdfObjectType.Reference )
                {
                    item = PdfItem.GetIndirectionItem( outitem );
                }
                else
                {
                    item = outitem;
                }

                // The native call receives the document handle, the metadata object's handle, the
                // XMP key and the new value, which may be null when a date is cleared.
                NativeError err = Interop.SafeNativeMethods.PdfMetadataSetValue(
                        document.NativeDocument,
                        item.item,
                        key,
                        value );

                // A failed metadata update is reported through Trace.Assert rather than thrown, so
                // the info dictionary keeps the new value.
                Trace.Assert( err == NativeError.Success, String.Format( "Failed to update Metadata: {0} = {1}", key, value ) );
            }
        }

        /// <summary>
        /// Writes one Info element with the eight fields as attributes, in alphabetical order of
        /// attribute name.
        /// </summary>
        internal void Emit( XmlWriter xmlWriter )
        {
            xmlWriter.WriteStartElement( "Info" );
            xmlWriter.WriteAttributeString( "Author", this.Author );
            // Each date is read once into a local, because every read of the property parses the
            // stored string again.
            PdfDate creationDate = this.CreationDate;
            xmlWriter.WriteAttributeString( "CreationDate", creationDate == null ? null : creationDate.ToString() );
            xmlWriter.WriteAttributeString( "Creator", this.Creator );
            xmlWriter.WriteAttributeString( "Keywords", this.Keywords );
            PdfDate modificationDate = this.ModificationDate;
            xmlWriter.WriteAttributeString( "ModificationDate", modificationDate == null ? null : modificationDate.ToString() );
            xmlWriter.WriteAttributeString( "Producer", this.Producer );
            xmlWriter.WriteAttributeString( "Subject", this.Subject );
            xmlWriter.WriteAttributeString( "Title", this.Title );
            xmlWriter.WriteEndElement();
        }
    }
}
