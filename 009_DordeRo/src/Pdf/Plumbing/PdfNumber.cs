namespace DordeRo.Pdf.Plumbing
{
	using System;
	using System.Threading;

	using DordeRo.Interop;
	using DordeRo.Pdf.Interop;
	using DordeRo.Properties;

	/// <summary>
	/// Represents a number node in a PDF document, which is a numeric
	/// value such as 1 or 3.1415, which may be an integer or a
	/// floating-point number.
	/// <list type="bullet">
	///  <item>
	///   <description>
	///    PDF says: <q>PDF provides two types of numbers, integers and
	///    real numbers.</q>
	///   </description>
	///  </item>
	///  <item>
	///   <description>
	///    C# says: <q>
	///    Types sbyte, byte, short, ushort, int, uint, long, ulong, char,
	///    float, double, and decimal are called simple types.
	///    <code>
	///    float f = 3.14f;
	///    double d = f;
	///    
	///    int i = 123;
	///    f = i;
	///    d = i;
	///    
	///    long lg = 123;
	///    f = lg;
	///    d = lg;
	///    </code></q>
	///   </description>
	///  </item>
	/// </list>
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Value}")]
	public class PdfNumber : PdfItem
	{
		/// <summary>
		/// Initializes a new instance of the PdfNumber class.
		/// </summary>
		internal PdfNumber() { }

		/// <summary>
		/// Gets or sets the value of this number object.
		/// This number will be a <see cref="Double"> value.</see>
		///
		/// </summary>
		/// <returns>Numeric value of this number object</returns>
		public double Value
		{
			get
			{
				// Passed by ref, so it must be assigned first. The native call overwrites it.
				double t_value = 0.0;
				// Getter and setter hold the shared instance lock around each native call,
				// serializing them with any code that locks the same object. Enter sits outside
				// the try, so Exit runs only once the lock is held.
				Monitor.Enter(LicenseCollection.Instance);
				try
				{
					NativeError t_error = SafeNativeMethods.PdfNumberGetValue
						(this.item, ref t_value);
					// Any non-success status throws the same generic exception, so no value is
					// returned.
					if (t_error != NativeError.Success)
						throw new InvalidOperationException(Resources.FrameworkError);
				}
				finally
				{
					Monitor.Exit(LicenseCollection.Instance);
				}

				return t_value;
			}

			set
			{
				Monitor.Enter(LicenseCollection.Instance);
				try
				{
					NativeError t_error = SafeNativeMethods.PdfNumberSetValue(this.item,
							value);
					if (t_error != NativeError.Success)
						throw new InvalidOperationException(Resources.FrameworkError);
				}
				finally
				{
					Monitor.Exit(LicenseCollection.Instance);
				}
			}
		}

		public override string ToString()
		{
			// Formats with the current culture, so 3.1415 may print as "3,1415". A native failure
			// throws here too.
			return Value.ToString();
		}
	}
}
