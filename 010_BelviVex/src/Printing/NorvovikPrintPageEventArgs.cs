/*
 * Wraps a PrintPageEventArgs for drawing a page. It adds a PrinterGraphics built over the wrapped
 * Graphics, an optional page bitmap and a settable page index, so one instance can serve page
 * after page. Dispose releases the graphics wrapper and the bitmap only when the creator asked for
 * that, so graphics supplied by a caller are not disposed here.
 */
using System;
using System.Drawing;

using System.Drawing.Printing;
using BelviVex.Printing;
using BelviVex.Participant;

using Base_Lib.Drawing;

using Base_Lib.Printing;

namespace BelviVex.Printing
{
    public class NorvovikPrintPageEventArgs: IDisposable
    {
        protected int _pageInd;

        protected NorvovikGraphics _graphics;
        protected Bitmap _pageBitmap;

        protected PrintPageEventArgs _printPageEventArgs;

        protected bool _isDisposed = false;

        /// <summary>
        /// Decides whether Dispose releases _graphics and _pageBitmap or only drops the references.
        /// </summary>
        protected bool _disposeGraphicsObjects = false;
        public NorvovikPrintPageEventArgs(PrintPageEventArgs printPageEventArgs, int pageInd, Bitmap pageBitmap,
                                                        bool disposeGraphicsObjects)
        {
            _printPageEventArgs = printPageEventArgs;
            _pageInd = pageInd;

            _graphics = new PrinterGraphics(_printPageEventArgs.Graphics);

            _pageBitmap = pageBitmap;
            _disposeGraphicsObjects = disposeGraphicsObjects;
        }

        public NorvovikGraphics Graphics
        {
            get{return _graphics;}
        }

        public Bitmap PageBitmap
        {
            get{return _pageBitmap;}
        }


        public PrintPageEventArgs PrintPageEventArgs
        {
            get{return _printPageEventArgs;}
        }

        public int PageInd
        {
            get{return _pageInd;}
            set{_pageInd = value;}
        }

        //this object should be placed as a using statement, just in case
        public void Dispose()
        {
            // Calls after the first do nothing.
            if(_isDisposed)
                return;

            _isDisposed = true;

            if(_disposeGraphicsObjects)
            {
                if(_graphics != null)
                    _graphics.Dispose();

                if(_pageBitmap != null)
                    _pageBitmap.Dispose();
            }
            // The references are dropped even when they were not disposed, so Graphics and
            // PageBitmap return null once disposed.
            _graphics = null;
            _pageBitmap = null;
        }
    }
}
