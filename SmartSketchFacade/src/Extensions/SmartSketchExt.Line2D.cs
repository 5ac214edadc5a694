using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using System.Collections.Generic;

namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        #region ToLine2D

        /// <summary>
        /// Converts SmartSketch line object data to a GraphicLine object and adds it to coll.
        /// </summary>
        /// <param name="obj">The SmartSketch line object.</param>
        /// <param name="coll">The coll.</param>
        internal static void AddToLine2DList(dynamic obj, List<GraphicLine> coll)
        {
            Logger.LogLevel = _logLevel;

            GraphicLine line = new GraphicLine();
            // Attributes are copied before the geometry is read.
            SmartSketchDrawingHelper.AddAttributesFromSymbol(line.Attributes, obj);

            double p1x = 0, p1y = 0, p2x = 0, p2y = 0;
            // The zeros are only defaults: the late-bound call fills both coordinates by
            // reference, and each point is read into its own pair so start and end stay separate.
            obj.GetStartPoint(ref p1x, ref p1y);
            obj.GetEndPoint(ref p2x, ref p2y);

            line.P1 = new GraphicPoint(p1x, p1y);
            line.P2 = new GraphicPoint(p2x, p2y);

            // Each call appends one line; nothing checks for duplicates.
            coll.Add(line);
        }

        #endregion
    }
}
