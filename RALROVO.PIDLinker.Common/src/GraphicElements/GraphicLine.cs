/*
 * A connector drawn as a polyline: start point P1, ordered inner vertices, end point P2. It can be
 * built from two points or from database rows, where the ends come from the symbols a connector
 * links and the vertices from vertex rows sorted by order index. GetLines turns it into WPF Line
 * segments with a dash pattern chosen by name, and the two endpoint tests compare within a fixed
 * tolerance, which MathHelper uses to chain lines into a border.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.Common.GraphicElements
{
    [Serializable]
    [XmlRoot("GraphicLine")]
    public class GraphicLine : GeometryStyle
    {
        /// <summary>
        /// Tolerance for LineStartsFromPoint and LineEndsFromPoint; it is much larger than
        /// GraphicPoint's own 0.00001f.
        /// </summary>
        static float _epsilon = 0.001f; // Точность


        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs; P1, P2 and Vertex stay
        /// null.
        /// </summary>
        public GraphicLine() { }

        public GraphicLine(float x1, float y1, float x2, float y2)
        {
            P1 = new GraphicPoint(x1, y1);
            P2 = new GraphicPoint(x2, y2);
        }

        public GraphicLine(GraphicPoint p1, GraphicPoint p2)
        {
            P1 = p1;
            P2 = p2;
        }

        /// <summary>
        /// Создает полилинию
        /// </summary>
        public GraphicLine(Dictionary<string, string> rep,
                           SortedList<string, Dictionary<string, string>> connectors,
                           List<Dictionary<string, string>> connectorVertexs,
                           SortedList<string, Dictionary<string, string>> symbols)
        {
            // Every key read here must exist, or KeyNotFoundException is thrown; coordinates are
            // parsed with a dot as decimal separator, as the database rows give them.
            DrawingID = rep["sp_drawingid"];
            // The connector's sp_id is the key into connectors and the filter for its vertex rows.
            RepresentationID = rep["sp_id"];

            var connector = connectors[RepresentationID];
            ConnectItem1ID = connector["sp_connectitem1id"];
            ConnectItem2ID = connector["sp_connectitem2id"];

            // An empty connect item leaves P1 null, so GetLines draws no segment from the start.
            if (!string.IsNullOrEmpty(ConnectItem1ID))
            {
                var syb1 = symbols[ConnectItem1ID];
                var x1 = float.Parse(syb1["xcoordinate"], CultureInfo.InvariantCulture);
                var y1 = float.Parse(syb1["ycoordinate"], CultureInfo.InvariantCulture);
                P1 = new GraphicPoint(x1, y1);
            }

            if (!string.IsNullOrEmpty(ConnectItem2ID))
            {
                var syb2 = symbols[ConnectItem2ID];
                var x2 = float.Parse(syb2["xcoordinate"], CultureInfo.InvariantCulture);
                var y2 = float.Parse(syb2["ycoordinate"], CultureInfo.InvariantCulture);
                P2 = new GraphicPoint(x2, y2);
            }

            // orderindex is parsed as an integer so that "10" sorts after "9", which a text sort
            // would not do.
            var vertices = connectorVertexs
                .Where(ver => ver["sp_connectorid"] == RepresentationID)
                .OrderBy(ver => int.Parse(ver["orderindex"]))
                .ToArray();

            // With no vertex rows Vertex stays null, not empty, and GetLines then draws P1
            // straight to P2.
            if (vertices.Any())
            {
                var points = new List<GraphicPoint>();
                foreach (var vertex in vertices)
                {
                    var x = float.Parse(vertex["xcoordinate"], CultureInfo.InvariantCulture);
                    var y = float.Parse(vertex["ycoordinate"], CultureInfo.InvariantCulture);
                    points.Add(new GraphicPoint(x, y));
                }
                Vertex = points.ToArray();
            }
        }

        public GraphicPoint P1 { get; set; }

        public GraphicPoint P2 { get; set; }
        public GraphicPoint[] Vertex { get; set; }

        public string DashType { get; set; }

        /// <summary>
        /// A null, empty or unknown name gives null, which WPF draws as a solid line.
        /// </summary>
        public static DoubleCollection GetStrokeDashArray(string dashType)
        {
            if (string.IsNullOrEmpty(dashType))
                return null;

            switch (dashType)
            {
                case "Dot":
                    return new DoubleCollection { 1.0, 3.0 };
                case "Dot1":
                    return new DoubleCollection { 1.0, 6.0 };
                case "Dash":
                    // WPF reads these numbers as multiples of the stroke thickness, so at
                    // thickness 2 "Dash" draws 14 units on and 6 off.
                    return new DoubleCollection { 7.0, 3.0 };
            }

            return null;
        }

        /// <summary>
        /// Builds a new collection on every read.
        /// </summary>
        public DoubleCollection StrokeDashArray => GetStrokeDashArray(DashType);

        [XmlAttribute]
        public string DrawingID { get; set; }
        [XmlAttribute]
        public string ConnectItem1ID { get; set; }
        [XmlAttribute]
        public string ConnectItem2ID { get; set; }
        [XmlAttribute]
        public string RepresentationID { get; set; }

        #region WPF Representation

        /// <summary>
        /// Builds the polyline P1 -&gt; vertices in order -&gt; P2. A segment with a null end
        /// (an empty connect item) is left out.
        /// </summary>
        public Line[] GetLines(Brush stroke, double strokeThickness)
        {
            // For P1 (0,0), Vertex [(5,0)] and P2 (5,5) this gives two lines, (0,0)-(5,0) and
            // (5,0)-(5,5); with P1 null the first vertex only becomes the start.
            var resultLines = new List<Line>();

            GraphicPoint tempStartPoint = P1;
            GraphicPoint tempEndPoint;

            if (Vertex != null)
            {
                foreach (var point in Vertex)
                {
                    tempEndPoint = point;

                    // IsNull always returns false, so only the null reference test decides.
                    if (tempStartPoint != null && !tempStartPoint.IsNull())
                        resultLines.Add(SformLine(tempStartPoint, tempEndPoint, stroke, strokeThickness, DashType));

                    tempStartPoint = tempEndPoint;
                }
            }

            tempEndPoint = P2;
            // Also covers a missing start: with no vertices and P1 null the last segment is
            // dropped.
            if (tempStartPoint != null && tempEndPoint != null && !tempEndPoint.IsNull())
                resultLines.Add(SformLine(tempStartPoint, tempEndPoint, stroke, strokeThickness, DashType));

            return resultLines.ToArray();
        }

        /// <summary>
        /// Each line gets its own dash collection from GetStrokeDashArray.
        /// </summary>
        private static Line SformLine(GraphicPoint point1, GraphicPoint point2,
            Brush stroke, double strokeThickness, string dashType)
        {
            return new Line
            {
                X1 = point1.X,
                Y1 = point1.Y,
                X2 = point2.X,
                Y2 = point2.Y,
                Stroke = stroke,
                StrokeThickness = strokeThickness,
                StrokeDashArray = GetStrokeDashArray(dashType)
            };
        }

        #endregion

        /// <summary>
        /// True only when both axes differ from P1 by less than 0.001; a null point or P1 gives
        /// false.
        /// </summary>
        public bool LineStartsFromPoint(GraphicPoint point)
        {
            if (point == null || P1 == null)
                return false;

            if (Math.Abs(P1.X - point.X) < _epsilon && Math.Abs(P1.Y - point.Y) < _epsilon)
                return true;

            return false;
        }

        /// <summary>
        /// Same test as LineStartsFromPoint, but against P2.
        /// </summary>
        public bool LineEndsFromPoint(GraphicPoint point)
        {
            if (point == null || P2 == null)
                return false;


            if (Math.Abs(P2.X - point.X) < _epsilon && Math.Abs(P2.Y - point.Y) < _epsilon)
                return true;

            return false;
        }

        public override string ToString()
        {
            // Throws NullReferenceException when P1 or P2 is null.
            return $"P1({P1.X}; {P1.Y}), P2({P2.X}; {P2.Y})";
        }
    }
}
