using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using static Base_Lib.Styles.ControlStyles;

namespace Base_Lib.UserControls
{
   /// <summary>
   /// The properties are getter-only overrides, so assignments go through Label's setter. The
   /// getter still always reports the style value.
   /// </summary>
   public class NorvovikLabel_M : Label
   {
      public NorvovikLabel_M()
      {
      }

      [ReadOnly(true)]
      public override Font Font
      {
         get { return LabelsStyleMedium.Font; }
      }

      [ReadOnly(true)]
      public override Color ForeColor
      {
         get { return ControlsStyleMedium.ForegroundColor; }
      }
   }

   /// <summary>
   /// Unlike NorvovikLabel_M, the colour here can be set. It starts at the style colour and is not
   /// serialised by the designer.
   /// </summary>
   public class NorvovikLabelValue_M : Label
   {
      public NorvovikLabelValue_M()
      {
         this.ForeColor = ControlsStyleMedium.ForegroundColor;
      }

      [ReadOnly(true)]
      public override Font Font
      {
         get { return ControlsStyleMedium.Font; }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override Color ForeColor
      {
         get { return base.ForeColor; }
         set { base.ForeColor = value; }
      }
   }
}
