/*
 * Holds the shared layout and redraw bookkeeping for a chart, leaving the drawing and hit-testing
 * to derived classes. ConfigureChartObjects takes the chart's rectangle and its multiple-charts
 * and print modes, and sets the dirty flags when any of them differ from the stored values. It
 * then stores the rectangle in the nested ChartObjectBoundingRect, which keeps a padded drawn area
 * in step, and picks padding by chart size. DrawChart sets high-quality smoothing and calls
 * DrawChart_Virtual while the flags are still set, then clears both flags. Setting
 * ChartDataChanged to true also sets ChartDimensionsChanged, and assigning a different state
 * object sets ChartDataChanged.
 */
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Base_Lib.Drawing;

namespace Base_Lib.Charts
{
    public abstract class ChartBase : ChartObject
    {
        /// <summary>
        /// The manager is stored as given, with no null check, and is exposed through ChartManager.
        /// </summary>
        public ChartBase(ChartsManager chartsManager)
        {
            _chartManager = chartsManager;
        }

        /// <summary>
        /// This Property Must be overriden.
        /// </summary>
        public abstract Panel ChartsPanel { get; }

        public abstract bool ChartShouldBeVisible { get; }

        /// <summary>
        /// A chart is the root of its own objects, so ParentChart on the chart returns the chart
        /// itself.
        /// </summary>
        public override ChartBase ParentChart { get { return this; } }

        public ChartsManager ChartManager { get { return _chartManager; } }

        public virtual object ChartStateObject
        {
            get { return _chartStateObject; }
            set
            {
                // The comparison is by reference because the type is object. Assigning a distinct
                // but equal object still marks the data changed, while reassigning the same
                // instance or null over null does not.
                if (_chartStateObject != value)
                    ChartDataChanged = true;

                _chartStateObject = value;
            }
        }

        public virtual bool ChartDataChanged
        {
            get { return _chartDataChanged; }
            set
            {
                _chartDataChanged = value;
                // Only a true value cascades, because any data change forces a re-layout. Setting
                // false leaves ChartDimensionsChanged as it was.
                if (value)
                {
                    ChartDimensionsChanged = true;
                }
            }
        }

        public virtual void ConfigureChartObjects(NorvovikGraphics graphics, int chartX, int chartY, int chartWidth, int chartHeight, bool isInMultipleChartsMode, bool isInPrintMode)
        {
            // This compares the new values with the stored ones before they are overwritten. The
            // int arguments are compared against float properties, so a stored 10.0 matches an
            // incoming 10.
            if (chartX != ChartX || chartY != ChartY ||
                chartWidth != ChartWidth || chartHeight != ChartHeight ||
                _isInMultipleChartsMode != isInMultipleChartsMode ||
                _isInPrintMode != isInPrintMode)
            {
                ChartDimensionsChanged = true;

                // If _isInPrintMode gets changed, we need to call DrawChart_Virtual to adapt to the new Print Mode Visual State.
                // Since DrawChart_Virtual is Expensive, we perform this check.
                if (_isInPrintMode != isInPrintMode)
                {
                    ChartDataChanged = true;
                }
            }

            // The modes are stored only after the comparison above, because that comparison needs
            // the old values.
            _isInMultipleChartsMode = isInMultipleChartsMode;
            _isInPrintMode = isInPrintMode;

            // Each setter recomputes part of the drawn area from the current padding. After all
            // four calls the drawn area matches the new rectangle, even though the intermediate
            // states mix old and new values.
            _chartBoundingRect.SetBoundingRectangle_X(chartX);
            _chartBoundingRect.SetBoundingRectangle_Y(chartY);
            _chartBoundingRect.SetBoundingRectangle_Width(chartWidth);
            _chartBoundingRect.SetBoundingRectangle_Height(chartHeight);

            // Padding is chosen last because IsSmallChart reads the width and height just stored.
            // For example, 400 by 600 counts as small, gets padding 3 and a drawn width of 394.
            ConfigureChartObjectBoundingRectPaddings();
        }

        protected virtual void ConfigureChartObjectBoundingRectPaddings()
        {
            // Small charts get 3 units on every side and others get 5, overriding the 5,5,5,5 set
            // when the field was created.
            if (IsSmallChart)
            {
                _chartBoundingRect.SetPadding(3);
            }
            else
            {
                _chartBoundingRect.SetPadding(5);
            }
        }

        /// <summary>
        /// Calls the abstract DrawChart_Virtual method and performs extra logic.
        /// </summary>
        /// <param name = "graphics" ></param>
        public void DrawChart(NorvovikGraphics graphics)
        {
            // Smoothing is set before the derived drawing so every shape it draws is anti-aliased.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            DrawChart_Virtual(graphics);

            // The flags are cleared only after drawing succeeds, so if DrawChart_Virtual throws
            // they stay set for the next attempt. Clearing ChartDataChanged does not touch the
            // dimensions flag, so both are reset explicitly.
            ChartDimensionsChanged = false;
            ChartDataChanged = false;
        }

