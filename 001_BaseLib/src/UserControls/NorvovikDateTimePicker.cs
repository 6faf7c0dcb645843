/*
 * A DateTimePicker whose font, text colour and date format are fixed to the shared medium control
 * style and the current short date setting. Each overridden or hidden setter ignores the value it
 * receives and applies the fixed one instead. These members are also hidden from the designer, so
 * a form file never stores its own value for them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Base_Lib.UserControls
{
    public class NorvovikDateTimePicker : DateTimePicker
    {
        public NorvovikDateTimePicker()
            : base()
        {
            // Passes through the Font override, which ignores null and applies the style font.
            this.Font = null;
            // Passes through the ForeColor override, which applies the style colour.
            this.ForeColor = base.ForeColor;
            // Goes to the hidden Format setter, which sets the base format to Custom.
            this.Format = DateTimePickerFormat.Custom;

            // DesignMode is always false inside a constructor, because the control is not yet
            // sited, so this assignment always runs here.
            if (!this.DesignMode)
                this.CustomFormat = Settings.Settings.CurrSettings.ShortDateFormat;
        }

        /// <summary>
        /// Hides the base Format from code that uses this type; any value assigned here becomes
        /// Custom.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private new DateTimePickerFormat Format
        {
            get
            {
                return DateTimePickerFormat.Custom;
            }
            set
            {
                base.Format = DateTimePickerFormat.Custom;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private new string CustomFormat
        {
            // Reads the setting on every call, while base.CustomFormat keeps whatever value was
            // last assigned.
            get
            {
                return Settings.Settings.CurrSettings.ShortDateFormat;
            }
            set
            {
                base.CustomFormat = Settings.Settings.CurrSettings.ShortDateFormat;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            // Returns the style font no matter what the base control holds.
            get
            {
                return Styles.ControlStyles.ControlsStyleMedium.Font;
            }
            set
            {
                base.Font = Styles.ControlStyles.ControlsStyleMedium.Font;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Color ForeColor
        {
            get
            {
                return Styles.ControlStyles.ControlsStyleMedium.ForegroundColor;
            }
            set
            {
                base.ForeColor = Styles.ControlStyles.ControlsStyleMedium.ForegroundColor;
            }
        }

    }
}
