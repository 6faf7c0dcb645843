/*
 * Provides static, process-wide lookups: the executing assembly's build number, a settable
 * identity bitmap, the shared LicenseCollection instance, and version data for three locally
 * installed applications. The Word and Publisher getters find a COM server executable through
 * HKEY_CLASSES_ROOT (ProgID, then its CLSID, then LocalServer32), read that file's FileVersionInfo
 * into a static field, and turn its major version into a short label. The matching *Version
 * properties read those getters first, because the lookup is what fills the FileVersionInfo fields
 * they return. Creator instead reads an install folder from HKEY_LOCAL_MACHINE and reports that
 * folder's executable version string.
 */
namespace DordeRo
{
  using Microsoft.Win32;
  using System;
  using System.Reflection;
  using System.Drawing;
  using System.Diagnostics;
  using System.Globalization;
  using System.Windows.Forms;

  using DordeRo.Interop;
  using System.Runtime.CompilerServices;
  using System.Runtime.Versioning;
  public static class CynoLio
  {
    /// <summary>
    /// Null means the lookup has not run yet, and an empty string means it ran and found no label;
    /// the same lookup fills wordFVI.
    /// </summary>
    private static string wordVersion;
    private static FileVersionInfo wordFVI;
    private static string publisherVersion;
    private static FileVersionInfo publisherFVI;
    private static string creatorVersion;
    private static FileVersionInfo creatorFVI;

    /// <summary>
    /// Backing field for IdentityBitmap, internal so code in this assembly can set it without going
    /// through the property.
    /// </summary>
    internal static Bitmap identityImage;

    public static LicenseCollection LicenseCollection
    {
      get
      {
        // Returns the singleton that PdfDictionary also locks around every native call, so this
        // object doubles as the shared lock for native PDF access.
        return LicenseCollection.Instance;
      }
    }
    public static string Build
    {
      get
      {
        Version version = Assembly.GetExecutingAssembly().GetName().Version;
        // Pads the build number to three digits, so build 7 gives "007" and build 123 gives "123".
        return version.Build.ToString("000", CultureInfo.InvariantCulture);
      }
    }
    public static Bitmap IdentityBitmap
    {
      get
      {
        return identityImage;
      }
      set
      {
        identityImage = value;
      }
    }
    public static FileVersionInfo WordVersion
    {
      get
      {
        // Reading Word runs the registry lookup that fills wordFVI; if no server is registered,
        // wordFVI stays null and so does the result.
        string version = CynoLio.Word;
        return wordFVI;
      }
    }

    public static FileVersionInfo PublisherVersion
    {
      get
      {
        string version = CynoLio.Publisher;
        return publisherFVI;
      }
    }

    public static FileVersionInfo CreatorVersion
    {
      get
      {
        string version = CynoLio.Creator;
        return creatorFVI;
      }
    }
    public static string Word
    {
      get
      {

        if (wordVersion == null)
        {
          // Set to empty before searching so the lookup runs once per process: if a key is missing
          // or the .exe check throws, later calls return the empty string without retrying.
          wordVersion = String.Empty;

          RegistryKey wordClassKey = Registry.ClassesRoot;
          string wordClassStr = "Word.Application\\CLSID";
          RegistryKey wordClass = wordClassKey.OpenSubKey(wordClassStr);
          if (wordClass != null)
          {
            // The default value of the ProgID's CLSID subkey holds the class GUID string used to
            // build the CLSID path.
            string wordClsidStr = (string)wordClass.GetValue(string.Empty);
            if (!String.IsNullOrEmpty(wordClsidStr))
            {
              string wordClsid32Str = @"CLSID\" + wordClsidStr;
              RegistryKey wordLocalServer32Key = wordClassKey.OpenSubKey(wordClsid32Str + "\\LocalServer32");
              // When the class is not found in the default registry view, the search is retried
              // under Wow6432Node.
              if (wordLocalServer32Key == null)
              {
                wordClsid32Str = @"Wow6432Node\CLSID\" + wordClsidStr;
                wordLocalServer32Key = wordClassKey.OpenSubKey(wordClsid32Str + "\\LocalServer32");
              }
              if (wordLocalServer32Key != null)
              {
                // The default value of LocalServer32 is a command line that may be quoted and
                // followed by arguments.
                string wordLocalStrRaw = (string)wordLocalServer32Key.GetValue(string.Empty);

                // cut from begin to exe
                if (wordLocalStrRaw.StartsWith("\""))
                  wordLocalStrRaw = wordLocalStrRaw.Substring(1);
                // The lowercase copy is used only to find the extension, so the path keeps its
                // casing; for "C:\App\RUN.EXE" /x, the quote is dropped, idx points at ".EXE", and
                // the path becomes C:\App\RUN.EXE.
                int idx = wordLocalStrRaw.ToLower().IndexOf(".exe");
                if (idx == -1)
                  throw new InvalidOperationException();

                // +4 because exe is 3 characters and a point
                wordLocalStrRaw = wordLocalStrRaw.Substring(0, idx + 4);
                wordFVI = FileVersionInfo.GetVersionInfo(wordLocalStrRaw);

                // Majors 7 to 12 get a label; any other major leaves the empty string, while
                // wordFVI is still set.
                switch (wordFVI.FileMajorPart)
                {
                  case 7: wordVersion = "95"; break;
                  case 8: wordVersion = "97"; break;
                  case 9: wordVersion = "2000"; break;
                  case 10: wordVersion = "XP"; break;
                  case 11: wordVersion = "2003"; break;
                  case 12: wordVersion = "2007"; break;
                }
              }
            }
          }
        }
        return wordVersion;
      }
    }

