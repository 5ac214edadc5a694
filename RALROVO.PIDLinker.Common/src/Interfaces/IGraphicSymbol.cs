/*
 * Contract for a symbol made of lines, circles, arcs, texts and filled boundaries, with its own
 * attribute dictionary and color.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using System.Collections.Generic;
using System.Drawing;

namespace RALROVO.PIDLinker.Common.Interfaces
{
    public interface IGraphicSymbol
    {
        List<GraphicLine> Lines { get; set; }
        List<GraphicCircle> Circles { get; set; }
        List<GraphicArc> Arcs { get; set; }
        List<GraphicText> Texts { get; set; }
        List<IGraphicBoundary> Boundaries { get; set; }

        Dictionary<string, string> Attributes { get; set; }
        Color Color { get; set; }
    }
}
