using System.Drawing;
using System.Windows.Forms;

namespace Base_Lib.UserControls
{
	/// <summary>
	/// Font and ForeColor always come from the shared medium control style, as for
	/// NorvovikRadioButton.
	/// </summary>
	public class NorvovikCheckBox : CheckBox
	{
		public NorvovikCheckBox()
		{
		}

		public override Font Font
		{
			get
			{
				return Styles.ControlStyles.ControlsStyleMedium.Font;
			}
		}

		public override Color ForeColor
		{
			get
			{
				return Styles.ControlStyles.ControlsStyleMedium.ForegroundColor;
			}
		}
	}

	/// <summary>
	/// Same as the base check box, but uses the medium label style font.
	/// </summary>
	public class NorvovikCheckBox_LabelStylText : NorvovikCheckBox
	{
		public NorvovikCheckBox_LabelStylText()
		{
		}

		public override Font Font
		{
			get
			{
				return Styles.ControlStyles.LabelsStyleMedium.Font;
			}
		}
	}
}