    public static string Publisher
    {
      get
      {
        if (publisherVersion == null)
        {
          publisherVersion = String.Empty;

          RegistryKey publisherClassKey = Registry.ClassesRoot;
          string publisherClassStr = "Publisher.Application\\CLSID";
          RegistryKey publisherClass = publisherClassKey.OpenSubKey(publisherClassStr);
          if (publisherClass != null)
          {
            string publisherClsidStr = (string)publisherClass.GetValue(string.Empty);
            if (!String.IsNullOrEmpty(publisherClsidStr))
            {
              // Only the default CLSID view is checked here, with no Wow6432Node retry as in Word.
              RegistryKey publisherLocalServer32Key = publisherClassKey.OpenSubKey(@"CLSID\" + publisherClsidStr + "\\LocalServer32");
              if (publisherLocalServer32Key != null)
              {
                string publisherLocalStrRaw = (string)publisherLocalServer32Key.GetValue(string.Empty);

                // cut from begin to exe
                if (publisherLocalStrRaw.StartsWith("\""))
                  publisherLocalStrRaw = publisherLocalStrRaw.Substring(1);
                int idx = publisherLocalStrRaw.ToLower().IndexOf(".exe");
                if (idx == -1)
                  throw new InvalidOperationException();

                // +4 because exe is 3 characters and a point
                publisherLocalStrRaw = publisherLocalStrRaw.Substring(0, idx + 4);
                publisherFVI = FileVersionInfo.GetVersionInfo(publisherLocalStrRaw);

                switch (publisherFVI.FileMajorPart)
                {
                  case 7: publisherVersion = "95"; break;
                  case 8: publisherVersion = "97"; break;
                  case 9: publisherVersion = "2000"; break;
                  case 10: publisherVersion = "XP"; break;
                  case 11: publisherVersion = "2003"; break;
                  case 12: publisherVersion = "2007"; break;
                }
              }
            }
          }
        }
        return publisherVersion;
      }
    }
    public static string Creator
    {
      get
      {
        // Creator is not cached: each read reopens the key, re-reads the file and overwrites both
        // fields, and if the key or value is missing it returns whatever an earlier read stored,
        // or null.
        RegistryKey creatorKey = Registry.LocalMachine.OpenSubKey(@"Software\BelsaTra\IxbeRo");
        if (creatorKey != null)
        {
          object objPath = creatorKey.GetValue("App Dir");
          if (objPath != null)
          {
            string path = (string)objPath;
            if (!string.IsNullOrEmpty(path))
            {
              // The install folder is joined to a fixed executable name, and that file's
              // FileVersion string is returned as it is.
              FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(path + "\\IxbeRo.exe");

              creatorFVI = fvi;

              creatorVersion = fvi.FileVersion;
            }
          }
        }
        return creatorVersion;
      }
    }
  }
}
