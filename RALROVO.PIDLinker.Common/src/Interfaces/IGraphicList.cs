/*
 * Contract for one sheet of a drawing: its symbols, connectors, texts and ellipses, plus sheet
 * width, height and name.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using System.Collections.Generic;
namespace RALROVO.PIDLinker.Common.Interfaces
{
    public interface IGraphicList
    {
        // Перечни графических объектов
        List<IGraphicSymbol> GraphicSymbols { get; set; }
        List<GraphicLine> GraphicConnectors { get; set; }
        List<GraphicText> GraphicTexts { get; set; }
        List<GraphicEllipse> GraphicEllipses { get; set; }

        double SheetWidth { get; }
        double SheetHeight { get; }
        string SheetName { get; }
    }
}
