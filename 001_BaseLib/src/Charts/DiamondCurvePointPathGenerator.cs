/*
 * Fills a marker path with a diamond inside a square, whose left and right tips sit on the
 * square's sides and whose top and bottom tips reach 2 units beyond it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Base_Lib.Charts
{
    public class DiamondCurvePointPathGenerator : Curve.CurvePointPathGenerator
    {
        public override void InitCurvePointPath(GraphicsPath curvePointPath, float enclosingSquareLocation_X, float enclosingSquareLocation_Y, float enclosingSquareSedeLen)
        {
            // Integer half of the side, truncated: a side of 9 gives 4, so the tips sit half a
            // unit left of centre.
            int median = ((int)enclosingSquareSedeLen) >> 1;
            float zoomOut = 2.0f;

            curvePointPath.Reset();
            PointF[] pointF = new PointF[]
                             	{
                             		new PointF(enclosingSquareLocation_X + median, enclosingSquareLocation_Y - zoomOut),
                             		new PointF(enclosingSquareLocation_X + enclosingSquareSedeLen, enclosingSquareLocation_Y + median),
                             		new PointF(enclosingSquareLocation_X + median, enclosingSquareLocation_Y + enclosingSquareSedeLen + zoomOut),
                             		new PointF(enclosingSquareLocation_X, enclosingSquareLocation_Y + median),
                             		new PointF(enclosingSquareLocation_X + median, enclosingSquareLocation_Y - zoomOut)
                             	};

            // The last point repeats the first, so the lines return to the top tip.
            curvePointPath.AddLines(pointF);
        }
    }
}
