/*
 * Fills the given path with a circle inscribed in the square at the given location with the given
 * side.
 */
using System.Drawing.Drawing2D;

namespace Base_Lib.Charts
{
    public class RoundCurvePointPathGenerator : Curve.CurvePointPathGenerator
    {
        public override void InitCurvePointPath(GraphicsPath curvePointPath, float enclosingSquareLocation_X, float enclosingSquareLocation_Y, float enclosingSquareSedeLen)
        {
            // The path is cleared first so a reused path does not keep earlier figures.
            curvePointPath.Reset();
            curvePointPath.AddEllipse(enclosingSquareLocation_X, enclosingSquareLocation_Y, enclosingSquareSedeLen, enclosingSquareSedeLen);
        }
    }
}
