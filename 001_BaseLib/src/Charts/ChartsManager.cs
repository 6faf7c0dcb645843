/*
 * Manages the charts drawn on one Windows Forms panel. It lays out up to four displayed charts in
 * a one-, two-, three- or four-cell grid, then configures and draws them. It hit-tests mouse
 * presses to find the chart object under the pointer and answers with a tooltip or a context menu.
 * A derived class supplies the charts in CreateCharts and handles the two chart-menu items.
 * DrawCharts draws the first _numberOfDisplayedCharts entries of _charts_Displayed, after calling
 * the abstract InitializeDisplayedChartsList when asked. _selectedObject is shared state: mouse
 * handling sets it, and the GetSelected methods and menu handlers read it.
 */
using System;

using System.Windows.Forms;

using Base_Lib.Drawing;
using Base_Lib.Printing;
using Base_Lib.Styles;

namespace Base_Lib.Charts
{
    public abstract class ChartsManager
    {
        /// <summary>
        /// The constructor always replaces this initial instance with the caller's tooltip, so
        /// every tooltip shown here goes through that object.
        /// </summary>
        protected ToolTip _toolTip = new ToolTip();

        #region ContextMenuStrip...
        /// <summary>
        /// Menu for a selected curve, segment or curve group. Its one item shows the curve
        /// description and is enabled or disabled on each right press.
        /// </summary>
        protected ContextMenuStrip _contextMenuStripForSelectedCurve;
        protected ToolStripMenuItem _toolStrip_ShowCurveDescription;

        protected ContextMenuStrip _contextMenuStripForSelectedCurvePoint;

        /// <summary>
        /// Menu for a chart hit where no object lies under the pointer. ContextMenuStripForCharts
        /// rewrites its first item's text on each request.
        /// </summary>
        protected ContextMenuStrip _contextMenuStripForCharts;
        protected ToolStripMenuItem _toolStrip_ShowSingleMultipleCharts;
        protected ToolStripMenuItem _toolStrip_SelectChartsToShowInMultiMode;


        #endregion

        protected FontsFactory _chartFontsFactory;

        public FontsFactory ChartFontsFactory
        {
            get { return _chartFontsFactory; }
        }


        /// <summary>
        /// Only stores references. No charts, menus or mouse hook exist until
        /// InitializeChartsManager runs.
        /// </summary>
        public ChartsManager(FontsFactory chartFontsFactory, Panel chartsPanel, ToolTip toolTip)
        {
            _chartFontsFactory = chartFontsFactory;

            _chartsPanel = chartsPanel;
            _toolTip = toolTip;
        }

        #region ChartsInitialization

        protected Panel _chartsPanel;

        /// <summary>
        /// Call once after construction, before drawing or clicks. The order matters: CreateCharts
        /// fills _charts_All, the menus must exist before the MouseDown handler hands them out, and
        /// the handler is attached last. A second call would create new menus and attach a second
        /// handler.
        /// </summary>
        public void InitializeChartsManager()
        {
            CreateCharts();

            InitializeContextMenuControls();

            _chartsPanel.MouseDown += new MouseEventHandler(OnPanel_Main_MouseClick);
        }

        public Panel ChartsPanel
        {
            get { return _chartsPanel; }
        }

        /// <summary>
        /// Overrides must assign _charts_All. The default empty array lets ResetAllChartsOnNoData
        /// and ShowHideReportCharts run with no charts.
        /// </summary>
        protected virtual void CreateCharts()
        {
            // nothing to initialize (by default) - should be overriden

            _charts_All = new ChartBase[0];
        }

        protected ChartBase[] _charts_All;

        #region InitializeContextMenuControls

