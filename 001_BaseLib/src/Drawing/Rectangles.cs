/*
 * Mutable integer point and rectangle types, with the rectangle converting to and from
 * System.Drawing Rectangle and RectangleF. Every rectangle constructor and CopyFrom funnels into
 * Init, which stores the four values with no checks, so negative sizes are kept as given. Right,
 * Bottom and the centre are computed from the stored values on each read.
 */
using System.Drawing;
using System.Windows.Forms;

using System.Security.Permissions;

using Base_Lib.Settings;

namespace Base_Lib.Drawing
{    
    /// <summary>
    /// Plain mutable pair of ints; the parameterless constructor starts at 0,0.
    /// </summary>
    public class NorvovikPoint
    {
        public NorvovikPoint() : this(0,0)
        { }

        protected int _x = 0;
        protected int _y = 0;


        public NorvovikPoint(int x, int y)
        {   
            X = x;
            Y = y;
        }

        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }
    }

    /// <summary>
    /// The rect structure holds a set of int coordinates that defines a bounding int rectangle.
    /// </summary>    
    public class NorvovikRectangle
    {        
        protected int _x = 0;
        protected int _y = 0;
        protected int _width = 0;
        protected int _height = 0;

        public NorvovikRectangle() : this(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Copies the four values, so later changes to either rectangle do not affect the other.
        /// </summary>
        public NorvovikRectangle(NorvovikRectangle norvovikRectangle) : 
            this(norvovikRectangle.X, norvovikRectangle.Y, norvovikRectangle.Width, norvovikRectangle.Height)
        {           
        }

        public NorvovikRectangle(Rectangle rectangle) :
            this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
        {
        }

        /// <summary>
        /// Creates a new <see cref='NorvovikRectangle'/>.
        /// </summary>
        public NorvovikRectangle(int x, int y, int width, int height)
        {
            Init(x, y, width, height);
        }

        public void Init(int x, int y, int width, int height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Takes the struct by ref so the caller's own variable is overwritten.
        /// </summary>
        public void CopyTo(ref Rectangle rectangle)
        {
            rectangle.X = X;
            rectangle.Y = Y;
            rectangle.Width = Width;
            rectangle.Height = Height;
        }

        public void CopyTo(ref RectangleF rectangle)
        {
            rectangle.X = (float)X;
            rectangle.Y = (float)Y;
            rectangle.Width = (float)Width;
            rectangle.Height = (float)Height;
        }


        public void CopyFrom(Rectangle rectangle)
        {
            Init(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// The casts truncate toward zero: an X of 2.9 becomes 2 and one of -2.9 becomes -2.
        /// </summary>
        public void CopyFrom(RectangleF rectangle)
        {
            Init((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height);
        }

        /// <summary>
        /// The x-coordinate of the upper-left corner of this <see cref='NorvovikRectangle'/>.
        /// </summary>
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Example: x 10 with width 5 gives 15. Virtual so a subclass can change it, as with
        /// Bottom.
        /// </summary>
        public virtual int Right
        {
            get { return _x+_width; }
        }

        /// <summary>
        /// The y-coordinate of the upper-left corner of this <see cref='NorvovikRectangle'/>.
        /// </summary>
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public virtual int Bottom
        {
            get { return _y + Height; }
        }

        /// <summary>
        /// The width of this <see cref='NorvovikRectangle'/>.
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// The height of this <see cref='NorvovikRectangle'/>.
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Shifting right by one halves with rounding down. Example: x 10 and width 5 give 12; a
        /// width of -5 gives -3, so the centre is 7.
        /// </summary>
        public int Center_X { get { return X + (Width >> 1); } }
        public int Center_Y { get { return Y + (Height >> 1); } }
    }
}
