/*
 * An abstract drawing surface that mirrors part of System.Drawing.Graphics, so drawing code can
 * target any subclass that wraps a real output. Subclasses implement the text, measuring, line,
 * rectangle, ellipse, path, image and transform calls. Before forwarding, they may route
 * coordinates through the protected X and Y mapping helpers. Two public scale factors can be read
 * and set through both fields and properties.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Base_Lib.Drawing
{
   /// <summary>
   /// Implements IDisposable with an abstract Dispose, so each subclass decides what it releases.
   /// </summary>
   public abstract class NorvovikGraphics : IDisposable
   {
      public float                 _transformToPixel_Factor_X = 1; 
      public float                 _transformToPixel_Factor_Y = 1;

      public NorvovikGraphics() { }

      /// <summary>
      /// Returns the coordinate unchanged, so values routed through this helper and its Y
      /// counterpart reach the underlying surface exactly as given; subclasses pass horizontal
      /// positions and widths to this one and vertical positions and heights to the Y one.
      /// </summary>
      protected float ToGraphicsPixel_X(float x)
      {
         return x;
      }
      protected float ToGraphicsPixel_Y(float y)
      {
         return y;
      }

      public float TransformToPixel_Factor_X
      {
         get { return _transformToPixel_Factor_X; }
         set { _transformToPixel_Factor_X = value; }
      }

      public float TransformToPixel_Factor_Y
      {
         get { return _transformToPixel_Factor_Y; }
         set { _transformToPixel_Factor_Y = value; }
      }


      /// <summary>
      /// The members below use the same signatures as the matching Graphics members, so a wrapper
      /// can forward each call directly. SolidBrush rather than Brush is accepted wherever a brush
      /// is taken, so other brush kinds cannot be passed.
      /// </summary>
      public abstract SmoothingMode SmoothingMode { get; set; }
      public abstract GraphicsUnit PageUnit { get; set; }
      public abstract void Clear(Color color);
      public abstract void DrawString(string s, Font font, SolidBrush brush, PointF point);
      public abstract void DrawString(string s, Font font, SolidBrush brush, RectangleF layoutRectangle);
      public abstract void DrawString(string s, Font font, SolidBrush brush, PointF point, StringFormat format);
      public abstract void DrawString(string s, Font font, SolidBrush brush, RectangleF layoutRectangle, StringFormat format);
      public abstract void DrawString(string s, Font font, SolidBrush brush, float x, float y);
      public abstract void DrawString(string s, Font font, SolidBrush brush, float x, float y, StringFormat format);
      public abstract SizeF MeasureString(string text, Font font);
      public abstract SizeF MeasureString(string text, Font font, int width);
      public abstract SizeF MeasureString(string text, Font font, SizeF layoutArea);
      public abstract SizeF MeasureString(string text, Font font, int width, StringFormat format);
      public abstract SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat);
      public abstract SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat);
      public abstract void DrawLine(Pen pen, int x1, int y1, int x2, int y2);
      public abstract void DrawLine(Pen pen, float x1, float y1, float x2, float y2);
      public abstract void DrawRectangle(Pen pen, Rectangle rect);
      public abstract void DrawRectangle(Pen pen, RectangleF rect);
      public abstract void DrawRectangle(Pen pen, float x, float y, float width, float height);
      public abstract void DrawRectangle(Pen pen, int x, int y, int width, int height);
      public abstract void DrawImage(Image image, int x, int y, int width, int height);
      public abstract void FillRectangle(SolidBrush brush, int x, int y, int width, int height);
      public abstract void FillRectangle(SolidBrush brush, float x, float y, float width, float height);
      abstract public void DrawEllipse(Pen pen, float x, float y, float width, float height);
      abstract public void DrawEllipse(Pen pen, int x, int y, int width, int height);
      abstract public void FillEllipse(SolidBrush brush, float x, float y, float width, float height);
      abstract public void FillEllipse(SolidBrush brush, int x, int y, int width, int height);
      abstract public void DrawPath(Pen pen, GraphicsPath path);
      abstract public void FillPath(SolidBrush brush, GraphicsPath path);
      abstract public void TranslateTransform(float dx, float dy);
      abstract public void TranslateTransform(float dx, float dy, MatrixOrder order);
      /// <summary>
      /// Read-only here; subclasses report the visible clip area of their target.
      /// </summary>
      abstract public RectangleF VisibleClipBounds
      {
         get;
      }
      abstract public float DpiX { get; }
      abstract public float DpiY { get; }

      abstract public void Dispose();
   }
}
