/*
 * A circle given by a center and a radius, fixed at construction and stored as float coordinates
 * via GraphicPoint.
 */
namespace RALROVO.PIDLinker.Common.GraphicElements
{
    public class GraphicCircle : GeometryStyle
    {
        /// <summary>
        /// Leaves CenterPoint null and Radius zero.
        /// </summary>
        public GraphicCircle() { }

        public GraphicCircle(double x, double y, double radius)
        {
            CenterPoint = new GraphicPoint(x, y);
            Radius = radius;
        }

        public GraphicCircle(GraphicPoint p, double radius) : this(p.X, p.Y, radius) { }

        public GraphicPoint CenterPoint { get; }
        public double Radius { get; }
    }
}