        /// <summary>
        /// The loop creates the three menus in the order curve, curve point, charts. The item setup
        /// after it adds to the curve and charts menus, so it depends on the loop running first.
        /// The curve-point menu gets no items here.
        /// </summary>
        protected virtual void InitializeContextMenuControls()
        {
            for (int pass = 0; pass < 3; pass++)
            {
                ContextMenuStrip chartsCurrContextMenuStrip = null;

                if (pass == 0)
                {
                    _contextMenuStripForSelectedCurve = new ContextMenuStrip();

                    chartsCurrContextMenuStrip = _contextMenuStripForSelectedCurve;
                }
                else if (pass == 1)
                {
                    _contextMenuStripForSelectedCurvePoint = new ContextMenuStrip();

                    chartsCurrContextMenuStrip = _contextMenuStripForSelectedCurvePoint;
                }
                else if (pass == 2)
                {
                    _contextMenuStripForCharts = new ContextMenuStrip();

                    chartsCurrContextMenuStrip = _contextMenuStripForCharts;
                }
            }

            #region ContextMenuStrip_1

            _toolStrip_ShowCurveDescription = new ToolStripMenuItem();
            _toolStrip_ShowCurveDescription.Name = "toolStrip_ShowCurveInfo";
            _toolStrip_ShowCurveDescription.Text = "Show curve description";
           
            _toolStrip_ShowCurveDescription.Click += new EventHandler(ShowSelectedCurveDescription_EventHandler);
            _contextMenuStripForSelectedCurve.Items.Add(_toolStrip_ShowCurveDescription);

            #endregion

            #region ContextMenuStrip_ShowSingleMultipleCharts

            _toolStrip_ShowSingleMultipleCharts = new ToolStripMenuItem();
            _toolStrip_ShowSingleMultipleCharts.Name = "_toolStrip_ShowSingleMultipleCharts";
            _toolStrip_ShowSingleMultipleCharts.Text = "Show multiple charts";

            _toolStrip_ShowSingleMultipleCharts.Click += new EventHandler(ShowSingleMultipleCharts_EventHandler);
            _contextMenuStripForCharts.Items.Add(_toolStrip_ShowSingleMultipleCharts);

            #endregion

            #region ContextMenuStrip_SelectChartsToShowInMultiMode

            _toolStrip_SelectChartsToShowInMultiMode = new ToolStripMenuItem();
            _toolStrip_SelectChartsToShowInMultiMode.Name = "_toolStrip_SelectChartsToShowInMultiMode";
            _toolStrip_SelectChartsToShowInMultiMode.Text = "Select charts to be displayed in multiple-charts mode";

            _toolStrip_SelectChartsToShowInMultiMode.Click += new EventHandler(SelectChartsToShowInMultiMode_EventHandler);
            _contextMenuStripForCharts.Items.Add(_toolStrip_SelectChartsToShowInMultiMode);

            #endregion
        }

        /// <summary>
        /// Click handlers for the two items of the charts menu. The derived class decides how
        /// switching modes and choosing charts change the displayed list.
        /// </summary>
        protected abstract void ShowSingleMultipleCharts_EventHandler(object sender, EventArgs e);

        protected abstract void SelectChartsToShowInMultiMode_EventHandler(object sender, EventArgs e);

        #endregion

        #endregion

        #region GetSelected...

        /// <summary>
        /// Returns null unless the current selection is itself a curve group.
        /// </summary>
        public Curve.CurvesGroup GetSelectedCurveGroup()
        {
            Curve.CurvesGroup curvesGroup = this.SelectedObject as Curve.CurvesGroup;

            return curvesGroup;
        }

        /// <summary>
        /// Resolves a curve by trying, in order: a legend (its Curve), a curve itself, then a
        /// segment from GetSelectedCurveSegment (its SegmentsCurve). A selected point or chart, or
        /// no selection, gives null.
        /// </summary>
        public Curve GetSelectedCurve()
        {
            Curve.CurveLegend curveLegend = this.SelectedObject as Curve.CurveLegend;
            if (curveLegend != null)
            {
                return curveLegend.Curve;
            }

            Curve curve = this.SelectedObject as Curve;
            if (curve != null)
            {
                return curve;
            }

            Curve.CurveSegment curveSegment = GetSelectedCurveSegment();
            if (curveSegment != null)
            {
                return curveSegment.SegmentsCurve;
            }

            return null;
        }

