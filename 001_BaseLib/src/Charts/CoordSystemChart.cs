/*
 * Lays out, draws and hit-tests a chart with one X axis and one or two Y axes, and leaves curve
 * creation, curve points and most text to derived classes through virtual hooks.
 * ConfigureChartObjects redoes the layout when the chart size changes. That layout grows the
 * caption lists, measures titles and captions, splits the drawn area into title, caption, legend
 * and plot rectangles, derives pixels-per-unit scales and then places the text. It also builds the
 * curves once, refreshes their points when data changes, and lays out the legend rows.
 * DrawChart_Virtual paints the grid, text, curves (any selected curve last) and legend area. The
 * coordinate conversions rely on the scales computed during layout, and the static pens and string
 * formats are shared by every chart instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Base_Lib.Drawing;
using Base_Lib.Styles;

namespace Base_Lib.Charts
{
  /// <summary>
  /// Class encapsulating chart capability to represent data using one or two cartesian coordinate systems.
  /// </summary>
  public abstract class CoordSystemChart : ChartBase
  {
    /// <summary>
    /// Shared by the chart title, the X title and every caption, so all of them are measured and
    /// drawn left to right.
    /// </summary>
    protected static StringFormat _horizontalStringFormat = new StringFormat();
    public static StringFormat HorizontalStringFormat { get { return _horizontalStringFormat; } }

    /// <summary>
    /// Used only by the two Y axis titles, which makes them measure and draw in a vertical text
    /// direction.
    /// </summary>
    protected static StringFormat _verticalStringFormat = new StringFormat(StringFormatFlags.DirectionVertical);
    public static StringFormat VerticalStringFormat { get { return _verticalStringFormat; } }

    /// <summary>
    /// These static pens are shared by all chart instances: the constructor makes the minor pen
    /// dotted, and ConfigureCoordSystem recolors all three for screen or print before each layout.
    /// </summary>
    protected static Pen _coordSystemMajorGridlinesPen = new Pen(Color.White, 1.0F);
    protected static Pen _coordSystemMinorGridlinesPen = new Pen(Color.White, 1.0F);

    /// <summary>
    /// Twice as wide as the gridlines; its starting color is copied from the major pen and is
    /// recolored together with it in ConfigureCoordSystem.
    /// </summary>
    protected static Pen _coordSystemBoundsPen = new Pen(_coordSystemMajorGridlinesPen.Color, 2.0F);
    /// <summary>
    /// Assigned from the screen or print style in ConfigureCoordSystem; being static, the last
    /// chart configured sets it for all.
    /// </summary>
    protected static Color _chartsBackground;

    // These must be overridden in derived classes
    protected string _X_Axes_Units = "Years";
    /// <summary>
    /// Unit suffixes appended directly after the rounded values in GenerateCurvePointInfo and
    /// GenerateCurveSegmentInfo; InitChartProperties assigns them again, so derived overrides of it
    /// decide the final text.
    /// </summary>
    protected string _Y1_Axes_Units = "mL";
    protected string _Y2_Axes_Units = "%";

    /// <summary>
    /// Appended after the rounded slope in the segment info text, chosen by which coordinate system
    /// the segment's curve belongs to.
    /// </summary>
    protected string _Y1_Axes_Slope_Units = "mL/Year";
    protected string _Y2_Axes_Slope_Units = "%/Year";

    /// <summary>
    /// Horizontal gridlines span the Y1 range evenly; with 7 lines over 1000..7000 each step is
    /// 1000. It is also the default Y caption count for both Y axes.
    /// </summary>
    protected int _numOfHorGridlines = 7;
    /// <summary>
    /// Vertical gridlines span the X range evenly, and the X axis always gets exactly this many
    /// captions through NumOf_X_CoordCaptions.
    /// </summary>
    protected int _numOfVertGridlines = 11;

    /// <summary>
    /// Every Nth gridline is drawn with the major pen; PreConfigureCoordSystemGridlines uses the
    /// FullSize value for a single chart and the HalfSize value in multiple-charts mode.
    /// </summary>
    protected int _numOfMinorGridlinesPerMajorGridline_HorGridlines_FullSize = 1;
    protected int _numOfMinorGridlinesPerMajorGridline_HorGridlines_HalfSize = 2;

    /// <summary>
    /// Same rule as above for vertical gridlines; a value of 1 makes every vertical line major.
    /// </summary>
    protected int _numOfMinorGridlinesPerMajorGridline_VertGridlines_FullSize = 1;
    protected int _numOfMinorGridlinesPerMajorGridline_VertGridlines_HalfSize = 2;

    /// <summary>
    /// When false, Y2 widths and paddings are zero, Y2 text is neither measured nor drawn, and no
    /// Y2 scale or gridline size is computed.
    /// </summary>
    protected bool _usesTwo_Y_Values = false;

    /// <summary>
    /// Title texts are assigned in InitChartProperties; the two Y titles use the vertical format,
    /// the others the horizontal one.
    /// </summary>
    protected TextInfo _chartTitle = new TextInfo(CoordSystemChart._horizontalStringFormat, TextInfo.TextInfoType.IsChartTitle);
    protected TextInfo _X_Axes_Title = new TextInfo(CoordSystemChart._horizontalStringFormat, TextInfo.TextInfoType.X_Axes_Title);
    protected TextInfo _Y_Axes1_Title = new TextInfo(CoordSystemChart._verticalStringFormat, TextInfo.TextInfoType.Y_Axes1_Title);
    protected TextInfo _Y_Axes2_Title = new TextInfo(CoordSystemChart._verticalStringFormat, TextInfo.TextInfoType.Y_Axes2_Title);

    /// <summary>
    /// When set, ConfigureTextLocation puts the Y title at the top of its column instead of
    /// centering it vertically.
    /// </summary>
    protected bool _Y_Axes1_Title_IsTopAligned = false;
    protected bool _Y_Axes2_Title_IsTopAligned = false;
    /// <summary>
    /// Only the drawing pass honors this: the Y2 title and captions are still measured and placed,
    /// so the layout keeps their space.
    /// </summary>
    protected bool _Y_Axes2_Title_IsHidden = false;

    /// <summary>
    /// Decimal places used for caption text and for the values in point and segment info; Y2
    /// defaults to 2, X and Y1 to whole numbers.
    /// </summary>
    protected int _X_Axes_NumOfFractionalDigits = 0;
    protected int _Y1_Axes_Title_NumOfFractionalDigits = 0;
    protected int _Y2_Axes_Title_NumOfFractionalDigits = 2;


    // The legend when displayed in the detail panel is governed by this height.
    // When the detail panel legend is NOT displayed, the legend height is governed by this height
    protected int _legendHeightInFullSizeMode = 100;
    /// <summary>
    /// ConfigureCoordSystem subtracts whichever height applies from the plot height, so a taller
    /// legend area directly shrinks the coordinate system.
    /// </summary>
    protected int _legendHeightInSmallSizeMode = 10;

    /// <summary>
    /// Caption lists are indexed by caption position, and each caption's value is built from the
    /// entry before it, so they must be processed in ascending index order.
    /// </summary>
    private List<TextInfo> _X_Axes_Captions;
    private List<TextInfo> _Y_Axes1_Captions;
    private List<TextInfo> _Y_Axes2_Captions;

    // The following are properties of bounding rectangles of individual chart objects
    protected ChartObjectBoundingRect _coordSystemBounds = new ChartObjectBoundingRect(0, 0, 0, 0);

    /// <summary>
    /// ConfigureCoordSystem places these around _coordSystemBounds: title above, Y1 title and
    /// captions to the left, Y2 captions and title to the right, X captions and title below.
    /// </summary>
    protected ChartObjectBoundingRect _chartTitle_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
    protected ChartObjectBoundingRect _X_Axes_Title_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
    protected ChartObjectBoundingRect _Y_Axes1_Title_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
    protected ChartObjectBoundingRect _Y_Axes2_Title_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);

    protected ChartObjectBoundingRect _X_Axes_Captions_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
    protected ChartObjectBoundingRect _Y_Axes1_Captions_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);
    protected ChartObjectBoundingRect _Y_Axes2_Captions_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);

    /// <summary>
    /// Spans the full drawn width along the bottom edge and receives the curve legend rows and any
    /// description text.
    /// </summary>
    protected ChartObjectBoundingRect _chartLegendArea_Bounds = new ChartObjectBoundingRect(0, 0, 0, 0);

    /// <summary>
    /// Stays null until CreateChartCurves builds it on the first ConfigureChartObjects; each
    /// curve's array index becomes its CurveId.
    /// </summary>
    protected Curve[] _chartCurves = null;
    /// <summary>
    /// Keyed by group name; CreateCurvesGroup returns the stored group for a name already present
    /// instead of adding a second one.
    /// </summary>
    protected Dictionary<string, Curve.CurvesGroup> _chartCurveGroups = new Dictionary<string, Curve.CurvesGroup>(2);

    /// <summary>
    /// Axis extents in chart coordinates; the CoordSystemMin/Max properties return these by
    /// default, and all pixel scales are based on them.
    /// </summary>
    protected float _firstVertGridline_X_Coord;
    protected float _lastVertGridline_X_Coord;

    /// <summary>
    /// Y1 and Y2 extents in chart units; the Y2 pair matters only when _usesTwo_Y_Values is true.
    /// </summary>
    protected float _firstHorGridline_Y_Coord_CoordSys1;
    protected float _lastHorGridline_Y_Coord_CoordSys1;
    protected float _firstHorGridline_Y_Coord_CoordSys2;
    protected float _lastHorGridline_Y_Coord_CoordSys2;

    /// <summary>
    /// Once SetExplicit_Y_Coord_Caption_Min_Max_Values is called for an axis, these replace the
    /// gridline extents as that axis's caption start, step and count.
    /// </summary>
    protected float _Y1_Axes_Captions_Min_Value;
    protected float _Y1_Axes_Captions_Max_Value;
    protected float _Y1_Axes_Captions_Step;
    protected float _Y2_Axes_Captions_Min_Value;
    protected float _Y2_Axes_Captions_Max_Value;
    protected float _Y2_Axes_Captions_Step;


    /// <summary>
    /// Gridline spacing in chart units from PreConfigureCoordSystemGridlines: minor is the gap
    /// between adjacent lines, and major is minor times the active multiplier.
    /// </summary>
    protected float _majorVertGridlineSize;
    protected float _majorHorGridlineSize_CoordSys1;
    protected float _majorHorGridlineSize_CoordSys2;
    protected float _minorVertGridlineSize;
    protected float _minorHorGridlineSize_CoordSys1;
    protected float _minorHorGridlineSize_CoordSys2;
    /// <summary>
    /// Set by SetExplicit_Y_Coord_Caption_Min_Max_Values; they switch the caption count and caption
    /// values of that axis from gridlines to the explicit range.
    /// </summary>
    protected bool _useExplicitCaptionValues_Y1_Axes = false;
    protected bool _useExplicitCaptionValues_Y2_Axes = false;

    /// <summary>
    /// Widest measured caption per axis, reset to -1 before each measuring pass; the Y widths size
    /// the caption columns and right-align the captions.
    /// </summary>
    protected float _X_Axes_CaptionsMaxWidth;
    protected float _Y_Axes1_CaptionsMaxWidth;
    protected float _Y_Axes2_CaptionsMaxWidth;

    protected SizeF _curveLegendSize = new SizeF(15.0F, 30.0F);

    /// <summary>
    /// Built in the constructor through the overridable CreateCoordSystemChartFonts factory.
    /// </summary>
    protected CoordSystemChartFonts _coordSystemChartFonts;

    /// <summary>
    /// Multiplier in effect for the current mode, copied from the FullSize or HalfSize field by
    /// PreConfigureCoordSystemGridlines.
    /// </summary>
    int _numOfMinorGridlinesPerMajorGridline_HorGridlines;
    int _numOfMinorGridlinesPerMajorGridline_VertGridlines;

    /// <summary>
    /// Panel pixel positions of the outermost gridlines, inset from the plot area; the first
    /// horizontal gridline is the bottom one, so it has the larger Y.
    /// </summary>
    protected float _firstHorGridlineLoc_Y_Pix;
    protected float _lastHorGridlineLoc_Y_Pix;
    protected float _firstVertGridlineLoc_X_Pix;
    protected float _lastVertGridlineLoc_X_Pix;

    /// <summary>
    /// Scale factors and their reciprocals from PostCalculateCoordSystemGridlines; every
    /// chart-to-panel and panel-to-chart conversion uses them.
    /// </summary>
    float _numOfPixelsPer_X_CoordUnit;
    float _numOfPixelsPer_Y1_CoordUnit;
    float _numOfPixelsPer_Y2_CoordUnit;
    float _numOf_X_CoordUnits_PerPixel;
    float _numOf_Y1_CoordUnits_PerPixel;
    float _numOf_Y2_CoordUnits_PerPixel;
    /// <summary>
    /// Marker size and line width for curves, chosen by chart size in ConfigureCoordSystem and
    /// passed to each curve's ConfigureCurve.
    /// </summary>
    float _curvePointEnclosingRectSideLen;
    float _curvesWidth;
    /// <summary>
    /// Panel Y just below the last legend row, recorded by ConfigureCurveLegends and read by
    /// DrawChartDescriptionObjects.
    /// </summary>
    float _chartLegendsBottomLocation_Y;

    /// <summary>
    /// Side length of the square around a curve point; the big-chart value also sets the legend
    /// sample width for point-only curves.
    /// </summary>
    protected const float CurvePointEnclosingRectSideLen_BigChart = 8.0F;
    protected const float CurvePointEnclosingRectSideLen_SmallChart = 5.0F;

    protected const float CurveWidth_BigChart = 2.0F;
    protected const float CurveWidth_SmallChart = 1.0F;

    /// <summary>
    /// The fonts object is created before InitChartProperties. That virtual call runs a derived
    /// override before the derived constructor body, so the override can rely only on field
    /// initializers. The caption lists are then sized from the gridline counts the override may
    /// have changed.
    /// </summary>
    public CoordSystemChart(ChartsManager chartsManager) : base(chartsManager)
    {
      // This changes the static pen, so every chart instance shares the dotted minor gridlines.
      _coordSystemMinorGridlinesPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

      _coordSystemChartFonts = CreateCoordSystemChartFonts();

      this.InitChartProperties();

      // Only the capacity is set here; ConfigureChartObjects adds the actual caption entries.
      _X_Axes_Captions = new List<TextInfo>(_numOfVertGridlines);
      _Y_Axes1_Captions = new List<TextInfo>(_numOfHorGridlines);
      _Y_Axes2_Captions = new List<TextInfo>(_numOfHorGridlines);
    }

    /// <summary>
    /// The panel belongs to the charts manager, not to this chart.
    /// </summary>
    public override Panel ChartsPanel
    {
      get
      {
        return _chartManager.ChartsPanel;
      }
    }

    /// <summary>
    /// Returns the group already registered under groupName, or creates and registers a new one;
    /// for an existing group the description argument is ignored.
    /// </summary>
    public Curve.CurvesGroup CreateCurvesGroup(string groupName, string descriptionOfCurvesInGroup)
    {
      Curve.CurvesGroup curvesGroup;

      // TryGetValue leaves curvesGroup null when the name is absent, and the null test below
      // relies on that.
      _chartCurveGroups.TryGetValue(groupName, out curvesGroup);

      if (curvesGroup == null)
      {
        curvesGroup = new Curve.CurvesGroup(groupName, descriptionOfCurvesInGroup);
        _chartCurveGroups.Add(groupName, curvesGroup);
      }

      return curvesGroup;
    }

    /// <summary>
    /// Overridable so derived charts can supply their own font subclass; it is called from the base
    /// constructor.
    /// </summary>
    protected virtual CoordSystemChartFonts CreateCoordSystemChartFonts()
    {
      return new CoordSystemChartFonts(this);
    }

    /// <summary>
    /// Small charts use 3 px paddings and large ones 6 px. The plot area gets none, so gridlines
    /// reach its edges. The Y2 rectangles get zero padding with a single Y axis, which keeps them
    /// from taking space.
    /// </summary>
    protected override void ConfigureChartObjectBoundingRectPaddings()
    {
      base.ConfigureChartObjectBoundingRectPaddings();

      if (this.IsSmallChart)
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
    /// Layout order matters: the text must be measured before widths can be subtracted, and the
    /// pixel scales must exist before captions can be placed on their gridlines.
    /// </summary>
    protected virtual void ConfigureCoordSystem(SpirolaGraphics graphics)
    {
      // The pens recolored here are static, so this also changes the colors every other chart will
      // draw with.
      _chartsBackground = Base_Lib.Styles.ControlStyles.GetChartsBackground(this.IsInPrintMode);

      _coordSystemMajorGridlinesPen.Color = Base_Lib.Styles.ControlStyles.GetChartsCoordLineColor(this.IsInPrintMode);

      _coordSystemMinorGridlinesPen.Color = _coordSystemMajorGridlinesPen.Color;
      _coordSystemBoundsPen.Color = _coordSystemMajorGridlinesPen.Color;

      // Gridline spacing in chart units must be known before the measuring pass, because caption
      // values are built from it.
      PreConfigureCoordSystemGridlines();

      // Small charts get the small font set and all others the medium set; this must happen before
      // any text is measured.
      _coordSystemChartFonts.OnPrepareChartForDrawing(this.IsSmallChart ? FontSizeCategory.SmallFonts : FontSizeCategory.Medium_LargeFonts);

      if (this.IsSmallChart)
      {
        _curvePointEnclosingRectSideLen = CurvePointEnclosingRectSideLen_SmallChart;
        _curvesWidth = CurveWidth_SmallChart;
      }
      else
      {
        _curvePointEnclosingRectSideLen = CurvePointEnclosingRectSideLen_BigChart;
        _curvesWidth = CurveWidth_BigChart;
      }

      // The measuring pass fills in each text's size and the widest caption per axis, which the
      // widths below depend on.
      ProcessCoordSystemTitlesAndCaptions(new TextInfoProcessor(ConfigureTextAndTextSize), graphics);

      _chartLegendArea_Bounds.SetBoundingRectangle_Width(this.ChartDrawnArea_Width);

      if (this.ChartDescriptionObjectsShouldBeDrawn)
        _chartLegendArea_Bounds.SetBoundingRectangle_Height(_legendHeightInFullSizeMode);
      else
        _chartLegendArea_Bounds.SetBoundingRectangle_Height(_legendHeightInSmallSizeMode);

      _chartLegendArea_Bounds.SetBoundingRectangle_X(this.ChartDrawnArea_X);
      // Anchors the legend area to the bottom of the drawn area, taking the height chosen just
      // above.
      _chartLegendArea_Bounds.SetBoundingRectangle_Y(_chartBoundingRect.DrawnAreaRectangle.Bottom - _chartLegendArea_Bounds.BoundingRectangle.Height);

      // The plot keeps what remains after removing the title height above, the Y title and caption
      // widths on each side, and the X caption, X title and legend heights below. Example: a drawn
      // width of 600 with 30 for the Y1 title and 50 for the Y1 captions and no Y2 gives a plot
      // starting 80 px in and 520 px wide.
      float topHeight = _chartTitle.TextHeight + _chartTitle_Bounds.Padding_Vertical;
      float Y1_width = _Y_Axes1_Title.TextWidth + _Y_Axes1_Title_Bounds.Padding_Horizontal;
      float Y1_CaptionsWidth = _Y_Axes1_CaptionsMaxWidth + _Y_Axes1_Captions_Bounds.Padding_Horizontal;

      float Y2_width = 0.0F;
      float Y2_CaptionsWidth = 0.0F;

      if (_usesTwo_Y_Values)
      {
        Y2_width = _Y_Axes2_Title.TextWidth + _Y_Axes2_Title_Bounds.Padding_Horizontal;
        Y2_CaptionsWidth = _Y_Axes2_CaptionsMaxWidth + _Y_Axes2_Captions_Bounds.Padding_Horizontal;
      }

      float bottomHeight = _X_Axes_Title.TextHeight + _X_Axes_Title_Bounds.Padding_Vertical;
      // The height is taken from the first X caption, so at least one X caption must exist;
      // ConfigureChartObjects adds them before calling this.
      float bottom_CaptionHeight = _X_Axes_Captions[0].TextHeight + _X_Axes_Captions_Bounds.Padding_Vertical;

      _coordSystemBounds.SetBoundingRectangle_X(this.ChartDrawnArea_X + Y1_width + Y1_CaptionsWidth);
      _coordSystemBounds.SetBoundingRectangle_Y(this.ChartDrawnArea_Y + topHeight);
      _coordSystemBounds.SetBoundingRectangle_Width(this.ChartDrawnArea_Width - (Y1_width + Y1_CaptionsWidth + Y2_width + Y2_CaptionsWidth));
      _coordSystemBounds.SetBoundingRectangle_Height(this.ChartDrawnArea_Height - (topHeight + bottomHeight + bottom_CaptionHeight + _chartLegendArea_Bounds.BoundingRectangle.Height));

      // The title spans only the plot width, so it centers over the grid rather than over the
      // whole chart.
      _chartTitle_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.X);
      _chartTitle_Bounds.SetBoundingRectangle_Y(this.ChartDrawnArea_Y);
      _chartTitle_Bounds.SetBoundingRectangle_Width(_coordSystemBounds.BoundingRectangle.Width);
      _chartTitle_Bounds.SetBoundingRectangle_Height(topHeight);

      _Y_Axes1_Title_Bounds.SetBoundingRectangle_X(this.ChartDrawnArea_X);
      _Y_Axes1_Title_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
      _Y_Axes1_Title_Bounds.SetBoundingRectangle_Width(Y1_width);
      _Y_Axes1_Title_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);

      _Y_Axes1_Captions_Bounds.SetBoundingRectangle_X(_Y_Axes1_Title_Bounds.BoundingRectangle.Right);
      _Y_Axes1_Captions_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
      _Y_Axes1_Captions_Bounds.SetBoundingRectangle_Width(Y1_CaptionsWidth);
      _Y_Axes1_Captions_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);

      if (_usesTwo_Y_Values)
      {
        // The Y2 captions sit immediately right of the plot, and the Y2 title sits right of those,
        // mirroring the Y1 side.
        _Y_Axes2_Captions_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.Right);
        _Y_Axes2_Captions_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
        _Y_Axes2_Captions_Bounds.SetBoundingRectangle_Width(Y2_CaptionsWidth);
        _Y_Axes2_Captions_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);

        _Y_Axes2_Title_Bounds.SetBoundingRectangle_X(_Y_Axes2_Captions_Bounds.BoundingRectangle.Right);
        _Y_Axes2_Title_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Y);
        _Y_Axes2_Title_Bounds.SetBoundingRectangle_Width(Y2_width);
        _Y_Axes2_Title_Bounds.SetBoundingRectangle_Height(_coordSystemBounds.BoundingRectangle.Height);
      }

      // The X captions lie directly under the plot, and the X title lies under the captions.
      _X_Axes_Captions_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.X);
      _X_Axes_Captions_Bounds.SetBoundingRectangle_Y(_coordSystemBounds.BoundingRectangle.Bottom);
      _X_Axes_Captions_Bounds.SetBoundingRectangle_Width(_coordSystemBounds.BoundingRectangle.Width);
      _X_Axes_Captions_Bounds.SetBoundingRectangle_Height(bottom_CaptionHeight);

      _X_Axes_Title_Bounds.SetBoundingRectangle_X(_coordSystemBounds.BoundingRectangle.X);
      _X_Axes_Title_Bounds.SetBoundingRectangle_Y(_X_Axes_Captions_Bounds.BoundingRectangle.Bottom);
      _X_Axes_Title_Bounds.SetBoundingRectangle_Width(_coordSystemBounds.BoundingRectangle.Width);
      _X_Axes_Title_Bounds.SetBoundingRectangle_Height(bottomHeight);

      // The plot rectangle is final at this point, so the pixels-per-unit scales can be derived
      // from it.
      PostCalculateCoordSystemGridlines();

      // Placing captions converts their values to pixels with the scales just computed, so this
      // pass has to come last.
      ProcessCoordSystemTitlesAndCaptions(new TextInfoProcessor(ConfigureTextLocation), graphics);
    }


    /// <summary>
    /// Picks the minor-per-major multipliers for the current mode and converts gridline counts into
    /// spacing in chart units.
    /// </summary>
    protected void PreConfigureCoordSystemGridlines()
    {
      if (_isInMultipleChartsMode)
      {
        _numOfMinorGridlinesPerMajorGridline_VertGridlines = _numOfMinorGridlinesPerMajorGridline_VertGridlines_HalfSize;
        _numOfMinorGridlinesPerMajorGridline_HorGridlines = _numOfMinorGridlinesPerMajorGridline_HorGridlines_HalfSize;
      }
      else
      {
        _numOfMinorGridlinesPerMajorGridline_VertGridlines = _numOfMinorGridlinesPerMajorGridline_VertGridlines_FullSize;
        _numOfMinorGridlinesPerMajorGridline_HorGridlines = _numOfMinorGridlinesPerMajorGridline_HorGridlines_FullSize;
      }



      // Example: X from 20 to 120 with 11 vertical gridlines gives 100 / 10 = 10 units between
      // lines.
      _minorVertGridlineSize = (_lastVertGridline_X_Coord - _firstVertGridline_X_Coord) / (_numOfVertGridlines - 1);

      // With the half-size multiplier 2 and a 10-unit gap, major lines are 20 units apart; a
      // multiplier of 1 or less makes major equal to minor.
      if (_numOfMinorGridlinesPerMajorGridline_VertGridlines > 1)
        _majorVertGridlineSize = _minorVertGridlineSize * _numOfMinorGridlinesPerMajorGridline_VertGridlines;
      else
        _majorVertGridlineSize = _minorVertGridlineSize;



      // Example: Y1 from 1000 to 7000 with 7 horizontal gridlines gives 6000 / 6 = 1000 units per
      // step.
      _minorHorGridlineSize_CoordSys1 = (_lastHorGridline_Y_Coord_CoordSys1 - _firstHorGridline_Y_Coord_CoordSys1) / (_numOfHorGridlines - 1);

      if (_numOfMinorGridlinesPerMajorGridline_HorGridlines > 1)
        _majorHorGridlineSize_CoordSys1 = _minorHorGridlineSize_CoordSys1 * _numOfMinorGridlinesPerMajorGridline_HorGridlines;
      else
        _majorHorGridlineSize_CoordSys1 = _minorHorGridlineSize_CoordSys1;

      if (_usesTwo_Y_Values)
      {
        _minorHorGridlineSize_CoordSys2 = (_lastHorGridline_Y_Coord_CoordSys2 - _firstHorGridline_Y_Coord_CoordSys2) / (_numOfHorGridlines - 1);

        if (_numOfMinorGridlinesPerMajorGridline_HorGridlines > 1)
          _majorHorGridlineSize_CoordSys2 = _minorHorGridlineSize_CoordSys2 * _numOfMinorGridlinesPerMajorGridline_HorGridlines;
        else
          _majorHorGridlineSize_CoordSys2 = _minorHorGridlineSize_CoordSys2;
      }
    }

    /// <summary>
    /// Insets the outermost gridlines from the plot edges and derives pixels-per-unit for each
    /// axis. The insets are 5 px sides and 10 px bottom in multiple-charts mode, and 10 and 20 px
    /// otherwise.
    /// </summary>
    protected virtual void PostCalculateCoordSystemGridlines()
    {
      float rightShift;
      float leftShift;
      float bottomShift;
      float topShift;
      if (this._isInMultipleChartsMode)
      {
        rightShift = 5.0F;
        bottomShift = 10.0F;
      }
      else
      {
        rightShift = 10.0F;
        bottomShift = 20.0F;
      }

      // The left and top insets reuse the right-side value, so only the bottom inset differs.
      leftShift = rightShift;
      topShift = rightShift;

      _firstVertGridlineLoc_X_Pix = _coordSystemBounds.DrawnAreaRectangle.X + rightShift;
      _lastVertGridlineLoc_X_Pix = _coordSystemBounds.DrawnAreaRectangle.Right - leftShift;
      _firstHorGridlineLoc_Y_Pix = _coordSystemBounds.DrawnAreaRectangle.Bottom - bottomShift;
      _lastHorGridlineLoc_Y_Pix = _coordSystemBounds.DrawnAreaRectangle.Top + topShift;

      // Example: plot X at 100 with width 500 in single mode puts the gridlines at 110 and 590. X
      // from 20 to 120 then gives 480 / 100 = 4.8 px per unit, about 0.208 units per pixel.
      _numOfPixelsPer_X_CoordUnit = (_lastVertGridlineLoc_X_Pix - _firstVertGridlineLoc_X_Pix) / (_lastVertGridline_X_Coord - _firstVertGridline_X_Coord);
      _numOf_X_CoordUnits_PerPixel = 1.0F / _numOfPixelsPer_X_CoordUnit;

      // The first horizontal gridline is the bottom one with the larger Y, so the numerator is
      // positive. Example: plot bottom 400 and top 50 give lines at 380 and 60, and 320 / 6000 ≈
      // 0.0533 px per Y1 unit.
      _numOfPixelsPer_Y1_CoordUnit = (_firstHorGridlineLoc_Y_Pix - _lastHorGridlineLoc_Y_Pix) / (_lastHorGridline_Y_Coord_CoordSys1 - _firstHorGridline_Y_Coord_CoordSys1);
      _numOf_Y1_CoordUnits_PerPixel = 1.0F / _numOfPixelsPer_Y1_CoordUnit;

      if (_usesTwo_Y_Values)
      {
        _numOfPixelsPer_Y2_CoordUnit = (_firstHorGridlineLoc_Y_Pix - _lastHorGridlineLoc_Y_Pix) / (_lastHorGridline_Y_Coord_CoordSys2 - _firstHorGridline_Y_Coord_CoordSys2);
        _numOf_Y2_CoordUnits_PerPixel = 1.0F / _numOfPixelsPer_Y2_CoordUnit;
      }
    }

    /// <summary>
    /// Runs the full layout only when the base reports changed dimensions. Curve creation, point
    /// refresh and legend layout are handled on every call.
    /// </summary>
    public override void ConfigureChartObjects(SpirolaGraphics graphics, int chartX, int chartY, int chartWidth, int chartHeight, bool isInMultipleChartsMode, bool isInPrintMode)
    {
      base.ConfigureChartObjects(graphics, chartX, chartY, chartWidth, chartHeight, isInMultipleChartsMode, isInPrintMode);

      if (this.ChartDimensionsChanged)
      {
        // This hook runs before the caption lists are sized and the layout is built, so a derived
        // class can still change gridline counts or axis ranges here.
        PerformAdditionalCoordSystemAdjustments();

        int i;
        // The X list only grows; entries beyond _numOfVertGridlines are left in place but never
        // processed, because processing stops at NumOf_X_CoordCaptions.
        for (i = _X_Axes_Captions.Count; i < _numOfVertGridlines; i++)
          _X_Axes_Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.X_Axes_Caption, i));

        // An axis in explicit mode has its list cleared and rebuilt at its exact count on every
        // layout. Example: min 0, max 100, step 20 gives round(5) + 1 = 6 captions.
        if (_useExplicitCaptionValues_Y1_Axes || _useExplicitCaptionValues_Y2_Axes)
        {
          int numOfCaptions;
          if (_useExplicitCaptionValues_Y1_Axes)
          {
            _Y_Axes1_Captions.Clear();
            numOfCaptions = (int)(Math.Round((_Y1_Axes_Captions_Max_Value - _Y1_Axes_Captions_Min_Value) / _Y1_Axes_Captions_Step)) + 1;
          }
          else
          {
            // The axis not in explicit mode keeps the default count, one caption per horizontal
            // gridline.
            numOfCaptions = _numOfHorGridlines;
          }
          for (i = _Y_Axes1_Captions.Count; i < numOfCaptions; i++)
          {
            _Y_Axes1_Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes1_Caption, i));
          }

          if (_useExplicitCaptionValues_Y2_Axes)
          {
            _Y_Axes2_Captions.Clear();
            numOfCaptions = (int)(Math.Round((_Y2_Axes_Captions_Max_Value - _Y2_Axes_Captions_Min_Value) / _Y2_Axes_Captions_Step)) + 1;
          }
          else
          {
            numOfCaptions = _numOfHorGridlines;
          }
          for (i = _Y_Axes2_Captions.Count; i < numOfCaptions; i++)
          {
            _Y_Axes2_Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes2_Caption, i));
          }
        }
        else
        {
          // In default mode both Y lists grow in step to the gridline count; the Y2 list is filled
          // even for single-axis charts.
          for (i = _Y_Axes1_Captions.Count; i < _numOfHorGridlines; i++)
          {
            _Y_Axes1_Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes1_Caption, i));
            _Y_Axes2_Captions.Add(new TextInfo(_horizontalStringFormat, TextInfo.TextInfoType.Y_Axes2_Caption, i));
          }
        }

        ConfigureCoordSystem(graphics);
      }

      // Curves are created lazily; if the derived class leaves the array null, creation is
      // attempted again on the next call.
      if (_chartCurves == null)
        CreateChartCurves();

      if (_chartCurves != null)
      {
        for (int i = 0; i < _chartCurves.Length; i++)
        {
          Curve curve = _chartCurves[i];

          // When the data changes each curve is emptied and its points rebuilt by index.
          // ConfigureCurve then runs every time with the current marker size and line width.
          if (this.ChartDataChanged)
          {
            curve.ResetCurve();
            ConfigureChartCurvesPoints(i);
          }

          curve.ConfigureCurve(_curvePointEnclosingRectSideLen, _curvesWidth);
        }
      }

      // The legend is laid out on every call starting at the top of the legend area; the resulting
      // bottom Y is stored for drawing.
      float tempChartDescLocation_Y = _chartLegendArea_Bounds.DrawnAreaRectangle.Y;
      ConfigureCurveLegends(graphics, _chartLegendArea_Bounds.DrawnAreaRectangle.X, _chartLegendArea_Bounds.DrawnAreaRectangle.Right, ref tempChartDescLocation_Y);
    }


    /// <summary>
    /// Paint order sets what ends up on top. It is the grid and axis text, then the derived hook,
    /// then the unselected curves, then the selected curve, then the legend area, then the final
    /// hook.
    /// </summary>
    protected sealed override void DrawChart_Virtual(SpirolaGraphics graphics)
    {
      // The blue chart outline is drawn only on screen, never in print mode.
      if (!_isInPrintMode)
        graphics.DrawRectangle(Pens.Blue, this.ChartX, this.ChartY, this.ChartWidth, this.ChartHeight);

      DrawCoordinateSystem(graphics);

      DrawChartDetailsAfterCoordSystemIsDrawn(graphics);

      if (_chartCurves != null)
      {
        // When no whole curve is selected, the curve owning a selected point counts as selected,
        // so that curve is also drawn on top.
        Curve selectedCurve = _chartManager.GetSelectedCurve();

        if (selectedCurve == null)
        {
          Curve.CurvePoint selectedCurvePoint = _chartManager.GetSelectedCurvePoint();
          if (selectedCurvePoint != null)
            selectedCurve = selectedCurvePoint.PointsCurve;
        }

        for (int i = 0; i < _chartCurves.Length; i++)
        {
          Curve curve = _chartCurves[i];

          if (!this.CurveIsVisible(i))
            continue;

          // The selected curve is skipped here and drawn after the loop so it lies above the
          // others.
          if (curve != selectedCurve)
            curve.DrawCurve(graphics);
        }

        // The selection comes from the charts manager and may belong to another chart, so it is
        // drawn only if it is this chart's curve.
        if (
          (selectedCurve != null) &&
          (selectedCurve.CurveCoordSystemChart == this)
          )
        {
          selectedCurve.DrawCurve(graphics);
        }
      }

      DrawChartDescriptionObjects(graphics);

      DrawChartDetailsAfterCurvesAreDrawn(graphics);
    }


    /// <summary>
    /// Full legends and descriptions appear when printing or when the chart is shown alone;
    /// multiple charts on screen get only the small legend strip.
    /// </summary>
    protected virtual bool ChartDescriptionObjectsShouldBeDrawn
    {
      get
      {
        return _isInPrintMode || !_isInMultipleChartsMode;
      }
    }

    /// <summary>
    /// Draws the legends and then any derived description text below them, passing a running Y so
    /// each part starts where the previous one ended.
    /// </summary>
    protected void DrawChartDescriptionObjects(SpirolaGraphics graphics)
    {
      float tempChartDescLocation_Y = _chartLegendArea_Bounds.DrawnAreaRectangle.Y;

      if (this.ChartDescriptionObjectsShouldBeDrawn)
      {
        float prevY = tempChartDescLocation_Y;

        DrawCurveLegends(graphics);

        tempChartDescLocation_Y = _chartLegendsBottomLocation_Y;

        // A 10 px gap before the description text is added only when the legends actually moved Y
        // down.
        if (prevY < tempChartDescLocation_Y)
        {
          tempChartDescLocation_Y += 10;
          prevY = tempChartDescLocation_Y;
        }

        DrawChartDescrObjectsAfterCurveLegendsDrawn(graphics, _chartLegendArea_Bounds.DrawnAreaRectangle.X, _chartLegendArea_Bounds.DrawnAreaRectangle.Right, ref tempChartDescLocation_Y);
      }
      else
      {
        DrawLinkToCurveLegends(graphics, _chartLegendArea_Bounds.DrawnAreaRectangle.X, _chartLegendArea_Bounds.DrawnAreaRectangle.Right, ref tempChartDescLocation_Y);
      }
    }

    protected void DrawLinkToCurveLegends(SpirolaGraphics graphics, float leftMostX_OnPanel, float rightMostX_OnPanel, ref float locationOnPanel_Y)
    {

    }

    /// <summary>
    /// Flows legends left to right in rows and wraps to a new row when one would pass
    /// rightMostX_OnPanel. It advances locationOnPanel_Y, stores the final bottom Y, and returns
    /// early with nothing stored when there are no curves.
    /// </summary>
    protected void ConfigureCurveLegends(SpirolaGraphics graphics, float leftMostX_OnPanel, float rightMostX_OnPanel, ref float locationOnPanel_Y)
    {
      if (_chartCurves == null)
        return;

      if (this.ChartDescriptionObjectsShouldBeDrawn)
      {
        int curveXSpace = 3;  // X padding of the space reserved to the left of a curve section in a legend

        // Counts legends placed, skipping curves without a legend; the first placed legend sets
        // the row height used for every wrap.
        int curvesInGroupCount = 0;
        float curXPos = leftMostX_OnPanel;
        float textHeight = 0;
        float halfOfTextHeight = 0;

        for (int i = 0; i < _chartCurves.Length; i++)
        {
          Curve curve = _chartCurves[i];

          Curve.CurveLegend curveLegend = curve.Legend;

          if (curve.Legend == null)
            continue;

          // Measured with a 1000 px maximum width using the current legend font.
          SizeF textSize = graphics.MeasureString(curveLegend.LegendText, _coordSystemChartFonts.LegendFont.FontOfFontInfo, 1000);

          if (curvesInGroupCount == 0)
          {
            textHeight = textSize.Height;
            halfOfTextHeight = 0.5F * textHeight;
          }

          // Curves drawn with lines get the fixed legend line length; point-only curves get the
          // big marker size rounded up, 8 px.
          if ((curve.CurveDrawOptions & Curve.CurveOptions.DrawCurveLines) == Curve.CurveOptions.DrawCurveLines)
            curveLegend.CurveSectionLength = Curve.CurveLegend.CurveLineLength;
          else
            curveLegend.CurveSectionLength = (int)Math.Ceiling(CurvePointEnclosingRectSideLen_BigChart);

          // At most two tries: the current row, then one wrap to a fresh row. After the second try
          // the legend is kept even if it is still too wide.
          for (int ind = 0; ; ind++)
          {
            curveLegend.UpperMost_Y = locationOnPanel_Y;
            curveLegend.LowerMost_Y = curveLegend.UpperMost_Y + Curve.CurveLegend.LegendsPadding.Top + Curve.CurveLegend.LegendsPadding.Bottom + textSize.Height;
            curveLegend.LeftMost_X = curXPos;
            // RightMost_X is derived from the legend's Text_Left, so LeftMost_X and
            // CurveSectionLength must already be set. Example: with a row edge at 500, a legend
            // spanning 420 to 530 moves down one row height and restarts at the left edge.
            curveLegend.RightMost_X = curveLegend.Text_Left + textSize.Width + Curve.CurveLegend.LegendsPadding.Right;

            // If legend doesn't fit within this "line", then write it on the next line
            if (curveLegend.RightMost_X > rightMostX_OnPanel)
            {
              locationOnPanel_Y += textHeight;
              curXPos = leftMostX_OnPanel;
            }
            else
              break;  // Legend fits on this line. Exit loop

            if (ind >= 1)
              break;
          }

          // The next legend starts 3 px after this one's right edge.
          curXPos = curveLegend.RightMost_X + curveXSpace;
          curvesInGroupCount++;
        }

        // Adds the height of the last row, so the stored bottom lies below it; with no legends the
        // Y stays where it began.
        if (curvesInGroupCount > 0)
        {
          locationOnPanel_Y += textHeight;
        }
      }
      else
      {

      }

      _chartLegendsBottomLocation_Y = locationOnPanel_Y;
    }

    /// <summary>
    /// Draws each legend at the positions ConfigureCurveLegends computed, so it must run after that
    /// method on the same layout.
    /// </summary>
    protected void DrawCurveLegends(SpirolaGraphics graphics)
    {
      if (_chartCurves == null)
        return;

      for (int i = 0; i < _chartCurves.Length; i++)
      {
        Curve curve = _chartCurves[i];
        Curve.CurveLegend curveLegend = curve.Legend;

        if (curve.Legend == null)
          continue;

        int curveLeft_X = curveLegend.CurveSection_Left;
        // The shift halves the sample length; with an 8 px section the point marker is centered 4
        // px in.
        float curve_MiddleX = curveLeft_X + (curveLegend.CurveSectionLength >> 1);

        // Vertical center of the legend's content area, between its top and bottom paddings.
        float curve_MiddleY = 0.5F * (curveLegend.UpperMost_Y + Curve.CurveLegend.LegendsPadding.Top +
          (curveLegend.LowerMost_Y - Curve.CurveLegend.LegendsPadding.Bottom));

        // Draw the curve legend
        if ((curve.CurveDrawOptions & Curve.CurveOptions.DrawCurveLines) == Curve.CurveOptions.DrawCurveLines)
        {
          // Sets the curve's own pen width before drawing the legend line, so the pen keeps that
          // width afterwards.
          curve.CurvePen.Width = curve.CurveWidth;
          graphics.DrawLine(curve.CurvePen, curveLeft_X, curve_MiddleY, curveLeft_X + curveLegend.CurveSectionLength, curve_MiddleY);
        }

        if ((curve.CurveDrawOptions & Curve.CurveOptions.DrawCurvePoints) == Curve.CurveOptions.DrawCurvePoints)
          curve.DrawCurvePointOnLegend(graphics, curve_MiddleX, curve_MiddleY);

        // Draw the legend using its x and y coord.

        graphics.DrawString(curveLegend.LegendText, _coordSystemChartFonts.LegendFont.FontOfFontInfo, _coordSystemChartFonts.LegendFont.BrushOfFontInfo,
            curveLegend.Text_Left,
            curveLegend.Text_Top
        );
      }
    }

    /// <summary>
    /// Hook for derived charts to draw extra text under the legends; it must advance
    /// locationOnPanel_Y past whatever it draws.
    /// </summary>
    protected virtual void DrawChartDescrObjectsAfterCurveLegendsDrawn(SpirolaGraphics graphics, float leftMostLocationOnPanel_X, float rightMostLocationOnPanel_X, ref float locationOnPanel_Y)
    {

    }

    /// <summary>
    /// Draws each description line with a filled round bullet and wraps the text to the available
    /// width, moving locationOnPanel_Y down past the last line. It returns immediately when there
    /// are no lines.
    /// </summary>
    protected void DrawBulletedTextLinesOnChartDescrObjectsArea(ChartDescriptionTextLines chartDescriptionTextLines, SpirolaGraphics graphics, float leftMostLocationOnPanel_X, float rightMostLocationOnPanel_X, ref float locationOnPanel_Y)
    {
      int numOfLines = chartDescriptionTextLines.NumberOfTextLines;

      if (numOfLines == 0)
        return;

      int lineSpacing = 2;

      int bulletLen = 8;

      // The row height comes from the first line only and sets the bullet size and bullet offset
      // for every entry.
      SizeF fontSize = graphics.MeasureString(chartDescriptionTextLines.GetTextLineAt(0), chartDescriptionTextLines.GetTextLineFontInfoAt(0).FontOfFontInfo, 10000);

      int lineHeight = (int)fontSize.Height;

      // Keeps the bullet smaller than a row. Example: a 7 px row shrinks the 8 px bullet to 6 px.
      if (!(bulletLen < lineHeight))
        bulletLen = lineHeight - 1;

      int bullletLocation_X = (int)(leftMostLocationOnPanel_X + 3);
      int bullletLocation_Y;

      int textLocation_X = bullletLocation_X + bulletLen + 3;
      // Text wraps at the right edge; the 10000 height leaves the vertical extent unbounded.
      SizeF drawnAreaForText = new SizeF(rightMostLocationOnPanel_X - textLocation_X, 10000);
      RectangleF textLocation = new RectangleF(textLocation_X, locationOnPanel_Y, drawnAreaForText.Width, drawnAreaForText.Height);

      for (int i = 0; i < numOfLines; i++)
      {
        string textLine = chartDescriptionTextLines.GetTextLineAt(i);
        FontInfo fontInfo = chartDescriptionTextLines.GetTextLineFontInfoAt(i);

        // Measured with wrapping, so an entry that breaks onto several lines advances Y by its
        // full height.
        SizeF fontSize_1 = graphics.MeasureString(textLine, fontInfo.FontOfFontInfo, drawnAreaForText);

        // The bullet is centered in the first row of the entry. Example: a 14 px row and an 8 px
        // bullet give an offset of 3 px.
        bullletLocation_Y = (int)(locationOnPanel_Y + ((lineHeight - bulletLen) >> 1));
        graphics.FillEllipse(fontInfo.BrushOfFontInfo, bullletLocation_X, bullletLocation_Y, bulletLen, bulletLen);

        graphics.DrawString(textLine, fontInfo.FontOfFontInfo, fontInfo.BrushOfFontInfo, textLocation);

        // Each entry adds its measured height plus 2 px spacing, and the text rectangle follows
        // the new Y.
        locationOnPanel_Y += fontSize_1.Height + lineSpacing;
        textLocation.Y = locationOnPanel_Y;
      }
    }


    protected float CurvePointEnclosingRectSideLen { get { return _curvePointEnclosingRectSideLen; } }
    protected float CurvesWidth { get { return _curvesWidth; } }

    public bool IsInMultipleChartsMode { get { return _isInMultipleChartsMode; } }

    /// <summary>
    /// A delegate with this shape lets one traversal of all titles and captions serve the
    /// measuring, placing and drawing passes.
    /// </summary>
    protected delegate void TextInfoProcessor(TextInfo textInfo, SpirolaGraphics graphics, FontInfo fontInfo);

    /// <summary>
    /// The end index is inclusive; callers pass count minus one, so a count of zero processes
    /// nothing.
    /// </summary>
    protected void ProcessTextInfos(List<TextInfo> textInfos, int startInd, int endInd, TextInfoProcessor textInfoProcessor, SpirolaGraphics graphics, FontInfo fontInfo)
    {
      for (int i = startInd; i <= endInd; i++)
      {
        textInfoProcessor(textInfos[i], graphics, fontInfo);
      }
    }

    /// <summary>
    /// Applies one processor to the chart title, the axis titles and each caption in a fixed order,
    /// using the matching current font for each.
    /// </summary>
    protected void ProcessCoordSystemTitlesAndCaptions(TextInfoProcessor textInfoProcessor, SpirolaGraphics graphics)
    {
      // Delegate equality compares target and method, so a fresh delegate to
      // ConfigureTextAndTextSize on this instance matches. Resetting to -1 lets the first measured
      // width replace it.
      if (textInfoProcessor == new TextInfoProcessor(ConfigureTextAndTextSize))
      {
        _X_Axes_CaptionsMaxWidth = -1;
        _Y_Axes1_CaptionsMaxWidth = -1;
        _Y_Axes2_CaptionsMaxWidth = -1;
      }

      textInfoProcessor(_chartTitle, graphics, _coordSystemChartFonts.TitleFont);
      textInfoProcessor(_X_Axes_Title, graphics, _coordSystemChartFonts.X_Axes_TitleFont);
      textInfoProcessor(_Y_Axes1_Title, graphics, _coordSystemChartFonts.Y_Axes1_TitleFont);

      // Caption counts come from the NumOf properties, which also keep indices within the lists
      // built in ConfigureChartObjects.
      ProcessTextInfos(_X_Axes_Captions, 0, this.NumOf_X_CoordCaptions - 1, textInfoProcessor, graphics, _coordSystemChartFonts.X_Axes_CaptionsFont);
      ProcessTextInfos(_Y_Axes1_Captions, 0, this.NumOf_Y1_CoordCaptions - 1, textInfoProcessor, graphics, _coordSystemChartFonts.Y_Axes1_CaptionsFont);

      if (_usesTwo_Y_Values)
      {
        // Only the drawing pass skips the Y2 title and captions when the title is hidden;
        // measuring and placing still run, so the layout is unchanged.
        if ((textInfoProcessor != new TextInfoProcessor(DrawText)) || (!_Y_Axes2_Title_IsHidden)) // This is an efficiency part. We don't need to draw the title...
        {
          textInfoProcessor(_Y_Axes2_Title, graphics, _coordSystemChartFonts.Y_Axes2_TitleFont);
          ProcessTextInfos(_Y_Axes2_Captions, 0, this.NumOf_Y2_CoordCaptions - 1, textInfoProcessor, graphics, _coordSystemChartFonts.Y_Axes2_CaptionsFont);
        }
      }
    }

    /// <summary>
    /// Puts one Y axis into explicit caption mode; the caption list is rebuilt to the new count
    /// only on the next layout after the dimensions change.
    /// </summary>
    protected void SetExplicit_Y_Coord_Caption_Min_Max_Values(bool is_Y1_Coord, float y_Axes_Captions_Min_Value, float y_Axes_Captions_Max_Value, float y_Axes_Captions_Step)
    {
      if (is_Y1_Coord)
      {
        _useExplicitCaptionValues_Y1_Axes = true;
        _Y1_Axes_Captions_Min_Value = y_Axes_Captions_Min_Value;
        _Y1_Axes_Captions_Max_Value = y_Axes_Captions_Max_Value;
        _Y1_Axes_Captions_Step = y_Axes_Captions_Step;
      }
      else
      {
        _useExplicitCaptionValues_Y2_Axes = true;
        _Y2_Axes_Captions_Min_Value = y_Axes_Captions_Min_Value;
        _Y2_Axes_Captions_Max_Value = y_Axes_Captions_Max_Value;
        _Y2_Axes_Captions_Step = y_Axes_Captions_Step;
      }
    }

    /// <summary>
    /// Computes a caption's numeric value and display text from its axis, index and step; text
    /// types that are not captions are left untouched.
    /// </summary>
    protected virtual void ConfigureXYAxesCaptionText(TextInfo textInfo)
    {
      List<TextInfo> textInfos = null;
      float firstCoordValueInAxes;
      float minorCoordSize;
      int rounding;

      if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption)
      {
        textInfos = _X_Axes_Captions;
        rounding = this._X_Axes_NumOfFractionalDigits;
        firstCoordValueInAxes = _firstVertGridline_X_Coord;
        minorCoordSize = _minorVertGridlineSize;
      }
      else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Caption)
      {
        textInfos = _Y_Axes1_Captions;
        rounding = this._Y1_Axes_Title_NumOfFractionalDigits;
        if (_useExplicitCaptionValues_Y1_Axes)
        {
          firstCoordValueInAxes = _Y1_Axes_Captions_Min_Value;
          minorCoordSize = _Y1_Axes_Captions_Step;
        }
        else
        {
          firstCoordValueInAxes = _firstHorGridline_Y_Coord_CoordSys1;
          minorCoordSize = _minorHorGridlineSize_CoordSys1;
        }
      }
      else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Caption)
      {
        textInfos = _Y_Axes2_Captions;
        rounding = this._Y2_Axes_Title_NumOfFractionalDigits;
        if (_useExplicitCaptionValues_Y2_Axes)
        {
          firstCoordValueInAxes = _Y2_Axes_Captions_Min_Value;
          minorCoordSize = _Y2_Axes_Captions_Step;
        }
        else
        {
          firstCoordValueInAxes = _firstHorGridline_Y_Coord_CoordSys2;
          minorCoordSize = _minorHorGridlineSize_CoordSys2;
        }
      }
      else
        return;

      // Index 0 gets the first value and later captions add one step to the previous caption's
      // value, so the previous entry must already be computed in this pass. Example: explicit 0
      // with step 20 gives 0, 20, 40 and so on.
      textInfo.NumericValue = textInfo.TextInfoInd == 0 ? firstCoordValueInAxes : textInfos[textInfo.TextInfoInd - 1].NumericValue + minorCoordSize;
      // Rounding affects only the displayed text; NumericValue stays unrounded and is what places
      // the caption on its gridline.
      textInfo.Text = FormatXYCoordAxesCaption((float)Math.Round(textInfo.NumericValue, rounding), textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption, textInfo.TextType != TextInfo.TextInfoType.Y_Axes2_Caption);
    }

    /// <summary>
    /// Measuring pass: captions first get their text, then every text is measured, and caption
    /// widths update the per-axis maximum.
    /// </summary>
    protected void ConfigureTextAndTextSize(TextInfo textInfo, SpirolaGraphics graphics, FontInfo fontInfo)
    {
      bool isChartCaption = false;

      if ((textInfo.TextType & TextInfo.TextInfoType.IsChartCaption) == TextInfo.TextInfoType.IsChartCaption)
      {
        ConfigureXYAxesCaptionText(textInfo);
        isChartCaption = true;
      }

      // The 10000 px width avoids wrapping, and the text's own format makes the Y titles measure
      // vertically.
      SizeF textSize = graphics.MeasureString(textInfo.Text, fontInfo.FontOfFontInfo, 10000, textInfo.TextFormat);

      textInfo.TextWidth = textSize.Width;
      textInfo.TextHeight = textSize.Height;

      if (isChartCaption)
      {
        if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption)
        {
          if (textInfo.TextWidth > _X_Axes_CaptionsMaxWidth)
            _X_Axes_CaptionsMaxWidth = textInfo.TextWidth;
        }
        else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Caption)
        {
          if (textInfo.TextWidth > _Y_Axes1_CaptionsMaxWidth)
            _Y_Axes1_CaptionsMaxWidth = textInfo.TextWidth;
        }
        else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Caption)
        {
          if (textInfo.TextWidth > _Y_Axes2_CaptionsMaxWidth)
            _Y_Axes2_CaptionsMaxWidth = textInfo.TextWidth;
        }
      }
    }

    /// <summary>
    /// Placing pass: titles are centered in their bounding rectangles, X captions are centered
    /// under their gridline, and Y captions are right-aligned and centered on their gridline.
    /// </summary>
    protected void ConfigureTextLocation(TextInfo textInfo, SpirolaGraphics graphics, FontInfo fontInfo)
    {
      if ((textInfo.TextType & TextInfo.TextInfoType.IsChartTitle) == TextInfo.TextInfoType.IsChartTitle)
      {
        ChartObjectBoundingRect objBoundRect;
        bool isTopAligned = false;

        if (textInfo.TextType == TextInfo.TextInfoType.IsChartTitle)
          objBoundRect = _chartTitle_Bounds;
        else if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Title)
          objBoundRect = _X_Axes_Title_Bounds;
        else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Title)
        {
          objBoundRect = _Y_Axes1_Title_Bounds;
          isTopAligned = _Y_Axes1_Title_IsTopAligned;
        }
        else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Title)
        {
          objBoundRect = _Y_Axes2_Title_Bounds;
          isTopAligned = _Y_Axes2_Title_IsTopAligned;
        }
        else if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes2_Caption)
          objBoundRect = _Y_Axes2_Captions_Bounds;
        else
          return;

        // Horizontal centering with an integer halving. Example: a 300 px area and a 101 px text
        // give (int)199 >> 1 = 99.
        textInfo.TextLocationX = objBoundRect.DrawnAreaRectangle.X + ((int)(objBoundRect.DrawnAreaRectangle.Width - textInfo.TextWidth) >> 1);

        if (isTopAligned)
          textInfo.TextLocationY = objBoundRect.DrawnAreaRectangle.Y;
        else
          textInfo.TextLocationY = objBoundRect.DrawnAreaRectangle.Y + ((int)(objBoundRect.DrawnAreaRectangle.Height - textInfo.TextHeight) >> 1);
      }
      else if ((textInfo.TextType & TextInfo.TextInfoType.IsChartCaption) == TextInfo.TextInfoType.IsChartCaption)
      {
        float location;

        // Positions default to zero before the specific caption type is handled.
        textInfo.TextLocationX = 0;
        textInfo.TextLocationY = 0;

        if (textInfo.TextType == TextInfo.TextInfoType.X_Axes_Caption)
        {
          // The caption's unrounded value gives the pixel of its gridline, and the text is
          // centered on that pixel.
          ConvertFrom_X_CoordinateToLocation(textInfo.NumericValue, out location);

          textInfo.TextLocationX = location - ((int)textInfo.TextWidth >> 1);
          textInfo.TextLocationY = _X_Axes_Captions_Bounds.DrawnAreaRectangle.Y + ((int)(_X_Axes_Captions_Bounds.DrawnAreaRectangle.Height - textInfo.TextHeight) >> 1);
        }
        else
        {
          bool isFirstCoordSys;

          if (textInfo.TextType == TextInfo.TextInfoType.Y_Axes1_Caption)
          {
            isFirstCoordSys = true;
            // Right-aligned against the widest caption of its axis. Example: a max width of 40 and
            // a text of 25 start the text 15 px in.
            textInfo.TextLocationX = _Y_Axes1_Captions_Bounds.DrawnAreaRectangle.X + (_Y_Axes1_CaptionsMaxWidth - textInfo.TextWidth);
          }
          else
          {
            isFirstCoordSys = false;
            textInfo.TextLocationX = _Y_Axes2_Captions_Bounds.DrawnAreaRectangle.X + (_Y_Axes2_CaptionsMaxWidth - textInfo.TextWidth);
          }

          ConvertFrom_Y_CoordinateToLocation(isFirstCoordSys, textInfo.NumericValue, out location);

          // Half the text height above the gridline centers the caption vertically on it.
          textInfo.TextLocationY = location - ((int)textInfo.TextHeight >> 1);
        }
      }
    }

    protected void DrawText(TextInfo textInfo, SpirolaGraphics graphics, FontInfo fontInfo)
    {
      // Draws at the location computed in the placing pass, using the text's own format so Y
      // titles stay vertical.
      graphics.DrawString(textInfo.Text, fontInfo.FontOfFontInfo, fontInfo.BrushOfFontInfo, textInfo.TextLocationX, textInfo.TextLocationY, textInfo.TextFormat);
    }

    /// <summary>
    /// Tests against the outermost gridlines with 1 px tolerance. The Y test is flipped because the
    /// first horizontal gridline is the bottom one.
    /// </summary>
    public virtual bool IsPointOnChartPanelWithinCoordSystemBounds(float locationOnPanel_X, float locationOnPanel_Y)
    {
      return (locationOnPanel_X >= _firstVertGridlineLoc_X_Pix - 1) && (locationOnPanel_X <= _lastVertGridlineLoc_X_Pix + 1) &&
             (locationOnPanel_Y <= _firstHorGridlineLoc_Y_Pix + 1) && (locationOnPanel_Y >= _lastHorGridlineLoc_Y_Pix - 1);
    }

    /// <summary>
    /// Hits in the legend area return a curve legend, except on small charts which return null
    /// there. Hits in the plot return an object from the first visible curve that reports one.
    /// </summary>
    public override ChartObject SelectObjectOnChart(float X, float Y, MouseEventArgs e)
    {
      ChartObject selectableObject = null;

      if (_chartCurves == null)
        return null;

      if ((X >= _chartLegendArea_Bounds.BoundingRectangle.X) && (X <= _chartLegendArea_Bounds.BoundingRectangle.Right) &&
        (Y >= _chartLegendArea_Bounds.BoundingRectangle.Y) && (Y <= _chartLegendArea_Bounds.BoundingRectangle.Bottom)
      )
      {
        if (this.IsSmallChart)
          return null;

        foreach (Curve curve in _chartCurves)
        {
          if ((curve.Legend != null) && curve.Legend.PointIsWithinLegendArea(X, Y))
            return curve.Legend;
        }
      }
      else if (
          (X >= _coordSystemBounds.BoundingRectangle.X) && (X <= _coordSystemBounds.BoundingRectangle.Right) &&
          (Y >= _coordSystemBounds.BoundingRectangle.Y) && (Y <= _coordSystemBounds.BoundingRectangle.Bottom)
        )
      {
        foreach (Curve curve in _chartCurves)
        {
          if (!this.CurveIsVisible(curve.CurveId))
            continue;

          selectableObject = curve.FindObjectOnCurveAt(X, Y);

          Curve selectedCurve = null;
          Curve.CurvePoint selectedPoint = null;
          Curve.CurveSegment selectedSegment = null;
          Curve.CurvesGroup selectedGroup = null;

          if (selectableObject != null)
          {
            if (selectableObject is Curve.CurvePoint)
            {
              selectedPoint = selectableObject as Curve.CurvePoint;

              // A double click on a point selects the whole curve instead of the point.
              if (e.Clicks > 1)
              {
                selectedCurve = curve;
                selectableObject = selectedCurve;
              }
            }
            else if (selectableObject is Curve.CurveSegment)
            {
              selectedSegment = selectableObject as Curve.CurveSegment;

              selectedCurve = curve;
            }

            // When the selected curve belongs to a group, the group is returned and records the
            // clicked object. A single-click point leaves selectedCurve null and is returned as
            // is.
            if ((selectedCurve != null) && (selectedCurve.CurveGroup != null))
            {
              selectedGroup = selectedCurve.CurveGroup;

              selectedGroup.SelectedObjectInCurvesGroup = selectableObject;
              selectableObject = selectedGroup;
            }

            // Stops at the first curve with a hit, so earlier curves in the array win overlaps.
            break;
          }
        }
      }

      return selectableObject;
    }

    public void ConvertLocationOnPanelToChartCoordinates(bool isFirstCoordSystem, float locationOnPanel_X, float locationOnPanel_Y, out float coordinates_X, out float coordinates_Y)
    {
      // Inverse of ConvertChartCoordinatesToLocation; no range check is made here.
      coordinates_X = ConvertLocation_X_OnPanel_ToChartCoordinate(locationOnPanel_X);
      coordinates_Y = ConvertLocation_Y_OnPanel_ToChartCoordinate(isFirstCoordSystem, locationOnPanel_Y);
    }

    public float ConvertLocation_X_OnPanel_ToChartCoordinate(float location_X_OnPanel)
    {
      float numOfPixelsRightOfLeftMost_X_CoordAxes = location_X_OnPanel - _firstVertGridlineLoc_X_Pix;

      // Example: with gridlines at 110 px for X 20 and 0.208 units per pixel, panel X 206 maps to
      // 20 + 96 × 0.208 ≈ 40.
      return _firstVertGridline_X_Coord + numOfPixelsRightOfLeftMost_X_CoordAxes * _numOf_X_CoordUnits_PerPixel;
    }

    public float ConvertLocation_Y_OnPanel_ToChartCoordinate(bool isFirstCoordSystem, float location_Y_OnPanel)
    {
      float firstY;
      float numOfYPixelsPerUnit;

      // Distance is measured upward from the bottom gridline, because panel Y grows downward.
      float numOfPixelsAboveLowerMost_Y_CoordAxes = _firstHorGridlineLoc_Y_Pix - location_Y_OnPanel;

      if (isFirstCoordSystem)
      {
        firstY = _firstHorGridline_Y_Coord_CoordSys1;
        numOfYPixelsPerUnit = _numOf_Y1_CoordUnits_PerPixel;
      }
      else
      {
        firstY = _firstHorGridline_Y_Coord_CoordSys2;
        numOfYPixelsPerUnit = _numOf_Y2_CoordUnits_PerPixel;
      }

      return firstY + numOfPixelsAboveLowerMost_Y_CoordAxes * numOfYPixelsPerUnit;
    }

    public bool ConvertChartCoordinatesToLocation(bool isFirstCoordSystem, ref PointF coordinates, ref PointF locationOnPanel)
    {
      bool isOnCoordSys = true;
      float location_X;
      float location_Y;

      // Copies the converted pixels back into the caller's point, and returns whether both
      // coordinates lie in range.
      isOnCoordSys = ConvertChartCoordinatesToLocation(isFirstCoordSystem, coordinates.X, coordinates.Y, out location_X, out location_Y);

      locationOnPanel.X = location_X;
      locationOnPanel.Y = location_Y;

      return isOnCoordSys;
    }

    public bool ConvertChartCoordinatesToLocation(bool isFirstCoordSystem, float coordinates_X, float coordinates_Y, out float locationOnChart_X, out float locationOnChart_Y)
    {
      // Both outputs are always assigned; the result is false when either coordinate falls outside
      // its axis range.
      bool isOnCoordSys = true;

      if (!ConvertFrom_X_CoordinateToLocation(coordinates_X, out locationOnChart_X))
        isOnCoordSys = false;

      if (!ConvertFrom_Y_CoordinateToLocation(isFirstCoordSystem, coordinates_Y, out locationOnChart_Y))
        isOnCoordSys = false;

      return isOnCoordSys;
    }

    public bool ConvertFrom_X_CoordinateToLocation(float x_Coord, out float locationOnPanel_X)
    {
      // The pixel is computed even for out-of-range values. Example: X 40 maps to 110 + 20 × 4.8 =
      // 206.
      locationOnPanel_X = _firstVertGridlineLoc_X_Pix + (x_Coord - _firstVertGridline_X_Coord) * _numOfPixelsPer_X_CoordUnit;

      // The range check uses the overridable CoordSystemMin/Max properties, not the gridline
      // fields directly.
      return (x_Coord >= this.CoordSystemMin_X_Coord) && (x_Coord <= this.CoordSystemMax_X_Coord);
    }

    public bool ConvertFrom_Y_CoordinateToLocation(bool isFirstCoordSystem, float y_Coord, out float locationOnPanel_Y)
    {
      float firstY_Value;
      float numOfPixelsPerYCoordUnit;
      float coordSysMinYValue;
      float coordSysMaxYValue;

      if (isFirstCoordSystem)
      {
        firstY_Value = _firstHorGridline_Y_Coord_CoordSys1;
        numOfPixelsPerYCoordUnit = _numOfPixelsPer_Y1_CoordUnit;
        coordSysMinYValue = this.CoordSystemMin_Y1_Coord;
        coordSysMaxYValue = this.CoordSystemMax_Y1_Coord;
      }
      else
      {
        firstY_Value = _firstHorGridline_Y_Coord_CoordSys2;
        numOfPixelsPerYCoordUnit = _numOfPixelsPer_Y2_CoordUnit;
        coordSysMinYValue = this.CoordSystemMin_Y2_Coord;
        coordSysMaxYValue = this.CoordSystemMax_Y2_Coord;
      }

      // The subtraction flips the axis so larger values sit higher. Example: Y1 4000 maps to 380 −
      // 3000 × 0.0533 = 220.
      locationOnPanel_Y = _firstHorGridlineLoc_Y_Pix - (y_Coord - firstY_Value) * numOfPixelsPerYCoordUnit;

      return (y_Coord >= coordSysMinYValue) && (y_Coord <= coordSysMaxYValue);
    }

    /// <summary>
    /// Runs at the start of each layout, before caption lists and geometry are built.
    /// </summary>
    virtual protected void PerformAdditionalCoordSystemAdjustments()
    {
    }

    virtual protected void DrawChartDetailsAfterCoordSystemIsDrawn(SpirolaGraphics graphics)
    {
    }

    virtual protected void DrawChartDetailsAfterCurvesAreDrawn(SpirolaGraphics graphics)
    {
    }

    /// <summary>
    /// Draws the plot outline, then the vertical and horizontal gridlines, then all axis text.
    /// Horizontal gridlines always follow the Y1 system.
    /// </summary>
    private void DrawCoordinateSystem(SpirolaGraphics graphics)
    {
      graphics.DrawRectangle(_coordSystemBoundsPen, _coordSystemBounds.BoundingRectangle.X, _coordSystemBounds.BoundingRectangle.Y,
                                                    _coordSystemBounds.BoundingRectangle.Width, _coordSystemBounds.BoundingRectangle.Height);
      PointF p1; p1 = new PointF();
      PointF p2; p2 = new PointF();

      // The outer loop runs twice: i = 1 for vertical gridlines, then i = 0 for horizontal ones.
      for (int i = 1; i >= 0; i--)
      {
        float curr_X_Coord = 0;
        float curr_Y_Coord = 0;

        int maxIterations;
        int numOfMinorGridlinesPerMajorGridline;

        if (i == 1)
        {
          maxIterations = _numOfVertGridlines;
          numOfMinorGridlinesPerMajorGridline = _numOfMinorGridlinesPerMajorGridline_VertGridlines;

          // Vertical lines span the plot's full height and horizontal lines its full width; the
          // loop below sets only the varying coordinate.
          p1.Y = _coordSystemBounds.DrawnAreaRectangle.Bottom;
          p2.Y = _coordSystemBounds.DrawnAreaRectangle.Top;
        }
        else
        {
          maxIterations = _numOfHorGridlines;
          numOfMinorGridlinesPerMajorGridline = _numOfMinorGridlinesPerMajorGridline_HorGridlines;

          p1.X = _coordSystemBounds.DrawnAreaRectangle.Left;
          p2.X = _coordSystemBounds.DrawnAreaRectangle.Right;
        }

        int ind = 0;

        for (int j = 0; j < maxIterations; j++)
        {
          Pen pen;

          // With multiplier 2 the pattern is major, minor, major, minor and so on. With multiplier
          // 1 the counter equals 1 on every later line, so all lines are major.
          if ((ind == numOfMinorGridlinesPerMajorGridline) || (ind == 0))
          {
            ind = 0;
            pen = _coordSystemMajorGridlinesPen;
          }
          else
            pen = _coordSystemMinorGridlinesPen;

          if (i == 1)
          {
            if (j == 0)
              curr_X_Coord = _firstVertGridline_X_Coord;
            else
              curr_X_Coord += _minorVertGridlineSize;

            float location;
            ConvertFrom_X_CoordinateToLocation(curr_X_Coord, out location);
            p1.X = location;
            p2.X = location;
          }
          else
          {
            if (j == 0)
              curr_Y_Coord = _firstHorGridline_Y_Coord_CoordSys1;
            else
              curr_Y_Coord += _minorHorGridlineSize_CoordSys1;

            float location;
            ConvertFrom_Y_CoordinateToLocation(true, curr_Y_Coord, out location);
            p1.Y = location;
            p2.Y = location;
          }

          graphics.DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);

          ind++;
        }
      }

      // Text is drawn after the grid so captions lie over any lines they overlap.
      ProcessCoordSystemTitlesAndCaptions(new TextInfoProcessor(DrawText), graphics);
    }

    /// <summary>
    /// Clips a segment of the line y = intercept + slope·x to the axis ranges. It returns false,
    /// with outputs equal to the inputs, when the segment lies wholly outside. Otherwise it returns
    /// true with clamped endpoints.
    /// </summary>
    public bool CorrectSegmentPointsToFitWithinCoordSysBounds
    (bool isFirstCoordSystem, double intercept, double slope, float point1_X_Coord, float point1_Y_Coord, float point2_X_Coord, float point2_Y_Coord, out float point1_X_Coord_Corrected, out float point1_Y_Coord_Corrected, out float point2_X_Coord_Corrected, out float point2_Y_Coord_Corrected)
    {
      float x_svc_MinCoord = CoordSystemMin_X_Coord;
      float x_svc_MaxCoord = CoordSystemMax_X_Coord;
      float y_svc_MinCoord;
      float y_svc_MaxCoord;

      if (isFirstCoordSystem)
      {
        y_svc_MinCoord = CoordSystemMin_Y1_Coord;
        y_svc_MaxCoord = CoordSystemMax_Y1_Coord;
      }
      else
      {
        y_svc_MinCoord = this.CoordSystemMin_Y2_Coord;
        y_svc_MaxCoord = this.CoordSystemMax_Y2_Coord;
      }

      point1_X_Coord_Corrected = point1_X_Coord;
      point1_Y_Coord_Corrected = point1_Y_Coord;

      point2_X_Coord_Corrected = point2_X_Coord;
      point2_Y_Coord_Corrected = point2_Y_Coord;

      float min_Y_Coord;
      float max_Y_Coord;

      // The extreme Y values are needed because either endpoint may be the higher one.
      if (point1_Y_Coord <= point2_Y_Coord)
      {
        min_Y_Coord = point1_Y_Coord;
        max_Y_Coord = point2_Y_Coord;
      }
      else
      {
        min_Y_Coord = point2_Y_Coord;
        max_Y_Coord = point1_Y_Coord;
      }

      // The rejection test treats point1 as the left endpoint and point2 as the right one.
      if ((point1_X_Coord > x_svc_MaxCoord) || (point2_X_Coord < x_svc_MinCoord) ||
        (min_Y_Coord > y_svc_MaxCoord) || (max_Y_Coord < y_svc_MinCoord)
        )
      {
        return false;
      }
      else
      {
        // A vertical segment has no usable line equation, so only its Y values are clamped to the
        // range.
        if (Curve.CurveSegment.SegmentSlopeIsInfinitellyLarge(slope))
        {
          if (point1_Y_Coord < y_svc_MinCoord)
            point1_Y_Coord_Corrected = y_svc_MinCoord;
          else if (point1_Y_Coord > y_svc_MaxCoord)
            point1_Y_Coord_Corrected = y_svc_MaxCoord;

          if (point2_Y_Coord < y_svc_MinCoord)
            point2_Y_Coord_Corrected = y_svc_MinCoord;
          else if (point2_Y_Coord > y_svc_MaxCoord)
            point2_Y_Coord_Corrected = y_svc_MaxCoord;
        }
        else
        {
          for (int i = 0; i < 2; i++)
          {
            float curr_x_coord;
            float curr_y_coord;

            if (i == 0)
            {
              curr_x_coord = point1_X_Coord;
              curr_y_coord = point1_Y_Coord;
            }
            else
            {
              curr_x_coord = point2_X_Coord;
              curr_y_coord = point2_Y_Coord;
            }

            float corr_x_coord = curr_x_coord;

            // An endpoint already inside both ranges is left as it is. An endpoint with X in range
            // but Y out of range keeps its X, and its Y is recomputed from the line and then
            // clamped.
            if (curr_x_coord < x_svc_MinCoord)
              corr_x_coord = x_svc_MinCoord;
            else if (curr_x_coord > x_svc_MaxCoord)
              corr_x_coord = x_svc_MaxCoord;
            else if ((curr_y_coord >= y_svc_MinCoord) && (curr_y_coord <= y_svc_MaxCoord)
            )
              continue;

            // Example: ranges X 0..10 and Y 0..100 with y = 20x + 10 and an endpoint at (12, 250).
            // X clamps to 10 and y = 210 exceeds 100, so Y becomes 100 and x = (100 − 10) / 20 =
            // 4.5.
            float corr_y_coord = (float)(intercept + slope * corr_x_coord);

            if ((corr_y_coord < y_svc_MinCoord) || (corr_y_coord > y_svc_MaxCoord))
            {
              corr_y_coord = (corr_y_coord < y_svc_MinCoord) ? y_svc_MinCoord : y_svc_MaxCoord;
              corr_x_coord = (float)((corr_y_coord - intercept) / slope);
            }

            if (i == 0)
            {
              point1_X_Coord_Corrected = corr_x_coord;
              point1_Y_Coord_Corrected = corr_y_coord;
            }
            else
            {
              point2_X_Coord_Corrected = corr_x_coord;
              point2_Y_Coord_Corrected = corr_y_coord;
            }
          }
        }

        return true;
      }
    }

    /// <summary>
    /// X always has one caption per vertical gridline.
    /// </summary>
    public int NumOf_X_CoordCaptions { get { return _numOfVertGridlines; } }

    public int NumOf_Y1_CoordCaptions
    {
      get
      {
        // In explicit mode the count is the list size rebuilt during layout; otherwise it is one
        // per horizontal gridline.
        return _useExplicitCaptionValues_Y1_Axes ? _Y_Axes1_Captions.Count : _numOfHorGridlines;
      }
    }

    public int NumOf_Y2_CoordCaptions
    {
      get
      {
        // A chart with one Y axis reports zero Y2 captions, which keeps every Y2 caption pass
        // empty.
        if (_usesTwo_Y_Values)
          return _useExplicitCaptionValues_Y2_Axes ? _Y_Axes2_Captions.Count : _numOfHorGridlines;
        else
          return 0;
      }
    }

    protected string FormatXCoordAxesCaption(float xValue)
    {
      // X captions are formatted as belonging to the first coordinate system.
      return FormatXYCoordAxesCaption(xValue, true, true);
    }

    /// <summary>
    /// Builds text such as "Point: (25Years, 3013mL)" from a point at (25.4, 3012.6) with zero
    /// decimals, taking units and rounding from the axis of the point's curve.
    /// </summary>
    public virtual string GenerateCurvePointInfo(Curve.CurvePoint curvePoint)
    {
      StringBuilder pointInfo = new StringBuilder(200);
      Curve pointsCurve = curvePoint.PointsCurve;
      int y_Rounding;
      string y_Units;

      if (pointsCurve.IsCurveInFirstCoordSystem)
      {
        y_Rounding = _Y1_Axes_Title_NumOfFractionalDigits;
        y_Units = _Y1_Axes_Units;
      }
      else
      {
        y_Rounding = _Y2_Axes_Title_NumOfFractionalDigits;
        y_Units = _Y2_Axes_Units;
      }

      pointInfo.Append("Point: (");
      pointInfo.Append(Math.Round(curvePoint.Coord_X, _X_Axes_NumOfFractionalDigits));
      if (_X_Axes_Units != null)
        pointInfo.Append(_X_Axes_Units);
      pointInfo.Append(", ");
      pointInfo.Append(Math.Round(curvePoint.Coord_Y, y_Rounding));
      if (y_Units != null)
        pointInfo.Append(y_Units);
      pointInfo.Append(")");

      return pointInfo.ToString();
    }

    public virtual string GenerateCurveSegmentInfo(Curve.CurveSegment curveSegment, float locationOnChartPanel_X, float locationOnChartPanel_Y)
    {
      // The clicked pixel is converted back to chart units on the axis of the segment's curve, so
      // the reported point is where the user clicked, not a stored curve point.
      float coord_X = ConvertLocation_X_OnPanel_ToChartCoordinate(locationOnChartPanel_X);
      float coord_Y = ConvertLocation_Y_OnPanel_ToChartCoordinate(curveSegment.SegmentsCurve.IsCurveInFirstCoordSystem, locationOnChartPanel_Y);

      StringBuilder segmentInfo = new StringBuilder(200);
      int y_Rounding;
      string y_Units;
      string slopeUnits;

      if (curveSegment.SegmentsCurve.IsCurveInFirstCoordSystem)
      {
        y_Rounding = _Y1_Axes_Title_NumOfFractionalDigits;
        y_Units = _Y1_Axes_Units;
        slopeUnits = _Y1_Axes_Slope_Units;
      }
      else
      {
        y_Rounding = _Y2_Axes_Title_NumOfFractionalDigits;
        y_Units = _Y2_Axes_Units;
        slopeUnits = _Y2_Axes_Slope_Units;
      }

      segmentInfo.Append("Curve Info");
      segmentInfo.Append(Environment.NewLine);
      segmentInfo.Append("Point on curve: (");
      segmentInfo.Append(Math.Round(coord_X, _X_Axes_NumOfFractionalDigits));
      if (_X_Axes_Units != null)
        segmentInfo.Append(_X_Axes_Units);
      segmentInfo.Append(", ");
      segmentInfo.Append(Math.Round(coord_Y, y_Rounding));
      if (y_Units != null)
        segmentInfo.Append(y_Units);
      segmentInfo.Append(")");

      if (CurveSlopeShouldBeShownOnCurveLeftClicked(curveSegment.SegmentsCurve))
      {
        segmentInfo.Append(Environment.NewLine);
        segmentInfo.Append("Curve's slope: ");

        // A vertical segment reports "Infinite" instead of a number; other slopes use the Y axis
        // rounding and slope units.
        if (Curve.CurveSegment.SegmentSlopeIsInfinitellyLarge(curveSegment.SegmentSlope))
        {
          segmentInfo.Append("Infinite");
        }
        else
        {
          segmentInfo.Append(Math.Round(curveSegment.SegmentSlope, y_Rounding));
          if (slopeUnits != null)
            segmentInfo.Append(slopeUnits);
        }
      }

      return segmentInfo.ToString();
    }

    /// <summary>
    /// Derived charts can hide the slope line from the segment info text.
    /// </summary>
    protected virtual bool CurveSlopeShouldBeShownOnCurveLeftClicked(Curve curve)
    {
      return true;
    }

    /// <summary>
    /// Called from the constructor to set defaults. Overrides set titles, units, axis ranges and
    /// whether a second Y axis exists, before the caption lists are sized.
    /// </summary>
    protected virtual void InitChartProperties()
    {
      _usesTwo_Y_Values = false;

      _chartTitle.Text = "Sample Chart";
      _X_Axes_Title.Text = "X Values";
      _Y_Axes1_Title.Text = "Y1 Values";
      _Y_Axes2_Title.Text = "Y2 Values";

      _X_Axes_Units = "Years";
      _Y1_Axes_Units = "mL";
      _Y2_Axes_Units = "%";

      _Y1_Axes_Slope_Units = "mL/Year";
      _Y2_Axes_Slope_Units = "%/Year";

      _legendHeightInFullSizeMode = 100;
      _legendHeightInSmallSizeMode = 10;

      _firstVertGridline_X_Coord = 20.0F;

      _firstHorGridline_Y_Coord_CoordSys1 = 1000.0F;
      _lastHorGridline_Y_Coord_CoordSys1 = 7000.0F;

      if (_usesTwo_Y_Values)
      {
        _firstHorGridline_Y_Coord_CoordSys2 = 90.0F;
        _lastHorGridline_Y_Coord_CoordSys2 = 10.0F;
      }
    }

    /// <summary>
    /// The default formatting ignores which axis the value belongs to and uses the value's default
    /// string form.
    /// </summary>
    protected virtual string FormatXYCoordAxesCaption(float xyValue, bool isXCoordValue, bool isFirstCoordSys)
    {
      return xyValue.ToString();
    }

    /// <summary>
    /// Calls the derived factory, then numbers the curves by array index so CurveIsVisible and
    /// selection can identify them.
    /// </summary>
    protected void CreateChartCurves()
    {
      CreateChartCurves_Virtual();

      if (_chartCurves == null)
        return;

      for (int i = 0; i < _chartCurves.Length; i++)
        _chartCurves[i].CurveId = i;
    }

    /// <summary>
    /// Derived charts fill _chartCurves here; leaving it null means the chart has no curves.
    /// </summary>
    protected virtual void CreateChartCurves_Virtual()
    {
    }

    /// <summary>
    /// Called with each curve's index after that curve is reset, whenever the data changes.
    /// </summary>
    protected virtual void ConfigureChartCurvesPoints(int curveInd)
    {
    }

    /// <summary>
    /// Derived charts can hide curves by index; hidden curves are neither drawn nor selectable.
    /// </summary>
    protected virtual bool CurveIsVisible(int curveInd)
    {
      return true;
    }

    /// <summary>
    /// These ranges drive the bounds checks in the conversions and the segment clipping; overriding
    /// them changes both without moving the gridlines.
    /// </summary>
    public virtual float CoordSystemMin_X_Coord { get { return _firstVertGridline_X_Coord; } }
    public virtual float CoordSystemMax_X_Coord { get { return _lastVertGridline_X_Coord; } }
    public virtual float CoordSystemMin_Y1_Coord { get { return _firstHorGridline_Y_Coord_CoordSys1; } }
    public virtual float CoordSystemMax_Y1_Coord { get { return _lastHorGridline_Y_Coord_CoordSys1; } }
    public virtual float CoordSystemMin_Y2_Coord { get { return _firstHorGridline_Y_Coord_CoordSys2; } }
    public virtual float CoordSystemMax_Y2_Coord { get { return _lastHorGridline_Y_Coord_CoordSys2; } }

    /// <summary>
    /// The class encapsulating chart fonts.
    /// </summary>
    protected class CoordSystemChartFonts : ChartFonts
    {
      /// <summary>
      /// Owning chart, used to reach the font factory and to read whether a second Y axis exists.
      /// </summary>
      protected CoordSystemChart _coordSystemChart;

      protected FontInfo _legendFont_Small;
      protected FontInfo _legendFont_Medium;

      /// <summary>
      /// Each _Curr field points at the small or medium variant chosen by OnPrepareChartForDrawing,
      /// and the public properties return these.
      /// </summary>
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


      public CoordSystemChartFonts(CoordSystemChart coordSystemChart) : base(coordSystemChart)
      {
        // The owner is stored only after the base constructor has run, so nothing in the base
        // constructor can use it.
        _coordSystemChart = coordSystemChart;
      }

      /// <summary>
      /// Kept separate so derived font classes can restyle the Y1 title and caption fonts without
      /// redefining the rest.
      /// </summary>
      protected virtual void Initialize_Y1_Axes_TitleFonts()
      {
        _Y_Axes1_TitleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9, FontStyle.Bold);
        _Y_Axes1_TitleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 12, FontStyle.Bold);

        _Y_Axes1_CaptionsFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9, FontStyle.Regular);
        _Y_Axes1_CaptionsFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 12, FontStyle.Regular);
      }

      protected virtual void Initialize_Y2_Axes_TitleFonts()
      {
        _Y_Axes2_TitleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Red, 9, FontStyle.Bold);
        _Y_Axes2_TitleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Red, 12, FontStyle.Bold);

        _Y_Axes2_CaptionsFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Red, 9, FontStyle.Regular);
        _Y_Axes2_CaptionsFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Red, 12, FontStyle.Regular);
      }

      /// <summary>
      /// Builds both size variants of every font up front. The legend uses 8 pt in both sizes; the
      /// other texts use 9 pt when small and 12 pt when medium.
      /// </summary>
      protected override void InitializeFonts()
      {
        _legendFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Black, 8, FontStyle.Regular);
        _legendFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Black, 8, FontStyle.Regular);

        _titleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9, FontStyle.Bold);
        _titleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 12, FontStyle.Bold);

        _X_Axes_TitleFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9, FontStyle.Bold);
        _X_Axes_TitleFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 12, FontStyle.Bold);

        _X_Axes_CaptionsFont_Small = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 9, FontStyle.Regular);
        _X_Axes_CaptionsFont_Medium = new FontInfo(_coordSystemChart.ChartManager.ChartFontsFactory, Color.Green, 12, FontStyle.Regular);

        Initialize_Y1_Axes_TitleFonts();
        Initialize_Y2_Axes_TitleFonts();
      }

      protected override void OnPrepareChartForDrawing()
      {
        // Any category other than SmallFonts selects the medium set.
        if (this._fontSizeCategory == FontSizeCategory.SmallFonts)
        {
          _legendFont_Curr = _legendFont_Small;
          _titleFont_Curr = _titleFont_Small;

          _X_Axes_TitleFont_Curr = _X_Axes_TitleFont_Small;
          _X_Axes_CaptionsFont_Curr = _X_Axes_CaptionsFont_Small;

          _Y_Axes1_TitleFont_Curr = _Y_Axes1_TitleFont_Small;
          _Y_Axes1_CaptionsFont_Curr = _Y_Axes1_CaptionsFont_Small;

          // The Y2 current fonts are set only for two-axis charts; otherwise they keep their
          // previous value, and no Y2 text is processed then.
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

      public FontInfo LegendFont { get { return _legendFont_Curr; } }
      public FontInfo TitleFont { get { return _titleFont_Curr; } }
      public FontInfo X_Axes_TitleFont { get { return _X_Axes_TitleFont_Curr; } }
      public FontInfo X_Axes_CaptionsFont { get { return _X_Axes_CaptionsFont_Curr; } }
      public FontInfo Y_Axes1_TitleFont { get { return _Y_Axes1_TitleFont_Curr; } }
      public FontInfo Y_Axes1_CaptionsFont { get { return _Y_Axes1_CaptionsFont_Curr; } }
      public FontInfo Y_Axes2_TitleFont { get { return _Y_Axes2_TitleFont_Curr; } }
      public FontInfo Y_Axes2_CaptionsFont { get { return _Y_Axes2_CaptionsFont_Curr; } }
    }

    protected class ChartDescriptionTextLines
    {
      protected FontInfo _textLinesFontInfo;
      /// <summary>
      /// Lines and colors are parallel lists kept in step by AddTextLine, so one index addresses
      /// both.
      /// </summary>
      protected List<string> _textLines = new List<string>(5);
      protected List<Color> _textLineColors = new List<Color>(5);
      protected Color _defaultColor;

      public ChartDescriptionTextLines(CoordSystemChart coordSystemChart, Color defaultColor, int fontSize, FontStyle fontStyle)
      {
        _defaultColor = defaultColor;
        _textLinesFontInfo = new FontInfo(coordSystemChart.ChartManager.ChartFontsFactory, _defaultColor, fontSize, fontStyle);
      }

      public void AddTextLine(string textLine)
      {
        AddTextLine(textLine, _defaultColor);
      }

      public void AddTextLine(string textLine, Color textLineColor)
      {
        _textLines.Add(textLine);
        _textLineColors.Add(textLineColor);
      }

      public string GetTextLineAt(int index)
      {
        return _textLines[index];
      }

      public Color GetTextLineColor(int index)
      {
        return _textLineColors[index];
      }

      public int NumberOfTextLines { get { return _textLines.Count; } }

      public FontInfo GetTextLineFontInfoAt(int index)
      {
        // Every call recolors the one shared brush, so a returned FontInfo reflects only the most
        // recently requested line and must be used before the next call.
        _textLinesFontInfo.BrushOfFontInfo.Color = _textLineColors[index];
        return _textLinesFontInfo;
      }
    }

    protected class TextInfo
    {
      [Flags]
      public enum TextInfoType : uint
      {
        /// <summary>
        /// The two high bits mark the category and the low numbers tell the members apart, so a
        /// bitwise and with IsChartTitle or IsChartCaption tests the category.
        /// </summary>
        IsChartTitle = 0x80000000,
        IsChartCaption = 0x40000000,

        ChartTitle = TextInfoType.IsChartTitle + 0, // This is not pretty, but we need to be able to take the binary "and" of these values.
        X_Axes_Title = TextInfoType.IsChartTitle + 1,
        Y_Axes1_Title = TextInfoType.IsChartTitle + 2,
        Y_Axes2_Title = TextInfoType.IsChartTitle + 3,

        X_Axes_Caption = TextInfoType.IsChartCaption + 4,
        Y_Axes1_Caption = TextInfoType.IsChartCaption + 5,
        Y_Axes2_Caption = TextInfoType.IsChartCaption + 6,
      }

      protected TextInfoType _textType;
      protected string _text;
      protected float _numericValue;
      protected StringFormat _textFormat;

      protected float _textLocationX;
      protected float _textLocationY;

      protected float _textWidth;
      protected float _textHeight;

      /// <summary>
      /// Titles use index -1; only captions carry a position in their list.
      /// </summary>
      public TextInfo(StringFormat textFormat, TextInfoType textType) : this(textFormat, textType, -1) { }

      protected int _textInfoInd = -1;
      protected bool _isVertical = false;

      public TextInfo(StringFormat textFormat, TextInfoType textType, int textInfoInd)
      {
        _textFormat = textFormat;
        _isVertical = (textFormat.FormatFlags | StringFormatFlags.DirectionVertical) == StringFormatFlags.DirectionVertical ? true : false;

        _textType = textType;
        _textInfoInd = textInfoInd;
      }

      public TextInfoType TextType { get { return _textType; } }
      public int TextInfoInd { get { return _textInfoInd; } }
      public bool IsVertical { get { return _isVertical; } }
      public StringFormat TextFormat { get { return _textFormat; } }

      public string Text { get { return _text; } set { _text = value; } }

      public float TextLocationX { get { return _textLocationX; } set { _textLocationX = value; } }
      public float TextLocationY { get { return _textLocationY; } set { _textLocationY = value; } }

      public float TextWidth { get { return _textWidth; } set { _textWidth = value; } }
      public float TextHeight { get { return _textHeight; } set { _textHeight = value; } }

      /// <summary>
      /// Unrounded caption value in chart units; it places the caption on its gridline and is the
      /// base for the next caption's value.
      /// </summary>
      public float NumericValue { get { return _numericValue; } set { _numericValue = value; } }
    }
  }
}
