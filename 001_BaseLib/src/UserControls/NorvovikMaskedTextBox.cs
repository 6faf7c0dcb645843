/*
 * A masked text box whose font and text colour always come from the shared medium control style.
 * The overrides ignore any assigned value, and the parameterless constructor assigns both once so
 * the base control takes on the style.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Base_Lib.Drawing;
using Base_Lib;
using Base_Lib.Styles;

namespace Base_Lib.UserControls
{
    public class NorvovikMaskedTextBox: MaskedTextBox
    {
        public NorvovikMaskedTextBox(): base()
        {
            this.Font = null;
            this.ForeColor = base.ForeColor;
        }

        /// <summary>
        /// This constructor skips those assignments, but the getters still report the style values.
        /// </summary>
        public NorvovikMaskedTextBox(string mask)
            : base(mask)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Font Font
        {
            get
            {
                return Styles.ControlStyles.ControlsStyleMedium.Font;
            }
            set
            {
                base.Font = Styles.ControlStyles.ControlsStyleMedium.Font;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Color ForeColor
        {
            get { return Styles.ControlStyles.ControlsStyleMedium.ForegroundColor; }
            set
            {
                base.ForeColor = Styles.ControlStyles.ControlsStyleMedium.ForegroundColor;
            }
        }
    }
}
