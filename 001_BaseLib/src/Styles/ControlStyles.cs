using System.Drawing;

namespace Base_Lib.Styles
{
	/// <summary>
	/// The shared styles of the library's forms, controls, grids and charts.
	/// </summary>
	public static class ControlStyles
	{
		public static readonly Color DefaultBackroundColor = SystemColors.Control;
		public static readonly Color InvalidInputControlBackColor = Color.MistyRose;

		public static readonly ControlStyle ControlsStyleMedium = new ControlStyle(ObjectPools.Fonts.GetFont(11, FontStyle.Regular), Color.Black);
		public static readonly ControlStyle LabelsStyleMedium = new ControlStyle(ObjectPools.Fonts.GetFont(11, FontStyle.Bold), Color.Black);
		public static readonly ControlStyle ButtonsStyle = new ControlStyle(ObjectPools.Fonts.GetFont(11, FontStyle.Bold), Color.Black, SystemColors.Control);
		public static readonly ControlStyle ErrorMessagesStyle = new ControlStyle(ObjectPools.Fonts.GetFont(11, FontStyle.Regular), Color.DarkRed);
		public static readonly ControlStyle GroupBoxStyle = new ControlStyle(ObjectPools.Fonts.GetFont(11, FontStyle.Bold), Color.Navy);

		public static readonly DataGridViewStyles DataGridViewStylesWithMediumFonts = new DataGridViewStyles(ObjectPools.Fonts, DataGridViewStyles.DataGridViewFontSize.MediumFonts);
		public static readonly DataGridViewStyles DataGridViewStylesWithLargeFonts = new DataGridViewStyles(ObjectPools.Fonts, DataGridViewStyles.DataGridViewFontSize.LargeFonts);

		/// <summary>
		/// Printed charts get a white background, charts on screen a light one.
		/// </summary>
		public static Color GetChartsBackground(bool isInPrintMode)
		{
			return isInPrintMode ? Color.White : Color.Ivory;
		}

		public static Color GetChartsCoordLineColor(bool isInPrintMode)
		{
			return isInPrintMode ? Color.Black : Color.DarkGray;
		}

		/// <summary>
		/// Titles are bold, 12 points for the first level and 11 below it; values use the medium
		/// control style.
		/// </summary>
		public static ControlStyle GetControlStyleForIntervPlanQuestCategory(int categoryLevel, bool getStyleForLabel)
		{
			if (!getStyleForLabel)
			{
				return ControlsStyleMedium;
			}
			return new ControlStyle(ObjectPools.Fonts.GetFont(categoryLevel <= 1 ? 12 : 11, FontStyle.Bold),
				categoryLevel <= 1 ? Color.Navy : Color.Black);
		}
	}
}
