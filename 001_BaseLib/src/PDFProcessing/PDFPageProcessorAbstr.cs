/*
 * Defines the base for PDF page renderers. InitPDFFile closes any open file, stores the new path
 * and DPI, and then hands off to the subclass's InitPDFFile_Abstr. Subclasses supply the page
 * count, closing and GetPDFPageInfo, which returns a PDFPageInfo holding a page index, its bitmap
 * and a Graphics bound to that bitmap. PDFPageInfo keeps that Graphics in step with the bitmap
 * through the Bitmap_CurrPage setter, and RotatePage relies on that setter to get a drawing
 * surface for the rotated copy.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Base_Lib.PDFProcessing
{
    public abstract class PDFPageProcessorAbstr
    {
        /// <summary>
        /// Owns a page bitmap and the Graphics drawn onto it. Dispose releases both.
        /// </summary>
        public class PDFPageInfo: IDisposable
        {
            protected int _currPageInd;
            protected Bitmap _bitmap_CurrPage;
            protected Graphics _graphics_CurrPage;

            /// <summary>
            /// Index -1 with no bitmap marks an empty page holder.
            /// </summary>
            public PDFPageInfo(): this(-1, null)
            {
            }
            public PDFPageInfo(int currPageInd, Bitmap bitmap_CurrPage)
            {
                _currPageInd = currPageInd;
                Bitmap_CurrPage = bitmap_CurrPage;
            }

            public int CurrPageInd
            {
                get { return _currPageInd; }
                set { _currPageInd = value; }
            }

            public Bitmap Bitmap_CurrPage
            {
                get { return _bitmap_CurrPage; }
                // Assigning the bitmap already held returns early and keeps the current Graphics.
                // A new non-null bitmap gets a fresh high-quality Graphics that replaces the
                // previous reference without disposing it, so a caller swapping bitmaps disposes
                // the old Graphics itself, as RotatePage does. Assigning null disposes the
                // Graphics and clears it.
                set 
                { 
                    if (value == _bitmap_CurrPage) { return; }

                    _bitmap_CurrPage = value;
                    Graphics tmpGraphs = null;
                    if (_bitmap_CurrPage != null)
                    {
                         tmpGraphs = Graphics.FromImage(_bitmap_CurrPage);
                         tmpGraphs.CompositingQuality = CompositingQuality.HighQuality;
                         tmpGraphs.InterpolationMode = InterpolationMode.HighQualityBicubic;
                         tmpGraphs.SmoothingMode = SmoothingMode.HighQuality;
                    }
                    else
                    {
                        if (_graphics_CurrPage != null) { _graphics_CurrPage.Dispose(); }
                    }
                    _graphics_CurrPage = tmpGraphs;
                }
            }

            public Graphics Graphics_CurrPage
            {
                get { return _graphics_CurrPage; }
            }

            /// <summary>
            /// Replaces the page bitmap with a same-size copy turned by angle degrees about its
            /// centre. Corners that turn outside the bounds are cut off, and uncovered areas keep
            /// the new bitmap's initial pixels. Does nothing when there is no bitmap.
            /// </summary>
            public void RotatePage(float angle, string rotatedImageFilePath)
            {
                Bitmap TempBitmap = Bitmap_CurrPage;
                Graphics TempGraphics = Graphics_CurrPage;
                if (TempBitmap == null) { return; }
               
                // The setter attaches a new Graphics to this blank bitmap, and that Graphics is
                // the surface the transforms below act on.
                Bitmap_CurrPage = new Bitmap(TempBitmap.Width, TempBitmap.Height, TempBitmap.PixelFormat);

                // Set the transformations.
                float centerX = Bitmap_CurrPage.Width >> 1;
                // Halving by shift truncates, so a width of 1001 pixels gives a centre of 500.
                float centerY = Bitmap_CurrPage.Height >> 1;
               
                Rectangle currPageDims = new Rectangle(0, 0, Bitmap_CurrPage.Width, Bitmap_CurrPage.Height);
                bool allOK = false;
                // Translate, rotate, translate back makes the turn happen about the centre instead
                // of the top-left corner.
                Graphics_CurrPage.TranslateTransform(centerX, centerY);
                Graphics_CurrPage.RotateTransform(angle);
                Graphics_CurrPage.TranslateTransform(-centerX, -centerY);
                Graphics_CurrPage.DrawImage(TempBitmap, currPageDims, currPageDims, GraphicsUnit.Pixel);

                // Clean up not used stuff.
                TempBitmap.Dispose();
                // The old bitmap and its Graphics were detached by the setter above and are
                // released only here, after drawing from them is done.
                if (TempGraphics != null)
                {
                   TempGraphics.Dispose();
                }
                // A null path skips writing the rotated page to disk. Otherwise the page is saved
                // as BMP.
                if (rotatedImageFilePath != null)
                {
                    Bitmap_CurrPage.Save(rotatedImageFilePath, ImageFormat.Bmp);
                }
            }

            #region IDisposable Members

            void IDisposable.Dispose()
            {
                // Setting the property to null also disposes and clears the Graphics through the
                // setter. The next line therefore acts only if a Graphics remained without a
                // bitmap.
                if (Bitmap_CurrPage != null) { Bitmap_CurrPage.Dispose(); Bitmap_CurrPage = null; }
                if (Graphics_CurrPage != null) { Graphics_CurrPage.Dispose(); _graphics_CurrPage = null; }
            }

            public void Dispose()
            { ((IDisposable)this).Dispose(); }

            #endregion
        }

        protected string _currPdfFilePath;
        /// <summary>
        /// Used until InitPDFFile supplies a DPI.
        /// </summary>
        protected int _dpi = 100;

        public string CurrPdfFilePath { get { return _currPdfFilePath; } }
        /// <summary>
        /// A file with zero pages reports as not loaded, the same as having no file.
        /// </summary>
        public bool DocumentWasLoaded
        {
            get { return NumOfPdfFilePages > 0; }
        }
        /// <summary>
        /// The previous file is closed before the new path and DPI are stored. InitPDFFile_Abstr
        /// runs last, so it can read the new values.
        /// </summary>
        public void InitPDFFile(string pdfFilePath, int dpi)
        {
            CloseCurrPDFFile();

            _dpi = dpi;
            _currPdfFilePath = pdfFilePath;

            InitPDFFile_Abstr();
        }

        protected abstract void InitPDFFile_Abstr();
        public abstract void CloseCurrPDFFile();
        public abstract PDFPageInfo GetPDFPageInfo(int pageInd);
        public abstract int NumOfPdfFilePages { get;  }
    }
}
