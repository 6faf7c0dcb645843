/*
 * A ListBox whose font and text colour are pinned to ControlStyles.ControlsStyleMedium. The
 * getters report the style values, and the setters ignore the value passed and write the style
 * values to the base control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Base_Lib.Styles;

namespace Base_Lib.UserControls
{
	/// <summary>
	/// Summary description for NorvovikListBox.
	/// </summary>
	public class NorvovikListBox : ListBox
	{
		#region InfragisticsControlInitialization
        /// <summary>
        /// Assigning both properties once pushes the style font and colour into the base control.
        /// The values passed are discarded by the setters.
        /// </summary>
        public NorvovikListBox()
        {
            Font = null;
            ForeColor = base.ForeColor;
        }

        /// <summary>
        /// Hidden from the property grid and left out of designer serialization, since any value
        /// set there would be ignored.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Font Font
        {
            get { return Base_Lib.Styles.ControlStyles.ControlsStyleMedium.Font; }
            set { base.Font = Base_Lib.Styles.ControlStyles.ControlsStyleMedium.Font; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Color ForeColor
        {
            get { return Base_Lib.Styles.ControlStyles.ControlsStyleMedium.ForegroundColor; }
            set { base.ForeColor = Base_Lib.Styles.ControlStyles.ControlsStyleMedium.ForegroundColor; }
        }
		#endregion
	}
}
