/*
 * A group box whose font and text color always come from the shared GroupBoxStyle, whatever values
 * are set on the control itself.
 */
using System.Windows.Forms;
using System.Drawing;
using static Base_Lib.Styles.ControlStyles;
using Base_Lib.Styles;

namespace Base_Lib.UserControls {
	public class NorvovikGroupBox : GroupBox {
		public NorvovikGroupBox() : base() {
		}

		public override Font Font {
			get {
				return GroupBoxStyle.Font;
			}
		}

		public override Color ForeColor {
			get {
				return GroupBoxStyle.ForegroundColor;
			}
		}
	}
}
