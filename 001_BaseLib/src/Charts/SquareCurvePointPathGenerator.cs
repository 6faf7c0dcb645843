/*
 * Fills the given path with exactly the square at the given location and side, after clearing
 * anything it held before.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Base_Lib.Charts
{
    public class SquareCurvePointPathGenerator : Curve.CurvePointPathGenerator
    {
        public override void InitCurvePointPath(GraphicsPath curvePointPath, float enclosingSquareLocation_X, float enclosingSquareLocation_Y, float enclosingSquareSedeLen)
        {
            curvePointPath.Reset();
            curvePointPath.AddRectangle(new RectangleF(enclosingSquareLocation_X, enclosingSquareLocation_Y, enclosingSquareSedeLen, enclosingSquareSedeLen));
        }
    }
}
