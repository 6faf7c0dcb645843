/*
 * TextBox subclasses that pin font and text colour to shared styles. The getters return the style
 * value, and the setters ignore the value given and store the style value in the base control
 * instead. These properties are hidden from the property grid and not serialised by the designer.
 * The single-line and multi-line subclasses force Multiline the same way.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using static Base_Lib.Styles.ControlStyles;

namespace Base_Lib.UserControls
{
   public class NorvovikTextBoxes : TextBox
   {
      /// <summary>
      /// Both assignments go through the overriding setters, which ignore the value given, so the
      /// null font and the base colour are never stored. Their effect is to push the style font and
      /// colour into the base control, which the getters alone never do.
      /// </summary>
      public NorvovikTextBoxes()
      {
         this.Font = null;
         this.ForeColor = base.ForeColor;
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public override Font Font
      {
         get { return ControlsStyleMedium.Font; }
         set { base.Font = ControlsStyleMedium.Font; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override Color ForeColor
      {
         get { return ControlsStyleMedium.ForegroundColor; }
         set { base.ForeColor = ControlsStyleMedium.ForegroundColor; }
      }

   }

   public class NorvovikSingleLineTextBox : NorvovikTextBoxes
   {
      protected static Size _minSize = new Size(0, 27);
      protected static Size _maxSize = new Size(0, 27);
      protected static Size _defaultSize = new Size(80, 27);

      public NorvovikSingleLineTextBox()
      {
         this.Multiline = false;
      }

      /// <summary>
      /// Any value assigned is replaced by false, so the box cannot be switched to multiline.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [DefaultValue(false)]
      public override bool Multiline
      {
         get { return base.Multiline; }
         set { base.Multiline = false; }
      }
   }
   public class NorvovikMultiLineTextBox : NorvovikTextBoxes
   {

      public NorvovikMultiLineTextBox()
      {
         this.Multiline = true;
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [DefaultValue(true)]
      public override bool Multiline
      {
         get { return base.Multiline; }
         set { base.Multiline = true; }
      }

   }
   /// <summary>
   /// Derives from TextBox directly rather than from NorvovikTextBoxes, and applies the same
   /// pinning using the error-message style.
   /// </summary>
   public class NorvovikErrorMessageTextBox : TextBox
   {

      public NorvovikErrorMessageTextBox()
      {
         this.Font = null;
         this.ForeColor = base.ForeColor;
         this.BackColor = Color.Wheat;
         this.Multiline = true;
         this.ScrollBars = ScrollBars.Both;
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override Font Font
      {
         get { return ErrorMessagesStyle.Font; }
         set { base.Font = ErrorMessagesStyle.Font; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override Color ForeColor
      {
         get { return ErrorMessagesStyle.ForegroundColor; }
         set { base.ForeColor = ErrorMessagesStyle.ForegroundColor; }
      }

      /// <summary>
      /// Any colour assigned is replaced by SystemColors.Control, both in the base control and on
      /// read.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public override Color BackColor
      {
         get
         {
            return SystemColors.Control;
         }
         set
         {
            base.BackColor = SystemColors.Control;
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [DefaultValue(true)]
      public override bool Multiline
      {
         get { return base.Multiline; }
         set { base.Multiline = true; }
      }
   }
}
