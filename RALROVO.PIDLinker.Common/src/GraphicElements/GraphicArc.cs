/*
 * An arc defined by a center, radius, start and end points, start angle, sweep angle and
 * direction, all fixed at construction; nothing checks that the points, angles and radius agree.
 */
namespace RALROVO.PIDLinker.Common.GraphicElements
{
    public class GraphicArc : GeometryStyle
    {
        public GraphicArc(GraphicPoint centerPoint, double radius, GraphicPoint startPoint, GraphicPoint endPoint,
                          double startAngle, double sweepAngle, bool isClockwise)
        {
            CenterPoint = centerPoint;
            StartPoint = startPoint;
            EndPoint = endPoint;

            StartAngle = startAngle;
            SweepAngle = sweepAngle;

            Radius = radius;
            IsClockwise = isClockwise;
        }

        public GraphicPoint CenterPoint { get; }
        public GraphicPoint StartPoint { get; }
        public GraphicPoint EndPoint { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double SweepAngle { get; }
        public bool IsClockwise { get; }
    }
}
