/*
 * Exposes a dynamic line collection as Line2D wrappers, with zero-based indexes mapped onto its
 * one-based items.
 */
using System;

namespace SmartSketchFacade.Objects;

public class Lines2d
{
    private dynamic _Lines2d;

    internal Lines2d(dynamic lines)
    {
        _Lines2d = lines;
    }
    
    public Int32 Count => _Lines2d.Count;

    public Line2D this[Int32 Index] => new Line2D(_Lines2d[Index+1]);
}
