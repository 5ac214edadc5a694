using System;
using System.Drawing;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using Svg.Pathing;

namespace RALROVO.PIDLinker.BaseCore.SVG
{
    /// <summary>
    /// Turns arcs and circles into SVG arc segments: points are scaled, then mirrored against the sheet
    /// height, as (point * scale).ToInversePointF(sheetHeight) does for lines.
    /// </summary>
    public static class SvgGraphicExtensions
    {
        public static SvgArcSegment ToInverseSvgArcSegment(this GraphicArc arc, double scale, double sheetHeight)
        {
            var radius = (float)(arc.Radius * scale);
            // Mirroring Y keeps the arc's look on screen, and SVG's positive sweep is clockwise there (y down).
            return new SvgArcSegment((arc.StartPoint * scale).ToInversePointF(sheetHeight), radius, radius, 0,
                Math.Abs(arc.SweepAngle) > Math.PI ? SvgArcSize.Large : SvgArcSize.Small,
                arc.IsClockwise ? SvgArcSweep.Positive : SvgArcSweep.Negative,
                (arc.EndPoint * scale).ToInversePointF(sheetHeight));
        }

        /// <summary>
        /// The leftmost point of the circle, where both halves start and end.
        /// </summary>
        public static PointF GetInverseStartPoint(this GraphicCircle circle, double scale, double sheetHeight)
        {
            return (new GraphicPoint(circle.CenterPoint.X - circle.Radius, circle.CenterPoint.Y) * scale).ToInversePointF(sheetHeight);
        }

        public static SvgArcSegment[] ToInverseArcSegments(this GraphicCircle circle, double scale, double sheetHeight)
        {
            var start = circle.GetInverseStartPoint(scale, sheetHeight);
            var end = (new GraphicPoint(circle.CenterPoint.X + circle.Radius, circle.CenterPoint.Y) * scale).ToInversePointF(sheetHeight);
            var radius = (float)(circle.Radius * scale);
            return new[]
            {
                new SvgArcSegment(start, radius, radius, 0, SvgArcSize.Small, SvgArcSweep.Positive, end),
                new SvgArcSegment(end, radius, radius, 0, SvgArcSize.Small, SvgArcSweep.Positive, start)
            };
        }
    }
}
