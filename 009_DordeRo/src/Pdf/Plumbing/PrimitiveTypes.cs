/*
 * Wraps native PDF primitives: PdfName reads and writes a name object's text through native calls,
 * and PdfKids is a PdfArray type that only passes its constructor arguments to the base class.
 * PdfDate parses and formats the PDF date syntax D:YYYYMMDDHHmmSS followed by an optional zone
 * suffix. It keeps the parsed DateTime, a validity flag, and the zone suffix as raw text. The zone
 * is stored and reproduced, but it is never applied to shift the time. Date text is produced
 * either in PDF form (ToString) or in XMP form (ToStringXmp), and both throw if the date is not
 * valid.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using DordeRo;
using DordeRo.Interop;
using StringAlias = System.String;

namespace DordeRo.Pdf.Plumbing
{
    /// <summary>
    /// Name objects are created and owned on the native side; this class holds the inherited item
    /// handle and reads or writes its text on demand.
    /// </summary>
    [DebuggerDisplay( "{Value}" )]
    public class PdfName : PdfItem
    {
        internal PdfName()
        {
        }

        /// <exclude />
        public string Value
        {
            get
            {
                // Receives a pointer to the native string. The lock on LicenseCollection.Instance
                // makes this call wait for any other code holding that same lock, such as the
                // document open and save paths.
                IntPtr text = IntPtr.Zero;
                NativeError ret;

                /* lock all functions of this assembly */
                lock( LicenseCollection.Instance )
                {
                    ret = DordeRo.Pdf.Interop.SafeNativeMethods.PdfNameGetValue( item, ref text );
                    if( ret != NativeError.Success )
                    {
                        throw new InvalidOperationException( Properties.Resources.FrameworkError );
                    }
                }

                // The ANSI string is copied into managed memory after the lock is released.
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi( text );
            }
            set
            {

                NativeError ret;

                /* lock all functions of this assembly */
                lock( LicenseCollection.Instance )
                {
                    ret = DordeRo.Pdf.Interop.SafeNativeMethods.PdfNameSetValue( item, value );
                    if( ret != NativeError.Success )
                    {
                        throw new InvalidOperationException( Properties.Resources.FrameworkError );
                    }
                }
            }
        }

        public override string ToString()
        {
            // Adds the PDF name prefix, so a name whose value is Type prints as /Type.
            return "/" + this.Value.ToString();   // all other PdfTypes return the value as a string
        }
    }


    /// <summary>
    /// A date is usable only when valid is true. Formatting and the DateTime getter throw
    /// otherwise, while parsing routes such as the string constructor and TryParse leave the
    /// instance invalid instead of throwing.
    /// </summary>
    [DebuggerDisplay( "{DateTime}" )]
    public class PdfDate
    {
        /// <summary>
        /// Holds only the date and time components, with no fractional seconds; the zone, if any,
        /// lives separately in utcDelta.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal DateTime datetime;
        /// <summary>
        /// Set true by the DateTime setter or by a successful DoParse, and false otherwise,
        /// including after the default constructor.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal bool valid;
        /// <summary>
        /// Null means no zone. Otherwise it is "Z" or the raw suffix that follows the seconds, for
        /// example +05'30'.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal StringAlias utcDelta;

        #region Constructors

        /// <summary>
        /// Default constructor, creates a new PdfDate
        /// that holds the current local time.
        /// </summary>
        public PdfDate()
        {
            // The current time is stored, but valid stays false, so this instance cannot be
            // formatted until DateTime is assigned or a parse succeeds.
            datetime = DateTime.Now;
            // no timezone by default
            utcDelta = null;
        }

        public PdfDate( DateTime date )
        {
            // The zone suffix is chosen from the Kind: Local gets the machine's offset for that
            // instant, Utc gets "Z", and Unspecified gets no zone.
            switch( date.Kind )
            {
                case DateTimeKind.Local:
                    {
                        UtcOffset = TimeZone.CurrentTimeZone.GetUtcOffset( date );
                        break;
                    }
                case DateTimeKind.Unspecified:
                    {
                        utcDelta = null;
                        break;
                    }
                case DateTimeKind.Utc:
                    {
                        utcDelta = "Z";
                        break;
                    }
            }

            // Rebuilding from components drops milliseconds and gives a DateTime of Kind
            // Unspecified. Assigning through the DateTime property also sets valid.
            DateTime = new DateTime( date.Year,
                date.Month,
                date.Day,
                date.Hour,
                date.Minute,
                date.Second );
        }

        public PdfDate( string date )
        {
            // Does not throw on bad input; check IsValid afterwards.
            DoParse( date );
        }
        #endregion

        public bool IsValid
        {
            get { return valid; }
        }

        public bool UtcOffsetDefined
        {
            // True means some zone suffix is stored, even an unparsable one.
            get { return ( utcDelta != null ); }
            set
            {
                // Turning it on only adds "Z" when no zone is present, so an existing +05'30' is
                // kept; turning it off discards the zone.
                if( value == true )
                {
                    if( utcDelta == null )
                    {
                        this.utcDelta = "Z";
                    }
                }
                else
                {
                    utcDelta = null;
                }
            }
        }

        public TimeSpan UtcOffset
        {
            get
            {
                TimeSpan utc;


                utc = new TimeSpan();
                if( utcDelta == null )
                {
                    throw new InvalidOperationException( Properties.Resources.ErrorUtcDeltaNotDefined );
                }

                // "Z" falls through and returns a zero offset.
                if( utcDelta[0] != 'Z' )
                {
                    Int32 hoursutc = 0;
                    Int32 minutesutc = 0;
                    // Up to three characters are read as signed hours: +05'30' gives "+05", which
                    // is 5. The minutes come from characters 4 and 5, here "30".
                    if( Int32.TryParse( utcDelta.Substring( 0, Math.Min( 3, utcDelta.Length ) ), out hoursutc ) )
                    {
                        if( ( hoursutc >= -24 ) && ( hoursutc <= 24 ) )
                        {
                            utc = new TimeSpan( hoursutc, 0, 0 );
                            if( ( utcDelta.Length >= 6 ) && Int32.TryParse( utcDelta.Substring( 4, 2 ), out minutesutc ) )
                            {
                                if( ( minutesutc >= 0 ) && ( minutesutc <= 60 ) )
                                {
                                    // The minutes take the sign of the first character, so -05'30'
                                    // gives -5 hours and -30 minutes, that is -5:30.
                                    utc = new TimeSpan( hoursutc, utcDelta[0] == '-' ? -minutesutc : minutesutc, 0 );
                                }
                            }
                        }
                    }
                }

                // If the hours cannot be parsed or fall outside -24 to 24, the result is a zero
                // offset rather than an error.
                return utc;
            }
            set
            {
                TimeSpan utc = value;

                // timezones are stored from -12 to +12
                if( utc.TotalMinutes <= ( -12 * 60 ) )
                {
                    // Offsets of -12:00 or below are moved up by a day: -12:00 becomes +12:00 and
                    // -13:00 becomes +11:00.
                    utc += new TimeSpan( 24, 0, 0 );
                }

                if( utc.TotalMinutes == 0 )
                {
                    utcDelta = "Z";
                }
                else if( utc.TotalMinutes > 0 )
                {
                    // Formats positive offsets in PDF style: 5 hours 30 minutes becomes +05'30'.
                    this.utcDelta =
                            String.Format(
                                CultureInfo.InvariantCulture,
                                "+{0:00}'{1:00}'",
                                utc.Hours, utc.Minutes );

                }
                else if( utc.TotalMinutes < 0 )
                {
                    // Negative offsets use absolute parts after the sign: -3:30 becomes -03'30'.
                    this.utcDelta =
                            String.Format(
                                CultureInfo.InvariantCulture,
                                "-{0:00}'{1:00}'",
                                Math.Abs( utc.Hours ), Math.Abs( utc.Minutes ) );
                }
            }
        }
        /// <summary>
        /// Gets/sets the value of this date time as 
        /// System.DateTime.  Throws an exception if 
        /// the stored DateTime is a UTC DateTime
        /// or if the date is invalid.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                // Reading an invalid date throws instead of returning the placeholder time left by
                // DoParse or the default constructor.
                if( !IsValid )
                {
                    throw new InvalidOperationException( Properties.Resources.ValidTime );
                }

                return datetime;
            }
            set
            {
                // The guard checks the Kind of the value already held, not the incoming one.
                // Assigning sets valid, which is how the DateTime constructor makes its result
                // usable.
                if( datetime.Kind == DateTimeKind.Utc )
                {
                    throw new InvalidOperationException( Properties.Resources.DateTimeKindMustBeUnspecified );
                }

                datetime = value;
                valid = true;
            }
        }

        /// <summary>
        /// This routine is strict = it throws an exception if the PdfDate is
        /// not valid.
        /// </summary>
        public static PdfDate Parse( string date )
        {
            // Strict wrapper around DoParse that turns an invalid result into
            // InvalidOperationException.
            PdfDate pdfDate = new PdfDate();
            pdfDate.DoParse( date );

            if( !pdfDate.IsValid )
            {
                throw new InvalidOperationException( Properties.Resources.ErrorParsingDateTime );
            }

            return pdfDate;
        }

        /// <summary>
        /// This routine is forgiving - check the return value or the PdfDate
        /// IsValid flag after this routine.
        /// </summary>
        public static bool TryParse( string date, out PdfDate pdfDate )
        {
            // Always returns an instance through the out parameter, even when the result is false
            // and the instance is invalid.
            pdfDate = new PdfDate();
            pdfDate.DoParse( date );

            return pdfDate.IsValid;
        }

        internal void DoParse( string pdfDate )
        {
            // Every parse starts from invalid, with the time set to now and no zone, so a failed
            // parse leaves no values from an earlier one.
            valid = false;
            datetime = DateTime.Now;

            string spdfDate = pdfDate;

            if( string.IsNullOrEmpty( pdfDate ) )
            {
                valid = false;
                return;
            }

            // The D: prefix is optional; character positions below count from after it.
            if( pdfDate.StartsWith( "D:", StringComparison.Ordinal ) )
            {
                spdfDate = pdfDate.Substring( 2 );
            }

            Int32 years = 0;
            Int32 months = 0;
            Int32 days = 0;
            Int32 hours = 0;
            Int32 minutes = 0;
            Int32 seconds = 0;

            // The UtcOffset is not applied to adjust the time into UTC;
            // the consumer manages the timezone.

            utcDelta = null;

            // Positions 0–3 hold the year, which must be greater than zero. Positions 4–5 hold the
            // month (1–12) and positions 6–7 the day (1–31); all three are required.
            if( ( spdfDate.Length >= 4 ) && Int32.TryParse( spdfDate.Substring( 0, 4 ), out years ) )
            {
                if( years > 0 )
                {
                    valid = true;
                }
            }

            if( valid == true )
            {
                if( ( spdfDate.Length >= 6 ) && Int32.TryParse( spdfDate.Substring( 4, 2 ), out months ) )
                {
                    if( ( months > 0 ) && ( months < 13 ) )
                    {
                        if( ( spdfDate.Length >= 8 ) && Int32.TryParse( spdfDate.Substring( 6, 2 ), out days ) )
                        {
                            // The day is checked against 31 whatever the month, so a day-31 value
                            // in a 30-day month passes here, and the DateTime constructor at the
                            // end then throws ArgumentOutOfRangeException.
                            if( ( days <= 0 ) || ( days >= 32 ) )
                            {
                                valid = false;  // no days
                            }
                        }
                        else
                        {
                            valid = false;  // no days
                        }
                    }
                    else
                    {
                        valid = false;  // no months
                    }
                }
                else
                {
                    valid = false; // no months
                }
            }

            if( valid == true )
            {
                // The time is read only when at least 14 characters remain: hours, minutes and
                // seconds at positions 8, 10 and 12. A shorter string keeps midnight, and a
                // partial time such as HHmm is ignored.
                if( spdfDate.Length >= 14 )  // has more?
                {
                    if( Int32.TryParse( spdfDate.Substring( 8, 2 ), out hours ) )
                    {
                        if( ( hours >= 0 ) && ( hours < 24 ) )
                        {
                            if( Int32.TryParse( spdfDate.Substring( 10, 2 ), out minutes ) )
                            {
                                if( ( minutes >= 0 ) && ( minutes < 60 ) )
                                {
                                    if( Int32.TryParse( spdfDate.Substring( 12, 2 ), out seconds ) )
                                    {
                                        if( ( seconds < 0 ) || ( seconds >= 60 ) )
                                        {
                                            valid = false;  // no secs
                                        }
                                    }
                                    else
                                    {
                                        valid = false;  // no secs
                                    }
                                }
                                else
                                {
                                    valid = false;  // no minutes
                                }
                            }
                            else
                            {
                                valid = false;  // no minutes
                            }
                        }
                        else
                        {
                            valid = false;  // no hours
                        }
                    }
                    else
                    {
                        valid = false;  // no hours
                    }
                }
            }

            // Anything after position 13 is kept verbatim as the zone, for example +05'30' or Z,
            // without validation; UtcOffset interprets it later.
            if( ( valid == true ) && ( spdfDate.Length >= 15 ) ) // timezone?
            {
                utcDelta = spdfDate.Substring( 14 );
            }

            if( valid == true )
            {
                // Builds the DateTime only after every check has passed, so an invalid input never
                // reaches the constructor except through the day range noted above.
                datetime = new DateTime( years, months, days, hours, minutes, seconds );
            }
        }

        /// <summary>
        /// Produces D:YYYYMMDDHHmmSS followed by the stored zone text exactly as held.
        /// </summary>
        public override string ToString()
        {
            if( IsValid == true )
            {
                string s;
                s = "D:" + datetime.ToString( "yyyyMMddHHmmss", CultureInfo.InvariantCulture );
                if( utcDelta != null )
                {
                    s += this.utcDelta;
                }

                return s;
            }

            throw new InvalidOperationException( Properties.Resources.ValidTime );
        }

        public string ToStringXmp()
        {
            if( IsValid == true )
            {
                string s;
                s = datetime.ToString( "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture );
                // Pdf timezones use the form +HH'mm', Xmp uses +HH:mm
                if( utcDelta != null )
                {
                    string s2 = this.utcDelta;
                    // Turns the PDF zone form into the XMP form: +05'30' becomes +05:30: and then
                    // +05:30 once the trailing colon is dropped. Z passes through unchanged.
                    s2 = s2.Replace( '\'', ':' );
                    if( s2.EndsWith( ":", StringComparison.Ordinal ) )
                    {
                        s2 = s2.Substring( 0, s2.Length - 1 );
                    }
                    s += s2;
                }

                return s;
            }

            throw new InvalidOperationException( Properties.Resources.ValidTime );
        }
    }

    /// <summary>
    /// Adds no members; the constructors map straight onto PdfArray's, taking a native item handle
    /// with either an index or a dictionary key, plus the native document handle.
    /// </summary>
    public class PdfKids : PdfArray
    {
        public PdfKids()
        {
        }
        internal PdfKids( IntPtr item, int i, IntPtr doc )
            : base( item, i, doc )
        {
        }

        internal PdfKids( IntPtr item, string key, IntPtr doc )
            : base( item, key, doc )
        {
        }
    }
}
