using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using DordeRo.Interop;
using DordeRo.Pdf.Interop;

namespace DordeRo.Pdf.Plumbing
{
	///<summary>
	///Is a PdfArray. Is derived from PdfItem, and implements various interfaces.
	///</summary>
	public class PdfArray : PdfItem, IList<PdfItem>
	{
		internal PdfArray()
			: base()
		{
		}

		///<summary>
		///Constructor that uses a native value.
		///</summary>
		///<param name="item">Pointer.</param>
		///<param name="i">Index.</param>
		///<param name="doc">Document pointer.</param>
		internal PdfArray(IntPtr item, int i, IntPtr doc)
			: base(item, i, doc)
		{
		}


        ///<summary>
        ///Constructor that uses a native value.
        ///<summary>
        ///<remarks>The use of this constructor is largely academic because it is not possible for a PdfArray to be 
        ///retrieved by key - only by index. The nature of the key argument though, means that this item really should 
        ///not take a key parameter.</remarks>
        ///<param name="item">Pointer.</param>
        ///<param name="key">String key.</param>
        ///<param name="doc">Document pointer.</param>
        internal PdfArray(IntPtr item, string key, IntPtr doc)
            : base(item, key, doc)
        {
        }

		#region IList<PdfItem> Members

		///<summary></summary>
		public int Add(PdfItem value)
		{
			// The collection is read-only: every mutating member throws, and IsReadOnly and
			// IsFixedSize report true to match.
			throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
		}

		///<summary></summary>
		public void Clear()
		{
			throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
		}

		///<summary></summary>
		public bool Contains(PdfItem item)
		{
			// Searching members throw as well, so LINQ or list helpers that rely on Contains,
			// IndexOf or CopyTo fail on this type.
			throw new InvalidOperationException(Properties.Resources.NotImplemented);
		}

		///<summary></summary>
		public int IndexOf(PdfItem item)
		{
			throw new InvalidOperationException(Properties.Resources.NotImplemented);
		}

		///<summary></summary>
		public void Insert(int index, PdfItem item)
		{
			throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
		}

		///<summary></summary>
		public bool IsFixedSize
		{
			get { return true; }
		}

		///<summary></summary>
		public bool IsReadOnly
		{
			get { return true; }
		}

		///<summary></summary>
		public void Remove(PdfItem value)
		{
			throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
		}

		///<summary></summary>
		public void RemoveAt(int index)
		{
			throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
		}

		///<summary></summary>
		public PdfItem this[int index]
		{
            // QPS1665126
			get
			{
                PdfItem ret = null;
                // A zero item means the array came from a by-key lookup that found nothing; it is
                // rejected before the native call.
                if (item == IntPtr.Zero)
                    throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                lock (LicenseCollection.Instance)
                {
                    IntPtr newItem = IntPtr.Zero;
                    // The index is passed to the native layer unchecked. An out-of-range index
                    // surfaces as a native failure and becomes an InvalidOperationException, not
                    // an ArgumentOutOfRangeException.
                    NativeError err = SafeNativeMethods.PdfArrayGetValue(item, index, ref newItem);
                    if (err == NativeError.Success)
                    {
                        // Each element is classified again on every access, so dictionaries inside
                        // arrays become PdfPage, PdfAnnot and similar classes where /Type allows
                        // it.
                        ret = PdfItem.CreatePdfItem(newItem, document);
                    }
                    else
                    {
                        throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                    }
                }
                return ret;
			}
			set
			{
                throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
			}
		}
		#endregion

		#region ICollection<PdfItem> Members

		///<summary></summary>
		public void CopyTo(Array array, int index)
		{
			throw new InvalidOperationException(Properties.Resources.NotImplemented);
		}

		///<summary></summary>
		public int Count
		{
			get
			{
                int count = 0;
                // Count throws rather than returning 0 when no native array is attached.
                if (this.item == IntPtr.Zero)
                    throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                lock (LicenseCollection.Instance)
                {
                    NativeError err = SafeNativeMethods.PdfArrayGetCount(item, ref count);
                    if (err != NativeError.Success)
                    {
                        throw new InvalidOperationException(Properties.Resources.UnknownFrameworkError);
                    }
                }
                return count;
			}
		}

		///<summary></summary>
		public bool IsSynchronized
		{
			get { return false; }
		}