        /// <summary>
        /// A segment counts when selected directly or when it is the inner selection of a selected
        /// curve group. Any other selection gives null.
        /// </summary>
        public Curve.CurveSegment GetSelectedCurveSegment()
        {
            Curve.CurveSegment curveSegment = this.SelectedObject as Curve.CurveSegment;
            if (curveSegment != null)
            {
                return curveSegment;
            }

            Curve.CurvesGroup selectedCurvesGroup = this.SelectedObject as Curve.CurvesGroup;
            if (selectedCurvesGroup == null)
            {
                return null;
            }
            
            curveSegment = selectedCurvesGroup.SelectedObjectInCurvesGroup as Curve.CurveSegment;
            
            return curveSegment;
        }

        /// <summary>
        /// As with segments, a point is found directly or as the inner selection of a selected
        /// curve group, otherwise null.
        /// </summary>
        public Curve.CurvePoint GetSelectedCurvePoint()
        {
            Curve.CurvePoint curvePoint = this.SelectedObject as Curve.CurvePoint;
            if (curvePoint != null)
            {
                return curvePoint;
            }

            Curve.CurvesGroup selectedCurvesGroup = this.SelectedObject as Curve.CurvesGroup;
            if (selectedCurvesGroup != null)
            {
                curvePoint = selectedCurvesGroup.SelectedObjectInCurvesGroup as Curve.CurvePoint;
            }
            
            return curvePoint;
        }

        #endregion

        #region Curve info

        protected void ShowSelectedCurveDescription_EventHandler(Object sender, EventArgs e)
        {
            ShowSelectedCurveDescription(true);
        }

        /// <summary>
        /// Does nothing when no curve can be resolved from the selection.
        /// </summary>
        protected void ShowSelectedCurveDescription(bool showAsTooltip)
        {
            Curve selectedCurve = GetSelectedCurve();
            if (selectedCurve == null)
            {
                return;
            }

            ShowCurveDescription(selectedCurve, showAsTooltip);
        }

