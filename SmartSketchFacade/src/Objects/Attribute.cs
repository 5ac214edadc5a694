namespace SmartSketchFacade.Objects
{
    public class Attribute
    {
        public string Name { get { return this._Attribute.Name; } }
        public int Dimension { get { return this._Attribute.Dimension; } }
        public dynamic Value { get { return this._Attribute.Value; } }

        /// <summary>
        /// Held as dynamic, so Name, Dimension and Value bind at run time; a missing member throws
        /// only when read.
        /// </summary>
        private dynamic _Attribute;
        /// <summary>
        /// Internal, so only this assembly wraps attribute objects.
        /// </summary>
        internal Attribute(dynamic attribute)
        {
            this._Attribute = attribute;
        }
    }
}