        /// <summary>
        /// Derived charts map a point and mouse event to the chart object under it.
        /// </summary>
        public abstract ChartObject SelectObjectOnChart(float X, float Y, MouseEventArgs e);

        public virtual bool IsSmallChart
        {
            get
            {
                // Either side at or under 400 makes the chart small, so 800 by 400 is small but
                // 401 by 401 is not.
                return ChartWidth <= SmallChartSize.Width || ChartHeight <= SmallChartSize.Height;
            }
        }

        /// <summary>
        /// This is static and not readonly, so one value is shared by every chart.
        /// </summary>
        protected static SizeF SmallChartSize = new SizeF(400, 400);

        #region ChartObjectBoundingRect Class

        /// <summary>
        /// Keeps an outer rectangle and an inner drawn area equal to the outer one shrunk by the
        /// left, right, top and bottom paddings.
        /// </summary>
        protected class ChartObjectBoundingRect
        {
            public ChartObjectBoundingRect(int leftPadding, int rightPadding,
                                           int topPadding, int bottomPadding)
                : this(leftPadding, rightPadding, topPadding, bottomPadding, 0, 0, 0, 0)
            {
            }

            public ChartObjectBoundingRect(int leftPadding, int rightPadding,
                                           int topPadding, int bottomPadding,
                                           float boundingRect_X, float boundingRect_Y,
                                           float boundingRect_Width, float boundingRect_Height)
            {
                _padding.Left = leftPadding;
                _padding.Right = rightPadding;
                _padding.Top = topPadding;
                _padding.Bottom = bottomPadding;

                if (boundingRect_Width > 0 && boundingRect_Height > 0)
                {
                    ConfigureDrawnAreaRectangle_X_And_Width();
                    ConfigureDrawnAreaRectangle_Y_And_Height();
                }
            }

            #region Core Logic Stuffs

            protected RectangleF _boundingRectangle;
            protected RectangleF _drawnAreaRectangle;
            protected Padding _padding = new Padding(0);

            public RectangleF BoundingRectangle { get { return _boundingRectangle; } }

            public RectangleF DrawnAreaRectangle { get { return _drawnAreaRectangle; } }

            public int Padding_Left { get { return _padding.Left; } }
            public int Padding_Right { get { return _padding.Right; } }
            public int Padding_Bottom { get { return _padding.Bottom; } }
            public int Padding_Top { get { return _padding.Top; } }
            public int Padding_Horizontal { get { return _padding.Left + _padding.Right; } }
            public int Padding_Vertical { get { return _padding.Bottom + _padding.Top; } }

            public void SetBoundingRectangle_X(float X)
            {
                _boundingRectangle.X = X;
                ConfigureDrawnAreaRectangle_X_And_Width();
            }

            public void SetBoundingRectangle_Y(float Y)
            {
                _boundingRectangle.Y = Y;
                ConfigureDrawnAreaRectangle_Y_And_Height();
            }

            public void SetBoundingRectangle_Width(float width)
            {
                _boundingRectangle.Width = width;
                ConfigureDrawnAreaRectangle_X_And_Width();
            }

            public void SetBoundingRectangle_Height(float height)
            {
                _boundingRectangle.Height = height;
                ConfigureDrawnAreaRectangle_Y_And_Height();
            }

            public void SetPadding(int paddingAll)
            {
                SetPadding(paddingAll, paddingAll, paddingAll, paddingAll);
            }

            /// <summary>
            /// The argument order is left, right, bottom, top, while the constructor takes top
            /// before bottom.
            /// </summary>
            public void SetPadding(int paddingLeft, int paddingRight, int paddingBottom, int paddingTop)
            {
                _padding.Left = paddingLeft;
                _padding.Right = paddingRight;
                _padding.Top = paddingTop;
                _padding.Bottom = paddingBottom;

                ConfigureDrawnAreaRectangle_X_And_Width();
                ConfigureDrawnAreaRectangle_Y_And_Height();
            }

            private void ConfigureDrawnAreaRectangle_X_And_Width()
            {
                _drawnAreaRectangle.X = _boundingRectangle.X + _padding.Left;
                // The width is measured from the padded X to the outer right edge minus the right
                // padding. With X 10, width 400 and padding 5, the drawn area has X 15 and width
                // 410 - 15 - 5 = 390. The result is not clamped, so padding wider than the
                // rectangle gives a negative width.
                _drawnAreaRectangle.Width = _boundingRectangle.Right - _drawnAreaRectangle.X - _padding.Right;
            }

            private void ConfigureDrawnAreaRectangle_Y_And_Height()
            {
                _drawnAreaRectangle.Y = _boundingRectangle.Y + _padding.Top;
                // This mirrors the horizontal case: with Y 0, height 100 and padding 3, the drawn
                // area has Y 3 and height 94.
                _drawnAreaRectangle.Height = _boundingRectangle.Bottom - _drawnAreaRectangle.Y - _padding.Bottom;
            }

