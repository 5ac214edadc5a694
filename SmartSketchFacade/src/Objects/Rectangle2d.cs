/*
 * Wraps a native rectangle and copies its bounding range into float bounds once, at construction.
 * An explicit cast turns it into four GraphicLine edges that share the style's colour and width.
 */
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using System.Collections.Generic;

namespace SmartSketchFacade.Objects
{
    public class Rectangle2d
    {
        private readonly dynamic _rectangle2d;

        private Rectangle2d() { }

        internal Rectangle2d(object val) : this()
        {
            _rectangle2d = val;

            var xmin = 0.0;
            var ymin = 0.0;
            var xmax = 0.0;
            var ymax = 0.0;
            // Range fills all four extents through ref; narrowing them to float drops any double
            // precision beyond float.
            _rectangle2d.Range(ref xmin, ref ymin, ref xmax, ref ymax);
            XMin = (float)xmin;
            XMax = (float)xmax;
            YMin = (float)ymin;
            YMax = (float)ymax;
        }

        public float XMin { get; }

        public float XMax { get; }

        public float YMin { get; }

        public float YMax { get; }

        /// <summary>
        /// Each edge starts where the previous one ends, closing the loop; for XMin=0, YMin=0,
        /// XMax=2, YMax=1 the edges run (0,0)-(0,1), (0,1)-(2,1), (2,1)-(2,0), (2,0)-(0,0).
        /// </summary>
        public static explicit operator List<GraphicLine>(Rectangle2d obj)
        {
            var style = obj.Style;
            var color = style.LinearColor.ToSysDrawingColor();
            var width = style.Width;
            return new List<GraphicLine>(4)
            {
                new GraphicLine(obj.XMin,obj.YMin,obj.XMin,obj.YMax) { Color=color, Width=width, },
                new GraphicLine(obj.XMin,obj.YMax,obj.XMax,obj.YMax) { Color=color, Width=width, },
                new GraphicLine(obj.XMax,obj.YMax,obj.XMax,obj.YMin) { Color=color, Width=width, },
                new GraphicLine(obj.XMax,obj.YMin,obj.XMin,obj.YMin) { Color=color, Width=width,},
            };
        }

        /// <summary>
        /// Style is re-read from the native object on each access, while the bounds stay fixed from
        /// construction.
        /// </summary>
        public GeometryStyle2d Style=>new GeometryStyle2d(_rectangle2d.Style);
    }
}
