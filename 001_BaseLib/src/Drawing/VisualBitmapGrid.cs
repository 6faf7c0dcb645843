/*
 * Renders a grid of square cells onto an in-memory bitmap and lets callers paint into single cells
 * or cell ranges by row and column. The constructor sizes the bitmap from the rows, columns and
 * cell size, clears it to the back colour and draws dotted gray division lines. Every drawing
 * method then paints through one shared Graphics on that bitmap, so results pile up in call order.
 * Each row and column is turned into pixels by GetCellBounds, and SaveGrid writes out what has
 * been drawn so far.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Base_Lib.Drawing
{
	/// <summary>
	/// Creates a bitmap grids that has several rows and columns; each cell of the grid is a square with fixed cellSize. 
	/// </summary>
	public class VisualBitmapGrid
	{
		public delegate void DrawOnCellDelegate(NorvovikRectangle cellBounds, Graphics graphics);

		protected Bitmap _gridBitmap;
		protected Graphics _gridGraphics;
		protected int _numOfRows;
		protected int _numOfColumns;

		protected int _cellSize;
		public int CellSize
		{
			get { return _cellSize; }
		}

		protected Color _backColor;
		protected Pen _cellGridPen;

		/// <summary>
		/// Creates a bitmap grids that has several rows and columns; each cell of the grid is a square with fixed cellSize.
		/// </summary>
		public VisualBitmapGrid(int numOfRows, int numOfColumns, int cellSize, Color backColor)
		{
			_numOfRows = numOfRows;
			_numOfColumns = numOfColumns;
			_cellSize = cellSize;
			_backColor = backColor;

			// Width comes from the columns and height from the rows, e.g. 3 rows, 4 columns and
			// 20-pixel cells give an 80 by 60 bitmap.
			_gridBitmap = new Bitmap(_numOfColumns * _cellSize, _numOfRows * _cellSize);
			_gridGraphics = Graphics.FromImage(_gridBitmap);

			_cellGridPen = new Pen(Color.Gray, .5f);
			_cellGridPen.DashStyle = DashStyle.Dot;

			//--- clear the menu-grid and draw the cells division lines
			_gridGraphics.Clear(_backColor);
			// The Right and Bottom of the last cell mark the far edges that every division line
			// runs to.
			var lastCellBounds = GetCellBounds(_numOfRows - 1, _numOfColumns - 1);
			// The loop includes _numOfRows so the closing bottom line is drawn; that row lies one
			// cell past the grid, at y = rows times cell size.
			for (int row = 0; row <= _numOfRows; row++)
			{
				var cellBounds = GetCellBounds(row, 0);
				_gridGraphics.DrawLine(_cellGridPen, cellBounds.X, cellBounds.Y, lastCellBounds.Right, cellBounds.Y);
			}
			for (int column = 0; column <= _numOfColumns; column++)
			{
				var cellBounds = GetCellBounds(0, column);
				_gridGraphics.DrawLine(_cellGridPen, cellBounds.X, cellBounds.Y, cellBounds.X, lastCellBounds.Bottom);
			}
		}

		public void FillGridCell(Color color, int cellRow, int cellColumn)
		{
			var cellBounds = GetCellBounds(cellRow, cellColumn);
			Brush cellBrush = new SolidBrush(color);

			_gridGraphics.FillRectangle(cellBrush, cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height);
			// The outline is redrawn after the fill because the fill covers the cell's division
			// lines.
			_gridGraphics.DrawRectangle(_cellGridPen, cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height);
		}

		public void DrawBorderLine(int cellRow, int cellColumn, int lineLength, bool isHorizontalLine, Color lineColor, int penWidth)
		{
			Pen borderLinePen = new Pen(lineColor, penWidth);

			var upLeftCell = GetCellBounds(cellRow, cellColumn);
			NorvovikRectangle downRightCell;
			int x2, y2;
			if (isHorizontalLine)
			{
				// lineLength counts cells, so the line ends at the right edge of the last one,
				// e.g. column 2 and length 3 with 20-pixel cells span x 40 to 100.
				downRightCell = GetCellBounds(cellRow, cellColumn + lineLength - 1);
				x2 = downRightCell.Right;
				y2 = upLeftCell.Y;
			}
			else
			{
				downRightCell = GetCellBounds(cellRow + lineLength - 1, cellColumn);
				x2 = upLeftCell.X;
				y2 = downRightCell.Bottom;
			}

			_gridGraphics.DrawLine(borderLinePen, upLeftCell.X, upLeftCell.Y, x2, y2);
		}

		public void DrawRectangle(int cellRow_1, int cellColumn_1, int cellRow_2, int cellColumn_2, Color penColor, float penWidth)
		{
			var upLeftCell = GetCellBounds(cellRow_1, cellColumn_1);
			var downRightCell = GetCellBounds(cellRow_2, cellColumn_2);

			int x, width;
			// The smaller corner becomes the origin, so the two cells can be given in either
			// order; width and height first hold the far edge and become sizes by subtracting x
			// and y below.
			if (upLeftCell.X <= downRightCell.X)
			{
				x = upLeftCell.X;
				width = downRightCell.Right;
			}
			else
			{
				x = downRightCell.X;
				width = upLeftCell.Right;
			}

			int y, height;
			if (upLeftCell.Y <= downRightCell.Y)
			{
				y = upLeftCell.Y;
				height = downRightCell.Bottom;
			}
			else
			{
				y = downRightCell.Y;
				height = upLeftCell.Bottom;
			}

			var newRectanglePen = new Pen(penColor, penWidth);
			// e.g. cells (1,1) and (2,3) with 20-pixel cells give x 20, y 20, width 80 - 20 = 60
			// and height 60 - 20 = 40.
			_gridGraphics.DrawRectangle(newRectanglePen, x, y, width - x, height - y);
		}

		public void DrawText(int cellRow, int cellColumn, string text, Font font)
		{
			// Centres the text both across and down inside the cell.
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			var cellBounds = GetCellBounds(cellRow, cellColumn);
			var rectF = new RectangleF(cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height);

			_gridGraphics.DrawString(text, font, Brushes.Blue, rectF, format);
		}

		public void DrawInCell(int cellRow, int cellColumn, DrawOnCellDelegate drawOnCellDelegate)
		{
			var cellBounds = GetCellBounds(cellRow, cellColumn);

			// The callback draws straight onto the shared grid graphics, with the cell bounds
			// given in bitmap pixels.
			drawOnCellDelegate(cellBounds, _gridGraphics);
		}

		public NorvovikRectangle GetCellBounds(int cellRow, int cellColumn)
		{
			// Column maps to x and row to y, e.g. row 2 and column 3 with size 20 give (60, 40,
			// 20, 20).
			return new NorvovikRectangle(cellColumn * _cellSize, cellRow * _cellSize, _cellSize, _cellSize);
		}

		public RectangleF GetCellBoundsAsRectF(int cellRow, int cellColumn)
		{
			var cb = GetCellBounds(cellRow, cellColumn);
			return new RectangleF(cb.X, cb.Y, cb.Width, cb.Height);
		}

		public Rectangle GetCellBoundsAsRect(int cellRow, int cellColumn)
		{
			var cb = GetCellBounds(cellRow, cellColumn);
			return new Rectangle(cb.X, cb.Y, cb.Width, cb.Height);
		}


		public void SaveGrid(string filePath)
		{
			_gridBitmap.Save(filePath);
		}
	}
}
