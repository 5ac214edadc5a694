/*
 * Converts a drawing read through an ISmartSketchDrawing into an SVG document and writes it to a
 * file. WriteSvgFromDrawing reads the drawing and builds one group per sheet. Each sheet group is
 * filled by the Sform methods, which call the Create methods to build paths and text. Those
 * methods scale drawing coordinates by 1000 and position them against the current SheetHeight.
 * SheetHeight and _symbolTexts are per-sheet state that must be set before the Sform calls run.
 * Identifier attributes are normalised to ModelID, and GetElementsId reads them back from the
 * finished document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using RALROVO.PIDLinker.BaseCore.SVG;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.Types;
using RALROVO.PIDLinker.Common.Helpers;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.Common.GraphicElements;
using NLog;
using Svg;
using Svg.Pathing;
using Svg.Transforms;

namespace SVGCore
{
    public class SvgFacade : SvgFacadeBase
    {
        private static readonly LoggerExtended Logger = (LoggerExtended)LogManager.GetCurrentClassLogger(typeof(LoggerExtended));

        /// <summary>
        /// Set by each WriteSvgFromDrawing call; SformLines and SformTexts read its DrawType, and
        /// SmartSketchApplicationQuit closes it.
        /// </summary>
        private ISmartSketchDrawing _smartSketch;
        /// <summary>
        /// Per-sheet buffer: SformSymbols fills it with symbol texts, SformTexts drains it, and
        /// WriteSvgFromDrawing recreates it for every sheet so texts do not carry over between
        /// sheets.
        /// </summary>
        private List<GraphicText> _symbolTexts;

        /// <summary>
        /// Both identifier attributes are renamed to ModelID; if both are present, SP_ID is the
        /// one kept.
        /// </summary>
        private void AddAttributesToSvgGroup(SvgGroup g, Dictionary<string, string> attributeDictionary)
        {
            // Every source attribute is copied first, so the renaming below only sees identifiers
            // that came from the dictionary.
            foreach (KeyValuePair<string, string> attribute in attributeDictionary)
                g.CustomAttributes.Add(attribute.Key, attribute.Value);

            //установка свойства для интегратора
            if (g.ContainsAttribute("Unique_Component_Identifier"))
            {
                // The value is copied before the old key is removed; after this the group carries
                // the identifier only under ModelID.
                g.CustomAttributes.Add("ModelID", g.CustomAttributes["Unique_Component_Identifier"]);
                g.CustomAttributes.Remove("Unique_Component_Identifier");
            }

            //установка свойства для интегратора
            if (g.ContainsAttribute("SP_ID"))
            {
                // Indexer assignment rather than Add, so if the previous block already created
                // ModelID, its value is overwritten here instead of failing as a duplicate key.
                g.CustomAttributes["ModelID"] = g.CustomAttributes["SP_ID"];
                g.CustomAttributes.Remove("SP_ID");
            }
        }

        private SvgText CreateSvgText(GraphicText graphicText)
        {
            // Final font size is TextSize × 1000 × the per-type multiplier; for example, 0.0025
            // with a multiplier of 1 gives 2.5.
            float multiple = Constants.TextSizeMultiple[graphicText.TextSizeType];
            float textSize = (float)graphicText.TextSize * 1000f * multiple;

            // Texts containing this marker produce no element; callers check for default and add
            // only an empty group.
            if (graphicText.Text.Contains("intstgxml"))
            {
                return default;
            }

            SvgText text = new SvgText(graphicText.Text)
            {
                Stroke = new SvgColourServer(graphicText.Color),
                FontSize = textSize,
                FontFamily = graphicText.FontName,
                FontWeight = graphicText.Bold ? SvgFontWeight.Bold : SvgFontWeight.Normal,
                FontStyle = graphicText.Italic ? SvgFontStyle.Italic : SvgFontStyle.Normal,
                TextDecoration = graphicText.Underline ? SvgTextDecoration.Underline : SvgTextDecoration.None,
            };

            if (graphicText.WidthLock)
            {
                // Width is scaled into the same ×1000 units and written with invariant culture so
                // the decimal separator is a dot; justification is recorded only for width-locked
                // texts.
                text.CustomAttributes.Add("Width", (graphicText.Width * 1000).ToString(CultureInfo.InvariantCulture));
                text.CustomAttributes.Add("HorizontalJustification", graphicText.HorizontalJustification.ToString());
            }

            float xmin = (float)graphicText.Xmin * 1000f;
            // Y is flipped against the sheet height; for example, SheetHeight 594 and Ymin 0.1
            // give 594 − 100 = 494.
            float ymin = (float)(SheetHeight - graphicText.Ymin * 1000f);
            // Radians are converted to degrees and negated to match the flipped Y axis; for
            // example, an angle of π/2 becomes −90, and only a non-negligible result adds a
            // rotation about the text origin.
            float angle = (float)Math.Round(-180 * graphicText.Angle / Math.PI);
            if (Math.Abs(angle) > Constants.Tolerance)
            {
                SvgRotate rotate = new SvgRotate(angle, xmin, ymin);

                text.Transforms = new SvgTransformCollection();
                text.Transforms.Add(rotate);
            }

            if (graphicText.Border)
            {
                SvgPath graphicBorder = new SvgPath
                {
                    Stroke = new SvgColourServer(graphicText.BorderLineColor),
                    StrokeWidth = (float)graphicText.BorderLineWidth * 1000f,
                    FillOpacity = 0f,
                    PathData = new SvgPathSegmentList()
                };

                // The four corners enlarge the border box by one stroke width on each side; for
                // example, xmin 100, ymin 494, BorderWidth 0.02, BorderHeight 0.005 and stroke 0.5
                // give (99.5,494.5), (120.5,494.5), (120.5,488.5) and (99.5,488.5).
                PointF p1 = new PointF(xmin - graphicBorder.StrokeWidth, ymin + graphicBorder.StrokeWidth);
                PointF p2 = new PointF(xmin + (float)graphicText.BorderWidth * 1000f + graphicBorder.StrokeWidth, ymin + graphicBorder.StrokeWidth);
                PointF p3 = new PointF(xmin + (float)graphicText.BorderWidth * 1000f + graphicBorder.StrokeWidth, ymin - (float)graphicText.BorderHeight * 1000f - graphicBorder.StrokeWidth);
                PointF p4 = new PointF(xmin - graphicBorder.StrokeWidth, ymin - (float)graphicText.BorderHeight * 1000f - graphicBorder.StrokeWidth);

                SvgMoveToSegment move = new SvgMoveToSegment(p1);
                SvgLineSegment line1 = new SvgLineSegment(p1, p2);
                SvgLineSegment line2 = new SvgLineSegment(p2, p3);
                SvgLineSegment line3 = new SvgLineSegment(p3, p4);
                SvgLineSegment line4 = new SvgLineSegment(p4, p1);

                graphicBorder.PathData.Add(move);
                graphicBorder.PathData.Add(line1);
                graphicBorder.PathData.Add(line2);
                graphicBorder.PathData.Add(line3);
                graphicBorder.PathData.Add(line4);

                // For centred text, the anchor moves to the box's horizontal midpoint; in the
                // example above, xmin 100 becomes 110 with a middle text anchor.
                if (graphicText.HorizontalJustification == HorizontalJustificationType.HorizontalTextCenter)
                {
                    xmin += (float)graphicText.BorderWidth * 1000 / 2;
                    text.TextAnchor = SvgTextAnchor.Middle;
                }

                // The text Y moves to the opposite box edge; in the example, 494 becomes 489.
                ymin -= (float)graphicText.BorderHeight * 1000f;
            }

            text.X.Add(new SvgUnit(xmin));
            text.Y.Add(new SvgUnit(ymin));

            return text;
        }

        /// <summary>
        /// When symbolColor is given, it replaces the line's own colour; width is scaled by 1000
        /// like the coordinates.
        /// </summary>
        private SvgPath CreateLinePath(GraphicLine line, SvgPaintServer symbolColor = null)
        {
            SvgPath graphicLine = new SvgPath
            {
                Stroke = symbolColor ?? new SvgColourServer(line.Color),
                StrokeWidth = (float)line.Width * 1000f,
                PathData = new SvgPathSegmentList(),
                StrokeDashArray = GetStrokeDashCollection(line),
                Fill = SvgPaintServer.None
            };

            // If either endpoint is null, the path is returned with no segments and is still added
            // by the callers.
            if (!line.P1.IsNull() && !line.P2.IsNull())
            {
                // Builds a polyline P1 → each vertex in order → P2; for example, P1, V, P2 gives M
                // P1, L P1→V, L V→P2, with point tracking the previous end.
                PointF point = (line.P1 * 1000).ToInversePointF(SheetHeight);
                SvgMoveToSegment move = new SvgMoveToSegment(point);
                graphicLine.PathData.Add(move);

                if (line.Vertex != null)
                {
                    foreach (GraphicPoint v in line.Vertex)
                    {
                        PointF newPoint = (v * 1000).ToInversePointF(SheetHeight);
                        SvgLineSegment line1 = new SvgLineSegment(point, newPoint);
                        graphicLine.PathData.Add(line1);
                        point = newPoint;
                    }
                }
                PointF finish = (line.P2 * 1000).ToInversePointF(SheetHeight);
                SvgLineSegment line2 = new SvgLineSegment(point, finish);
                graphicLine.PathData.Add(line2);
            }

            return graphicLine;
        }

        /// <summary>
        /// Returns null when there are no elements or no usable line, and callers skip null
        /// results; the fill comes from the boundary's FillColor.
        /// </summary>
        private SvgPath CreateBoundaryPath(IGraphicBoundary boundary, SvgPaintServer symbolColor = null)
        {
            if (boundary.GraphicElements == null)
                return default;

            if (boundary.GraphicElements.Count == 0)
                return default;

            SvgPath boundaryPath = new SvgPath
            {
                StrokeWidth = 0.1f / 1000,
                PathData = new SvgPathSegmentList(),
                Fill = new SvgColourServer(boundary.FillColor)
            };

            bool startBoundary = false;
            PointF temp, oldPoint = PointF.Empty;
            // Only GraphicLine elements contribute; any other geometry in the boundary is ignored.
            foreach (GeometryStyle g in boundary.GraphicElements)
            {
                if (g is GraphicLine gl)
                {
                    if (gl.P1.IsNull() || gl.P2.IsNull())
                        continue;

                    temp = (gl.P1 * 1000).ToInversePointF(SheetHeight);
                    // The first usable line opens the path with a move; later lines are chained
                    // onto it.
                    if (!startBoundary)
                    {
                        SvgMoveToSegment move = new SvgMoveToSegment(temp);
                        boundaryPath.PathData.Add(move);
                        startBoundary = true;
                    }
                    else
                    {
                        // A gap between the previous end and this start is bridged with a
                        // connecting segment; for example, A→B, B→C, D→E gives M A, A→B, B→C, C→D,
                        // D→E.
                        if (temp != oldPoint)
                        {
                            SvgLineSegment lineStart = new SvgLineSegment(oldPoint, temp);
                            boundaryPath.PathData.Add(lineStart);
                        }
                    }
                    oldPoint = (gl.P2 * 1000).ToInversePointF(SheetHeight);

                    SvgLineSegment line = new SvgLineSegment(temp, oldPoint);
                    boundaryPath.PathData.Add(line);
                }
            }
            // If every line had a null endpoint, no move was emitted, so no path is returned.
            if (!startBoundary)
                return default;

            return boundaryPath;
        }

        private SvgPath CreateArcPath(GraphicArc arc, SvgPaintServer symbolColor = null)
        {
            SvgPath graphicArc = new SvgPath
            {
                Stroke = symbolColor ?? new SvgColourServer(arc.Color),
                StrokeWidth = (float)arc.Width * 1000f,
                FillOpacity = 0,
                PathData = new SvgPathSegmentList(),
                Fill = SvgPaintServer.None
            };

            // The path moves to the scaled start point, then adds the single arc segment produced
            // by ToInverseSvgArcSegment with the same scale and sheet height.
            SvgMoveToSegment start = new SvgMoveToSegment((arc.StartPoint * 1000).ToInversePointF(SheetHeight));
            SvgArcSegment arcSegment = arc.ToInverseSvgArcSegment(1000, SheetHeight);
            graphicArc.PathData.Add(start);
            graphicArc.PathData.Add(arcSegment);
            return graphicArc;
        }

        private SvgPath CreateCirclePath(GraphicCircle circle, SvgPaintServer symbolColor = null)
        {
            SvgPath graphicCircle = new SvgPath
            {
                Stroke = symbolColor ?? new SvgColourServer(circle.Color),
                StrokeWidth = (float)circle.Width * 1000,
                FillOpacity = 0,
                PathData = new SvgPathSegmentList(),
                Fill = SvgPaintServer.None
            };
            // Marks the path as a circle, because its data is only a move and two arc segments.
            graphicCircle.CustomAttributes.Add("Circle", "true");
            SvgMoveToSegment start = new SvgMoveToSegment(circle.GetInverseStartPoint(1000, SheetHeight));
            SvgArcSegment[] arcSegment = circle.ToInverseArcSegments(1000, SheetHeight);
            graphicCircle.PathData.Add(start);
            // The array returned by ToInverseArcSegments must hold at least two segments; together
            // they trace the full circle.
            graphicCircle.PathData.Add(arcSegment[0]);
            graphicCircle.PathData.Add(arcSegment[1]);
            return graphicCircle;
        }

        private SvgPath CreateEllipsePath(GraphicEllipse ellipse)
        {
            SvgPath graphicEllipse = new SvgPath
            {
                Stroke = new SvgColourServer(ellipse.Color),
                StrokeWidth = (float)ellipse.Width * 1000f,
                PathData = new SvgPathSegmentList(),
                Fill = SvgPaintServer.None
            };
            double majorRadius = ellipse.MajorRadius;
            double angle = ellipse.RotationAngle;
            GraphicPoint center = ellipse.CenterPoint;
            // Start and end are opposite ends of the major axis, so the two large arcs together
            // close it.
            GraphicPoint start = new GraphicPoint(center.X - majorRadius * Math.Cos(angle), center.Y - majorRadius * Math.Sin(angle));
            // For example, centre (0.1, 0.2), major radius 0.03 and angle 0 give start (0.07, 0.2)
            // and end (0.13, 0.2), which scale to x 70 and 130.
            GraphicPoint end = new GraphicPoint(center.X + majorRadius * Math.Cos(angle), center.Y + majorRadius * Math.Sin(angle));
            PointF point1 = (start * 1000).ToInversePointF(SheetHeight);
            PointF point2 = (end * 1000).ToInversePointF(SheetHeight);
            // Mirroring Y turns the axis the other way, so the arcs' rotation is -angle on screen.

            SvgMoveToSegment moveToSegment = new SvgMoveToSegment(point1);
            // Radii are scaled by 1000, and the rotation is converted to degrees (π/6 gives −30).
            // Both arcs sweep the same way, so the second continues around to the start instead of
            // retracing the first.
            SvgArcSegment arc1 = new SvgArcSegment(point1, (float)ellipse.MajorRadius * 1000f, (float)ellipse.MinorRadius * 1000f, (float)(-angle * 180 / Math.PI), SvgArcSize.Large, SvgArcSweep.Positive, point2);
            SvgArcSegment arc2 = new SvgArcSegment(point2, (float)ellipse.MajorRadius * 1000f, (float)ellipse.MinorRadius * 1000f, (float)(-angle * 180 / Math.PI), SvgArcSize.Large, SvgArcSweep.Positive, point1);

            graphicEllipse.PathData.Add(moveToSegment);
            graphicEllipse.PathData.Add(arc1);
            graphicEllipse.PathData.Add(arc2);

            return graphicEllipse;
        }

        private static SvgUnitCollection GetStrokeDashCollection(GraphicLine l)
        {
            // With no dash data, the result is null, so the path gets no dash array and draws
            // solid; values are copied as they are.
            if (l.StrokeDashArray == null)
                return null;
            SvgUnitCollection dash = new SvgUnitCollection();
            foreach (double el in l.StrokeDashArray)
            {
                dash.Add((float)el);
            }
            return dash;
        }

        public SvgFacade()
        {
        }
        public SvgFacade(string svgFileName)
        {
            // Loads an existing SVG file into the base class state, so GetElementsId can be used
            // without converting a drawing.
            ReadSvg(svgFileName);
        }

        public bool WriteSvgFromDrawing(GraphicType drawingType, string drawingFileName, string svgFileName)
        {

            // Progress is reported through status events before and after reading the drawing.
            OnSendStatus(@"Чтение информации из схемы-источника");



            Logger.Debug("Write svg from drawing");
            // The target name is recorded before reading, so it is set even if the method later
            // returns false.
            SVGFileName = svgFileName;

            // The first call loads the facade assembly; each call creates a new drawing object for
            // the given file.
            _smartSketch = SmartSketchDrawingSingleton.GetSmartSketchDrawing(drawingFileName);



            // Status messages from the drawing are relayed to this facade's subscribers.
            _smartSketch.SendStatus += OnSendStatus;

            // A failed read returns false before any SVG document is created or written.
            if (!_smartSketch.ReadDrawing(drawingType))
                return false;

            OnSendStatus(@"Запись информации в SVG файл");

            try
            {
                // A fresh document replaces any earlier one, so each call produces output for this
                // drawing only.
                SVGDoc = new SvgDocument();
                SVGDoc.CustomAttributes.Add("DrawingType", drawingType.ToString());

                foreach (IGraphicList sheet in _smartSketch.GraphicLists)
                {
                    SvgGroup sheetGroup = new SvgGroup();
                    SVGDoc.Children.Add(sheetGroup);

                    // The sheet size is scaled by 1000 and stored before the Sform calls, because
                    // every Create method positions elements against SheetHeight; for example,
                    // 0.841 becomes 841.
                    SheetHeight = sheet.SheetHeight * 1000;
                    SheetWidth = sheet.SheetWidth * 1000;

                    sheetGroup.CustomAttributes.Add("SheetWidth", SheetWidth.ToString(CultureInfo.InvariantCulture));
                    sheetGroup.CustomAttributes.Add("SheetHeight", SheetHeight.ToString(CultureInfo.InvariantCulture));
                    sheetGroup.CustomAttributes.Add("SheetName", sheet.SheetName);

                    _symbolTexts = new List<GraphicText>();

                    // Order matters: SformTexts must run after SformSymbols to emit the collected
                    // symbol texts. Later children paint over earlier ones, so connectors end up
                    // underneath and ellipses on top.
                    SformLines(sheetGroup, sheet);
                    SformSymbols(sheetGroup, sheet);
                    SformTexts(sheetGroup, sheet);
                    SformEllipses(sheetGroup, sheet);
                }

                WriteSvg(svgFileName);
                return true;
            }
            catch (Exception e)
            {
                OnSendStatus("Error creating structure: " + e.Message);
                Logger.Error(e, "Error creating structure");
                return false;
            }
        }

        private void WriteSvg(string fn)
        {
            SVGFileName = fn;
            FileInfo fi = new FileInfo(fn);
            // Creates a missing target directory so writing into a new folder does not fail.
            if (fi.Directory != null && !fi.Directory.Exists)
            {
                fi.Directory.Create();
            }
            SVGDoc.Write(fn, true);
            OnSendStatus("SVG файл " + fn + " успешно создан");
        }

        public void SmartSketchApplicationQuit()
        {
            try
            {
                // Does nothing if no drawing has been opened yet; any error while closing is
                // swallowed.
                _smartSketch?.CloseApplication();
            }
            catch
            {
                // ignored
            }
        }

        private void SformSymbols(SvgGroup group, IGraphicList list)
        {
            Logger.Debug("Sform symbols");
            if (list.GraphicSymbols == null)
            {
                return;
            }
            int counter = 0;
            // Each symbol gets its own group with its attributes, and all of its geometry goes
            // into that group.
            foreach (IGraphicSymbol s in list.GraphicSymbols)
            {
                counter++;
                Logger.Trace($"  Symbol {counter}");
                SvgGroup symbolGroup = new SvgGroup();
                group.Children.Add(symbolGroup);

                Logger.Trace($"     Add attributes");
                AddAttributesToSvgGroup(symbolGroup, s.Attributes);

                // A symbol whose attributes contain "Color" forces s.Color onto its lines, circles
                // and arcs; otherwise each element keeps its own colour.
                SvgColourServer symbolColor = s.Attributes.ContainsKey("Color") ? new SvgColourServer(s.Color) : null;

                Logger.Trace($"     Add lines");
                foreach (GraphicLine l in s.Lines)
                {
                    symbolGroup.Children.Add(CreateLinePath(l, symbolColor));
                }

                Logger.Trace($"     Add circles");
                foreach (GraphicCircle c in s.Circles)
                {
                    symbolGroup.Children.Add(CreateCirclePath(c, symbolColor));
                }

                Logger.Trace($"     Add arcs");
                foreach (GraphicArc a in s.Arcs)
                {
                    symbolGroup.Children.Add(CreateArcPath(a, symbolColor));
                }

                Logger.Trace($"     Add boundaries");
                foreach (IGraphicBoundary b in s.Boundaries)
                {
                    // Boundaries use their own fill rather than the symbol colour, and a null path
                    // (no usable lines) is skipped.
                    var path = CreateBoundaryPath(b);

                    if (path != null)
                        symbolGroup.Children.Add(path);
                }

                Logger.Trace($"     Add texts");
                // Texts are not drawn here but queued, so SformTexts places them after all symbol
                // groups.
                foreach (GraphicText t in s.Texts)
                {
                    _symbolTexts.Add(t);
                }
            }
        }

        private void SformTexts(SvgGroup group, IGraphicList list)
        {
            Logger.Debug("Sform texts");
            // Sheet texts come first, then the symbol texts queued by SformSymbols; blank texts
            // are skipped in both loops.
            foreach (GraphicText t in list.GraphicTexts)
            {
                if (string.IsNullOrWhiteSpace(t.Text))
                    continue;

                // Условие ниже: назначение текста формируемого в sXML и выводимого на печать черным цветом
                if (_smartSketch.DrawType == GraphicType.PID && t.Color == Color.White)
                    t.Color = Color.Black;

                // Each text gets its own group, which stays empty when CreateSvgText returns null.
                SvgGroup textGroup = new SvgGroup();

                SvgText svgText = CreateSvgText(t);
                if (svgText != default) textGroup.Children.Add(svgText);

                group.Children.Add(textGroup);
            }

            foreach (GraphicText ts in _symbolTexts)
            {
                if (string.IsNullOrWhiteSpace(ts.Text))
                    continue;

                // Only queued symbol texts are filtered by size; near-zero sizes are dropped,
                // while sheet texts are not checked.
                if (ts.TextSize < 0.00001)
                    continue;

                SvgGroup textGroup = new SvgGroup();

                SvgText svgText = CreateSvgText(ts);
                if (svgText != default) textGroup.Children.Add(svgText);

                group.Children.Add(textGroup);
            }
        }

        private void SformLines(SvgGroup group, IGraphicList list)
        {
            Logger.Debug("Sform lines");
            if (list.GraphicConnectors == null)
            {
                return;
            }

            foreach (GraphicLine l in list.GraphicConnectors)
            {
                // Условие ниже: назначение линии формируемой в sXML и выводимого на печать черным цветом
                if (_smartSketch.DrawType == GraphicType.PID && l.Color == Color.White)
                    l.Color = Color.Black;

                SvgGroup lineGroup = new SvgGroup();
                group.Children.Add(lineGroup);

                // Attributes go on the wrapping group, so the connector's ModelID sits one level
                // below the sheet group where GetElementsId looks.
                AddAttributesToSvgGroup(lineGroup, l.Attributes);

                lineGroup.Children.Add(CreateLinePath(l));
            }
        }
        private void SformEllipses(SvgGroup group, IGraphicList list)
        {
            Logger.Debug("Sform ellipses");
            if (list.GraphicEllipses == null)
            {
                return;
            }
            foreach (GraphicEllipse graphicEllipse in list.GraphicEllipses)
            {
                SvgGroup ellipseGroup = new SvgGroup();

                // Ellipse identifiers are normalised the same way as connectors and symbols, so
                // they also appear in GetElementsId.
                AddAttributesToSvgGroup(ellipseGroup, graphicEllipse.Attributes);

                ellipseGroup.Children.Add(CreateEllipsePath(graphicEllipse));

                group.Children.Add(ellipseGroup);
            }
        }

        /// <summary>
        /// Предоставляет информацию об объектах, присутствующих на диаграмме.
        /// </summary>
        /// <returns>Список для хранения идентификаторов объектов.</returns>
        public List<string> GetElementsId()
        {
            // Throws when no document has been built or loaded into SVGDoc.
            if (SVGDoc == null)
            {
                throw new Exception("SVG document not opened");
            }

            List<string> elementId = new List<string>();//Список для хранения идентификаторов объектов

            // Looks exactly two levels deep: sheet groups, then their direct children, which are
            // the groups carrying ModelID; deeper elements are not inspected.
            foreach (SvgElement svgGroup in SVGDoc.Children)
            {
                foreach (SvgElement svgGroupInGroup in svgGroup.Children)
                {
                    if (svgGroupInGroup.CustomAttributes.ContainsKey("ModelID"))
                    {
                        string id = svgGroupInGroup.CustomAttributes["ModelID"];
                        // Empty identifiers and repeats are dropped, and the list keeps the order
                        // of first occurrence.
                        if (!string.IsNullOrEmpty(id) && !elementId.Contains(id))
                        {
                            elementId.Add(id);
                        }
                    }

                }
            }

            return elementId;
        }
    }
}
