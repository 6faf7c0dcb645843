/*
 * Combo box whose Font and ForeColor always come from ControlStyles.ControlsStyleMedium. The
 * getters return the style values, and the setters ignore their argument and push the style value
 * to the base. Both properties are hidden from the designer so forms do not serialize them.
 */
using System.Windows.Forms;
using System.Drawing;

using System.ComponentModel;

namespace Base_Lib.UserControls
{
    public class NorvovikComboBox : ComboBox
    {
        public NorvovikComboBox()
        {            
            Font = null;     //This will result in reloading the font from resources.    
            // Assigns only to run the setter, which stores the style colour in the base.
            ForeColor = base.ForeColor;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Font Font
        {
            get { return Base_Lib.Styles.ControlStyles.ControlsStyleMedium.Font; }
            set { base.Font = Base_Lib.Styles.ControlStyles.ControlsStyleMedium.Font; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Color ForeColor
        {
            get { return Base_Lib.Styles.ControlStyles.ControlsStyleMedium.ForegroundColor; }
            set { base.ForeColor = Base_Lib.Styles.ControlStyles.ControlsStyleMedium.ForegroundColor; }
        }
              
    }
}
