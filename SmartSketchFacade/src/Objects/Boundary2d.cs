/*
 * Wraps a dynamic 2D boundary as an IGraphicBoundary. The constructor does all the work once: it
 * converts the style's fill color, turns each line among the bounding objects into a GraphicLine,
 * and passes the collected lines through MathHelper.SformBorderLines, whose result becomes
 * GraphicElements.
 */
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;
using RALROVO.PIDLinker.Common.Interfaces;
using System.Collections.Generic;
using System.Drawing;

namespace SmartSketchFacade.Objects
{
    public class Boundary2d : IGraphicBoundary
    {
        readonly dynamic _boundary2d;
        readonly List<GeometryStyle> _graphicElements;

        Boundary2d() { }
        internal Boundary2d(dynamic val) : this()
        {
            _boundary2d = val;
            _graphicElements = new List<GeometryStyle>(4);

            // Any exception here sets GraphicElements to null rather than leaving a partial list,
            // so callers must check for null; FillColor may already be set by then.
            try
            {

                // Conversion runs only when the fill color's string form is not an integer;
                // otherwise FillColor keeps its default and GraphicElements stays an empty list.
                if (!int.TryParse(this.Style.FillColor.ToString(), out _))
                {
                    this.FillColor =this.Style.FillColor.ToSysDrawingColor();

                    int boundingObjectsCount = _boundary2d.BoundingObjects.Count;

                    if (boundingObjectsCount > 0)
                    {
                        // The bounding-object collection is read with indexes 1 through Count
                        // inclusive.
                        for (int i = 1; i <= boundingObjectsCount; i++)
                        {
                            switch ((ObjectType)_boundary2d.BoundingObjects[i].Type)
                            {
                                // Only line objects are kept; every other type falls to default
                                // and is dropped.
                                case ObjectType.igLine2d:
                                    var line = new Line2D(_boundary2d.BoundingObjects[i]);
                                    _graphicElements.Add((GraphicLine)line);

                                    break;
                                default:
                                    break;
                            }
                        }

                        _graphicElements = MathHelper.SformBorderLines(_graphicElements);
                    }
                }
            }
            catch { _graphicElements = null; }
        }

        /// <summary>
        /// Builds a new GeometryStyle2d wrapper on every read.
        /// </summary>
        GeometryStyle2d Style => new GeometryStyle2d(_boundary2d.Style);

        public List<GeometryStyle> GraphicElements => _graphicElements;

        public Color FillColor { get; }
    }
}
