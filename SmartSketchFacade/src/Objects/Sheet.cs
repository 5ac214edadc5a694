/*
 * Wraps late-bound objects in typed classes. Each wrapper keeps the raw object in an internal
 * field and reaches its members through dynamic dispatch, so a missing member fails only at run
 * time. Sheet builds new collection wrappers on each property read, and Symbols turns the wrapped
 * collection into a count and a zero-based indexer.
 */
using System;

namespace SmartSketchFacade.Objects
{
    public class Symbols
    {

        internal object _Symbols;

        internal Symbols(object obj)
        {
            this._Symbols = obj;
        }

        public int Count
        {
            get
            {
                return (int)((dynamic)_Symbols).Count;
            }
        }

        public Symbol2d this[int Index]
        {
            get
            {
                // Callers pass a zero-based Index, which is shifted by one for the wrapped
                // collection, so Index 0 reads item 1.
                return new Symbol2d(((dynamic)_Symbols)[Index + 1]);
            }
        }

    }

    public class Sheet
    {

        internal object _Sheet;

        internal Sheet(object sh)
        {
            this._Sheet = sh;
        }

        public Lines2d Lines2d
        {
            get
            {
                // A new wrapper is built on every read, so two reads give distinct objects over
                // whatever the sheet returns.
                return new Lines2d(((dynamic)_Sheet).Lines2d);
            }
        }

        public Points2d Points2d
        {
            get
            {
                return new Points2d(((dynamic)_Sheet).Points2d);
            }
        }

        public Symbols Symbols
        {
            get
            {
                return new Symbols(((dynamic)_Sheet).Symbols);
            }
        }
    }

    public class Sheets
    {

        internal object _Sheets;

        internal Sheets(object shs)
        {
            this._Sheets = shs;
        }
    }
}
