/*
 * Radio buttons whose font and text colour come from shared control styles instead of their own
 * settings.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Base_Lib.UserControls
{
	public class NorvovikRadioButton : RadioButton
	{
		public NorvovikRadioButton()
		{
		}

		//------------------------------
		// Properties overrides
		//------------------------------

		public override Font Font
		{
			// Only the getter is overridden. A Font assigned in code or in the designer is stored
			// by the base class but never returned.
			get
			{
				return Styles.ControlStyles.ControlsStyleMedium.Font;
			}	
		}

		//------------------------------

		public override Color ForeColor
		{
			// A ForeColor assignment likewise has no visible effect.
			get
			{	
				return Styles.ControlStyles.ControlsStyleMedium.ForegroundColor;
			}	
		}

	} // end of class


	/// <summary>
	/// Takes its font from the label style; ForeColor is still the medium control style inherited
	/// from the base button.
	/// </summary>
	public class NorvovikRadioButton_LabelStylText : NorvovikRadioButton
	{
		public NorvovikRadioButton_LabelStylText()
		{
		}

		public override Font Font
		{
			get
			{
				return Styles.ControlStyles.LabelsStyleMedium.Font;
			}	
		}
	} // end of class
} // end of namespace
