/*
 * Turns a dynamic connector object with vertices into a GraphicLine holding its symbol attributes,
 * Visible and ZOrder as text, and its lines, then appends it to the caller's list.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        /// <summary>
        /// Конвертация Connector2D в GraphicLine
        /// </summary>
        internal static void AddToConnector2DList(dynamic obj, List<GraphicLine> coll)
        {
            Logger.LogLevel = _logLevel;
            // With zero vertices the method returns before building anything, so coll stays
            // unchanged.
            if (obj.VertexCount==0)
            {
                Logger.TreeTrace("Empty Connector2D. Skip");
                return;
            }
            GraphicLine gl = new GraphicLine();
            Logger.TreeTrace("GraphicLine: add attributes from AttributeSets");
            // Добавляем свойства элемента
            SmartSketchDrawingHelper.AddAttributesFromSymbol(gl.Attributes, obj);
            // свойства Connector2D
            Logger.TreeTrace("Connector2D: get Visible");
            // Because obj is dynamic, these members and their ToString calls are bound at run
            // time.
            var vis = obj.Visible;
            Logger.TreeTrace("Connector2D: get ZOrder");
            var zo = obj.ZOrder;
            gl.Add("Visible", vis.ToString());
            gl.Add("ZOrder", zo.ToString());
            // добавляем линии из объекта
            AddLinesFromObj(gl, obj);

            Logger.TreeTrace("Add GraphicLine gl to collection");
            // The GraphicLine is added only after every step above succeeds, so a thrown exception
            // leaves coll untouched.
            coll.Add(gl);
        }
    }
}
