/*
 * Holds one process-wide font factory plus one pool each for string formats, solid brushes and
 * pens. The static constructor builds them once, and read-only properties hand them out.
 */
using System.Drawing;

using Base_Lib.Styles;
using Base_Lib.ExceptionHandling;

namespace Base_Lib
{
	public class ObjectPools
	{
		static protected FontsFactory _fonts;
		static protected StringFormat_Pool _stringFormats;
		static SolidBrushesPool _solidBrushes;
		static PensPool _pens;
	
		/// <summary>
		/// Caps are 10 string formats, 100 brushes and 100 pens. The black SolidBrush is only the
		/// template that PensPool clones for each new pen.
		/// </summary>
		static ObjectPools()
		{
			_fonts = new FontsFactory();
			_stringFormats = new StringFormat_Pool(10);
			_solidBrushes = new SolidBrushesPool(100);
			_pens = new PensPool(100, new SolidBrush(Color.Black));

		}
		
		//-------------------------------------------------------------------------

		public static FontsFactory Fonts
		{
			get
			{
				return _fonts;
			}
		}
	
		//-------------------------------------------------------------------------

		public static StringFormat_Pool StringFormats
		{
			get
			{
				return _stringFormats;
			}
		}

		//-------------------------------------------------------------------------

		public static SolidBrushesPool SolidBrushes
		{
			get
			{
				return _solidBrushes;
			}
		}

		//-------------------------------------------------------------------------

		public static PensPool Pens
		{
			get
			{
				return _pens;
			}
		}

	} // end of class ObjectPools

} // end of namespace
