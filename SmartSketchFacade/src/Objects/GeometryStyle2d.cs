/*
 * Wraps a late-bound style object and reads its two colors as ColorConstants and its width on each
 * access.
 */
using SmartSketchFacade.Objects;

namespace SmartSketchFacade.Objects
{
    public class GeometryStyle2d
    {
        internal dynamic _GeometryStyle2d;

        internal GeometryStyle2d(object val)
        {
            _GeometryStyle2d = val;
        }

        public ColorConstants LinearColor => (ColorConstants)_GeometryStyle2d.LinearColor;

        public ColorConstants FillColor => (ColorConstants)_GeometryStyle2d.FillColor;

        /// <summary>
        /// Width is resolved at runtime and converted to double on return.
        /// </summary>
        public double Width => _GeometryStyle2d.Width;
    }
}
