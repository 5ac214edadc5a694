/*
 * Copies a connector's style and geometry from a late-bound drawing object into a GraphicLine.
 * Color, width and dash type come from the object's linear style, with fixed fallbacks when
 * reading fails. Vertices are read one by one through GetVertex: the first and last become the
 * endpoints, and any between them become the interior vertex array.
 */
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;
using SmartSketchFacade.Extensions;
using SmartSketchFacade.Objects;
using System.Collections.Generic;
using System.Drawing;

namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        internal static void AddLinesFromObj(this GraphicLine gl, dynamic obj)
        {
            Logger.LogLevel = _logLevel;
            Logger.TreeTrace("Connector2D: get VertexCount");
            // Kept dynamic, so the comparisons and GetVertex calls below bind at run time.
            dynamic pointsCount = obj.VertexCount;
            Color color;
            double width;
            try
            {
                // If only the dash type read fails, the color and width already read are replaced
                // by the defaults.
                Logger.TreeTrace("Connector2D: get LinearStyle.Color");
                color = ((ColorConstants)(int)obj.LinearStyle.Color).ToSysDrawingColor();
                Logger.TreeTrace("Connector2D: get LinearStyle.Width");
                width = obj.LinearStyle.Width;
                Logger.TreeTrace("GraphicLine: add DashType attribute");
                gl.DashType = obj.LinearStyle.DashType;
            }
            catch
            {
                // Without linear style data the dash type stays unset, a solid line.
                Logger.TreeTrace("Connector2D: no LinearStyle info. Set default values for color (DarkGoldenrod) and width (0.007)");
                color = Color.DarkGoldenrod;
                width = 0.007;
            }
            Logger.TreeTrace("Create GraphicLine object");
            gl.Width = width;
            gl.Color = color;
            // With fewer than two vertices, including zero, no points are set and the line keeps
            // only its style.
            if (pointsCount >= 2)
            {
                Logger.TreeTrace("VertexCount >= 2. Forming path from points. Get LineString2d");
                dynamic lineObj;
                // Objects without a LineString property are expected to expose GetVertex
                // themselves.
                try
                {
                    lineObj = obj.LineString;
                }
                catch
                {
                    lineObj = obj;
                }
                double x1 = 0;
                double y1 = 0;
                double x2 = 0;
                double y2 = 0;
                Logger.TreeTrace("LineString2d: get Vertex 1");
                // Vertex indices are 1-based, so 1 is the first point and pointsCount the last.
                lineObj.GetVertex(1, ref x1, ref y1);
                Logger.TreeTrace("LineString2d: get Vertex {0}", pointsCount);
                lineObj.GetVertex(pointsCount, ref x2, ref y2);
                Logger.TreeTrace("GraphicLine: add first and last point");
                gl.P1 = new GraphicPoint(x1, y1);
                gl.P2 = new GraphicPoint(x2, y2);
                if (pointsCount > 2)
                {
                    Logger.TreeTrace("Vertex count >= 3");
                    List<GraphicPoint> points = new List<GraphicPoint>();
                    Logger.TreeTrace("Forming vetexes collection");
                    // Only indices 2 to pointsCount-1 are read; for example, 5 vertices give
                    // endpoints 1 and 5 and a Vertex array of points 2, 3 and 4.
                    for (int i = 2; i < pointsCount; i++)
                    {
                        double x = 0;
                        double y = 0;
                        Logger.TreeTrace("LineString2d: get Vertex {0}", i);
                        lineObj.GetVertex(i, ref x, ref y);
                        Logger.TreeTrace("Vertexes collection: add new point");
                        points.Add(new GraphicPoint(x, y));
                    }
                    Logger.TreeTrace("GraphicLine: add vertex collection transformed to array");
                    gl.Vertex = points.ToArray();
                }
            }
        }
    }
}
