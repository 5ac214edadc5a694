/*
 * Contract for a filled boundary: the shapes that make it up and its fill color.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using System.Collections.Generic;
using System.Drawing;

namespace RALROVO.PIDLinker.Common.Interfaces
{
    public interface IGraphicBoundary
    {
        List<GeometryStyle> GraphicElements { get; }
        Color FillColor { get; }
    }
}
