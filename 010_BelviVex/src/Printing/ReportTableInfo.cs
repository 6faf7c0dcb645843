/*
 * Describes a printable table and draws it row by row onto a graphics surface. A subclass supplies
 * the row count and the text of each cell. In InitTitleAndRowCellInfos it also fills the lists of
 * title cells and row cells with their offsets and widths. The base class holds the title, row
 * heights, fonts and the table's position and width. The static DrawTable takes a table, a first
 * row, a top Y and a bottom limit. It draws the optional title, the optional column-title row and
 * as many data rows as fit, then reports the last row drawn and where drawing stopped, so a caller
 * can go on from there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Base_Lib.Drawing;
using static Base_Lib.ObjectPools;

namespace BelviVex.Printing
{
	public abstract class ReportTableInfo
	{
		protected string _reportTableTitle = String.Empty;
		protected int _reportTableTitleHeight;

		protected int _titleRowHeight;
		protected int _rowHeight;

		/// <summary>
		/// Filled by the subclass's InitTitleAndRowCellInfos. DrawTable expects every title entry
		/// to be a TitleCellInfo, and it passes the position in RowCellInfos as the cellInd to
		/// GetRowCellValue.
		/// </summary>
		protected List<CellInfo> _titleCellInfos = new List<CellInfo>(10);
		protected List<CellInfo> _rowCellInfos = new List<CellInfo>(10);

		/// <summary>
		/// Table_X is the left edge on the page. Table_Width spans the title and every full-width
		/// line that DrawTable draws.
		/// </summary>
		public int _table_X;
		public int _table_Width;

		protected Font _reportTableTitle_Font;
		protected Font _reportTableColTitles_Font;
		protected Font _reportTableCells_Font;

		/// <summary>
		/// Fonts are set first. DrawTable uses the 12 pt bold font for the title, 11 pt bold for
		/// the column titles and 11 pt regular for the cells.
		/// </summary>
		public ReportTableInfo(int table_X, string reportTableTitle, int reportTableTitleHeight, int titleRowHeight, int rowHeight)
		{
			ReportTableTitle_Font = Fonts.GetFont(12.0f, FontStyle.Bold);
			ReportTableColTitles_Font = Fonts.GetFont(11.0f, FontStyle.Bold);
			ReportTableCells_Font = Fonts.GetFont(11.0f, FontStyle.Regular);

			Table_X = table_X;
			ReportTableTitle = reportTableTitle;
			ReportTableTitleHeight = reportTableTitleHeight;
			TitleRowHeight = titleRowHeight;
			RowHeight = rowHeight;
		}

		public List<CellInfo> RowCellInfos
		{
			get { return _rowCellInfos; }
		}

		public List<CellInfo> TitleCellInfos
		{
			get { return _titleCellInfos; }
		}

		public string ReportTableTitle
		{
			get { return _reportTableTitle; }
			// Null becomes empty and trailing whitespace is cut. DrawTable then tests the length
			// to skip an empty title, while still reserving its height.
			protected set
			{
				if (value == null)
					_reportTableTitle = String.Empty;
				else
					_reportTableTitle = value.TrimEnd();
			}
		}

		public int TitleRowHeight
		{
			get { return _titleRowHeight; }
			protected set { _titleRowHeight = value; }
		}

		public int RowHeight
		{
			get { return _rowHeight; }
			protected set { _rowHeight = value; }
		}

		public int ReportTableTitleHeight
		{
			get { return _reportTableTitleHeight; }
			protected set { _reportTableTitleHeight = value; }
		}

		public int Table_X
		{
			get { return _table_X; }
			protected set { _table_X = value; }
		}

		public int Table_Width
		{
			get { return _table_Width; }
			protected set { _table_Width = value; }
		}

		/// <summary>
		/// Title rows and data rows can differ in height; both CellInfo's constructor and DrawTable
		/// pick the height through this method.
		/// </summary>
		public int GetRowHeight(bool getTitlesRowHeight)
		{
			return getTitlesRowHeight ? _titleRowHeight : _rowHeight;
		}

		public Font ReportTableTitle_Font
		{
			get { return _reportTableTitle_Font; }
			protected set { _reportTableTitle_Font = value; }
		}

		public Font ReportTableColTitles_Font
		{
			get { return _reportTableColTitles_Font; }
			protected set { _reportTableColTitles_Font = value; }
		}

		public Font ReportTableCells_Font
		{
			get { return _reportTableCells_Font; }
			protected set { _reportTableCells_Font = value; }
		}


		public abstract int NumOfRows { get; }

		public abstract string GetRowCellValue(int rowInd, int cellInd);

		public abstract void InitTitleAndRowCellInfos();

		public static void DrawTable(NorvovikGraphics graphics, ReportTableInfo reportTableInfo,
																 bool drawReportTableTitle, bool drawTitlesRow,
																 int firstRowInd, int table_Y, int tableBottomY,
																 out int lastDrawnRowInd, out int lastDrawnRowBottomYCoord)
		{
			int curr_Y = table_Y;
			RectangleF rect = new RectangleF();
			StringFormat strFormat = new StringFormat();

			// Rows go on from firstRowInd; the column-title row, when asked, is drawn before it.
			lastDrawnRowInd = drawTitlesRow ? firstRowInd - 1 : firstRowInd;
			// find the last possible existing row index
			int lastPossibleDrawnRowInd = reportTableInfo.NumOfRows - 1;

			// drawTitleRow starts as the caller's flag and is turned off after the first pass.
			// drawTitlesRow keeps the original request for the upper-line test below.
			bool drawTitleRow = drawTitlesRow;
			// draw the table title if asked
			if (drawReportTableTitle)
			{
				// the main table tile
				rect.X = reportTableInfo.Table_X;
				rect.Width = reportTableInfo.Table_Width;
				rect.Y = curr_Y;
				rect.Height = reportTableInfo.ReportTableTitleHeight;

				if (reportTableInfo.ReportTableTitle.Length > 0)
				{
					strFormat.Alignment = StringAlignment.Center;
					strFormat.LineAlignment = StringAlignment.Center;
					graphics.DrawString(reportTableInfo.ReportTableTitle, reportTableInfo.ReportTableTitle_Font, DrawingObjects.BlackBrush, rect, strFormat);
				}

				// Ten extra units separate the title from the first row.
				curr_Y += reportTableInfo.ReportTableTitleHeight + 10;
			}

			while (true)
			{
				List<ReportTableInfo.CellInfo> cellInfos;
				Font font;
				if (drawTitleRow)
				{
					cellInfos = reportTableInfo.TitleCellInfos;
					font = reportTableInfo.ReportTableColTitles_Font;
				}
				else
				{
					cellInfos = reportTableInfo.RowCellInfos;
					font = reportTableInfo.ReportTableCells_Font;
				}

				// A line above the row is drawn for the title row. For a data row it is drawn only
				// on the first one, and only when no title row came before it; other rows share
				// the line drawn under the previous row.
				if (drawTitleRow ||
						!(lastDrawnRowInd != firstRowInd ||
						 drawTitlesRow))
				{// draw upper line
					graphics.DrawLine(System.Drawing.Pens.Black, reportTableInfo.Table_X, curr_Y,
														reportTableInfo.Table_X + reportTableInfo.Table_Width, curr_Y);
				}

				// Every cell in a row uses the row's height, not the CellInfo's own Cell_Height.
				int cellHeight = reportTableInfo.GetRowHeight(drawTitleRow);

				for (int cellInd = 0; cellInd < cellInfos.Count; cellInd++)
				{
					ReportTableInfo.CellInfo cellInfo = cellInfos[cellInd];
					ReportTableInfo.TitleCellInfo titleCellInfo = null;
					string cellValue = String.Empty;
					if (drawTitleRow)
					{
						// On the title row the text comes from each TitleCellInfo.
						titleCellInfo = cellInfo as ReportTableInfo.TitleCellInfo;
						cellValue = titleCellInfo.Title;
					}
					else
					{
						// On data rows, lastDrawnRowInd holds the index of the row being drawn.
						cellValue = reportTableInfo.GetRowCellValue(lastDrawnRowInd, cellInd);
					}

					strFormat.Alignment = cellInfo.TextAlignment_Hor;
					strFormat.LineAlignment = cellInfo.TextAlignment_Vert;

					rect.X = reportTableInfo.Table_X + cellInfo.Cell_X_FromTableLeft;
					rect.Width = cellInfo.CellWidth;
					rect.Y = curr_Y + cellInfo.Cell_Y_FromRowTop;
					rect.Height = cellHeight;
					
					graphics.DrawString(cellValue, font, DrawingObjects.BlackBrush, rect, strFormat);

					// CellBorder is a set of flags, and each of the four passes draws one side
					// only if its bit is set. For example, Left | Bottom (9) draws the left and
					// bottom edges.
					if (cellInfo.CellBorder != ReportTableInfo.CellInfo.CellBorderEnum.None)
					{
						float x1 = 0.0f, x2 = 0.0f, y1 = 0.0f, y2 = 0.0f;

						for (int borderInd = 0; borderInd < 4; borderInd++ )
						{
							if (borderInd == 0)
							{
								if ((cellInfo.CellBorder & ReportTableInfo.CellInfo.CellBorderEnum.Left) == 0)
									continue;
								x1 = rect.Left;
								x2 = x1;
								y1 = rect.Y;
								y2 = rect.Bottom;
							}
							else if (borderInd == 1)
							{
								if ((cellInfo.CellBorder & ReportTableInfo.CellInfo.CellBorderEnum.Right) == 0)
									continue;
								x1 = rect.Right;
								x2 = x1;
								y1 = rect.Y;
								y2 = rect.Bottom;
							}
							else if (borderInd == 2)
							{
								if ((cellInfo.CellBorder & ReportTableInfo.CellInfo.CellBorderEnum.Bottom) == 0)
									continue;
								y1 = rect.Bottom;
								y2 = y1;
								x1 = rect.Left;
								x2 = rect.Right;
							}
							else if (borderInd == 3)
							{
								if ((cellInfo.CellBorder & ReportTableInfo.CellInfo.CellBorderEnum.Top) == 0)
									continue;
								y1 = rect.Top;
								y2 = y1;
								x1 = rect.Left;
								x2 = rect.Right;
							}

							graphics.DrawLine(System.Drawing.Pens.Black, x1, y1, x2, y2);
						} //end of for(borderInd)
					} //end of if(cellBorder != None)
				}

				curr_Y += cellHeight;
				graphics.DrawLine(System.Drawing.Pens.Black, reportTableInfo.Table_X, curr_Y,
														reportTableInfo.Table_X + reportTableInfo.Table_Width, curr_Y);

				// Stops when another row of the height just drawn would pass tableBottomY, or when
				// the last row is done. Example with a title row, firstRowInd 0 and 3 rows: the
				// title pass leaves lastDrawnRowInd at -1, then rows 0, 1 and 2 are drawn, and 2
				// >= 2 ends the loop with lastDrawnRowInd at 2. With a title row and no data rows,
				// -1 >= -1 stops right after the title.
				if ((curr_Y + cellHeight) > tableBottomY ||
						lastDrawnRowInd >= lastPossibleDrawnRowInd)
				{
					break;
				}

				if (drawTitleRow)
				{
					drawTitleRow = false;
				}
				
			// After the column-title row this moves on to firstRowInd.
			lastDrawnRowInd++;
			} //end of while(true)

			// Bottom of the last drawn row, where a caller can continue drawing.
			lastDrawnRowBottomYCoord = curr_Y;
		}

		/// <summary>
		/// Position and look of one cell, measured from the table's left edge and the top of the
		/// row. Alignments default to centered and borders to none.
		/// </summary>
		public class CellInfo
		{
			[Flags]
			public enum CellBorderEnum
			{
				None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8
			}

			protected ReportTableInfo _reportTableInfo;

			protected int _cell_X_FromTableLeft;
			protected int _cellWidth;
			protected int _cell_Y_FromRowTop;
			protected int _cell_Height;

			protected CellBorderEnum _cellBorder = CellBorderEnum.None;

			protected StringAlignment _textAlignment_Hor = StringAlignment.Center;
			protected StringAlignment _textAlignment_Vert = StringAlignment.Center;

			public CellInfo(ReportTableInfo reportTableInfo, int cell_X_FromTableLeft, int cellWidth)
			{
				_reportTableInfo = reportTableInfo;

				_cell_X_FromTableLeft = cell_X_FromTableLeft;
				_cellWidth = cellWidth;

				_cell_Y_FromRowTop = 0;
				// IsTitleCell is virtual and is called from this constructor, so a TitleCellInfo
				// already gets the title-row height here. The owning table's row heights must
				// therefore be set before its cells are created.
				_cell_Height = _reportTableInfo.GetRowHeight(IsTitleCell);
			}

			public ReportTableInfo ReportTableInfo
			{
				get { return _reportTableInfo; }
				set { _reportTableInfo = value; }
			}

			protected virtual bool IsTitleCell
			{
				get { return false; }
			}

			public int Cell_X_FromTableLeft
			{
				get { return _cell_X_FromTableLeft; }
			}

			public int CellWidth
			{
				get { return _cellWidth; }
			}

			public int Cell_Y_FromRowTop
			{
				get { return _cell_Y_FromRowTop; }
				set { _cell_Y_FromRowTop = value; }
			}

			public int Cell_Height
			{
				get { return _cell_Height; }
				set { _cell_Height = value; }
			}

			public StringAlignment TextAlignment_Hor
			{
				get { return _textAlignment_Hor; }
				set { _textAlignment_Hor = value; }
			}

			public StringAlignment TextAlignment_Vert
			{
				get { return _textAlignment_Vert; }
				set { _textAlignment_Vert = value; }
			}

			public CellBorderEnum CellBorder
			{
				get { return _cellBorder; }
				set { _cellBorder = value; }
			}

		}

		/// <summary>
		/// Adds the column title text, which DrawTable reads for the column-title row.
		/// </summary>
		public class TitleCellInfo : CellInfo
		{

			protected string _title;

			public TitleCellInfo(ReportTableInfo reportTableInfo, int cell_X_FromTableLeft, int cellWidth, string title)
				:
				base(reportTableInfo, cell_X_FromTableLeft, cellWidth)
			{
				_title = title;
			}

			protected override bool IsTitleCell
			{
				get { return true; }
			}

			public string Title
			{
				get { return _title; }
			}
		}
	}
}
