/*
 * Builds the font and color styles for a data grid from a font size choice and up to six colors.
 * The two shorter constructors chain to the full one, supplying default cell colors and the system
 * highlight color for selected cells. The full constructor maps the size choice to header and cell
 * point sizes and a row height, then builds four ControlStyle objects. The ordinary, alternate-row
 * and selected cell styles share one Font object taken from the factory.
 */
using System.Drawing;

namespace Base_Lib.Styles {
	public class DataGridViewStyles {
		public enum DataGridViewFontSize { MediumFonts, LargeFonts };

		private FontsFactory _fontsFactory;

		private ControlStyle _columnHeadersStyle;
		private ControlStyle _cellsStyle;
		private ControlStyle _selectedCellsStyle;
		private ControlStyle _alternativeCellsStyle;

		private int _rowHeight;

		/// <summary>
		/// Default colors for selected cells
		/// </summary>
		static readonly Color _selectedCellsBackColor_Default = Color.FromKnownColor(KnownColor.Highlight), _selectedCellsForeColor_Default = Color.White;

		public DataGridViewStyles(FontsFactory fontsFactory, DataGridViewFontSize dataGridViewFontSize)
			: this(fontsFactory, dataGridViewFontSize, Color.Black, Color.Bisque, Color.Black, Color.Beige, _selectedCellsForeColor_Default, _selectedCellsBackColor_Default) {
		}
		/// <summary>
		/// Alternate rows receive the same colors as ordinary rows here, so this constructor gives
		/// no striping.
		/// </summary>
		public DataGridViewStyles(FontsFactory fontsFactory, DataGridViewFontSize dataGridViewFontSize, Color cellForegroundColor, Color cellBackColor)
			: this(fontsFactory, dataGridViewFontSize, cellForegroundColor, cellBackColor, cellForegroundColor, cellBackColor, _selectedCellsForeColor_Default, _selectedCellsBackColor_Default) {
		}

		public DataGridViewStyles(FontsFactory fontsFactory, DataGridViewFontSize dataGridViewFontSize,
			Color cellForegroundColor, Color cellBackColor, Color alternateRowCellForegroundColor,
			Color alternateRowCellBackColor, Color selectedCellForegroundColor, Color selectedCellBackColor) {

			_fontsFactory = fontsFactory;

			// These starting values only stand if the size is neither enum value; in that case the
			// row height stays 0 and the header font is regular.
			int columnHeaderFontSize = 12;
			int cellFontSize = 12;
			bool columnHeaderFontBold = false;
			if (dataGridViewFontSize == DataGridViewFontSize.MediumFonts) {
				columnHeaderFontSize = 11;
				cellFontSize = 11;
				_rowHeight = 22;
				columnHeaderFontBold = true;
			} else if (dataGridViewFontSize == DataGridViewFontSize.LargeFonts) {
				columnHeaderFontSize = 12;
				cellFontSize = 12;
				_rowHeight = 25;
				columnHeaderFontBold = true;
			}
			// Headers always use blue text; for example, MediumFonts gives an 11 point bold
			// header, 11 point cells and 22 pixel rows.
			_columnHeadersStyle = new ControlStyle(_fontsFactory.GetFont(columnHeaderFontSize, columnHeaderFontBold ? FontStyle.Bold : FontStyle.Regular), Color.Blue);
			Font cellFont = _fontsFactory.GetFont(cellFontSize, FontStyle.Regular);
			_cellsStyle = new ControlStyle(cellFont, cellForegroundColor, cellBackColor);
			_alternativeCellsStyle = new ControlStyle(cellFont, alternateRowCellForegroundColor, alternateRowCellBackColor);
			_selectedCellsStyle = new ControlStyle(cellFont, selectedCellForegroundColor, selectedCellBackColor);
		}

		public int RowHeight {
			get { return _rowHeight; }
		}
		public ControlStyle ColumnHeadersStyle {
			get { return _columnHeadersStyle; }
		}
		public ControlStyle CellsStyle {
			get { return _cellsStyle; }
		}
		public ControlStyle AlternativeCellsStyle {
			get { return _alternativeCellsStyle; }
		}
		public ControlStyle SelectedCellsStyle {
			get { return _selectedCellsStyle; }
		}
	}
}
