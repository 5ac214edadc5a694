/*
 * Wraps a dynamic 2D circle and converts it explicitly into a GraphicCircle that carries its
 * center, radius, line color and width.
 */
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using System.Drawing;

namespace SmartSketchFacade.Objects
{
    class Circle2d
    {
        internal dynamic _Circle2d;
        internal Circle2d(dynamic val)
        {
            _Circle2d = val;
        }

        public GraphicPoint GetCenterPoint()
        {
            double x = 0; double y = 0;
            // The wrapped method returns the center by filling x and y through ref parameters.
            _Circle2d.GetCenterPoint(ref x, ref y);
            return new GraphicPoint(x, y);
        }

        public double Radius => _Circle2d.Radius;

        public GeometryStyle2d Style => new GeometryStyle2d(_Circle2d.Style);

        public static explicit operator GraphicCircle(Circle2d obj)
        {
            // Style is read once here because each access builds a new wrapper.
            var style = obj.Style;              
            return new GraphicCircle(obj.GetCenterPoint(), obj.Radius)
            {
                Color = style.LinearColor.ToSysDrawingColor(),
                Width= style.Width
            };
        }
    }
}
