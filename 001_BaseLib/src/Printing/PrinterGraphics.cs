/*
 * Adapts a System.Drawing.Graphics to the abstract drawing surface by forwarding each call to it.
 * String drawing, lines and rectangles pass their coordinates through the inherited X and Y
 * mapping helpers first. Measuring, ellipses, images, paths, transforms and the clip and DPI
 * queries forward their arguments untouched. Setting SmoothingMode or PageUnit changes the wrapped
 * object itself, so it affects every later call made through this wrapper.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

using Base_Lib.Drawing;

namespace Base_Lib.Printing
{
   public class PrinterGraphics : NorvovikGraphics
   {
      /// <summary>
      /// Set once by the constructor and used by every member; if it is null, every member except
      /// Dispose throws.
      /// </summary>
      protected Graphics _printerGraphics;

      /// <summary>
      /// The wrapper takes ownership of the given Graphics: Dispose below disposes it, so the
      /// caller should not use it after disposing this wrapper.
      /// </summary>
      public PrinterGraphics(Graphics graphics)
      {
         _printerGraphics = graphics;
      }

      public override SmoothingMode SmoothingMode
      {
         get { return _printerGraphics.SmoothingMode; }
         set { _printerGraphics.SmoothingMode = value; }
      }
      public override GraphicsUnit PageUnit
      {
         get { return _printerGraphics.PageUnit; }
         set { _printerGraphics.PageUnit = value; }
      }

      public override void Clear(Color color)
      {
         _printerGraphics.Clear(color);
      }
      /// <summary>
      /// PointF is a struct passed by value, so reassigning the parameter changes only the local
      /// copy and never the caller's point.
      /// </summary>
      public override void DrawString(string s, Font font, SolidBrush brush, PointF point)
      {
         point = new PointF(ToGraphicsPixel_X(point.X), ToGraphicsPixel_Y(point.Y));
         _printerGraphics.DrawString(s, font, brush, point);
      }
      /// <summary>
      /// Position and size are both mapped, the width with the X helper and the height with the Y
      /// helper, so any change to the helpers moves and resizes the layout box together.
      /// </summary>
      public override void DrawString(string s, Font font, SolidBrush brush, RectangleF layoutRectangle)
      {
         layoutRectangle = new RectangleF(ToGraphicsPixel_X(layoutRectangle.X), ToGraphicsPixel_Y(layoutRectangle.Y),
            ToGraphicsPixel_X(layoutRectangle.Width), ToGraphicsPixel_Y(layoutRectangle.Height));
         _printerGraphics.DrawString(s, font, brush, layoutRectangle);
      }
      public override void DrawString(string s, Font font, SolidBrush brush, PointF point, StringFormat format)
      {
         point = new PointF(ToGraphicsPixel_X(point.X), ToGraphicsPixel_Y(point.Y));
         _printerGraphics.DrawString(s, font, brush, point, format);
      }
      public override void DrawString(string s, Font font, SolidBrush brush, RectangleF layoutRectangle, StringFormat format)
      {
         layoutRectangle = new RectangleF(ToGraphicsPixel_X(layoutRectangle.X), ToGraphicsPixel_Y(layoutRectangle.Y),
            ToGraphicsPixel_X(layoutRectangle.Width), ToGraphicsPixel_Y(layoutRectangle.Height));
         _printerGraphics.DrawString(s, font, brush, layoutRectangle, format);
      }
      public override void DrawString(string s, Font font, SolidBrush brush, float x, float y)
      {
         _printerGraphics.DrawString(s, font, brush, ToGraphicsPixel_X(x), ToGraphicsPixel_Y(y));
      }
      public override void DrawString(string s, Font font, SolidBrush brush, float x, float y, StringFormat format)
      {
         _printerGraphics.DrawString(s, font, brush, ToGraphicsPixel_X(x), ToGraphicsPixel_Y(y), format);
      }
      /// <summary>
      /// Measuring is not mapped, so sizes come back in the wrapped Graphics' current page units,
      /// even though drawing coordinates go through the helpers.
      /// </summary>
      public override SizeF MeasureString(string text, Font font)
      {
         return _printerGraphics.MeasureString(text, font);
      }

      public override SizeF MeasureString(string text, Font font, int width)
      {
         return _printerGraphics.MeasureString(text, font, width);
      }
      public override SizeF MeasureString(string text, Font font, SizeF layoutArea)
      {
         return _printerGraphics.MeasureString(text, font, layoutArea);
      }
      public override SizeF MeasureString(string text, Font font, int width, StringFormat format)
      {
         return _printerGraphics.MeasureString(text, font, width, format);
      }
      public override SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat)
      {
         return _printerGraphics.MeasureString(text, font, origin, stringFormat);
      }
      public override SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat)
      {
         return _printerGraphics.MeasureString(text, font, layoutArea, stringFormat);
      }
      /// <summary>
      /// The mapped float values are cast back to int, which truncates toward zero. With the
      /// current helpers an int passes through unchanged, but a mapped value of 10.7 would be drawn
      /// at 10.
      /// </summary>
      public override void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
      {
         _printerGraphics.DrawLine(pen, (int)ToGraphicsPixel_X(x1), (int)ToGraphicsPixel_Y(y1),
            (int)ToGraphicsPixel_X(x2), (int)ToGraphicsPixel_Y(y2));
      }
      /// <summary>
      /// The float casts have no effect, since the helpers already return float.
      /// </summary>
      public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
      {
         _printerGraphics.DrawLine(pen, (float)ToGraphicsPixel_X(x1), (float)ToGraphicsPixel_Y(y1),
            (float)ToGraphicsPixel_X(x2), (float)ToGraphicsPixel_Y(y2));
      }
      public override void DrawRectangle(Pen pen, RectangleF rect)
      {
         // Y is mapped with the Y function and X with the X function.
         _printerGraphics.DrawRectangle(pen, ToGraphicsPixel_X(rect.X), ToGraphicsPixel_Y(rect.Y),
            ToGraphicsPixel_X(rect.Width), ToGraphicsPixel_Y(rect.Height));
      }
      /// <summary>
      /// The int values are mapped to float and drawn with the float overload of
      /// Graphics.DrawRectangle, so unlike the int DrawLine nothing is truncated.
      /// </summary>
      public override void DrawRectangle(Pen pen, Rectangle rect)
      {
         _printerGraphics.DrawRectangle(pen, ToGraphicsPixel_X(rect.X), ToGraphicsPixel_Y(rect.Y),
            ToGraphicsPixel_X(rect.Width), ToGraphicsPixel_Y(rect.Height));
      }
      public override void DrawRectangle(Pen pen, float x, float y, float width, float height)
      {
         _printerGraphics.DrawRectangle(pen, ToGraphicsPixel_X(x), ToGraphicsPixel_Y(y),
            ToGraphicsPixel_X(width), ToGraphicsPixel_Y(height));
      }
      public override void DrawRectangle(Pen pen, int x, int y, int width, int height)
      {
         _printerGraphics.DrawRectangle(pen, ToGraphicsPixel_X(x), ToGraphicsPixel_Y(y),
            ToGraphicsPixel_X(width), ToGraphicsPixel_Y(height));
      }
      /// <summary>
      /// Position and size go to the Graphics unmapped, so the image is placed in raw coordinates
      /// even if the helpers change.
      /// </summary>
      public override void DrawImage(Image image, int x, int y, int width, int height)
      {
         _printerGraphics.DrawImage(image, x, y, width, height);
      }
      /// <summary>
      /// Like the int rectangle outline, this fills through the float overload after mapping each
      /// value.
      /// </summary>
      public override void FillRectangle(SolidBrush brush, int x, int y, int width, int height)
      {
         _printerGraphics.FillRectangle(brush, ToGraphicsPixel_X(x), ToGraphicsPixel_Y(y),
            ToGraphicsPixel_X(width), ToGraphicsPixel_Y(height));
      }
      public override void FillRectangle(SolidBrush brush, float x, float y, float width, float height)
      {
         _printerGraphics.FillRectangle(brush, ToGraphicsPixel_X(x), ToGraphicsPixel_Y(y),
            ToGraphicsPixel_X(width), ToGraphicsPixel_Y(height));
      }
      /// <summary>
      /// Both ellipse overloads skip the mapping helpers, so their coordinates are passed as given.
      /// </summary>
      public override void DrawEllipse(Pen pen, float x, float y, float width, float height)
      {
         _printerGraphics.DrawEllipse(pen, x, y, width, height);
      }
      public override void DrawEllipse(Pen pen, int x, int y, int width, int height)
      {
         _printerGraphics.DrawEllipse(pen, x, y, width, height);
      }
      public override void FillEllipse(SolidBrush brush, float x, float y, float width, float height)
      {
         _printerGraphics.FillEllipse(brush, x, y, width, height);
      }
      public override void FillEllipse(SolidBrush brush, int x, int y, int width, int height)
      {
         _printerGraphics.FillEllipse(brush, x, y, width, height);
      }
      /// <summary>
      /// A path carries its own points, which are drawn as stored without any mapping.
      /// </summary>
      public override void DrawPath(Pen pen, GraphicsPath path)
      {
         _printerGraphics.DrawPath(pen, path);
      }
      public override void FillPath(SolidBrush brush, GraphicsPath path)
      {
         _printerGraphics.FillPath(brush, path);
      }
      /// <summary>
      /// Translation changes the wrapped Graphics' transform, so it shifts all later drawing
      /// through this wrapper, whether mapped or not.
      /// </summary>
      public override void TranslateTransform(float dx, float dy)
      {
         _printerGraphics.TranslateTransform(dx, dy);
      }
      public override void TranslateTransform(float dx, float dy, MatrixOrder order)
      {
         _printerGraphics.TranslateTransform(dx, dy, order);
      }
      /// <summary>
      /// Comes straight from the wrapped Graphics in its page units, without passing through the
      /// mapping helpers.
      /// </summary>
      public override RectangleF VisibleClipBounds
      {
         get { return _printerGraphics.VisibleClipBounds; }
      }
      public override float DpiX
      {
         get { return _printerGraphics.DpiX; }
      }
      public override float DpiY
      {
         get { return _printerGraphics.DpiY; }
      }
      /// <summary>
      /// Disposes the wrapped Graphics if there is one; the field keeps its reference afterwards.
      /// </summary>
      public override void Dispose()
      {
         if (_printerGraphics != null)
            _printerGraphics.Dispose();
      }

   }
}
