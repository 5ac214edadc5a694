/*
 * Wraps a late-bound native arc object and turns its geometry into a GraphicArc through an
 * explicit cast. The point getters pass zeroed ref doubles that the native call fills in. Every
 * property reads the handle again on each access, and nothing is cached.
 */
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using System.Drawing;

namespace SmartSketchFacade.Objects
{
    internal class Arc2d
    {
        internal dynamic NativeHandle;

        internal Arc2d(object val)
        {
            NativeHandle = val;
        }

        public GraphicPoint GetCenterPoint()
        {
            var x = 0.0;
            var y = 0.0;
            // C# requires ref arguments to be assigned, so x and y start at zero and the native
            // method overwrites them.
            NativeHandle.GetCenterPoint(ref x, ref y);
            return new GraphicPoint(x, y);
        }

        public GraphicPoint GetStartPoint()
        {
            var x = 0.0;
            var y = 0.0;
            NativeHandle.GetStartPoint(ref x, ref y);
            return new GraphicPoint(x, y);
        }

        public GraphicPoint GetEndPoint()
        {
            var x = 0.0;
            var y = 0.0;
            NativeHandle.GetEndPoint(ref x, ref y);
            return new GraphicPoint(x, y);
        }

        /// <summary>
        /// The cast reads Style once, then calls each getter and property, so one conversion costs
        /// several native round trips.
        /// </summary>
        public static explicit operator GraphicArc(Arc2d obj)
        {
            var style = obj.Style;
            return new GraphicArc(obj.GetCenterPoint(), obj.Radius,
                obj.GetStartPoint(), obj.GetEndPoint(),
                obj.StartAngle, obj.SweepAngle, obj.IsClockwise)
            {
                Color = style.LinearColor.ToSysDrawingColor(),
                Width = style.Width,
            };
        }

        public double Radius => NativeHandle.Radius;

        public double StartAngle => NativeHandle.StartAngle;

        public double SweepAngle => NativeHandle.SweepAngle;

        /// <summary>
        /// An Orientation of 0 gives true, and any other value gives false.
        /// </summary>
        public bool IsClockwise => (int)NativeHandle.Orientation == 0;

        public GeometryStyle2d Style => new GeometryStyle2d(NativeHandle.Style);
    }
}
