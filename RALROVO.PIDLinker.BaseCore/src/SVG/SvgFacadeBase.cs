using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Types;
using Svg;
using Svg.Pathing;
using Svg.Transforms;
using Path = System.Windows.Shapes.Path;

namespace RALROVO.PIDLinker.BaseCore.SVG
{
    /// <summary>
    /// Reads the SVG files that SvgFacade writes: one top group per sheet (SheetWidth, SheetHeight,
    /// SheetName), inside it one group per element carrying the element's attributes (ModelID is its id),
    /// holding the element's paths and texts. Turns a sheet into WPF shapes for the canvases.
    /// </summary>
    public class SvgFacadeBase
    {
        public SvgDocument SVGDoc { get; protected set; }

        public string SVGFileName { get; protected set; }

        public double SheetWidth { get; protected set; }

        public double SheetHeight { get; protected set; }

        /// <summary>
        /// Width and height of the sheet last turned into shapes.
        /// </summary>
        public Point SheetBounds => new Point(SheetWidth, SheetHeight);

        public event Action<string, string> SendStatus;

        protected void OnSendStatus(string mess)
        {
            OnSendStatus(mess, null);
        }

        protected void OnSendStatus(string mess, string mess2)
        {
            SendStatus?.Invoke(mess, mess2);
        }

        public void ReadSvg(string fileName)
        {
            SVGFileName = fileName;
            SVGDoc = SvgDocument.Open(fileName);
        }

        private List<SvgGroup> Sheets => SVGDoc.Children.OfType<SvgGroup>().ToList();

        /// <summary>
        /// Number of sheets in the document.
        /// </summary>
        public int GetWPFListCount()
        {
            return Sheets.Count;
        }

        public List<FrameworkElement> GetWPFShapesFromDrawingStructure(int sheetIndex)
        {
            return GetWPFShapes(sheetIndex);
        }

        public List<FrameworkElement> GetWPFShapesFromISOStructure(int sheetIndex)
        {
            return GetWPFShapes(sheetIndex);
        }

        private List<FrameworkElement> GetWPFShapes(int sheetIndex)
        {
            var sheet = Sheets[sheetIndex];
            SheetWidth = ReadDouble(sheet, "SheetWidth");
            SheetHeight = ReadDouble(sheet, "SheetHeight");

            var elements = new List<FrameworkElement>();
            foreach (var group in sheet.Children.OfType<SvgGroup>())
            {
                foreach (var child in group.Children)
                {
                    if (child is SvgPath svgPath)
                        elements.Add(CreatePath(svgPath, CreateTag(group)));
                    else if (child is SvgText svgText)
                        elements.Add(CreateTextBlock(svgText, CreateTag(group)));
                }
            }

            return elements;
        }

        private static double ReadDouble(SvgElement element, string name)
        {
            return element.CustomAttributes.TryGetValue(name, out var value)
                ? double.Parse(value, CultureInfo.InvariantCulture)
                : 0;
        }

        private static GeometryStyle CreateTag(SvgGroup group)
        {
            var tag = new GeometryStyle();
            foreach (var attribute in group.CustomAttributes)
                tag.Add(attribute.Key, attribute.Value);
            // Groups without ModelID (labels, sheet graphics) get an id the brush lookups take.
            tag.SP_ID = tag.ContainsKey("ModelID") ? tag["ModelID"] : string.Empty;
            return tag;
        }

        private static Brush ToBrush(SvgPaintServer server)
        {
            if (!(server is SvgColourServer colour) || server == SvgPaintServer.None)
                return null;
            var c = colour.Colour;
            return new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
        }

