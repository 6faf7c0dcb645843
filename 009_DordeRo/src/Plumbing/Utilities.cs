using System;
using System.Text;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Security.Cryptography;
using DordeRo.Configuration;

namespace DordeRo.Plumbing
{
	/// <summary>
	/// Utility class containing common functionality used across all applications.
	/// </summary>
	public sealed class Utilities
	{
		/// <summary>
		/// Private constructor; the class exposes only static members.
		/// </summary>
		private Utilities() { }

		/// <summary>
		/// Converts a <see cref="String" /> to an MD5 hash.
		/// </summary>
		/// <param name="source">The <see cref="String" /> to be converted.</param>
		/// <returns>The MD5 hash of source.</returns>
		/// <exception cref="ArgumentNullException">The value of <paramref name="source" /> is <see langword="null" /> or empty (""). </exception>
		public static string ConvertToMD5String(string source)
		{
			// An empty string is rejected as well as null, and both throw ArgumentNullException.
			if (string.IsNullOrEmpty(source))
			{
				throw new ArgumentNullException("source", Properties.Resources.ArgumentNull);
			}

			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

			Byte[] sourceArray = new Byte[source.Length];

			// Ignore the Unicode code page for UTF-16 (use the low order byte) when preparing to convert to bytes.
			for (int i = 0; i < source.Length; i++)
			{
				// Characters above U+00FF lose their high byte. For example U+0141 and U+0041 both
				// become 0x41 and give the same hash.
				sourceArray[i] = (Byte)source[i];
			}

			// Use bytestream to create md5 hash.
			Byte[] bytehash = md5.ComputeHash(sourceArray);

			// Convert the byte hash to a string
			StringBuilder hash = new StringBuilder();

			// MD5 yields 16 bytes, and "x2" writes each as two lowercase hex digits, so the result
			// is always 32 characters.
			for (int counter = 0; counter < bytehash.Length; counter++)
			{
				hash.Append(bytehash[counter].ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
			}
			return hash.ToString();
		}

		/// <summary>
		/// A static method to create a unique temporary IsolatedStorage file name.  The code is used
		/// by framework objects to put streams to.  Note that the file is generated in Machine storage.
		/// </summary>
		/// <returns>The unique file name.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Since some files will be in use, deliberate suppression of errors is required.")]
		public static string CreateUniqueIsolatedStorageFileName()
		{
			// Machine-level store for this assembly, shared by every user on the computer.
			IsolatedStorageFile isf = IsolatedStorageFile.GetMachineStoreForAssembly();

			string debugstring = null;
			// Shares a lock with CreateUniqueTempFileName, so name choice and file creation are
			// serialised within this process.
			lock (LicenseCollection.Instance)
			{
				string[] names = isf.GetFileNames("*.streamtemps");
				int last = 0;
				foreach (string name in names)
				{
					// Every matching file name must start with digits before its first dot, or
					// int.Parse throws.
					string number = name.Substring(0, name.IndexOf(".", StringComparison.Ordinal));
					int thisnumber = int.Parse(number, CultureInfo.InvariantCulture);
					if (thisnumber > last)
					{
						last = thisnumber;
					}
				}

				// One more than the highest number present. For example, files 3 and 7 give
				// 8.streamtemps, and an empty store gives 1.streamtemps.
				last++;

				debugstring = string.Format(CultureInfo.InvariantCulture, "{0}.streamtemps", last);
				IsolatedStorageFileStream tempstream = null;
				try
				{
					// FileMode.Create overwrites any file that already has this name.
					tempstream = new IsolatedStorageFileStream(debugstring, FileMode.Create, FileAccess.Write, isf);
				}
				catch (FileNotFoundException)
				{
				}

				// This would work better if we could get this from an explicit property and not use Reflection,
				// but at least for now it's a known quantity.
				debugstring = tempstream.GetType().GetField("m_FullPath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tempstream).ToString();
				// The file is left in place, so the returned path names an existing empty file.
				tempstream.Close();
				isf.Close();
			}
			return debugstring;
		}

		private static string CreateFolderIfNotExist(string path, string folder)
		{
			string fullpath = Path.Combine(path, folder);
			if (!Directory.Exists(fullpath))
			{
				Directory.CreateDirectory(fullpath);
			}
			return fullpath;
		}

		/// <summary>
		/// Returns the Native Platform location.
		/// </summary>
		/// <value>The Native Platform location.</value>
		public static string DordeRoBinaryFolder
		{
			get
			{
				string directory = Installer.NativePlatformDirectory;
				return directory;
			}
		}

		/// <summary>
		/// Generates a unique file name in Windows TEMP directory.
		/// </summary>
		/// <param name="extension">The desired file extension (e.g.bmp, tmp, txt).  Do not include the period.</param>
		/// <returns>A string with the complete file name and its path in the \SolidDocuments\DordeRo\ directory under TEMP.</returns>
		public static string CreateUniqueTempFileName(string extension)
		{
			string debugstring = null;
			// Get the current TEMP directory (this changes on platform and per user)
			lock (LicenseCollection.Instance)
			{
				string temppath = Path.GetTempPath();

				// Later paths are built by string concatenation, so a trailing backslash is
				// required.
				if (!temppath.EndsWith("\\", StringComparison.Ordinal))
				{
					temppath += "\\";
				}

				// Check for existence of BelsaTra directory, create it if needed.
				if (!Directory.Exists(temppath + "BelsaTra"))
				{
					Directory.CreateDirectory(temppath + "BelsaTra");
				}

				// Check for existence of DordeRo directory, create it if needed.
				if (!Directory.Exists(temppath + "BelsaTra\\DordeRo"))
				{
					Directory.CreateDirectory(temppath + "BelsaTra\\DordeRo");
				}

				// Repeats until the random name is not taken. The file is not created here, so the
				// name is only checked, not reserved.
				do
				{
					string filename = Path.GetRandomFileName();
					// Path.ChangeExtension replaces the random extension that GetRandomFileName
					// produces.
					filename = Path.ChangeExtension(filename, extension);

					debugstring = String.Format(CultureInfo.InvariantCulture, "{0}BelsaTra\\DordeRo\\{1}", temppath, filename);
				}
				while (File.Exists(debugstring));
			}

			return debugstring;
		}

		/// <summary>
		/// For example, 2 gives ~26, which is -27. Multiplying by 13 wraps around silently for
		/// large inputs.
		/// </summary>
		internal static int QuizEgo(int quiz)
		{
			return ~(quiz * 13);
		}
	}
}
