/*
 * Keeps one static set of GDI+ brushes and pens that all callers share, and each property hands
 * back the same instance on every call instead of creating a new object.
 */
using System.Drawing;

namespace Base_Lib.Drawing
{
    public class DrawingObjects
    {
        protected static SolidBrush _blackBrush = new SolidBrush(Color.Black);
        private static SolidBrush _whiteBrush = new SolidBrush(Color.White);
        /// <summary>
        /// Starts black, but callers receive the shared object, so a color set through
        /// CustomSolidBrush stays in effect for every later user.
        /// </summary>
        private static SolidBrush _customSolidBrush = new SolidBrush(Color.Black);

        protected static Pen _blackPen = new Pen(Color.Black);
        protected static Pen _customPen = new Pen(Color.Black);


        public static SolidBrush BlackBrush
        {
            get { return _blackBrush; }
        }

        public static SolidBrush WhiteBrush
        {
            get { return _whiteBrush; }
        }

        public static SolidBrush CustomSolidBrush
        {
            get { return _customSolidBrush; }
        }

        public static Pen BlackPen
        {
            get { return _blackPen; }
        }

        public static Pen CustomPen
        {
            get { return _customPen; }
        }
    }
}
