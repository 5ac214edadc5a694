/*
 * Copies a dynamic ellipse object's center, radii, rotation angle, attribute values, visibility,
 * z-order, line width and color into a new GraphicEllipse and appends it to the given list.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using SmartSketchFacade.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartSketchFacade.Extensions
{
    static partial class SmartSketchExt
    {
        internal static void AddToEllipse2DList(dynamic obj, List<GraphicEllipse> coll)
        {
            Logger.LogLevel = _logLevel;
            double x = 0;
            double y = 0;

            obj.GetCenterPoint(ref x, ref y);
            var majorRadius = obj.MajorRadius;
            var minorRadius = obj.MinorRadius;
            var rotAngle = obj.RotationAngle;

            // The minor radius goes into the constructor ahead of the major radius.
            GraphicEllipse ell = new GraphicEllipse(x, y, minorRadius, majorRadius, rotAngle);

            for (int i = 0; i < obj.AttributeSets.Count; i++)
            {
                // The attribute collections are indexed from 1, so the zero-based counters are
                // shifted by one.
                for (int j = 0; j < obj.AttributeSets[i + 1].Count; j++)
                {
                    var setObj = obj.AttributeSets[i + 1][j + 1];
                    // Names listed in ExcludeAttrs are skipped, and spaces in kept names become
                    // underscores.
                    if (!ExcludeAttrs.Contains((string)setObj.Name))
                    {
                        ell.Add(setObj.Name.Replace(' ', '_'), setObj.Value.ToString());
                    }
                }
            }

            var visible = obj.Visible;
            var zOrder = obj.ZOrder;
            var width = obj.LinearStyle.Width;
            ell.Add("Visible", visible.ToString());
            ell.Add("ZOrder", zOrder.ToString());
            ell.Width = width;
            // The color is cast to int and then to ColorConstants before conversion.
            ell.Color = ((ColorConstants)(int)obj.LinearStyle.Color).ToSysDrawingColor();
            coll.Add(ell);
        }
    }
}
