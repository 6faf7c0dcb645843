/*
 * Lays out and prints an intervention questionnaire on top of the plan-questionnaire print
 * document. It queues the root categories for printing, frames the contents area and draws the
 * cover summary page. For templates it also stamps the footer with a last-revised date and page
 * digits drawn as blocks of cells. DrawSummaryPage builds the page from top to bottom, advancing
 * _curr_Y_Coord and calling DrawInstructionLines, DrawIDGrid and DrawGrid. Each helper writes
 * BoundsCalculatedOnPrinting on the objects it draws, and the caller reads those bounds to place
 * the next item. The block patterns come from a static table of filled rectangles per digit, built
 * once by the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Participant.BOL;
using Base_Lib;
using Base_Lib.Drawing;

namespace BelviVex.Printing.Intervention
{
    /// <summary>
    /// Adds the questionnaire-specific summary page, border, header and footer rules to the
    /// plan-questionnaire document; IsIntervPlanQuestTemplate switches the page header off and
    /// turns the coded footer on.
    /// </summary>
    public class PrintDocument_IntervQuestionnaire : PrintDocument_IntervPlanQuestionnaire
    {
        #region Static Coded Page Numbers Fields
        /// <summary>
        /// Ten lists, indexed by the decimal digit 0 to 9, each holding the rectangles filled when
        /// that digit is drawn as an 8-column by 4-row block symbol; DrawCodedNum and
        /// CellShouldBeFilled read it, and only the static constructor fills it.
        /// </summary>
        static List<FilledCellInfoInCodedPageNum>[] _filledCellsInCodedPageNums;

        /// <summary>
        /// One filled rectangle of a coded digit symbol, measured in grid cells: the top-left
        /// column and row plus the number of cells it spans across and down, so a 1 by 2 entry
        /// covers one column and two rows.
        /// </summary>
        protected class FilledCellInfoInCodedPageNum
        {
            protected int _cell_Row;
            protected int _cell_Col;
            protected int _cellsCount_Hor;
            protected int _cellsCount_Vert;

            /// <summary>
            /// Arguments come column first, then row, then horizontal and vertical span, which is
            /// not the order the fields are declared in; every entry in the static constructor
            /// follows this argument order.
            /// </summary>
            public FilledCellInfoInCodedPageNum(int cell_Col, int cell_Row, int cellsCount_Hor, int cellsCount_Vert)
            {
                _cell_Col = cell_Col;
                _cell_Row = cell_Row;
                _cellsCount_Hor = cellsCount_Hor;
                _cellsCount_Vert = cellsCount_Vert;
            }

            public int Cell_Row { get { return _cell_Row; } }
            public int Cell_Col { get { return _cell_Col; } }
            public int CellsCount_Hor { get { return _cellsCount_Hor; } }
            public int CellsCount_Vert { get { return _cellsCount_Vert; } }
        }
        #endregion


        #region Static Methods
        /// <summary>
        /// Tells if the cell at a specified column index (value between 0 and 7) and a row index (value between 0 and 3)
        /// should be filled, when printed as a coded number which will be used to identify the page.
        /// </summary>
        /// <param name="colInd">The index of the cell column.</param>
        /// <param name="rowInd">The index of the cell row.</param>
        /// <param name="pageNum">The number which defines the filled cells in the page identifying coded number.</param>
        /// <returns>True if the cell should be filled.</returns>
        protected static bool CellShouldBeFilled(int colInd, int rowInd, int pageNum)
        {
            // pageNum indexes the ten-entry table directly, so any value outside 0 to 9 throws
            // IndexOutOfRangeException instead of returning false.
            List<FilledCellInfoInCodedPageNum> filledCellInfoInCodedPageNumList = _filledCellsInCodedPageNums[pageNum];

            foreach (FilledCellInfoInCodedPageNum fciicpn in filledCellInfoInCodedPageNumList)
            {
                // A cell counts as filled when it lies inside any rectangle, with both ends
                // inclusive. For the entry (7, 0, 1, 2), column 7 row 1 passes every test (7 <= 7,
                // 7 + 1 - 1 >= 7, 0 <= 1, 0 + 2 - 1 >= 1) and returns true, while row 2 fails the
                // last test.
                if (fciicpn.Cell_Col <= colInd && fciicpn.Cell_Col + fciicpn.CellsCount_Hor - 1 >= colInd 
                    &&
                    fciicpn.Cell_Row <= rowInd && fciicpn.Cell_Row + fciicpn.CellsCount_Vert - 1 >= rowInd)
                {
                    return true;
                }
            }

            // Reached when no rectangle covers the cell; an empty list also ends here.
            return false;
        }
        #endregion


        #region Static Constructor
        static PrintDocument_IntervQuestionnaire()
        {
            // Runs once before the type is first used, so the table is ready for every instance
            // and for the static CellShouldBeFilled.
            _filledCellsInCodedPageNums = new List<FilledCellInfoInCodedPageNum>[10];
            
            List<FilledCellInfoInCodedPageNum> filledCellInfoInCodedPageNumList;
            FilledCellInfoInCodedPageNum fciicpn;

            for (int i = 0; i <= 9; ++i)
            {
                // Each digit gets its own list; 30 is only the starting capacity, and no digit
                // adds more than nine rectangles.
                filledCellInfoInCodedPageNumList = new List<FilledCellInfoInCodedPageNum>(30);
                _filledCellsInCodedPageNums[i] = filledCellInfoInCodedPageNumList;

                if (i == 0)
                {
                    // Entries are (column, row, horizontal span, vertical span) on the 8 by 4
                    // grid; in every entry the column plus its span stays within 8 and the row
                    // plus its span within 4, so DrawCodedNum never fills outside the symbol's
                    // outline.
                    fciicpn = new FilledCellInfoInCodedPageNum(0, 0, 2, 4);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(7, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 1)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(0, 0, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(1, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(2, 3, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(3, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 0, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 2, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(7, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 2)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(0, 1, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(0, 3, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(2, 0, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(2, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 0, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 0, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(7, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 3)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(0, 0, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(0, 2, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(2, 3, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(5, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 0, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(7, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 4)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(0, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(1, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(2, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(2, 2, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 1, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 1, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 3, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 5)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(0, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(1, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(3, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(5, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(7, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 6)
                {
                    // Digits 6, 8 and 9 are each one solid block two columns wide and four rows
                    // tall, differing only in the starting column: 2, 4 or 6.
                    fciicpn = new FilledCellInfoInCodedPageNum(2, 0, 2, 4);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 7)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(0, 1, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(0, 2, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(2, 1, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(3, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(4, 3, 2, 1);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 0, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);

                    fciicpn = new FilledCellInfoInCodedPageNum(6, 2, 1, 2);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 8)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(4, 0, 2, 4);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
                else if (i == 9)
                {
                    fciicpn = new FilledCellInfoInCodedPageNum(6, 0, 2, 4);
                    filledCellInfoInCodedPageNumList.Add(fciicpn);
                }
            }
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Only forwards printManager to the base document; the schema, participant and print
        /// options arrive later through InitBeforePrinting.
        /// </summary>
        public PrintDocument_IntervQuestionnaire(PrintManager printManager)
            : base(printManager) {}
        #endregion


        #region Base Class Overidden Methods and Properties
        public override void InitBeforePrinting(IntervPlanQuestSchema intervPlanQuestSchema, 
                                                ParticipantInfoBasic participantInfo, bool printingPlanQuestTemplate, DateTime? dateBlankPlanQuestToBeCompleted,
                                                PrintedObjects printedObjects, bool printingOnlyToInitPageLayoutInfo)
        {
            // The base call runs first, and the loop below reads _intervPlanQuestSchema only
            // afterwards; each category enumerated from RootCategorySchema is appended to
            // _printedLevel_1_CategorySchemas, and entries already in the list are kept.
            base.InitBeforePrinting(intervPlanQuestSchema, participantInfo, printingPlanQuestTemplate, dateBlankPlanQuestToBeCompleted, printedObjects,
                                    printingOnlyToInitPageLayoutInfo);

            foreach (IntervQuestionnaireCategorySchema iqcs in _intervPlanQuestSchema.RootCategorySchema)
            {
                _printedLevel_1_CategorySchemas.Add(iqcs);
            }
        }

        /// <summary>
        /// Read from the cover page title object on every access, so a change to that object's text
        /// changes the title with no change to this class.
        /// </summary>
        public override String PageTitle { get { return _intervPlanQuestSchema.CoverPageObjects.TitleObject.Text; } }

        
        public override void OnPrintPageCustom(NorvovikPrintPageEventArgs e)
        {
            // The base page is drawn first so that the border below is painted over it.
            base.OnPrintPageCustom(e);

            // Draw a rectangle circumscribed around the contents.
            ObjectsPool<Pen>.PoolObject pen = ObjectPools.Pens.GetPoolObject();
            // The pen is borrowed from a shared pool, set to one scaled pixel wide for the border,
            // and handed back with Free once the rectangle is drawn.
            Pen myPen = pen.PoolObj;
            myPen.Width = ToGraphicsPixelInt_X(1);
            e.Graphics.DrawRectangle(myPen, _contentsBoundingRect.X, _contentsBoundingRect.Y, _contentsBoundingRect.Width, _contentsBoundingRect.Height);
            pen.Free();
        }


        protected override Font PageFooterText_Font 
        {
            get 
            {
                // Non-template printing keeps the base footer font; template pages use a size 13
                // bold font, which PerformAdditionalDrawingOnPageFooter also uses to measure the
                // last-revised text.
                if (!IsIntervPlanQuestTemplate) return base.PageFooterText_Font;

                return ObjectPools.Fonts.GetFont(13, FontStyle.Bold);
            }
        }

        protected override void DrawPageHeader(ref int pageHeaderBottom)
        {
            // Templates get no page header at all. Otherwise the header is drawn only when the
            // PrintSummary bit is missing from _printedObjects: the masked value equals the flag
            // only when that bit is set, so a summary print skips the header.
            if (IsIntervPlanQuestTemplate) return;

            if ((_printedObjects & PrintedObjects.PrintSummary) != PrintedObjects.PrintSummary)
            {
                base.DrawPageHeader(ref pageHeaderBottom);
            }
        }

        
        /// <summary>
        /// On summary pages both vertical offsets are zero, so the cover content starts right at
        /// the top of the contents rectangle; other pages keep the base spacing.
        /// </summary>
        protected override int VerticalOffsetOfTitleFromeContentsBoundRect { get { return IsCurrPageASummaryPage ? 0 : base.VerticalOffsetOfTitleFromeContentsBoundRect; } }

        protected override int VerticalOffsetOfContentsFromPageTitle { get { return IsCurrPageASummaryPage ? 0 : base.VerticalOffsetOfContentsFromPageTitle; } }

        protected override void PerformAdditionalDrawingOnPageFooter(NorvovikGraphics norvovikGraphics, string pageNumText, int y)
        {
            // Only template printing gets the extra footer drawing; completed questionnaires keep
            // the base footer unchanged.
            if (!IsIntervPlanQuestTemplate) return;

            // Print the "LastRevised" and the "Date" data on the page footer (at the bottom left corner/s).
            int x = _contentsBoundingRect.X;
            StringBuilder sb = new StringBuilder(20);
            // The footer text is the last-revised label, a space, then the modification date as a
            // two-digit month, a two-digit day and the last two characters of the year, with no
            // separators; month 3 becomes 03 and day 12 stays 12.
            sb.Append(_intervPlanQuestSchema.CoverPageObjects.LastRevisedTextOnPageBottomTextObject.Text);
            sb.Append(" ");
            // When the schema has no modification date, a fixed fallback date is printed, so the
            // footer keeps the same form either way.
            DateTime pqLastMod = _intervPlanQuestSchema.DateLastModified.HasValue ? _intervPlanQuestSchema.DateLastModified.Value : new DateTime(2010, 1, 1);
            
            if (pqLastMod.Month < 10)
            {
                sb.Append("0");
            }
            sb.Append(pqLastMod.Month.ToString());
            if (pqLastMod.Day < 10)
            {
                sb.Append("0");
            }
            sb.Append(pqLastMod.Day.ToString());
            string pqLastModYear = pqLastMod.Year.ToString();
            // Substring takes the last two characters of the year string, so a four-digit year
            // contributes only its final two digits.
            sb.Append(pqLastModYear.Substring(pqLastModYear.Length - 2, 2));

            string lastModText = sb.ToString();

            norvovikGraphics.DrawString(lastModText, PageFooterText_Font, DrawingObjects.BlackBrush, x, y);

            // The coded digits start after the measured text width, plus one pixel to absorb
            // rounding and a 20-pixel gap, both scaled to device units.
            x += (int)(norvovikGraphics.MeasureString(lastModText, PageFooterText_Font).Width + 1) + ToGraphicsPixelInt_X(20);

            x = Math.Min(x, ToGraphicsPixelInt_X(300)); // Don't allow the x coordinate to become too far on the right.

            int symbolW, symbolH;

            // pageNumText must contain only decimal digits: each character is parsed with
            // int.Parse, which throws on anything else, and the value then indexes the ten-entry
            // table. A text of "12" draws two symbols, and the second starts at the first symbol's
            // width plus 10 scaled pixels.
            for (int i = 0; i < pageNumText.Length; i++)
            {
                DrawCodedNum(int.Parse(pageNumText.Substring(i, 1)), norvovikGraphics, x, y, out symbolW, out symbolH);
                x += symbolW + ToGraphicsPixelInt_X(10);
            }
        }
        #endregion


        #region Other Methods
        /// <summary>
        /// Draws one digit as a black-outlined block of 8 by 4 square cells, 6 scaled units per
        /// side, and returns the symbol's size so the caller can place the next one. Each rectangle
        /// from the table is filled and then outlined, so adjacent filled rectangles still show an
        /// edge between them.
        /// </summary>
        protected void DrawCodedNum(int number, NorvovikGraphics norvovikGraphics, int x, int y, out int symbolWidth, out int symbolHeight)
        {
            int cellW = ToGraphicsPixelInt_X(6);
            int cellH = ToGraphicsPixelInt_Y(6);
            
            // The size depends only on the cell grid: at one pixel per unit, 8 columns of 6 give a
            // width of 48 and 4 rows of 6 give a height of 24.
            symbolWidth = cellW * 8;
            symbolHeight= cellH * 4;

            norvovikGraphics.DrawRectangle(Pens.Black, x, y, symbolWidth, symbolHeight);

            // number must be 0 to 9, or the array index throws.
            List<FilledCellInfoInCodedPageNum> cellsFillInfoList = _filledCellsInCodedPageNums[number];

            int drawnX, drawnY, drawnW, drawnH;

            foreach (FilledCellInfoInCodedPageNum cellFillInfo in cellsFillInfoList)
            {
                // Cell indexes become pixels by multiplying by the cell size: for digit 8's block
                // (4, 0, 2, 4) with 6-pixel cells, the fill starts at x + 24, y and is 12 wide by
                // 24 high.
                drawnX = x + cellW * cellFillInfo.Cell_Col;
                drawnY = y + cellH * cellFillInfo.Cell_Row;
                drawnW = cellW * cellFillInfo.CellsCount_Hor;
                drawnH = cellH * cellFillInfo.CellsCount_Vert;
                
                norvovikGraphics.FillRectangle(DrawingObjects.BlackBrush, drawnX, drawnY, drawnW, drawnH);
                norvovikGraphics.DrawRectangle(Pens.Black, drawnX, drawnY, drawnW, drawnH);
            }
        }

        /// <summary>
        /// Draws the summary page, which apears at the beginning of the completed plan questionnaires.
        /// </summary>
        protected override void DrawSummaryPage()
        {
            // The schema is expected to be an IntervQuestionnaireSchema, because the result of the
            // as-cast is used at once for its questionnaire cover page objects.
            IntervQuestionnaireSchema questionnaireSchema = _intervPlanQuestSchema as IntervQuestionnaireSchema;
            IntervQuestionnaireSchema.QuestCoverPageObjects questCoverPageObjects = questionnaireSchema.CoverPageObjects;
            
            // Initialize the coordinate for subsequent object drawing from the top of the contents rectangle.
            _curr_Y_Coord = _rectangleWithinWhichToPrint.Y;
            
            // Temporary objects
            IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject coverPageObj = null;
            IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject instrLinesCovrPgObj = null;
            IntervQuestionnaireSchema.QuestCoverPageObjects.IDGridCoverPageObject idGridCoverPageObj = null;
            IntervQuestionnaireSchema.QuestCoverPageObjects.GridCoverPageObject gridCoverPageObj = null;

            // Temporary/helping variables
            NorvovikGraphics g = _printPageEventArgs_CurrPage.Graphics;
            RectangleF r = new RectangleF();

            // A pooled StringFormat and Pen are borrowed here and returned with Free at the end of
            // the method; the same format serves every text block, and its alignment is set again
            // before later blocks.
            ObjectsPool<StringFormat>.PoolObject format = ObjectPools.StringFormats.GetPoolObject();
            StringFormat strFormat = format.PoolObj;

            ObjectsPool<Pen>.PoolObject pen = ObjectPools.Pens.GetPoolObject();
            Pen blackPen = pen.PoolObj;
            blackPen.Color = Color.Black;
            blackPen.Width = ToGraphicsPixelInt_X(1);

            strFormat.Alignment = StringAlignment.Near;
            strFormat.LineAlignment = StringAlignment.Near;

            string text;
            Font font = null;
            SizeF textSize;

            // Parameters used to center certain items (e.g. grids) horizontally.
            int offsetXMost_L = _contentsBoundingRect.X + ToGraphicsPixelInt_X(10);
            // Text blocks and instruction lines span the area between these two limits, which sit
            // 10 scaled pixels inside each side of the contents rectangle.
            int offsetXMost_R = _contentsBoundingRect.Right - ToGraphicsPixelInt_X(10);

            // Create the main ID grid object and calculate it's bouns just to be able to use it's width to align (e.g. horizontally) some other objects.
            questCoverPageObjects.MainIDGridObject.InitializeGridBounds(_contentsBoundingRect.X, _curr_Y_Coord, g, 
                                                                     ToGraphicsPixelInt_X, ToGraphicsPixelInt_Y);

            // The main ID grid's bounds were initialised above only to get its width;
            // offsetXOfOtherGrids becomes the x used by every grid on this page.
            int offsetXOfOtherGrids;
            
            // Centering halves the spare width with a right shift: a contents x of 50 and width of
            // 700 with a 300-wide grid give 50 + (400 >> 1) = 250.
            if (questCoverPageObjects.MainIDGridObject.CenterHorizontally)
            {
                // The Settings are set to center the grids horizontally.
                offsetXOfOtherGrids = _contentsBoundingRect.X + ((_contentsBoundingRect.Width - questCoverPageObjects.MainIDGridObject.BoundsCalculatedOnPrinting.Width) >> 1);
            }
            else
            {
                // The grids x cordinate should be calculated based on the Settings.
                offsetXOfOtherGrids = ToGraphicsPixelInt_X(questCoverPageObjects.Grids_X.Value);
                int rMost_X = offsetXMost_R;

                // A configured x that would push the grid past offsetXMost_R is pulled back so
                // that the grid's right edge lands on that limit, and the clamped value is written
                // back into Grids_X on the cover page objects. With a limit of 740 and a 300-wide
                // grid, an x of 500 becomes 440.
                if (offsetXOfOtherGrids + questCoverPageObjects.MainIDGridObject.BoundsCalculatedOnPrinting.Width > rMost_X)
                {
                    questCoverPageObjects.Grids_X = (rMost_X - questCoverPageObjects.MainIDGridObject.BoundsCalculatedOnPrinting.Width);
                    offsetXOfOtherGrids = questCoverPageObjects.Grids_X.Value;
                }
            }

            // Print the main logo at it's preset coordinate bound checked to make sure it's within the page boundaries.
            IntervPlanQuestSchema.PlanQuestCoverPageObjects.LogoCoverPageObject logoCoverPageObject = questionnaireSchema.CoverPageObjects.LogoObject;

            // The logo is held 3 scaled pixels inside every edge of the contents rectangle.
            int bound_MinX = _contentsBoundingRect.X + ToGraphicsPixelInt_X(3);
            int bound_MinY = _contentsBoundingRect.Y + ToGraphicsPixelInt_Y(3);
            int bound_MaxX = _contentsBoundingRect.Right - ToGraphicsPixelInt_X(3);
            int bound_MaxY = _contentsBoundingRect.Bottom - ToGraphicsPixelInt_Y(3);

            // The logo's stored position is converted to device pixels before the clamping below.
            logoCoverPageObject.BoundsCalculatedOnPrinting.X = ToGraphicsPixelInt_X(logoCoverPageObject.X.Value);
            logoCoverPageObject.BoundsCalculatedOnPrinting.Y = ToGraphicsPixelInt_Y(logoCoverPageObject.Coord_Y.Value);
            // A shown logo takes its size from the image; when the logo is hidden or has no image,
            // a 100 by 30 placeholder size is stored instead, so the logo object has bounds in
            // both cases.
            if (logoCoverPageObject.ShowLogoOnCoverPage && logoCoverPageObject.LogoImage != null)
            {
                logoCoverPageObject.Width = logoCoverPageObject.LogoImage.Width;
                logoCoverPageObject.Height = logoCoverPageObject.LogoImage.Height;
            }
            else
            {
                logoCoverPageObject.Width = 100;
                logoCoverPageObject.Height = 30;
            }
            logoCoverPageObject.BoundsCalculatedOnPrinting.Width = ToGraphicsPixelInt_X(logoCoverPageObject.Width.Value);
            logoCoverPageObject.BoundsCalculatedOnPrinting.Height = ToGraphicsPixelInt_Y(logoCoverPageObject.Height.Value);

            // BOUND CHECK ON LOGO POSITION /
            if (logoCoverPageObject.BoundsCalculatedOnPrinting.X < bound_MinX)
            {
                // Only one side is corrected on each axis: a logo starting left of the limit is
                // moved to it without checking its right edge; otherwise a logo overrunning the
                // right limit is shifted left by the overrun, so with a limit of 740, an x of 700
                // and a width of 100 it moves to 640.
                logoCoverPageObject.BoundsCalculatedOnPrinting.X = bound_MinX;
            }
            else if (logoCoverPageObject.BoundsCalculatedOnPrinting.Right > bound_MaxX) 
            {
                logoCoverPageObject.BoundsCalculatedOnPrinting.X = bound_MaxX - logoCoverPageObject.BoundsCalculatedOnPrinting.Width;
            }

            if (logoCoverPageObject.BoundsCalculatedOnPrinting.Y < bound_MinY)
            {
                logoCoverPageObject.BoundsCalculatedOnPrinting.Y = bound_MinY;
            }
            else if (logoCoverPageObject.BoundsCalculatedOnPrinting.Bottom > bound_MaxY)
            {
                logoCoverPageObject.BoundsCalculatedOnPrinting.Y = bound_MaxY - logoCoverPageObject.BoundsCalculatedOnPrinting.Height;
            }
            // / BOUND CHECK ON LOGO POSITION

            if (logoCoverPageObject.ShowLogoOnCoverPage && logoCoverPageObject.LogoImage != null)
            {
                // DrawImage receives the clamped, scaled bounds, so the image is drawn at those
                // dimensions rather than at its raw pixel size.
                g.DrawImage(logoCoverPageObject.LogoImage, logoCoverPageObject.BoundsCalculatedOnPrinting.X, logoCoverPageObject.BoundsCalculatedOnPrinting.Y, 
                            logoCoverPageObject.BoundsCalculatedOnPrinting.Width, logoCoverPageObject.BoundsCalculatedOnPrinting.Height);
            }

            // / DRAW THE FIRST TEXT BLOCK /
            coverPageObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.WHEN_TO_ENTER_DRINKING_DATA_TEXT_INSTRUCTION];

            // Every cover block follows the same steps: add its scaled DistanceFromObjectAbove,
            // draw, measure, store the result in BoundsCalculatedOnPrinting, then move
            // _curr_Y_Coord to the bottom of those bounds.
            _curr_Y_Coord += ToGraphicsPixelInt_Y(coverPageObj.DistanceFromObjectAbove);
            r.Y = _curr_Y_Coord;
            r.X = offsetXMost_L;
            r.Width = offsetXMost_R - r.X;
            // The drawing rectangle takes the whole contents height so the text is not clipped;
            // only the measured size below is kept as the block's bounds.
            r.Height = _contentsBoundingRect.Height;
            text = String.Format("{0}:", coverPageObj.Text);
            font = ObjectPools.Fonts.GetFont(15, FontStyle.Bold);
            g.DrawString(text, font, DrawingObjects.BlackBrush, r, strFormat);

            // Measuring with the same width limit and format gives the wrapped size that was
            // actually drawn, so text that wraps onto several lines yields a taller bounds
            // rectangle.
            textSize = g.MeasureString(text, font, (int)r.Width, strFormat);
            r.Width = textSize.Width;
            r.Height = textSize.Height;
            coverPageObj.BoundsCalculatedOnPrinting.CopyFrom(r);

            _curr_Y_Coord = coverPageObj.BoundsCalculatedOnPrinting.Bottom;
            // / DRAW THE FIRST TEXT BLOCK

            // DRAW THE FIRST INSTRUCTION LINES /
            instrLinesCovrPgObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.DRINKING_DATA_COMPLETION_INSTRUCTIONS_LINES]
                                                      as IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject;

            // The instruction lines object is also held in coverPageObj so the shared steps can
            // read its distance and, once DrawInstructionLines has filled in its bounds, its
            // bottom.
            coverPageObj = instrLinesCovrPgObj;
            _curr_Y_Coord += ToGraphicsPixelInt_Y(coverPageObj.DistanceFromObjectAbove);
            DrawInstructionLines(_curr_Y_Coord, offsetXMost_L, offsetXMost_R, instrLinesCovrPgObj);

            _curr_Y_Coord = coverPageObj.BoundsCalculatedOnPrinting.Bottom;
            // / DRAW THE FIRST INSTRUCTION LINES

            // DRAW THE SECOND (ID) GRID /
            // Draw the sample ID grid which shows how the ID grid is to be filled up.
            idGridCoverPageObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.ID_GRID] as IntervQuestionnaireSchema.QuestCoverPageObjects.IDGridCoverPageObject;
            // Passing the label object makes DrawIDGrid draw the label and push the grid below it;
            // the fixed digit string fills in the header values and checked boxes of the example.
            coverPageObj = idGridCoverPageObj;
            _curr_Y_Coord += ToGraphicsPixelInt_Y(coverPageObj.DistanceFromObjectAbove);
            DrawIDGrid(offsetXOfOtherGrids, _curr_Y_Coord, idGridCoverPageObj, questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.ID_GRID_LABEL], "572");

            _curr_Y_Coord = coverPageObj.BoundsCalculatedOnPrinting.Bottom;
            // / DRAW THE SECOND (ID) GRID

            // DRAW THE SECOND INSTRUCTION LINES /
            instrLinesCovrPgObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.COMPLETION_DEADLINE_INSTRUCTIONS_LINES]
                                                      as IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject;

            coverPageObj = instrLinesCovrPgObj;
            _curr_Y_Coord += ToGraphicsPixelInt_Y(coverPageObj.DistanceFromObjectAbove);
            DrawInstructionLines(_curr_Y_Coord, offsetXMost_L, offsetXMost_R, instrLinesCovrPgObj);

            _curr_Y_Coord = coverPageObj.BoundsCalculatedOnPrinting.Bottom;
            // / DRAW THE SECOND INSTRUCTION LINES

            // / DRAW THE DATA GRIDS /
            for (int gridInd = 0; gridInd < 4; gridInd++)
            {
                // Temporary
                coverPageObj = null;
                // Four grids are drawn in a fixed order: 0 is the main ID grid, 1 first name, 2
                // last name and 3 birthdate. On each pass these locals select the side label
                // (coverPageObj, absent for the last-name grid), the grid kind, the bottom
                // description labels with their starting cell indexes, and any text to print into
                // the cells.
                bool isIDGrid = false;
                bool isBirthdateGrid = false;
                IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject[] gridDescrObjsOnBottom = null;
                int[] gridDescrObjsCellIndexes = null;
                string gridCellValues = null;

                if (gridInd == 0)
                {
                    coverPageObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.ID_GRID_IN_ITEMS_SOURCE];
                    idGridCoverPageObj = questCoverPageObjects.MainIDGridObject;
                    gridCoverPageObj = idGridCoverPageObj;
                    isIDGrid = true;
                }
                else if (gridInd == 1)
                {
                    coverPageObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.FIRST_NAME_GRID_IN_ITEMS_SOURCE];
                    gridCoverPageObj = questCoverPageObjects.FirstNameGridObject;
                    gridDescrObjsOnBottom = new IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject[]
                    {
                        questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.FIRST_MIDDLE_NAMES_LABEL_ON_BOTTOM_LEFT], questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.INITIALS_LABEL_ON_BOTTOM_RIGHT]
                    };
                    // Each index is the cell where the matching bottom label starts; DrawGrid uses
                    // these to split the row between the two labels.
                    gridDescrObjsCellIndexes = new int[] { 0, 8 };

                    // Participant text fills the cells only when a real questionnaire is printed
                    // rather than a template; an empty first name or a missing participant leaves
                    // the grid blank. First and middle names are joined with one space, so their
                    // letters run across consecutive cells.
                    if (_participantInfo != null && _participantInfo.FirstName != string.Empty)
                    {
                        if (!_printingPlanQuestTemplate)
                        {
                            if (_participantInfo.MiddleName != string.Empty)
                            {
                                gridCellValues = String.Format("{0} {1}", _participantInfo.FirstName, _participantInfo.MiddleName);
                            }
                            else
                            {
                                gridCellValues = _participantInfo.FirstName;
                            }
                        }

                        // FOR TESTING ONLY
                        if (_fillCheckboxesAndPartInfoWhenPrintingTemplate_TEST)
                        {
                            gridCellValues = String.Format("{0} {1}", _participantInfo.FirstName, _participantInfo.MiddleName);
                        }
                        // / FOR TESTING ONLY
                    }
                }
                else if (gridInd == 2)
                {
                    gridCoverPageObj = questCoverPageObjects.LastNameGridObject;
                    gridDescrObjsOnBottom = new IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject[]
                    {
                        questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.LAST_NAME_LABEL_ON_BOTTOM]
                    };
                    gridDescrObjsCellIndexes = new int[] { 0 };

                    if (_participantInfo != null && _participantInfo.LastName != string.Empty)
                    {
                        if (!_printingPlanQuestTemplate)
                        {
                            gridCellValues = _participantInfo.LastName;
                        }

                        // FOR TESTING ONLY
                        if (_fillCheckboxesAndPartInfoWhenPrintingTemplate_TEST)
                        {
                            gridCellValues = _participantInfo.LastName;
                        }
                        // / FOR TESTING ONLY
                    }
                }
                else if (gridInd == 3)
                {
                    coverPageObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.BIRTHDATE_GRID_ITEMS_SOURCE];
                    gridCoverPageObj = questCoverPageObjects.BirthdateGridObject;
                    isBirthdateGrid = true;
                    gridDescrObjsOnBottom = new IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject[]
                    {
                        questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.BIRTHDATE_LABEL_ON_BOTTOM_LEFT]
                    };
                    gridDescrObjsCellIndexes = new int[] { 0 };

                    if (_participantInfo != null && _participantInfo.DateOfBirth.HasValue)
                    {
                        if (!_printingPlanQuestTemplate)
                        {
                            // The birthdate is formatted with the configured display date format,
                            // and DrawGrid puts each resulting character into its own cell.
                            gridCellValues = HelperFunctions.ConvertDateToStr(_participantInfo.DateOfBirth.Value, Settings.Settings.CurrSettings.DisplayedDateFormat, string.Empty);
                        }
                        
                        // FOR TESTING ONLY
                        if (_fillCheckboxesAndPartInfoWhenPrintingTemplate_TEST)
                        {
                            gridCellValues = HelperFunctions.ConvertDateToStr(_participantInfo.DateOfBirth.Value, Settings.Settings.CurrSettings.DisplayedDateFormat, string.Empty);
                        }
                        // / FOR TESTING ONLY
                    }
                }

                // The first grid can have a configured absolute y, which is used only when it lies
                // below the content already drawn, so the grid never moves up over the instruction
                // lines. Later grids, and a first grid with no y, are placed by their distance
                // from the object above.
                if (gridInd == 0 && gridCoverPageObj.Coord_Y.HasValue)
                {
                    // Distance from above of first grid is the calculated distance between the last drawn contents and the grid.
                    int calc_Y = ToGraphicsPixelInt_Y(gridCoverPageObj.Coord_Y.Value);
                    if (calc_Y > _curr_Y_Coord)
                    {
                        _curr_Y_Coord = calc_Y;
                    }
                }
                else
                {
                    _curr_Y_Coord += ToGraphicsPixelInt_Y(gridCoverPageObj.DistanceFromObjectAbove);
                }

                if (isIDGrid)
                {
                    // With no participant, or when a template is printed, idDigitsStr stays null
                    // and the ID grid is drawn with empty digit columns.
                    string idDigitsStr = null;
                    if (!_printingPlanQuestTemplate && _participantInfo != null)
                    {
                        idDigitsStr = _participantInfo.Id_Company;
                    }

                    // FOR TESTING ONLY
                    if (_fillCheckboxesAndPartInfoWhenPrintingTemplate_TEST && _participantInfo != null)
                    {
                        idDigitsStr = _participantInfo.Id_Company;
                    }
                    // / FOR TESTING ONLY

                    DrawIDGrid(offsetXOfOtherGrids, _curr_Y_Coord, idGridCoverPageObj, null, idDigitsStr);
                    // The ID grid has no bottom labels, so the next grid is spaced from the grid
                    // itself; the other grids continue below their first bottom label, whose
                    // bounds DrawGrid has just set.
                    _curr_Y_Coord = idGridCoverPageObj.BoundsCalculatedOnPrinting.Bottom;
                }
                else
                {
                    DrawGrid(offsetXOfOtherGrids, _curr_Y_Coord, isBirthdateGrid, gridCoverPageObj, gridDescrObjsOnBottom, gridDescrObjsCellIndexes, gridCellValues);

                    _curr_Y_Coord = gridDescrObjsOnBottom[0].BoundsCalculatedOnPrinting.Bottom;
                }

                // The side label goes in the strip between the left margin and the grid,
                // top-aligned with the grid's y, and its measured bounds are stored back on the
                // label object.
                if (coverPageObj != null)
                {
                    text = String.Format("{0}:", coverPageObj.Text);
                    strFormat.LineAlignment = StringAlignment.Near;
                    strFormat.Alignment = StringAlignment.Near;
                    r.X = offsetXMost_L;
                    r.Width = offsetXOfOtherGrids - r.X;
                    r.Y = gridCoverPageObj.BoundsCalculatedOnPrinting.Y;
                    r.Height = _contentsBoundingRect.Height;
                    g.DrawString(text, _reportLabels_Font, DrawingObjects.BlackBrush, r, strFormat);

                    textSize = g.MeasureString(text, _reportLabels_Font, (int)r.Width, strFormat);
                    r.Width = textSize.Width;
                    r.Height = textSize.Height;
                    coverPageObj.BoundsCalculatedOnPrinting.CopyFrom(r);
                }
            }

            // DRAW THE COMPLETION DATE LABEL
            coverPageObj = questCoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.COMPLETION_DATE_LABEL];

            text = String.Format("{0}:", coverPageObj.Text);
            // The completion date label is aligned vertically with the birthdate grid's first cell
            // and horizontally with cell 10 of the last-name grid, in a box 8 last-name cells
            // wide; r first receives the birthdate cell bounds, and only X, Width and Height are
            // replaced afterwards.
            RectangleF lastNameGridR = new RectangleF();
            questCoverPageObjects.BirthdateGridObject.CalculateCellBounds(0, ref r);
            questCoverPageObjects.LastNameGridObject.CalculateCellBounds(10, ref lastNameGridR);
            r.X = lastNameGridR.X;
            r.Width = (questCoverPageObjects.LastNameGridObject.GridCellWidth * 8);
            r.Height = _contentsBoundingRect.Height;
            strFormat.Alignment = StringAlignment.Near;
            strFormat.LineAlignment = StringAlignment.Near;
            g.DrawString(text, _reportLabels_Font, DrawingObjects.BlackBrush, r, strFormat);

            textSize = g.MeasureString(text, _reportLabels_Font, (int)r.Width, strFormat);
            r.Width = textSize.Width;
            r.Height = textSize.Height;
            coverPageObj.BoundsCalculatedOnPrinting.CopyFrom(r);

            // The date is drawn 3 scaled pixels to the right of the measured label at the same y,
            // and only when the string is neither null nor empty.
            string completionDate = DatePlanQuestToBeCompleted_ToStr;
            if (completionDate != null && completionDate != string.Empty)
            {
                r.X = coverPageObj.BoundsCalculatedOnPrinting.Right + ToGraphicsPixelInt_Y(3);
                g.DrawString(completionDate, _reportTableCells_Font, DrawingObjects.BlackBrush, r, strFormat);
            }
            // / DRAW THE COMPLETION DATE LABEL
            // / DRAW THE DATA GRIDS

            pen.Free();
            format.Free();
        }
        

        /// <summary>
        /// Draws a set of instruction lines on the cover page.
        /// </summary>
        /// <param name="y_Coord">The Y coordinate to draw the instruction lines from.</param>
        /// <param name="x_Coord">The X coordinate to draw the instruction lines from.</param>
        /// <param name="right_x">The X coordinate until which to wordwrap the instruction lines.</param>
        /// <param name="instructionsLinesObject">The object with the intruction lines to print.</param>
        protected void DrawInstructionLines(int y_Coord, int x_Coord, int right_x, 
                                            IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject instructionsLinesObject)
        {
            // Temporary/helping variables
            Rectangle r = new Rectangle(); // The rectangel into which to draw the string.
            Font font = _reportText_Font;

            NorvovikGraphics g = _printPageEventArgs_CurrPage.Graphics;

            ObjectsPool<StringFormat>.PoolObject format = ObjectPools.StringFormats.GetPoolObject();
            StringFormat strFormat = format.PoolObj;

            // A capital M gives the height of one text line; adding 0.6 before truncating rounds
            // up any fraction of 0.4 or more, so 14.5 becomes 15 and 14.3 stays 14.
            int lineHeight = (int)(g.MeasureString("M", font).Height + 0.6); // The height of the text in the instruction lines.

            // The object's bounds are set here with zero height and grow to the height actually
            // covered at the end; the caller reads their bottom afterwards.
            instructionsLinesObject.BoundsCalculatedOnPrinting.X = x_Coord;
            instructionsLinesObject.BoundsCalculatedOnPrinting.Y = y_Coord;
            instructionsLinesObject.BoundsCalculatedOnPrinting.Width = right_x - x_Coord;
            instructionsLinesObject.BoundsCalculatedOnPrinting.Height = 0; // The height strechtes as the lineses are drawn.

            // Text is indented 20 scaled pixels to leave room for the bullets and wraps at the
            // right edge of the object.
            r.X = instructionsLinesObject.BoundsCalculatedOnPrinting.X + ToGraphicsPixelInt_X(20);
            r.Y = instructionsLinesObject.BoundsCalculatedOnPrinting.Y;
            r.Width = instructionsLinesObject.BoundsCalculatedOnPrinting.Right - r.X;
            r.Height = _contentsBoundingRect.Height;

            // The bullet radius is 3 scaled pixels, or half the line height if that is smaller, so
            // the dot fits within one line; the dot sits one radius in from the left edge.
            int bulletB = Math.Min(ToGraphicsPixelInt_X(3), lineHeight >> 1);
            int bulletX = instructionsLinesObject.BoundsCalculatedOnPrinting.X + bulletB;

            strFormat.Alignment = StringAlignment.Near;
            strFormat.LineAlignment = StringAlignment.Near;

            for (int instrLineInd = 0; instrLineInd < instructionsLinesObject.NumOfInstrLines; instrLineInd++)
            {
                // Each bullet is centred on the middle of the line's first text row: its top is
                // r.Y + lineHeight / 2 - radius and its diameter is twice the radius, so with a
                // line height of 15 and a radius of 3 it spans r.Y + 4 to r.Y + 10.
                string str = instructionsLinesObject.GetInstrLineAt(instrLineInd);

                // Draw bullet.
                g.FillEllipse(DrawingObjects.BlackBrush, bulletX, r.Y + (lineHeight >> 1) - bulletB, bulletB << 1, bulletB << 1);

                // Draw text
                g.DrawString(str, font, DrawingObjects.BlackBrush, r, strFormat);

                // The wrapped height is measured with the same width and format, so a line that
                // wraps onto several rows pushes the next bullet down by all of those rows plus a
                // 5-pixel gap.
                SizeF sizeOfText = g.MeasureString(str, font, r.Width, strFormat);

                r.Y += (int)(Math.Ceiling(sizeOfText.Height)) + ToGraphicsPixelInt_Y(5);
            }

            // The final height includes the gap after the last line; with no lines it stays zero.
            instructionsLinesObject.BoundsCalculatedOnPrinting.Height = r.Y - instructionsLinesObject.BoundsCalculatedOnPrinting.Y;
            format.Free();
        }
        

        /// <summary>
        /// Draws a data grid.
        /// </summary>
        /// <param name="x_Coord">The X coordinate to draw the data grid at.</param>
        /// <param name="y_Coord">The Y coordinate to draw the data grid at.</param>
        /// <param name="isBirthdateGrid">True if the grid being dealt with is the birth date grid to print.</param>
        /// <param name="gridCoverPageObject">The specific 'cover page object' - the data grid.</param>
        /// <param name="gridDescrObjsOnBottom">The descrioption text for the cell at the botom (e.g. day of birth in 'birth day' grid).</param>
        /// <param name="gridDescrObjsCellIndexes">The indexes of the cells descrioption to be printed.</param>
        /// <param name="ghridCellValues">The values to print into the grid cells, one character per cell.</param>
        protected void DrawGrid(int x_Coord, int y_Coord, bool isBirthdateGrid, IntervQuestionnaireSchema.QuestCoverPageObjects.GridCoverPageObject gridCoverPageObject, 
                                IList<IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject> gridDescrObjsOnBottom,
                                IList<int> gridDescrObjsCellIndexes, string ghridCellValues)
        {
            // Temporary/helping variables
            ObjectsPool<Pen>.PoolObject pen = ObjectPools.Pens.GetPoolObject();
            Pen blackPen = pen.PoolObj;
            blackPen.Width = ToGraphicsPixelInt_X(1);

            ObjectsPool<StringFormat>.PoolObject format = ObjectPools.StringFormats.GetPoolObject();
            StringFormat strFormat = format.PoolObj;

            RectangleF r = new RectangleF();

            NorvovikGraphics g = _printPageEventArgs_CurrPage.Graphics;

            Font font = _reportLabels_Font;
            Font cellFont = _reportTableCells_Font;

            // The label row height is one line of the label font plus one, truncated to whole
            // pixels.
            int rectLabelH = (int)(g.MeasureString("M", font).Height + 1); // The height of the text in the cell labels.

            try
            {
                // The grid's bounds are initialised at the given position before anything reads
                // them; the finally block returns the pooled pen and format even if drawing
                // throws.
                gridCoverPageObject.InitializeGridBounds(x_Coord, y_Coord, g, ToGraphicsPixelInt_X, ToGraphicsPixelInt_Y);
                
                gridCoverPageObject.BoundsCalculatedOnPrinting.CopyTo(ref r);
                
                // Bottom labels start 5 scaled pixels below the grid.
                int descrObj_Y = gridCoverPageObject.BoundsCalculatedOnPrinting.Bottom + ToGraphicsPixelInt_Y(5);
                
                // Draw the grid rectangle.
                g.DrawRectangle(blackPen, r);

                // Create the grid cells labels, which are calculated from the (would be) number of characters in the date of birth.
                IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject gridCellsDescrObj = null;
                // For the birthdate grid, the first bottom label is spread over the cells one
                // character each, so its bounds take the grid's full width on the label row.
                if (isBirthdateGrid && gridDescrObjsOnBottom != null && gridDescrObjsCellIndexes.Count > 0)
                {
                    gridCellsDescrObj = gridDescrObjsOnBottom[0];
                    gridCellsDescrObj.BoundsCalculatedOnPrinting.X = gridCoverPageObject.BoundsCalculatedOnPrinting.X;
                    gridCellsDescrObj.BoundsCalculatedOnPrinting.Width = gridCoverPageObject.BoundsCalculatedOnPrinting.Width;
                    gridCellsDescrObj.BoundsCalculatedOnPrinting.Y = descrObj_Y;
                    gridCellsDescrObj.BoundsCalculatedOnPrinting.Height = rectLabelH;
                }
                // Cell values and single-character labels are centred in each cell both
                // horizontally and vertically.
                strFormat.LineAlignment = StringAlignment.Center;
                strFormat.Alignment = StringAlignment.Center;

                // Draw the lines dividing the cells and the cell descriptions used while filling up the questionnaire by hand.
                for (int cellInd = 0; cellInd < gridCoverPageObject.NumOfCellsInRow; cellInd++)
                {
                    gridCoverPageObject.CalculateCellBounds(cellInd, ref r);

                    // The outer rectangle already forms the left edge of cell 0, so dividers are
                    // drawn only from the second cell on.
                    if (cellInd > 0)
                    {
                        g.DrawLine(blackPen, r.X, r.Y, r.X, r.Bottom);
                    }

                    // If a value to be printed in the grid cells is provided (like in the case of the ID grid that should show the ID) use it.
                    if (ghridCellValues != null && ghridCellValues.Length > cellInd)
                    {
                        // Characters beyond the number of cells are not drawn, and a shorter value
                        // leaves the trailing cells empty; a value of "ABC" fills cells 0 to 2.
                        g.DrawString(ghridCellValues.Substring(cellInd, 1), cellFont, DrawingObjects.BlackBrush, r, strFormat);
                    }

                    if (gridCellsDescrObj != null && gridCellsDescrObj.Text.Length > cellInd)
                    {
                        // The label character is drawn on the label row below the cell, using the
                        // cell's x and width.
                        r.Y = gridCellsDescrObj.BoundsCalculatedOnPrinting.Y;
                        r.Height = gridCellsDescrObj.BoundsCalculatedOnPrinting.Height;
                        g.DrawString(gridCellsDescrObj.Text.Substring(cellInd, 1), font, DrawingObjects.BlackBrush, r, strFormat);
                    }
                } // -- for (int cellInd = 0; cellInd < gridCoverPageObject.NumOfCellsInRow; cellInd++)


                // Print grid descriptions at the bottom (if any) (excluding the birthday grid descriptions, for which they were drawn above).
                if (gridDescrObjsOnBottom != null && gridDescrObjsOnBottom.Count > 0 && !isBirthdateGrid)
                {
                    r.Y = descrObj_Y;
                    r.Height = rectLabelH;
                    strFormat.Alignment = StringAlignment.Near;
                    strFormat.LineAlignment = StringAlignment.Near;

                    RectangleF gridCellR = new RectangleF();
                    for (int i = 0; i < gridDescrObjsOnBottom.Count; i++)
                    {
                        IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject gridDescrObj = gridDescrObjsOnBottom[i];
                        // Each label spans from its start cell to the cell before the next label's
                        // start; the last label uses NumOfCellsInRow as its end index. With { 0, 8
                        // }, the first label spans cells 0 to 7.
                        int gridDescStartCellInd = gridDescrObjsCellIndexes[i];
                        int gridDescEndCellInd; // Inclusive

                        if (i < gridDescrObjsOnBottom.Count - 1)
                        {
                            gridDescEndCellInd = gridDescrObjsCellIndexes[i + 1] - 1;
                        }
                        else
                        {
                            gridDescEndCellInd = gridCoverPageObject.NumOfCellsInRow;
                        }

                        gridCoverPageObject.CalculateCellBounds(gridDescStartCellInd, ref gridCellR);
                        // The label spans from the left edge of the start cell to the right edge
                        // of the end cell; a separate rectangle is used for these lookups, so r
                        // keeps the label row's y and height.
                        float gridDescrCellStartX = gridCellR.X;
                        gridCoverPageObject.CalculateCellBounds(gridDescEndCellInd, ref gridCellR);
                        float gridDescrCellEndX = gridCellR.Right;

                        float gridDescrCellWidth = gridDescrCellEndX - gridDescrCellStartX;
                        r.X = gridDescrCellStartX;
                        r.Width = gridDescrCellWidth;
                        g.DrawString(gridDescrObj.Text, font, DrawingObjects.BlackBrush, r, strFormat);

                        // Return back the X and the Width of the description objects as they are before 
                        // drawing the text (which spans the whole cell) .
                        SizeF textSize = g.MeasureString(gridDescrObj.Text, font, (int)(r.Width + 1), strFormat);
                        // The stored bounds keep the label's start x and row but only its measured
                        // text width; the summary page reads the first label's bottom to continue
                        // below the grid.
                        r.Width = textSize.Width;
                        gridDescrObj.BoundsCalculatedOnPrinting.CopyFrom(r);
                    }
                    
                } // -- if (gridDescrObjsOnBottom != null && isBirthdateGrid == false)
                // / Print grid descriptions at the bottom (if any) (excluding the birthday grid descriptions, for which they were drawn above)

            }
            finally
            {
                pen.Free();
                format.Free();
            }
        } 


        /// <summary>
        /// Draws a checkbox ID grid: a title column plus one column per ID digit, a header row
        /// showing each digit, and ten rows of checkboxes for 1 to 9 and then 0. An optional title
        /// is drawn above the grid and pushes it down; idDigitsStr, when given, sets which boxes
        /// are checked.
        /// </summary>
        protected void DrawIDGrid(int x_Coord, int y_Coord, IntervQuestionnaireSchema.QuestCoverPageObjects.IDGridCoverPageObject idGridCoverPageObject,
                                                                IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject idGridTitleObject,
                                                                string idDigitsStr)
        {
            // Temporary/helping variables
            NorvovikGraphics g = _printPageEventArgs_CurrPage.Graphics;

            // Bounds are initialised first, because the title block below reads their width and
            // top-left corner.
            idGridCoverPageObject.InitializeGridBounds(x_Coord, y_Coord, g, ToGraphicsPixelInt_X, ToGraphicsPixelInt_Y);

            // Extract the numbers from the ID digits grids.
            int[] idDigits = null;
            // Each character becomes its digit, or -1 when it is not a digit, so "5x2" gives { 5,
            // -1, 2 }; a null or empty string leaves idDigits null.
            if (idDigitsStr != null && idDigitsStr != String.Empty)
            {
                idDigits = new int[idDigitsStr.Length];
                for (int i = 0; i < idDigitsStr.Length; i++)
                {
                    int digit = -1;
                    if (!int.TryParse(idDigitsStr.Substring(i, 1), out digit))
                    {
                        digit = -1;
                    }
                    idDigits[i] = digit;
                }
            }
            // / Extract the numbers from the ID digits grids

            
            ObjectsPool<Pen>.PoolObject pen = ObjectPools.Pens.GetPoolObject();
            Pen blackPen = pen.PoolObj;
            blackPen.Width = ToGraphicsPixelInt_X(1);

            ObjectsPool<StringFormat>.PoolObject format = ObjectPools.StringFormats.GetPoolObject();
            StringFormat strFormat = format.PoolObj;

            // The ID grid title justifyied to it's top/left region.
            RectangleF r = new RectangleF();
            SizeF idGridTitleTextSize;
            if (idGridTitleObject != null)
            {
                strFormat.Alignment = StringAlignment.Near;
                strFormat.LineAlignment = StringAlignment.Near;
                idGridCoverPageObject.BoundsCalculatedOnPrinting.CopyTo(ref r);
                idGridTitleTextSize = g.MeasureString(idGridTitleObject.Text, _reportLabels_Font, (int)Math.Floor(r.Width), strFormat);
                g.DrawString(idGridTitleObject.Text, _reportLabels_Font, DrawingObjects.BlackBrush, r, strFormat);
                r.Width = idGridTitleTextSize.Width;
                r.Height = idGridTitleTextSize.Height;
                idGridTitleObject.BoundsCalculatedOnPrinting.CopyFrom(r);
                // After the title is drawn at the grid's original top-left, the grid's top moves
                // to 5 scaled pixels below the title's measured bottom.
                idGridCoverPageObject.BoundsCalculatedOnPrinting.Y = ((int)r.Bottom) + ToGraphicsPixelInt_Y(5);
            }
            // / The ID grid title justifyied to it's top/left region     


            int edgesidesColumnsCount = idGridCoverPageObject.NumOfID_Digits + 1;
            // Column 0 holds the row titles and each further column one ID digit; row 0 is the
            // header, and rows 1 to 10 hold checkboxes, with row 10 standing for the digit 0.
            int rowsCount = 11;


            // Draw the ID grid itself.
            idGridCoverPageObject.BoundsCalculatedOnPrinting.CopyTo(ref r);
                
            // Draw the grid rectangle.
            g.DrawRectangle(blackPen, r);

            strFormat.Alignment = StringAlignment.Center;
            strFormat.LineAlignment = StringAlignment.Center;
            for (int edgesAndColumnInd = 0; edgesAndColumnInd < edgesidesColumnsCount; edgesAndColumnInd++)
            {
                int idDigit;
                // idDigit is -2 for no value (the title column, no string, or a string shorter
                // than the grid) and -1 for a non-digit character; -2 prints an empty header cell,
                // -1 prints a question mark, and neither checks any box.
                if (edgesAndColumnInd == 0 || idDigits == null || idDigits.Length < edgesAndColumnInd)
                {
                    idDigit = -2; // First cell content is always fixed.
                }
                else
                {
                    idDigit = (idDigits[edgesAndColumnInd - 1] >= 0) ? idDigits[edgesAndColumnInd - 1] : -1;
                }

                for (int rowInd = 0; rowInd < rowsCount; rowInd++)
                {
                    idGridCoverPageObject.CalculateCellBounds(edgesAndColumnInd, rowInd, ref r);

                    if (rowInd > 0)
                    {
                        // The vertical line at the cell's left edge spans the full grid height, so
                        // it is the same line whichever row draws it; the left edge of column 0
                        // coincides with the outer rectangle.
                        g.DrawLine(blackPen, r.X, idGridCoverPageObject.BoundsCalculatedOnPrinting.Y, r.X, idGridCoverPageObject.BoundsCalculatedOnPrinting.Bottom);    

                        if (edgesAndColumnInd == 0)
                        {
                            // Row titles read 1 to 9 and then 0 in the last row, matching the
                            // checkbox test below.
                            g.DrawString((rowInd == 10) ? "0" : rowInd.ToString(), _reportTableColTitles_Font, DrawingObjects.BlackBrush, r, strFormat);
                        }
                        else
                        {
                            // Checkbox bounds come from the grid object for this digit column and
                            // row, then are resized to the layout manager's checkbox size and
                            // centred in the cell, with floor keeping them on whole pixels. For a
                            // cell at x 100 and width 20 and a 10-wide box, x becomes floor(100 +
                            // 10 - 5) = 105.
                            NorvovikRectangle checkBoxBounds = idGridCoverPageObject.GetCheckBoxBounds(edgesAndColumnInd - 1, rowInd - 1);
                            checkBoxBounds.Width = _intervPlanQuestSchema.CategoriesLayoutManager.CheckBoxesWidthHeight;
                            checkBoxBounds.Height = checkBoxBounds.Width;
                            checkBoxBounds.X = (int)(Math.Floor(r.X + (0.5 * r.Width) - (0.5 * checkBoxBounds.Width)));
                            checkBoxBounds.Y = (int)(Math.Floor(r.Y + (0.5 * r.Height) - (0.5 * checkBoxBounds.Height)));

                            // A box is checked when its row matches the digit, with row 10 checked
                            // for 0; a digit of 7 checks only row 7.
                            DrawCheckbox(checkBoxBounds, rowInd == 10 ? idDigit == 0 : rowInd == idDigit, true);
                        }
                    }
                    else
                    {
                        if (edgesAndColumnInd == 0)
                        {
                            // The header cell of the title column shows the text of the
                            // ID-grid-in-items-source cover object, read through the grid's own
                            // cover page objects.
                            string cellTitle = idGridCoverPageObject.CoverPageObjects.CoverPageObjects[(long)QuestCoverPageObjsKeys.ID_GRID_IN_ITEMS_SOURCE].Text;
                            g.DrawString(cellTitle, _reportTableColTitles_Font, DrawingObjects.BlackBrush, r, strFormat);
                        }
                        else
                        {                            
                            string cellText0 = null;

                            if (idDigit >= 0)
                            {
                                cellText0 = idDigit.ToString();
                            }
                            else
                            {
                                cellText0 = (idDigit == -1) ? "?" : String.Empty;
                            }

                            g.DrawString(cellText0, _reportLabels_Font, DrawingObjects.BlackBrush, r, strFormat);
                        }
                    }


                    // Digit columns draw a line at each cell's top across the full grid width; row
                    // 0's top line coincides with the outer rectangle.
                    if (edgesAndColumnInd > 0)
                    {
                        g.DrawLine(blackPen, idGridCoverPageObject.BoundsCalculatedOnPrinting.X, r.Top, idGridCoverPageObject.BoundsCalculatedOnPrinting.Right, r.Top);
                    }
                } // -- for (int rowInd = 0; rowInd < rowsCount; rowInd++)
            } // -- for (int edgesAndColumnInd = 0; edgesAndColumnInd < edgesidesColumnsCount; edgesAndColumnInd++)
            // / Draw the ID grid itself


            pen.Free();
            format.Free();
        } 
        #endregion
    }
}
