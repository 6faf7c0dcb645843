/*
 * Font size drop-down limited to a fixed list. InitFontSizeCombobox fills the list from
 * MinFontSize to MaxFontSize in half-point steps and selects a size, and SelectedFontSize maps
 * sizes to list positions and back. The style is fixed to DropDownList so no free text can be
 * typed.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Base_Lib.ExceptionHandling;

namespace Base_Lib.UserControls.FontControls
{
    public class FontSizeCombobox : NorvovikComboBox
    {
        public FontSizeCombobox()
        {
            base.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        
        public void InitFontSizeCombobox(float selectedFontSize)
        {
            // An out-of-range size goes to ExceptionProcessor before the list is rebuilt.
            if (selectedFontSize < MinFontSize || selectedFontSize > MaxFontSize)
            {
                ExceptionProcessor.ThrowTalmerixException("Error: Invalid font size specified");
            }

            Items.Clear();

            // With the default range of 8 to 28 this adds 41 entries; 0.5 steps are exact in
            // float, so 28 itself is reached.
            for (float f = MinFontSize; f <= MaxFontSize; f += 0.5f)
            {
                Items.Add(f);
            }

            SelectedFontSize = selectedFontSize;
        }

        public virtual int MinFontSize{ get { return 8; } }
        public virtual int MaxFontSize { get { return 28; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float SelectedFontSize
        {
            get
            {
                // Reads the selected item back by parsing its text; an empty list gives
                // MinFontSize.
                return Items.Count == 0 ? MinFontSize : float.Parse(Items[SelectedIndex].ToString());
            }
            set
            {
                int intPart, fracPart;
                // Values out of range, or ones GetFontSizeParts rejects, leave the selection
                // unchanged.
                if (value >= MinFontSize && value <= MaxFontSize && HelperFunctions.GetFontSizeParts(value, out intPart, out fracPart))
                {
                    // The list starts at MinFontSize and has two entries per point, so with a
                    // minimum of 8, 11.5 maps to (11 - 8) * 2 + 1 = 7.
                    int index = (intPart - MinFontSize) * 2;

                    if (fracPart > 0)
                    {
                        index++;
                    }
                    this.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Hides the base property: it always reads DropDownList and ignores assignments; the
        /// constructor sets the base directly.
        /// </summary>
        public new ComboBoxStyle DropDownStyle
        {
            get { return ComboBoxStyle.DropDownList; }
            set { }
        }

    }

}