        private static Path CreatePath(SvgPath svgPath, GeometryStyle tag)
        {
            var geometry = new PathGeometry();
            PathFigure figure = null;
            foreach (var segment in svgPath.PathData)
            {
                switch (segment)
                {
                    case SvgMoveToSegment move:
                        figure = new PathFigure { StartPoint = ToPoint(move.End) };
                        geometry.Figures.Add(figure);
                        break;
                    case SvgLineSegment line:
                        figure?.Segments.Add(new LineSegment(ToPoint(line.End), true));
                        break;
                    case SvgArcSegment arc:
                        figure?.Segments.Add(new ArcSegment(ToPoint(arc.End), new Size(arc.RadiusX, arc.RadiusY), arc.Angle,
                            arc.Size == SvgArcSize.Large,
                            arc.Sweep == SvgArcSweep.Positive ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true));
                        break;
                }
            }

            var thickness = svgPath.StrokeWidth.Value;
            var path = new Path
            {
                Data = geometry,
                Stroke = ToBrush(svgPath.Stroke),
                StrokeThickness = thickness,
                Fill = svgPath.FillOpacity > 0 ? ToBrush(svgPath.Fill) : null,
                Tag = tag
            };
            // SVG dashes are lengths, WPF dashes are multiples of the stroke thickness.
            if (svgPath.StrokeDashArray != null && svgPath.StrokeDashArray.Count > 0 && thickness > 0)
                path.StrokeDashArray = new DoubleCollection(svgPath.StrokeDashArray.Select(x => (double)x.Value / thickness));

            tag.Stroke = path.Stroke;
            tag.StrokeThickness = thickness;
            return path;
        }

        private static Point ToPoint(System.Drawing.PointF point)
        {
            return new Point(point.X, point.Y);
        }

        private static TextBlock CreateTextBlock(SvgText svgText, GeometryStyle tag)
        {
            var fontSize = svgText.FontSize.Value;
            var textBlock = new TextBlock
            {
                Text = svgText.Text,
                FontSize = fontSize > 0 ? fontSize : 12,
                Foreground = ToBrush(svgText.Stroke) ?? Brushes.Black,
                FontWeight = svgText.FontWeight == SvgFontWeight.Bold ? FontWeights.Bold : FontWeights.Normal,
                FontStyle = svgText.FontStyle == SvgFontStyle.Italic ? FontStyles.Italic : FontStyles.Normal,
                Tag = tag
            };
            if (!string.IsNullOrEmpty(svgText.FontFamily))
                textBlock.FontFamily = new FontFamily(svgText.FontFamily);
            if (svgText.TextDecoration == SvgTextDecoration.Underline)
                textBlock.TextDecorations = TextDecorations.Underline;
            // A width-locked text wraps inside its width, aligned as the drawing justifies it.
            if (svgText.CustomAttributes.ContainsKey("Width"))
            {
                textBlock.Width = ReadDouble(svgText, "Width");
                textBlock.TextWrapping = TextWrapping.Wrap;
                svgText.CustomAttributes.TryGetValue("HorizontalJustification", out var justification);
                textBlock.TextAlignment = justification == nameof(HorizontalJustificationType.HorizontalTextCenter) ? TextAlignment.Center
                    : justification == nameof(HorizontalJustificationType.HorizontalTextRight) ? TextAlignment.Right : TextAlignment.Left;
            }

            var rotate = svgText.Transforms?.OfType<SvgRotate>().FirstOrDefault();
            // The writer turns the text about its anchor (x, y): the block's left edge, FontSize below its top
            // (see below), which the centre keeps when zooming scales FontSize, Left and Top.
            if (rotate != null)
            {
                var rotation = new RotateTransform(rotate.Angle);
                BindingOperations.SetBinding(rotation, RotateTransform.CenterYProperty,
                    new Binding(nameof(TextBlock.FontSize)) { Source = textBlock });
                textBlock.RenderTransform = rotation;
            }

            // SVG places the text by its baseline, the canvas by the block's top left corner.
            if (svgText.X.Count > 0 && svgText.Y.Count > 0)
            {
                tag.PositionX = svgText.X[0].Value;
                // A middle anchor is the centre of the text, the canvas wants its left edge.
                if (svgText.TextAnchor == SvgTextAnchor.Middle)
                {
                    textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    tag.PositionX -= (float)((double.IsNaN(textBlock.Width) ? textBlock.DesiredSize.Width : textBlock.Width) / 2);
                }
                tag.PositionY = svgText.Y[0].Value - (float)textBlock.FontSize;
            }

            tag.Stroke = textBlock.Foreground;
            return textBlock;
        }
    }
}
