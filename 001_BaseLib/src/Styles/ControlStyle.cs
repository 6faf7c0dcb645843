/*
 * Holds a font, a foreground colour and an optional background colour. Styled controls read their
 * appearance from it, and it is read-only from outside.
 */
using System.Drawing;


namespace Base_Lib.Styles
{
	public class ControlStyle
	{
		protected Font _font;
		protected Color _foregroundColor;
		/// <summary>
		/// The two-argument constructor leaves this at default(Color), which is Color.Empty.
		/// </summary>
		protected Color _backgrounColor;
		
		public ControlStyle(Font font, Color foregroundColor)
		{
			// Stores the caller's Font object by reference.
			_font = font;
			_foregroundColor = foregroundColor;
		}

		//-----------------------------------------------------------

		public ControlStyle(Font font, Color foregroundColor, Color backgroundColor) : this(font, foregroundColor)
		{
			_backgrounColor = backgroundColor;
		}

		//-----------------------------------------------------------

		public Font Font
		{
			get
			{
				return _font;
			}
		}

		//-----------------------------------------------------------

		public Color ForegroundColor
		{
			get
			{
				return _foregroundColor;
			}
		}

		//-----------------------------------------------------------

		public Color BackgroundColor
		{
			get
			{
				return _backgrounColor;
			}
		}

	} // end of class Control Style

} // end of namespace
