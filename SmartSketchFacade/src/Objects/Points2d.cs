/*
 * Exposes a dynamic point collection as Point2d wrappers, with zero-based indexes mapped onto its
 * one-based items.
 */
using System;

namespace SmartSketchFacade.Objects;

public class Points2d
{
    private dynamic _Points2d;

    internal Points2d(dynamic points)
    {
        _Points2d = points;
    }
    
    public Int32 Count => _Points2d.Count;

    public Point2d this[Int32 Index] => new Point2d(_Points2d[Index+1]);
}
