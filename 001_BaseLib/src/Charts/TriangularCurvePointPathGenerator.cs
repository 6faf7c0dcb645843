/*
 * Fills a marker path with an upward triangle inside a square. The apex is at the top middle and
 * the base runs along the bottom edge, drawn as lines that end back at the apex.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Base_Lib.Charts
{
    public class TriangularCurvePointPathGenerator : Curve.CurvePointPathGenerator
    {
        public override void InitCurvePointPath(GraphicsPath curvePointPath, float enclosingSquareLocation_X, float enclosingSquareLocation_Y, float enclosingSquareSedeLen)
        {
            // Integer half of the side, truncated: a side of 7 gives 3, so for odd sides the apex
            // sits half a unit left of centre.
            int median = ((int)enclosingSquareSedeLen) >> 1;

            curvePointPath.Reset();
            PointF[] pointF = new PointF[]
                             	{
                             		new PointF(enclosingSquareLocation_X + median, enclosingSquareLocation_Y),
                             		new PointF(enclosingSquareLocation_X + enclosingSquareSedeLen, enclosingSquareLocation_Y + enclosingSquareSedeLen),
                             		new PointF(enclosingSquareLocation_X, enclosingSquareLocation_Y + enclosingSquareSedeLen),
                             		new PointF(enclosingSquareLocation_X + median, enclosingSquareLocation_Y)
                             	};

            curvePointPath.AddLines(pointF);
        }
    }
}
