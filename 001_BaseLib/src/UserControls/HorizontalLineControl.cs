/*
 * Draws a horizontal line as a control filled with its background color, with the height as the
 * line thickness. The BackColor and MaximumSize overrides discard assigned values and reapply the
 * stored fields.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Base_Lib.UserControls
{
    public partial class HorizontalLineControl : UserControl
    {
        protected int _lineWidth = 1;
        protected Color _lineColor = Color.Black;

        public HorizontalLineControl()
        {
            InitializeComponent();

            BackColor = _lineColor;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Color BackColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                // The assigned value is dropped and the stored color applied, so LineColor, which
                // updates the field first, changes the color.
                base.BackColor = _lineColor;
            }
        }

        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                // Zero width leaves width unbounded; height is capped at the line width.
                base.MaximumSize = new Size(0, _lineWidth);
            }
        }

        public int LineWidth
        {
            get
            {
                return _lineWidth;
            }
            set
            {
                // Zero, negative or unchanged widths are ignored.
                if (value >= 1 && value != _lineWidth)
                {
                    _lineWidth = value;
                    // The cap is raised before resizing; otherwise going from 1 to 3 would clamp
                    // the new height back to 1.
                    MaximumSize = new Size(0, _lineWidth);
                    Size = new Size(Width, _lineWidth);
                }
            }
        }

        public Color LineColor
        { 
            get
            {
                return _lineColor;
            }
            set
            {
                _lineColor = value;
                BackColor=LineColor;
            }
        }
    }
}
