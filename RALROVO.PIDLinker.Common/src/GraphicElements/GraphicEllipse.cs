/*
 * An ellipse given by a center, minor and major radii and a rotation angle, all fixed at
 * construction.
 */
namespace RALROVO.PIDLinker.Common.GraphicElements
{
    public class GraphicEllipse : GeometryStyle
    {
        /// <summary>
        /// Leaves CenterPoint null and all values zero.
        /// </summary>
        public GraphicEllipse() { }

        /// <summary>
        /// The minor radius comes before the major one, so swapping the two arguments silently
        /// swaps the axes.
        /// </summary>
        public GraphicEllipse(double x, double y, double minorRadius, double majorRadius, double rotationAngle)
        {
            CenterPoint = new GraphicPoint(x, y);
            MinorRadius = minorRadius;
            MajorRadius = majorRadius;
            RotationAngle = rotationAngle;
        }

        public GraphicEllipse(GraphicPoint p, double minorRadius, double majorRadius, double rotationAngle) :
            this(p.X, p.Y, minorRadius, majorRadius, rotationAngle)
        { }

        public GraphicPoint CenterPoint { get; }
        public double MajorRadius { get; }
        public double MinorRadius { get; }
        public double RotationAngle { get; }
    }
}
