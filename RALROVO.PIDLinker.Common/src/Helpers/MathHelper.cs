/*
 * Turns a set of boundary shapes into a closed outline. Duplicate lines are dropped, then from the
 * first line the next is found by a shared endpoint or a crossing, and each crossing point is
 * recorded until every line is used. New lines joining the points in order, plus a closing one,
 * form the result; null means no closed chain could be built.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALROVO.PIDLinker.Common.Helpers
{
    public static class MathHelper
    {
        private const float Tolerance = 0.0001f;

        /// <summary>
        /// Снимает с листа грани в последовательности.
        /// </summary>
        public static List<GeometryStyle> SformBorderLines(List<GeometryStyle> boundaryList)
        {
            // Only GraphicLine entries take part; circles, arcs and other shapes in the list are
            // ignored.
            List<GraphicLine> lines =
                boundaryList
                    .OfType<GraphicLine>()
                    .ToList();

            // Убираем выделившиеся линии
            for (int i = 0; i < lines.Count; i++)
                for (int j = i + 1; j < lines.Count; j++)
                    if (GraphicPoint.PointsIsEquals(lines[i].P1, lines[j].P1) &&
                        GraphicPoint.PointsIsEquals(lines[i].P2, lines[j].P2))
                    {
                        lines.RemoveAt(j);
                        // Stepping back keeps the element that moved into slot j from being
                        // skipped.
                        j--;
                    }


            List<GeometryStyle> linesToDraw = new List<GeometryStyle>();
            List<GraphicPoint> pointsCrossing = new List<GraphicPoint>();

            // Если линия всего одна, то ничего не будет выведено
            if (lines.Count < 2)
                return null;

            // The first line is moved to the end so that it is found last and closes the loop. For
            // a unit square A (0,0)-(1,0), B up, C left, D down, the chain runs A to B to C to D
            // to A and records (1,0), (1,1), (0,1), (0,0).
            var mainLine = lines[0];
            lines.Remove(mainLine);
            lines.Add(mainLine);
            while (lines.Count > 0)
            {
                if (FindNextLine(mainLine, lines, out GraphicLine crossLine, out GraphicPoint crossPoint))
                {
                    mainLine = crossLine;
                    lines.Remove(mainLine);
                    pointsCrossing.Add(crossPoint);
                }
                else
                {
                    // A break anywhere in the chain discards everything found so far.
                    return null;
                }
            }

            GraphicPoint p1 = null;
            foreach (var p in pointsCrossing)
            {
                var p2 = p1;
                p1 = p;
                if (p2 != null)
                    linesToDraw.Add(new GraphicLine(p2, p1));
            }

            // Joins the last point back to the first; for the square above this adds (0,0)-(1,0),
            // giving four lines.
            linesToDraw.Add(new GraphicLine(p1, pointsCrossing[0]));

            return linesToDraw;
        }

        /// <summary>
        /// Shared endpoints are tried first, within GraphicLine's 0.001, in the order l1.P2 then
        /// l1.P1 against l2's start, then the same against l2's end.
        /// </summary>
        private static bool FindLinesCross(GraphicLine l1, GraphicLine l2, out GraphicPoint point)
        {
            point = null;

            if (l2.LineStartsFromPoint(l1.P2))
            {
                point = l1.P2;
                return true;
            }

            if (l2.LineStartsFromPoint(l1.P1))
            {
                point = l1.P1;
                return true;
            }

            if (l2.LineEndsFromPoint(l1.P2))
            {
                point = l1.P2;
                return true;
            }

            if (l2.LineEndsFromPoint(l1.P1))
            {
                point = l1.P1;
                return true;
            }

            float a1 = l1.P2.X - l1.P1.X;
            float a2 = l2.P2.X - l2.P1.X;
            float b1 = l1.P2.Y - l1.P1.Y;
            float b2 = l2.P2.Y - l2.P1.Y;
            float c1 = l1.P1.X - l2.P1.X;
            float c2 = l1.P1.Y - l2.P1.Y;

            // s is the cross product of the two directions; near zero the lines are parallel and
            // count as not meeting, even when they overlap.
            float s = b2 * a1 - a2 * b1;
            if (Math.Abs(s) < 1e-7f)
                return false;

            // s1 and s2 are the positions along l1 and l2. For l1 (0,0)-(2,0) and l2 (1,-1)-(1,1):
            // s is 4, both are 0.5, and the point is (1,0).
            float s1 = (a2 * c2 - b2 * c1) / s;
            float s2 = (a1 * c2 - b1 * c1) / s;

            // A 1% overshoot past either end is still accepted as a crossing.
            if ((s1 < -0.01f) || (s1 > 1.01f) || (s2 < -0.01f) || (s2 > 1.01f))
                return false;

            float cx = l1.P1.X + s1 * a1;
            float cy = l1.P1.Y + s1 * b1;

            point = new GraphicPoint(cx, cy);

            return true;
        }

        private static bool FindNextLine(GraphicLine mainLine,
                                         List<GraphicLine> objsList,
                                         out GraphicLine line,
                                         out GraphicPoint point)
        {
            // Returns the first match in list order, not the nearest one.
            foreach (var graphicSetLine in objsList)
                if (!ReferenceEquals(mainLine, graphicSetLine) &&
                    FindLinesCross(mainLine, graphicSetLine, out GraphicPoint mainLinePoint))
                {
                    point = mainLinePoint;
                    line = graphicSetLine;
                    return true;
                }


            point = null;
            line = null;

            return false;
        }
    }
}
