/*
 * Prints the charts shown by a ChartsManager, two per page. The page count is the number of
 * displayed charts divided by two and rounded up, and DrawPage uses the page index to pick that
 * page's charts and stack them vertically in the print rectangle. Coordinate-system charts are
 * laid out in page coordinates, drawn, and then laid out again with their saved on-form geometry;
 * report charts are switched into print mode only while they draw.
 */
using System.Drawing;

using Base_Lib.Charts;
using Base_Lib.Styles;
using Base_Lib.Drawing;

namespace BelviVex.Printing.Charts
{
  public class PrintDocument_Charts : SpirolaPrintDocument
  {
    #region Constructors
    public PrintDocument_Charts(PrintManager printManager, ChartsManager chartsManager)
      : base(printManager)
    {
      _chartsManager = chartsManager;
    }
    #endregion        

    #region Data Members
    /// <summary>
    /// new hides an inherited member of the same name, so this class uses the manager passed to its
    /// constructor.
    /// </summary>
    protected new ChartsManager _chartsManager;
    protected int _numOfChartsOnCurrPage;
    #endregion

    #region Functions: Initialize data members
    protected override int InitializeNumOfPages(Rectangle rectangleWithinWhichToPrint)
    {
      // For example, 5 charts give ceil(2.5) = 3 pages, and the last page holds one chart.
      return (int)System.Math.Ceiling((double)_chartsManager.NumberOfDisplayedCharts / 2.0);
    }

    public override void Reset()
    {
      base.Reset();
    }
    #endregion

    #region Framework functions
    protected override void DrawPage(NorvovikPrintPageEventArgs e)
    {
      NorvovikGraphics spGraphics = _printPageEventArgs_CurrPage.Graphics;

      int startInd = e.PageInd * 2;
      // One chart only when exactly one remains from startInd: with 5 charts, page 2 starts at
      // index 4 and 5 - 4 = 1.
      int numOfCharts = (_chartsManager.NumberOfDisplayedCharts - startInd == 1) ? 1 : 2;
      int endInd = startInd + numOfCharts - 1;

      #region Clean background
      spGraphics.Clear(ControlStyles.GetChartsBackground(true));
      #endregion

      #region Print charts
      bool twoChartsOnCurrPage;		  //so that the distance between the charts could be considered

      int chartX = _rectangleWithinWhichToPrint.X;
      int chartWidth = _rectangleWithinWhichToPrint.Width;
      int chartY = _rectangleWithinWhichToPrint.Y;
      int chartHeight;

      if (numOfCharts == 1)
      {
        // A lone chart uses the top half of the rectangle, not its full height.
        chartHeight = (int)(0.5f * _rectangleWithinWhichToPrint.Height);
        twoChartsOnCurrPage = false;
      }
      else
      {
        // Two charts share the height left after the gap: for a height of 1000 and a gap of 40,
        // each chart is 480 high and the second starts 520 below the first.
        chartHeight = (int)(0.5f * 
          (_rectangleWithinWhichToPrint.Height - _chartsManager.VerticalDistanceBetweenCharts));
        twoChartsOnCurrPage = true;
      }

      for (int i = startInd; i <= endInd; i++)
      {
        // Only the second chart on a page is moved down, by one chart height plus the gap.
        if (i - startInd > 0)
          chartY += chartHeight + _chartsManager.VerticalDistanceBetweenCharts;
 
        ChartBase chart = _chartsManager.GetPrintedChartAt(i);

        // The on-form geometry is saved first so it can be restored after printing.
        int chartX_OnForm = (int)chart.ChartX;
        int chartY_OnForm = (int)chart.ChartY;
        int chartWidth_OnForm = (int)chart.ChartWidth;
        int chartHeight_OnForm = (int)chart.ChartHeight;

        if (chart is CoordinateSystemChart)
        {
          chart.ConfigureChartObjects(spGraphics, chartX, chartY, chartWidth, 
            chartHeight, twoChartsOnCurrPage, true);

          chart.DrawChart(spGraphics);

          // Restores the on-form layout so the chart displays correctly again after printing.
          chart.ConfigureChartObjects(spGraphics, chartX_OnForm, chartY_OnForm, chartWidth_OnForm, 
            chartHeight_OnForm, twoChartsOnCurrPage, false);
        }
        else	//report - Data Statistics
        {
          // The report is inset by 20 from the chart's top-left corner, and print mode is reset
          // right after drawing.
          chart.IsInPrintMode = true;
          
          ((ReportChart)chart).DrawReport_OnPrint(spGraphics, chartX + 20, chartY + 20, chartX + chartWidth - 40);

          chart.IsInPrintMode = false;
        }
      }
      #endregion
    }
    #endregion
  }
}
