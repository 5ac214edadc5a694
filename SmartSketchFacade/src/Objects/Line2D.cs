/*
 * Wraps a dynamic 2D line object and reads its endpoints through GetStartPoint and GetEndPoint,
 * which fill two doubles by reference. No value is cached, so each property read queries the
 * wrapped object again. The explicit conversion to GraphicLine combines both endpoints with the
 * colour and width of the line's style.
 */
using System.Runtime.CompilerServices;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using NLog;
using Microsoft.CSharp.RuntimeBinder;

namespace SmartSketchFacade.Objects;

public class Line2D
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private readonly dynamic _line2D;
    
    public GraphicPoint StartPoint
    {
        get
        {
            double x = 0, y = 0;
            // The locals must be initialised because they are passed by ref, and the call
            // overwrites them with the start coordinates.
            _line2D.GetStartPoint(ref x, ref y);
            return new GraphicPoint(x, y);
        }
    }
    
    public GraphicPoint EndPoint
    {
        get
        {
            double x = 0, y = 0;
            _line2D.GetEndPoint(ref x, ref y);
            return new GraphicPoint(x, y);
        }
    }
    
    public static explicit operator GraphicLine(Line2D obj)
    {
        // Style builds a new wrapper on every access, so it is read once here and reused for both
        // colour and width.
        var style = obj.Style;
        var color = style.LinearColor.ToSysDrawingColor();
        var width = style.Width;
        var p1 = obj.StartPoint;
        var p2 = obj.EndPoint;
        var graphicLine = new GraphicLine(p1, p2)
        {
            Color = color,
            Width = width
        };

        return graphicLine;
    }
    
    internal Line2D(dynamic val)
    {
        _line2D = val;
    }

    public float StartX
    {
        get
        {
            double x = 0, y = 0;
            _line2D.GetStartPoint(ref x, ref y);
            // Narrowing to float keeps only about seven significant digits, and the y value
            // fetched by the same call is discarded.
            return (float)x;
        }
    }
    
    public float EndX
    {
        get
        {
            double x = 0, y = 0;
            _line2D.GetEndPoint(ref x, ref y);
            return (float)x;
        }
    }
    public float StartY
    {
        get
        {
            double x = 0, y = 0;
            _line2D.GetStartPoint(ref x, ref y);
            return (float)y;
        }
    }
    
    public float EndY
    {
        get
        {
            double x = 0, y = 0;
            _line2D.GetEndPoint(ref x, ref y);
            return (float)y;
        }
    }
    /// <summary>
    /// A fresh GeometryStyle2d is built around the underlying style on every read.
    /// </summary>
    public GeometryStyle2d Style => new GeometryStyle2d(_line2D.Style);
}
