using System.Windows.Forms;
using System.Drawing;

namespace Base_Lib.UserControls.GridViews {
	public class DataGridViewDisableButtonCell : DataGridViewButtonCell {
		public delegate bool IsButtonEnabledDelegate(int rowInd);
		protected IsButtonEnabledDelegate _isButtonEnabled;

		public IsButtonEnabledDelegate IsButtonEnabled {
			get { return _isButtonEnabled; }
			set { _isButtonEnabled = value; }
		}

		/// <summary>
		/// With no delegate set, the button is always enabled; otherwise the delegate decides for
		/// this cell's row.
		/// </summary>
		public virtual bool Enabled {
			get {
				return (IsButtonEnabled == null) || IsButtonEnabled(this.RowIndex);
			}
		}

		/// <summary>
		/// The base Clone does not know about the delegate, so it is copied by hand; without this,
		/// cloned cells would always count as enabled.
		/// </summary>
		public override object Clone() {
			DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
			cell.IsButtonEnabled = this.IsButtonEnabled;
			return cell;
		}

		public DataGridViewDisableButtonCell() : this(null) { }
		public DataGridViewDisableButtonCell(IsButtonEnabledDelegate isButtonEnabled) {
			_isButtonEnabled = isButtonEnabled;
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, 
			int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, 
			string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, 
			DataGridViewPaintParts paintParts) {

			// A disabled cell is drawn entirely by hand, honouring the requested paint parts for
			// background and border only.
			if (!((IsButtonEnabled == null) || IsButtonEnabled(rowIndex))) {
				//Override the display if the button is disabled.
				SolidBrush backgroundBrush;
				if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background) {
					//Draw this color into the background.
					backgroundBrush = new SolidBrush(cellStyle.BackColor);
					graphics.FillRectangle(backgroundBrush, cellBounds);
					backgroundBrush.Dispose();
				}
				
				if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border) {
					//Draw the border.
					PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
				}

				//Change the button's size and position to account for the borders.
				Rectangle buttonArea = cellBounds;
				// The border widths are taken off the cell bounds so the drawn button does not
				// cover the border just painted.
				Rectangle buttonAdjustment = BorderWidths(advancedBorderStyle);
				buttonArea.X += buttonAdjustment.X;
				buttonArea.Y += buttonAdjustment.Y;
				buttonArea.Height -= buttonAdjustment.Height;
				buttonArea.Width -= buttonAdjustment.Width;

				//If the button is disabled, draw the button with the disabled state.  
				ButtonRenderer.DrawButton(graphics, buttonArea, System.Windows.Forms.VisualStyles.PushButtonState.Disabled);

				//And, draw value using "Gray Text" on the button
				if (FormattedValue is string) {
					// The cell's own FormattedValue is used here, not the formattedValue
					// parameter.
					TextRenderer.DrawText(graphics, (string)FormattedValue, DataGridView.Font, buttonArea, SystemColors.GrayText);
				}
			} else {
				//The button is enabled. Call the base implementation.
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
			}
		}
	}
}