            #endregion Core Logic Stuffs
        }

        #endregion ChartObjectBoundingRect Class

        #region ChartFonts Class

        /// <summary>
        /// A per-chart font set: derived classes create their fonts once and adjust them for the
        /// size category before each draw.
        /// </summary>
        public abstract class ChartFonts
        {
            public ChartFonts(ChartBase chartBase)
            {
                _chartBase = chartBase;
            }

            protected bool _fontsAreInitialized = false;

            protected ChartBase _chartBase;
            protected ChartBase.FontSizeCategory _fontSizeCategory;
            public ChartBase.FontSizeCategory CurrFontSizeCategory { get { return _fontSizeCategory; } }

            /// <summary>
            /// The fonts are created on the first call only. The category is stored before the
            /// derived hook runs, so the hook sees the current CurrFontSizeCategory.
            /// </summary>
            public void OnPrepareChartForDrawing(ChartBase.FontSizeCategory fontSizeCategory)
            {
                if (!_fontsAreInitialized)
                {
                    InitializeFonts();
                    _fontsAreInitialized = true;
                }

                _fontSizeCategory = fontSizeCategory;
                OnPrepareChartForDrawing();
            }

            protected abstract void InitializeFonts();
            protected abstract void OnPrepareChartForDrawing();
        }

        #endregion ChartFonts Class

        #region FontSizeCategory Enumeration

        public enum FontSizeCategory
        {
            SmallFonts,
            MediumFonts,
            LargeFonts
        };

        #endregion FontSizeCategory Enumeration

        #region  Members

        /** The Parent Canvas in which the chart is being Rendered */
        protected ChartsManager _chartManager;

        /** The state object the chart is rendered from. Replacing it with a different object marks the chart data as changed. */
        protected object _chartStateObject;

        /// <summary>
        /// Compared and replaced by ConfigureChartObjects; a change sets ChartDimensionsChanged.
        /// </summary>
        protected bool _isInMultipleChartsMode;

        #region ChartObjectBoundingRect

        /** Stores the chart's bounding rectangle and paddings, and the drawn area computed from them. */
        protected ChartObjectBoundingRect _chartBoundingRect = new ChartObjectBoundingRect(5, 5, 5, 5);

        /// <summary>
        /// These read the outer rectangle set by ConfigureChartObjects and are all zero until it
        /// has been called.
        /// </summary>
        public float ChartX { get { return _chartBoundingRect.BoundingRectangle.X; } }
        public float ChartY { get { return _chartBoundingRect.BoundingRectangle.Y; } }
        public float ChartWidth { get { return _chartBoundingRect.BoundingRectangle.Width; } }
        public float ChartHeight { get { return _chartBoundingRect.BoundingRectangle.Height; } }

        /// <summary>
        /// These read the padded inner area, which is where derived charts are meant to draw.
        /// </summary>
        public float ChartDrawnArea_X { get { return _chartBoundingRect.DrawnAreaRectangle.X; } }
        public float ChartDrawnArea_Y { get { return _chartBoundingRect.DrawnAreaRectangle.Y; } }
        public float ChartDrawnArea_Width { get { return _chartBoundingRect.DrawnAreaRectangle.Width; } }
        public float ChartDrawnArea_Height { get { return _chartBoundingRect.DrawnAreaRectangle.Height; } }

        #endregion ChartObjectBoundingRect

        #region Repaint Stuffs

        /// <summary>
        /// Starts true so the first DrawChart sees the data as changed.
        /// </summary>
        protected bool _chartDataChanged = true;

        protected virtual bool ChartDimensionsChanged
        {
            get { return _chartDimensionsChanged; }
            set { _chartDimensionsChanged = value; }
        }

        /// <summary>
        /// Starts true for the same reason, so the first draw lays the chart out.
        /// </summary>
        protected bool _chartDimensionsChanged = true;

        protected bool _isInPrintMode = false;

        /// <summary>
        /// The setter writes the field without touching the dirty flags. A later
        /// ConfigureChartObjects called with the same mode then sees no change and does not mark
        /// the data changed.
        /// </summary>
        public bool IsInPrintMode
        {
            get { return _isInPrintMode; }
            set { _isInPrintMode = value; }
        }

        #endregion Repaint Stuffs

        #endregion Members

        #region Behaviour Abstract Methods

        /// <summary>
        /// Used By ChartBase.DrawChart ,Abstract method implemented by the derived class. This Method must only
        /// contain code for drawing the chart.
        /// </summary>
        /// <param name="graphics">NorvovikGraphics</param>
        protected abstract void DrawChart_Virtual(NorvovikGraphics graphics);

        #endregion Behaviour Abstract Methods
    }
}
