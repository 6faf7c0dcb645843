using System;
using System.Runtime.InteropServices;
using DordeRo;
using DordeRo.Interop;
using DordeRo.Pdf.Interop;

namespace DordeRo.Pdf.Plumbing
{
	/// <summary>
	/// Represents the string object in Pdf.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Value}")]
	public class PdfString :PdfItem
	{
		/// <summary>
		/// Instances are only created inside the assembly. The native handle in item must be set
		/// before RawValue or Value is used.
		/// </summary>
		internal PdfString()
		{
		}

		/// <summary>
		/// Gets the Raw data in the string item.
		/// </summary>
		/// <returns>Raw data in the string item.</returns>
		public byte[] RawValue
		{
			get
			{
				Int32 size = 0;
				IntPtr buf = IntPtr.Zero;

				// The native call runs under the lock on the shared licence collection, like every
				// native call in these files, so calls cannot overlap.
				lock (LicenseCollection.Instance)
				{
					NativeError error = SafeNativeMethods.PdfStringGetValue(item, ref size, ref buf);
					if(error != NativeError.Ok)
						throw new InvalidOperationException(Properties.Resources.FrameworkError);
				}

				// The bytes are copied out of the native buffer into a managed array. A size of 0
				// gives an empty array.
				byte[] arrRaw = new byte[size];
				Marshal.Copy(buf, arrRaw, 0, size);
				return arrRaw;
			}

			set
			{
				lock (LicenseCollection.Instance)
				{
					NativeError error = SafeNativeMethods.PdfStringSetValue(item, value.Length, value);
					if(error != NativeError.Ok)
						throw new InvalidOperationException(Properties.Resources.FrameworkError);
				}
			}
		}

		/// <summary>
		/// Gets/Sets the Unicode value for the string returns in raw form.
		/// </summary>
		/// <returns>Value of string object.</returns>
		public string Value
		{
			get
			{
				byte[] arrRaw = this.RawValue;
				// Only a leading FE FF marker selects UTF-16BE. The two marker bytes are skipped.
				// For example, FE FF 00 41 decodes to "A". A one-byte value always takes the
				// single-byte path.
				if (arrRaw.Length > 1)
					// if our encoding starts with FE-FF, we should decode using .Net encoding
					if (arrRaw[0] == 0xFE && arrRaw[1] == 0xFF)
						return System.Text.Encoding.BigEndianUnicode.GetString(arrRaw, 2, arrRaw.Length-2);

				// otherwise, map each byte to the character with the same code
				char[] arrChars = new char[arrRaw.Length];
				for (int i = 0; i < arrRaw.Length; i++)
					arrChars[i] = (char)arrRaw[i];
				return new string(arrChars);
			}

			set
			{
				// strings are written as UTF-16BE encoded
				byte[] arrUnicode = System.Text.Encoding.BigEndianUnicode.GetBytes(value);
				// The array is two bytes longer for the marker, so an empty string is stored as
				// just FE FF. This keeps the getter on the UTF-16BE path for every value written
				// here.
				byte[] arrPdfUnicode = new byte[arrUnicode.Length + 2];

				// to ensure that the data is read as unicode, it must begin with FE-FF
				arrPdfUnicode[0] = 0xFE;
				arrPdfUnicode[1] = 0xFF;
				for(int i=0;i < arrUnicode.Length;i++)
					arrPdfUnicode[i+2] = arrUnicode[i];

				this.RawValue = arrPdfUnicode;
			}
		}

		/// <summary>
		/// ToString formats the string object for display text.
		/// </summary>
		/// <returns>A string representing the variable's value.</returns>
		public override string ToString()
		{
			// The value is shown between parentheses, the way PDF writes literal strings.
			return "(" + this.Value.ToString() + ")";
		}
	}
}
