/*
 * Prints reports page by page by handling the PrintDocument events, with the print manager acting
 * as print controller and supplying printer and page settings. BeginPrint resets the page
 * counters. Each PrintPage builds a NorvovikPrintPageEventArgs and passes it to OnPrintPageCustom.
 * That method checks the paper size, derives the page-to-clip scale factors, lays out the title,
 * header, footer and body rectangles, and counts pages on the first page. It then draws a summary
 * page or the page body, draws the footer and advances the page index. For an intervention
 * questionnaire template, the page is drawn into a bitmap instead, which is then scaled onto the
 * printer page. The derived table document splits a list of tables across pages, keeping the
 * current table and the number of its records already printed from one page to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using System.Windows.Forms;
using Base_Lib;
using Base_Lib.UserControls;
using Base_Lib.Drawing;
using DrawingGraphics= System.Drawing.Graphics;
using DrawingGraphicsUnit = System.Drawing.GraphicsUnit;
using System.Drawing;

namespace BelviVex.Printing
{
	public abstract class SpirolaPrintDocument: PrintDocument
	{
		/// <summary>
		/// Serves as the PrintController, as the source of printer and page settings, and as the
		/// factory for bitmap-backed page arguments.
		/// </summary>
		protected PrintManager _printManager;
		protected Font _reportTitle1_Font;
		protected Font _reportTitle2_Font;
		protected Font _reportLabels_Font;
		protected Font _reportText_Font;
        protected Font _reportTableColTitles_Font;
        protected Font _reportTableCells_Font;
        /// <summary>
        /// Set on the first page by InitializeNumOfPages. The base HasMorePages compares against
        /// it. A value of zero or less makes the footer show only the page number, without a total.
        /// </summary>
        protected int _numOfPages;
        protected int CurrPageInd { get { return _currPageInd; } }
        /// <summary>
        /// Holds -1 until OnBeginPrintCustom sets it to 0. It grows by one after each drawn page,
        /// so while a page is being drawn it is that page's zero-based index.
        /// </summary>
        private int _currPageInd = -1;
        /// <summary>
        /// Copied from _currPageInd after each completed page, so it counts the pages drawn since
        /// printing began. A cancelled page does not count.
        /// </summary>
        private int _numOfPrintedPages; public int NumOfPrintedPages { get { return _numOfPrintedPages; } }
        /// <summary>
        /// Non-null only while OnPrintPageCustom lays out and draws a page. The title and footer
        /// helpers take their Graphics from it, so they work only inside that window.
        /// </summary>
        protected NorvovikPrintPageEventArgs _printPageEventArgs_CurrPage;
        /// <summary>
        /// Width of the widest page-number footer text drawn in this run. It is reset to the first
        /// page's width on page 0.
        /// </summary>
        protected int _maxWidthOfPageNumBoundingRectangle; public int MaxWidthOfPageNumBoundingRectangle {
            get { return _maxWidthOfPageNumBoundingRectangle; }
        }
        /// <summary>
        /// One rectangle per page index, created lazily when footers are drawn. Reset sets the list
        /// to null, and a reprint reuses the existing entries.
        /// </summary>
        protected List<NorvovikRectangle> _pageNumBoundingRectangles;
        public List<NorvovikRectangle> PageNumBoundingRectangles { get { return _pageNumBoundingRectangles; } }
        protected bool _printingOnlyToInitPageLayoutInfo = false;
        public bool PrintingOnlyToInitPageLayoutInfo { get { return _printingOnlyToInitPageLayoutInfo; } }
        /// <summary>
        /// Body area left once the title, header and footer are placed. It is in graphics units and
        /// is handed to InitializeNumOfPages on the first page.
        /// </summary>
        protected  Rectangle _rectangleWithinWhichToPrint = new Rectangle();
        protected Rectangle _contentsBoundingRect = new Rectangle(); //to draw header and footer w/out overlapping the table...
        public Rectangle ContentsBoundingRect { get { return _contentsBoundingRect; } }
        protected Rectangle _tempRectangle_1 = new Rectangle(); //to avoid unnecessary allocation...
        protected Rectangle _tempRectangle_2 = new Rectangle(); //to avoid unnecessary allocation...
        protected StringFormat _tempStringFormat = new StringFormat(); //to avoid necessity of allocating this...
        /// <summary>
        /// Multipliers from page units (the bounds of PrintPageEventArgs) to the units of the
        /// visible clip. They are recomputed at the start of every page and stay 1.0 until the
        /// first page.
        /// </summary>
        protected float _transformToPixel_Factor_X = 1.0f, _transformToPixel_Factor_Y = 1.0f; //default values
        /// <summary>
        /// Truncates toward zero. For example, with a factor of 0.96, an x of 50 becomes 48.
        /// </summary>
        protected int ToGraphicsPixelInt_X(float x)
        {
            return (int)(x * _transformToPixel_Factor_X);
        }
        protected int ToGraphicsPixelInt_Y(float y)
        {
            return (int)(y * _transformToPixel_Factor_Y);
        }
        /// <summary>
        /// When false, OnPrintPageCustom cancels the page without showing a message.
        /// </summary>
        protected bool _documentWasSuccessfullyInitialized = true;
        public bool DocumentWasSuccessfullyInitialized { get { return _documentWasSuccessfullyInitialized; } }
        /// <summary>
        /// Makes the print manager this document's PrintController and copies its printer and
        /// default page settings. The fonts come from the shared pool.
        /// </summary>
        public SpirolaPrintDocument(PrintManager printManager)
		{
            _printManager = printManager;

            this.PrintController = _printManager;
			this.PrinterSettings = _printManager.PrinterSettings;
            this.DefaultPageSettings = _printManager.PageSettings;

            _reportTitle1_Font = ObjectPools.Fonts.GetFont(15, FontStyle.Bold);
            _reportTitle2_Font = ObjectPools.Fonts.GetFont(14, FontStyle.Bold);
            _reportLabels_Font = ObjectPools.Fonts.GetFont(12, FontStyle.Bold);
            _reportText_Font = ObjectPools.Fonts.GetFont(12, FontStyle.Regular);
            _reportTableColTitles_Font = ObjectPools.Fonts.GetFont(11, FontStyle.Bold);
            _reportTableCells_Font = ObjectPools.Fonts.GetFont(11, FontStyle.Regular);
        }

        #region drawing...
        /// <summary>
        /// Hook called once the contents and body rectangles are ready, just before the page body
        /// is drawn. It does nothing by default.
        /// </summary>
        protected virtual void OnPageDetailsReadyToBeDrawn(NorvovikPrintPageEventArgs e)
        {
        }
        /// <summary>
        /// Drops the per-page arguments and the page-number rectangles, so the next run builds them
        /// again.
        /// </summary>
        public virtual void Reset()
        {
            _printPageEventArgs_CurrPage = null;
            _pageNumBoundingRectangles = null;
        }
        public virtual string PageTitle { get { return string.Empty; } }
        /// <summary>
        /// Read before the page index advances. With _numOfPages 3, index 1 gives true and index 2
        /// gives false.
        /// </summary>
        protected virtual bool HasMorePages { get { return _currPageInd < _numOfPages - 1; } }
        /// <summary>
        /// Sealed so that subclasses extend it through OnBeginPrintCustom.
        /// </summary>
        protected sealed override void OnBeginPrint(PrintEventArgs e)
        {
			OnBeginPrintCustom(e);
        }
        /// <summary>
        /// Raises the base BeginPrint handling and then zeroes both counters. Overrides must call
        /// this, or pages would start from a stale index.
        /// </summary>
        public virtual void OnBeginPrintCustom(PrintEventArgs e)
        {
            base.OnBeginPrint(e);

            _currPageInd = 0;
            _numOfPrintedPages = 0;
        }
        /// <summary>
        /// Every page gets the print manager's page settings, replacing whatever the event
        /// proposed.
        /// </summary>
        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            base.OnQueryPageSettings(e);
            var pageSettings = _printManager.PageSettings;
            e.PageSettings = pageSettings;
        }
        /// <summary>
        /// A value of -1 means the margin bounds are used. A positive value makes OnPrintPageCustom
        /// center an area of that size on the page.
        /// </summary>
        public virtual int FixedPageMarginsWidth { get { return -1; } }
        public virtual int FixedPageMarginsHeight { get { return -1; } }
        /// <summary>
        /// Sealed. It decides whether the page draws straight to the printer or, for a
        /// questionnaire template, into a bitmap that is scaled onto the page afterwards.
        /// </summary>
        protected sealed override void OnPrintPage(PrintPageEventArgs e)
        {
            NorvovikPrintPageEventArgs spirolaPrintPageEventArgs = null;

            // Mono's printer graphics (libgdiplus, CUPS) report an empty visible clip, and in their
            // default unit they place text in points but shapes in hundredths of an inch. In points
            // scaled to hundredths of an inch both land where the page bounds say (text prints at
            // 72% of its size there). The same graphics serve every page, so the scale is set anew.
            if (e.Graphics.VisibleClipBounds.IsEmpty)
            {
                e.Graphics.PageUnit = GraphicsUnit.Point;
                e.Graphics.ResetTransform();
                e.Graphics.ScaleTransform(0.72f, 0.72f);
            }

            // Only an intervention questionnaire flagged as a template takes the bitmap path.
            // Every other document draws directly through the wrapped event.
            var printDocument_IntervQuestionnaire = this as BelviVex.Printing.Intervention.PrintDocument_IntervQuestionnaire;
            bool printingToInterventionPlanQuestTemplate;

            if (printDocument_IntervQuestionnaire != null && printDocument_IntervQuestionnaire.IsIntervPlanQuestTemplate)
            {
                printingToInterventionPlanQuestTemplate = true;
                // These arguments come from the print manager and carry a PageBitmap, which is
                // copied onto the printer page below.
                spirolaPrintPageEventArgs = _printManager.CreateNorvovikPrintPageEventArgs(300, this);
            }
            else
            {
                printingToInterventionPlanQuestTemplate = false;
                // Wraps the real event together with the current page index.
                spirolaPrintPageEventArgs = new NorvovikPrintPageEventArgs(e, _currPageInd, null, false);
            }

            OnPrintPageCustom(spirolaPrintPageEventArgs);

            if (printingToInterventionPlanQuestTemplate)
            {
                // The template arguments are separate from e, so their cancel and more-pages flags
                // must be copied back, or the print loop would not see them.
                e.Cancel = spirolaPrintPageEventArgs.PrintPageEventArgs.Cancel;
                e.HasMorePages = spirolaPrintPageEventArgs.PrintPageEventArgs.HasMorePages;
                if (e.Cancel == true) return;

                float drawSize_width, drawSize_height;
                // Mono's empty clip (above): the bitmap fills the page bounds instead.
                RectangleF visibleClipBounds = e.Graphics.VisibleClipBounds;
                if (visibleClipBounds.IsEmpty) visibleClipBounds = e.PageBounds;

                // Fits the bitmap inside the clip while keeping its aspect ratio. Example: a
                // 850x1100 bitmap (ratio 0.773) on an 800x1100 clip (ratio 0.727) gets width 800
                // and height 1035.
                float printedImageRatio = spirolaPrintPageEventArgs.PageBitmap.Width / (float)spirolaPrintPageEventArgs.PageBitmap.Height;
                float displayedImageRatio = visibleClipBounds.Width / visibleClipBounds.Height;

                if (displayedImageRatio < printedImageRatio)
                {
                    drawSize_width = visibleClipBounds.Width;
                    drawSize_height = drawSize_width / printedImageRatio;
                }
                else
                {
                    drawSize_height = visibleClipBounds.Height;
                    drawSize_width = drawSize_height * printedImageRatio;
                }

                // Left-aligned and bottom-aligned. In the example above the image starts 65 units
                // below the clip top.
                e.Graphics.DrawImage(spirolaPrintPageEventArgs.PageBitmap,
                    visibleClipBounds.X, visibleClipBounds.Y + (visibleClipBounds.Height - drawSize_height), drawSize_width, drawSize_height);
            }
        }
        /// <summary>
        /// Cancels when the paper differs from the configured default or initialization failed, and
        /// shows a message only for the paper case. Otherwise it lays out the page in order: title,
        /// header, footer height, body rectangle, page count, body, footer. Then it advances the
        /// page index.
        /// </summary>
        public virtual void OnPrintPageCustom(NorvovikPrintPageEventArgs e)
        {
            // Paper sizes are compared in hundredths of an inch against the current settings'
            // default page size.
            if (e.PrintPageEventArgs.PageSettings.PaperSize.Width != Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthHandredthsOfInches ||
                e.PrintPageEventArgs.PageSettings.PaperSize.Height != Settings.Settings.CurrSettings.DefaultPageSettings.PageHeightHandredthsOfInches ||
                !_documentWasSuccessfullyInitialized)
            {
                e.PrintPageEventArgs.Cancel = true;
                e.PrintPageEventArgs.HasMorePages = false;
                if (e.PrintPageEventArgs.PageSettings.PaperSize.Width != Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthHandredthsOfInches ||
                    e.PrintPageEventArgs.PageSettings.PaperSize.Height != Settings.Settings.CurrSettings.DefaultPageSettings.PageHeightHandredthsOfInches)
                {
                    CustomMessageBox.Show(String.Format("SPIROLA documents can be printed only on Letter format paper (8.5 x 11 inches).{0}Please make sure that your printer is configured to allow printing Letter format documents.", Environment.NewLine), "Wrong paper format...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // Returns before the page index advances, so the counters stay where they were.
                return;
            }

            // Raises the PrintPage event for any subscribers before layout starts.
            base.OnPrintPage(e.PrintPageEventArgs);

            // These factors convert page units to the units of the visible clip. Every
            // ToGraphicsPixelInt call after this line depends on them, so they must be set before
            // any layout is done.
            // Mono's printer graphics (libgdiplus, CUPS) report an empty visible clip; there the
            // page bounds, in the same units, are the visible area.
            RectangleF visibleClipBounds = e.Graphics.VisibleClipBounds;
            if (visibleClipBounds.IsEmpty) visibleClipBounds = e.PrintPageEventArgs.PageBounds;
            // These factors are the clip-to-page ratios. For example, a clip 816 wide over page
            // bounds 850 gives 0.96.
            _transformToPixel_Factor_X = visibleClipBounds.Width / e.PrintPageEventArgs.PageBounds.Width;
            _transformToPixel_Factor_Y = visibleClipBounds.Height / e.PrintPageEventArgs.PageBounds.Height;

            e.Graphics.Clear(Color.White);
            bool isCurrPageASummaryPage = IsCurrPageASummaryPage;

            // Publishes the current arguments so the title and footer helpers can reach the
            // Graphics.
            _printPageEventArgs_CurrPage = e;

            int bounds_Left = e.PrintPageEventArgs.MarginBounds.X;
            int bounds_Top = e.PrintPageEventArgs.MarginBounds.Y;
            int bounds_Width = e.PrintPageEventArgs.MarginBounds.Width;
            int bounds_height = e.PrintPageEventArgs.MarginBounds.Height;

            int specialMarginWidth = FixedPageMarginsWidth;
            int specialMarginHeight = FixedPageMarginsHeight;

            // Starts as false and receives its real value only after the body has been drawn.
            e.PrintPageEventArgs.HasMorePages = false;

            // A fixed size replaces the margin bounds and is centered on the page. For example,
            // page width 850 and fixed width 750 give left = X + 50, because the shift right by
            // one halves the 100 units of slack.
            if (specialMarginWidth > 0 || specialMarginHeight > 0)
            {
                if (specialMarginWidth > 0)
                {
                    bounds_Width = specialMarginWidth;
                    bounds_Left = e.PrintPageEventArgs.PageBounds.X + ((e.PrintPageEventArgs.PageBounds.Width - bounds_Width) >> 1);
                }
                if (specialMarginHeight > 0)
                {
                    bounds_height = specialMarginHeight;
                    bounds_Top = e.PrintPageEventArgs.PageBounds.Y + ((e.PrintPageEventArgs.PageBounds.Height - bounds_height) >> 1);
                }
            }

            //to draw header and footer w/out overlapping the table...
            _contentsBoundingRect.X = ToGraphicsPixelInt_X(bounds_Left + 1);
            _contentsBoundingRect.Width = ToGraphicsPixelInt_Y(bounds_Width - 2);
            _contentsBoundingRect.Y = ToGraphicsPixelInt_X(bounds_Top + 1);
            // Each edge moves inward by one page unit, so the width and height lose two units
            // before conversion.
            _contentsBoundingRect.Height = ToGraphicsPixelInt_Y(bounds_height - 2);

            int pageFooterHeight = 0;
            // The title sits a subclass-defined offset (5 by default) below the contents top.
            int title_Y = _contentsBoundingRect.Y + ToGraphicsPixelInt_Y(VerticalOffsetOfTitleFromeContentsBoundRect);
            int nextElementTop = title_Y;
            Rectangle pageTitleBounds = new Rectangle(0, title_Y, 0, 0);
            // Content below a drawn title starts after the title plus an offset (50 by default).
            // Without a title, the header starts at the title's Y.
            if (DrawPageTitle(title_Y, ref pageTitleBounds))
            {
                nextElementTop = pageTitleBounds.Bottom + ToGraphicsPixelInt_Y(VerticalOffsetOfContentsFromPageTitle);
            }

            // The header may push nextElementTop further down.
            DrawPageHeader(ref nextElementTop);
            // A measure-only pass finds the footer height, so the contents rectangle can be
            // shortened before the body is laid out. The Y passed here matters only when drawing.
            DrawOrFindPageFooterHeight(false, _contentsBoundingRect.Bottom - ToGraphicsPixelInt_Y(40), out pageFooterHeight);
            _contentsBoundingRect.Height -= pageFooterHeight;

            // The body is inset 2 units at the left and right, starts 3 units below the header and
            // stops 2 units above the shortened contents bottom.
            _rectangleWithinWhichToPrint.X = _contentsBoundingRect.X + ToGraphicsPixelInt_X(2);
            _rectangleWithinWhichToPrint.Width = _contentsBoundingRect.Width - ToGraphicsPixelInt_X(4);
            _rectangleWithinWhichToPrint.Y = nextElementTop + ToGraphicsPixelInt_Y(3);
            _rectangleWithinWhichToPrint.Height = _contentsBoundingRect.Bottom - ToGraphicsPixelInt_Y(2) - _rectangleWithinWhichToPrint.Y;
            // The page count is computed once, on page 0, from the first page's body rectangle.
            // Later pages rely on that count.
            if (_currPageInd == 0)
            {
                _numOfPages = InitializeNumOfPages(_rectangleWithinWhichToPrint);
            }

            OnPageDetailsReadyToBeDrawn(e);
            // Only page 0 can be a summary page. On a summary page, DrawSummaryPage replaces
            // DrawPage.
            if (IsCurrPageASummaryPage)
            {
                DrawSummaryPage();
            }
            else
            {
                DrawPage(e);
            }

            // Set before the index advances, so HasMorePages judges against the page just drawn.
            e.PrintPageEventArgs.HasMorePages = this.HasMorePages;
            bool drawFooter = true;
            // The footer is drawn at the bottom of the shortened contents rectangle, which is
            // where its height was reserved.
            DrawOrFindPageFooterHeight(drawFooter, _contentsBoundingRect.Bottom, out pageFooterHeight);

            _currPageInd++;
            _numOfPrintedPages = _currPageInd;

            _printPageEventArgs_CurrPage = null;
        }

        /// <summary>
        /// A null or blank title yields zero-size bounds and false. Otherwise X defaults to 50
        /// units in, and the width defaults to the span ending 50 units before the right edge.
        /// Without an offset, the title is centered on its measured width: content X 100, width 700
        /// and a measured width 300 give X 300. After drawing, the bounds shrink to the measured
        /// size plus one, so callers can use Bottom.
        /// </summary>
        protected bool DrawPageTitle(int pageTitle_Coord_Y, int? pageTitle_Offset_X, int? pageTitle_Width, ref Rectangle pageTitleBounds)
        {
            pageTitleBounds.Y = pageTitle_Coord_Y;
            if (PageTitle == null || PageTitle.Trim() == String.Empty)
            {
                pageTitleBounds.X = 0;
                pageTitleBounds.Width = 0;
                pageTitleBounds.Height = 0;
                return false;
            }

            pageTitleBounds.Y = pageTitle_Coord_Y;

            if (pageTitle_Offset_X != null)
            {
                pageTitleBounds.X = _contentsBoundingRect.X + pageTitle_Offset_X.Value;
            }
            else
            {
                pageTitleBounds.X = _contentsBoundingRect.X + ToGraphicsPixelInt_X(50);
            }

            if (pageTitle_Width != null)
            {
                pageTitleBounds.Width = pageTitle_Width.Value;
            }
            else
            {
                pageTitleBounds.Width = _contentsBoundingRect.Right - ToGraphicsPixelInt_X(50) - pageTitleBounds.X;
            }

            pageTitleBounds.Height = _contentsBoundingRect.Height;

            SizeF pageTitleSizeF;

            NorvovikGraphics spirolaGraphics = _printPageEventArgs_CurrPage.Graphics;
            // The shared string format is reset to top-left alignment here because other code may
            // have changed it.
            _tempStringFormat.Alignment = StringAlignment.Near;
            _tempStringFormat.LineAlignment = StringAlignment.Near;

            pageTitleSizeF = spirolaGraphics.MeasureString(PageTitle,
                _reportTitle1_Font, pageTitleBounds.Width, _tempStringFormat);

            if (pageTitle_Offset_X == null)
            {
                pageTitleBounds.X = _contentsBoundingRect.X + ((_contentsBoundingRect.Width - (int)pageTitleSizeF.Width) >> 1);
            }

            spirolaGraphics.DrawString(PageTitle, _reportTitle1_Font,
                    DrawingObjects.BlackBrush, (RectangleF)pageTitleBounds, _tempStringFormat);

            pageTitleBounds.Width = (int)(pageTitleSizeF.Width + 1);
            pageTitleBounds.Height = (int)(pageTitleSizeF.Height + 1);

            return true;
        }
        /// <summary>
        /// Default overload: a centered title with automatic width.
        /// </summary>
        protected virtual bool DrawPageTitle(int pageTitle_Coord_Y, ref Rectangle pageTitleBounds)
        {
            return DrawPageTitle(pageTitle_Coord_Y, null, null, ref pageTitleBounds);
        }
        protected virtual void DrawPageHeader(ref int pageHeaderBottom)
        {
            //to be overriden if necessary...
        }

        /// <summary>
        /// Each read asks the pool for an 11-size regular font.
        /// </summary>
        protected virtual Font PageFooterText_Font
        {
            get
            {
                return ObjectPools.Fonts.GetFont(11, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Measuring rounds both sizes up to whole units. When measuteText is false, the ref values
        /// are left as passed in.
        /// </summary>
        public void DrawOrMeasurePageNum(string pageNumText, bool measuteText, bool drawText, NorvovikGraphics spirolaGraphics, int x, int y, ref int drawnTextWidth, ref int drawnTextHeight)
        {
            if (measuteText)
            {
                SizeF pageNumSizeF = spirolaGraphics.MeasureString(pageNumText, PageFooterText_Font);
                drawnTextWidth = (int)Math.Ceiling(pageNumSizeF.Width);
                drawnTextHeight = (int)Math.Ceiling(pageNumSizeF.Height);
            }

            if (drawText)
            {
                spirolaGraphics.DrawString(pageNumText, PageFooterText_Font, DrawingObjects.BlackBrush, x, y);
            }
        }
        /// <summary>
        /// Hook for extra footer drawing, given the footer text and its Y coordinate. It does
        /// nothing by default.
        /// </summary>
        protected virtual void PerformAdditionalDrawingOnPageFooter(NorvovikGraphics spirolaGraphics, string pageNumText, int y)
        {
        }
        /// <summary>
        /// Footer text is "current/total", for example "3/5" at index 2 of 5 pages, or just "3"
        /// when no total is known. The height returned is the measured text height plus 5 units.
        /// When drawing, the text is placed 80 units left of the contents right edge and 5 units
        /// below curr_Y.
        /// </summary>
        protected void DrawOrFindPageFooterHeight(bool drawPageFooter, int curr_Y, out int pageFooterHeight)
        {
            pageFooterHeight = 0;

            int pageNumHeight = 0;
            int pageNumWidth = 0;

            // Draw footer
            String pageFooterText;
            if (_numOfPages > 0)
            {
                //with total number of pages...
                pageFooterText = String.Format("{0}/{1}", _currPageInd + 1, _numOfPages);
            }
            else
            {
                //without total number of pages...
                pageFooterText = (_currPageInd + 1).ToString();
            }
            DrawOrMeasurePageNum(pageFooterText, true, false, _printPageEventArgs_CurrPage.Graphics, 0, 0, ref pageNumWidth, ref pageNumHeight);

            pageFooterHeight = pageNumHeight + ToGraphicsPixelInt_Y(5);

            if (drawPageFooter)
            {
                NorvovikRectangle pageNumBoundingRectangle = null;
                if (_pageNumBoundingRectangles == null)
                {
                    _pageNumBoundingRectangles = new List<NorvovikRectangle>(10);
                }
                // List positions match page indices because pages are drawn in order from 0. On a
                // reprint, the stored rectangle for that index is reused.
                if (_currPageInd < _pageNumBoundingRectangles.Count)
                {
                    pageNumBoundingRectangle = _pageNumBoundingRectangles[_currPageInd];
                }
                else
                {
                    pageNumBoundingRectangle = new NorvovikRectangle();
                    _pageNumBoundingRectangles.Add(pageNumBoundingRectangle);
                }

                pageNumBoundingRectangle.X = _contentsBoundingRect.Right - ToGraphicsPixelInt_X(80);
                pageNumBoundingRectangle.Y = curr_Y + ToGraphicsPixelInt_Y(5);
                pageNumBoundingRectangle.Width = pageNumWidth;
                pageNumBoundingRectangle.Height = pageNumHeight;
                // The page-0 width restarts the maximum for the run. Wider texts on later pages
                // raise it.
                if (_currPageInd == 0 || pageNumWidth > _maxWidthOfPageNumBoundingRectangle)
                    _maxWidthOfPageNumBoundingRectangle = pageNumWidth;

                DrawOrMeasurePageNum(pageFooterText, false, true, _printPageEventArgs_CurrPage.Graphics, pageNumBoundingRectangle.X, pageNumBoundingRectangle.Y, ref pageNumWidth, ref pageNumHeight);
                PerformAdditionalDrawingOnPageFooter(_printPageEventArgs_CurrPage.Graphics,
                    pageFooterText, pageNumBoundingRectangle.Y);
            }
        }
        /// <summary>
        /// Receives the body rectangle of the first page. A result of zero or less leaves the
        /// footer without a total.
        /// </summary>
        protected abstract int InitializeNumOfPages(Rectangle rectangleWithinWhichToPrint);
        /// <summary>
        /// Draws one page's body inside _rectangleWithinWhichToPrint. It is called for every page
        /// that is not a summary page.
        /// </summary>
        protected abstract void DrawPage(NorvovikPrintPageEventArgs e);
        protected virtual void DrawSummaryPage() { }
        protected virtual bool HasSummaryPage
        {
            get { return false; }
        }

        /// <summary>
        /// Given in page units and converted with the Y factor where it is used.
        /// </summary>
        protected virtual int VerticalOffsetOfTitleFromeContentsBoundRect
        {
            get { return 5; }
        }
        protected virtual int VerticalOffsetOfContentsFromPageTitle
        {
            get { return 50; }
        }
        /// <summary>
        /// True only on page 0, and only when the document has a summary page.
        /// </summary>
        protected bool IsCurrPageASummaryPage { get { return _currPageInd == 0 && HasSummaryPage; } }
        #endregion

        /// <summary>
        /// Sealed so that subclasses extend it through OnEndPrintCustom, which must call base.
        /// </summary>
        protected sealed override void OnEndPrint(PrintEventArgs e)
        {
            OnEndPrintCustom(e);
        }
        public virtual void OnEndPrintCustom(PrintEventArgs e)
        {
            base.OnEndPrint(e);
        }

        #region ReportTableInfo class...
        /// <summary>
        /// Records column header rectangles and tracks the smallest box that encloses all of them.
        /// </summary>
        public class ReportTableInfo_DELETE_THIS
        {
            public class ColInfo
            {
                protected ReportTableInfo_DELETE_THIS _reportTableInfo;
                protected string _title;
                protected int _x;
                protected int _y;
                protected int _width;
                protected int _height;
                protected bool _cellValueShouldBeRendered;
                /// <summary>
                /// Cell values are rendered unless the other constructor says otherwise.
                /// </summary>
                public ColInfo(string title, int x, int y, int width, int height)
                    : this(title, x, y, width, height, true)
                { }
                public ColInfo(string title, int x, int y, int width, int height, bool cellValueShouldBeRendered)
                {
                    _cellValueShouldBeRendered = cellValueShouldBeRendered;
                    _title = title;
                    _x = x;
                    _y = y;
                    _width = width;
                    _height = height;
                }
                /// <summary>
                /// Set by AddColInfo to the table the column was added to.
                /// </summary>
                public ReportTableInfo_DELETE_THIS ReportTableInfo { get { return _reportTableInfo; } set { _reportTableInfo = value; } }
                public bool CellValueShouldBeRendered { get { return _cellValueShouldBeRendered; } }
                public string Title { get { return _title; } }
                public int X { get { return _x; } set { _x = value; } }
                public int Y { get { return _y; } set { _y = value; } }
                public int Width { get { return _width; } }
                public int Height { get { return _height; } }
                public int Right { get { return _x + _width; } }
                public int Bottom { get { return _y + _height; } }
            }

            protected List<ColInfo> _colInfos = new List<ColInfo>(10);

            /// <summary>
            /// Start at the extreme integer values, so the first added column sets all four bounds.
            /// </summary>
            protected int _headerColsTop = Int32.MaxValue;
            protected int _headerColsBottom = Int32.MinValue;
            protected int _tableLeft = Int32.MaxValue;
            protected int _tableRight = Int32.MinValue;

            public ReportTableInfo_DELETE_THIS()
            {

            }
            /// <summary>
            /// Widens the enclosing box to take in the new column. Columns (0,10,100x20) and
            /// (100,5,50x30) give top 5, bottom 35, left 0 and right 150, so the header height is
            /// 30 and the table width is 150.
            /// </summary>
            public ColInfo AddColInfo(ColInfo colInfo)
            {
                _colInfos.Add(colInfo);
                colInfo.ReportTableInfo = this;
                if (_headerColsBottom < colInfo.Bottom)
                {
                    _headerColsBottom = colInfo.Bottom;
                }
                if (_headerColsTop > colInfo.Y)
                {
                    _headerColsTop = colInfo.Y;
                }

                if (_tableLeft > colInfo.X)
                {
                    _tableLeft = colInfo.X;
                }
                if (_tableRight < colInfo.Right)
                {
                    _tableRight = colInfo.Right;
                }
                return colInfo;
            }

            public int NumOfColumns { get { return _colInfos.Count; } }

            public ColInfo this[int index] { get { return _colInfos[index]; } }

            public int HeaderColsHeight { get { return _headerColsBottom - _headerColsTop; } }
            public int TableLeft { get { return _tableLeft; } }
            public int TableRight { get { return _tableRight; } }
            public int TableWidth { get { return TableRight - TableLeft; } }
        }
        #endregion ReportTableInfo class...
    }

    /// <summary>
    /// Prints a series of tables, continuing each one across pages. The current table index and the
    /// count of its printed records carry over between pages.
    /// </summary>
    public abstract class SpirolaPrintDocumentWithTable: SpirolaPrintDocument
    {
        protected List<ReportTableInfo> _reportTables = new List<ReportTableInfo>();
        /// <summary>
        /// Both values are set back to zero when page 0 is drawn.
        /// </summary>
        protected int _currTableInd = 0;
        protected int _numOfCurrTablePrintedRecords = 0;

        public SpirolaPrintDocumentWithTable(PrintManager printManager)
            : base(printManager)
        {
        }
        /// <summary>
        /// Also empties the table list, so InitTables must run again before the next print.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _reportTables.Clear();
        }
        /// <summary>
        /// Stops at the first null from CreateTable, so later indices are not created. Each table
        /// has its title and row-cell infos initialized before it is added.
        /// </summary>
        protected void InitTables(int numOfTables)
        {
            _reportTables.Clear();
            for (int tableInd = 0; tableInd < numOfTables; tableInd++)
            {
                ReportTableInfo table = CreateTable(tableInd);
                if (table == null) return;
                table.InitTitleAndRowCellInfos();
                _reportTables.Add(table);
            }
        }

        /// <summary>
        /// After the summary, each table is drawn if at least one row fits, together with any
        /// title, cell-title row and summary it needs. A table that does not finish ends the page.
        /// A finished table is followed by the next one, 30 units lower, unless each table starts
        /// on a new page or the Y position is past the bottom.
        /// </summary>
        protected override void DrawPage(NorvovikPrintPageEventArgs e)
        {
            int curr_Y= 0;

            if (e.PageInd == 0)
            {
                _currTableInd = 0;
                _numOfCurrTablePrintedRecords = 0;
            }

            DrawSummary(out curr_Y);

            ReportTableInfo reportTableInfo = null;

            while (_currTableInd < _reportTables.Count)
            {
                reportTableInfo = _reportTables[_currTableInd];

                int tableSummaryBlockHeight = 0;
                bool drawTableTitle = true;
                bool drawCellTitles = true;

                int theoreticalRowHeightOnCurrPage = reportTableInfo.GetRowHeight(false);

                // A continuing table repeats its title and cell-title row only if the subclass
                // allows it. A table starting fresh also reserves room for its summary block.
                if (_numOfCurrTablePrintedRecords != 0)
                {
                    drawTableTitle = !DrawEachTableTitleOnlyOnce;
                    drawCellTitles = !DrawEachTableTitleCellsRowOnlyOnce;
                }
                else
                {
                    DrawOrFindDimensionsOfTableSummary(_currTableInd, false, curr_Y, out tableSummaryBlockHeight);
                    theoreticalRowHeightOnCurrPage += tableSummaryBlockHeight;
                }

                if (drawTableTitle)
                {
                    theoreticalRowHeightOnCurrPage += reportTableInfo.ReportTableTitleHeight;
                }
                if (drawCellTitles)
                {
                    theoreticalRowHeightOnCurrPage += reportTableInfo.GetRowHeight(true);
                }

                // If the first row plus its headings will not fit, the page ends here.
                // HasMorePages stays true because the table remains.
                if (curr_Y + theoreticalRowHeightOnCurrPage > TableBoundsBottomY)
                {
                    return;
                }

                // The summary is drawn at the current Y, and the Y moves down by its height.
                DrawOrFindDimensionsOfTableSummary(_currTableInd, true, curr_Y, out tableSummaryBlockHeight); curr_Y += tableSummaryBlockHeight;

                int numOfPrintedRecordsOnCurrPage;

                // Rows start 10 units below the summary and must end above TableBoundsBottomY. The
                // call returns the new Y position.
                ReportTableInfo.DrawTable(_printPageEventArgs_CurrPage.Graphics, reportTableInfo,
                    drawTableTitle, drawCellTitles, _numOfCurrTablePrintedRecords, curr_Y + 10,
                    TableBoundsBottomY,
                    out numOfPrintedRecordsOnCurrPage, out curr_Y);
                // Adding one to the returned value gives the number of this table's records done,
                // so the value is taken as the index of the last row drawn. For example, if the
                // last row drawn has index 24, 25 records are done.
                _numOfCurrTablePrintedRecords = numOfPrintedRecordsOnCurrPage + 1;
                // When every row is done, the next table begins. Otherwise the page is full and
                // drawing continues on the next page.
                if (_numOfCurrTablePrintedRecords == reportTableInfo.NumOfRows)
                {
                    _currTableInd++;
                    _numOfCurrTablePrintedRecords = 0;
                    if (_currTableInd >= _reportTables.Count)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                curr_Y += 30;

                if (StartEachTableFromNewPage || curr_Y > TableBoundsBottomY)
                {
                    return;
                }
            }
        }
        protected abstract void DrawSummary(out int curr_Y_Coord);

        protected abstract void DrawOrFindDimensionsOfTableSummary(int tableInd, bool drawTableSummary, int curr_Y_Coord, out int summaryBlockHeight);
        protected abstract ReportTableInfo CreateTable(int tableInd);

        /// <summary>
        /// Overrides the page-count test: more pages follow while any table remains, whatever
        /// _numOfPages says.
        /// </summary>
        protected override bool HasMorePages { get { return _currTableInd < _reportTables.Count; } }

        protected abstract bool DrawEachTableTitleOnlyOnce { get; }
        protected abstract bool DrawEachTableTitleCellsRowOnlyOnce { get; }
        /// <summary>
        /// The lowest Y that table content may reach on a page.
        /// </summary>
        protected abstract int TableBoundsBottomY { get; }
        protected abstract bool StartEachTableFromNewPage { get; }
    }
}
