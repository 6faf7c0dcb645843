namespace Base_Lib.Charts
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;

  using Base_Lib.Drawing;

  /// <summary> 
  /// Summary description for Curve.
  /// </summary>
  public class Curve : ChartObject
  {
    #region Enumerations

    /// <summary> Defines the options for drawing a curve. </summary>
    /// <remarks> The Options are use together as flags. Since UInt32 is used then we have 32 bit flags 
    /// from which only 3 bits are currently used, which a a tatal of maximum 8 combinations 
    /// (we do not count the first combination which is the empty combination).   </remarks>
    [FlagsAttribute]
    public enum CurveOptions : uint
    {
      /// <summary> If this flag is set, curve is drawn as points. </summary>
      DrawCurvePoints = 0x80000000,

      /// <summary> If this flag is set,  the curve lines (the segments between the points) are drawn. </summary>
      DrawCurveLines = 0x40000000,

      /// <summary> This flag shall be used together with the two flags above, it indicates whether the points
      /// of the curve are hollow which means that the interiors of the shapes used for marking the points
      /// are not be filled. Drawing hollow points is useful when lines are also drawn. This is so since the
      /// points will then not cover the lines and the lines will run through the points.
      /// <para>NOTE: If curve lines are not also drawn, then in must leaves a "hole" in the
      /// drawing of the curve since at the points the drawing will not be smooth due to lack of lines.
      /// In such cases it is qute safe to opr out this option, because also when the flag
      /// DrawHollowPoints is set, the FillColor of the curves is still used for drawing the inner "holes" of
      /// the points if the curve has only points and not lines.</para>
      /// <para>To set an appropriate smooth look of the curve in order to indicate the curve is somewhat special,
      /// beside this flag it is also possible to set the CurveLineWidth and the CurveLineColor fields of the Curve.
      /// </para>  </summary>
      CurvePointsAreHallow = 0x20000000,

      /// <summary> Condition for drawing curve as non-hollow points and lines. </summary>
      DrawNonHallowCurvePointsAndLines = (DrawCurvePoints | DrawCurveLines),

      /// <summary> Condition for drawing curve as hollow points and line. </summary>
      DrawHallowCurvePointsAndLines = (DrawCurvePoints | DrawCurveLines | CurvePointsAreHallow),
    } // enum CurveOptions

    /// <summary> Defines the points misc status. </summary>
    /// <remarks> The Options are use together as flags. Since UInt32 is used then we have 32 bit flags 
    /// from which only 4 bits are currently used, which a a tatal of maximum 15 combinations
    /// (we do not count the first combination which is the empty combination).   </remarks>
    [FlagsAttribute]
    public enum CurvePointStatus : uint
    {
      /// <summary> If this flag is set, the curve point is considered to be selected.  </summary> 
      PointIsSelected_SET_MASK = 0x80000000,

      /// <summary> If this flag is set, the curve point is considered to be part of the curve path.
      /// <para> The meaning of this flag is that the main purpose of the curve point is to define
      /// part of the curve. The curve lines are drawn connecting consecutive points in the curve path, 
      /// there points they are considered to be part of the drawn curve.
      /// </para>
      /// <para>Tpically, a consequtive point added by a user to a curve (e.g. thru mouse clicks) is a part of
      /// the curve path, and it part of teh drawn curve, in which the points are connected with lines.</para>
      /// </summary> 
      PointIsPartOfCurvePath_SET_MASK = 0x40000000,

      /// <summary> If this flag is set, the curve point is considered to be wiuthin th bonds of the coordinate system.
      /// <para>This value is always computed when a curve is configured before it is drawn, and this check out
      /// is in order not to redraw points and segments that are out of range.</para>
      /// </summary>
      PointIsWithinCoordSysBounds_SET_MASK = 0x20000000,

      /// <summary> If this flag is set, the curve point is considered to be cross marked (X).</summary> 
      PointIsCrossMarked_SET_MASK = 0x10000000,

      /// <summary> If this flag is set, the curve point is considered to be round (O) marked.
      /// <para> The color of the round mark is taken from the Curve.CircleMarkedCurvePointColor.</para></summary> 
      PointIsCircleMarked_SET_MASK = 0x08000000,

      /// <summary> Mask for resetting the PointIsSelected. </summary> 
      PointIsSelected_RESET_MASK = 0x7FFFFFFF,

      /// <summary> Mask for resetting the PointIsPartOfCurvePath. </summary> 
      PointIsPartOfCurvePath_RESET_MASK = 0xBFFFFFFF,

      /// <summary>  Mask for resetting the PointIsWithinCoordSysBounds. </summary>
      PointIsWithinCoordSysBounds_RESET_MASK = 0xDFFFFFFF,

      /// <summary> Mask for resetting the PointIsCrossMarked. </summary> 
      PointIsCrossMarked_RESET_MASK = 0xEFFFFFFF,

      /// <summary> Mask for resetting the PointIsCircleMarked. </summary> 
      PointIsCircleMarked_RESET_MASK = 0xF7FFFFFF,

      /// <summary>  The point is considered a point in the path. When drawing curve, there are path segments connecting
      /// subsequent points of this type. </summary> 
      PartOfCurvePathPoint = PointIsPartOfCurvePath_SET_MASK | PointIsWithinCoordSysBounds_SET_MASK | 0x00000001,

      /// <summary>
      /// Bits 0x00000001 and 0x00000002 set this value apart from PartOfCurvePathPoint. It omits
      /// the path bit, so AddCurvePoint forces drawSegmentFromPrevPoint to false for such points
      /// and they never become a segment end.
      /// </summary>
      SeparateFromCurvePoint = PointIsWithinCoordSysBounds_SET_MASK | 0x00000002,


    } // enum CurvePointStatus 

    #endregion Enumerations

    #region Definition of nested classes controlling curve pen

    /// <summary> Stores in a structure the relevant properties of the Pen that is used for drawing this curve. </summary>
    public class PenStyle
    {
      #region Constructor

      /// <summary> Stores for subsequent pen color and line style creation. </summary>
      /// <param name="penColor"> Color of the pen. </param>
      /// <param name="penDashStyle"> The value of the pen dash style. </param>
      public PenStyle(Color penColor, DashStyle penDashStyle) : this(penColor, DashCap.Flat, 
          penDashStyle, -1f, null) { }

      /// <summary> Stores for subsequent pen color and line style creation. </summary>
      /// <param name="penColor"> Color of the pen. </param>
      /// <param name="penDashStyle"> The value of the pen dash style. </param>
      ///  <param name="penDashOffset"> The value of the pen dash offset if greater than 0. In no such value is
      /// provided, then this field (pen dash offset) is not used when the pen is build. </param>
      public PenStyle(Color penColor, DashStyle penDashStyle, float penDashOffset) : this(penColor, DashCap.Flat,
          penDashStyle, penDashOffset, null) { }

      /// <summary> Stores for subsequent pen color and line style creation. </summary>
      /// <param name="penColor"> Color of the pen. </param>
      /// <param name="penDashCap"> The value of the pen dash cap. </param>
      /// <param name="penDashStyle"> The value of the pen dash style. </param>
      public PenStyle(Color penColor, DashCap penDashCap, DashStyle penDashStyle) : this(penColor, penDashCap,
        penDashStyle, -1f, null) { }

      /// <summary> Stores for subsequent pen color and line style creation. </summary>
      /// <param name="penColor"> Color of the pen. </param>
      /// <param name="penDashCap"> The value of the pen dash cap. </param>
      /// <param name="penDashStyle"> The value of the pen dash style. </param>
      ///  <param name="penDashOffset"> The value of the pen dash offset if greater than 0. In no such value is
      /// provided, then this field (pen dash offset) is not used when the pen is build. </param>
      public PenStyle(Color penColor, DashCap penDashCap, DashStyle penDashStyle, float penDashOffset) :
        this(penColor, penDashCap, penDashStyle, penDashOffset, null) { }

      /// <summary> Stores for subsequent pen color and line style creation. </summary>
      /// <param name="penColor"> Color of the pen. </param>
      /// <param name="penDashCap"> The value of the pen dash cap. </param>
      /// <param name="penDashStyle"> The value of the pen dash style. </param>
      ///  <param name="penDashOffset"> The value of the pen dash offset if greater than 0. In no such value is
      /// provided, then this field (pen dash offset) is not used when the pen is build. </param>
      ///  <param name="penDashPatern"> The value of the pen dash paren. If no pattern is provided, the valuyes is null, 
      /// then the pattern used os the one defined by the Pen class. </param>
      public PenStyle(Color penColor, DashCap penDashCap, DashStyle penDashStyle, float penDashOffset, float[] penDashPatern)
      {
        // Nothing is validated here, so a null pattern or any dash style is stored unchanged.
        // CreatePen applies only the values that are set.
        this._penColor = penColor;
        this._penDashStyle = penDashStyle;
        // -1 is the sentinel for "no offset". The field keeps its initializer value of -1 in that
        // case, so CreatePen skips DashOffset. Any other negative value is stored but also
        // skipped, because CreatePen tests for >= 0.
        if (penDashOffset != -1f)
          this._penDashOffset = penDashOffset;
        // The array reference is stored, not copied. A caller that later changes the array changes
        // the pattern of every pen created afterwards.
        this._penDashPatern = penDashPatern;
        this._penDashCap = penDashCap;
      }

      /// <summary> The value of the pen dash offset. </summary>
      protected float _penDashOffset = -1f;
      #endregion Constructor

      /// <summary>
      /// Creates a new Pen objects whe the values stored inside it, inckluding color,
      /// dash style, dash offset, etc.
      /// </summary>
      /// <param name="penStyle"> The source  values from which the pen is created. </param>
      /// <returns> A new Pen that is generated from the necessary values describing the pen.</returns>
      public static Pen CreatePen(PenStyle penStyle)
      {
        // A new Pen is returned on every call, and the caller owns it and must dispose it. Curve
        // keeps the one it creates for its whole lifetime.
        Pen pen = new Pen(penStyle._penColor);
        pen.DashStyle = penStyle._penDashStyle;
        // Only offsets of zero or more are applied, so the -1 sentinel leaves the Pen default in
        // place.
        if (penStyle._penDashOffset >= 0f)
        {
          pen.DashOffset = penStyle._penDashOffset;
        }
        // A null pattern keeps the pattern implied by DashStyle. Setting DashPattern switches the
        // pen to DashStyle.Custom, so a pattern overrides the style set just above.
        if (penStyle._penDashPatern != null)
        {
          pen.DashPattern = penStyle._penDashPatern;
        }
        pen.DashCap = penStyle._penDashCap;
        return pen;
      } // CreatePen

      #region Data members

      /// <summary> The value of the pen color. </summary>
      protected Color _penColor;

      /// <summary> The value of the pen dash style. </summary>
      protected DashStyle _penDashStyle;

      /// <summary> The value of the pen dash cap. </summary>
      protected DashCap _penDashCap;

      /// <summary> The value of the pen dash paren. if no paren is provided, the valuyes is null, 
      /// then the paren used os the one defined by the Pen class. </summary>
      protected float[] _penDashPatern;
      #endregion Data members

    } // class PenStyle

    #endregion  Definition of nested classes controlling curve pen

    #region Definition of nested class CurvePoint helpiong to configure curve

    /// <summary> Stores in a structure the relevant properties of the curve points is used for drawing this curve. </summary>
    public class CurvePoint : ChartObject
    {
      #region Constructor

      /// <summary> Inits the curve point to be part of the curve. </summary>
      /// <param name="pointsCurve">The curve to which the curvePoint belongs.</param>
      /// <param name="coord_X">The X coordinate in the coordinate system of the curve to which the curvePoint belongs.</param>
      /// <param name="coord_Y">The Y coordinate in the coordinate system of the curve to which the curvePoint belongs.</param>
      public CurvePoint(Curve pointsCurve, float coord_X, float coord_Y) : 
        this(pointsCurve, coord_X, coord_Y, CurvePointStatus.PartOfCurvePathPoint, true) { } 

      /// <summary> Sets the class members for later use in curve configuration and drawing. </summary>
      /// <param name="pointsCurve">The curve to which the curvePoint belongs.</param>
      /// <param name="coord_X">The X coordinate in the coordinate system of the curve to which the curvePoint belongs.</param>
      /// <param name="coord_Y">The Y coordinate in the coordinate system of the curve to which the curvePoint belongs.</param>
      /// <param name="curvePointStatus">Specifies whether this curve belongs to the curve path, 
      /// thus part of a segment, or separate from the other curve point. In the last case, the 
      /// drawSegmentFromPrevPoint parameter is disregarded, and no segment is considering here to curvePoint.</param>
      public CurvePoint(Curve pointsCurve, float coord_X, float coord_Y, CurvePointStatus curvePointStatus) : 
        this(pointsCurve, coord_X, coord_Y, curvePointStatus, true) { } 

      /// <summary> Sets the class members for later use in curve configuration and drawing. </summary>
      /// <param name="pointsCurve">The curve to which the curvePoint belongs.</param>
      /// <param name="coord_X">The X coordinate in the coordinate system of the curve to which the curvePoint belongs.</param>
      /// <param name="coord_Y">The Y coordinate in the coordinate system of the curve to which the curvePoint belongs.</param>
      /// <param name="curvePointStatus">Specifies whether this curve belongs to the curve path, 
      /// thus part of a segment, or separate from the other curve point. In the last case, the 
      /// drawSegmentFromPrevPoint parameter is disregarded, and no segment is considering here to curvePoint.</param>
      /// <param name="drawSegmentFromPrevPoint">Draw a segment line from the previous curve point in the curve path.</param>
      public CurvePoint(Curve pointsCurve, float coord_X, float coord_Y, CurvePointStatus curvePointStatus, bool drawSegmentFromPrevPoint)
      {
        // The curve reference is required. ParentChart dereferences it without a null check.
        this._pointsCurve = pointsCurve;
        this._coord_X = coord_X;
        this._coord_Y = coord_Y;
        // The status is stored as given. The within-bounds bit in it is recomputed by
        // ConfigureCurvePoint before drawing, so the initial value of that bit does not matter
        // once the curve is configured.
        this._curvePointStatus = curvePointStatus;
        // AddCurvePoint has already cleared this flag for points that are not path points or when
        // lines are not drawn. Code that builds a CurvePoint directly must keep that rule itself.
        this._drawSegmentFromPrevPoint = drawSegmentFromPrevPoint;
      }

      #endregion Constructor

      #region Properties

      /// <summary> Gets the source object. The source is the raw data object from where this point was constructed. </summary> 
      public object SourceObject
      {
        get { return _sourceObject; }
        set { _sourceObject = value; }
      } // SourceObject

      /// <summary> Gets the registered curve to which the curve point belongs. </summary>
      /// <value> The registered curve. </value>
      public Curve PointsCurve
      {
        get
        {
          return _pointsCurve;
        }
      } // PointsCurve

      /// <summary> Gets the registered GraphicChart chart of this curvePoint's(ve curve.
      /// This property overrides the ParentChart of the base class, and defines it to be the ParentChart of the 
      /// of the Curve to which this curvePoint belongs. </summary>
      /// <value> The parent graphic chart. </value>
      public override ChartBase ParentChart
      {
        get
        {
          // This throws if the point was built with a null curve.
          return _pointsCurve.ParentChart;
        }
      } // ParentChart

      /// <summary> Gets the registered curve point's ve status. </summary>
      /// <value> The status of the curve point's. </value>
      public CurvePointStatus CurrCurvePointStatus
      {
        get
        {
          return _curvePointStatus;
        }
        set
        {
          // Callers that replace the whole status also overwrite the within-bounds and selected
          // bits. DrawCurve relies on those bits being set by ConfigureCurvePoint and
          // DrawCurvePoint.
          _curvePointStatus = value;
        }
      } // CurrCurvePointStatus

      /// <summary> Gets the color used for the outline around curve points that are selected. </summary>
      /// <value> The color  used for the central point of curve curve points that are selected. </value>
      public static Color SelectedCurvePointColor
      {
        get { return _selectedCurvePointColor; }
      }

      /// <summary> Gets or sets the X coordinate.. </summary>
      /// <value> The X coordinate. </value>
      public float Coord_X
      {
        get
        {
          return _coord_X;
        }
        set
        {
          // Changing the coordinate does not update LocationOnPanel or the segment slope.
          // ConfigureCurve must run again, and segments built on this point keep their old slope
          // and intercept.
          _coord_X = value;
        }
      } // Coord_X

      /// <summary> Gets or sets the Y coordinate. </summary>
      /// <value> The Y coordinate. </value>
      public float Coord_Y
      {
        get
        {
          return _coord_Y;
        }
        set
        {
          _coord_Y = value;
        }
      } // coord_Y

      /// <summary> Gets or sets the location on panel X coordinate. </summary>
      /// <value>The location on panel X coordinate.</value>
      public float LocationOnPanel_X
      {
        get
        {
          return _locationOnPanel_X;
        }
        set
        {
          // Panel locations are written only by ConfigureCurvePoint. Until that runs they are 0,
          // and hit testing and drawing use those zeros.
          _locationOnPanel_X = value;
        }
      } // LocationOnPanel_X

      /// <summary> Gets or sets the location on panel Y coordinate. </summary>
      /// <value>  The location on panel Y coordinate.</value>
      public float LocationOnPanel_Y
      {
        get
        {
          return _locationOnPanel_Y;
        }
        set
        {
          _locationOnPanel_Y = value;
        }
      } // LocationOnPanel_Y

      /// <summary>  Gets a value indicating whether the segment from previous point is drawn.. </summary>
      /// <value> true if to draw segment from previous point, false if not. </value>
      public bool DrawSegmentFromPrevPoint
      {
        get
        {
          return _drawSegmentFromPrevPoint;
        }
      } // DrawSegmentFromPrevPoint

      /// <summary> Gets or sets the color of the centrral point of the curve point if it is circle marked. 
      /// <para> Circlmarked points if defined as part of the CurvePointStatus.</para> </summary>
      /// <value>The color of the curve point marks.</value>
      public Color CircleMarkedCurvePointColor
      {
        get { return _circleMarkedCurvePointColor; }
        set { _circleMarkedCurvePointColor = value; }
      } // MarkedCurvePointsColor

      #endregion

      #region Data members

      /// <summary> The source object from which this point was built.
      /// This value is only used for user coding purposes and plays no role in chart code. </summary>
      protected object _sourceObject;

      /// <summary> The belonging curve. </summary>
      protected Curve _pointsCurve;

      /// <summary> The X coordinate in the coordinate system of the curve to which this curve point belongs. </summary>
      protected float _coord_X;

      /// <summary> The Y coordinate in the coordinate system of the curve to which this curve point belongs. </summary>
      protected float _coord_Y;

      /// <summary> The value of the status of the curve point. </summary>
      ///<seealso cref="Base_Lib.Charts.Curve.CurvePointStatus"/>
      protected CurvePointStatus _curvePointStatus;

      /// <summary> Specifies whether the segment from previous sgemnet is drawn, alternatively, there is a gap
      ///  betwen this point and teh previuos one. </summary>
      /// <seealso cref="DrawSegmentFromPrevPoint"/>
      protected bool _drawSegmentFromPrevPoint;

      /// <summary> The value of the Location on panel X coordinate. 
      /// <para> This value is used when a curve is drawn. </para> </summary>
      ///<seealso cref="LocationOnPanel_X"/>
      protected float _locationOnPanel_X;

      /// <summary> The value of the Location on panel Y coordinate. 
      /// <para> This value is used when a curve is drawn. </para> </summary>
      ///<seealso cref="LocationOnPanel_Y"/>
      protected float _locationOnPanel_Y;

      /// <summary> The default value of the color of he curve point when it is circle marked. 
      /// When curve points are circle marked, then the central point of the curve point is drawn in a circle, 
      /// and the color of this cicrcle is te curve point's circlkeMarkerColor. The _circleMarkedCurvePointColor
      /// denotes the default color  of the such a circle, that is it the may differs from the actual circleMarkerColor of a
      /// curve point according to the setting of the host curve.
      /// </summary>
      protected Color _circleMarkedCurvePointColor = Curve.CircleMarkedCurvePointColor;

      #endregion

    } // class CurvePoint 

    #endregion Definition of nested class CurvePoint helping to configure curve

    #region Definition of nested reference class CurveSegment helping to configure curve

    /// <summary> The CurveSegment is a segment between two CurvePoints in the curve.
    /// This segments is identified with the slope and intercept of its equation. 
    /// The segment is used when computing which we draw from the curves of the graphic chart.
    /// <para> CurveSegments on a curve are computed automatically when new objects are added to curve.</para></summary>
    public class CurveSegment : ChartObject
    {
      #region Constructor

      /// <summary> Finds the slope and the interecpt the a segment from point1 to point2, and sets them
      /// as the segment's equation description.  </summary>
      /// <param name="segmentsCurve"> The curve to which the segment belongs. </param>
      /// <param name="point1"> Tne starting point of the segment. </param>
      /// <param name="point2"> The ending point of the segment. </param>
      public CurveSegment(Curve segmentsCurve, Curve.CurvePoint point1, Curve.CurvePoint point2)
      {
        // The slope and intercept are computed once, here, from the coordinate-system values.
        // Later changes to Coord_X or Coord_Y on either point are not reflected.
        this._segmentsCurve = segmentsCurve;
        this._point1 = point1;
        this._point2 = point2;
        // An exact X difference of zero bypasses the helper and gives slope Double.MaxValue with
        // intercept 0. Near-equal X values go to the helper, which uses its own relative tolerance
        // and Single.MaxValue instead.
        if (Math.Abs(_point2.Coord_X - _point1.Coord_X) > 0)  // avoid division by zero
        {
          FindLinearSegmentInterceptAndSlope(
            _point1.Coord_X, _point1.Coord_Y, _point2.Coord_X, _point2.Coord_Y,
            out _segmentIntercept, out _segmentSlope);
        }
        else
        {
          // Double.MaxValue is well above Single.MaxValue, so SegmentSlopeIsInfinitellyLarge also
          // reports true for this case.
          _segmentSlope = Double.MaxValue;
          // keep _intercept  = 0
        }
      } // CurveSegment 

      #endregion Constructor

      #region Properties

      /// <summary> Gets the registered GraphicChart chart of this curve's curvePoint.
      /// This property overrides the ParentChart of the base class, and defines it to be the ParentChart of the 
      /// Curve of this CurvePoint. </summary>
      /// <value> The parent graphic chart. </value>
      public override ChartBase ParentChart
      {
        get
        {
          return _segmentsCurve.ParentChart;
        }
      } // ParentChart   

      /// <summary> Gets the registered curve to which the curve segment belongs. </summary>
      /// <value> The registered curve. </value>
      public Curve SegmentsCurve
      {
        get
        {
          return _segmentsCurve;
        }
      } // SegmentsCurve

      /// <summary> Gets the 1st point of this curve segment. </summary>
      public Curve.CurvePoint Point1
      {
        get { return _point1; }
      }

      /// <summary> Gets the 2nd point of this curve segment. </summary>
      public Curve.CurvePoint Point2
      {
        get { return _point2; }
      }

      /// <summary> Gets the Y-intercept of the linear straight line of this segment. </summary>
      public double SegmentIntercept
      {
        get { return _segmentIntercept; }
      }

      /// <summary> Gets the segment's slope. </summary>
      /// <value> The segment's slope. If the segment is vertical (that is, parallel to 
      /// the coordinate system Y axis) then the value of this property is set to float.MaxValue, 
      /// which means infinitely large value. In this case the segment is considered exactly on the
      /// coordinate system Y axis. </value>
      /// <remarks>We do not use Infinity float value in the case of vertical line due to some unclarity
      /// on how it's results shall be handled in computations. Thus we decided to set vaues to MaxVAlue,
      /// which us unmistakable, we think.</remarks>
      public double SegmentSlope
      {
        get { return _segmentSlope; }
      }

      /// <summary> Determines whether the segments slope is infinitely large. </summary>
      /// <param name="segmentsSlope"> The segments slope. </param>
      /// <returns>
      ///  <c>true</c> if the segments slope is infinitely large; otherwise, <c>false</c>.
      /// </returns>
      public static bool SegmentSlopeIsInfinitellyLarge(double segmentsSlope)
      {
        // Any slope at or beyond ±Single.MaxValue counts as vertical. This covers both markers
        // used in this file, Single.MaxValue and Double.MaxValue.
        return (segmentsSlope <= -Single.MaxValue ||
          segmentsSlope >= Single.MaxValue);
      }

      #endregion Properties

      #region Methods

      /// <summary> Finds the slope and intercept of the line passing throughtwo point passed, 
      /// for curve of which curveCoordType Y coordinate is linear type. </summary>
      /// <param name="point1_X">The first point X coordinate.</param>
      /// <param name="point1_Y">The first point Y coordinate.</param>
      /// <param name="point2_X">The second point X coordinate.</param>
      /// <param name="point2_Y">The second point Y coordinate.</param>
      /// <param name="segmentIntercept">The lines' Y-intercept for values from coordinate system.</param>
      /// <param name="segmentSloppe">The slope of the curve between (Xlocation1, Ylocation1) and (Xlocation2, Ylocation2). 
      /// If the line is vertical (that isparallel  to the coordinate system Y axis), the the value of the slope is MaxValue,
      /// which is interpreted in the calling code as Infinity. In this case the intercept is also returned with value MaxValue.</param>
      /// <returns> The method returns true if the line as not vertical, false if the line is vertical, which is the case when
      /// Xlocation1 == Xlocation2. </returns>
      public static bool FindLinearSegmentInterceptAndSlope(
        double point1_X, double point1_Y,
        double point2_X, double point2_Y,
        out double segmentIntercept,
        out double segmentSloppe)
      {
        // The tolerances are relative to the first point. For point1_X = 1000 the line counts as
        // vertical when the X values differ by less than 0.01. When point1_X is zero or negative
        // the right side is zero or below, so only a true difference below that can match, and for
        // negative X no difference ever does.
        double dC0;
        dC0 = Math.Abs(point1_X - point2_X);
        // When the line is not vertical, the division further down cannot be by zero unless X1 is
        // zero or negative and the difference is exactly zero. That exact-zero case is already
        // excluded by the only caller in this file.
        if (dC0 < point1_X * 0.00001) // vertical line
        {
          // Denote vertical line by setting here the slope and the intercept to infinity, float.MaxValue.
          segmentIntercept = Single.MaxValue;
          segmentSloppe = Single.MaxValue;
          return false;
        }

        dC0 = Math.Abs(point1_Y - point2_Y);
        // The horizontal test follows the same relative rule on Y. For point1_Y = 50 the line
        // counts as horizontal if |Y1 - Y2| < 0.0005, and the intercept is then Y1.
        if (dC0 < point1_Y * 0.00001) // horisontal line
        {
          segmentIntercept = point1_Y;
          segmentSloppe = 0;
        }
        else // neither vertical, nor horisontal
        {
          // Worked example: (1,2) and (3,8) give slope 6/2 = 3 and intercept 2 - 1*3 = -1, so y =
          // 3x - 1.
          segmentSloppe = (point2_Y - point1_Y) / (point2_X - point1_X);
          segmentIntercept = point1_Y - point1_X * segmentSloppe;
        }
        return true;
      } // FindLinearSegmentInterceptAndSlope


      #endregion Methods

      #region Data members

      /// <summary> The curve to which this segment belongs. </summary>
      protected Curve _segmentsCurve;

      /// <summary> The first point of this segment. </summary>
      protected Curve.CurvePoint _point1;

      /// <summary> The second point of this segment. </summary>
      protected Curve.CurvePoint _point2;

      /// <summary> The segment's intercept (the Y-intersection of the line of this segment). </summary>
      protected double _segmentIntercept = 0;   //we need this ablit when converting values from coordinate to panel view

      /// <summary> Specifies the slope of this segments. </summary>
      protected double _segmentSlope = 0;       //we need this ablit when converting values from coordinate to panel view

      #endregion Data members

    } // class CurveSegment 

    #endregion Definition of nested reference class CurveSegment helping to configure curve

    #region Definition of nested class CurveLegend helping to draw curve legend

    /// <summary> The object holding the curve legend at the specific point in the curve groups panel.
    /// <para> CurveLegend encapso;ates the data that is necessary when drawing the curve legends </para></summary>
    /// <remarks> If in the future there is a need to support legends  of arbitral size, or where the legends
    /// reouire multiple lines of text, whe should org her a with CurveLegend class providing some methods that
    /// measure the sige of the legends, and based on this heper logic, the CalculateLegendDisplayArea calculates
    /// the bounding rectangle of each legends, and rdrawing code uses those bounding rectangles to place the legends
    /// on the different points of the curves group panel.. </remarks>
    public class CurveLegend : ChartObject
    {
      #region Data members and properties for setting the padding integer spaces between curve legends texts

      /// <summary> The value of the Padding structure specifiong the spaces between the leftmost, rightmost, topmost
      /// and lowermost points of the position where all curve legends can be drawn. </summary>
      /// <value> The value of the Padding structure specifiong the spaces between the leftmost, rightmost, topmost
      /// and lowermost points of the position where all curve legends can be drawn. </value>
      public static Padding LegendsPadding
      {
        get { return _legendsPadding; }
      }

      #endregion Data members and properties for setting the padding integer spaces between curve legends texts

      #region Constructor

      /// <summary> Constructs a curve legends.</summary>
      /// <param name="curve">The curve to which this legend belongs.</param>
      /// <param name="legendText">The text, which is drawn on the lefgend</param>
      public CurveLegend(Curve curve, string legendText)
      {
        this._curve = curve;
        this._legendText = legendText;
      }
      #endregion Constructor

      #region Data members and propeties of legends

      /// <summary> The ahost curve. </summary> 
      protected Curve _curve;

      /// <summary> The legend text. </summary> 
      protected string _legendText;

      /// <summary> The length of the line display in the curve legend for the hosting curve. </summary>
      protected int _curveSectionLength;

      /// <summary> The x coordinate of the leftmost point of this legend. 
      /// The value of this field is set in the CalculateLegendsDisplayAreas of the hosting CurvesGroup. 
      /// </summary>
      protected float _leftMost_X;

      /// <summary> The x coordinate of the rightmost point of this legend. 
      /// The value of this field is set in the CalculateLegendsDisplayAreas of the hosting CurvesGroup. 
      /// </summary>
      protected float _rightMost_X;

      /// <summary> The y coordinate of the lowermost point of this legend. 
      /// The value of this field is set in the CalculateLegendsDisplayAreas of the hosting CurvesGroup. 
      /// </summary>
      protected float _lowerMost_Y;

      /// <summary> The y coordinate of the upnermost point of this legend. 
      /// The value of this field is set in the CalculateLegendsDisplayAreas of the hosting CurvesGroup. 
      /// </summary>
      protected float _upperMost_Y;

      /// <summary> Gets the registered curve.. </summary>
      /// <value> The registered curve containing this curve legend. </value>
      public Curve Curve
      {
        get { return _curve; }
      } // Curve

      /// <summary> Gets the legend text of this legend. </summary>
      /// <value> The legend text of this legend. </value>
      public string LegendText
      {
        get { return _legendText; }
      }

      /// <summary>
      /// Gets or sets the x coordinate, which is the leftmost point of this legend.
      /// </summary>
      /// <value> The x coordinate, which is the leftmost point of this legend. </value>
      public float LeftMost_X
      {
        get
        {
          return _leftMost_X;
        }
        set
        {
          _leftMost_X = value;
        }
      } // LeftMost_X

      /// <summary>
      /// Gets or sets the x coordinate, which is the rightending point of the curve segment that is shown
      /// in the legend. 
      /// </summary>
      /// <value> x coordinate of teh ending point of the curve line section shown in the legend. </value>
      public float RightMost_X
      {
        get
        {
          return _rightMost_X;
        }
        set
        {
          _rightMost_X = value;
        }
      } // RightMost_X

      /// <summary>
      /// Gets or sets the x coordinate, which is the lowermost point of this legend. 
      /// </summary>
      /// <value> x coordinate of the lowermost point of this legend. </value>
      public float LowerMost_Y
      {
        get
        {
          return _lowerMost_Y;
        }
        set
        {
          _lowerMost_Y = value;
        }
      } // LowerMost_Y

      /// <summary> Gets or sets the x coordinate of the point of the curve segment that is shown in the legend. </summary>
      /// <value> x coordinate of teh begining point of teh curve line section shown in the legend. </value>
      public float UpperMost_Y
      {
        get
        {
          return _upperMost_Y;
        }
        set
        {
          _upperMost_Y = value;
        }
      } // UpperMost_Y

      /// <summary> The default value of the start of the x coordinate where the curve section is located 
      /// within the legend.</summary>
      /// <value> The default value of the start of the x coordinate where the section of the hosting curve
      /// is located within the legend. </value>
      public int CurveSection_Left
      {
        get
        {
          // The integer cast truncates the float edge before the padding is added. With LeftMost_X
          // = 10.7 and padding 1 the result is 11.
          return (int)LeftMost_X + _legendsPadding.Left;
        }
      } // CurveSection_Left

      /// <summary> Gets the text x left.. </summary>
      /// <value> The text x left. </value>
      public int Text_Left
      {
        get
        {
          // The text starts after the padding, the drawn line length and the gap. Example: left
          // 10, padding 1, section length 20, gap 3 gives 10 + 1 + 20 + 3 = 34.
          return CurveSection_Left + _curveSectionLength + HorDistanceBetweenLineAndText;
        }
      } // Text_Left

      /// <summary> Gets the text top.. </summary>
      /// <value> The text top. </value>
      public int Text_Top
      {
        get
        {
          // Only the top padding is applied. The height of the text is not considered here.
          return (int)UpperMost_Y + _legendsPadding.Top;
        }
      } // Text_Top

      /// <summary> Gets or sets the length of the curve line of the hosting curve, which is drawn when 
      /// the curve description shall be drawn. </summary>
      /// <value> The length of the hosting curve display. </value>
      public static int CurveLineLength
      {
        get
        {
          return _curveLineLength;
        }
        set
        {
          _curveLineLength = value;
        }
      } // CurveLineLength

      /// <summary> Gets or sets the horisontal distance between the end pont of teh curve line sgment drawn in the legend 
      /// and the starting point on the teh legend text. </summary> 
      public static int HorDistanceBetweenLineAndText
      {
        get { return _horDistanceBetweenLineAndText; }
        set { _horDistanceBetweenLineAndText = value; }
      }

      /// <summary> Gets the length of the curve seqgment that is drawn in the bound of the curve legend. </summary>
      /// <value> curve section length. </value>
      public int CurveSectionLength
      {
        get
        {
          return _curveSectionLength;
        }
        set
        {
          _curveSectionLength = value;
        }
      } // CurveSectionLength

      /// <summary> Specifies if the point (X, Y) is within the bounds of this curve legend. </summary>
      /// <param name="X"> The X coordinatep. </param>
      /// <param name="Y"> The Y coordinatep. </param>
      /// <returns> true if the point is within the bounds of this legend, false if not. </returns>
      public bool PointIsWithinLegendArea(float X, float Y)
      {
        // All four bounds are inclusive. Y grows downward, so the upper bound is the smaller
        // value. If the bounds were never set, they are all 0 and only the point (0,0) matches.
        return ((X >= _leftMost_X) && (X <= RightMost_X) &&
             (Y >= _upperMost_Y) && (Y <= _lowerMost_Y));
      }

      #endregion Properties

      /// <summary>
      /// This throws when the legend was built with a null curve.
      /// </summary>
      public override ChartBase ParentChart
      {
        get { return this.Curve.ParentChart; }
      } //ParentChart

      #region Static data for displaying curve legends.

      /// <summary> The value of the Padding structure specifiong the spaces between the leftmost, rightmost, topmost
      /// and lowermost points of the position where all curve legends can be drawn, including the Curve line. </summary>
      protected static Padding _legendsPadding = new Padding(1);

      /// <summary> The length of the curve line drawn in the legend. </summary>
      protected static int _curveLineLength = 20;

      /// <summary> . The horisontal padding space inbetween the Curve segment displayed in the legend and the
      /// curve legend text.  </summary>
      protected static int _horDistanceBetweenLineAndText = 3;

      #endregion Data members
    } // class CurveLegend
    #endregion Definition of nested class CurveLegend helping to draw curve legend

    #region Definition of abstract nested class for updating the curve point graphics path

    /// <summary> This base class is used for generating paths containing a different types of usage curve points. </summary>
    public abstract class CurvePointPathGenerator
    {
      #region Constructor

      /// <summary> Prevent the class from being instantiated. 
      /// The derived subclasses do not add any additional data members over the base class. </summary>
      protected CurvePointPathGenerator() { }

      #endregion Constructor

      /// <summary> Initializes the curve point path, as defined by each subclass. </summary>
      /// <param name="curvePointPath"> The curve point path. </param>
      /// <param name="enclosingSquareLocation_X"> The curve point enclosing square location_ X. </param>
      /// <param name="enclosingSquareLocation_Y"> The curve point enclosing square location_ Y. </param>
      /// <param name="enclosingSquareSedeLen"> Length of the curve point enclosing square side. </param>
      public virtual void InitCurvePointPath(GraphicsPath curvePointPath,
        float enclosingSquareLocation_X, float enclosingSquareLocation_Y,
        float enclosingSquareSedeLen)
      {
        // The base class only clears the path, so the empty generator yields an empty path.
        // Subclasses are expected to add their shape after calling this.
        curvePointPath.Reset();
      }

      /// <summary> Gets a value indicating whether this instance of CurvePointPathGenerator is EmptyCurvePoint.</summary>
      /// <value>
      /// <c>true</c> if this instance is EmptyCurvePoint; otherwise, <c>false</c>.
      /// </value>
      public virtual bool IsEmptyCurvePoint { get { return false; } }

      /// <summary> Gets a reference to the static field containing empty curve point generator.. </summary>
      /// <value> The EmptyCurvePoint. </value>
      public static EmptyCurvePointPathGenerator EmptyCurvePointGenerator
      {
        get { return _emptyCurvePointPathGenerator; }
      } //EmptyCurvePointGenerator

      /// <summary> Gets a reference to the static field containing  curve point generator. </summary>
      /// <value> The curve point generator. </value>
      public static RoundCurvePointPathGenerator RoundCurvePointGenerator
      {
        get { return _roundCurvePointPathGenerator; }
      } //RoundCurvePointGenerator

      /// <summary> Gets a reference to the static field containing  curve point generator. </summary>
      /// <value> The curve point generator. </value>
      public static SquareCurvePointPathGenerator SquareCurvePointGenerator
      {
        get { return _squareCurvePointPathGenerator; }
      } //SquareCurvePointGenerator 

      /// <summary> Gets a reference to the static field containing  curve point generator. </summary>
      /// <value> The curve point generator. </value>
      public static TriangularCurvePointPathGenerator TriangularCurvePointGenerator
      {
        get { return _triangularCurvePointPathGenerator; }
      } //TriangularCurvePointGenerator

      /// <summary> Gets a reference to the static field containing  curve point generator. </summary>
      /// <value> The curve point generator. </value>
      public static DiamondCurvePointPathGenerator DiamondCurvePointGenerator
      {
        get { return _diamondCurvePointPathGenerator; }
      } //DiamondCurvePointGenerator

      #region Static data shared among reference variables

      /// <summary> Shared data for the meaning when no curve point is drawn. </summary>
      protected static EmptyCurvePointPathGenerator _emptyCurvePointPathGenerator = new EmptyCurvePointPathGenerator();

      /// <summary> Shared generator for round curve points. </summary>
      protected static RoundCurvePointPathGenerator _roundCurvePointPathGenerator = new RoundCurvePointPathGenerator();

      /// <summary> Shared generator for square curve points. </summary>
      protected static SquareCurvePointPathGenerator _squareCurvePointPathGenerator = new SquareCurvePointPathGenerator();

      /// <summary> Shared generator for triangular curve points. </summary>
      protected static TriangularCurvePointPathGenerator _triangularCurvePointPathGenerator = new TriangularCurvePointPathGenerator();

      /// <summary> Shared generator for diamond curve points. </summary>
      protected static DiamondCurvePointPathGenerator _diamondCurvePointPathGenerator = new DiamondCurvePointPathGenerator();

      #endregion Static data shared among reference variables

    } // class CurvePointPathGenerator
    #endregion Definition of abstract nested class for updating the curve point graphics path

    #region Definition of nested class CurvesGroup for grouping curves together

    /// <summary> Groups curves in a bookkeping structure. 
    /// When curves are drawn they can be grouped, and the curve legends are drawn beside each
    /// other for each group.
    /// The grouping of curves and subsequent drawing of the curve legends is not mandatory since 
    /// each curve has a reference to the curve group to which it belongs.</summary>
    public class CurvesGroup : ChartObject
    {
      #region Constructor

      /// <summary> Constructs a curves group  from the values passed. </summary>
      /// <param name="groupName"> The name of the group. </param>
      /// <param name="descriptionOfCurvesInGroup"> The description of the curves in this group. </param>
      public CurvesGroup(string groupName, string descriptionOfCurvesInGroup)
      {
        this._groupName = groupName;
        this._descriptionOfCurvesInGroup = descriptionOfCurvesInGroup;
      }

      #endregion Constructor

      #region Properties

      /// <summary> Gets or sets the selected object int the group. 
      /// This value is set when an object in the CurveGroup is selected.</summary>
      /// <value>The selected object in the group. </value>
      public object SelectedObjectInCurvesGroup
      {
        get
        {
          return _selectedObjectInCurvesGroup;
        }
        set
        {
          _selectedObjectInCurvesGroup = value;
        }
      } // SelectedObjectInCurvesGroup

      /// <summary> Gets or sets the description of the curves in this group.
      /// <para> The value of this field is passed as the argument of the description parameter of 
      /// the RegisterCurvesGroupsCoordinateSystem method of the ChartManager. </para>
      /// </summary>
      /// <value> The description of the curves in group. </value>
      public string DescriptionOfCurvesInGroup
      {
        get
        {
          return _descriptionOfCurvesInGroup;
        }
        set
        {
          _descriptionOfCurvesInGroup = value;
        }
      } // DescriptionOfCurvesInGroup

      #endregion Properties

      #region Methods

      /// <summary> Adds a curvw to the group. </summary>
      /// <param name="curve"> The value of the curve. </param>
      public void AddCurveToGroup(Curve curve)
      {
        // A curve belongs to at most one group by reference. Adding it to a second group re-points
        // the curve's reference but leaves it in the first group's list.
        curve._curveGroup = this;  // modify the ref param to reference to this CurvesGroup.
        _curves.Add(curve);        //  add the curve to the cureves list of this curve group
      } // AddCurveToGroup

      /// <summary> Gets the registered GraphicChart chart of this curvesGroup's(ve curve.
      /// This property overrides the ParentChart of the base class, and defines it to be the ParentChart of the 
      /// of the Curve to which this curve group belongs. </summary>
      /// <value> The parent graphic chart. </value>
      public override ChartBase ParentChart
      {
        get
        {
          // An empty group has no chart, so callers must handle null here.
          if (_curves.Count == 0) return null;
          // The chart of the first curve stands for the whole group, on the rule that all curves
          // in a group share one coordinate system.
          return _curves[0].ParentChart;
        }
      } // ParentChart

      #endregion Methods

      #region Data members

      /// <summary>The value of the SelectedObjectInCurvesGroup - inky one selected object in the group may exsist when 
      /// the user interacts with the curves of the group.</summary>
      protected object _selectedObjectInCurvesGroup;

      /// <summary> The curves that participates in this group. </summary>
      protected List<Curve> _curves = new List<Curve>(2);

      /// <summary> The curve name of the group. 
      /// Note that the name of this group is used for registering the group as specific coordinate system in owerder to describe the
      /// curves that belongs to this group and are drawn in the 
      /// It is neccesary to name each group  differently. </summary>
      protected string _groupName;

      /// <summary> My curves descriprion specifies a curve naath. </summary> 
      protected string _descriptionOfCurvesInGroup;

      #endregion Data members

    } // class CurvesGroup 

    #endregion Definition of nested class CurvesGroup for grouping curves together

    #region Constructors

    /// <summary> Constructs a curve by setting all parameter with the specified values. </summary>
    /// <param name="curveCoordSystemChart">The coordinate system chart in which is this curve is drawm.</param>
    /// <param name="isCurveInFirstCoordSystem">Specifies whether teh coordinate system of curve is the frist, left one.</param>
    /// <param name="curveDrawOptions">The options for drawing the curve, specified as Options flags.</param>
    /// <param name="penStyle">The color and the style of the line and the eventual style of the points of the curve.</param>
    ///  <param name="curveLegendText">The text written to the left of ther curve legend display 
    /// in the panel showing all legends. Based on curve options this text may not be displayed, accordingly to
    /// the CurveLegendDisplayOptions.  The name of the text can also be an empty string or null, then no text
    /// will be drawn expetsfor the legends at all. </param>
    /// <param name="curveDetailedDescription">The detailed description of the curve.  This value is not rendered
    /// in the curves legends, but can be retrieved as one of the properties of this Curve object.</param>
    /// <param name="curvePointPathGenerator">The element responsible for creeting the graphics path, which contains
    /// the graphics path for outlining the curve points when they are drawin. It is the responsibility
    /// of the user to define values appropriate for drawing curve points. The drawing functions use the lower
    /// left corner of the graphics path  as a reference point and alculate distances to the path bounding curves
    /// from it, therefore code that uses this graphics path also to describe the curve point, will have to
    /// position the point of the path accordingly into the curve points erea.  See the static constructors of
    /// this class for some good curve point graphics path. </param>
    public Curve(CoordinateSystemChart curveCoordSystemChart,
      bool isCurveInFirstCoordSystem,
      CurveOptions curveDrawOptions, PenStyle penStyle,
      string curveLegendText, string curveDetailedDescription, CurvePointPathGenerator curvePointPathGenerator)
    {
      // The curve keeps and mutates this pen on every draw, changing its width and color, so the
      // pen must not be shared with other code.
      _curvePen = PenStyle.CreatePen(penStyle);
      _curveColor = _curvePen.Color;
      _curveBrush = new SolidBrush(_curveColor);
      _curveCoordSystemChart = curveCoordSystemChart;
      _isCurveInFirstCoordSystem = isCurveInFirstCoordSystem;
      _curveDrawOptions = curveDrawOptions;
      // A null or empty legend text leaves _curveLegend null, so Legend must be null-checked.
      if (curveLegendText != null && curveLegendText != "")
      {
        this._curveLegend = new CurveLegend(this, curveLegendText);
      }
      if (curveDetailedDescription != null)
      {
        this._curveDetailedDescription = curveDetailedDescription;
      }
      // When points are not drawn, the passed generator is ignored and the empty one is used
      // instead. This keeps DrawCurve from building a path, even if the passed generator is null.
      if ((curveDrawOptions & CurveOptions.DrawCurvePoints) != CurveOptions.DrawCurvePoints)
      {
        _curvePointPathGenerator = CurvePointPathGenerator.EmptyCurvePointGenerator;
      }
      else
      {
        // When DrawCurvePoints is set, the generator must not be null, because DrawCurve
        // dereferences it.
        _curvePointPathGenerator = curvePointPathGenerator;
      }
    } // Curve

    /// <summary> Resets the curve by clearing all points and segments in the curve and deselecting it.</summary>
    public void ResetCurve()
    {
      _curveIsSelected = false;
      // Points and segments are cleared together because segments hold references to the points.
      _curvePoints.Clear();
      _curveSegments.Clear();
    } // ResetCurve

    #endregion Constructors

    #region Properties

    #region General curve properties

    /// <summary> The ID of the curve. This value could be used from the user code for various purpuses and it
    /// is not used as part of the charting. </summary>
    public int CurveId
    {
      get
      {
        return _curveId;
      }
      set
      {
        _curveId = value;
      }
    } // CurveId

    /// <summary> Gets the registered curve group, if this curve belongs to one. </summary>
    /// <value> The registered curve group. </value>
    public CurvesGroup CurveGroup
    {
      get
      {
        return _curveGroup;
      }
    } // CurveGroup

    /// <summary> Gets the curve coordinate system chart. </summary>
    /// <value> The curve coordinate system chart. </value>
    public CoordinateSystemChart CurveCoordSystemChart
    {
      get
      {
        return _curveCoordSystemChart;
      }
    } // CurveCoordSystem

    /// <summary> Gets the registered GraphicChart chart of this curve.
    /// <para> This property overrides the ParentChart of the base class, and defines it to be the registered CurveCoordSystem.</para></summary>
    /// <value> The parent graphic chart. </value>
    public override ChartBase ParentChart
    {
      get
      {
        return CurveCoordSystemChart;
      }
    } // ParentChart   

    /// <summary> Gets a value indicating whether this curve is drawn in the first, left, coordinate system. </summary>
    /// <value> true if this curve is drawn in the first coordinate system, otherwise is draw in teh second coordinate system. </value>
    public bool IsCurveInFirstCoordSystem
    {
      get
      {
        return _isCurveInFirstCoordSystem;
      }
    } // IsCurveInFirstCoordSystem

    /// <summary> Gets the the curve detailed description. </summary>
    /// <value> The curve detailed description. </value>
    public string CurveDetailedDescription
    {
      get
      {
        return _curveDetailedDescription;
      }
    } // CurveDetailedDescription

    #endregion General curve properties

    #region Curve legends

    /// <summary> Gets the CurveLegend for this curve, if a curve legend text was
    /// passed when this Curve was registered to its GraphicChart.  </summary>
    /// <value> The Curve legend. </value>
    public CurveLegend Legend
    {
      get
      {
        return _curveLegend;
      }
    } // Legend

    #endregion Curve legends

    #region Curve drawing characteristics: color, legends, options, drawing calculations,...

    /// <summary> Gets the Pen of this curve. This pen shall be used for drawing the curve. </summary>
    /// <value> The curve's pen. </value>
    public Pen CurvePen
    {
      get
      {
        return _curvePen;
      }
    } // CurvePen

    /// <summary> Gets the size of the curve point enclosing rectangle.</summary>
    /// <value> The fixed size of the curve point enclosing side (length). </value>
    public float CurvePointEnclosingRectFixedSideLen
    {
      get
      {
        return _curvePointEnclosingRectFixedSideLen;
      }
      set
      {
        _curvePointEnclosingRectFixedSideLen = value;
        // A value of zero or less only stores the sentinel. The side length already in effect is
        // kept until ConfigureCurve recomputes it.
        if (_curvePointEnclosingRectFixedSideLen > 0) // negative value, like -1, defines the value as not set
        {
          CurvePointEnclosingRectSideLen = _curvePointEnclosingRectFixedSideLen;
        }
      } // set CurvePointEnclosingRectFixedSideLen 
    } // CurvePointEnclosingRectFixedSideLen

    /// <summary> Gets the registered size of the curve point enclosing rectangle.</summary>
    /// <value> The curve point enclosing side (length). </value>
    public float CurvePointEnclosingRectSideLen
    {
      get
      {
        return _curvePointEnclosingRectSideLen;
      }
      protected set
      {
        _curvePointEnclosingRectSideLen = value;
        // The half length is truncated to an integer before the shift, so a side of 9.8 gives a
        // half of 4. This half length positions the points and sets the hit-test box.
        _curvePointEnclosingRectSideHalfLen = ((int)_curvePointEnclosingRectSideLen) >> 1;
      } // set CurvePointEnclosingRectLen 
    } // CurvePointEnclosingRectLen

    /// <summary> Gets the registered width of the curve line.</summary>
    /// <value> The fixed curve line width. </value>
    public float CurveFixedWidth
    {
      get
      {
        return _curveFixedWidth;
      }
      set
      {
        _curveFixedWidth = value;
        // The fixed width overrides the width passed to ConfigureCurve. Zero or a negative value
        // defers to that width.
        if (_curveFixedWidth > 0) // negative value, like -1, defines the value as not set
        {
          CurveWidth = _curveFixedWidth;
        }
      } // set CurveFixedWidth 
    } // CurveFixedWidth

    /// <summary> Gets the width of the curve line.</summary>
    /// <value> The curve line width. </value>
    public float CurveWidth
    {
      get
      {
        return _curveWidth;
      }
      protected set
      {
        _curveWidth = value;
      } // set CurveWidth 
    } // CurveWidth

    /// <summary> Gets the registered width factor of the curve line. 
    /// By default, is no factor is set in the client code, over the CurveRegistrationData,
    /// the factor is 1.0 and the curve width equals the panel widh.</summary>
    /// <value> The curve line width factor. </value>
    public float CurveWidthFactor
    {
      get
      {
        return _curveWidthFactor;
      }
      set
      {
        _curveWidthFactor = value;
      } // set CurveWidthFactor 
    } // CurveWidthFactor

    /// <summary> Gets the registered size factor of the curve point enclosing rectangle.</summary>
    /// <value> The curve point enclosing side (length) factor. </value>
    public float CurvePointEnclosingRectSideLenFacor
    {
      get
      {
        return _curvePointEnclosingRectSideLenFacor;
      }
      set
      {
        _curvePointEnclosingRectSideLenFacor = value;
      } // set CurvePointEnclosingRectFactor 
    } // CurvePointEnclosingRectFactor

    /// <summary> The brush used to fill the interiors of the geometrical form used to describe the curve points, 
    /// if such are drawn. </summary>
    /// <value> The brush to fill curve points with. </value>
    public Brush CurveBrush
    {
      get
      {
        return _curveBrush;
      }
    } // CurveBrush

    /// <summary> The color of the colored point contained inside a circle, as the center point of this circle. 
    /// This circle is used in order to indicate a curve with this circle center point marked with
    /// a color, specified by this value.
    /// <para>The color of the curvePoint also depends on whether the set of points contains the values 
    /// PointIsSelected, PointIsCrossMarked and PointIsCircleMarked as appropriate.</para></summary>
    /// <value> The color of curve point marks. </value>
    public static Color CircleMarkedCurvePointColor
    {
      get { return _circleMarkedCurvePointColor; }
    }

    #endregion Curve drawing characteristics: color, legends, options, drawing calculations,...

    #region Curve points and segment descripotion of the curve to be drawn

    /// <summary> Gets a value that us true when the curve is selected and such has selected point. </summary>
    /// <value> true if  this curve is selected, false if not. </value>
    public bool CurveIsSelected
    {
      get
      {
        // Selection is read from the chart manager on every call rather than from
        // _curveIsSelected. The chart and its manager must therefore be set.
        Curve selectedCurve = _curveCoordSystemChart.ChartManager.GetSelectedCurve(); 
        if (selectedCurve == null) 
          return false;
        // A curve also reports itself selected when another curve in the same group is selected,
        // so a whole group draws highlighted together.
        return ( this == selectedCurve||  
          (selectedCurve.CurveGroup != null && CurveGroup == selectedCurve.CurveGroup));
      }

    }

    #endregion Curve points and segment descripotion of the curve to be drawn

    #region Curve drawing characteristics: color, legends, options, drawing calculations,...

    /// <summary> Gets or sets the curve draw options. </summary>
    /// <value> The curve draw options. </value>
    public CurveOptions CurveDrawOptions
    {
      get
      {
        return _curveDrawOptions;
      }
      set
      {
        _curveDrawOptions = value;
      }
    } // CurveDrawOptions

    #endregion Curve properties
  
    #endregion Properties

    #region Advanced method for configuring a curve, drawing the curve

    /// <summary> Sets the curve point fields for later conversion of the values of the curvefrom exterior coordinates 
    /// to panel space. </summary> 
    /// <param name="curvePoint"> The the curve point. </param>
    protected void ConfigureCurvePoint(Curve.CurvePoint curvePoint)
    {
      float locationInPanel_X, locationInPanel_Y;

      bool pointIsWithinCoordSyst_bounds = true;
      // When a conversion fails, its out value is still stored as the panel location. The point is
      // only flagged as out of bounds, and that flag is what stops it from being drawn.
      if (!_curveCoordSystemChart.ConvertFrom_X_CoordinateToLocation(curvePoint.Coord_X, out locationInPanel_X))
      {
        pointIsWithinCoordSyst_bounds = false;
      }
      if (!_curveCoordSystemChart.ConvertFrom_Y_CoordinateToLocation(_isCurveInFirstCoordSystem, curvePoint.Coord_Y, out locationInPanel_Y))
      {
        pointIsWithinCoordSyst_bounds = false;
      }
      curvePoint.LocationOnPanel_X = locationInPanel_X;
      curvePoint.LocationOnPanel_Y = locationInPanel_Y;
      if (pointIsWithinCoordSyst_bounds)
      {
        // The within-bounds bit is the only bit touched here. Selection and mark bits are kept.
        curvePoint.CurrCurvePointStatus |= CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK;
      }
      else
      {
        curvePoint.CurrCurvePointStatus &= CurvePointStatus.PointIsWithinCoordSysBounds_RESET_MASK;
      }
    } // ConfigureCurvePoint

    #endregion Advanced method for configuring a curve, drawing the curve

    #region Methods

    /// <summary> Adds a point to the curve, connected with a segment to the previous path point where applicable.</summary>
    /// <param name="X">The X coordinate of the point.</param>
    /// <param name="Y">The Y coordinate of the point.</param>
    /// <param name="curvePointStatus">The status of the curve point.</param>
    public void AddCurvePoint(float X, float Y, CurvePointStatus curvePointStatus)
    {
      AddCurvePoint(X, Y, curvePointStatus, true, null);
    }

    /// <summary> Adds a point to the curve.</summary>
    /// <param name="X">The X coordinate of the point.</param>
    /// <param name="Y">The Y coordinate of the point.</param>
    /// <param name="curvePointStatus">The status of the curve point.</param>
    /// <param name="drawSegmentFromPrevPoint">Draw a segment line from the previous curve point in the curve path.</param>
    public void AddCurvePoint(float X, float Y, CurvePointStatus curvePointStatus, bool drawSegmentFromPrevPoint)
    {
      AddCurvePoint(X, Y, curvePointStatus, drawSegmentFromPrevPoint, null);
    }
    public void AddCurvePoint(float X, float Y, CurvePointStatus curvePointStatus, bool drawSegmentFromPrevPoint, object sourceObject)
    {
      // Segments are created only when lines are drawn and every bit of PartOfCurvePathPoint is
      // present, including the within-bounds bit and the low 0x1. A point whose within-bounds bit
      // is cleared by hand therefore never links to anything.
      if ((CurveDrawOptions & CurveOptions.DrawCurveLines) != CurveOptions.DrawCurveLines ||
         ((curvePointStatus & CurvePointStatus.PartOfCurvePathPoint) != CurvePointStatus.PartOfCurvePathPoint))
      {
        drawSegmentFromPrevPoint = false;
      }

      Curve.CurvePoint curvePoint = new Curve.CurvePoint(
        this, X, Y, curvePointStatus, drawSegmentFromPrevPoint);

      // The first point never creates a segment, because there is no earlier point to connect to.
      if (drawSegmentFromPrevPoint && _curvePoints.Count > 0) 
      {
        int i;
        bool prevPointIsPathPoints = false;
        Curve.CurvePoint prevCurvePoint = null;
        // The search runs backward past non-path points to the nearest path point. Separate points
        // placed between two path points do not break the line.
        for (i = _curvePoints.Count - 1; i >= 0; i--)
        {
          prevCurvePoint = (_curvePoints)[i];
          // This tests the current status of the earlier point. The within-bounds bit, which
          // ConfigureCurve recomputes, is ignored here.
          if ((prevCurvePoint.CurrCurvePointStatus & CurvePointStatus.PartOfCurvePathPoint &
            CurvePointStatus.PointIsWithinCoordSysBounds_RESET_MASK) ==
            (CurvePointStatus.PartOfCurvePathPoint & CurvePointStatus.PointIsWithinCoordSysBounds_RESET_MASK))
          {
            prevPointIsPathPoints = true;
            break;
          }
        }
        if (prevPointIsPathPoints)
        {
          // Segments are appended in the order points are added. FindObjectOnCurveAt depends on
          // that order also being ascending in X.
          _curveSegments.Add(
            new Curve.CurveSegment(this, prevCurvePoint, curvePoint));
        }
      }
      if (sourceObject != null)
      {
        curvePoint.SourceObject = sourceObject;
      }
      _curvePoints.Add(curvePoint);
    } // AddCurvePoint

    /// <summary> Configures the curve after all segments of tyhe curbe are registered,
    /// and before the curve drawing is called.</summary>
    public void ConfigureCurve(float curvePointEnclosingRectSideLen, float curveWidth)
    {
      
      // Update curve width accordding to the parameter passed and the CurveWidthFactor.
      if (CurveFixedWidth <= 0) // negative values i.e -1, defines the value as not set
      {
        // A factor of 1 is special-cased only to avoid the multiply. Both branches give the same
        // value.
        if (_curveWidthFactor == 1)
          _curveWidth = curveWidth;
        else
          _curveWidth = _curveWidthFactor * curveWidth;
      }
      
      // Update curve point enclosing rectangle size according to the parameter passed and 
      // CurvePointEnclosingRectSideLenFacor
      if (CurvePointEnclosingRectFixedSideLen <= 0) // negative values i.e -1, defines the value as not set
      {
        if (_curvePointEnclosingRectSideLenFacor == 1)
          CurvePointEnclosingRectSideLen = curvePointEnclosingRectSideLen;
        else
          CurvePointEnclosingRectSideLen = curvePointEnclosingRectSideLen * _curvePointEnclosingRectSideLenFacor;
      }
      // The path origin is reset before each draw pass. DrawCurve rebuilds the path at (0,0), and
      // DrawCurvePoint moves it by the difference from this stored location.
      _curvePointEnclosingRectLocation.X = 0f;
      _curvePointEnclosingRectLocation.Y = 0f;

      // Every point is reconverted, so this must be called again whenever the chart size or axis
      // ranges change.
      foreach (Curve.CurvePoint curvePoint in _curvePoints)
      {
        ConfigureCurvePoint(curvePoint);
      }
    } // ConfigureCurve

    /// <summary> Draws the curve. 
    /// <para>The curve represents the values (X, Y) of this curve stored in the CurvesStorage 
    /// or set thru a call to AddCurvePoint. (see these and related methods on how to configure the curve values). </para>
    /// <para>The method uses the drawing path set by a call to SetCurvePointDrawingPath and use the curve
    /// point's color FillColor in order to create the interior of the point.</para> </summary>
    /// <param name="graphics"> The graphics object used for drawing the curve.</param>
    public virtual void DrawCurve(NorvovikGraphics graphics)
    {
      // This is read once so that all segments in one pass use the same width.
      bool curveIsSelected = CurveIsSelected;
      int curvePointPathCount = _curvePoints.Count;

      // Make of a copy, eventually with some of the point features modified when the curve os selected.
      if (!_curvePointPathGenerator.IsEmptyCurvePoint)
      {
        // The path is rebuilt at the reset origin on every draw. The relative translations in
        // DrawCurvePoint need the path and _curvePointEnclosingRectLocation to agree.
        _curvePointPathGenerator.InitCurvePointPath(_curvePointPath, _curvePointEnclosingRectLocation.X, 
          _curvePointEnclosingRectLocation.Y, _curvePointEnclosingRectSideLen);
      }
      // Prepare all objects necessary for shaping and coloring the curve and curve points
      if (curveIsSelected)
      {
        // Example: a width of 2 draws at 4 while selected. The same _curveWidth_Curr also widens
        // the segment hit-test band.
        _curveWidth_Curr = _curveWidth + 2;    // when selected the curve line is thicker
        _curvePen.Color = _curveColor;
      }
      else
      {
        _curveWidth_Curr = _curveWidth;        // hold the line width while its deselection
        _curvePen.Color = _curveColor;
      }
      _curvePen.Width = _curveWidth_Curr;
      // The marker pen is static and shared by all curves, so each draw resets its width.
      // DrawCurvePoint later forces it to 2 once a mark is drawn.
      _markedCurvePointsPen.Width = _curveWidth;

      // Draw the curve: first seqgments, then curve points if such are to be drawn
      int i;
      Curve.CurvePoint curvePoint1, curvePoint2;
      float loc1_X, loc1_Y, loc2_X, loc2_Y;
      bool makeSegment;
      float y1, y2, yy1, yy2;
      // First, draw all segments of the curve
      if ((_curveDrawOptions & CurveOptions.DrawCurveLines) == CurveOptions.DrawCurveLines)
      {
        foreach (Curve.CurveSegment curveSegment in _curveSegments)
        {
          curvePoint1 = curveSegment.Point1;
          curvePoint2 = curveSegment.Point2;
          loc1_X = curvePoint1.LocationOnPanel_X;
          loc1_Y = curvePoint1.LocationOnPanel_Y;
          loc2_X = curvePoint2.LocationOnPanel_X;
          loc2_Y = curvePoint2.LocationOnPanel_Y;
          makeSegment = true;
          // lets correct the points within the bounds of the coordinate system 
          if (((curvePoint1.CurrCurvePointStatus & CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK) == 0) ||
              ((curvePoint2.CurrCurvePointStatus & CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK) == 0))
          {
            // When both ends are out of bounds, the segment is skipped even if it crosses the
            // visible area.
            if (((curvePoint1.CurrCurvePointStatus & CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK) == 0) &&
                ((curvePoint2.CurrCurvePointStatus & CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK) == 0))
            {
              makeSegment = false;   // none of teh two paints of the curvr are within the bounds of the coordinate system
            }
            else //  one of the two paints of the curve out of the bounds of the coordinate system
            {
              // Clipping works in coordinate-system values using the segment's stored slope and
              // intercept. The clipped ends y1,y2 and yy1,yy2 are then converted back to panel
              // space.
              if (_curveCoordSystemChart.CorrectSegmentPointsToFitWithinCoordSysBounds(
                _isCurveInFirstCoordSystem,
                curveSegment.SegmentIntercept, curveSegment.SegmentSlope,
                curvePoint1.Coord_X, curvePoint1.Coord_Y, curvePoint2.Coord_X, curvePoint2.Coord_Y,
                out y1, out y2, out yy1, out yy2))
              {
                // Only the endpoint that is out of bounds is replaced. The in-bounds end keeps its
                // configured panel location.
                if (((curvePoint1.CurrCurvePointStatus & CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK) == 0))
                { // convert back to panel coordinates
                  _curveCoordSystemChart.ConvertFrom_X_CoordinateToLocation(y1, out loc1_X);
                  _curveCoordSystemChart.ConvertFrom_Y_CoordinateToLocation(IsCurveInFirstCoordSystem, y2, out loc1_Y);
                }
                if (((curvePoint2.CurrCurvePointStatus & CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK) == 0))
                { // convert back to panel coordinates
                  _curveCoordSystemChart.ConvertFrom_X_CoordinateToLocation(yy1, out loc2_X);
                  _curveCoordSystemChart.ConvertFrom_Y_CoordinateToLocation(IsCurveInFirstCoordSystem, yy2, out loc2_Y);
                }
              }
              else
              {
                makeSegment = false;   // the segment does not cross the bounds of the coordinate system
              }
            } // else  one of the two paints of the curve out of the bounds of the coordinate system
          } // if curve points out of bounds of the coordinate system
          // now it is time to draw the curve segment between the two curve points
          if (makeSegment)
          {
            graphics.DrawLine(_curvePen, loc1_X, loc1_Y, loc2_X, loc2_Y);
          }
        }
      }

      // If the curve points shall also be drawn, then draw also them .
      if ((_curveDrawOptions & CurveOptions.DrawCurvePoints) == CurveOptions.DrawCurvePoints)
      {
        // The count was taken at the start of the draw, so points added during drawing are not
        // drawn in this pass.
        for (i = 0; i < curvePointPathCount; i++)
        {
          curvePoint1 = (_curvePoints)[i];
          DrawCurvePoint(graphics, curvePoint1);
        }
      }
    } // DrawCurve

    /// <summary> Draws one curve point of this curve </summary>
    /// <param name="graphics"> The method utilizes the Graphics object because it calls NorvovikGraphic methods like FillPath. </param>
    /// <param name="curvePoint">The curve point to draw.</param>
    protected void DrawCurvePoint(NorvovikGraphics graphics, Curve.CurvePoint curvePoint)
    {
      if ((curvePoint.CurrCurvePointStatus & CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK) != CurvePointStatus.PointIsWithinCoordSysBounds_SET_MASK)
      {
        return; // point outside coordinate system: no need to draw the point
      }
      // While the whole curve is selected, every point gets the selected bit, so all of them draw
      // with the selected outline.
      bool curvePointIsSelected = (this == _curveCoordSystemChart.ChartManager.GetSelectedCurve() ||
        curvePoint == _curveCoordSystemChart.ChartManager.GetSelectedCurvePoint());
      if (curvePointIsSelected)
      {
        // The selected bit is written into the point's status during drawing. After a draw, status
        // readers see the selection state of the last pass.
        curvePoint.CurrCurvePointStatus |= CurvePointStatus.PointIsSelected_SET_MASK;
      }
      else
      {
        curvePoint.CurrCurvePointStatus &= CurvePointStatus.PointIsSelected_RESET_MASK;
      }
      // Draw the curve point.
      DrawCurvePoint(graphics, curvePoint.LocationOnPanel_X, curvePoint.LocationOnPanel_Y, 
        curvePoint);

    } // DrawCurvePoint

    /// <summary> Draws one curve point of this curve on the panel space position, without any marks.
    /// This method is used for drawing the points on curve legends.</summary>
    /// <param name="graphics"> The method utilizes the Graphics object because it calls NorvovikGraphic methods like FillPath. </param>
    /// <param name="locationOnPanel_X">Point's location on panel X coordinate.</param>
    /// <param name="locationOnPanel_Y">Point's location on panel Y coordinate.</param>
    public void DrawCurvePointOnLegend(NorvovikGraphics graphics, float locationOnPanel_X, float locationOnPanel_Y)
    {
      // With a null point, no selection, cross or circle marks are drawn. The path is still moved,
      // so the next point's relative shift is measured from the legend location.
      DrawCurvePoint(graphics, locationOnPanel_X, locationOnPanel_Y,
        null);
    } // DrawCurvePointOnLegend

    /// <summary> Draws one curve point of this curve that is wihtin the bounds of the coordinate system
    /// and on the panel space position.
    /// This method is used for drawing the points on curve legends or also directly when drawing a curve.</summary>
    /// <param name="graphics"> The method utilizes the Graphics object because it calls NorvovikGraphic methods like FillPath. </param>
    /// <param name="locationOnPanel_X">Point's location on panel X coordinate.</param>
    /// <param name="locationOnPanel_Y">Point's location on panel Y coordinate.</param>
    /// <param name="curvePoint"> The curve point whose marks are drawn, or null when no marks are drawn. </param>
    protected void DrawCurvePoint(NorvovikGraphics graphics, float locationOnPanel_X, float locationOnPanel_Y,
      Curve.CurvePoint curvePoint)
    {

      // Draw curve points only if the As CurveOptions.DrawCurvePoints"
      if ((CurveDrawOptions & CurveOptions.DrawCurvePoints) != CurveOptions.DrawCurvePoints)
      {
        return;
      }
      float leftMost_X, topMost_Y;
      // The point is centered on the truncated half side. For a side of 9 and X 100, the left edge
      // is 96.
      leftMost_X = locationOnPanel_X - _curvePointEnclosingRectSideHalfLen;
      topMost_Y = locationOnPanel_Y - _curvePointEnclosingRectSideHalfLen;

      float dPointMoved_X, dPointMoved_Y;
      // The path is moved by the difference from its last location instead of being rebuilt.
      // Skipping a point, for example one out of bounds, is harmless because the next shift is
      // measured from the stored location.
      dPointMoved_X = leftMost_X - _curvePointEnclosingRectLocation.X;
      dPointMoved_Y = topMost_Y - _curvePointEnclosingRectLocation.Y;
      _curvePointEnclosingRectLocation.X = leftMost_X;
      _curvePointEnclosingRectLocation.Y = topMost_Y;

      // The matrix is static and shared, so it has to be reset before each use. Without the reset
      // the translations would pile up.
      _graphicsPathTransformerMatrix.Reset(); // set matrix to the identity matrix 
      _graphicsPathTransformerMatrix.Translate(dPointMoved_X, dPointMoved_Y);
      _curvePointPath.Transform(_graphicsPathTransformerMatrix);

      // Get the fill color of the drawn point and draw the point in the specified path.
      SolidBrush solidBrush = _curveBrush;

      // Draw the point with the interior and the eventual outline and detail marks threreon.
      if ((CurveDrawOptions & CurveOptions.DrawHallowCurvePointsAndLines) == CurveOptions.DrawHallowCurvePointsAndLines)
      {
        graphics.DrawPath(CurvePen, _curvePointPath);
      }
      else
      {
        graphics.FillPath(solidBrush, _curvePointPath);
      }
      if (curvePoint != null)
      {
        CurvePointStatus curvePointMarkedStatus = curvePoint.CurrCurvePointStatus;
        Color curvePointCircleMarkedStatus = curvePoint.CircleMarkedCurvePointColor;

        if ((curvePointMarkedStatus & CurvePointStatus.PointIsCrossMarked_SET_MASK) ==
             CurvePointStatus.PointIsCrossMarked_SET_MASK)
        {
          _markedCurvePointsPen.Color = _crossedCurvePointColor;
          // The cross extends one pixel beyond the box on the near sides and two on the far sides,
          // so it stays visible around the filled shape.
          graphics.DrawLine(_markedCurvePointsPen, leftMost_X - 1, topMost_Y - 1, leftMost_X + CurvePointEnclosingRectSideLen + 2, 
            topMost_Y + CurvePointEnclosingRectSideLen + 2);
          graphics.DrawLine(_markedCurvePointsPen, leftMost_X + CurvePointEnclosingRectSideLen + 2, topMost_Y - 1,
            leftMost_X - 1, topMost_Y + CurvePointEnclosingRectSideLen + 2);
        
        }
        if ((curvePointMarkedStatus & 
          (CurvePointStatus.PointIsSelected_SET_MASK | CurvePointStatus.PointIsCircleMarked_SET_MASK)) != 0)
        {
          // Selection takes precedence over the circle mark when both bits are set, so only one
          // colored outline is drawn.
          if ((curvePointMarkedStatus & CurvePointStatus.PointIsSelected_SET_MASK) ==
              CurvePointStatus.PointIsSelected_SET_MASK)
          { // Mark as a selected point
            _markedCurvePointsPen.Color = _selectedCurvePointColor;
          }
          else
          { // Mark as a circle marked point
            _markedCurvePointsPen.Color = curvePointCircleMarkedStatus;
          }
          // In the other cases, when CurvePoint is only part of the path and is not selected neither
          // marked with a cross or a round marker - so we do not draw it. 
          _markedCurvePointsPen.Width = 2; // will not be this much, but as needed by the above casd of 2 marks coexisting
          graphics.DrawPath(_markedCurvePointsPen, _curvePointPath);
        }
      }
    }// DrawCurvePoint

    /// <summary> Gets a reference to the Curve object or its data if the passed
    /// point is psoitioned within the curve or a point on the curve. </summary> 
    /// <param name="locationOnChart_X"> X coordinate in the Curve Coordinate System in the Curve GraphicChart </param>
    /// <param name="locationOnChart_Y"> Y coordinate in the Curve Coordinate System in the Curve GraphicChart </param>
    /// <returns> Reference to the Curve or its data (point or segment), or null if no curve object is found. </returns>
    public virtual ChartObject FindObjectOnCurveAt(float locationOnChart_X, float locationOnChart_Y)
    {
      // Find first a curve point that is close enough the the point passed. If no such point, search for a curve line
      float dSearchDelta, dLowerBound, dUpperBound, dLeftLowerBound, dRightUpperBound;
      // Find first a curve point that is close enough the the point passed. 
      if ((CurveDrawOptions & CurveOptions.DrawCurvePoints) == CurveOptions.DrawCurvePoints) // ie curve points are drawn
      {
        // The hit box is the half side plus 1 on each side. A side of 9 gives a box of ±5 around
        // the click.
        dSearchDelta = _curvePointEnclosingRectSideHalfLen + 1;
        dLowerBound = locationOnChart_X - dSearchDelta;
        dUpperBound = locationOnChart_X + dSearchDelta;
        // Panel Y grows downward, so the lower bound is the larger Y. The names of these two
        // bounds are swapped to match.
        dLeftLowerBound = locationOnChart_Y + dSearchDelta;
        dRightUpperBound = locationOnChart_Y - dSearchDelta;
        // The first point inside the box wins. With overlapping points, the one added earlier is
        // returned.
        foreach (Curve.CurvePoint curvePoint in _curvePoints)
        {
          if ((curvePoint.LocationOnPanel_X >= dLowerBound) && (curvePoint.LocationOnPanel_X <= dUpperBound) &&
              (curvePoint.LocationOnPanel_Y >= dRightUpperBound) && (curvePoint.LocationOnPanel_Y <= dLeftLowerBound))
          {
            return curvePoint;
          }
        } //foreach
      } // if curve points are drawn 

      // If no point was found, search through the segmens of this curve. 
      dSearchDelta = 0.5f * _curveWidth_Curr + 1;   // 1 is a safety offset of the tst when clicked on the segmnt of the curve
      dLowerBound = locationOnChart_X - dSearchDelta;
      dUpperBound = locationOnChart_X + dSearchDelta;
      dLeftLowerBound = locationOnChart_Y + dSearchDelta;
      dRightUpperBound = locationOnChart_Y - dSearchDelta;
      float slopeCurveSegment, dSegmentY;
      foreach (Curve.CurveSegment curveSegment in _curveSegments)
      {
        // This early skip and the return below assume that segments are ordered by X and that
        // Point1 lies left of Point2. Segments that go backward in X can be skipped or end the
        // search too soon.
        if (curveSegment.Point2.LocationOnPanel_X < dLowerBound) // Take a note that this expression allow any point being 
          continue;                                              // further to the left to possess lasrger Y
        if (curveSegment.Point1.LocationOnPanel_X > dUpperBound) //  no need for further search
          return null;
        // Find the value of Y coordinate of the curve on X coordinate locationOnChart_X. The value
        // is found for the segment pass through Point1 of this segment
        slopeCurveSegment = (curveSegment.Point2.LocationOnPanel_Y - curveSegment.Point1.LocationOnPanel_Y) /
          (curveSegment.Point2.LocationOnPanel_X - curveSegment.Point1.LocationOnPanel_X);

        // Only the vertical distance at the click X is tested. Steep segments therefore need the
        // click nearly on the line. A vertical segment gives an infinite or NaN slope here and
        // never matches.
        dSegmentY = curveSegment.Point1.LocationOnPanel_Y + slopeCurveSegment * (locationOnChart_X - curveSegment.Point1.LocationOnPanel_X);
        if (dSegmentY <= dLeftLowerBound && dSegmentY >= dRightUpperBound)
        {
          return curveSegment;
        }
      } // foreach curve segment

      return null;
    } // FindObjectOnCurveAt

    #endregion Methods

    #region Methods getting and changing the color attributes of the curve.

    /// <summary> Set the color CurvePointStatus of a curve point specified by its index in collection. </summary>
    /// <param name="curvePointInd">The ordinal number in the collection of the curve point
    /// which CurvePointStatus is about to be changed.</param>
    /// <param name="curvePointStatus">The new status of the curve point.</param>
    /// <remarks> This method is used when the turtle (drawing code)needs to change the curve
    /// point status, eg. when we want to color the point and move bachwards in order to 
    /// color the previous point too. The effect was analogous to using a brush of
    /// given CurvePointStatus when the curve point is colored. 
    /// </remarks>
    public void SetCurvePointStatus(int curvePointInd, Curve.CurvePointStatus curvePointStatus)
    {
      // The index is not checked, so an out-of-range index throws from the list. The whole status
      // is replaced, including the within-bounds bit, until the next ConfigureCurve.
      _curvePoints[curvePointInd].CurrCurvePointStatus = curvePointStatus;
    } // SetCurvePointStatus

    #endregion Methods getting and changing the color attributes of the curve.

    #region Static data
    /// <summary> The curve style applied when the curve is selected. 
    /// default value  is DashStyle.Dot. </summary>
    protected static DashStyle CurveStyle_WhenSelected = DashStyle.Dot;

    /// <summary> The color of the curve circle mark when the curve point has the value 
    /// PointIsCircleMarked in its associated CurvePointStatus. </summary>
    protected static Color _circleMarkedCurvePointColor = Color.Yellow;

    /// <summary> The color of the mark drawn around a curve point that is selected. </summary>
    protected static Color _selectedCurvePointColor = Color.Black;

    /// <summary> The color of the teo curve cross marks
    /// when the curve point has ghe value PointIsCrossMarked in its associated CurvePointStatus. </summary>
    protected static Color _crossedCurvePointColor = Color.Black;

    /// <summary> When drawing the curve points we sometims draw a ircle moark asround them, of points which are
    /// marked, cross-marked or selected. This circle mark os drawn thru inner and node shapesdragns by this pen. </summary>
    protected static Pen _markedCurvePointsPen = new Pen(Color.Black, 1f);

    /// <summary> Used for matrix transformations during the curve point drawing. </summary>
    protected static Matrix _graphicsPathTransformerMatrix = new Matrix();

    #endregion Static data


    #region Data members

    #region General curve data.

    /// <summary> The ID of the curve. This value could be used from the user code for various purpuses and it
    /// is not used as part of the charting. </summary>
    protected int _curveId;

    /// <summary> The coordinate system which is used when drawing the curve. </summary>
    protected CoordinateSystemChart _curveCoordSystemChart;

    /// <summary> Specifies whether the coordinate system which is used when drawing the curve is the
    /// left (first) one of the right (second) one. If divides the panel into 2 equal areas splitted
    /// with vertical line that sends thru the middle of the panel width. </summary>
    protected bool _isCurveInFirstCoordSystem = true;

    /// <summary> Curve group is a group object, containing curves that share the same
    /// coordinate system and that are closely related, say a curve and its derivative, or such like. 
    /// <para> The purpose of the curve goup is to draw in the section of the panel below the coordinate
    /// system a display panel showing in a legends the contents of all curve descriptions in the group.</para>
    /// <para> It is not obligatory for clients to use this definition of curve groups. The most important and sufficient 
    /// and sufficient property when making the decision of whether to include some curves in a group 
    /// or not, is that the curves use the same coordinate system. This can be also used for drawing 
    /// in the same designated display area the curves legends for some drawn curves which
    /// are not necessary related, just share the same coordinate system.</para>
    /// <para> As conclusion, the ChartGrpahic just draws in this lower panel rectangle all 
    /// curve descriptons of the registered cuves. It is the user's choice how to group the curves.</para></summary>
    protected CurvesGroup _curveGroup = null;

    /// <summary> Specifies whether the curve is selected or not. It is reset when the curve is reset. </summary>
    protected bool _curveIsSelected = false;

    /// <summary> Options for drawing the curve. If a flag is set, the appropriate action is taken. The flags
    /// we can combine are DrawCurvePoints, DrawCurveLines and CurvePointsAreHallow (see the CurveOptions definition). </summary>
    ///<seealso cref="Base_Lib.Charts.Curve.CurveOptions"/>
    protected CurveOptions _curveDrawOptions;

    /// <summary> Detailed description of the curve. </summary>
    protected string _curveDetailedDescription;

    #endregion General curve data.

    #region Data members describing the curve color

    /// <summary> The value of the curve Pen. </summary>
    ///<seealso cref="CurvePen"/>
    protected Pen _curvePen;

    /// <summary> The value of the curve Color, taken from the curve Pen when the curve is constructed. </summary>
    protected Color _curveColor;

    /// <summary> The value of the Brush used when curve points are drawn. </summary>
    ///<seealso cref="CurveBrush"/>
    protected SolidBrush _curveBrush;

    #endregion Data members describing the curve color

    #region Data members describing the curve legends and the curve points

    /// <summary> The legend of this curve, or null if no legend text was passed. </summary>
    protected CurveLegend _curveLegend = null;

    #endregion Data members describing the curve legends and the curve points

    #region Advanced data for controlling the shape of the curve line and points

    /// <summary> The curve line width. This is the width used for drawing
    /// curve segments for curves not being selected at the moment. </summary>
    protected float _curveWidth;

    /// <summary> The width of the line as currently drawn, thicker when the curve is selected.</summary>
    protected float _curveWidth_Curr;

    #endregion Advanced data for controlling the shape of the curve line and points

    #region Data members controlling how to draw the description of the curve

    /// <summary> The factor by which the curve width passed to ConfigureCurve is multiplied. </summary>
    protected float _curveWidthFactor = 1.0f;
    /// <summary>
    /// -1 means "not set". A value of zero or less lets ConfigureCurve derive the width from the
    /// factor and the width it is passed.
    /// </summary>
    protected float _curveFixedWidth = -1f;
    #endregion Data members controlling how to draw the description of the curve

    #region Advanced data available for overriding default curve drawing

    /// <summary> _curvePointEnclosingRectSideLen is the size (length) of the side of the square bounding the draing of the curve point's shape.
    /// The square can have sides of any size >0. When the space is limited, and the point ofr some reasons
    /// can not be fit within the square that side of which is equal to the CurvePointCircumscribedRectSide, then
    /// the point will overlap with the adjacent poiint in the sequence if all point is rendered in the squares, or 
    /// it will overlap with the curve line if the points are drawn as circles, depending on the values of the properties
    /// specifying whether and how the points are drawn. </summary>
    protected float _curvePointEnclosingRectSideLen;

    /// <summary> Automated value holding the half of the length a side of the enveloping curve point square. 
    /// The value of his field is only set when the value of the key property CurvePointEnclosingRectSideLen is set. </summary>
    protected float _curvePointEnclosingRectSideHalfLen;

    /// <summary> When cointaid data or methods that are useful for drawing the curve points,
    /// if the options for curve drawing include DrawCurvePoint when the curve is drawn.
    /// <para>This is a general curve point graphics path, which shape, form and size are set when the curve is 
    /// initialized and registered with a coordinate system chart. </para>
    /// <para>The graphics path is drawn as is at the corresponding positions of the curve point coordinates,
    /// if the curve options in use permit path drawing. If the path also contains internal contours,
    /// it can be filled with transparenrt color, which leaves the standard brush used in a way to participate
    /// in the point drawing in a distinguished way - the brush is visible as a contour color of the curve point contours.</para>
    /// </summary>
    /// <seealso cref="Curve.CurvePointPathGenerator"/>
    protected CurvePointPathGenerator _curvePointPathGenerator;

    /// <summary> The graphics path of the curve point shape, which is moved to each curve point position when drawn. </summary>
    /// <seealso cref="Curve.CurvePointPathGenerator"/>
    protected GraphicsPath _curvePointPath = new GraphicsPath();

    /// <summary> Specifies the point on where the graphics path is drawn when 
    /// the curve options in use permits drawing curve points in a specified path. </summary>
    protected PointF _curvePointEnclosingRectLocation = new PointF(0f, 0f);

    /// <summary> An array of the points describing the curve. Typically, for gaphing chart, usage of such CurvePoints
    /// would probably be minimal since the curve points will be often explicitly written
    /// by the user by calling AddCurvePoint.  </summary>
    protected List<CurvePoint> _curvePoints = new List<CurvePoint>(10);

    /// <summary> All the curve segments in a collection. </summary>
    protected List<CurveSegment> _curveSegments = new List<CurveSegment>(10);

    /// <summary> Specifies that the Curve Point Enclosing Rectangle's side length has a default value. The value
    /// is computed when the graphical cahrt is initialized and when the size of the panel in which it is 
    /// drawn changes. </summary>
    /// <value>-1, means not set - the value is set to the default. </value>
    protected float _curvePointEnclosingRectFixedSideLen = -1f;

    /// <summary> When we want to diferrentiate curvePointSize from other curves,
    /// we can pass a factor by which the computed for this broad and used for drawing curveline
    /// is multiplied. 
    /// <para>For example, a siginificant curvePoint could be 3 times bigger than the standard,
    /// and to achieve that we should only pass the factor 3.</para>
    /// </summary>
    protected float _curvePointEnclosingRectSideLenFacor = 1f;

    #endregion Advanced data available for overriding default curve drawing

    #endregion Data members
  }
}
