/*
 * Lays out, scales and draws a chart of curves on a gridded coordinate system with an X axis, one
 * or two Y axes, a title, numeric gridline captions and a legend strip. ConfigureChartObjects
 * drives setup: on a size change it grows the caption lists and runs ConfigureCoordSystem. That
 * method picks fonts, measures every text, carves the drawn area into regions, derives
 * pixel-per-unit scales and then places each text. Curves are created lazily, rebuilt on data
 * changes and their legends flowed into rows. DrawChart_Virtual paints the result, and the same
 * scale fields serve coordinate conversion, hit testing and segment clipping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Base_Lib.Styles;
using Base_Lib.Drawing;

using System.Drawing.Drawing2D;

namespace Base_Lib.Charts
{
    /// <summary>
    /// Subclasses supply curves, curve points, axis ranges and visibility through the virtual hooks
    /// near the end of the class. The base class owns layout, unit-to-pixel scaling, drawing order
    /// and mouse selection, all built on the shared layout and scale fields.
    /// </summary>
    public abstract class CoordinateSystemChart : ChartBase
    {
        #region Chart Fonts

        /// <summary>
        /// Holds a Small and a Medium FontInfo for each text role plus one _Curr slot per role.
        /// OnPrepareChartForDrawing copies one set into the _Curr slots, and the public getters
        /// return only the _Curr values, so they are meaningful only after that selection has run.
        /// </summary>
        protected class CoordSystemChartFonts : ChartBase.ChartFonts
        {
            /// <summary>
            /// The owning chart, kept for its ChartManager font factory and for its
            /// _usesTwo_Y_Values flag, which decides whether the Y2 slots are selected.
            /// </summary>
            protected CoordinateSystemChart _coordSystemChart;

            /// <summary>
            /// Both legend sizes are 8 pt regular black, so legend text does not grow when the
            /// medium category is chosen.
            /// </summary>
            protected FontInfo _legendFont_Small;
            protected FontInfo _legendFont_Medium;
            protected FontInfo _legendFont_Curr;

            protected FontInfo _titleFont_Small;
            protected FontInfo _titleFont_Medium;
            protected FontInfo _titleFont_Curr;

            protected FontInfo _X_Axes_TitleFont_Small;
            protected FontInfo _X_Axes_TitleFont_Medium;
            protected FontInfo _X_Axes_TitleFont_Curr;

            protected FontInfo _X_Axes_CaptionsFont_Small;
            protected FontInfo _X_Axes_CaptionsFont_Medium;
            protected FontInfo _X_Axes_CaptionsFont_Curr;

            protected FontInfo _Y_Axes1_TitleFont_Small;
            protected FontInfo _Y_Axes1_TitleFont_Medium;
            protected FontInfo _Y_Axes1_TitleFont_Curr;

            protected FontInfo _Y_Axes1_CaptionsFont_Small;
            protected FontInfo _Y_Axes1_CaptionsFont_Medium;
            protected FontInfo _Y_Axes1_CaptionsFont_Curr;

            protected FontInfo _Y_Axes2_TitleFont_Small;
            protected FontInfo _Y_Axes2_TitleFont_Medium;
            protected FontInfo _Y_Axes2_TitleFont_Curr;

            protected FontInfo _Y_Axes2_CaptionsFont_Small;
            protected FontInfo _Y_Axes2_CaptionsFont_Medium;
            protected FontInfo _Y_Axes2_CaptionsFont_Curr;


            public CoordSystemChartFonts(CoordinateSystemChart coordSystemChart) : base(coordSystemChart)
            { _coordSystemChart = coordSystemChart; }

            /// <summary>
            /// Y1 axis fonts are green: bold for the title and regular for captions, 9 pt in the
            /// small set and 12 pt in the medium set. Virtual so a subclass can restyle one axis
            /// without rewriting all of InitializeFonts.
            /// </summary>
            protected virtual void Initialize_Y1_Axes_TitleFonts()
            {
                _Y_Axes1_TitleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9,
                                                        FontStyle.Bold);
                _Y_Axes1_TitleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green,
                                                         12, FontStyle.Bold);

                _Y_Axes1_CaptionsFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green,
                                                           9, FontStyle.Regular);
                _Y_Axes1_CaptionsFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory,
                                                            Color.Green, 12, FontStyle.Regular);
            }

            /// <summary>
            /// Y2 axis fonts mirror the Y1 sizes and styles in red, which visually ties each Y axis
            /// to its own captions.
            /// </summary>
            protected virtual void Initialize_Y2_Axes_TitleFonts()
            {
                _Y_Axes2_TitleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Red, 9,
                                                        FontStyle.Bold);
                _Y_Axes2_TitleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Red,
                                                         12, FontStyle.Bold);

                _Y_Axes2_CaptionsFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Red,
                                                           9, FontStyle.Regular);
                _Y_Axes2_CaptionsFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory,
                                                            Color.Red, 12, FontStyle.Regular);
            }

            /// <summary>
            /// Builds every Small and Medium font up front; the Y2 fonts are created even for
            /// single-Y charts, only their selection into the _Curr slots is conditional.
            /// </summary>
            protected override void InitializeFonts()
            {
                _legendFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Black, 8,
                                                 FontStyle.Regular);
                _legendFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Black, 8,
                                                  FontStyle.Regular);

                _titleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9,
                                                FontStyle.Bold);
                _titleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 12,
                                                 FontStyle.Bold);

                _X_Axes_TitleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9,
                                                       FontStyle.Bold);
                _X_Axes_TitleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green,
                                                        12, FontStyle.Bold);

                _X_Axes_CaptionsFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green,
                                                          9, FontStyle.Regular);
                _X_Axes_CaptionsFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory,
                                                           Color.Green, 12, FontStyle.Regular);

                Initialize_Y1_Axes_TitleFonts();
                Initialize_Y2_Axes_TitleFonts();
            }

            /// <summary>
            /// Any category other than SmallFonts falls to the medium set. The Y2 _Curr slots are
            /// assigned only for two-Y charts; otherwise they keep whatever they held before, so
            /// the Y2 getters are only meaningful when the chart uses two Y values.
            /// </summary>
            protected override void OnPrepareChartForDrawing()
            {
                if (_fontSizeCategory == FontSizeCategory.SmallFonts)
                {
                    _legendFont_Curr = _legendFont_Small;

                    _titleFont_Curr = _titleFont_Small;
                    _X_Axes_TitleFont_Curr = _X_Axes_TitleFont_Small;
                    _X_Axes_CaptionsFont_Curr = _X_Axes_CaptionsFont_Small;

                    _Y_Axes1_TitleFont_Curr = _Y_Axes1_TitleFont_Small;
                    _Y_Axes1_CaptionsFont_Curr = _Y_Axes1_CaptionsFont_Small;

                    if (_coordSystemChart._usesTwo_Y_Values)
                    {
                        _Y_Axes2_TitleFont_Curr = _Y_Axes2_TitleFont_Small;
                        _Y_Axes2_CaptionsFont_Curr = _Y_Axes2_CaptionsFont_Small;
                    }
                }
                else
                {
                    _legendFont_Curr = _legendFont_Medium;

                    _titleFont_Curr = _titleFont_Medium;
                    _X_Axes_TitleFont_Curr = _X_Axes_TitleFont_Medium;
                    _X_Axes_CaptionsFont_Curr = _X_Axes_CaptionsFont_Medium;

                    _Y_Axes1_TitleFont_Curr = _Y_Axes1_TitleFont_Medium;
                    _Y_Axes1_CaptionsFont_Curr = _Y_Axes1_CaptionsFont_Medium;

                    if (_coordSystemChart._usesTwo_Y_Values)
                    {
                        _Y_Axes2_TitleFont_Curr = _Y_Axes2_TitleFont_Medium;
                        _Y_Axes2_CaptionsFont_Curr = _Y_Axes2_CaptionsFont_Medium;
                    }
                }
            }

            /// <summary>
            /// Each getter returns the slot chosen by the most recent OnPrepareChartForDrawing
            /// call, so changing the size category takes effect only after that call.
            /// </summary>
            public FontInfo LegendFont
            {
                get { return _legendFont_Curr; }
            }

            public FontInfo TitleFont
            {
                get { return _titleFont_Curr; }
            }

            public FontInfo X_Axes_TitleFont
            {
                get { return _X_Axes_TitleFont_Curr; }
            }

            public FontInfo X_Axes_CaptionsFont
            {
                get { return _X_Axes_CaptionsFont_Curr; }
            }

            public FontInfo Y_Axes1_TitleFont
            {
                get { return _Y_Axes1_TitleFont_Curr; }
            }

            public FontInfo Y_Axes1_CaptionsFont
            {
                get { return _Y_Axes1_CaptionsFont_Curr; }
            }

            public FontInfo Y_Axes2_TitleFont
            {
                get { return _Y_Axes2_TitleFont_Curr; }
            }

            public FontInfo Y_Axes2_CaptionsFont
            {
                get { return _Y_Axes2_CaptionsFont_Curr; }
            }
        }

        #endregion

        #region Chart Description Text Lines object

        /// <summary>
        /// An ordered list of description lines with a parallel colour per line, drawn as a
        /// bulleted list by DrawBulletedTextLinesOnChartDescrObjectsArea. Both lists grow together
        /// only through AddTextLine, so index i in one always matches index i in the other.
        /// </summary>
        protected class ChartDescriptionTextLines
        {
            protected FontInfo _textLinesFontInfo;
            protected Color _defaultColor;

            protected List<string> _textLines = new List<string>(5);
            protected List<Color> _textLineColors = new List<Color>(5);

            /// <summary>
            /// A single FontInfo is built with the default colour and shared by every line; only
            /// its brush colour changes from line to line.
            /// </summary>
            public ChartDescriptionTextLines(CoordinateSystemChart coordSystemChart, Color defaultColor, int fontSize,
                                             FontStyle fontStyle)
            {
                _defaultColor = defaultColor;
                _textLinesFontInfo = new FontInfo(coordSystemChart.ChartManager.ChartFontsFactory, _defaultColor,
                                                  fontSize, fontStyle);
            }

            /// <summary>
            /// Lines added without a colour take the default colour given to the constructor.
            /// </summary>
            public void AddTextLine(string textLine)
            {
                AddTextLine(textLine, _defaultColor);
            }

            public void AddTextLine(string textLine, Color textLineColor)
            {
                _textLines.Add(textLine);
                _textLineColors.Add(textLineColor);
            }

            /// <summary>
            /// Indexes outside 0..NumberOfTextLines-1 throw from the List indexer; the same holds
            /// for GetTextLineColor and GetTextLineFontInfoAt.
            /// </summary>
            public string GetTextLineAt(int index)
            {
                return _textLines[index];
            }

            public Color GetTextLineColor(int index)
            {
                return _textLineColors[index];
            }

            public int NumberOfTextLines
            {
                get { return _textLines.Count; }
            }

            /// <summary>
            /// Recolours the one brush shared by all lines to this line's colour and returns the
            /// shared font info, so a caller must finish drawing line i before asking for another
            /// line; holding two results at once leaves both showing the last colour set.
            /// </summary>
            public FontInfo GetTextLineFontInfoAt(int index)
            {
                _textLinesFontInfo.BrushOfFontInfo.Color = _textLineColors[index];
                return _textLinesFontInfo;
            }
        }

        #endregion

        #region TextInfo object

        /// <summary>
        /// Describes one piece of axis or title text: its kind, its string, the numeric value a
        /// caption stands for, the StringFormat used to measure and draw it, and the measured size
        /// and top-left position filled in by the layout passes.
        /// </summary>
        protected class TextInfo
        {
            /// <summary>
            /// The top bit 0x80000000 marks titles and the bit 0x40000000 marks captions; the low
            /// bits tell the items apart. Masking with IsChartTitle or IsChartCaption therefore
            /// selects a whole family: X_Axes_Title 0x80000001 &amp; 0x80000000 gives 0x80000000.
            /// ChartTitle has the same value as IsChartTitle, so the two names compare equal.
            /// </summary>
            [Flags]
            public enum TextInfoType : uint
            {
                IsChartTitle = 0x80000000,
                IsChartCaption = 0x40000000,

                ChartTitle = 0x80000000,
                X_Axes_Title = 0x80000001,
                Y_Axes1_Title = 0x80000002,
                Y_Axes2_Title = 0x80000003,

                X_Axes_Caption = 0x40000004,
                Y_Axes1_Caption = 0x40000005,
                Y_Axes2_Caption = 0x40000006
            }

            protected TextInfoType _textType;
            protected string _text;
            /// <summary>
            /// For captions, the axis value shown at this gridline; ConfigureXYAxesCaptionText sets
            /// it and ConfigureTextLocation later converts it to a pixel position.
            /// </summary>
            protected float _numericValue;
            protected StringFormat _textFormat;
            protected float _textLocationX;
            protected float _textLocationY;
            protected float _textWidth;
            protected float _textHeight;

            /// <summary>
            /// Titles use this constructor and keep index -1; captions pass their gridline index
            /// through the other constructor.
            /// </summary>
            public TextInfo(StringFormat textFormat, TextInfoType textType) : this(textFormat, textType, -1)
            {
            }

            /// <summary>
            /// Position of a caption in its list; index 0 starts the value sequence and every later
            /// caption adds one step to its predecessor's value.
            /// </summary>
            protected int _textInfoInd = -1;
            protected bool _isVertical = false;

            /// <summary>
            /// _isVertical is derived once from the DirectionVertical flag of the given format, so
            /// it is true for the Y axis titles built with the shared vertical format.
            /// </summary>
            public TextInfo(StringFormat textFormat, TextInfoType textType, int textInfoInd)
            {
                _textFormat = textFormat;
                _isVertical = (textFormat.FormatFlags & StringFormatFlags.DirectionVertical) ==
                              StringFormatFlags.DirectionVertical;

                _textType = textType;
                _textInfoInd = textInfoInd;
            }

            public TextInfoType TextType
            {
                get { return _textType; }
            }

            public int TextInfoInd
            {
                get { return _textInfoInd; }
            }

            public bool IsVertical
            {
                get { return _isVertical; }
            }

            public StringFormat TextFormat
            {
                get { return _textFormat; }
            }

            public string Text
            {
                get { return _text; }
                set { _text = value; }
            }

            public float TextLocationX
            {
                get { return _textLocationX; }
                set { _textLocationX = value; }
            }

            public float TextLocationY
            {
                get { return _textLocationY; }
                set { _textLocationY = value; }
            }

            public float TextWidth
            {
                get { return _textWidth; }
                set { _textWidth = value; }
            }

            public float TextHeight
            {
                get { return _textHeight; }
                set { _textHeight = value; }
            }

            public float NumericValue
            {
                get { return _numericValue; }
                set { _numericValue = value; }
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Unit suffixes appended to values in the point and segment info strings;
        /// InitChartProperties assigns them again, so a subclass changes them in its override of
        /// that method.
        /// </summary>
        protected string _X_Axes_Units = "Years";
        protected string _Y1_Axes_Units = "mL";
        protected string _Y2_Axes_Units = "%";

        protected string _Y1_Axes_Slope_Units = "mL/Year";
        protected string _Y2_Axes_Slope_Units = "%/Year";

        /// <summary>
        /// Gridline counts include both end lines: 11 vertical lines split the X range into 10
        /// intervals and 7 horizontal lines split each Y range into 6.
        /// </summary>
        protected int _numOfHorGridlines = 7;
        protected int _numberOfVerticalGridlines = 11;

        /// <summary>
        /// Every Nth gridline is drawn with the solid major pen. The HalfSize counts apply in
        /// multiple-charts mode and the FullSize counts otherwise; a count of 1 makes every line
        /// major.
        /// </summary>
        protected int _numOfMinorGridlinesPerMajorGridline_HorGridlines_FullSize = 1;
        protected int _numOfMinorGridlinesPerMajorGridline_HorGridlines_HalfSize = 2;

        protected int _numOfMinorGridlinesPerMajorGridline_VertGridlines_FullSize = 1;
        protected int _numOfMinorGridlinesPerMajorGridline_VertGridlines_HalfSize = 2;

        /// <summary>
        /// Switches on the second Y axis: its title and caption regions, paddings, fonts, scale and
        /// captions are computed only when this is true.
        /// </summary>
        protected bool _usesTwo_Y_Values = false;
        /// <summary>
        /// Static fields are initialised before any instance exists, so the shared formats are
        /// already available to these instance initializers; the Y axis titles use the vertical
        /// format.
        /// </summary>
        protected TextInfo _chartTitle = new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.IsChartTitle);
        protected TextInfo _XAxisTitle = new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.X_Axes_Title);
        protected TextInfo _YAxis1Title = new TextInfo(_verticalStringFormat, TextInfo.TextInfoType.Y_Axes1_Title);
        protected TextInfo _YAxis2Title = new TextInfo(_verticalStringFormat, TextInfo.TextInfoType.Y_Axes2_Title);

        /// <summary>
        /// A top-aligned Y title is placed at the top of its region instead of being centred
        /// vertically. _YAxis2TitleIsHidden affects only the drawing pass, so the Y2 title and
        /// captions still take layout space.
        /// </summary>
        protected bool _YAxis1TitleIsTopAligned = false;
        protected bool _YAxis2TitleIsTopAligned = false;
        protected bool _YAxis2TitleIsHidden = false;

        /// <summary>
        /// Decimal places used to round caption values and the values in the info strings; the Y1
        /// and Y2 settings are applied to both captions and info text.
        /// </summary>
        protected int _XAxisNumberOfFractionalDigits = 0;
        protected int _Y1AxisTitleNumberOfFractionalDigits = 0;
        protected int _Y2AxisTitleNumberOfFractionalDigits = 2;

        /// <summary>
        /// Legend strip height in pixels when description objects are drawn, and the thin strip
        /// used for tiled on-screen charts.
        /// </summary>
        protected int _legendHeightInFullSizeMode = 100;
        protected int _legendHeightInSmallSizeMode = 10;

        /// <summary>
        /// When set, that Y axis takes its captions from the explicit min, max and step given to
        /// SetExplicit_Y_Coord_Caption_Min_Max_Values instead of the gridline range, and its
        /// caption count may differ from the gridline count.
        /// </summary>
        protected bool _useExplicitCaptionValuesY1Axis = false;
        protected bool _useExplicitCaptionValuesY2Axis = false;

        /// <summary>
        /// Layout rectangles filled by ConfigureCoordSystem. Content is placed inside each
        /// DrawnAreaRectangle, while BoundingRectangle is used for the plot frame and for hit
        /// testing.
        /// </summary>
        protected ChartObjectBoundingRect _coordSystemBounds = new ChartObjectBoundingRect(0, 0, 0, 0);

        protected ChartObjectBoundingRect _chartTitle_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
        protected ChartObjectBoundingRect _X_Axes_Title_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
        protected ChartObjectBoundingRect _Y_Axes1_Title_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
        protected ChartObjectBoundingRect _Y_Axes2_Title_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);

        protected ChartObjectBoundingRect _X_Axes_Captions_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
        protected ChartObjectBoundingRect _Y_Axes1_Captions_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
        protected ChartObjectBoundingRect _Y_Axes2_Captions_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);

        protected ChartObjectBoundingRect _chartLegendArea_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);

        /// <summary>
        /// _chartCurves stays null until CreateChartCurves_Virtual fills it, and every reader
        /// checks for null. Groups are keyed by name and created on demand by CreateCurvesGroup.
        /// </summary>
        protected Curve[] _chartCurves = null;
        protected Dictionary<string, Curve.CurvesGroup> _chartCurveGroups = new Dictionary<string, Curve.CurvesGroup>(2);

        protected SizeF _curveLegendSize = new SizeF(15, 30);

        #endregion

        #region Pretected data members

        /// <summary>
        /// Shared by all chart instances; the vertical format stacks text for the Y axis titles.
        /// </summary>
        protected static StringFormat _horizontalStringFormat = new StringFormat();
        protected static StringFormat _verticalStringFormat = new StringFormat(StringFormatFlags.DirectionVertical);

        /// <summary>
        /// The pens are static and shared by every chart; ConfigureCoordSystem recolours all three
        /// for print or screen, and each constructor sets the minor pen to dotted.
        /// </summary>
        protected static Pen _coordSystemMajorGridlinesPen = new Pen(Color.White, 1);
        protected static Pen _coordSystemMinorGridlinesPen = new Pen(Color.White, 1);
        protected static Pen _coordSystemBoundsPen = new Pen(_coordSystemMajorGridlinesPen.Color, 2);

        protected static Color _chartsBackground;

        /// <summary>
        /// Marker square side and curve line width, chosen by IsSmallChart in ConfigureCoordSystem
        /// and handed to every curve's ConfigureCurve.
        /// </summary>
        protected const float CurvePointEnclosingRectSideLen_BigChart = 8f;
        protected const float CurvePointEnclosingRectSideLen_SmallChart = 5f;

        protected const float CurveWidth_BigChart = 2f;
        protected const float CurveWidth_SmallChart = 1f;

        /// <summary>
        /// Axis ranges in chart units. The first horizontal coordinate belongs to the bottom
        /// gridline and the last to the top one, and the first vertical coordinate to the leftmost
        /// line.
        /// </summary>
        protected float _firstVerticalGridlineXCoordinate;
        protected float _lastVerticalGridlineXCoordinate;
        protected float _firstHorizontalGridlineYCoordinate_CoordinateSystem1;
        protected float _lastHorizontalGridlineYCoordiante_CoordinateSystem1;

        protected float _firstHorGridline_Y_Coord_CoordSys2;
        protected float _lastHorGridline_Y_Coord_CoordSys2;

        /// <summary>
        /// Explicit caption ranges, used only while the matching _useExplicitCaptionValues flag is
        /// set.
        /// </summary>
        protected float _Y1AxisCaptionsMinValue;
        protected float _Y1AxisCaptionsMaxValue;
        protected float _Y1AxisCaptionsStep;

        protected float _Y2AxisCaptionsMinValue;
        protected float _Y2AxisCaptionsMaxValue;
        protected float _Y2AxisCaptionsStep;

        /// <summary>
        /// Gridline spacings in chart units: the minor size is the distance between adjacent lines
        /// and the major size the distance between consecutive major lines.
        /// </summary>
        protected float _majorVertGridlineSize;
        protected float _majorHorGridlineSize_CoordSys1;
        protected float _majorHorGridlineSize_CoordSys2;

        protected float _minorVertGridlineSize;
        protected float _minorHorGridlineSize_CoordSys1;
        protected float _minorHorGridlineSize_CoordSys2;

        /// <summary>
        /// One TextInfo per caption. The X list and implicit Y lists only ever grow; explicit Y
        /// lists are cleared and rebuilt whenever the chart dimensions change.
        /// </summary>
        List<TextInfo> _XAxisCaptions;
        List<TextInfo> _YAxis1Captions;
        List<TextInfo> _YAxis2Captions;

        /// <summary>
        /// Widest caption measured in the last sizing pass, reset to -1 before each pass. The Y
        /// widths size the caption regions and right-align the caption text.
        /// </summary>
        protected float _XAxisCaptionsMaxWidth;
        protected float _YAxis1CaptionsMaxWidth;
        protected float _YAxis2CaptionsMaxWidth;

        protected CoordSystemChartFonts _coordSystemChartFonts;

        private int _numOfMinorGridlinesPerMajorGridline_HorGridlines;
        private int _numOfMinorGridlinesPerMajorGridline_VertGridlines;

        /// <summary>
        /// Panel pixel positions of the outer gridlines. _firstHorGridlineLoc_Y_Pix is the bottom
        /// line, so it holds the larger pixel Y, and chart Y values grow as pixel Y shrinks.
        /// </summary>
        protected float _firstHorGridlineLoc_Y_Pix;
        protected float _lastHorGridlineLoc_Y_Pix;
        protected float _firstVertGridlineLoc_X_Pix;
        protected float _lastVertGridlineLoc_X_Pix;

        /// <summary>
        /// Scale factors and their reciprocals computed by PostCalculateCoordSystemGridlines;
        /// chart-to-pixel conversions multiply by pixels-per-unit and pixel-to-chart conversions by
        /// units-per-pixel.
        /// </summary>
        private float _numOfPixelsPer_X_CoordUnit;
        private float _numOfPixelsPer_Y1_CoordUnit;
        private float _numOfPixelsPer_Y2_CoordUnit;
        private float _numOf_X_CoordUnits_PerPixel;
        private float _numOf_Y1_CoordUnits_PerPixel;
        private float _numOf_Y2_CoordUnits_PerPixel;

        private float _curvePointEnclosingRectSideLen;
        private float _curvesWidth;
        /// <summary>
        /// Bottom Y of the last legend row, written by ConfigureCurveLegends and read by
        /// DrawChartDescriptionObjects to place the description objects below the legends.
        /// </summary>
        private float _chartLegendsBottomLocation_Y;

        /// <summary>
        /// Shared signature of ConfigureTextAndTextSize, ConfigureTextLocation and DrawText, so
        /// ProcessCoordSystemTitlesAndCaptions can run one walk over all texts for each pass.
        /// </summary>
        protected delegate void TextInfoProcessor(TextInfo textInfo, NorvovikGraphics graphics, FontInfo fontInfo);

        #endregion

        #region 'Get' properties for public data members

        public static StringFormat HorizontalStringFormat
        {
            get { return _horizontalStringFormat; }
        }

        public static StringFormat VerticalStringFormat
        {
            get { return _verticalStringFormat; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: the fonts object comes from the virtual factory first, then
        /// InitChartProperties sets the ranges and counts, and only then are the caption lists
        /// sized from the gridline counts. Both virtual calls run before a derived constructor
        /// body.
        /// </summary>
        public CoordinateSystemChart(ChartsManager chartsManager) : base(chartsManager)
        {
            _coordSystemMinorGridlinesPen.DashStyle = DashStyle.Dot;

            _coordSystemChartFonts = CreateCoordSystemChartFonts();

            InitChartProperties();

            _XAxisCaptions = new List<TextInfo>(_numberOfVerticalGridlines);
            _YAxis1Captions = new List<TextInfo>(_numOfHorGridlines);
            _YAxis2Captions = new List<TextInfo>(_numOfHorGridlines);
        }

        #endregion

        #region Overriden properties

        public override Panel ChartsPanel
        {
            get { return _chartManager.ChartsPanel; }
        }

        #endregion

        #region Public 'CreateCurvesGroup' method

        /// <summary>
        /// Get-or-create by name: an existing group is returned unchanged and the new description
        /// is ignored, so repeated calls with one name share a single group. A null name throws
        /// from the dictionary lookup.
        /// </summary>
        public Curve.CurvesGroup CreateCurvesGroup(string groupName, string descriptionOfCurvesInGroup)
        {
            Curve.CurvesGroup curveGroup = null;
            _chartCurveGroups.TryGetValue(groupName, out curveGroup);

            if (curveGroup == null)
            {
                curveGroup = new Curve.CurvesGroup(groupName, descriptionOfCurvesInGroup);
                _chartCurveGroups.Add(groupName, curveGroup);
            }

            return curveGroup;
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Override to return a derived fonts class; it is called once, from the constructor.
        /// </summary>
        protected virtual CoordSystemChartFonts CreateCoordSystemChartFonts()
        {
            return new CoordSystemChartFonts(this);
        }

        /// <summary>
        /// Small charts use 3-pixel paddings and larger charts 6; the plot rectangle has none, so
        /// gridline offsets are measured from its edge. For single-Y charts the Y2 regions get zero
        /// padding, so together with their zero widths they take no horizontal space.
        /// </summary>
        protected override void ConfigureChartObjectBoundingRectPaddings()
        {
            base.ConfigureChartObjectBoundingRectPaddings();

            if (IsSmallChart)
            {
                _chartBoundingRect.SetPadding(3);
                _coordSystemBounds.SetPadding(0);

                _chartTitle_Bounds.SetPadding(3);
                _X_Axes_Title_Bounds.SetPadding(3);
                _Y_Axes1_Title_Bounds.SetPadding(3);

                _X_Axes_Captions_Bounds.SetPadding(3);
                _Y_Axes1_Captions_Bounds.SetPadding(3);

                if (_usesTwo_Y_Values)
                {
                    _Y_Axes2_Title_Bounds.SetPadding(3);
                    _Y_Axes2_Captions_Bounds.SetPadding(3);
                }
                else
                {
                    _Y_Axes2_Title_Bounds.SetPadding(0);
                    _Y_Axes2_Captions_Bounds.SetPadding(0);
                }

                _chartLegendArea_Bounds.SetPadding(3);

            }
            else
            {
                _chartBoundingRect.SetPadding(6);
                _coordSystemBounds.SetPadding(0);

                _chartTitle_Bounds.SetPadding(6);
                _X_Axes_Title_Bounds.SetPadding(6);
                _Y_Axes1_Title_Bounds.SetPadding(6);

                _X_Axes_Captions_Bounds.SetPadding(6);
                _Y_Axes1_Captions_Bounds.SetPadding(6);

                if (_usesTwo_Y_Values)
                {
                    _Y_Axes2_Title_Bounds.SetPadding(6);
                    _Y_Axes2_Captions_Bounds.SetPadding(6);
                }
                else
                {
                    _Y_Axes2_Title_Bounds.SetPadding(0);
                    _Y_Axes2_Captions_Bounds.SetPadding(0);
                }

                _chartLegendArea_Bounds.SetPadding(6);
            }
        }

        /// <summary>
        /// The steps must run in this order: gridline spacings, which caption values need; font
        /// selection; text sizing, which region widths need; region layout; pixel scales; and
        /// finally text positions, which convert caption values through those scales.
        /// </summary>
        protected virtual void ConfigureCoordSystem(NorvovikGraphics graphics)
        {
            // Colours depend on print mode; because the pens are static, this recolours them for
            // every chart.
            _chartsBackground = Base_Lib.Styles.ControlStyles.GetChartsBackground(IsInPrintMode);

            _coordSystemMajorGridlinesPen.Color = Base_Lib.Styles.ControlStyles.GetChartsCoordLineColor(IsInPrintMode);
            _coordSystemMinorGridlinesPen.Color = _coordSystemMajorGridlinesPen.Color;
            _coordSystemBoundsPen.Color = _coordSystemMajorGridlinesPen.Color;

            // Spacings must exist before the sizing pass below, because caption values are built
            // by adding the minor spacing.
            PreConfigureCoordSystemGridlines();

            // First prepare all required fonts
            _coordSystemChartFonts.OnPrepareChartForDrawing(IsSmallChart
                                                                ? FontSizeCategory.SmallFonts
                                                                : FontSizeCategory.MediumFonts);

            if (IsSmallChart)
            {
                _curvePointEnclosingRectSideLen = CurvePointEnclosingRectSideLen_SmallChart;
                _curvesWidth = CurveWidth_SmallChart;
            }
            else
            {
                _curvePointEnclosingRectSideLen = CurvePointEnclosingRectSideLen_BigChart;
                _curvesWidth = CurveWidth_BigChart;
            }

            // Configure the text for the titles and the captions and set the text sizes 
            // ('_textInfo.TextWidth' and '_textInfo.TextHeght' variables)

            ProcessCoordSystemTitlesAndCaptions(ConfigureTextAndTextSize, graphics);

            // The legend strip spans the full drawn width and sits at the bottom of the chart's
            // drawn area; its height is fixed here so the plot height below can subtract it.
            _chartLegendArea_Bounds.SetBoundingRectangle_Width(ChartDrawnArea_Width);

            if (ChartDescriptionObjectsShouldBeDrawn)
            {
                _chartLegendArea_Bounds.SetBoundingRectangle_Height(_legendHeightInFullSizeMode);
            }
            else
            {
                _chartLegendArea_Bounds.SetBoundingRectangle_Height(_legendHeightInSmallSizeMode);
            }

            _chartLegendArea_Bounds.SetBoundingRectangle_X(ChartDrawnArea_X);
            _chartLegendArea_Bounds.SetBoundingRectangle_Y(_chartBoundingRect.DrawnAreaRectangle.Bottom -
                                                           _chartLegendArea_Bounds.BoundingRectangle.Height);

            // Each region is its measured text size plus its padding. Example: a 14 px Y1 title
            // and a 40 px widest Y1 caption, each with a horizontal padding of 12, reserve 26 + 52
            // = 78 px left of the plot.
            float heightOfTitleRegion = _chartTitle.TextHeight + _chartTitle_Bounds.Padding_Vertical;
            float widthOf_YAxis1_TitleRegion = _YAxis1Title.TextWidth + _Y_Axes1_Title_Bounds.Padding_Horizontal;
            float widthOf_YAxis1_CaptionsRegion = _YAxis1CaptionsMaxWidth + _Y_Axes1_Captions_Bounds.Padding_Horizontal;

            // Without a second Y axis both Y2 widths stay 0, so the plot extends to the right edge
            // of the drawn area.
            float widthOf_YAxis2_TitleRegion = 0;
            float widthOf_YAxis2_CaptionsRegion = 0;

            if (_usesTwo_Y_Values)
            {
                widthOf_YAxis2_TitleRegion = _YAxis2Title.TextWidth + _Y_Axes2_Title_Bounds.Padding_Horizontal;
                widthOf_YAxis2_CaptionsRegion = _YAxis2CaptionsMaxWidth + _Y_Axes2_Captions_Bounds.Padding_Horizontal;
            }

            float heightOf_X_Axis_TitleRegion = _XAxisTitle.TextHeight + _X_Axes_Title_Bounds.Padding_Vertical;
            // The first X caption's height stands for the whole caption row, so _XAxisCaptions
            // must already hold an entry; ConfigureChartObjects adds them before calling this
            // method.
            float heightOf_X_Axis_CaptionsRegion = _XAxisCaptions[0].TextHeight + _X_Axes_Captions_Bounds.Padding_Vertical;

            // Configure the panel on which the curve, the grid lines, and the coordinate axes will be drawn

            _coordSystemBounds.SetBoundingRectangle_X(ChartDrawnArea_X + widthOf_YAxis1_TitleRegion +
                                                      widthOf_YAxis1_CaptionsRegion);
            // The plot sits to the right of the Y1 regions and below the title region; its width
            // leaves room for the Y1 and Y2 regions and its height for the title, X captions, X
            // title and legend. Example: 600 px drawn width minus 78 px of Y1 regions and no Y2
            // gives a 522 px plot.
            _coordSystemBounds.SetBoundingRectangle_Y(ChartDrawnArea_Y + heightOfTitleRegion);

            _coordSystemBounds.SetBoundingRectangle_Width(ChartDrawnArea_Width - (widthOf_YAxis1_TitleRegion +
                                                          widthOf_YAxis1_CaptionsRegion + widthOf_YAxis2_TitleRegion +
                                                          widthOf_YAxis2_CaptionsRegion));
            _coordSystemBounds.SetBoundingRectangle_Height(ChartDrawnArea_Height - (heightOfTitleRegion +
                                                           heightOf_X_Axis_TitleRegion + heightOf_X_Axis_CaptionsRegion +
                                                           _chartLegendArea_Bounds.BoundingRectangle.Height));

            // The title is centred over the plot width rather than the full chart width.
            _chartTitle_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.X);
            _chartTitle_Bounds.SetBoundingRectangle_Y(ChartDrawnArea_Y);
            _chartTitle_Bounds.SetBoundingRectangle_Width(_coordSystemBounds.BoundingRectangle.Width);
            _chartTitle_Bounds.SetBoundingRectangle_Height(heightOfTitleRegion);

            _Y_Axes1_Title_Bounds.SetBoundingRectangle_X(ChartDrawnArea_X);
            _Y_Axes1_Title_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
            _Y_Axes1_Title_Bounds.SetBoundingRectangle_Width(widthOf_YAxis1_TitleRegion);
            _Y_Axes1_Title_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);

            _Y_Axes1_Captions_Bounds.SetBoundingRectangle_X(_Y_Axes1_Title_Bounds.BoundingRectangle.Right);
            _Y_Axes1_Captions_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
            _Y_Axes1_Captions_Bounds.SetBoundingRectangle_Width(widthOf_YAxis1_CaptionsRegion);
            _Y_Axes1_Captions_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);

            // On the right, outward from the plot: Y2 captions, then Y2 title. Below the plot come
            // the X captions, then the X title.
            if (_usesTwo_Y_Values)
            {
                _Y_Axes2_Captions_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.Right);
                _Y_Axes2_Captions_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
                _Y_Axes2_Captions_Bounds.SetBoundingRectangle_Width(widthOf_YAxis2_CaptionsRegion);
                _Y_Axes2_Captions_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);

                _Y_Axes2_Title_Bounds.SetBoundingRectangle_X(_Y_Axes2_Captions_Bounds.BoundingRectangle.Right);
                _Y_Axes2_Title_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
                _Y_Axes2_Title_Bounds.SetBoundingRectangle_Width(widthOf_YAxis2_TitleRegion);
                _Y_Axes2_Title_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);
            }

            _X_Axes_Captions_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.X);
            _X_Axes_Captions_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Bottom);
            _X_Axes_Captions_Bounds.SetBoundingRectangle_Width(_coordSystemBounds.BoundingRectangle.Width);
            _X_Axes_Captions_Bounds.SetBoundingRectangle_Height(heightOf_X_Axis_CaptionsRegion);

            _X_Axes_Title_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.X);
            _X_Axes_Title_Bounds.SetBoundingRectangle_Y(_X_Axes_Captions_Bounds.BoundingRectangle.Bottom);
            _X_Axes_Title_Bounds.SetBoundingRectangle_Width(_coordSystemBounds.BoundingRectangle.Width);
            _X_Axes_Title_Bounds.SetBoundingRectangle_Height(heightOf_X_Axis_TitleRegion);

            // Scales depend on the final plot rectangle, so they are computed only after every
            // region is placed and before the text positions are set.
            PostCalculateCoordSystemGridlines();

            // Configure the locations for the titles and the captions ('_textInfo.TextLocationX' and '_textInfo.TextLocationY' variables)
            ProcessCoordSystemTitlesAndCaptions(ConfigureTextLocation, graphics);
        }

        /// <summary>
        /// Worked example with 11 vertical lines over X 20..70: the minor size is (70 - 20) / 10 =
        /// 5 units, and in multiple-charts mode with 2 minors per major the major size is 10. For
        /// Y1 1000..7000 with 7 lines the minor size is 1000. Gridline counts below 2 leave no
        /// interval to divide by.
        /// </summary>
        protected void PreConfigureCoordSystemGridlines()
        {
            if (_isInMultipleChartsMode)
            {
                _numOfMinorGridlinesPerMajorGridline_VertGridlines =
                    _numOfMinorGridlinesPerMajorGridline_VertGridlines_HalfSize;
                _numOfMinorGridlinesPerMajorGridline_HorGridlines =
                    _numOfMinorGridlinesPerMajorGridline_HorGridlines_HalfSize;

            }
            else
            {
                _numOfMinorGridlinesPerMajorGridline_VertGridlines =
                    _numOfMinorGridlinesPerMajorGridline_VertGridlines_FullSize;
                _numOfMinorGridlinesPerMajorGridline_HorGridlines =
                    _numOfMinorGridlinesPerMajorGridline_HorGridlines_FullSize;
            } //end else

            _minorVertGridlineSize = (_lastVerticalGridlineXCoordinate - _firstVerticalGridlineXCoordinate) /
                                     (_numberOfVerticalGridlines - 1);

            if (_numOfMinorGridlinesPerMajorGridline_VertGridlines > 1)
                _majorVertGridlineSize = _minorVertGridlineSize * _numOfMinorGridlinesPerMajorGridline_VertGridlines;
            else
                _majorVertGridlineSize = _minorVertGridlineSize;

            _minorHorGridlineSize_CoordSys1 = (_lastHorizontalGridlineYCoordiante_CoordinateSystem1 -
                                       _firstHorizontalGridlineYCoordinate_CoordinateSystem1) / (_numOfHorGridlines - 1);

            if (_numOfMinorGridlinesPerMajorGridline_HorGridlines > 1)
                _majorHorGridlineSize_CoordSys1 = _minorHorGridlineSize_CoordSys1 *
                                                  _numOfMinorGridlinesPerMajorGridline_HorGridlines;
            else
                _majorHorGridlineSize_CoordSys1 = _minorHorGridlineSize_CoordSys1;

            if (_usesTwo_Y_Values)
            {
                _minorHorGridlineSize_CoordSys2 = (_lastHorGridline_Y_Coord_CoordSys2 -
                                                   _firstHorGridline_Y_Coord_CoordSys2) / (_numOfHorGridlines - 1);

                if (_numOfMinorGridlinesPerMajorGridline_HorGridlines > 1)
                    _majorHorGridlineSize_CoordSys2 = _minorHorGridlineSize_CoordSys2 *
                                                      _numOfMinorGridlinesPerMajorGridline_HorGridlines;
                else
                    _majorHorGridlineSize_CoordSys2 = _minorHorGridlineSize_CoordSys2;
            }
        }

        /// <summary>
        /// Gridlines are inset from the plot edge by 10 px on the top, left and right and 20 px at
        /// the bottom on full charts, half that in multiple-charts mode. Example: a drawn plot
        /// spanning X 100..600 and Y 50..400 on a full chart gives X pixels 110..590 and Y pixels
        /// 380 at the bottom to 60 at the top.
        /// </summary>
        protected virtual void PostCalculateCoordSystemGridlines()
        {
            float offsetTopGridline;
            float offsetBottomGridline;
            float offsetLeftGridline;
            float offsetRightGridline;

            if (_isInMultipleChartsMode)
            {
                offsetTopGridline = 5.0f;
                offsetBottomGridline = 10.0f;
            }
            else
            {
                offsetTopGridline = 10.0f;
                offsetBottomGridline = 20.0f;
            }
            offsetRightGridline = offsetLeftGridline = offsetTopGridline;

            _firstVertGridlineLoc_X_Pix = _coordSystemBounds.DrawnAreaRectangle.X + offsetLeftGridline;
            _lastVertGridlineLoc_X_Pix = _coordSystemBounds.DrawnAreaRectangle.Right - offsetRightGridline;

            _firstHorGridlineLoc_Y_Pix = _coordSystemBounds.DrawnAreaRectangle.Bottom - offsetBottomGridline;
            _lastHorGridlineLoc_Y_Pix = _coordSystemBounds.DrawnAreaRectangle.Top + offsetTopGridline;

            // Calculate the unit block sizes on the first coordinate system.

            _numOfPixelsPer_X_CoordUnit = (_lastVertGridlineLoc_X_Pix - _firstVertGridlineLoc_X_Pix) / (_lastVerticalGridlineXCoordinate - _firstVerticalGridlineXCoordinate);
            // Continuing the example, X 20..70 over 480 px gives 9.6 px per unit and about 0.104
            // units per pixel. An X range with equal ends makes the scale infinite.
            _numOf_X_CoordUnits_PerPixel = 1.0f / _numOfPixelsPer_X_CoordUnit;

            // The Y scale uses bottom pixel minus top pixel, so it is positive while chart Y grows
            // upward: 320 px over 1000..7000 gives about 0.0533 px per unit, or 18.75 units per
            // pixel.
            _numOfPixelsPer_Y1_CoordUnit = (_firstHorGridlineLoc_Y_Pix - _lastHorGridlineLoc_Y_Pix) / (_lastHorizontalGridlineYCoordiante_CoordinateSystem1 - _firstHorizontalGridlineYCoordinate_CoordinateSystem1);
            _numOf_Y1_CoordUnits_PerPixel = 1.0f / _numOfPixelsPer_Y1_CoordUnit;

            // Y2 maps its own unit range onto the same pixel span as Y1, so both axes share the
            // same gridlines.
            if (_usesTwo_Y_Values)
            {
                _numOfPixelsPer_Y2_CoordUnit = (_firstHorGridlineLoc_Y_Pix - _lastHorGridlineLoc_Y_Pix) / (_lastHorGridline_Y_Coord_CoordSys2 - _firstHorGridline_Y_Coord_CoordSys2);
                _numOf_Y2_CoordUnits_PerPixel = 1.0f / _numOfPixelsPer_Y2_CoordUnit;
            }
        }

        /// <summary>
        /// Layout work runs only when ChartDimensionsChanged, and curve points are rebuilt only
        /// when ChartDataChanged; every call still reconfigures each curve with the current marker
        /// size and width and reflows the legends.
        /// </summary>
        public override void ConfigureChartObjects(NorvovikGraphics graphics, int chartX, int chartY, int chartWidth,
                                                   int chartHeight, bool isInMultipleChartsMode, bool isInPrintMode)
        {
            base.ConfigureChartObjects(graphics, chartX, chartY, chartWidth, chartHeight, isInMultipleChartsMode,
                                       isInPrintMode);

            if (ChartDimensionsChanged)
            {
                // Make additional adjustments in descendants, if needed, before positioning chart object on the panel
                PerformAdditionalCoordSystemAdjustments();

                // Extend text info arrays for the captions to accomodate all grid lines, if needed
                int i = _XAxisCaptions.Count;
                // X captions are appended with their index until they match the vertical gridline
                // count; existing entries are reused and never removed.
                for (; i < _numberOfVerticalGridlines; i++)
                    _XAxisCaptions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.X_Axes_Caption, i));

                if (_useExplicitCaptionValuesY1Axis || _useExplicitCaptionValuesY2Axis)
                {
                    // Extend text info arrays for the captions to accomodate all grid lines, if needed

                    int maxNumOfHorGridlines;

                    if (_useExplicitCaptionValuesY1Axis)
                    {
                        _YAxis1Captions.Clear();
                        // The explicit count comes from the range, rounded to absorb float error:
                        // min 0, max 100 and step 20 give 100 / 20 + 1 = 6 captions.
                        maxNumOfHorGridlines = (int)Math.Round((_Y1AxisCaptionsMaxValue - _Y1AxisCaptionsMinValue) / _Y1AxisCaptionsStep) + 1;
                    }
                    else
                    {
                        // An implicit Y1 axis keeps one caption per horizontal gridline, topping
                        // up the list without clearing it.
                        maxNumOfHorGridlines = _numOfHorGridlines;
                    }

                    i = _YAxis1Captions.Count;
                    for (; i < maxNumOfHorGridlines; i++)
                        _YAxis1Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes1_Caption, i));

                    if (_useExplicitCaptionValuesY2Axis)
                    {
                        _YAxis2Captions.Clear();
                        maxNumOfHorGridlines = (int)Math.Round((_Y2AxisCaptionsMaxValue - _Y2AxisCaptionsMinValue) / _Y2AxisCaptionsStep) + 1;
                    }
                    else
                    {
                        maxNumOfHorGridlines = _numOfHorGridlines;
                    }

                    i = _YAxis2Captions.Count;
                    for (; i < maxNumOfHorGridlines; i++)
                        _YAxis2Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes2_Caption, i));
                }
                else
                {
                    // With neither axis explicit, the Y1 and Y2 lists grow together, the Y2 list
                    // even for single-Y charts, so both stay the same length.
                    i = _YAxis1Captions.Count;
                    for (; i < _numOfHorGridlines; i++)
                    {
                        _YAxis1Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes1_Caption, i));
                        _YAxis2Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes2_Caption, i));
                    }
                }

                // Now configure chart object to accomodate grid lines within all chart
                ConfigureCoordSystem(graphics);
            } // end if(ChartDimensionsChanged)

            // Curves are created on the first configure that finds _chartCurves null;
            // CreateChartCurves also gives each curve its array index as CurveId.
            if (_chartCurves == null)
            {
                CreateChartCurves();
            }

            if (_chartCurves != null)
            {
                for (int i = 0; i < _chartCurves.Length; i++)
                {
                    Curve curve = _chartCurves[i];

                    // The curve is reset before ConfigureChartCurvesPoints so the subclass fills
                    // points into an empty curve.
                    if (ChartDataChanged)
                    {
                        curve.ResetCurve();
                        ConfigureChartCurvesPoints(i);
                    }

                    curve.ConfigureCurve(_curvePointEnclosingRectSideLen, _curvesWidth);
                }
            }

            // Legends are flowed starting at the top of the legend strip's drawn area.
            float locationOnPanel_Y = _chartLegendArea_Bounds.DrawnAreaRectangle.Y;
            ConfigureCurveLegends(graphics, _chartLegendArea_Bounds.DrawnAreaRectangle.X,
                                  _chartLegendArea_Bounds.DrawnAreaRectangle.Right, ref locationOnPanel_Y);
        }

        /// <summary>
        /// Paint order: screen-only blue frame, grid and axis texts, subclass details, visible
        /// non-highlighted curves, the highlighted curve on top, legends and descriptions, then
        /// subclass overlays. Sealed, so subclasses customise through the Draw... hooks.
        /// </summary>
        protected override sealed void DrawChart_Virtual(NorvovikGraphics graphics)
        {
            if (!_isInPrintMode)
                graphics.DrawRectangle(Pens.Blue, ChartX, ChartY, ChartWidth, ChartHeight);

            DrawCoordinateSystem(graphics);

            DrawChartDetailsAfterCoordSystemIsDrawn(graphics);

            if (_chartCurves != null)
            {
                // A selected curve takes precedence; otherwise the curve owning the selected point
                // is highlighted.
                Curve curveForHighlighting = _chartManager.GetSelectedCurve();

                if (curveForHighlighting == null)
                {
                    Curve.CurvePoint selPoint = _chartManager.GetSelectedCurvePoint();
                    if (selPoint != null)
                        curveForHighlighting = selPoint.PointsCurve;
                }

                for (int i = 0; i < _chartCurves.Length; i++)
                {
                    Curve curve = _chartCurves[i];

                    // The highlighted curve is skipped here and drawn after the loop so it appears
                    // above the others; that final draw does not consult CurveIsVisible.
                    if (!CurveIsVisible(i) || curve == curveForHighlighting)
                        continue;

                    curve.DrawCurve(graphics);
                }

                if (curveForHighlighting != null)
                {
                    // The manager's selection can belong to another chart, so the highlighted
                    // curve is drawn only when it belongs to this one.
                    if (curveForHighlighting.CurveCoordSystemChart == this)
                        curveForHighlighting.DrawCurve(graphics);
                }
            } // end if(_chartCurves != null)

            DrawChartDescriptionObjects(graphics);

            DrawChartDetailsAfterCurvesAreDrawn(graphics);
        }

        /// <summary>
        /// Legends and description text appear when printing or when the chart is shown on its own;
        /// a tiled on-screen chart gets only the thin strip.
        /// </summary>
        protected virtual bool ChartDescriptionObjectsShouldBeDrawn
        {
            get { return (_isInPrintMode || !_isInMultipleChartsMode); }
        }

        /// <summary>
        /// When the legends pushed the cursor below the strip's top, a 10 px gap separates them
        /// from the subclass's description objects. Example: strip top 500 and legends ending at
        /// 530 start the descriptions at 540; with no legends they start at 500.
        /// </summary>
        protected void DrawChartDescriptionObjects(NorvovikGraphics graphics)
        {
            float locationOnPanel_Y = _chartLegendArea_Bounds.DrawnAreaRectangle.Y;

            if (ChartDescriptionObjectsShouldBeDrawn)
            {
                float initLocationOnPanel_Y = locationOnPanel_Y;
                DrawCurveLegends(graphics);

                locationOnPanel_Y = _chartLegendsBottomLocation_Y;
                if (initLocationOnPanel_Y < locationOnPanel_Y)
                {
                    locationOnPanel_Y = locationOnPanel_Y + 10.0f;
                    initLocationOnPanel_Y = locationOnPanel_Y;
                }

                DrawChartDescrObjectsAfterCurveLegendsDrawn(graphics, _chartLegendArea_Bounds.DrawnAreaRectangle.X,
                                                            _chartLegendArea_Bounds.DrawnAreaRectangle.Right,
                                                            ref locationOnPanel_Y);
            }
            else
            {
                DrawLinkToCurveLegends(graphics, _chartLegendArea_Bounds.DrawnAreaRectangle.X,
                                                         _chartLegendArea_Bounds.DrawnAreaRectangle.Right,
                                                         ref locationOnPanel_Y);
            }
        }

        protected void DrawLinkToCurveLegends(NorvovikGraphics graphics, float leftMostX_OnPanel, float rightMostX_OnPanel, 
                                              ref float locationOnPanel_Y)
        {
        }

        /// <summary>
        /// Flows legends left to right in rows. Each legend is tried at the cursor; if its right
        /// edge passes rightMostX_OnPanel, the cursor moves down one row and back to the left edge
        /// for a second try. After the last legend the cursor drops one more row, so the stored
        /// bottom is the bottom of the final row. The row height is the first legend's measured
        /// text height.
        /// </summary>
        protected void ConfigureCurveLegends(NorvovikGraphics graphics, float leftMostX_OnPanel, float rightMostX_OnPanel,
                                             ref float locationOnPanel_Y)
        {
            if (_chartCurves == null) return;

            // Stored before the early returns so description drawing has a valid start even when
            // no legends are laid out.
            _chartLegendsBottomLocation_Y = locationOnPanel_Y;

            if (!ChartDescriptionObjectsShouldBeDrawn)
                return;

            const int legendOffset = 3;

            int numOfCurveLegends = 0;
            float targetLocationOnPanel_X = leftMostX_OnPanel;

            float legendHeight = 0.0f;

            for (int i = 0; i < _chartCurves.Length; i++)
            {
                Curve curve = _chartCurves[i];
                
                Curve.CurveLegend legend = curve.Legend;
                // Curves without a legend take no space in the rows.
                if (curve.Legend == null) continue;
                
                SizeF segmentSize = graphics.MeasureString(legend.LegendText,
                                                           _coordSystemChartFonts.LegendFont.FontOfFontInfo, 1000);
                if (numOfCurveLegends == 0)
                {
                    legendHeight = segmentSize.Height;
                }

                // Curves drawn with lines get the standard sample length; point-only curves get an
                // 8 px section, enough for a marker.
                if ((curve.CurveDrawOptions & Curve.CurveOptions.DrawCurveLines) == Curve.CurveOptions.DrawCurveLines)
                    legend.CurveSectionLength = Curve.CurveLegend.CurveLineLength;
                else 
                    legend.CurveSectionLength = 8;
                

                int numOfAttamptsToPlaceLegend = 0;

                // At most two placements: at the cursor, then at the start of a new row. A legend
                // too wide even for a fresh row stays on that second row while the cursor has
                // already moved down once more.
                do
                {
                    legend.UpperMost_Y = locationOnPanel_Y;
                    legend.LowerMost_Y = legend.UpperMost_Y + Curve.CurveLegend.LegendsPadding.Top +
                                         Curve.CurveLegend.LegendsPadding.Bottom + segmentSize.Height;

                    legend.LeftMost_X = targetLocationOnPanel_X;
                    legend.RightMost_X = legend.Text_Left + segmentSize.Width + Curve.CurveLegend.LegendsPadding.Right;

                    if (legend.RightMost_X > rightMostX_OnPanel)
                    {
                        locationOnPanel_Y = locationOnPanel_Y + legendHeight;
                        targetLocationOnPanel_X = leftMostX_OnPanel;
                    }
                    else
                        break;

                    ++numOfAttamptsToPlaceLegend;
                } while (numOfAttamptsToPlaceLegend < 2);

                // The next legend starts 3 px to the right of this one.
                targetLocationOnPanel_X = legend.RightMost_X + legendOffset;

                numOfCurveLegends++;
            } // end for(int i = 0; i < curves.Length; i++)

            // The cursor moves below the last row only when at least one legend was placed; with
            // none, the bottom stays at the strip's top.
            if (numOfCurveLegends > 0)
            {
                locationOnPanel_Y = locationOnPanel_Y + legendHeight;
            }

            _chartLegendsBottomLocation_Y = locationOnPanel_Y;
        }

        /// <summary>
        /// Draws what ConfigureCurveLegends laid out, so that must have run first: a short sample
        /// line and/or a marker at its midpoint, then the legend text. Example: a section starting
        /// at X 20 with length 8 puts the marker at X 24, and the Y is halfway between the padded
        /// top and bottom of the legend.
        /// </summary>
        protected void DrawCurveLegends(NorvovikGraphics graphics)
        {
            if (_chartCurves == null) return;

            for (int i = 0; i < _chartCurves.Length; i++)
            {
                Curve curve = _chartCurves[i];

                Curve.CurveLegend legend = curve.Legend;
                if (curve.Legend == null) continue;

                int sectionStart = legend.CurveSection_Left;
                float curvePointLocation_X = sectionStart + (legend.CurveSectionLength >> 1);
                float curvePointAndTextLocation_Y = (legend.UpperMost_Y + Curve.CurveLegend.LegendsPadding.Top +
                                                     (legend.LowerMost_Y - Curve.CurveLegend.LegendsPadding.Bottom)) * 0.5f;

                if ((curve.CurveDrawOptions & Curve.CurveOptions.DrawCurveLines) == Curve.CurveOptions.DrawCurveLines)
                {
                    // The curve pen takes the curve width before the sample line is drawn, so the
                    // sample matches the plotted line.
                    curve.CurvePen.Width = curve.CurveWidth;
                    graphics.DrawLine(curve.CurvePen, sectionStart, curvePointAndTextLocation_Y,
                                      sectionStart + legend.CurveSectionLength, curvePointAndTextLocation_Y);
                }

                if ((curve.CurveDrawOptions & Curve.CurveOptions.DrawCurvePoints) == Curve.CurveOptions.DrawCurvePoints)
                {
                    curve.DrawCurvePointOnLegend(graphics, curvePointLocation_X, curvePointAndTextLocation_Y);
                }

                graphics.DrawString(legend.LegendText, _coordSystemChartFonts.LegendFont.FontOfFontInfo,
                                    _coordSystemChartFonts.LegendFont.BrushOfFontInfo, legend.Text_Left, legend.Text_Top);
            } // end for(int i = 0; i < curves.Length; i++)
        }

        /// <summary>
        /// Hook for extra description objects below the legends; an override should advance
        /// locationOnPanel_Y past what it draws.
        /// </summary>
        protected virtual void DrawChartDescrObjectsAfterCurveLegendsDrawn(NorvovikGraphics graphics,
                                                                           float leftMostLocationOnPanel_X,
                                                                           float rightMostLocationOnPanel_X,
                                                                           ref float locationOnPanel_Y)
        {
        }

        /// <summary>
        /// Draws each line with a round bullet in the line's colour, wrapping text to the width
        /// right of the bullet, and moves locationOnPanel_Y down by each line's measured height
        /// plus 2 px so the caller gets the Y just below the list. An empty list draws nothing.
        /// </summary>
        protected void DrawBulletedTextLinesOnChartDescrObjectsArea(ChartDescriptionTextLines chartDescriptionTextLines, NorvovikGraphics graphics,
                                                                    float leftMostLocationOnPanel_X, float rightMostLocationOnPanel_X, ref float locationOnPanel_Y) 
        {
            int numOfTextLines = chartDescriptionTextLines.NumberOfTextLines;
            if(numOfTextLines == 0) return;

            const int lineSkip = 2;

            int bulletSize = 8;
            // The bullet is sized against the first line's height: 8 px, shrunk to height minus 1
            // when a line is 8 px tall or less, so a 7 px line gives a 6 px bullet.
            int curveLegendHeight = (int)graphics.MeasureString(chartDescriptionTextLines.GetTextLineAt(0),
                    chartDescriptionTextLines.GetTextLineFontInfoAt(0).FontOfFontInfo, 10000).Height;

            if (bulletSize >= curveLegendHeight)
                bulletSize = curveLegendHeight - 1; 

            int bulletLocation_X = (int)(leftMostLocationOnPanel_X + 3);
            int bulletLocation_Y;

            int textLocation_X = bulletLocation_X + bulletSize + 3;

            // A 10000 px rectangle height leaves the width as the only limit, so text wraps
            // instead of being cut.
            SizeF segmentSize = new SizeF(rightMostLocationOnPanel_X - textLocation_X, 10000);
            RectangleF textRectangle = new RectangleF(textLocation_X, locationOnPanel_Y, segmentSize.Width,
                                                       segmentSize.Height);
           
            for(int chartDescriptionInd = 0; chartDescriptionInd < numOfTextLines; chartDescriptionInd++)
            {
                string curText = chartDescriptionTextLines.GetTextLineAt(chartDescriptionInd);
                FontInfo fontInfo = chartDescriptionTextLines.GetTextLineFontInfoAt(chartDescriptionInd);
                SizeF textSize = graphics.MeasureString(curText, fontInfo.FontOfFontInfo, segmentSize);

                // The bullet is centred within one single-line height, so on a wrapped line it
                // stays beside the first line: height 14 and bullet 8 give an offset of 3.
                bulletLocation_Y = (int)(locationOnPanel_Y + ((curveLegendHeight - bulletSize) >> 1));

                graphics.FillEllipse(fontInfo.BrushOfFontInfo, bulletLocation_X, bulletLocation_Y,bulletSize,
                                    bulletSize);

                graphics.DrawString(curText, fontInfo.FontOfFontInfo, fontInfo.BrushOfFontInfo, textRectangle);

                locationOnPanel_Y = locationOnPanel_Y + (textSize.Height + lineSkip);
                textRectangle.Y = locationOnPanel_Y;
            }
            return;
        }

        #region Properties and methods for primitives (curves and boundaries) selection

        protected float CurvePointEnclosingRectSideLen
        {
            get { return _curvePointEnclosingRectSideLen; }
        }

        protected float CurvesWidth
        {
            get { return _curvesWidth; }
        }

        public bool IsInMultipleChartsMode
        {
            get { return _isInMultipleChartsMode; }
        }

        #endregion

        /// <summary>
        /// Processes indexes startInd..endInd inclusive in ascending order; caption values chain
        /// from the previous entry, so this order is needed in the sizing pass. An endInd of -1
        /// processes nothing.
        /// </summary>
        protected void ProcessTextInfos(List<TextInfo> textInfos, int startInd, int endInd,
                                        TextInfoProcessor textInfoProcessor, NorvovikGraphics graphics, FontInfo fontInfo)
        {
            for (int i = startInd; i <= endInd; i++)
                textInfoProcessor(textInfos[i], graphics, fontInfo);
        }

        /// <summary>
        /// Delegates compare equal when they wrap the same method on the same target, so these
        /// tests identify which pass is running. The sizing pass resets the max caption widths to
        /// -1 so they are recomputed from scratch. Texts go in a fixed order: titles, X captions,
        /// Y1 captions, then the Y2 title and captions for two-Y charts only.
        /// </summary>
        protected void ProcessCoordSystemTitlesAndCaptions(TextInfoProcessor textInfoProcessor,
                                                                            NorvovikGraphics graphics)
        {
            if(textInfoProcessor == new TextInfoProcessor(this.ConfigureTextAndTextSize))
            {
                _XAxisCaptionsMaxWidth = -1;
                _YAxis1CaptionsMaxWidth = -1;
                _YAxis2CaptionsMaxWidth = -1;
            }
            textInfoProcessor(_chartTitle, graphics, _coordSystemChartFonts.TitleFont);
            textInfoProcessor(_XAxisTitle, graphics, _coordSystemChartFonts.X_Axes_TitleFont);
            textInfoProcessor(_YAxis1Title, graphics, _coordSystemChartFonts.Y_Axes1_TitleFont);

            ProcessTextInfos(_XAxisCaptions, 0, NumOf_X_CoordCaptions - 1, textInfoProcessor, graphics, _coordSystemChartFonts.X_Axes_CaptionsFont);
            ProcessTextInfos(_YAxis1Captions, 0, NumOf_Y1_CoordCaptions - 1, textInfoProcessor, graphics, _coordSystemChartFonts.Y_Axes1_CaptionsFont);
            if (_usesTwo_Y_Values)
            {
                // Only the drawing pass honours _YAxis2TitleIsHidden, and it hides the Y2 captions
                // too; sizing and placement still run, so the Y2 regions keep their space.
                if (textInfoProcessor != new TextInfoProcessor(DrawText) || !_YAxis2TitleIsHidden)
                {
                    textInfoProcessor(_YAxis2Title, graphics, _coordSystemChartFonts.Y_Axes2_TitleFont);
                    ProcessTextInfos(_YAxis2Captions, 0, NumOf_Y2_CoordCaptions - 1, textInfoProcessor, graphics,
                                     _coordSystemChartFonts.Y_Axes2_CaptionsFont);
                }
            }
        }

        /// <summary>
        /// Switches one Y axis to explicit captions. It takes effect at the next dimension change,
        /// when ConfigureChartObjects rebuilds that axis's caption list from the range; the
        /// gridline count itself does not change.
        /// </summary>
        protected void SetExplicit_Y_Coord_Caption_Min_Max_Values(bool is_Y1_Coord, float y_Axes_Captions_Min_Value, 
                                                    float y_Axes_Captions_Max_Value, float y_Axes_Captions_Step)
        {
            if(is_Y1_Coord)
            {
                _useExplicitCaptionValuesY1Axis = true;
                _Y1AxisCaptionsMinValue = y_Axes_Captions_Min_Value;
                _Y1AxisCaptionsMaxValue = y_Axes_Captions_Max_Value;
                _Y1AxisCaptionsStep = y_Axes_Captions_Step;
            }
            else
            {
                _useExplicitCaptionValuesY2Axis = true;
                _Y2AxisCaptionsMinValue = y_Axes_Captions_Min_Value;
                _Y2AxisCaptionsMaxValue = y_Axes_Captions_Max_Value;
                _Y2AxisCaptionsStep = y_Axes_Captions_Step;
            }
        }

        /// <summary>
        /// A caption's value is the axis start for index 0 and otherwise its predecessor's value
        /// plus one step, so captions must be processed in index order. Example: Y1 1000..7000 with
        /// minor size 1000 gives 1000, 2000, ... 7000. Explicit Y axes use their own min and step.
        /// Other text types are left untouched.
        /// </summary>
        protected virtual void ConfigureXYAxesCaptionText(TextInfo textInfo)
        {
            List<TextInfo> textInfos = null;

            int numberOfFractionalDigits;
            float coordLineStart;
            float minUnitsGridlineSpacing;

            if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption)
            {
                textInfos = _XAxisCaptions;
                numberOfFractionalDigits = _XAxisNumberOfFractionalDigits;

                coordLineStart = _firstVerticalGridlineXCoordinate;
                minUnitsGridlineSpacing = _minorVertGridlineSize;
            }
            else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Caption)
            {
                textInfos = _YAxis1Captions;
                numberOfFractionalDigits = _Y1AxisTitleNumberOfFractionalDigits;

                if (_useExplicitCaptionValuesY1Axis)
                {
                    coordLineStart = _Y1AxisCaptionsMinValue;
                    minUnitsGridlineSpacing = _Y1AxisCaptionsStep;
                }
                else
                {
                    coordLineStart = _firstHorizontalGridlineYCoordinate_CoordinateSystem1;
                    minUnitsGridlineSpacing = _minorHorGridlineSize_CoordSys1;
                }
            }
            else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Caption)
            {
                textInfos = _YAxis2Captions;
                numberOfFractionalDigits = _Y2AxisTitleNumberOfFractionalDigits;

                if (_useExplicitCaptionValuesY2Axis)
                {
                    coordLineStart = _Y2AxisCaptionsMinValue;
                    minUnitsGridlineSpacing = _Y2AxisCaptionsStep;
                }
                else
                {
                    coordLineStart = _firstHorGridline_Y_Coord_CoordSys2;
                    minUnitsGridlineSpacing = _minorHorGridlineSize_CoordSys2;
                }
            }
            else return;

            textInfo.NumericValue = textInfo.TextInfoInd == 0 ? coordLineStart : textInfos[textInfo.TextInfoInd - 1].NumericValue + minUnitsGridlineSpacing;

            // The value is rounded to the axis digits before formatting; the last argument is true
            // for X and Y1 captions and false only for Y2.
            textInfo.Text =
                FormatXYCoordAxesCaption((float)Math.Round(textInfo.NumericValue, numberOfFractionalDigits),
                                         textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption,
                                         textInfo.TextType != TextInfo.TextInfoType.Y_Axes2_Caption);
        }

        /// <summary>
        /// Captions get their text regenerated before measuring, titles keep the text already set.
        /// Measurement uses a 10000 px width limit and the text's own format, and each caption's
        /// width raises the running maximum for its axis.
        /// </summary>
        protected void ConfigureTextAndTextSize(TextInfo textInfo, NorvovikGraphics graphics, FontInfo fontInfo)
        {
            bool textInfoTextHasBeenModified = false;
            if ((textInfo.TextType & TextInfo.TextInfoType.IsChartCaption) == TextInfo.TextInfoType.IsChartCaption)
            {
                ConfigureXYAxesCaptionText(textInfo);
                textInfoTextHasBeenModified = true;
            }

            SizeF txtSz = graphics.MeasureString(textInfo.Text, fontInfo.FontOfFontInfo, 10000, textInfo.TextFormat);

            textInfo.TextWidth = txtSz.Width;
            textInfo.TextHeight = txtSz.Height;

            if (textInfoTextHasBeenModified)
            {
                if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption)
                {
                    if (textInfo.TextWidth > _XAxisCaptionsMaxWidth)
                        _XAxisCaptionsMaxWidth = textInfo.TextWidth;
                }
                else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Caption)
                {
                    if (textInfo.TextWidth > _YAxis1CaptionsMaxWidth)
                        _YAxis1CaptionsMaxWidth = textInfo.TextWidth;
                }
                else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Caption)
                {
                    if (textInfo.TextWidth > _YAxis2CaptionsMaxWidth)
                        _YAxis2CaptionsMaxWidth = textInfo.TextWidth;
                }
            }
        }

        /// <summary>
        /// Titles are centred in the drawn area of their region, with the offset truncated to whole
        /// pixels: region width 200 and text width 57.5 give (int)142.5 &gt;&gt; 1 = 71. The Y axis
        /// titles can be top-aligned instead of centred vertically.
        /// </summary>
        protected void ConfigureTextLocation(TextInfo textInfo, NorvovikGraphics graphics, FontInfo fontInfo)
        {
            if ((textInfo.TextType & TextInfo.TextInfoType.IsChartTitle) == TextInfo.TextInfoType.IsChartTitle)
            {
                ChartObjectBoundingRect boundingRect;
                bool topAligned = false;

                if (textInfo.TextType == TextInfo.TextInfoType.IsChartTitle)
                {
                    boundingRect = _chartTitle_Bounds;
                }
                else if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Title)
                {
                    boundingRect = _X_Axes_Title_Bounds;
                }
                else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Title)
                {
                    boundingRect = _Y_Axes1_Title_Bounds;
                    topAligned = _YAxis1TitleIsTopAligned;
                }
                else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Title)
                {
                    boundingRect = _Y_Axes2_Title_Bounds;
                    topAligned = _YAxis2TitleIsTopAligned;
                }
                else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Caption)
                {
                    boundingRect = _Y_Axes2_Captions_Bounds;
                }
                else return;

                textInfo.TextLocationX = boundingRect.DrawnAreaRectangle.X +
                                         ((int)(boundingRect.DrawnAreaRectangle.Width - textInfo.TextWidth) >> 1);
                if (topAligned)
                {
                    textInfo.TextLocationY = boundingRect.DrawnAreaRectangle.Y;
                }
                else
                {
                    textInfo.TextLocationY = boundingRect.DrawnAreaRectangle.Y +
                                             ((int)(boundingRect.DrawnAreaRectangle.Height - textInfo.TextHeight) >>
                                              1);
                }
            }
            else if ((textInfo.TextType & TextInfo.TextInfoType.IsChartCaption) ==
                     TextInfo.TextInfoType.IsChartCaption)
            {
                // Captions are positioned from their numeric value through the pixel scales, so
                // PostCalculateCoordSystemGridlines must already have run.
                textInfo.TextLocationX = 0.0f;
                textInfo.TextLocationY = 0.0f;

                // X captions are centred horizontally on their gridline and vertically within the
                // caption row. Example: value 45 maps to X 350, so a 20 px wide caption starts at
                // 340.
                if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption)
                {
                    float location_X;
                    ConvertFrom_X_CoordinateToLocation(textInfo.NumericValue, out location_X);

                    textInfo.TextLocationX = location_X - ((int)textInfo.TextWidth >> 1);
                    textInfo.TextLocationY = _X_Axes_Captions_Bounds.DrawnAreaRectangle.Y + ((int)(_X_Axes_Captions_Bounds.DrawnAreaRectangle.Height -
                                                                 textInfo.TextHeight) >> 1);
                }
                else
                {
                    // Y captions are right-aligned against the widest caption of their axis and
                    // centred vertically on their gridline: widest 40, this one 25 and region X 60
                    // put its left edge at 75.
                    bool isTextInfoCaptionOnYAxis1;
                    if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Caption)
                    {
                        isTextInfoCaptionOnYAxis1 = true;
                        textInfo.TextLocationX = _Y_Axes1_Captions_Bounds.DrawnAreaRectangle.X +
                                                 (_YAxis1CaptionsMaxWidth - textInfo.TextWidth);
                    }
                    else
                    {
                        isTextInfoCaptionOnYAxis1 = false;
                        textInfo.TextLocationX = _Y_Axes2_Captions_Bounds.DrawnAreaRectangle.X +
                                                 (_YAxis2CaptionsMaxWidth - textInfo.TextWidth);
                    }

                    float location_Y;
                    ConvertFrom_Y_CoordinateToLocation(isTextInfoCaptionOnYAxis1, textInfo.NumericValue,
                                                       out location_Y);

                    textInfo.TextLocationY = location_Y - ((int)textInfo.TextHeight >> 1);
                }
            }
        }

        protected void DrawText(TextInfo textInfo, NorvovikGraphics graphics, FontInfo fontInfo)
        {
            graphics.DrawString(textInfo.Text, fontInfo.FontOfFontInfo, fontInfo.BrushOfFontInfo, textInfo.TextLocationX,
                         textInfo.TextLocationY, textInfo.TextFormat);
        }

        /// <summary>
        /// Tests the gridline box rather than the full plot rectangle, with 1 px of slack. The
        /// first horizontal gridline is the bottom one, so Y must be at most its pixel and at least
        /// the top line's.
        /// </summary>
        public virtual bool IsPointOnChartPanelWithinCoordSystemBounds(float locationOnPanel_X, float locationOnPanel_Y)
        {
            return locationOnPanel_X >= _firstVertGridlineLoc_X_Pix - 1 && locationOnPanel_X <= _lastVertGridlineLoc_X_Pix + 1 &&
                    locationOnPanel_Y <= _firstHorGridlineLoc_Y_Pix + 1 && locationOnPanel_Y >= _lastHorGridlineLoc_Y_Pix - 1;
        }

        /// <summary>
        /// The legend strip is tested first: on large charts a click there returns the first legend
        /// containing the point, and small charts select nothing there. Inside the plot, visible
        /// curves are tested in array order and the first hit wins. A point is returned on a single
        /// click and its curve on a double click; a segment hit selects its curve. A selected curve
        /// that belongs to a group is replaced by the group, which records the hit.
        /// </summary>
        public override ChartObject SelectObjectOnChart(float X, float Y, MouseEventArgs e)
        {
            ChartObject selectedChart = null;

            if (_chartCurves == null) return null;

            if (X >= _chartLegendArea_Bounds.BoundingRectangle.X && X <= _chartLegendArea_Bounds.BoundingRectangle.Right &&
                Y >= _chartLegendArea_Bounds.BoundingRectangle.Y && Y <= _chartLegendArea_Bounds.BoundingRectangle.Bottom)
            {
                if (IsSmallChart)
                    return null;

                foreach (Curve curve in _chartCurves)
                {
                    if ((curve.Legend != null) && curve.Legend.PointIsWithinLegendArea(X, Y))
                    {
                        return curve.Legend;
                    }
                }
            }
            else
            {
                if (X >= _coordSystemBounds.BoundingRectangle.X && X <= _coordSystemBounds.BoundingRectangle.Right &&
                    Y >= _coordSystemBounds.BoundingRectangle.Y && Y <= _coordSystemBounds.BoundingRectangle.Bottom)
                {
                    foreach (Curve curve in _chartCurves)
                    {
                        if (!CurveIsVisible(curve.CurveId)) continue;

                        selectedChart = curve.FindObjectOnCurveAt(X, Y);

                        Curve selectedCurve = null;

                        Curve.CurvePoint selectedPoint = null;
                        Curve.CurveSegment selectedSegment = null;
                        Curve.CurvesGroup selectedCurveGroup = null;

                        if (selectedChart != null)
                        {
                            if (selectedChart is Curve.CurvePoint)
                             {
                                 selectedPoint = selectedChart as Curve.CurvePoint;

                                 if (e.Clicks > 1)
                                 {
                                     selectedCurve = curve;
                                     selectedChart = selectedCurve;
                                 }
                             }
                            else if (selectedChart is Curve.CurveSegment)
                            {
                                selectedSegment = selectedChart as Curve.CurveSegment;
                                selectedCurve = curve;
                            }

                            // A single-clicked point leaves selectedCurve null, so the point is
                            // returned directly even when its curve is grouped.
                            if (selectedCurve != null && selectedCurve.CurveGroup != null)
                            {
                                selectedCurveGroup = selectedCurve.CurveGroup;
                                selectedCurveGroup.SelectedObjectInCurvesGroup = selectedChart;
                                selectedChart = selectedCurveGroup;
                            }

                            return selectedChart;
                        }
                    }
                }
            }

            return selectedChart;
        }

        /// <summary>
        /// Both values are converted independently; the Y value uses the Y1 or Y2 scale chosen by
        /// isFirstCoordSystem.
        /// </summary>
        public void ConvertLocationOnPanelToChartCoordinates(bool isFirstCoordSystem, float locationOnPanel_X, float locationOnPanel_Y, 
                                                             out float coordinates_X, out float coordinates_Y)
        {
            coordinates_X = ConvertLocation_X_OnPanel_ToChartCoordinate(locationOnPanel_X);
            coordinates_Y = ConvertLocation_Y_OnPanel_ToChartCoordinate(isFirstCoordSystem, locationOnPanel_Y);
        }

        /// <summary>
        /// Inverse of ConvertFrom_X_CoordinateToLocation: with the earlier example, pixel 350 gives
        /// 20 + 240 × (1 / 9.6) = 45. Pixels outside the gridlines give values outside the axis
        /// range, and nothing is clamped.
        /// </summary>
        public float ConvertLocation_X_OnPanel_ToChartCoordinate(float location_X_OnPanel)
        {
            float delta_X_Pixel = location_X_OnPanel - _firstVertGridlineLoc_X_Pix;
            return _firstVerticalGridlineXCoordinate + (delta_X_Pixel * _numOf_X_CoordUnits_PerPixel);
        }

        /// <summary>
        /// Pixel Y is measured upward from the bottom gridline, so smaller pixel values give larger
        /// chart values: pixel 220 gives 1000 + 160 × 18.75 = 4000.
        /// </summary>
        public float ConvertLocation_Y_OnPanel_ToChartCoordinate(bool isFirstCoordSystem, float location_Y_OnPanel)
        {
            float firstHorGridLinePosition;
            float delta_Y_Pixel = _firstHorGridlineLoc_Y_Pix - location_Y_OnPanel;

            float num_Y_CoordUnits_PerPixel;
            if (isFirstCoordSystem)
            {
                firstHorGridLinePosition = _firstHorizontalGridlineYCoordinate_CoordinateSystem1;
                num_Y_CoordUnits_PerPixel = _numOf_Y1_CoordUnits_PerPixel;
            }
            else
            {
                firstHorGridLinePosition = _firstHorGridline_Y_Coord_CoordSys2;
                num_Y_CoordUnits_PerPixel = _numOf_Y2_CoordUnits_PerPixel;
            }
            return firstHorGridLinePosition + (delta_Y_Pixel * num_Y_CoordUnits_PerPixel);
        }

        /// <summary>
        /// Returns false when either value lies outside its axis range; both locations are written
        /// regardless.
        /// </summary>
        public bool ConvertChartCoordinatesToLocation(bool isFirstCoordSystem, ref PointF coordinates,
            ref PointF locationOnPanel)
        {
            bool convertedSuccessfully = true;

            float locationOnPanel_X;
            float locationOnPanel_Y;

            convertedSuccessfully = ConvertChartCoordinatesToLocation(isFirstCoordSystem, coordinates.X, coordinates.Y,
                                                                      out locationOnPanel_X, out locationOnPanel_Y);

            locationOnPanel.X = locationOnPanel_X;
            locationOnPanel.Y = locationOnPanel_Y;

            return convertedSuccessfully;
        }

        public bool ConvertChartCoordinatesToLocation(bool isFirstCoordSystem, float coordinates_X, float coordinates_Y,
                                                      out float locationOnChart_X, out float locationOnChart_Y)
        {
            bool convertedSuccessfully = true;

            if (!ConvertFrom_X_CoordinateToLocation(coordinates_X, out locationOnChart_X))
            {
                convertedSuccessfully = false;
            }

            if (!ConvertFrom_Y_CoordinateToLocation(isFirstCoordSystem, coordinates_Y, out locationOnChart_Y))
            {
                convertedSuccessfully = false;
            }

            return convertedSuccessfully;
        }

        /// <summary>
        /// A linear map from the first gridline: x 45 gives 110 + 25 × 9.6 = 350. The returned flag
        /// only reports whether x lies within CoordSystemMin_X_Coord..CoordSystemMax_X_Coord.
        /// </summary>
        public bool ConvertFrom_X_CoordinateToLocation(float x_Coord, out float locationOnPanel_X)
        {
            locationOnPanel_X = _firstVertGridlineLoc_X_Pix + (x_Coord - _firstVerticalGridlineXCoordinate) * _numOfPixelsPer_X_CoordUnit;
            return x_Coord >= CoordSystemMin_X_Coord && x_Coord <= CoordSystemMax_X_Coord;
        }

        /// <summary>
        /// The same mapping for Y with the sign flipped because panel Y grows downward: y 4000
        /// gives 380 − 3000 × 0.0533 ≈ 220. The flag checks the range of the chosen coordinate
        /// system.
        /// </summary>
        public bool ConvertFrom_Y_CoordinateToLocation(bool isFirstCoordSystem, float y_Coord, out float locationOnPanel_Y)
        {
            float coordSystem_Y_Min;
            float numPixelsPer_Y_CoordUnit;
            float coordSystemMinCoord;
            float coordSystemMaxCoord;

            if (isFirstCoordSystem)
            {
                coordSystem_Y_Min = _firstHorizontalGridlineYCoordinate_CoordinateSystem1;
                numPixelsPer_Y_CoordUnit = _numOfPixelsPer_Y1_CoordUnit;

                coordSystemMinCoord = CoordSystemMin_Y1_Coord;
                coordSystemMaxCoord = CoordSystemMax_Y1_Coord;
            }
            else
            {
                coordSystem_Y_Min = _firstHorGridline_Y_Coord_CoordSys2;
                numPixelsPer_Y_CoordUnit = _numOfPixelsPer_Y2_CoordUnit;

                coordSystemMinCoord = CoordSystemMin_Y2_Coord;
                coordSystemMaxCoord = CoordSystemMax_Y2_Coord;
            }
            locationOnPanel_Y = _firstHorGridlineLoc_Y_Pix - (y_Coord - coordSystem_Y_Min) * numPixelsPer_Y_CoordUnit;

            return y_Coord >= coordSystemMinCoord && y_Coord <= coordSystemMaxCoord;
        }

        /// <summary>
        /// Called only when dimensions change and before the caption lists are sized, so an
        /// override can adjust gridline counts or ranges that the layout then uses.
        /// </summary>
        protected virtual void PerformAdditionalCoordSystemAdjustments()
        {
        }

        /// <summary>
        /// Hook drawn after the grid and axis texts and beneath the curves.
        /// </summary>
        protected virtual void DrawChartDetailsAfterCoordSystemIsDrawn(NorvovikGraphics graphics)
        {
        }

        /// <summary>
        /// Hook drawn last, above the curves and legends.
        /// </summary>
        protected virtual void DrawChartDetailsAfterCurvesAreDrawn(NorvovikGraphics graphics)
        {
        }

        /// <summary>
        /// Draws the plot frame, then the vertical lines (axesType 1) and horizontal lines
        /// (axesType 0), then every axis text through the drawing pass. Lines span the plot's drawn
        /// area edge to edge while their positions come from the gridline scales; horizontal lines
        /// always follow the Y1 system.
        /// </summary>
        private void DrawCoordinateSystem(NorvovikGraphics graphics)
        {
            // Draw bounding rectangle for the coord system
            graphics.DrawRectangle(_coordSystemBoundsPen, _coordSystemBounds.BoundingRectangle.X, 
                                                          _coordSystemBounds.BoundingRectangle.Y,
                                                          _coordSystemBounds.BoundingRectangle.Width,
                                                          _coordSystemBounds.BoundingRectangle.Height);

            PointF startOfGridLine = new PointF();
            PointF endOfGridLine = new PointF();

            for (int axesType = 1; axesType >= 0; axesType--)
            {
                float coordInUnits_X = 0;
                float coordInUnits_Y = 0;

                int numOfGridLines;
                int numOfMinorGridLinesPerMajorGridLine;
                if (axesType == 1)
                {
                    numOfGridLines = _numberOfVerticalGridlines;
                    numOfMinorGridLinesPerMajorGridLine = _numOfMinorGridlinesPerMajorGridline_VertGridlines;

                    startOfGridLine.Y = _coordSystemBounds.DrawnAreaRectangle.Bottom;
                    endOfGridLine.Y = _coordSystemBounds.DrawnAreaRectangle.Top;
                } // end if (axesType == 1)
                else
                {
                    numOfGridLines = _numOfHorGridlines;
                    numOfMinorGridLinesPerMajorGridLine = _numOfMinorGridlinesPerMajorGridline_HorGridlines;

                    startOfGridLine.X = _coordSystemBounds.DrawnAreaRectangle.Left;
                    endOfGridLine.X = _coordSystemBounds.DrawnAreaRectangle.Right;
                }

                // minorLineInd counts lines since the last major one. With 2 minors per major,
                // indexes 0, 2, 4 are major and 1, 3, 5 dotted minor; with 1, the counter reaches
                // 1 every time and every line is major.
                int minorLineInd = 0;

                // This loop draws grid lines
                for (int majorLineInd = 0; majorLineInd < numOfGridLines; majorLineInd++)
                {
                    Pen gridLinesPen;
                    if (minorLineInd == numOfMinorGridLinesPerMajorGridLine || minorLineInd == 0)
                    {
                        minorLineInd = 0;
                        gridLinesPen = _coordSystemMajorGridlinesPen;
                    } // end if(minorLineInd == numOfMinorGridLinesPerMajorGridLine || minorLineInd == 0)
                    else
                    {
                        gridLinesPen = _coordSystemMinorGridlinesPen;
                    } // end else

                    // Now calculate grid line position on panel
                    if (axesType == 1)
                    {
                        // Gridline values advance by the minor spacing from the first coordinate,
                        // the same sequence the implicit captions use, so captions and lines
                        // coincide.
                        if (majorLineInd == 0)
                        {
                            coordInUnits_X = _firstVerticalGridlineXCoordinate;
                        }
                        else
                        {
                            coordInUnits_X = coordInUnits_X + _minorVertGridlineSize;
                        }

                        float loc_X;
                        ConvertFrom_X_CoordinateToLocation(coordInUnits_X, out loc_X);
                        startOfGridLine.X = loc_X;
                        endOfGridLine.X = loc_X;
                    } // end if (axesType == 1)
                    else
                    {
                        if (majorLineInd == 0)
                        {
                            coordInUnits_Y = _firstHorizontalGridlineYCoordinate_CoordinateSystem1;
                        }
                        else
                        {
                            coordInUnits_Y = coordInUnits_Y + _minorHorGridlineSize_CoordSys1;
                        }

                        float loc_Y;
                        ConvertFrom_Y_CoordinateToLocation(true, coordInUnits_Y, out loc_Y);
                        startOfGridLine.Y = loc_Y;
                        endOfGridLine.Y = loc_Y;
                    } // end else

                    graphics.DrawLine(gridLinesPen, startOfGridLine.X, startOfGridLine.Y, endOfGridLine.X, endOfGridLine.Y);
                    minorLineInd++;
                } // end for(majorLineInd = 0; majorLineInd < numOfMajorLines; majorLineInd++)
            }     // end for (axesType = 1; axesType >= 0; axesType--)

            ProcessCoordSystemTitlesAndCaptions(DrawText, graphics);
        }

        /// <summary>
        /// Clips a straight segment y = intercept + slope × x to the axis box of one coordinate
        /// system. It returns false without clipping when the segment lies wholly outside; the
        /// rejection test treats point1 as the left end and point2 as the right. The outputs start
        /// as copies of the inputs and change only for endpoints that need it.
        /// </summary>
        public bool CorrectSegmentPointsToFitWithinCoordSysBounds(bool isFirstCoordSystem, double intercept, double slope,
                            float point1_X_Coord, float point1_Y_Coord, float point2_X_Coord, float point2_Y_Coord,
                            out float point1_X_Coord_Corrected,  out float point1_Y_Coord_Corrected, 
                            out float point2_X_Coord_Corrected, out float point2_Y_Coord_Corrected)
        {
            float coordBound_Y_Min;
            float coordBound_Y_Max;
            float coordBound_X_Min = CoordSystemMin_X_Coord;
            float coordBound_X_Max = CoordSystemMax_X_Coord;

            if (isFirstCoordSystem)
            {
                coordBound_Y_Min = CoordSystemMin_Y1_Coord;
                coordBound_Y_Max = CoordSystemMax_Y1_Coord;
            }
            else
            {
                coordBound_Y_Min = CoordSystemMin_Y2_Coord;
                coordBound_Y_Max = CoordSystemMax_Y2_Coord;
            }

            point1_X_Coord_Corrected = point1_X_Coord;
            point1_Y_Coord_Corrected = point1_Y_Coord;
            point2_X_Coord_Corrected = point2_X_Coord;
            point2_Y_Coord_Corrected = point2_Y_Coord;

            float point_Y_Min;
            float point_Y_Max;
            if (point1_Y_Coord <= point2_Y_Coord)
            {
                point_Y_Min = point1_Y_Coord;
                point_Y_Max = point2_Y_Coord;
            }
            else
            {
                point_Y_Min = point2_Y_Coord;
                point_Y_Max = point1_Y_Coord;
            }

            if (point1_X_Coord > coordBound_X_Max || point2_X_Coord < coordBound_X_Min || point_Y_Min > coordBound_Y_Max || point_Y_Max < coordBound_Y_Min)
                return false;

            // Vertical segments: only the Y values are clamped to the Y range, and X stays as
            // given.
            if (Curve.CurveSegment.SegmentSlopeIsInfinitellyLarge(slope))
            {
                if (point1_Y_Coord < coordBound_Y_Min)
                {
                    point1_Y_Coord_Corrected = coordBound_Y_Min;
                } else if (point1_Y_Coord > coordBound_Y_Max)
                {
                    point1_Y_Coord_Corrected = coordBound_Y_Max;
                }

                if (point2_Y_Coord < coordBound_Y_Min)
                {
                    point2_Y_Coord_Corrected = coordBound_Y_Min;
                }
                else if (point2_Y_Coord > coordBound_Y_Max)
                {
                    point2_Y_Coord_Corrected = coordBound_Y_Max;
                }
            } // end if
            else
            {
                // For each endpoint: an out-of-range X is clamped and Y recomputed on the line; an
                // endpoint fully inside is left alone; an in-range X with an out-of-range Y keeps
                // its X for the recomputation. If the recomputed Y is still outside, it is clamped
                // and X solved back from the line. Example: intercept 0, slope 2, box 0..10 on
                // both axes and endpoint (8, 16): Y clamps to 10 and X becomes 10 / 2 = 5.
                for (int coordPointInd = 0; coordPointInd < 2; coordPointInd++)
                {
                    float point_X;
                    float point_Y;
    
                    if (coordPointInd == 0)
                    {
                        point_X = point1_X_Coord;
                        point_Y = point1_Y_Coord;
                    }
                    else
                    {
                        point_X = point2_X_Coord;
                        point_Y = point2_Y_Coord;
                    }

                    float point_X_Corrected = point_X;

                    if (point_X < coordBound_X_Min)
                    {
                        point_X_Corrected = coordBound_X_Min;
                    }
                    else if (point_X > coordBound_X_Max)
                    {
                        point_X_Corrected = coordBound_X_Max;
                    }
                    else if (point_Y >= coordBound_Y_Min && point_Y <= coordBound_Y_Max)
                    {
                        continue;
                    }

                    float newPoint_Y = (float)(intercept + slope * point_X_Corrected);
                    if (newPoint_Y < coordBound_Y_Min || newPoint_Y > coordBound_Y_Max)
                    {
                        newPoint_Y = newPoint_Y < coordBound_Y_Min ? coordBound_Y_Min : coordBound_Y_Max;
                        point_X_Corrected = (float)((newPoint_Y - intercept) / slope);
                    }

                    if (coordPointInd == 0)
                    {
                        point1_X_Coord_Corrected = point_X_Corrected;
                        point1_Y_Coord_Corrected = newPoint_Y;
                    } // end if
                    else
                    {
                        point2_X_Coord_Corrected = point_X_Corrected;
                        point2_Y_Coord_Corrected = newPoint_Y;
                    } // end else
                } // end for
            } // end else

            return true;
        }

        /// <summary>
        /// X always has one caption per vertical gridline.
        /// </summary>
        public int NumOf_X_CoordCaptions
        {
            get { return _numberOfVerticalGridlines; }
        }

        /// <summary>
        /// Y1 uses the explicit list length in explicit mode and the horizontal gridline count
        /// otherwise.
        /// </summary>
        public int NumOf_Y1_CoordCaptions
        {
            get { return _useExplicitCaptionValuesY1Axis ? _YAxis1Captions.Count : _numOfHorGridlines; }
        }

        /// <summary>
        /// Y2 follows the same rule but reports 0 for single-Y charts, so its captions are never
        /// processed then.
        /// </summary>
        public int NumOf_Y2_CoordCaptions
        {
            get 
            {
                if (_usesTwo_Y_Values)
                    return _useExplicitCaptionValuesY2Axis ? _YAxis2Captions.Count : _numOfHorGridlines;

                return 0;
            }
        }

        protected string FormatXCoordAxesCaption(float xValue)
        {
            return FormatXYCoordAxesCaption(xValue, true, true);
        }

        /// <summary>
        /// Builds a one-line text such as "Point: (45Years, 4000mL)" with the default units,
        /// rounding X and Y to their axis digits and using the units of the curve's own Y system.
        /// Null units are omitted.
        /// </summary>
        public virtual String GenerateCurvePointInfo(Curve.CurvePoint curvePoint)
        {
            StringBuilder curvePointInfo = new StringBuilder(200);
            Curve curve = curvePoint.PointsCurve;

            int y_Axes_Title_NumberOfFractionalDigits;
            string y_Axes_Units;

            if(curve.IsCurveInFirstCoordSystem)
            {
                y_Axes_Title_NumberOfFractionalDigits = _Y1AxisTitleNumberOfFractionalDigits;
                y_Axes_Units = _Y1_Axes_Units;
            }
            else
            {
                y_Axes_Title_NumberOfFractionalDigits = _Y2AxisTitleNumberOfFractionalDigits;
                y_Axes_Units = _Y2_Axes_Units;
            }

            curvePointInfo.Append("Point: (");
            curvePointInfo.Append(Math.Round(curvePoint.Coord_X, _XAxisNumberOfFractionalDigits));

            if (_X_Axes_Units != null)
                curvePointInfo.Append(_X_Axes_Units);

            curvePointInfo.Append(", ");
            curvePointInfo.Append(Math.Round(curvePoint.Coord_Y, y_Axes_Title_NumberOfFractionalDigits));

            if (y_Axes_Units != null)
                curvePointInfo.Append(y_Axes_Units);
            curvePointInfo.Append(")");

            return curvePointInfo.ToString();
        }

        /// <summary>
        /// Reports the clicked panel position converted back to chart units on the curve's Y
        /// system, rather than the segment's endpoints, and appends the slope when the hook allows
        /// it. Example with defaults: "Curve Info", a new line, "Point on curve: (45Years,
        /// 4000mL)", a new line, "Curve's slope: 12mL/Year".
        /// </summary>
        public virtual String GenerateCurveSegmentInfo(Curve.CurveSegment curveSegment, float locationOnChartPanel_X, float locationOnChartPanel_Y)
        {
            float coordHighLightingPointX = (float)ConvertLocation_X_OnPanel_ToChartCoordinate(locationOnChartPanel_X);
            float coordHighLightingPointY = (float)ConvertLocation_Y_OnPanel_ToChartCoordinate(curveSegment.SegmentsCurve.IsCurveInFirstCoordSystem, locationOnChartPanel_Y);

            StringBuilder curveSegmentInfo = new StringBuilder(200);

            int y_Axes_Title_NumberOfFractionalDigits;
            string y_Axes_Units;
            string y_Axes_Slope_Units;

            if (curveSegment.SegmentsCurve.IsCurveInFirstCoordSystem)
            {
                y_Axes_Title_NumberOfFractionalDigits = _Y1AxisTitleNumberOfFractionalDigits;
                y_Axes_Units = _Y1_Axes_Units;
                y_Axes_Slope_Units = _Y1_Axes_Slope_Units;
            }
            else
            {
                y_Axes_Title_NumberOfFractionalDigits = _Y2AxisTitleNumberOfFractionalDigits;
                y_Axes_Units = _Y2_Axes_Units;
                y_Axes_Slope_Units = _Y2_Axes_Slope_Units;
            }

            curveSegmentInfo.Append("Curve Info");
            curveSegmentInfo.Append(Environment.NewLine);

            curveSegmentInfo.Append("Point on curve: (");
            curveSegmentInfo.Append(Math.Round(coordHighLightingPointX, _XAxisNumberOfFractionalDigits));

            if (_X_Axes_Units != null)
                curveSegmentInfo.Append(_X_Axes_Units);

            curveSegmentInfo.Append(", ");
            curveSegmentInfo.Append(Math.Round(coordHighLightingPointY, y_Axes_Title_NumberOfFractionalDigits));

            if (y_Axes_Units != null)
                curveSegmentInfo.Append(y_Axes_Units);
            curveSegmentInfo.Append(")");

            if(CurveSlopeShouldBeShownOnCurveLeftClicked(curveSegment.SegmentsCurve))
            {
                curveSegmentInfo.Append(Environment.NewLine);
                curveSegmentInfo.Append("Curve's slope: ");

                // Vertical segments print "Infinite" without units.
                if (Curve.CurveSegment.SegmentSlopeIsInfinitellyLarge(curveSegment.SegmentSlope))
                {
                    curveSegmentInfo.Append("Infinite");
                }
                else
                {
                    curveSegmentInfo.Append(Math.Round(curveSegment.SegmentSlope, y_Axes_Title_NumberOfFractionalDigits));

                    if (y_Axes_Slope_Units != null)
                        curveSegmentInfo.Append(y_Axes_Slope_Units);
                }
            }

            return curveSegmentInfo.ToString();
        }

        /// <summary>
        /// Hook letting a subclass leave the slope line out of the segment info for some curves.
        /// </summary>
        protected virtual bool CurveSlopeShouldBeShownOnCurveLeftClicked(Curve curve)
        {
            return true;
        }

        /// <summary>
        /// Sets the default titles, units, legend heights and axis ranges, and runs from the
        /// constructor, so subclasses set their own ranges in an override. Because
        /// _usesTwo_Y_Values is set to false first, the Y2 range block at the end does not run in
        /// this base version.
        /// </summary>
        protected virtual void InitChartProperties()
        {
            _usesTwo_Y_Values = false;

            _chartTitle.Text = "Sample Chart";

            _XAxisTitle.Text = "X Values";
            _YAxis1Title.Text = "Y1 Values";
            _YAxis2Title.Text = "Y2 Values";

            _X_Axes_Units = "Years";

            _Y1_Axes_Units = "mL";
            _Y2_Axes_Units = "%";

            _Y1_Axes_Slope_Units = "mL/Year";
            _Y2_Axes_Slope_Units = "%/Year";

            _legendHeightInFullSizeMode = 100;
            _legendHeightInSmallSizeMode = 10;

            _firstVerticalGridlineXCoordinate = 20.0f;

            _firstHorizontalGridlineYCoordinate_CoordinateSystem1 = 1000.0f;
            _lastHorizontalGridlineYCoordiante_CoordinateSystem1 = 7000.0f;

            if (_usesTwo_Y_Values)
            {
                _firstHorGridline_Y_Coord_CoordSys2 = 90.0f;
                _lastHorGridline_Y_Coord_CoordSys2 = 10.0f;
            }
        }

        /// <summary>
        /// The default caption text is the value's plain ToString; override it to format each axis
        /// or coordinate system differently.
        /// </summary>
        protected virtual string FormatXYCoordAxesCaption(float xyValue, bool isXCoordValue, bool isFirstCoordSys)
        {
            return xyValue.ToString( );
        }

        /// <summary>
        /// Ids equal array indexes, so CurveIsVisible(curve.CurveId) in selection and
        /// CurveIsVisible(i) in drawing refer to the same curve. If the virtual call leaves
        /// _chartCurves null, nothing is numbered and a later configure tries again.
        /// </summary>
        protected void CreateChartCurves()
        {
            CreateChartCurves_Virtual();

            if (_chartCurves == null) return;

            for (int i = 0; i < _chartCurves.Length; i++)
            {
                _chartCurves[i].CurveId = i;
            } // end for(i = 0; i < _chartCurves.Length; i++)
        }

        protected virtual void CreateChartCurves_Virtual()  // Method of the coordinate system chart (not the curve object itself) that creates all curves and puts them into _chartCurves array
        { }

        protected virtual void ConfigureChartCurvesPoints(int curveInd) // Configures the points of the curve at the given index
        {}

        protected virtual bool CurveIsVisible(int curveInd) // Checks if curve is 'visible' and should be drawn on the chart panel
        {
            return true;
        }

        /// <summary>
        /// Axis limits used for the in-range flags of the conversions and for segment clipping;
        /// virtual so a subclass can report limits that differ from the gridline range.
        /// </summary>
        public virtual float CoordSystemMin_X_Coord
        {
            get { return _firstVerticalGridlineXCoordinate; }
        }

        public virtual float CoordSystemMax_X_Coord
        {
            get { return _lastVerticalGridlineXCoordinate; }
        }

        public virtual float CoordSystemMin_Y1_Coord
        {
            get { return _firstHorizontalGridlineYCoordinate_CoordinateSystem1; }
        }

        public virtual float CoordSystemMax_Y1_Coord
        {
            get { return _lastHorizontalGridlineYCoordiante_CoordinateSystem1; }
        }

        public virtual float CoordSystemMin_Y2_Coord
        {
            get { return _firstHorGridline_Y_Coord_CoordSys2; }
        }

        public virtual float CoordSystemMax_Y2_Coord
        {
            get { return _lastHorGridline_Y_Coord_CoordSys2; }
        }

        #endregion
    }
}
