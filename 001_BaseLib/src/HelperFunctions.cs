using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using Base_Lib.UserControls;
using Base_Lib.Drawing;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Base_Lib
{
    public class HelperFunctions
    {
        #region Protected Constants, Fields and Delegates
        protected static object _synchObject = new object();
        /// <summary>
        /// Read once when the class is first used; later changes to resolution or taskbar position
        /// are not reflected, and only the primary screen is considered.
        /// </summary>
        private static Rectangle _displayWorkingAreaRect = Screen.PrimaryScreen.WorkingArea;

        protected static long generatedID_Prev = 0;
        protected static bool _closeFileDialogRequested = false;

        protected static FileDialog _currentlyOpenedFileDialog = null;
        protected static object[] _onFileDialogClosedParameters = null;
        protected static OnFileDialogClosedDelegate _onFileDialogClosedDelegate = null;
        #endregion

        #region Public Method - IsValidFilename
        public static bool IsValidFilename(string fileName)
        {
            Regex invalidFileNameRegEx = new Regex("[" + Regex.Escape(new String(Path.GetInvalidFileNameChars())) + "]");

            if (invalidFileNameRegEx.IsMatch(fileName))
                return false;
            else
                return true;
        }
        #endregion

        #region Public Method - CanWriteInDirectory
        public static bool CanWriteInDirectory(string directoryPath)
        {
            bool canWrite = false;
            try
            {
                AuthorizationRuleCollection accessRules;
                try
                {
                    // Reading the ACL itself failing (missing directory, no rights) is reported as
                    // not writable by the outer catch.
                    accessRules = Directory.GetAccessControl(directoryPath).GetAccessRules(true, true, typeof(NTAccount));
                } // try
                catch (Exception ex)
                {
                    throw new Exception("No permission ", ex);
                }

                // Any Deny rule for any account makes the directory count as not writable, even if
                // it does not apply to the current user or to writing.
                foreach (FileSystemAccessRule accessRule in accessRules)
                {
                    if (accessRule.AccessControlType == AccessControlType.Deny)
                        throw new Exception("User lacks proper permissions to read/write this directory.");
                } // foreach

                canWrite = true;
            } // try
            catch (UnauthorizedAccessException)
            {
                canWrite = false;

            } // catch (UnauthorizedAccessException)
            catch (Exception ex)
            {
                canWrite = false;
            } // catch Exception

            return canWrite;
        } // CanWriteInDirectory
        #endregion

        #region Public Method - GetImageFromFile
        /// <summary>
        /// Creates an Image object containing the image contained in the file "filePath" and 
        /// returns the new Image. Please note that this implementation (Image.FromFile) keeps 
        /// the image file locked for the lifetime of the image. We therefore need another implementation 
        /// (Image.FromStream) - the one used in this method
        /// </summary>
        /// <exception cref="FileNotFoundException">Throws FileNotFoundException if the file does not exist.</exception>
        /// <exception cref="OutOfMemoryException">Throws OutOfMemoryException if the length of the string 
        /// is 0 (has no characters).</exception>
        /// <exception cref="ArgumentException">Throws ArgumentException if the image format is not valid.</exception>
        public static Image GetImageFromFile(string filePath)
        {
            // The file is read fully into memory and the image keeps that in-memory stream for its
            // lifetime, so the file itself is not locked.
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(filePath)));
        }
        #endregion

        #region Public Method - GetImageFromFile
        /// <summary>
        /// Creates an Image object containing the image contained in the file "filePath" and 
        /// returns the new Image. Please note that this implementation (Image.FromFile) keeps 
        /// the image file locked for the lifetime of the image. We therefore need another implementation 
        /// (Image.FromStream) - the one used in this method
        /// </summary>
        /// <exception cref="FileNotFoundException">Throws FileNotFoundException if the file does not exist.</exception>
        /// <exception cref="OutOfMemoryException">Throws OutOfMemoryException if the length of the string 
        /// is 0 (has no characters).</exception>
        /// <exception cref="ArgumentException">Throws ArgumentException if the image format is not valid.</exception>
        public static Image GetImageFromFile(string filePath, out FileStream fileStream)
        {
            Image image = null;
            // The caller of this overload owns the stream and must close it; the file stays open
            // for reading until then.
            fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            image = Image.FromStream(fileStream);

            return image;
        }
        #endregion

        #region Public Method - GenerateID
        public static long GenerateID()
        {
            long newID = DateTime.Now.Ticks;
            // Ticks can repeat for calls within the clock's resolution, so the previous ID plus
            // one keeps IDs strictly increasing; the update is not locked, so concurrent callers
            // can receive the same ID.
            if (generatedID_Prev >= newID)
                newID = generatedID_Prev + 1;
            generatedID_Prev = newID;

            return newID;
        }
        #endregion

        #region Public Method - GenerateNumOfRecordsFoundTextForTables
        public static string GenerateNumOfRecordsFoundTextForTables(int numOfRecordsInTable)
        {
            if (numOfRecordsInTable == 0)
            {
                return "No record found.";
            } // if
            else if (numOfRecordsInTable == 1)
            {
                return "1 record found.";
            } // else if
            else
            {
                return String.Format("{0} records found.", numOfRecordsInTable);
            } // else
        } // GenerateNumOfRecordsFoundTextForTables
        #endregion

        #region Public Method - GetAssemblyAttributeInfo
        public enum AssemblyInfoType { Product, ProductWithoutVersion, AssemblyCopyright, AssemblyCompany, AssemblyDescription, AssemblyTitle,
            SpirolaDataProviderClass };
        public static string GetAssemblyAttributeInfo(AssemblyInfoType assemblyInfoType, Assembly assembly)
        {
            Type attributeType;
            if (assemblyInfoType == AssemblyInfoType.Product)
                attributeType = typeof(AssemblyProductAttribute);
            else if (assemblyInfoType == AssemblyInfoType.ProductWithoutVersion)
                attributeType = typeof(AssemblyProductWithoutVersionAttribute);
            else if (assemblyInfoType == AssemblyInfoType.AssemblyCopyright)
                attributeType = typeof(AssemblyCopyrightAttribute);
            else if (assemblyInfoType == AssemblyInfoType.AssemblyCompany)
                attributeType = typeof(AssemblyCompanyAttribute);
            else if (assemblyInfoType == AssemblyInfoType.AssemblyDescription)
                attributeType = typeof(AssemblyDescriptionAttribute);
            else if (assemblyInfoType == AssemblyInfoType.AssemblyTitle)
                attributeType = typeof(AssemblyTitleAttribute);
            else if (assemblyInfoType == AssemblyInfoType.SpirolaDataProviderClass)
                attributeType = typeof(SpirolaDataProviderBase.SpirolaProviderClassAttribute);
            else
                return string.Empty;

            // Only the first attribute instance is read; inherited attributes are not searched.
            object[] objArr = assembly.GetCustomAttributes(attributeType, false);
            if (objArr.Length == 0)
                return string.Empty;

            object attributeInstance = objArr[0];
            if (assemblyInfoType == AssemblyInfoType.Product)
                return ((AssemblyProductAttribute)attributeInstance).Product;
            else if (assemblyInfoType == AssemblyInfoType.ProductWithoutVersion)
                return ((AssemblyProductWithoutVersionAttribute)attributeInstance).ProductWithoutVersion;
            else if (assemblyInfoType == AssemblyInfoType.AssemblyCopyright)
                return ((AssemblyCopyrightAttribute)attributeInstance).Copyright;
            else if (assemblyInfoType == AssemblyInfoType.AssemblyCompany)
                return ((AssemblyCompanyAttribute)attributeInstance).Company;
            else if (assemblyInfoType == AssemblyInfoType.AssemblyDescription)
                return ((AssemblyDescriptionAttribute)attributeInstance).Description;
            else if (assemblyInfoType == AssemblyInfoType.AssemblyTitle)
            {
                string title = ((AssemblyTitleAttribute)attributeInstance).Title.Trim();
                // An empty or whitespace title falls back to the assembly's file name taken from
                // its CodeBase.
                if (title == string.Empty)
                {
                    title = Path.GetFileNameWithoutExtension(assembly.CodeBase);
                } // if
                return title;
            }
            else if (assemblyInfoType == AssemblyInfoType.SpirolaDataProviderClass)
                return ((SpirolaDataProviderBase.SpirolaProviderClassAttribute)attributeInstance).ProviderClassName;
            else
                return string.Empty;
        } // GetAssemblyAttributeInfo
        #endregion

        #region Simple Conversion Functions
        /// <summary>
        /// If decimalValue contains a value, it will convert this value to Int64 format.
        /// If it does not contain a value, it will return null
        /// </summary>
        /// <param name="decimalValue">The decimal value (record field value) to be converted to Int64 format</param>
        public static Int64? ConvertDecimalToLong(object decimalValue)
        {
            // DBNull.Value has an empty ToString, so a database null also returns null here.
            if ((decimalValue == null) || (decimalValue.ToString().Length == 0))
                return null;

            Int64 longValue;

            // if the conversion succeeded, return the converted value
            if (Int64.TryParse(((Decimal)decimalValue).ToString(), System.Globalization.NumberStyles.AllowDecimalPoint | 
                System.Globalization.NumberStyles.AllowExponent, null, out longValue))
            {
                return longValue;
            } // if
            else
            {
                return null;
            } // else
        } // ConvertDecimalToLong
        #endregion

        #region Format Date Functions
        public enum DateRoundingOptions { RoundToStartOfTheDay = 1, RoundToEndOfTheDay = 2 };
        public static DateTime RoundDate(DateTime date, DateRoundingOptions dateRoundingOptions)
        {
            int hour;
            int min;

            if (dateRoundingOptions == DateRoundingOptions.RoundToStartOfTheDay)
            {
                hour = 0;
                min = 0;
            } // if
            else
            {
                hour = 23;
                min = 59;
            } // else

            // Seconds are always zero, so the end-of-day value is 23:59:00, not the last tick of
            // the day.
            return new DateTime(date.Year, date.Month, date.Day, hour, min, 0);
        } // RoundDate

        public static bool DatesAreSimilar(DateTime? date1, DateTime? date2)
        {
            if ((date1 == null) && (date2 == null))
                return true;
            else if ((date1 == null) || (date2 == null))
                return false;
            else
                return date1.Value.Date == date2.Value.Date;
        } // DatesAreSimilar

        public static string ConvertDateToStr(DateTime dateTime)
        {
            return ConvertDateToStr(dateTime, Base_Lib.Settings.Settings.CurrSettings.DisplayedDateFormat,
                Base_Lib.Settings.Settings.CurrSettings.DateSeparator.ToString());
        } // ConvertDateToStr

        public static string ConvertDateToStr(DateTime dateTime, US_European_DateFormat dateFormat, string dateSeparator)
        {
            return ConvertDateToStr(dateTime.Year, dateTime.Month, dateTime.Day, dateFormat, dateSeparator);
        } // ConvertDateToStr
        
        /// <summary>
        /// The method is similar to DateTime.ToString(), only it takes into account the culture settings and 
        /// replaces the current date time separator with the one specified in "dateSeparator" 
        /// </summary>
        protected static string ConvertDateToStr(int? year, int? month, int? day, 
            US_European_DateFormat dateFormat, string dateSeparator)
        {
            StringBuilder convertedDate = new StringBuilder(15);
            int? tempValue;
            bool yearDetected;

            for (int i = 0; i < 3; i++)
            {
                tempValue = 0;
                yearDetected = false;

                // US MM/DD/YYYY format
                if (dateFormat == US_European_DateFormat.US_MM_DD_YYYY)
                {
                    if (i == 0)
                        tempValue = month;
                    else if (i == 1)
                        tempValue = day;
                    else
                    {
                        tempValue = year;
                        yearDetected = true;
                    } // else
                } // if

                // European DD MM YYYY
                else if (dateFormat == US_European_DateFormat.EUROPEAN_DD_MM_YYYY)
                {
                    if (i == 0)
                        tempValue = day;
                    else if (i == 1)
                        tempValue = month;
                    else
                    {
                        tempValue = year;
                        yearDetected = true;
                    } // else
                } // else if

                // European YYYY MM DD
                else
                {
                    if (i == 0)
                    {
                        tempValue = year;
                        yearDetected = true;
                    } // if
                    else if (i == 1)
                        tempValue = month;
                    else
                        tempValue = day;
                } // else

                // Add the date separator if needed to "convertedDate"
                if (i > 0)
                {
                    // With a null or empty separator the components are concatenated, e.g. 3 April
                    // 2010 in DD_MM_YYYY becomes "03042010".
                    if ((dateSeparator != null) && (dateSeparator != string.Empty))
                        convertedDate.Append(dateSeparator);
                } // if

                // A missing component is padded with spaces (two for day or month, four for the
                // year) so the string keeps the same width as a full date.
                if (tempValue == null)
                {
                    convertedDate.Append("  ");
                    if (yearDetected)
                        convertedDate.Append("  ");
                } // if
                else
                {
                    // Display 2 chars after the separator (01, 02, etc) instead of only one (1, 2, etc.)
                    if (!yearDetected && (tempValue < 10))
                        convertedDate.Append(0);
                } // else

                // Add the current date component (day, month or year)
                convertedDate.Append(tempValue);
            } // for (int i = 0; ...

            return convertedDate.ToString();
        } // ConvertDateToStr

        public enum DateValidityStatus { Empty, Invalid, Valid };
        public static DateValidityStatus TryParseDate(string dateStr, out DateTime parsedDate,
            out string parsedDateToStr, out int? parsedMonth, out int? parsedDay, out int? parsedYear)
        {
            // The configured display format is used both to read the input and to write
            // parsedDateToStr.
            return TryParseDate(dateStr, Base_Lib.Settings.Settings.CurrSettings.DisplayedDateFormat,
                Base_Lib.Settings.Settings.CurrSettings.DisplayedDateFormat, 
                Base_Lib.Settings.Settings.CurrSettings.DateSeparator.ToString(), 
                out parsedDate, out parsedDateToStr, out parsedMonth, out parsedDay, out parsedYear);
        } // TryParseDate

        public static DateValidityStatus TryParseDate(string dateStr, US_European_DateFormat dateFormat_Input,
            US_European_DateFormat dateFormat_Output, string dateSeparator_Output, out DateTime parsedDate,
            out string parsedDateToStr, out int? parsedMonth, out int? parsedDay, out int? parsedYear)
        {
            parsedDateToStr = string.Empty;
            DateValidityStatus parseStatus = TryParseDate(dateStr, dateFormat_Input, out parsedDate, out parsedMonth,
                out parsedDay, out parsedYear);
            // The formatted string is built from the parsed parts even when the status is Invalid
            // or Empty, so partial input is echoed back in the output format.
            parsedDateToStr = ConvertDateToStr(parsedYear, parsedMonth, parsedDay, dateFormat_Output, dateSeparator_Output);

            return parseStatus;
        } // TryParseDate

        public static bool TryParseDate(string dateStr, out DateTime parsedDate)
        {
            int? y, m, d;
            return (TryParseDate(dateStr, Base_Lib.Settings.Settings.CurrSettings.DisplayedDateFormat,
                out parsedDate, out y, out m, out d) == DateValidityStatus.Valid);
        } // TryParseDate

        public static bool TryParseDate(string dateStr, US_European_DateFormat dateFormat, out DateTime parsedDate)
        {
            int? y, m, d;
            return (TryParseDate(dateStr, dateFormat, out parsedDate, out y, out m, out d) == DateValidityStatus.Valid);
        } // TryParseDate

        /// <summary>
        /// Months, days and years are taken into account. Hour and minutes are disregarded.
        /// The function supports format separators other than the ones specified in the
        /// 'dateFormat' parameter
        /// </summary>
        /// <returns>The status of the parse operation</returns>
        public static DateValidityStatus TryParseDate(string dateStr, US_European_DateFormat dateFormat, out DateTime parsedDate,
            out int? parsedMonth, out int? parsedDay, out int? parsedYear)
        {
            DateValidityStatus parseStatus = DateValidityStatus.Invalid;

            parsedMonth = null;
            parsedDay = null;
            parsedYear = null;

            // The parsed month/day/year
            int nyear = -1, nmonth = -1, nday = -1;

            if (string.IsNullOrEmpty(dateStr))
            {
                parseStatus = DateValidityStatus.Empty;
            } // if
            else
            {
                int fieldsCounter = 0;
                int tempValueLen = 0;
                char[] tempValue = new char[10];
                int inputLenMinus1 = dateStr.Length - 1;

                // Process the input date, char by char
                for (int i = 0; i < dateStr.Length; i++)
                {
                    // The current char to parse
                    char c = dateStr[i];
                    // Check if it is part of a number
                    bool isNumber = Char.IsNumber(c);
                    // The current char is not a number if it is not a number :-) 
                    bool isFieldEndMarker = !isNumber;

                    // Add the number to the "tempValue" chars' array
                    if (isNumber)
                    {
                        // The buffer holds 10 chars, but the length check only runs when a field
                        // ends, so a run of more than 10 digits throws IndexOutOfRangeException
                        // before it is rejected.
                        tempValue[tempValueLen++] = c;
                    } // if

                    // We reached the end of a month/day/year? #)
                    if ((isFieldEndMarker || (i == inputLenMinus1)) && (tempValueLen > 0))
                    {
                        // A date number cannot be more than 4 digits (2005, for example)
                        if (tempValueLen > 4)
                            break;

                        // Convert the value to the number (int) it represents
                        int tempInt = int.Parse(new string(tempValue, 0, tempValueLen));

                        // Store the number in the relevant variable
                        if (fieldsCounter == 0)
                        {
                            if (dateFormat == US_European_DateFormat.US_MM_DD_YYYY)
                                nmonth = tempInt;
                            else if (dateFormat == US_European_DateFormat.EUROPEAN_DD_MM_YYYY)
                                nday = tempInt;
                            else if (dateFormat == US_European_DateFormat.EUROPEAN_YYYY_MM_DD)
                                nyear = tempInt;
                        } // if
                        else if (fieldsCounter == 1)
                        {
                            if (dateFormat == US_European_DateFormat.US_MM_DD_YYYY)
                                nday = tempInt;
                            else
                                nmonth = tempInt;
                        } // else if
                        else
                        {
                            if (dateFormat == US_European_DateFormat.EUROPEAN_YYYY_MM_DD)
                                nday = tempInt;
                            else
                                nyear = tempInt;
                        } // else
                        
                        fieldsCounter++;
                        tempValueLen = 0;
                        
                        // Date separator marks the beginning of another field - but we support only 3 fields
                        if (fieldsCounter == 3)
                            break;
                    } // if
                } // for
                
                // We support only dates between 1900 and 2150
                if ((nyear >= 1900) && (nyear <= 2150) &&
                    (nmonth >= 1) && (nmonth <= 12) &&
                    (nday >= 1) && (nday <= 31))
                {
                    // Check if the day of the month is correct
                    if (nmonth == 2)
                    {
                        // February allows 29 only in a leap year, e.g. 29/02/2012 is Valid and
                        // 29/02/2011 stays Invalid.
                        if ((nday <= 28) || ((nday == 29) && DateTime.IsLeapYear(nyear)))
                            parseStatus = DateValidityStatus.Valid;
                    } // if
                    else
                    {
                        if (nday <= 30)
                        {
                            parseStatus = DateValidityStatus.Valid;
                        } // if
                        else
                        {
                            // A 31st day is valid only in Jan, Mar, May, Jul, Aug, Oct, Dec.
                            // Folding months 8-12 down by 7 maps Aug..Dec to 1..5, so in both
                            // halves of the year the 31-day months are the odd ones: Aug (8)
                            // becomes 1, Oct (10) becomes 3, while Sep (9) becomes 2 and is
                            // rejected.
                            int tempMonthValue = nmonth;
                            if (tempMonthValue >= 8)
                                tempMonthValue -= 7;
                            if ((tempMonthValue & 1) == 1)
                            {
                                parseStatus = DateValidityStatus.Valid;
                            } // if
                        } // else
                    } // else
                } // if (nyear >= 1900) && (nyear <= 2150) && ...
                
                // The partial components are returned even when the date is invalid, so
                // ConvertDateToStr can redisplay what the user typed; values of zero or below
                // (unset is -1) stay null.
                if (nday > 0)
                    parsedDay = nday;
                if (nmonth > 0)
                    parsedMonth = nmonth;
                if (nyear > 0)
                    parsedYear = nyear;
            } // else

            // Return the parsed month, day and year only if they represent a valid date
            if (parseStatus == DateValidityStatus.Valid)
            {
                // Safe to construct because every component was range-checked above; the time of
                // day is always midnight.
                parsedDate = new DateTime(nyear, nmonth, nday);
            } // if
            else
            {
                // On failure parsedDate is DateTime.MinValue, so callers must test the status
                // rather than the date.
                parsedDate = new DateTime();

                // No date component at all, or a year of 2, is treated as an empty date
                if (!(parsedDay.HasValue || parsedMonth.HasValue || parsedYear.HasValue) || 
                    (parsedYear == 2))
                    parseStatus = DateValidityStatus.Empty;
            } // else

            return parseStatus;
        } // TryParseDate
        #endregion

        #region Public Method - GetEnumValueByName
        public static object GetEnumValueByName(string enumValueName, Type enumType)
        {
            if (String.IsNullOrEmpty(enumValueName))
                return null;
            Array enumValues = Enum.GetValues(enumType);
            foreach (Object enumValue in enumValues)
            {
                // The comparison is case-sensitive and matches names only, not numeric values.
                if (String.Compare(enumValue.ToString(), enumValueName, false) == 0)
                    return enumValue;
            } // foreach
            return null;
        } // GetEnumValueByName
        #endregion

        #region GetEnumValue functions
        /// <summary>
        /// Finds and returns an enum value that has the same underlying
        /// integer value as "enumItemToFind" or null if no such enum
        /// exists 
        /// </summary>
        public static Object GetEnumValue(int enumItemToFind, Type enumType)
        {
            Array enumValues = Enum.GetValues(enumType);
            return GetEnumValue(enumItemToFind, enumValues);
        } // GetEnumValue    

        public static Object GetEnumValue(int enumItemToFind, Array enumValues)
        {
            foreach (Object enumValue in enumValues)
            {
                // The cast unboxes to int and throws InvalidCastException for enums whose
                // underlying type is not int.
                if ((int)enumValue == enumItemToFind)
                {
                    return enumValue;
                } // if
            } // foreach
            return null;
        } // GetEnumValue
        #endregion

        #region Public Method - EnumToString
        public static String EnumToString(Enum enumValue)
        {
            // Combined flag values or undefined numbers have no matching field, so GetField
            // returns null and the next line throws.
            System.Reflection.FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
            DescriptionAttribute[] Description = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(
                typeof(DescriptionAttribute), false);
            if (Description.Length == 0)
                return enumValue.ToString();
            else
            {
                // For Race values, the description matching the configured race format is
                // preferred; otherwise the first Description attribute is used.
                if (enumValue.GetType() == typeof(Race))
                {
                    for (int i = 0; i < Description.Length; i++)
                    {
                        RaceDescriptionAttribute raceDescriptionAttr = Description[i] as RaceDescriptionAttribute;
                        if ((raceDescriptionAttr != null) && 
                            (raceDescriptionAttr.RaceFormat == Base_Lib.Settings.Settings.CurrSettings.CurrRaceFormat))
                        {
                            return raceDescriptionAttr.Description;
                        } // if
                    } // for
                } // if
                
                return Description[0].Description;
            }
        } // EnumToString
        #endregion

        #region Screen positioning functions
        #region Public Method - FindFormPosition
        public static Point FindFormPosition(Form positionedForm, Form openingForm, NorvovikPoint predefinedLocation)
        {
            int x;              // x location of newly opened form
            int y;              // y location of newly opened form
            int newFormWidth;   // the width of the newly opened form
            int newFormHeight;  // the height of the newly opened form

            int openingFormWidth;   // the width of the opening form
            int openingFormHeight;  // the height of the opening form
            int openingFormLeft;    // openingForm.Location.X
            int openingFormTop;     // openingForm.Location.Y

            int minMarginFromScreenEdge;    // the minimum margin from the screen right edge

            bool formFits = false;
            // The margin is zero, so the "margin" halves of the edge checks add nothing beyond the
            // plain bounds test.
            minMarginFromScreenEdge = 0;

            // The dimensions of the new form
            newFormWidth = positionedForm.Width;
            newFormHeight = positionedForm.Height;

            // The dimensions of the opening form
            if (openingForm != null)
            {
                openingFormWidth = openingForm.Width;
                openingFormHeight = openingForm.Height;

                openingFormLeft = openingForm.Location.X;
                openingFormTop = openingForm.Location.Y;
            } // if
            else
            {
                // The main form is opening now
                openingFormWidth = _displayWorkingAreaRect.Width;
                openingFormHeight = _displayWorkingAreaRect.Height;

                openingFormLeft = _displayWorkingAreaRect.X;
                openingFormTop = _displayWorkingAreaRect.Y;
            } // else

            // A predefined location is given by the caller
            if (predefinedLocation != null)
            {
                x = predefinedLocation.X;
                y = predefinedLocation.Y;
            } // if
            // No predefined location, we need to find one
            else
            {
                // Centres the new form over the opening form, e.g. opener at X=100, width 800 and
                // new form width 400 gives x = 100 + 200 = 300.
                x = openingFormLeft + (int)(0.5 * (openingFormWidth - newFormWidth));
                y = openingFormTop + (int)(0.5 * (openingFormHeight - newFormHeight));
            } // else

            // Point to the lowest right corner of the opened form
            int rightX = x + newFormWidth;
            int rightY = y + newFormHeight;

            // Check whether the form spans off-screen on the right edge
            if ((rightX > _displayWorkingAreaRect.Right) || ((_displayWorkingAreaRect.Right - rightX) < minMarginFromScreenEdge))
                x = (_displayWorkingAreaRect.Right - newFormWidth - minMarginFromScreenEdge);
            // Check whether the form spans off-screen on the left edge
            else if ((x < _displayWorkingAreaRect.X) || ((x - _displayWorkingAreaRect.X) < minMarginFromScreenEdge))
                x = _displayWorkingAreaRect.X + minMarginFromScreenEdge;

            // Check whether the form spans off-screen on the bottom edge
            if ((rightY > _displayWorkingAreaRect.Bottom) || ((_displayWorkingAreaRect.Bottom - rightY) < minMarginFromScreenEdge))
                y = (_displayWorkingAreaRect.Bottom - newFormHeight - minMarginFromScreenEdge);
            // Check whether the form spans off-screen on the top edge
            else if ((y < _displayWorkingAreaRect.Y) || ((y - _displayWorkingAreaRect.Y) < minMarginFromScreenEdge))
                y = (_displayWorkingAreaRect.Y + minMarginFromScreenEdge);

            return new Point(x, y);
        } // FindFormPosition
        #endregion

        #region Public method - PositionForm
        public static void PositionForm(Form positionedForm, Form openingForm, NorvovikPoint predefinedLocation)
        {
            positionedForm.Location = FindFormPosition(positionedForm, openingForm, predefinedLocation);
        } // PositionForm
        #endregion        

        #region Public method - SizeLabelToWrappedText
        /// <summary>
        /// For an auto-sized label given a maximum width, once its text and font are set. Mono sizes such a label to its
        /// unwrapped lines, cut at MaximumSize; there it gets the size of the wrapped text.
        /// </summary>
        public static void SizeLabelToWrappedText(Label label)
        {
            label.AutoSize = true;
            if (label.Width >= label.MaximumSize.Width)
            {
                label.AutoSize = false;
                label.Size = TextRenderer.MeasureText(label.Text, label.Font, label.MaximumSize, TextFormatFlags.WordBreak);
            }
        } // SizeLabelToWrappedText
        #endregion
        #endregion

        #region Time Span Calculation
        #region Public Method - CalculateNumOfYearsMonthsBetweenDates
        public static float CalculateNumOfYearsMonthsBetweenDates(DateTime dateStart, DateTime dateEnd)
        {
            float numOfYears = 0;
            DateTime duplicatedStartDate;
            int year;
            
            numOfYears = dateEnd.Year - dateStart.Year;

            // Whole years come from the year difference; the fraction is the days from the start
            // date's anniversary in the last whole year to dateEnd, divided by 365.25.
            if (dateStart.Month < dateEnd.Month)
            {
                year = dateEnd.Year;
            } // if
            else if (dateStart.Month > dateEnd.Month)
            {
                numOfYears--;
                year = dateEnd.Year - 1;
            } // else if
            else
            {
                // Same month returns early without a day fraction; when dateEnd's day is earlier,
                // the month is not yet complete, so 11/12 of a year is counted, e.g. 15 Mar 2000
                // to 10 Mar 2005 gives 4.9167.
                if ((dateEnd.Year > dateStart.Year) && (dateEnd.Day < dateStart.Day))
                    numOfYears = numOfYears - 1 + 11.0F/12.0F;
                return numOfYears;
            } // else

            int month = dateStart.Month;
            int day = dateStart.Day;
            // An anniversary of 29 February moves to the 28th in a non-leap year, since DateTime
            // would otherwise throw.
            if (!DateTime.IsLeapYear(year) && (month == 2) && (day == 29))
            {
                day = 28;
            } // if

            duplicatedStartDate = new DateTime(year, month, day);
            TimeSpan timeSpan = dateEnd.Subtract(duplicatedStartDate);
            // Example: 1 Jan 2000 to 1 Jul 2005 gives 5 + 181/365.25 ≈ 5.496.
            numOfYears += (float)((double)timeSpan.TotalDays / 365.25);

            return numOfYears;
        } // CalculateNumOfYearsMonthsBetweenDates
        #endregion
        #endregion

        #region File Information and Processing Functions
        #region Public Method - CompactFilePath
        public static string CompactFilePath(string filePath, int maxLenOfFilePath)
        {
            // A path of exactly maxLen characters is still shortened, since the test is strictly
            // less than.
            if ((filePath == null) || (filePath.Length < maxLenOfFilePath))
                return filePath;

            // Example:
            // maxLenOfFilePath = 70
            // fileNameLastSegment = 35

            // #1 abcdef ... cdefghijk.rtf

            // #2 ab ... efghijk.rtf

            int fileNameLastSegment = maxLenOfFilePath >> 1;    // maxLenOfFilePath / 2

            StringBuilder newFilePath = new StringBuilder(maxLenOfFilePath);
            newFilePath.Append(filePath.Substring(0, fileNameLastSegment - 3));
            newFilePath.Append("...");
            newFilePath.Append(filePath.Substring(filePath.Length - fileNameLastSegment));

            return newFilePath.ToString();
        } // CompactFilePath
        #endregion

        #region Public Method - OpenFileFolder
        public static void OpenFileFolder(string fileFolderPath, bool isFile)
        {
            StringBuilder folderPath = new StringBuilder();
            if (isFile)
            {
                // Explorer's /select opens the parent folder with the file highlighted; /root
                // opens the folder as the view's root.
                folderPath.Append(@"/select, ");
            } // if
            else
            {
                folderPath.Append(@"/root, ");
            } // else

            folderPath.Append(fileFolderPath);

            System.Diagnostics.Process.Start("explorer.exe", folderPath.ToString());

        } // OpenFileFolder
        #endregion
        #endregion

        #region File Dialog Functions

        #region Filters
        public enum FileDialogFilter
        {
            [Description("All Files (*.*)|*.*")]
            AllFiles,

            [Description("Microsoft Access 97-2003 Files (*.mdb)| *.mdb")]
            MS_Access_97_2003,

            [Description("Microsoft Access 2007 Files (*.accdb)| *.accdb")]
            MS_Access_2007,

            [Description("SPIROLA Request Files (*.spreq)| *.spreq")]
            SPIROLARequestFiles,

            [Description("Adobe PDF Files (*.pdf)|*.pdf")]
            PDFFiles,

            [Description("Image Files (*.bmp;*.jpeg;*.jpg;*.jpe;*.gif;*.tif;*.tiff;*.png)|*.bmp;*.jpeg;*.jpg;*.jpe;*.gif;*.tif;*.tiff;*.png")]
            ImageFiles,

            [Description("Text Documents (*.txt)|*.txt")]
            TextFiles,

            [Description("CSV Files (*.csv)|*.csv")]
            CSVFiles,

            [Description("XML Files (*.xml)|*.xml")]
            XMLFiles,

            [Description("SAS Files (*.sas)|*.sas")]
            SASFiles

        }

        #endregion

        #region Public Static Method: ShowOpenAccessFileDialog
        public static OpenFileDialog ShowOpenAccessFileDialog(string fileDialogTitle, string initialDirectory, 
            string selectedFileName, out DialogResult dialogResult)
        {
            FileDialogFilter[] fileDialogFilters = { FileDialogFilter.MS_Access_97_2003, FileDialogFilter.MS_Access_2007 };

            return (ShowFileDialog(true, fileDialogTitle, initialDirectory, selectedFileName, fileDialogFilters,
                FileDialogFilter.MS_Access_97_2003, false, null, out dialogResult) as OpenFileDialog);
        } // ShowOpenAccessFileDialog
        #endregion

        #region OpenFileDialog
        #region Public Static Method: ShowOpenFileDialog
        public static OpenFileDialog ShowOpenFileDialog(string fileDialogTitle, string initialDirectory, string selectedFileName, 
            FileDialogFilter fileDialogFilter, bool allowOpeningMultipleFiles, out DialogResult dialogResult)
        {
            return ShowOpenFileDialog(fileDialogTitle, initialDirectory, selectedFileName, new FileDialogFilter[] { fileDialogFilter },
                fileDialogFilter, allowOpeningMultipleFiles, out dialogResult);
        } // ShowOpenFileDialog

        public static OpenFileDialog ShowOpenFileDialog(string fileDialogTitle, string initialDirectory, 
            string selectedFileName, IEnumerable<FileDialogFilter> fileDialogFilters, FileDialogFilter preselectedFilter, 
            bool allowOpeningMultipleFiles, out DialogResult dialogResult)
        {
            return (ShowFileDialog(true ,fileDialogTitle, initialDirectory, selectedFileName, fileDialogFilters, preselectedFilter, 
                allowOpeningMultipleFiles, null, out dialogResult) as OpenFileDialog);
        } // ShowOpenFileDialog
        #endregion
        #endregion

        #region SaveFileDialog
        #region Public Static Method ShowSaveFileDialog
        public static SaveFileDialog ShowSaveFileDialog(string fileDialogTitle, string initialDirectory, string selectedFileName, 
            FileDialogFilter fileDialogFilter, bool allowOverwriting, out DialogResult dialogResult)
        {
            return ShowSaveFileDialog(fileDialogTitle, initialDirectory, selectedFileName, new FileDialogFilter[] { fileDialogFilter },
                fileDialogFilter, allowOverwriting, out dialogResult);
        } // ShowSaveFileDialog

        public static SaveFileDialog ShowSaveFileDialog(string fileDialogTitle, string initialDirectory, 
            string selectedFileName, IEnumerable<FileDialogFilter> fileDialogFilters, FileDialogFilter preselectedFilter,
            bool allowOverwriting, out DialogResult dialogResult)
        {
            return (ShowFileDialog(false, fileDialogTitle, initialDirectory, selectedFileName, fileDialogFilters, preselectedFilter,
                null, allowOverwriting, out dialogResult) as SaveFileDialog);
        } // ShowSaveFileDialog
        #endregion
        #endregion

        #region Public Static Method - ShowFileDialog
        #region Parameters Info
        /*
         * this.Title = title, if specified
         * this.InitialDirectory = initialDirectory, if specified
         * this.FileName = selectedFileName, if specified (either including an initial dir path or without an initial dir path, 
         *      in which case the file name will be extracted from it - initialDirectory must be not specified in this case)
         * this.Filter = built from fileDialogFilters
         * this.FilterIndex = the index corresponding to preselectedFilter
         * 
         * this.AllowOverwriting = allowOverwriting (SaveFileDialog), if specified. Otherwise, OverwritePrompt = true
         * this.Multiselect = allowOpeningMultipleFiles (OpenFileDialog), if specified; Otherwie default.
         * 
         * this.CheckFileExists = true (for OpenFileDialog)
         * 
         */
        #endregion
        private static FileDialog ShowFileDialog(bool isOpenFileDialog, string fileDialogTitle, string initialDirectory, string selectedFileName,
            IEnumerable<FileDialogFilter> fileDialogFilters, FileDialogFilter preselectedFilter, 
            bool? allowOpeningMultipleFiles, bool? allowOverwriting, out DialogResult dialogResult)
        {
            FileDialog fileDialog;
            SaveFileDialog saveFileDialog = null;
            bool allowOverwritingBool = false;
            if (isOpenFileDialog)
            {
                // allowOpeningMultipleFiles must have a value for open dialogs; .Value throws
                // InvalidOperationException on null. Save dialogs pass null here.
                fileDialog = new OpenFileDialog() { Multiselect = allowOpeningMultipleFiles.Value, CheckFileExists = true };
            } // if
            else
            {
                saveFileDialog = new SaveFileDialog();
                // A null allowOverwriting means overwriting is allowed with the standard prompt.
                allowOverwritingBool = (!allowOverwriting.HasValue) || (allowOverwriting.Value);
                if (allowOverwritingBool)
                {
                    saveFileDialog.OverwritePrompt = true;
                } // if
                else
                {
                    saveFileDialog.OverwritePrompt = false;
                } // else

                // Support for not allowing to overwrite an existing file
                saveFileDialog.FileOk += delegate(object sender, CancelEventArgs e)
                {
                    if (!allowOverwritingBool && File.Exists(saveFileDialog.FileName))
                    {
                        e.Cancel = true;
                        CustomMessageBox.Show(String.Format("File '{0}' already exists and cannot be overwritten!{1}Please select a different file name.",
                            Path.GetFileName(saveFileDialog.FileName), Environment.NewLine), "File exists...");

                    } // if
                };

                fileDialog = saveFileDialog;
            } // else

            // File dialog title - specified
            if (!String.IsNullOrEmpty(fileDialogTitle))
                fileDialog.Title = fileDialogTitle;

            // Initial Directory (mutually exclusive with a path included in selectedFileName)
            string initialDir = null;
            if (!string.IsNullOrEmpty(selectedFileName))
            {
                initialDir = selectedFileName;
            } // if

            // When having initial dir, we ask to supply the file name separately from the path, so if we 
            // were given both though we should "remove" the path from the file name
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                fileDialog.InitialDirectory = initialDirectory;

                if (!string.IsNullOrEmpty(initialDir))
                {
                    initialDir = Path.GetFileName(initialDir);
                } // if
            } // if

            if (!String.IsNullOrEmpty(initialDir))
            {
                fileDialog.FileName = initialDir;
            } // if

            // Select filter. Need to built the filter string to be used with OpenFileDialog.Filter/SaveFileDialog.Filter
            int filterCounter = 0, selectedFilterIndex = 1;
            StringBuilder filterStr = new StringBuilder(400);
            foreach (FileDialogFilter currFileDialogFilter in fileDialogFilters)
            {
                if (currFileDialogFilter == preselectedFilter)
                    selectedFilterIndex = filterCounter + 1;

                if (filterCounter > 0)
                    filterStr.Append("|");
                // The Description text of each enum value is the "label|pattern" pair that
                // FileDialog.Filter expects, joined with "|".
                filterStr.Append(EnumToString(currFileDialogFilter));

                filterCounter++;
            } // foreach (FileDialogFilter currFileDialogFilter in fileDialogFilters)

            fileDialog.Filter = filterStr.ToString();
            fileDialog.FilterIndex = selectedFilterIndex;

            // Open the file dialog and allow another thread (MainForm for example)
            // to close it if needed
            lock (_synchObject)
            {
                _closeFileDialogRequested = false;
                _onFileDialogClosedParameters = null;
                _onFileDialogClosedDelegate = null;
                _currentlyOpenedFileDialog = fileDialog;
            } // lock

            // ShowDialog blocks this thread; while it runs, PromptForCloseFileDialog on another
            // thread can only set flags, which are acted on after the dialog returns.
            dialogResult = fileDialog.ShowDialog();

            lock (_synchObject)
            {
                _currentlyOpenedFileDialog = null;

                // File dialog should be closed - this case is relevant when the base form (MainFrm) 
                // wants to close but the user has a file dialog opened
                if (_closeFileDialogRequested)
                {
                    // We should notify "upwards" that the prompt asking to close the file dialog was closed and the 
                    // dialog itself is also closed
                    if (_onFileDialogClosedDelegate != null)
                    {
                        // The callback runs inside the lock; if it calls back into
                        // FileDialogIsOpened or PromptForCloseFileDialog on another thread, that
                        // thread waits until the callback returns.
                        _onFileDialogClosedDelegate(_onFileDialogClosedParameters);
                    } // if

                    // We need to return null (regardless of whether the user clicked OK or Cancel since it WILL NOT
                    // WORK in this case) and false as dialog result
                    fileDialog = null;
                    dialogResult = DialogResult.None;
                } // if

                // The flags are cleared on every exit so the next ShowFileDialog starts clean.
                _closeFileDialogRequested = false;
                _onFileDialogClosedParameters = null;
                _onFileDialogClosedDelegate = null;
            } // lock

            return fileDialog;
        } // ShowFileDialog
        #endregion

        #region Public Static Method - FileDialog_IsDisplayed
        public static bool FileDialogIsOpened
        {
            get
            {
                lock (_synchObject)
                {
                    return (_currentlyOpenedFileDialog != null);
                } // lock
            }
        } // FileDialog_IsDisplayed
        #endregion

        #region Public Static Method - PromptForCloseFileDialog
        public delegate void OnFileDialogClosedDelegate(params object[] parameters);

        /// <summary>
        /// Closes the open file dialog (OpenFileDialog/SaveFileDialog)
        /// </summary>
        /// <returns>Whether a file dialog was open or not</returns>
        public static bool PromptForCloseFileDialog(OnFileDialogClosedDelegate onFileDialogClosedDelegate, params object[] parameters)
        {
            // If a file dialog is opened, we need to close it and then allow the MainFrm form to close
            lock (_synchObject)
            {
                // Returns false without prompting when no dialog is showing, so the caller can
                // proceed at once.
                if (_currentlyOpenedFileDialog == null)
                    return false;

                // The current thread cannot modify the dialog since it was created in the message loop thread, and
                // therefore we need to close it from the dialog's thread
                CustomMessageBox.Show("Please close the file dialog!", "File dialog should be closed...");
                _closeFileDialogRequested = true; _onFileDialogClosedDelegate = onFileDialogClosedDelegate;
                _onFileDialogClosedParameters = parameters;
                return true;
            } // lock
        } // PromptForCloseFileDialog
        #endregion    

        #region Public Static Method - ShowGridViewColWidths
        public static void ShowGridViewColWidths(DataGridView dataGridView)
        {
            StringBuilder msg = new StringBuilder(2000);
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                msg.Append(column.HeaderText);
                msg.Append("=");
                msg.Append(column.Width);
                msg.Append(Environment.NewLine);
            } // foreach

            CustomMessageBox.Show(msg.ToString(), "Column widths", MessageBoxButtons.OK, MessageBoxIcon.Information);
        } // ShowGridViewColWidths
        #endregion
        #endregion

        #region Public Method - FormatText
        public enum TextFormat { LowerCase = 1, UpperCase = 2, TitleCase = 3, OnlyFirstLetterUppercase = 4 };
        public static string FormatText(string text, TextFormat textFormat)
        {
            // A null text throws NullReferenceException.
            StringBuilder formattedText = new StringBuilder(text.Length);
            bool isFirstLetterInWord = true;
            bool firstLetterWasFormatted = false;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // Only a space starts a new word; tabs and punctuation do not, so "ab-cd" in
                // TitleCase becomes "Ab-cd".
                if (c == ' ')
                {
                    isFirstLetterInWord = true;
                } // if
                else
                {
                    // Format the current letter
                    if ((textFormat == TextFormat.UpperCase) ||
                        ((!firstLetterWasFormatted) && (textFormat == TextFormat.OnlyFirstLetterUppercase)) ||
                        ((isFirstLetterInWord) && (textFormat == TextFormat.TitleCase)))
                    {
                        c = Char.ToUpper(c);
                    } // if
                    else
                    {
                        c = Char.ToLower(c);
                    } // else

                    isFirstLetterInWord = false;
                    // Once we format the first character of the first letter, the following characters should 
                    // always be in lower case
                    firstLetterWasFormatted = true;
                } // else

                formattedText.Append(c);
            } // for

            return formattedText.ToString();
        } // FormatText
        #endregion

        #region Public Method - GenerateFontStyleFromInt
        public static FontStyle GenerateFontStyleFromInt(int fontStyleInt)
        {
            FontStyle fontStyle = FontStyle.Regular;
            Array fontStyles = Enum.GetValues(typeof(FontStyle));
            foreach (FontStyle fs in fontStyles)
            {
                // Every flag bit present in the input is kept and unknown bits are dropped, e.g. 5
                // gives Bold | Underline; Regular is 0 and never matches.
                if (((int)fs & fontStyleInt) > 0)
                {
                    fontStyle |= fs;
                } // if
            } // foreach

            return fontStyle;
        } // GenerateFontStyleFromInt
        #endregion

        #region Public Method - FontStylesToString
        public static string FontStylesToString()
        {
            StringBuilder str = new StringBuilder();
            // The eight rows list all combinations of Bold, Italic and Underline with their
            // integer values; Strikeout is not included.
            for (int i = 0; i <= 7; i++)
            {
                FontStyle fontStyle;
                string fontStyleStr = "";

                if (i == 0)
                {
                    fontStyle = FontStyle.Regular;
                    fontStyleStr = "Regular";
                } // if
                else if (i == 1)
                {
                    fontStyle = FontStyle.Underline;
                    fontStyleStr = "Regular with underline";
                } // else if
                else if (i == 2)
                {
                    fontStyle = FontStyle.Bold;
                    fontStyleStr = "Bold";
                } // else if
                else if (i == 3)
                {
                    fontStyle = FontStyle.Bold | FontStyle.Underline;
                    fontStyleStr = "Bold with underline";
                } // else if
                else if (i == 4)
                {
                    fontStyle = FontStyle.Italic;
                    fontStyleStr = "Italic";
                } // else if
                else if (i == 5)
                {
                    fontStyle = FontStyle.Italic | FontStyle.Underline;
                    fontStyleStr = "Italic with underline";
                } // else if
                else if (i == 6)
                {
                    fontStyle = FontStyle.Bold | FontStyle.Italic;
                    fontStyleStr = "Bold italic";
                } // else if
                else
                {
                    fontStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
                    fontStyleStr = "Bold italic with underline";
                } // else

                str.Append(fontStyleStr);
                str.Append("=");
                str.Append((int)fontStyle);
                str.Append("; ");
            } // for i

            return str.ToString();
        } // FontStylesToString
        #endregion

        #region Public Method - GetFontSizeParts
        public static bool GetFontSizeParts(float fontSize, out int fontSizeIntPart, out int fontSizeFractPart)
        {
            fontSizeIntPart = 0;
            fontSizeFractPart = 0;

            // If the font size is too big or too small, return false
            if ((fontSize < 8) || (fontSize > 28))
                return false;

            fontSizeIntPart = (int)fontSize;
            fontSizeFractPart = 0;
            // The fraction part of a font size can be (at least in our program) 0 or 0.5
            if ((fontSize - fontSizeIntPart) >= 0.5)
            {
                fontSizeFractPart = 5;
            } // if

            return true;
        } // GetFontSizeParts
        #endregion

        #region Public Method - BackupFile
        /// <summary>
        /// Backups a file by creating a copy of the file with a new name on the same path.
        /// The new name includes the original file name followed by "_Backup" (along with a 
        /// time stamp) and the original file extension.
        /// </summary>
        /// <param name="filePath">The file path of the file to backup.</param>
        /// <returns>The path of the backup file.</returns>
        public static string BackupFile(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            string fileExtension = Path.GetExtension(fileName);
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            string filePathOnly = Path.GetDirectoryName(filePath);
            // DateTime.Now.ToString() follows the current culture; only ':' and '/' are replaced,
            // so cultures using other separators may still produce characters invalid in file
            // names.
            string nowDateTimeStr = DateTime.Now.ToString().Replace(":", "_").Replace("/", "_");
            string backupFilePath = Path.Combine(filePathOnly, 
                String.Format("{0}_Backup({1}){2}", fileNameWithoutExtension, nowDateTimeStr, fileExtension));
            
            // An existing backup of the same name is overwritten, which only happens within the
            // same second.
            File.Copy(filePath, backupFilePath, true);

            return backupFilePath;
        } // BackupFile
        #endregion
    } // class HelperFunctions
} // namespace Base_Lib
