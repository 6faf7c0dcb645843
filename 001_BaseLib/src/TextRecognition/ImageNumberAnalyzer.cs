/*
 * Recognises the digits 0 to 9 on a bitmap by filling in the hooks of ImageTextAnalyzer. The
 * overrides give a ten-symbol alphabet and the character for each index.
 * AdditionalCheckIfCurrSymbolMatchesSample routes a sample to a shape test for its digit, and each
 * test inspects the SymbolGrid: the four semicircle flags and, for 0, also the stroke segments on
 * horizontal and vertical grid lines. Digits 1, 2, 4, 5 and 7 have no extra test and always pass.
 * Digits 3, 6, 8 and 9 are told apart only by which semicircles are present.
 */
using System;
using System.Windows.Forms;

namespace Base_Lib.TextRecognition
{
    public class ImageNumberAnalyzer : ImageTextAnalyzer
    {
        public ImageNumberAnalyzer(int bitmap_DPI, DrawOrMeasureTextDelegate drawOrMeasureText)
            :base(bitmap_DPI, drawOrMeasureText)
        {
        }

        public ImageNumberAnalyzer(int bitmap_DPI, DrawOrMeasureTextDelegate drawOrMeasureText, int sampleSymbolMaxWidth, int sampleSymbolMaxHeight)
            : base(bitmap_DPI, drawOrMeasureText, sampleSymbolMaxWidth, sampleSymbolMaxHeight)
        {
        }

        /// <summary>
        /// Indices 0 to 9 map to the characters '0' to '9' through Get_I_th_Symbol.
        /// </summary>
        protected override int NumOfSymbols { get { return 10; } }
        /// <summary>
        /// Formats the index as text and parses it as a single char, so 7 becomes "7" and then '7'.
        /// An index of 10 or more gives a two-character string, and Char.Parse throws
        /// FormatException.
        /// </summary>
        protected override char Get_I_th_Symbol(int charInd) { return Char.Parse(String.Format("{0}",charInd));  }

