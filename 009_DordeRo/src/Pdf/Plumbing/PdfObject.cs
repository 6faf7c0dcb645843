/*
 * Wraps an indirect PDF object handle and reads its object number, generation number and contained
 * item through native calls. Each read takes the lock on LicenseCollection.Instance around the
 * native call and turns any non-success code into an InvalidOperationException. ToString combines
 * the three reads into PDF's obj ... endobj text form.
 */
using System;
using System.Globalization;

using DordeRo.Plumbing;
using DordeRo.Pdf.Interop;
using DordeRo.Properties;
using DordeRo.Interop;

namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	/// An object defined in an indirect object region of a PDF file.
	/// </summary>
	public class PdfObject : PdfItem
	{
		internal PdfObject()
		{
		}

		/// <summary>
		///
		/// </summary>
		public Int32 GenerationId
		{
			get
			{
				Int32 objGenerationId = 0;

				lock ( LicenseCollection.Instance )
				{
					NativeError err = SafeNativeMethods.PdfObjectGetGenerationID(
						item, ref objGenerationId );

					if ( err != NativeError.Success )
					{
						throw new InvalidOperationException(
							Resources.FrameworkError );
					}
				}

				return objGenerationId;
			}
		}

		/// <summary>
		///
		/// </summary>
		public Int32 ObjectId
		{
			get
			{
				Int32 objId = 0;

				lock ( LicenseCollection.Instance )
				{
					NativeError err
						= SafeNativeMethods.PdfObjectGetObjectID( item, ref objId );

					if ( err != NativeError.Success )
					{
						throw new InvalidOperationException(
							Resources.FrameworkError );
					}
				}

				return objId;
			}
		}

		/// <summary>
		///
		/// </summary>
		public PdfItem Item
		{
			get
			{
				IntPtr pdfItemPtr = IntPtr.Zero;

				lock ( LicenseCollection.Instance )
				{
					NativeError err = SafeNativeMethods.PdfObjectGetItem(
						item, ref pdfItemPtr );

					if ( err != NativeError.Success )
					{
						throw new InvalidOperationException(
							Resources.FrameworkError );
					}
				}

				// A new wrapper is built on every read, after the lock is released.
				return CreatePdfItem( pdfItemPtr, document );
			}
		}

		/// <summary>
		/// Same as Item, but forceType is passed on to CreatePdfItem.
		/// </summary>
		internal PdfItem GetItem( String forceType )
		{
			IntPtr pdfItemPtr = IntPtr.Zero;

			lock ( LicenseCollection.Instance )
			{
				NativeError err = SafeNativeMethods.PdfObjectGetItem(
					item, ref pdfItemPtr );

				if ( err != NativeError.Success )
				{
					throw new InvalidOperationException(
						Resources.FrameworkError );
				}
			}

			return CreatePdfItem( pdfItemPtr, document, forceType );
		}

		/// <summary>
		///
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
			String objectString;

			// Object 12 with generation 0, whose item prints as X, gives "12 0 obj\nX\nendobj".
			// Invariant culture keeps the numbers free of culture-specific formatting.
			objectString = ObjectId.ToString( CultureInfo.InvariantCulture )
				+ @" " + GenerationId.ToString( CultureInfo.InvariantCulture )
				+ " obj\n";

			objectString += Item.ToString();

			objectString += "\nendobj";

			return objectString;
		}
	}
}
