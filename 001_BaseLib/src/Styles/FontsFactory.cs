/*
 * Caches fonts of one family, so repeated requests for the same size and style return the same
 * Font object.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Base_Lib.ExceptionHandling;

namespace Base_Lib.Styles {
	public class FontsFactory {
		protected string _fontName;
		protected Dictionary<string, Font> _fonts = new Dictionary<string, Font>(30);

		public FontsFactory(string fontName) {
			_fontName = fontName;
		}

		public FontsFactory() {
			_fontName = DefaultFontName;
		}

		/// <summary>
		/// The cache key joins the two size parts returned by HelperFunctions.GetFontSizeParts with
		/// the style as an integer, so sizes that split the same way share one Font. A size that
		/// fails that check is passed to ExceptionProcessor before any font is built.
		/// </summary>
		public Font GetFont(float fontSize, FontStyle fontStyle) {
			int sizeI, sizeD;
			if (!HelperFunctions.GetFontSizeParts(fontSize, out sizeI, out sizeD)) {
				ExceptionProcessor.ThrowTalmerixException("Error: Invalid size for font:" + fontSize + ".");
			}

			Font font;
			StringBuilder key = new StringBuilder(200);
			key.Append(sizeI); key.Append("_"); key.Append(sizeD); key.Append("_"); key.Append((int)fontStyle);
			string keyStr = key.ToString();

			if (!_fonts.TryGetValue(keyStr, out font)) {
				font = new Font(_fontName, fontSize, fontStyle, GraphicsUnit.Point, 0);
				_fonts.Add(keyStr, font);
			}
			return font;
		}

		/// <summary>
		/// Read only by the parameterless constructor, so a change affects factories created
		/// afterwards.
		/// </summary>
		private static string _defaultFontName = "Arial";
		public static string DefaultFontName {
			get { return _defaultFontName; }
			set { _defaultFontName = value; }
		}
	}
}
