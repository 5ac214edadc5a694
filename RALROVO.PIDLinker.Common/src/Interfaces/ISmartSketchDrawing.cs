using RALROVO.PIDLinker.Common.Types;
using System;
using System.Collections.Generic;

namespace RALROVO.PIDLinker.Common.Interfaces
{
    /// <summary>
    /// Описывает чертеж SmartSketch с помощью набора графических примитивов
    /// </summary>
    public interface ISmartSketchDrawing
    {
        GraphicType DrawType { get; }

        List<IGraphicList> GraphicLists { get; set; }

        /// <summary>
        /// Status callbacks take two strings.
        /// </summary>
        event Action<string, string> SendStatus;

        void CloseApplication();
        /// <summary>
        /// Reads the drawing of the given type into GraphicLists.
        /// </summary>
        bool ReadDrawing(GraphicType drawingType);
    }
}
