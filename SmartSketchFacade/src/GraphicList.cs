/*
 * Holds the graphics collected from one drawing sheet, namely symbols, connector lines, texts and
 * ellipses, together with the sheet's width, height and name. The constructor reads the sheet's
 * size and name once. ReadList then passes this object to the reader that the owning drawing picks
 * by its type.
 */
using System;
using System.Collections.Generic;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.Common.Types;

namespace SmartSketchFacade
{
    internal class GraphicList : IGraphicList
    {
        /// <summary>
        /// Kept as dynamic so that all access to the sheet stays late-bound.
        /// </summary>
        internal  readonly dynamic SmartSketchSheet;
        public double SheetWidth { get; }
        public double SheetHeight { get; }
        public string SheetName { get; }
        /// <summary>
        /// Each list starts empty rather than null, and its public setter allows it to be replaced
        /// whole.
        /// </summary>
        public List<IGraphicSymbol> GraphicSymbols { get; set; } = new List<IGraphicSymbol>();
        public List<GraphicLine> GraphicConnectors { get; set; } = new List<GraphicLine>();
        public List<GraphicText> GraphicTexts { get; set; } = new List<GraphicText>();
        public List<GraphicEllipse> GraphicEllipses { get; set; } = new List<GraphicEllipse>();

        public GraphicList(object sheet)
        {
            SmartSketchSheet = sheet;
            // Because the sheet is dynamic, a sheet object lacking SheetSetup or Name fails here
            // at run time.
            SheetWidth = SmartSketchSheet.SheetSetup.SheetWidth;
            SheetHeight = SmartSketchSheet.SheetSetup.SheetHeight;
            SheetName = SmartSketchSheet.Name;
        }

        /// <summary>
        /// Returns whatever the chosen reader returns.
        /// </summary>
        internal bool ReadList(SmartSketchDrawing parent)
        {
            switch (parent.DrawType)
            {
                case GraphicType.ISO:
                    return parent.ReadIsoDrawingInfo(this);
                case GraphicType.PID:
                    return parent.ReadPidDrawingInfo(this);
                case GraphicType.ELE:
                    return parent.ReadEleDrawingInfo(this);
                case GraphicType.SPI:
                    return parent.ReadSpiDrawingInfo(this);
                default:
                    // Any drawing type without a case above throws instead of returning false.
                    throw new Exception("No converting function for " + parent.DrawType);
            }
        }
    }
}
