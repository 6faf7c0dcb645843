/*
 * Wraps a native PDF dictionary handle as a read-only IDictionary<string, PdfItem>, plus PdfNull
 * for the PDF null object. Each lookup goes to native code through the handle held in the
 * inherited item field. Every call is made inside a lock on LicenseCollection.Instance, and any
 * non-success status becomes an InvalidOperationException. Keys and values are fetched by index
 * for enumeration and counting, or by key for lookups, and each raw value pointer is wrapped with
 * PdfItem.CreatePdfItem. The index and key value getters are virtual, so subclasses such as
 * PdfPages can return their own wrappers; the key and value collections call back into the
 * dictionary rather than holding copies. Every public mutator throws, and AddPdfType is the one
 * internal path that adds an entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

using DordeRo.Properties;
using DordeRo.Pdf.Interop;
using DordeRo.Interop;
using System.Runtime.CompilerServices;

namespace DordeRo.Pdf.Plumbing
{
  [DebuggerDisplayAttribute("{null}")]
  public class PdfNull : PdfItem
  {
    internal PdfNull()
      : base()
    {
    }

    public override string ToString()
    {
      // Renders the PDF keyword, so a dictionary holding /X null prints as "<< /X null>>".
      return "null";
    }
  }

  public class PdfDictionary : PdfItem, IDictionary<string, PdfItem>
  {
    internal PdfDictionary()
      : base()
    {
    }

    public string Type
    {
      get
      {
        // Resolves an indirect /Type before casting, so a /Type that is not a name object fails
        // with InvalidCastException; a missing /Type gives null.
        PdfItem value = GetDictionaryValue("Type");
        if (value != null)
          return ((PdfName)PdfItem.GetIndirectionItem(value)).Value;
        else
          return null;
      }
    }

    /// <summary>
    /// Refuses an existing key, then asks native code to create an empty entry of the given object
    /// type under the key.
    /// </summary>
    internal void AddPdfType(string key, PdfObjectType type)
    {
      if (ContainsKey(key))
        throw new InvalidOperationException(Resources.UnknownFrameworkError);

      // The lock on the shared LicenseCollection instance serializes all native dictionary calls
      // across every PdfDictionary and thread.
      lock (LicenseCollection.Instance)
      {
        IntPtr keyPointer = IntPtr.Zero;
        NativeError result = UnsafeNativeMethods.PdfDictionaryCreateEntry(item, (uint)type, key, out keyPointer);
        if (result != NativeError.Success)
          throw new InvalidOperationException(Resources.UnknownFrameworkError);
      }
    }

    /// <summary>
    /// Entry count comes straight from native code on each call, so Count, enumeration and the
    /// collections always reflect the current native state.
    /// </summary>
    internal int GetDictionaryCount()
    {
      int count = 0;

      if (item == IntPtr.Zero)
        throw new InvalidOperationException(Resources.UnknownFrameworkError);

      lock (LicenseCollection.Instance)
      {
        NativeError result = SafeNativeMethods.PdfDictionaryGetCount(item, out count);
        if (result != NativeError.Success)
          throw new InvalidOperationException(Resources.UnknownFrameworkError);
      }

      return count;
    }

    internal string GetDictionaryKey(int i)
    {
      string strKey = "";

      if (item == IntPtr.Zero)
        throw new InvalidOperationException(Resources.UnknownFrameworkError);

      lock (LicenseCollection.Instance)
      {
        IntPtr stringPointer = IntPtr.Zero;
        NativeError result = SafeNativeMethods.PdfDictionaryGetKey(item, i, out stringPointer);
        // Keys are decoded from native memory as ANSI strings.
        strKey = Marshal.PtrToStringAnsi(stringPointer);

        if (result != NativeError.Success)
          throw new InvalidOperationException(Resources.UnknownFrameworkError);
      }

      return strKey;
    }

    /// <summary>
    /// Index-based value read used by enumeration; any failure throws, and the pointer is wrapped
    /// with the owning document.
    /// </summary>
    internal virtual PdfItem GetDictionaryValue(int i)
    {
      PdfItem pdfItem = null;
      if (item == IntPtr.Zero)
        throw new InvalidOperationException(Resources.UnknownFrameworkError);

      lock (LicenseCollection.Instance)
      {
        IntPtr pdfItemPointer = IntPtr.Zero;
        NativeError result = SafeNativeMethods.PdfDictionaryGetValue(item, i, out pdfItemPointer);
        if (result == NativeError.Success)
          pdfItem = PdfItem.CreatePdfItem(pdfItemPointer, document);
        else
          throw new InvalidOperationException(Resources.UnknownFrameworkError);
      }

      return pdfItem;
    }

    /// <summary>
    /// Uses an empty forceType, which CreatePdfItem receives as is.
    /// </summary>
    internal virtual PdfItem GetDictionaryValue(string strKey)
    {
      return GetDictionaryValue(strKey, string.Empty);
    }

    internal virtual PdfItem GetDictionaryValue(string strKey, string forceType)
    {
      PdfItem result = null;
      if (item == IntPtr.Zero)
        throw new InvalidOperationException(Resources.UnknownFrameworkError);

      lock (LicenseCollection.Instance)
      {
        IntPtr pdfItemPointer = IntPtr.Zero;
        NativeError provResult = SafeNativeMethods.PdfDictionaryGetValueByKey(item, strKey, out pdfItemPointer);
        if (provResult != NativeError.Success)
          throw new InvalidOperationException(Resources.UnknownFrameworkError);

        // A zero pointer with a success status means the key is absent, so this method returns
        // null instead of throwing; the indexer and TryGetValue rely on that null.
        if (pdfItemPointer != IntPtr.Zero)
          result = PdfItem.CreatePdfItem(pdfItemPointer, document, forceType);
      }

      return result;
    }

    #region IDictionary<string, PdfItem> Members

    public void Add(string key, PdfItem value)
    {
      throw new InvalidOperationException(Resources.ReadonlyObject);
    }

    /// <summary>
    /// Uses the same native lookup as GetDictionaryValue but only tests the pointer, without
    /// building a wrapper; unlike the getters it does not check item for zero first.
    /// </summary>
    public bool ContainsKey(string key)
    {
      bool result = false;
      lock (LicenseCollection.Instance)
      {
        IntPtr pdfItemPointer = IntPtr.Zero;
        NativeError provResult = SafeNativeMethods.PdfDictionaryGetValueByKey(item, key, out pdfItemPointer);
        if (provResult != NativeError.Success)
          throw new InvalidOperationException(Resources.UnknownFrameworkError);

        result = pdfItemPointer != IntPtr.Zero;
      }
      return result;
    }

    public ICollection<string> Keys
    {
      get
      {
        return new KeyCollection(this);
      }
    }

    public bool Remove(string key)
    {
      throw new InvalidOperationException(Resources.ReadonlyObject);
    }

    public bool TryGetValue(string key, out PdfItem value)
    {
      bool result;
      // Missing keys leave value null and return false; a native failure still throws.
      value = GetDictionaryValue(key);
      result = value != null;
      return result;
    }

    public ICollection<PdfItem> Values
    {
      get
      {
        return new ValueCollection(this);
      }
    }

    public PdfItem this[string key]
    {
      get
      {
        // Turns the null from a missing key into KeyNotFoundException, as IDictionary callers
        // expect.
        PdfItem result = GetDictionaryValue(key);
        if (result == null)
          throw new KeyNotFoundException();
        return result;
      }
      set
      {
        throw new InvalidOperationException(Resources.ReadonlyObject);
      }
    }
    #endregion

    #region KeyCollection
    /// <summary>
    /// Live, read-only view over the dictionary's keys; it holds no copy, so each call goes back to
    /// native code.
    /// </summary>
    private class KeyCollection : ICollection<string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private PdfDictionary _dictionary;

      internal KeyCollection(PdfDictionary dictionary)
      {
        if (dictionary == null)
          throw new ArgumentNullException("dictionary");

        _dictionary = dictionary;
      }

      #region ICollection<string> Members

      public void Add(string item)
      {
        throw new InvalidOperationException(Resources.ReadonlyObject);
      }

      public void Clear()
      {
        throw new InvalidOperationException(Resources.ReadonlyObject);
      }

      public bool Contains(string item)
      {
        return _dictionary.ContainsKey(item);
      }

      public void CopyTo(string[] array, int arrayIndex)
      {
        throw new InvalidOperationException(Resources.NotImplemented);
      }

      public int Count
      {
        // Goes through PdfDictionary.Count, which is GetDictionaryCount.
        get { return _dictionary.Count; }
      }

      public bool IsReadOnly
      {
        get { return true; }
      }

      public bool Remove(string item)
      {
        throw new InvalidOperationException(Resources.ReadonlyObject);
      }
      #endregion

      #region IEnumerable<string> Members

      public IEnumerator<string> GetEnumerator()
      {
        // The count is read once at the start, and each key is fetched by index only as the
        // enumerator advances.
        int cnt = this.Count;
        for (int i = 0; i < cnt; i++)
        {
          string strKey = _dictionary.GetDictionaryKey(i);
          yield return strKey;
        }
        yield break;
      }
      #endregion

      #region IEnumerable Members

      IEnumerator IEnumerable.GetEnumerator()
      {
        int cnt = this.Count;
        for (int i = 0; i < cnt; i++)
        {
          string strKey = _dictionary.GetDictionaryKey(i);
          yield return strKey;
        }
        yield break;
      }
      #endregion
    }
    #endregion

    #region ValueCollection
    /// <summary>
    /// Live, read-only view over the values; enumeration goes through the virtual index getter, so
    /// a subclass such as PdfPages yields its own wrappers here.
    /// </summary>
    private class ValueCollection : ICollection<PdfItem>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private PdfDictionary _dictionary;

      internal ValueCollection(PdfDictionary dictionary)
      {
        if (dictionary == null)
          throw new ArgumentNullException("dictionary");

        _dictionary = dictionary;
      }

      #region ICollection<PdfItem> Members

      public void Add(PdfItem item)
      {
        throw new InvalidOperationException(Resources.ReadonlyObject);
      }

      public void Clear()
      {
        throw new InvalidOperationException(Resources.ReadonlyObject);
      }

      public bool Contains(PdfItem item)
      {
        throw new InvalidOperationException(Resources.NotImplemented);
      }

      public void CopyTo(PdfItem[] array, int arrayIndex)
      {
        throw new InvalidOperationException(Resources.NotImplemented);
      }

      public int Count
      {
        get { return _dictionary.GetDictionaryCount(); }
      }

      public bool IsReadOnly
      {
        get { return true; }
      }

      public bool Remove(PdfItem item)
      {
        throw new InvalidOperationException(Resources.ReadonlyObject);
      }
      #endregion

      #region IEnumerable<PdfItem> Members

      public IEnumerator<PdfItem> GetEnumerator()
      {
        int cnt = this.Count;
        for (int i = 0; i < cnt; i++)
        {
          // Each value is a newly created wrapper, so the same entry does not come back as the
          // same object on two passes.
          PdfItem value = _dictionary.GetDictionaryValue(i);
          yield return value;
        }
        yield break;
      }
      #endregion
      #region IEnumerable Members

      IEnumerator IEnumerable.GetEnumerator()
      {
        int cnt = this.Count;
        for (int i = 0; i < cnt; i++)
        {
          PdfItem value = _dictionary.GetDictionaryValue(i);
          yield return value;
        }
        yield break;
      }
      #endregion
    }
    #endregion

    #region ICollection<KeyValuePair<string,PdfItem>> Members

    public void Add(KeyValuePair<string, PdfItem> item)
    {
      throw new InvalidOperationException(Resources.ReadonlyObject);
    }

    public void Clear()
    {
      throw new InvalidOperationException(Resources.ReadonlyObject);
    }

    public bool Contains(KeyValuePair<string, PdfItem> item)
    {
      throw new InvalidOperationException(Resources.NotImplemented);
    }

    public void CopyTo(KeyValuePair<string, PdfItem>[] array, int arrayIndex)
    {
      throw new InvalidOperationException(Resources.NotImplemented);
    }

    public int Count
    {
      get { return GetDictionaryCount(); }
    }

    public bool IsReadOnly
    {
      get { return true; }
    }

    public bool Remove(KeyValuePair<string, PdfItem> item)
    {
      throw new InvalidOperationException(Resources.ReadonlyObject);
    }
    #endregion

    #region IEnumerable<KeyValuePair<string,PdfItem>> Members

    public IEnumerator<KeyValuePair<string, PdfItem>> GetEnumerator()
    {
      int cnt = this.Count;
      for (int i = 0; i < cnt; i++)
      {
        // Key and value are fetched by the same index in two native calls, each taking the lock
        // separately.
        KeyValuePair<string, PdfItem> kvp = new KeyValuePair<string, PdfItem>(this.GetDictionaryKey(i), this.GetDictionaryValue(i));
        yield return kvp;
      }
      yield break;
    }
    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      int cnt = this.Count;
      for (int i = 0; i < cnt; i++)
      {
        KeyValuePair<string, PdfItem> kvp = new KeyValuePair<string, PdfItem>(this.GetDictionaryKey(i), this.GetDictionaryValue(i));
        yield return kvp;
      }
      yield break;
    }
    #endregion

    public override string ToString()
    {
      // Builds PDF-like text by recursing into each value's ToString, so nested dictionaries print
      // nested "<< >>" blocks.
      string str = "<<";
      foreach (KeyValuePair<string, PdfItem> dicitem in this)
      {
        str += " /" + dicitem.Key + " " + dicitem.Value.ToString();
      }
      str += ">>";
      return str;
    }
  }

}
