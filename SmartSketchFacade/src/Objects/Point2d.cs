using System;

namespace SmartSketchFacade.Objects
{
    /// <summary>
    /// This is the Smart Sketch Point2d Facade, That Provides the Typewise 
    ///Binding to the Document Object 2d Object Properties and Methods.
    /// </summary>
    public class Point2d
    {
        private dynamic _Point2d;
        /// <summary>
        /// This is the constructor of the Point2d Facade. which assigns the passed Point Object to the Point2d Instance. 
        /// and this instance is  used to Invoke methods and to get all Point2d Properties. 
        /// </summary>
        /// <param name="val"></param>
        internal Point2d(object val)
        {
            _Point2d = val;
        }

        /// <summary>
        /// This is the Facade Property, that provides the x value of the Point. 
        /// </summary>
        public double X { get { return _Point2d.x; } }
        /// <summary>
        /// This is the Facade Property, that provides the y value of the Point.
        /// </summary>
        public double Y { get { return _Point2d.y; } }
        /// <summary>
        /// This method gives the Attribute Sets that is associated with the Point in the Drawing.
        /// </summary>
        /// <returns> AttributesSet Facade Instance</returns>
        public AttributeSets AttributeSets() { return new AttributeSets(_Point2d.AttributeSets); }
    }
}