		///<summary></summary>
		public object SyncRoot
		{
			// SyncRoot is the instance itself. Real serialisation comes from the lock on
			// LicenseCollection.Instance taken in each native call.
			get { return this; }
		}

		#endregion

		#region ICollection<PdfItem> Members

		///<summary></summary>
		void ICollection<PdfItem>.Add(PdfItem item)
		{
			throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
		}

		///<summary></summary>
		public void CopyTo(PdfItem[] array, int arrayIndex)
		{
			throw new InvalidOperationException(Properties.Resources.NotImplemented);
		}

		///<summary></summary>
		bool ICollection<PdfItem>.Remove(PdfItem item)
		{
			throw new InvalidOperationException(Properties.Resources.ReadonlyObject);
		}
		#endregion
		#region IEnumerable<PdfItem> Members

		///<summary></summary>
		IEnumerator<PdfItem> IEnumerable<PdfItem>.GetEnumerator()
		{
			// Count is read once before iterating, and each element is fetched from the native
			// array on demand and wrapped in a new object. Two passes yield distinct instances for
			// the same element.
			for (int i = 0, c = this.Count; i < c; i++)
			{
				yield return this[i];
			}
		}
		#endregion

		#region IEnumerable Members

		///<summary></summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0, c = this.Count; i < c; i++)
			{
				yield return this[i];
			}
		}
		#endregion

		///<summary></summary>
		public override string ToString()
		{
			string elements="[";
			// An empty array prints as "[]". Otherwise the trailing space after the last element
			// is cut off, for example [0 0 612 792].
			if (this.Count > 0)
			{
				// Count is read here and again by the enumerator, so each ToString makes several
				// native calls per element.
				foreach (PdfItem i in this)
				{
					elements += i.ToString() + " ";
				}
				elements = elements.Substring(0, elements.Length - 1);
			}
			elements += "]";
			return elements;
		}
	}

	///<summary>
	///Is a PdfRectangle - an array of four numbers.
	///</summary>
	public class PdfRectangle : PdfArray
	{
		///<summary>
		///Constructor.
		///</summary>
		public PdfRectangle()
			: base()
		{
		}

		///<summary>
		///Constructor that uses a native value.
		///</summary>
		///<param name="item">Pointer.</param>
		///<param name="i">Index.</param>
		///<param name="doc">Document pointer.</param>
		internal PdfRectangle(IntPtr item, int i, IntPtr doc)
			: base(item, i, doc)
		{
		}

        ///<summary>
        ///Constructor that uses a native value.
        ///<summary>
        ///<param name="item">Pointer.</param>
        ///<param name="key">String key.</param>
        ///<param name="doc">Document pointer.</param>
        internal PdfRectangle(IntPtr item, string key, IntPtr doc)
            : base(item, key, doc)
        {
        }

		///<summary>
		///Gets the top coordinate of the rectangle.
		///</summary>
		///<returns>Top coordinate.</returns>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Top
		{
			get
			{
				// it is better to take the max and the min, because the numbers might be submitted as BottomLeft, TopRight.
				return Math.Max(((PdfNumber)this[1]).Value, ((PdfNumber)this[3]).Value);
			}
		}

		///<summary>
		///Gets the left-hand coordinate of the rectangle.
		///</summary>
		///<returns>Left coordinate.</returns>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Left
		{
			get
			{
				// it is better to take the max and the min, because the numbers might be submitted as BottomLeft, TopRight.
				return Math.Min(((PdfNumber)this[0]).Value, ((PdfNumber)this[2]).Value);
			}
		}

		///<summary>
		///Gets the bottom coordinate of the rectangle.
		///</summary>
		///<returns>Bottom coordinate.</returns>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Bottom
		{
			get
			{
				// it is better to take the max and the min, because the numbers might be submitted as BottomLeft, TopRight.
				return Math.Min(((PdfNumber)this[1]).Value, ((PdfNumber)this[3]).Value);
			}
		}

		///<summary>
		///Gets the right-hand coordinate of the rectangle.
		///</summary>
		///<returns>Right coordinate.</returns>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Right
		{
			get
			{
				// it is better to take the max and the min, because the numbers might be submitted as BottomLeft, TopRight.
				return Math.Max(((PdfNumber)this[0]).Value, ((PdfNumber)this[2]).Value);
			}
		}
	}
}
