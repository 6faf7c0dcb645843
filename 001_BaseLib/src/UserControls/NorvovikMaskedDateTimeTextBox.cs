/*
 * Provides a masked text box for date entry whose mask and empty value are held in static fields
 * shared by every instance. The static constructor seeds a fixed "00/00/0000" mask. InitDateMask
 * can rebuild the mask and empty value once from the current settings' short date format and
 * separator. On losing focus, ValidateDateMaskedTextbox accepts an unfilled mask as an empty date,
 * or a parsable date from 1900 to 2150, which it normalizes. An accepted value becomes
 * CurrDateToStr; otherwise the last accepted text is restored, or the error is shown and focus
 * kept when StayOnControlIfWrongDate is set.
 */
using System;
using Base_Lib.Settings;
using System.Windows.Forms;
using System.Text;

namespace Base_Lib.UserControls
{
    public class NorvovikMaskedDateTimeTextBox : NorvovikMaskedTextBox
    {
        protected static bool _masksInitialized;
        protected static string _dateMask;
        protected static string _emptyDateMaskedValue;
        protected static Control _testOntrol;

        protected string _currDateToStr = string.Empty;
        protected bool _stayOnControlIfWrongDate;
        protected bool _allowsNull;
        protected string _displayName = "";

        /// <summary>
        /// The base receives _dateMask as it is at construction time, so InitDateMask has to run
        /// before instances are created for them to use the settings-derived mask.
        /// </summary>
        public NorvovikMaskedDateTimeTextBox()
            : base(_dateMask)
        {
            this.ValidatingType = typeof(DateTime);
        }

        static NorvovikMaskedDateTimeTextBox()
        {
            _masksInitialized = false;
            _dateMask = "00/00/0000";
            // Equals the default mask with its digit positions stripped, which is what validation
            // compares against.
            _emptyDateMaskedValue = "//";
            _testOntrol = new Control();
        }

        /// <summary>
        /// Every d, M or y becomes a required digit '0'. Any other character becomes the date
        /// separator, and a run of them collapses to one. E.g. "dd.MM.yyyy" gives "00.00.0000" and
        /// "d/M/yyyy" gives "0/0/0000". The empty value holds one separator for each separator in
        /// the mask.
        /// </summary>
        protected static void InitDateMask()
        {
            if (_masksInitialized)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();

            int maskCharIndex = 0;
            // Sized to the format length; the mask never has more characters than the format.
            char[] maskChars = new char[Settings.Settings.CurrSettings.ShortDateFormat.Length];
            bool prevMaskCharTheSame = false;
            for (int i = 0; i < Settings.Settings.CurrSettings.ShortDateFormat.Length; i++)
            {
                char currFormatChar = Settings.Settings.CurrSettings.ShortDateFormat[i];

                char replaceChar;
                bool emptyCharAdded = false;
                if (currFormatChar == 'd' || currFormatChar == 'M' || currFormatChar == 'y')
                {
                    replaceChar = '0';
                    emptyCharAdded = false;
                }
                else
                {
                    replaceChar = Settings.Settings.CurrSettings.DateSeparator;
                    if (!prevMaskCharTheSame)
                    {
                        sb.Append(replaceChar);
                    }
                    emptyCharAdded = true;
                }

                // Digit placeholders are always written; a separator is written only when it
                // starts a run.
                if (!emptyCharAdded || !prevMaskCharTheSame)
                {
                    maskChars[maskCharIndex++] = replaceChar;
                }

                prevMaskCharTheSame = emptyCharAdded;
            }

            _dateMask = new string(maskChars, 0, maskCharIndex);
            _emptyDateMaskedValue = sb.ToString();

            _masksInitialized = true;
        }

        public string CurrDateToStr
        {
            get { return _currDateToStr; }
            // Sets both the stored value and the displayed text without validating it.
            set
            {
                _currDateToStr = value;
                this.Text = value;
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            string enteredDateStr;
            if (ValidateDateMaskedTextbox(this, this.DisplayName, out enteredDateStr, _stayOnControlIfWrongDate))
            {
                _currDateToStr = enteredDateStr;
            }
            else
            {
                // When staying on the control, the wrong text is left for the user to correct;
                // otherwise the last accepted text comes back.
                if (!_stayOnControlIfWrongDate)
                {
                    this.Text = _currDateToStr;
                }
            }

            base.OnLostFocus(e);
        }

        public bool StayOnControlIfWrongDate
        {
            get { return _stayOnControlIfWrongDate; }
            set { _stayOnControlIfWrongDate = value; }
        }

        public static bool ValidateDateMaskedTextbox(MaskedTextBox maskedTextbox, string maskedTextBoxName, out string enteredDateStr, bool stayOnControl)
        {
            // Removes spaces and the underscore prompt, so an untouched "__/__/____" becomes "//",
            // which equals the empty value for the default mask.
            enteredDateStr = maskedTextbox.Text.Replace(" ", "").Replace("_", "");

            if (enteredDateStr == _emptyDateMaskedValue)
            {
                enteredDateStr = string.Empty;
                return true; //allow empty dates
            }
            else
            {
                DateTime dt;
                // A parsed date is still rejected when its year is outside 1900 to 2150.
                if (HelperFunctions.TryParseDate(enteredDateStr, out dt) && dt.Year >= 1900 && dt.Year <= 2150)
                {
                    // An accepted date is rewritten through ConvertDateToStr, so the stored text
                    // has one uniform format whatever was typed.
                    enteredDateStr = HelperFunctions.ConvertDateToStr(dt);

                    return true; //valid date
                }
                else
                {
                    const string GENERIC_SETTINGS_INVALID_DATE = "Please type a valid date for '{0}'!";
                    // The message and refocus happen only when stayOnControl is true; otherwise
                    // the method just returns false.
                    if (stayOnControl)
                    {
                        CustomMessageBox.Show(string.Format(GENERIC_SETTINGS_INVALID_DATE, maskedTextBoxName), "Invalid input...");
                        maskedTextbox.Focus();
                    }

                    return false; //not valid date
                }
            }
        }

        protected bool AllowsNull
        {
            get { return _allowsNull; }
            set { _allowsNull = value; }
        }

        /// <summary>
        /// Name used in the invalid-date message.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
    }
}
