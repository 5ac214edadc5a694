/*
 * Wraps a dynamic attribute-set collection behind a count and a zero-based indexer.
 */
using System;

namespace SmartSketchFacade.Objects;

public class AttributeSets
{
    private dynamic _AttributeSets;

    internal AttributeSets(dynamic attributeSets)
    {
        _AttributeSets = attributeSets;
    }
    
    public Int32 Count => _AttributeSets.Count;

    /// <summary>
    /// Index 0 reads the wrapped collection's item 1.
    /// </summary>
    public AttributeSet this[Int32 Index] => new (_AttributeSets[Index+1]);
}
