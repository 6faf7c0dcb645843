/*
 * Leaves the path as it is and reports itself as an empty curve point through IsEmptyCurvePoint.
 */
using System.Drawing.Drawing2D;

namespace Base_Lib.Charts
{
    public class EmptyCurvePointPathGenerator : Curve.CurvePointPathGenerator
    {
        public override void InitCurvePointPath(GraphicsPath curvePointPath, float enclosingSquareLocation_X, float enclosingSquareLocation_Y, float enclosingSquareSedeLen)
        {
        }
        public override bool IsEmptyCurvePoint { get { return true; } }
    }
}
