using System.Drawing;

using Base_Lib.Styles;

namespace Base_Lib.Drawing
{
	/// <summary>
	/// A font taken from a fonts factory together with the brush its text is drawn with.
	/// </summary>
	public class FontInfo
	{
		protected Font _font;
		protected SolidBrush _brush;

		public FontInfo(FontsFactory fontsFactory, Color color, float fontSize, FontStyle fontStyle)
		{
			_font = fontsFactory.GetFont(fontSize, fontStyle);
			_brush = new SolidBrush(color);
		}

		public Font FontOfFontInfo
		{
			get { return _font; }
		}

		public SolidBrush BrushOfFontInfo
		{
			get { return _brush; }
		}
	}
}
