using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Base_Lib.UserControls
{
    [ToolboxBitmap(typeof(System.Windows.Forms.TabControl))]
    public class TabControl : System.Windows.Forms.TabControl
    {
        private bool m_HideTabs = false;

        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(false)]
        public bool HideTabs
        {
            get { return m_HideTabs; }
            set
            {
                // Skipping unchanged values avoids an UpdateStyles repaint when the designer
                // reassigns the same value.
                if (m_HideTabs == value) return;
                m_HideTabs = value;
                // Hidden tabs force Multiline on, so the overriding Multiline setter ignores false
                // until HideTabs is cleared.
                if (value) Multiline = true;
                this.UpdateStyles();
            }
        }

        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public new bool Multiline
        {
            // Reports true while tabs are hidden, even if base.Multiline was set otherwise.
            get { if (HideTabs) return true; else return base.Multiline; }
            set { if (HideTabs) base.Multiline = true; else  base.Multiline = value; }
        }

       
        /// <summary>
        /// The layout for each alignment keeps a 4 pixel border on the three sides away from the
        /// strip.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                // With tabs hidden the pages fill the whole control, so no strip space or border
                // margin is taken.
                if (HideTabs) return new Rectangle(0, 0, this.Width, this.Height);
                else
                {
                    int tabstripHeight;
                    int itemHeight;
                    // tabstripHeight is the height (width) of the tab strip
                    // It's calculated from the individual tab height (width)
                    // (which can be set in design mode or depends on the longest string)
                    // Multiply with the number of rows to get the total height (width)
                    if (Alignment <= TabAlignment.Bottom) itemHeight = ItemSize.Height; else itemHeight = ItemSize.Width;
                    // Normal tabs add 5 pixels once, while buttons add 3 per row; e.g. item height
                    // 18 with 2 rows gives 41 or 42.
                    if (Appearance == TabAppearance.Normal) tabstripHeight = 5 + (itemHeight * RowCount);
                    else tabstripHeight = (3 + itemHeight) * RowCount;
                    // In right-angled tabs (Normal), we have to adjust tabstripHeight by 5 pixels
                    // since the default displayrectangle size is reduced if angle is 0.

                    switch (Alignment)
                    {
                        case TabAlignment.Bottom: return new Rectangle(4, 4, Width - 8, Height - tabstripHeight - 4);
                        case TabAlignment.Left: return new Rectangle(tabstripHeight, 4, Width - tabstripHeight - 4, Height - 8);
                        case TabAlignment.Right: return new Rectangle(4, 4, Width - tabstripHeight - 4, Height - 8);
                    }

                    //top
                    return new Rectangle(4, tabstripHeight, Width - 8, Height - tabstripHeight - 4);
                }
            }
        }

    }
}
