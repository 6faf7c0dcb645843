/*
 * Button subclasses whose font and colours are read from shared style objects, so each instance
 * shows the current style whatever was assigned to it.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using static Base_Lib.Styles.ControlStyles;

namespace Base_Lib.UserControls
{
   public class NorvovikButton : Button
   {
      protected static Size _defaultSize = new Size(80, 35);

      public NorvovikButton()
      {
      }

      /// <summary>
      /// Only the getter is overridden, so assignments still reach Button's own setter and are
      /// stored there, but reads return ButtonsStyle.Font.
      /// </summary>
      [ReadOnly(true)]
      public override Font Font
      {
         get { return ButtonsStyle.Font; }
      }
      public override  Color BackColor
      {
         get { return ButtonsStyle.BackgroundColor; }
      }
      public override Color ForeColor
      {
         get { return ButtonsStyle.ForegroundColor; }
      }

       /// <summary>
       /// This property, like FlatStyle below, is declared without override and so hides the Button
       /// member. Through this type, reads give the fixed value and writes are discarded, while a
       /// Button reference still reaches the base property.
       /// </summary>
       [ReadOnly(true)]
      public bool UseVisualStyleBackColor
      {
         get { return false; }
         set {}
      }
      
      [DefaultValue(FlatStyle.System)]
      public FlatStyle FlatStyle
      {
         get { return FlatStyle.System; }
         set {}
      }

      protected override Size DefaultSize
      {
         get
         {
            return new Size(70, 30);
         }
      }
   }
   public class NorvovikButtonErrorMessages : NorvovikButton
   {
      public NorvovikButtonErrorMessages()
      {
      }

      public override Font Font
      {
         get { return ErrorMessagesStyle.Font; }
      }

      public override Color ForeColor
      {
         get { return ErrorMessagesStyle.ForegroundColor; }
      }

      protected override Size DefaultSize
      {
         get
         {
            return new Size(70, 30);
         }
      }
   }
}