        /// <summary>
        /// Dispatches on the sample's character. Any character outside '0' to '9' falls back to the
        /// base class check.
        /// </summary>
        protected override bool AdditionalCheckIfCurrSymbolMatchesSample(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo)
        {
            bool symbMatchesAdditionalTests = false;
            if (sampleSymbolInfo.SymbolChar == '0') { symbMatchesAdditionalTests = SymbolMatchesNum_0(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '1') { symbMatchesAdditionalTests = SymbolMatchesNum_1(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '2') { symbMatchesAdditionalTests = SymbolMatchesNum_2(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '3') { symbMatchesAdditionalTests = SymbolMatchesNum_3(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '4') { symbMatchesAdditionalTests = SymbolMatchesNum_4(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '5') { symbMatchesAdditionalTests = SymbolMatchesNum_5(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '6') { symbMatchesAdditionalTests = SymbolMatchesNum_6(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '7') { symbMatchesAdditionalTests = SymbolMatchesNum_7(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '8') { symbMatchesAdditionalTests = SymbolMatchesNum_8(symbolGrid, sampleSymbolInfo); }
            else if (sampleSymbolInfo.SymbolChar == '9') { symbMatchesAdditionalTests = SymbolMatchesNum_9(symbolGrid, sampleSymbolInfo); }
            else { symbMatchesAdditionalTests = base.AdditionalCheckIfCurrSymbolMatchesSample(symbolGrid, sampleSymbolInfo); }
            return symbMatchesAdditionalTests;
        }

        /// <summary>
        /// Accepts an oval outline. The test fails if all four semicircles are flagged. Every
        /// horizontal line across the middle band of the height must cut the symbol into exactly
        /// two strokes hugging the left and right edges with a wide hollow between them. Every
        /// vertical line across the middle band of the width must do the same from top to bottom.
        /// </summary>
        protected bool SymbolMatchesNum_0(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo)
        {
            //without any "C" like symbol
            if ((symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperLeft) > 0 && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperRight) > 0 && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerLeft) > 0 && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerRight) > 0)
            {
                return false;
            }
            
            //for graphical elements of grid where can be "1" pixels of "O" letter or zero
            int startOfVerticalPart = symbolGrid.SymbolHeight40thPercent;
            int endOfVerticalPart = symbolGrid.SymbolInnerBounds.Height - symbolGrid.SymbolHeight40thPercent;
            int yCoordInGrid = startOfVerticalPart;
            SymbolGrid.SymbolGridLine currHorGridLine;
            SymbolGrid.SegmentOnGridLine currSegment1OnGridLine, currSegment2OnGridLine;
            
            for (; yCoordInGrid <= endOfVerticalPart; yCoordInGrid++)
            {
                currHorGridLine = symbolGrid.HorGridLines[yCoordInGrid];

                // A row with one stroke, where the outline is closed across, or with three or more
                // strokes cannot be a 0.
                if (currHorGridLine.Segments.Count != 2) { return false; }

                currSegment1OnGridLine = currHorGridLine.Segments[0];
                currSegment2OnGridLine = currHorGridLine.Segments[1];

                // The gap is measured from one past the first stroke's end to the second stroke's
                // start, so strokes at 0-2 and 9-11 give a gap of 6, which must be at least the
                // 30% width value. The first stroke must also start within the left 10%, and the
                // second must end within 10% of the inner right edge.
                if ((currSegment2OnGridLine.EndPoint1Coord - (currSegment1OnGridLine.EndPoint2Coord+1)) < symbolGrid.SymbolWidth30thPercent
                    || currSegment1OnGridLine.EndPoint1Coord > symbolGrid.SymbolWidth10thPercent
                    || currSegment2OnGridLine.EndPoint2Coord < (symbolGrid.SymbolInnerBounds.Right - symbolGrid.SymbolWidth10thPercent))
                {
                    return false;
                }
            }

            // The same test runs on columns. Here the band end is measured from the inner right
            // edge, and a hollow of at least 40% of the height is needed between the top and
            // bottom strokes.
            startOfVerticalPart = symbolGrid.SymbolWidth40thPercent;
            endOfVerticalPart = symbolGrid.SymbolInnerBounds.Right - symbolGrid.SymbolWidth40thPercent;

            int xCoordInGrid = startOfVerticalPart;
            for (; xCoordInGrid <= endOfVerticalPart; xCoordInGrid++)
            {
                currHorGridLine = symbolGrid.VertGridLines[xCoordInGrid];

                if (currHorGridLine.Segments.Count != 2) { return false; }

                currSegment1OnGridLine = currHorGridLine.Segments[0];
                currSegment2OnGridLine = currHorGridLine.Segments[1];

                if ((currSegment2OnGridLine.EndPoint1Coord - (currSegment1OnGridLine.EndPoint2Coord+1) < symbolGrid.SymbolHeight40thPercent)
                    || currSegment1OnGridLine.EndPoint1Coord > symbolGrid.SymbolHeight10thPercent
                    || currSegment2OnGridLine.EndPoint2Coord < (symbolGrid.SymbolInnerBounds.Bottom - symbolGrid.SymbolHeight10thPercent))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// These return true, so the additional check never rejects a 1 or a 2.
        /// </summary>
        protected bool SymbolMatchesNum_1(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo) { return true; }
        protected bool SymbolMatchesNum_2(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo) { return true; }

        /// <summary>
        /// A 3 needs both right semicircles and neither left one.
        /// </summary>
        protected bool SymbolMatchesNum_3(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo) 
        {
            return
                ((symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperLeft) != SymbolGrid.Semicircle.UpperLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperRight) == SymbolGrid.Semicircle.UpperRight
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerLeft) != SymbolGrid.Semicircle.LowerLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerRight) == SymbolGrid.Semicircle.LowerRight);
        }
        /// <summary>
        /// No extra shape test applies to 4, 5 or 7.
        /// </summary>
        protected bool SymbolMatchesNum_4(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo)  { return true; }
        protected bool SymbolMatchesNum_5(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo) { return true; }

        /// <summary>
        /// A 6 needs the upper-left and both lower semicircles, but not the upper-right.
        /// </summary>
        protected bool SymbolMatchesNum_6(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo) 
        {
            BitmapRectangle symbolInnerBounds = symbolGrid.SymbolInnerBounds;
            return
                ((symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperLeft) == SymbolGrid.Semicircle.UpperLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperRight) != SymbolGrid.Semicircle.UpperRight
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerLeft) == SymbolGrid.Semicircle.LowerLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerRight) == SymbolGrid.Semicircle.LowerRight);
        }
        protected bool SymbolMatchesNum_7(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo)  { return true; }

        /// <summary>
        /// An 8 needs all four semicircles. That is exactly the pattern SymbolMatchesNum_0 rejects,
        /// so the 0 and 8 tests never both pass for the same grid.
        /// </summary>
        protected bool SymbolMatchesNum_8(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo) 
        {
            return
                ((symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperLeft) == SymbolGrid.Semicircle.UpperLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperRight) == SymbolGrid.Semicircle.UpperRight
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerLeft) == SymbolGrid.Semicircle.LowerLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerRight) == SymbolGrid.Semicircle.LowerRight);
        }

        /// <summary>
        /// A 9 is the 6 pattern turned by 180 degrees: both upper semicircles and the lower-right,
        /// but not the lower-left.
        /// </summary>
        protected bool SymbolMatchesNum_9(SymbolGrid symbolGrid, SampleSymbolInfo sampleSymbolInfo) 
        {
            BitmapRectangle symbolInnerBounds = symbolGrid.SymbolInnerBounds;
            return
                ((symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperLeft) == SymbolGrid.Semicircle.UpperLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.UpperRight) == SymbolGrid.Semicircle.UpperRight
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerLeft) != SymbolGrid.Semicircle.LowerLeft
                && (symbolGrid.SemiciriclesStatus & SymbolGrid.Semicircle.LowerRight) == SymbolGrid.Semicircle.LowerRight);
        }
    }
}
