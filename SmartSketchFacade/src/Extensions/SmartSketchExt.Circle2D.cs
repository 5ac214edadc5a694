/*
 * Builds a GraphicEllipse from a late-bound circle object and appends it to the given list,
 * copying its center, radius, non-excluded attributes, visibility, z-order, line width and color.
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
		internal static void AddToCircle2DList(dynamic obj, List<GraphicEllipse> coll)
		{
			Logger.LogLevel = _logLevel;
			double dX = 0;
			double dY = 0;
			obj.GetCenterPoint(ref dX, ref dY);
			var radX = obj.Radius;
			// Both radii come from the single Radius, so the ellipse is a circle.
			var radY = obj.Radius;
			double angle = 2 * Math.PI;
			GraphicEllipse circle = new GraphicEllipse(dX, dY, radY, radX, angle);
			for (int i = 0; i < obj.AttributeSets.Count; i++)
			{
				// The collections are read with 1-based indices, hence the +1 offsets.
				for (int j = 0; j < obj.AttributeSets[i + 1].Count; j++)
				{
					var att = obj.AttributeSets[i + 1][j + 1];
					if (!ExcludeAttrs.Contains((string)att.Name))
					{
						// Spaces in attribute names become underscores in the stored key.
						circle.Add(att.Name.Replace(' ', '_'), att.Value.ToString());
					}
				}
			}
			var visible = obj.Visible;
			var zOrder = obj.ZOrder;
			var width = obj.LinearStyle.Width;
			circle.Add("Visible", visible.ToString());
			circle.Add("ZOrder", zOrder.ToString());
			circle.Width = width;
			circle.Color = ((ColorConstants)(int)obj.LinearStyle.Color).ToSysDrawingColor();
			coll.Add(circle);
		}
	}
}
