/*
 * Restricts a styled masked text box to whole or decimal numbers within a configurable range. The
 * base MaskedTextBox parses the text as ValidatingType, which this class pins to long or double
 * according to NumericValuesType, and then raises TypeValidationCompleted. The handler decides
 * whether to cancel leaving the field, using the parse result, NumericValue's range check, the
 * empty-value setting and an optional PerformAdditionalValidation subscriber. When it cancels with
 * a message, it tints the box, shows a CustomMessageBox placed just below or above the control in
 * screen coordinates, and restores the colour afterwards. InvalidValueEnteredTextNeeded lets the
 * host supply the wording for parse and range errors.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Base_Lib.Drawing;
using Base_Lib;
using Base_Lib.Styles;

namespace Base_Lib.UserControls
{
    public class NorvovikMaskedNumericTextBox : NorvovikMaskedTextBox
    {
        /// <summary>
        /// Filled in by PerformAdditionalValidation subscribers. If they leave it untouched,
        /// nothing is cancelled and no message is shown.
        /// </summary>
        public class AdditionalValidationEventArgs: EventArgs
        {
            protected bool _cancel;
            protected string _errorMessage = null;

            public AdditionalValidationEventArgs():base()
            {
            }

            public bool Cancel
            {
                get { return _cancel; }
                set { _cancel = value; }
            }

            public string ErrorMessage
            {
                get { return _errorMessage; }
                set { _errorMessage = value; }
            }
        }

        // Define the delegate signature for the event.
        // The first parameter is always the object that sends the event. 
        // The second parameter is an EventArgs variable, or it is an instance of a type that inherits the EventArgs class. 
        public delegate string InvalidValueEnteredTextNeededDelegate(object sender, EventArgs e);
        /// <summary>
        /// All subscribers receive one shared args object, so with several subscribers the last
        /// values written to Cancel and ErrorMessage win.
        /// </summary>
        public delegate void PerformAdditionalValidationDelegate(object sender, AdditionalValidationEventArgs e);

        // Define the event  
        public event InvalidValueEnteredTextNeededDelegate InvalidValueEnteredTextNeeded;
        public event PerformAdditionalValidationDelegate PerformAdditionalValidation;


        public enum NumericValueType
        {
            Long,
            Double
        }

        protected bool _displayErrorMessageIfNonNumericValue = false;
        protected bool _displayErrorMessageIfOutMinMaxRange = false;
        /// <summary>
        /// The full double range means there is no limit until MinValue and MaxValue are set.
        /// </summary>
        protected double _minValue = Double.MinValue;
        protected double _maxValue = Double.MaxValue;
        protected bool _allowsEmptyValues = true;
        protected NumericValueType _numericValuesType = NumericValueType.Long;

        public NorvovikMaskedNumericTextBox()
            : base()
        {
            // Assigning the type also sets ValidatingType, which the base class needs before it
            // raises TypeValidationCompleted.
            this.NumericValuesType = NumericValueType.Long;
            this.TypeValidationCompleted += new TypeValidationEventHandler(TypeValidationCompletedHandler);
        }


        /// <summary>
        /// Setting e.Cancel here keeps the user in the field. Every cancelling path also calls
        /// Focus.
        /// </summary>
        protected void TypeValidationCompletedHandler(object sender, TypeValidationEventArgs e)
        {
            string typeValidationErrorMessage = null;
            // With several subscribers, only the last one's returned text is used. Null, empty or
            // whitespace-only text falls back to the default range message.
            if (this.InvalidValueEnteredTextNeeded != null) { typeValidationErrorMessage = InvalidValueEnteredTextNeeded(this, new EventArgs()); }
            if (typeValidationErrorMessage != null) { typeValidationErrorMessage = typeValidationErrorMessage.TrimEnd(); }
            if (string.IsNullOrEmpty(typeValidationErrorMessage))
            {
                typeValidationErrorMessage = string.Format("This field can contain only numeric values between {0} and {1}!", this.MinValue, this.MaxValue);
            }

            string validationErrorMessage = null;
            bool mustCancelValidation = false;
            // Whitespace-only text counts as empty. When empty values are allowed, validation ends
            // here without looking at the parse result.
            if (this.Text.Trim() == string.Empty)
            {
                if (!this.AllowsEmptyValues)
                {
                    mustCancelValidation = true;
                    validationErrorMessage = "This field cannot be empty!";
                }
                else { return; }
            }
            else
            {
                // A parse failure always cancels. The message is shown only if its flag is on;
                // otherwise focus is kept without any notice.
                if (!e.IsValidInput) 
                { 
                    mustCancelValidation = true; 
                    if (this.DisplayErrorMessageIfNonNumericValue) { validationErrorMessage = typeValidationErrorMessage; }
                }
                else 
                {
                    // Null here, after a successful parse, means the value lies outside MinValue
                    // to MaxValue or failed this class's own TryParse. It is handled like a parse
                    // failure, but under the range flag.
                    Object numericValue = this.NumericValue;

                    if (numericValue == null) 
                    { 
                        mustCancelValidation = true; 
                        if (this.DisplayErrorMessageIfOutMinMaxRange)
                        { 
                            validationErrorMessage = typeValidationErrorMessage; 
                        } 
                    }
                    else if (this.PerformAdditionalValidation != null)
                    {
                        AdditionalValidationEventArgs args = new AdditionalValidationEventArgs();
                        this.PerformAdditionalValidation(this, args);
                        mustCancelValidation = args.Cancel;
                        validationErrorMessage = args.ErrorMessage;
                    }
                }
            }

            if (mustCancelValidation)
            {
                e.Cancel = true;
                this.Focus();
                // Tinting, positioning and the message box happen only when a message was chosen.
                // The empty-value case always has one.
                if (validationErrorMessage != null)
                {
                    Color backColorBackup = this.BackColor;
                    this.BackColor = Styles.ControlStyles.InvalidInputControlBackColor;

                    NorvovikPoint locationForNoteIfInvalidInput = null;
                    System.Windows.Forms.Form parentForm = null;
                    // Walks up the parents, adding each intermediate container's Location to the
                    // control's own to get a point relative to the form's client area, then adds
                    // the screen position of the client origin. For example, a control at (10,20)
                    // in a panel at (5,5) on a form whose client origin is at screen (100,200)
                    // gives (115,225).
                    Control ctrlParent = this.Parent;
                    NorvovikPoint mapPointFromCurrCtrlToForm = new NorvovikPoint(this.Location.X, this.Location.Y);
                    while (ctrlParent != null)
                    {
                        if (ctrlParent.Parent != null) //if not form
                        { 
                            mapPointFromCurrCtrlToForm.X += ctrlParent.Location.X;
                            mapPointFromCurrCtrlToForm.Y += ctrlParent.Location.Y;
                        }
                        else //if form
                        { 
                            // If the top-level control is not a Form, parentForm becomes null and
                            // no note position is computed.
                            parentForm = ctrlParent as Form;
                            if (parentForm == null) { break; }
                            System.Drawing.Point mapPointFromFormToClient = parentForm.PointToScreen(new System.Drawing.Point(0, 0));
                            mapPointFromCurrCtrlToForm.X += mapPointFromFormToClient.X;
                            mapPointFromCurrCtrlToForm.Y += mapPointFromFormToClient.Y;
                            break;
                        }

                        ctrlParent = ctrlParent.Parent;
                    }
                     //no parent form
                    if (parentForm == null) 
                    {
                        mapPointFromCurrCtrlToForm = null;
                    }
                    else
                    {
                        // Places the note 10 pixels below the control if the control's bottom plus
                        // 150 still ends above the primary screen's working-area bottom, or else
                        // 150 pixels above the control's top. For example, Y 225 with height 20
                        // gives 395; against a bottom of 1040 that fits, so the note goes at Y
                        // 255.
                        int yOffset = 150;
                        if ((mapPointFromCurrCtrlToForm.Y + this.Height + yOffset) < Screen.PrimaryScreen.WorkingArea.Bottom) 
                        {
                            locationForNoteIfInvalidInput = new NorvovikPoint(mapPointFromCurrCtrlToForm.X, mapPointFromCurrCtrlToForm.Y + this.Height + 10);
                        }
                        else { locationForNoteIfInvalidInput = new NorvovikPoint(mapPointFromCurrCtrlToForm.X, mapPointFromCurrCtrlToForm.Y - yOffset); }
                    }

                    // The location is null when no form was found. The saved colour is restored
                    // only after Show returns.
                    CustomMessageBox.Show(validationErrorMessage, "Invalid inpit...", locationForNoteIfInvalidInput);
                    this.BackColor = backColorBackup;
                }
            }
        }

        public bool DisplayErrorMessageIfNonNumericValue
        {
            get { return _displayErrorMessageIfNonNumericValue; }
            set { _displayErrorMessageIfNonNumericValue = value; }
        }

        public bool DisplayErrorMessageIfOutMinMaxRange
        {
            get { return _displayErrorMessageIfOutMinMaxRange; }
            set { _displayErrorMessageIfOutMinMaxRange = value; }
        }

        /// <summary>
        /// A value above MaxValue is ignored without notice, and MaxValue likewise ignores values
        /// below MinValue, so assignment order matters. To move a 0 to 100 range to 200 to 300, set
        /// MaxValue first: MinValue = 200 would be dropped while MaxValue is still 100.
        /// </summary>
        public double MinValue
        {
            get { return _minValue; }
            set
            {
                if (value <= this.MaxValue) { _minValue = value; }
            }
        }

        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (value >= this.MinValue) { _maxValue = value; }
            }
        }

        public bool AllowsEmptyValues
        {
            get { return _allowsEmptyValues; }
            set { _allowsEmptyValues = value; }
        }

        /// <summary>
        /// Changing the type resets ValidatingType. The null passed is ignored by that setter,
        /// which derives the parse type from this property.
        /// </summary>
        public NumericValueType NumericValuesType
        {
            get { return _numericValuesType; }
            set
            {
                _numericValuesType = value;
                this.ValidatingType = null;
            }
        }

        /// <summary>
        /// Hidden from designer serialization and the property grid; reads and writes go straight
        /// to the base mask.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new string Mask
        {
            get
            {
                return base.Mask;
            }
            set
            {
                base.Mask = value;
            }
        }

        /// <summary>
        /// Hidden from the designer and the property grid. Any assigned Type is ignored and
        /// replaced with double or long to match NumericValuesType.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new Type ValidatingType
        {
            get
            {
                return base.ValidatingType;
            }
            set
            {
                if (this.NumericValuesType == NumericValueType.Double)
                {
                    base.ValidatingType = typeof(double);
                }
                else { base.ValidatingType = typeof(long); }
            }
        }

        /// <summary>
        /// Returns a boxed double or long matching NumericValuesType, so callers must unbox to that
        /// type. Returns null for empty text, text that does not parse, or a value outside MinValue
        /// to MaxValue. For example, with range 0 to 10, "7" gives 7L and "12" gives null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Object NumericValue
        {
            get
            {
                string retStr = this.Text.Trim();
                if (retStr == string.Empty) { return null; }

                if (this.NumericValuesType == NumericValueType.Double)
                {
                    double nonValidatedDouble;
                    if (double.TryParse(retStr, out nonValidatedDouble) && nonValidatedDouble >= this.MinValue && nonValidatedDouble <= this.MaxValue)
                    {
                        return nonValidatedDouble;
                    }
                }
                else
                {
                    long nonValidatedLong;
                    if (long.TryParse(retStr, out nonValidatedLong) && nonValidatedLong >= this.MinValue && nonValidatedLong <= this.MaxValue)
                    {
                        return nonValidatedLong;
                    }
                }

                return null;
            }
        }
    }
}
