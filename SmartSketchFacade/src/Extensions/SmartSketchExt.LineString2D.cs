using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;

using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        /// <summary>
        /// Converts one sketch line object into a GraphicLine appended to coll. Objects with no
        /// vertices or on a layer in Constants.InvisibleLineLayerList add nothing. obj is
        /// late-bound, so a missing member fails only at run time.
        /// </summary>
        internal static void AddToLineString2DList(dynamic obj, List<GraphicLine> coll)
        {
            // Set on every call so the shared logger follows this class's level before any trace
            // below.
            Logger.LogLevel = _logLevel;
            #region Empty object
            if (obj.VertexCount == 0)
            {
                Logger.TreeTrace("Empty Connector2D. Skip");
                return;
            }
            #endregion
            #region Layer type
            if (Constants.InvisibleLineLayerList.Contains(obj.Layer))
            {
                Logger.TreeTrace("Object has invisible layer. Skip");
                return;
            }
            #endregion
            GraphicLine gl = new GraphicLine();
            #region Attributes
            Logger.TreeTrace("GraphicLine: add attributes from AttributeSets");
            SmartSketchDrawingHelper.AddAttributesFromSymbol(gl.Attributes, obj);
            Logger.TreeTrace("Connector2D: get Visible");
            dynamic visible = obj.Visible;
            Logger.TreeTrace("Connector2D: get ZOrder");
            dynamic zOrder = obj.ZOrder;
            // Visible and ZOrder are stored as their string forms, not typed values.
            gl.Add("Visible", visible.ToString());
            gl.Add("ZOrder", zOrder.ToString());
            #endregion
            Logger.TreeTrace("Connector2D: get vertices to Dictionary<int, Point>");
            AddLinesFromObj(gl, obj);
            Logger.TreeTrace("Add GraphicLine gl to collection");
            // Added only after vertices are copied, so coll never holds a partly built line.
            coll.Add(gl);
        }
    }             
}