        /// <summary>
        /// Falls back to the legend text when the detailed description is null or empty. As a
        /// tooltip, the text is attached to the whole charts panel, not to one chart.
        /// </summary>
        protected void ShowCurveDescription(Curve curve, bool showAsTooltip)
        {
            Curve.CurveLegend curveLegend = curve.Legend;
            string curveDescriptionText = (curve.CurveDetailedDescription != null && curve.CurveDetailedDescription != string.Empty) ? curve.CurveDetailedDescription : curveLegend.LegendText;

            if (showAsTooltip)
            {
                _toolTip.SetToolTip(_chartsPanel, curveDescriptionText);
                _toolTip.Active = true;
            }
            else
            {
                // show in the message box
                Base_Lib.UserControls.CustomMessageBox.Show(curveDescriptionText, "Curve Info", 
                                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #endregion

        #region Notify charts

        /// <summary>
        /// Clears every chart's state object and flags its data as changed, then zeroes the
        /// displayed count. Selection and clicks then return at once, and DrawCharts draws nothing
        /// until the list is rebuilt.
        /// </summary>
        public void ResetAllChartsOnNoData()
        {
            NotifyChartsOnDataChanged(null, true, _charts_All);

            _numberOfDisplayedCharts = 0;
        }

        /// <summary>
        /// Every chart in the array gets the new state object. When the flag is false,
        /// ChartDataChanged keeps whatever value each chart already has rather than being reset.
        /// </summary>
        protected void NotifyChartsOnDataChanged(object chartStateObject, bool triggerChartDataChanged_Allways, ChartBase[] chartsToNotify)
        {
            foreach (ChartBase chart in chartsToNotify)
            {
                chart.ChartStateObject = chartStateObject;

                if (triggerChartDataChanged_Allways)
                {
                    chart.ChartDataChanged = true;
                }
            }
        }

        /// <summary>
        /// Only ReportChart instances are touched; other charts in _charts_All are skipped.
        /// </summary>
        public void ShowHideReportCharts()
        {
            foreach (ChartBase chart in _charts_All)
            {
                ReportChart reportChart = chart as ReportChart;
                if (reportChart != null)
                {
                    reportChart.ConfigureChartVisibility();
                }
            }
        }

        #endregion

        #region Display number of charts, available charts and charts-related GUI

        /// <summary>
        /// Padding and gaps in pixels that DrawCharts uses to split the panel into cells.
        /// </summary>
        protected Padding _chartsOuterPadding = new Padding(3, 3, 3, 3);
        protected int _horizontalDistanceBetweenCharts = 3;
        protected int _verticalDistanceBetweenCharts = 3;

        protected int _numberOfDisplayedCharts = 0;
        /// <summary>
        /// Four slots, matching the 2x2 grid laid out by DrawCharts. Only the first
        /// _numberOfDisplayedCharts entries are read.
        /// </summary>
        protected ChartBase[] _charts_Displayed = new ChartBase[4];

        public int NumberOfDisplayedCharts
        {
            get { return _numberOfDisplayedCharts; }
        }

        public int HorizontalDistanceBetweenCharts
        {
            get { return _horizontalDistanceBetweenCharts; }
        }

        public int VerticalDistanceBetweenCharts
        {
            get { return _verticalDistanceBetweenCharts; }
        }

        /// <summary>
        /// No range check is made. chartInd must be below the array length, and only indices under
        /// NumberOfDisplayedCharts hold charts laid out by DrawCharts.
        /// </summary>
        public ChartBase GetDisplayedChartAt(int chartInd)
        {
            return _charts_Displayed[chartInd];
        }

        protected ChartBase[] _charts_Printed = new ChartBase[4];

        public virtual ChartBase GetPrintedChartAt(int chartInd)
        {
            return _charts_Printed[chartInd];
        }

        /// <summary>
        /// Works in two passes over the same list: the first computes each cell and configures its
        /// chart, the second draws. With triggerChartsDataChanged, every chart is flagged as
        /// changed before it is configured.
        /// </summary>
        public void DrawCharts(bool triggerChartsDataChanged, bool reinitializeDisplayedChartsList)
        {
            if (reinitializeDisplayedChartsList) InitializeDisplayedChartsList();

            // One graphics wrapper over the charts panel is shared by all non-report charts.
            // Report charts draw on their own ReportPanel.
            NorvovikGraphics g = new PrinterGraphics(_chartsPanel.CreateGraphics());
            _chartsPanel.SuspendLayout();

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            ChartBase chart = null;
            ReportChart reportChart = null;
            int chartInitialLeft = _chartsOuterPadding.Left;
            int chartInitialTop = _chartsOuterPadding.Top;
            int width = 0, height = 0;
            // Example: a 400x300 panel with padding 3 gives totalWidth 394 and totalHeight 294.
            // Half cells are then (394-3)>>1 = 195 wide and (294-3)>>1 = 145 high, since >>1
            // halves and rounds down.
            int totalWidth = _chartsPanel.Width - _chartsOuterPadding.Left - _chartsOuterPadding.Right;
            int totalHeight = _chartsPanel.Height - _chartsOuterPadding.Top - _chartsOuterPadding.Bottom;
            int widthFor1Chart = (totalWidth - _horizontalDistanceBetweenCharts) >> 1;
            int heightFor1Chart = (totalHeight - _verticalDistanceBetweenCharts) >> 1;

            int chartIndex = 0;
            int numberOfDrawedCharts = 0;
            int numberOfDisabledReportChartsCurrentlyDisplayed = 0;

            int currRow = 0, currCol = 0;

            // Cells fill row by row, two columns per row. One chart gets 394x294. Two sit side by
            // side at 195x294. With three, the first row holds two 195x145 cells and the third
            // chart spans the second row at 394x145. Four form a 2x2 grid of 195x145.
            for (; chartIndex < _numberOfDisplayedCharts; chartIndex++)
            {
                chart = _charts_Displayed[chartIndex];

                //
                // Change chart sizes if they are displayed in 2x2 format
                //
                if (currRow == 0)
                {
                    height = _numberOfDisplayedCharts <= 2 ? totalHeight : heightFor1Chart;

                    if (currCol == 0)
                    {
                        width = _numberOfDisplayedCharts == 1 ? totalWidth : widthFor1Chart;
                    }
                    else
                    {
                        width = widthFor1Chart;
                    }
                }
                else
                {
                    height = heightFor1Chart;

                    if (currCol == 0)
                    {
                        width = _numberOfDisplayedCharts == 3 ? totalWidth : widthFor1Chart;
                    }
                    else
                    {
                        width = widthFor1Chart;
                    }
                }

                //
                // Configure chart sizes
                //
                if (triggerChartsDataChanged)
                {
                    chart.ChartDataChanged = true;
                }

                reportChart = chart as ReportChart;
                if (reportChart != null)
                {
                    int x, y, chartWidth, chartHeight;
                    // A single report chart gets the whole panel from (0,0), ignoring the outer
                    // padding. Otherwise it takes the same cell any chart would.
                    if (_numberOfDisplayedCharts == 1)
                    {
                        x = 0;
                        y = 0;
                        chartWidth = _chartsPanel.Width;
                        chartHeight = _chartsPanel.Height;
                    }
                    else
                    {
                        x = chartInitialLeft;
                        y = chartInitialTop;
                        chartWidth = width;
                        chartHeight = height;
                    }
                    reportChart.ConfigureChartObjects(g, x, y, chartWidth, chartHeight, _numberOfDisplayedCharts > 1, false);
                }
                else
                {
                    chart.ConfigureChartObjects(g, chartInitialLeft, chartInitialTop, width, height, _numberOfDisplayedCharts > 1, false);

                    // Counts charts that are not report charts. Any such chart means the shared
                    // panel graphics are cleared before drawing.
                    numberOfDisabledReportChartsCurrentlyDisplayed++;
                }
                numberOfDrawedCharts++;

                //
                // Increment indices for the next chart
                //
                if (currCol == 0)
                {
                    currCol++;
                    // The chained assignment also stores the widened value in width, which is
                    // recomputed at the top of the next iteration. The next column starts at, for
                    // example, 3 + 195 + 3 = 201.
                    chartInitialLeft += width = (width + _horizontalDistanceBetweenCharts);
                }
                else
                {
                    currCol = 0;
                    currRow++;

                    chartInitialLeft = _chartsOuterPadding.Left;
                    // After the second column, the next row starts back at the left padding and
                    // one cell height plus the gap lower, for example 3 + 145 + 3 = 151.
                    chartInitialTop += height = (height + _verticalDistanceBetweenCharts);
                }
            }

            if (numberOfDisabledReportChartsCurrentlyDisplayed > 0)
            {
                // Clearing comes after every chart is configured and before any is drawn, so
                // earlier output is wiped without erasing new output. The background follows the
                // print mode of the last chart configured.
                g.Clear(Base_Lib.Styles.ControlStyles.GetChartsBackground(chart.IsInPrintMode));
            }

            chartIndex = 0;
            for (; chartIndex < numberOfDrawedCharts; chartIndex++)
            {
                chart = _charts_Displayed[chartIndex];

                //
                // Draw charts
                //
                reportChart = chart as ReportChart;
                if (reportChart != null)
                {
                    // Report charts are drawn through a new graphics wrapper on their own report
                    // panel, not the shared one.
                    chart.DrawChart(new PrinterGraphics(reportChart.ReportPanel.CreateGraphics()));
                }
                else
                {
                    chart.DrawChart(g);
                }
            }

            // Pairs with the SuspendLayout call made before configuration.
            _chartsPanel.ResumeLayout();
        }

        /// <summary>
        /// Called by DrawCharts when asked to rebuild the list. DrawCharts then reads
        /// _charts_Displayed and _numberOfDisplayedCharts.
        /// </summary>
        public abstract void InitializeDisplayedChartsList();

        #endregion

        #region SelectingChartObjects

        /// <summary>
        /// Set by mouse selection. It may hold a chart, legend, curve, segment, point or curve
        /// group, which the GetSelected methods and menu handlers tell apart by type.
        /// </summary>
        protected ChartObject _selectedObject;

        public ChartObject SelectedObject
        {
            get { return _selectedObject; }
            set { _selectedObject = value; }
        }

        /// <summary>
        /// Clears the selection, then tests the displayed charts in order against inclusive bounds.
        /// The first chart that contains the point picks an object, and if it finds none the chart
        /// itself is selected. A point outside every chart leaves the selection null.
        /// </summary>
        public ChartObject SelectChartObjectOnChartsPanel(float X, float Y, MouseEventArgs e)
        {
            if (_numberOfDisplayedCharts == 0)
                return null;

            _selectedObject = null;

            for (int i = 0; i < _numberOfDisplayedCharts; i++)
            {
                ChartBase chart = GetDisplayedChartAt(i);

                if (X >= chart.ChartX && X <= chart.ChartX + chart.ChartWidth &&
                    Y >= chart.ChartY && Y <= chart.ChartY + chart.ChartHeight)
                {
                    _selectedObject = chart.SelectObjectOnChart(X, Y, e);
                    if (SelectedObject == null)
                        SelectedObject = chart;

                    break;
                }
            }

            return _selectedObject;
        }

        /// <summary>
        /// Runs on MouseDown of the charts panel. It reselects at the pointer, redraws only when
        /// the selected reference changed, then chooses a tooltip or a context menu from the
        /// selection type and the mouse button.
        /// </summary>
        public virtual void OnPanel_Main_MouseClick(object sender, MouseEventArgs e)
        {
            if (NumberOfDisplayedCharts == 0)
                return;

            ContextMenuStrip selectedObjectContextMenuStrip = null;

            object oldSelectedObject = _selectedObject;
            _selectedObject = SelectChartObjectOnChartsPanel(e.X, e.Y, e);
            if (!Object.ReferenceEquals(oldSelectedObject, _selectedObject))
            {
                // Redraws from the existing layout without flagging chart data as changed.
                DrawCharts(false, false);
            }
            if (_selectedObject != null)
            {
                if (SelectedObject is ChartBase)
                {
                    // A hit on a chart with no object under it offers the charts menu, whichever
                    // button was pressed.
                    selectedObjectContextMenuStrip = this.ContextMenuStripForCharts;
                }
                else
                {
                    // Show tooltip
                    string tooltipText = null;

                    if (_selectedObject is Curve.CurveLegend)
                    {
                        // A right press on a legend sets no menu, so the panel's menu is cleared
                        // further down.
                        if (e.Button == MouseButtons.Right)
                        {
                        }
                        else
                        {
                            Curve.CurveLegend curveLegend = (Curve.CurveLegend)_selectedObject;
                            Curve curve = curveLegend.Curve;

                            ShowCurveDescription(curve, true);
                        }
                    }
                    else if (_selectedObject is Curve.CurvePoint)
                    {
                        if (e.Button == MouseButtons.Right)
                        {
                            selectedObjectContextMenuStrip = ContextMenuStripForSelectedCurvePoint;
                        }
                        else
                        {
                            Curve.CurvePoint curvePoint = _selectedObject as Curve.CurvePoint;
                            // Left press on a point: the text comes from the coordinate-system
                            // chart that owns the point's curve.
                            tooltipText = curvePoint.PointsCurve.CurveCoordSystemChart.GenerateCurvePointInfo(curvePoint);
                        }
                    }
                    else
                    {
                        // Covers curves, segments and curve groups, resolved through
                        // GetSelectedCurve.
                        Curve curve = GetSelectedCurve();

                        if (curve != null)
                        {
                            if (e.Button == MouseButtons.Right)
                            {
                                selectedObjectContextMenuStrip = ContextMenuStripForSelectedCurve;
                                // Only a null description disables the item. An empty one leaves
                                // it enabled, and ShowCurveDescription then shows the legend text.
                                _toolStrip_ShowCurveDescription.Enabled = curve.CurveDetailedDescription != null;
                            }
                            else
                            {
                                Curve.CurveSegment curveSegment = GetSelectedCurveSegment();
                                if (curveSegment != null)
                                {
                                    tooltipText = curveSegment.SegmentsCurve.CurveCoordSystemChart.GenerateCurveSegmentInfo(curveSegment, e.X, e.Y);
                                }
                            }
                        }
                        if (curve != null && tooltipText != string.Empty)
                        {
                            _toolTip.SetToolTip(_chartsPanel, tooltipText);
                            _toolTip.Active = true;
                        }
                    }

                    if (tooltipText != null)
                    {
                        _toolTip.SetToolTip(_chartsPanel, tooltipText);
                        _toolTip.Active = true;
                    }
                }
            }

            if (SelectedObject != null)
            {
                // The menu is set on the panel of the chart that owns the selection. A null menu
                // there removes one left over from an earlier press.
                SelectedObject.ParentChart.ChartsPanel.ContextMenuStrip = selectedObjectContextMenuStrip;
            }
        }

        protected virtual ContextMenuStrip ContextMenuStripForSelectedCurve
        {
            get { return _contextMenuStripForSelectedCurve; }
        }

        /// <summary>
        /// Returns the same menu as ContextMenuStripForSelectedCurve unless overridden.
        /// </summary>
        protected virtual ContextMenuStrip ContextMenuStripForSelectedCurveGroup
        {
            get { return _contextMenuStripForSelectedCurve; }
        }

        protected virtual ContextMenuStrip ContextMenuStripForSelectedCurvePoint
        {
            get { return _contextMenuStripForSelectedCurvePoint; }
        }

        /// <summary>
        /// The getter sets the mode-switch item's text: one chart offers multiple mode, more than
        /// one offers single mode. With zero charts the text is left unchanged.
        /// </summary>
        protected virtual ContextMenuStrip ContextMenuStripForCharts
        {
            get
            {
                if (NumberOfDisplayedCharts == 1)
                {
                    _toolStrip_ShowSingleMultipleCharts.Text = "Display multiple charts";
                }
                else if (NumberOfDisplayedCharts > 1)
                {
                    _toolStrip_ShowSingleMultipleCharts.Text = "Display single chart";
                }
                return _contextMenuStripForCharts;
            }
        }

        /// <summary>
        /// Turns off the shared tooltip, then hides the menu and detaches it from the selected
        /// object's chart panel. With nothing selected, only the tooltip is turned off.
        /// </summary>
        public void HideTooltipsAndContextMenuStrip()
        {
            _toolTip.Active = false;
            if (SelectedObject != null && SelectedObject.ParentChart.ChartsPanel.ContextMenuStrip != null)
            {
                SelectedObject.ParentChart.ChartsPanel.ContextMenuStrip.Visible = false;
                SelectedObject.ParentChart.ChartsPanel.ContextMenuStrip = null;
            }
        }
        #endregion

    }

}
