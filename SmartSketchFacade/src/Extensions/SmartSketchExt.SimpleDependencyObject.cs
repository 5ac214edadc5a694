/*
 * Filters a dynamic collection of drawing objects and turns qualifying 2D line strings into
 * GraphicLine entries appended to the caller's list. Only LineString2d objects on the HeatTrace
 * layer with at least one vertex are kept; each gets its attribute sets, Visible and ZOrder values
 * and line geometry from helpers in the same partial class. Point2d objects are skipped silently,
 * and any other type is only traced.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;
using SmartSketchFacade.Objects;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        /// <summary>
        /// Appends to coll in place and never removes entries; if Count is zero nothing is added.
        /// </summary>
        internal static void AddToSimpleDependencyObjectList(dynamic obj, List<GraphicLine> coll)
        {
            // Resets the static logger level from the class field on each call, so tracing follows
            // the current setting.
            Logger.LogLevel = _logLevel;
            Logger.TreeTrace("Processing SimpleDependencyObject. Get DrawingObjects count");
            dynamic drawingObjCount = obj.Count;
            Logger.TreeTrace("Find {0} simple graphic elements. Get it all one by one", drawingObjCount);
            for (int i = 0; i < drawingObjCount; ++i)
            {
                Logger.TreeTrace("Get {0} DrawingObject as dynamic object", i+1);
                // The collection is indexed from 1, so for Count 3 the loop reads obj[1], obj[2]
                // and obj[3].
                dynamic drawingObj = obj[i + 1];
                if ((ObjectType)drawingObj.Type == ObjectType.igLineString2d)
                {
                    Logger.TreeTrace("DrawingObject type is LineString2d. Get its layer");
                    var layer = (string)drawingObj.Layer;
                    // The comparison is exact and case-sensitive, so a layer named heattrace is
                    // skipped.
                    if (layer != "HeatTrace")
                    {
                        Logger.TreeTrace("DrawingObject belongs skipped layer '{0}'", layer);
                        continue;
                    }
                    if (drawingObj.VertexCount == 0)
                    {
                        Logger.TreeTrace("Empty LineString2d. Skip");
                        continue;
                    }
                    // specific for LineString2d
                    var line = new GraphicLine();
                    Logger.TreeTrace("GraphicLine: add attributes from AttributeSets");
                    AddAttributes(line, drawingObj);
                    Logger.TreeTrace("Get Visible");
                    var visible = drawingObj.Visible;
                    Logger.TreeTrace("Get ZOrder");
                    var zOrder = drawingObj.ZOrder;
                    // Visible and ZOrder are stored as strings next to the attribute values.
                    line.Add("Visible", visible.ToString());
                    line.Add("ZOrder", zOrder.ToString());
                    AddLinesFromObj(line, drawingObj);
                    Logger.TreeTrace("Add LineString2d to collection");
                    coll.Add(line);
                }
                else if ((ObjectType)drawingObj.Type != ObjectType.igPoint2d)
                {
                    var msg = "Not implemented DrawingObject. Try to get its type => ";
                    // If reading or formatting the type throws, the message ends with the fallback
                    // text and the loop goes on.
                    try{ msg += drawingObj.Type.ToString(); }
                    catch{ msg += "didn't find"; }
                    Logger.TreeTrace(msg);
                }
            }
        }
    }
}
