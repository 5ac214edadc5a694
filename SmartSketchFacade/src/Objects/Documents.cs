using System;

namespace SmartSketchFacade.Objects
{
    /// <summary>
    /// This is the Smart Sketch Documents Facade, That Provides the Typewise Binding to the Documents Properties and Methods. 
    /// </summary>
    public class Documents
    {
        private dynamic _Documents;
        /// <summary>
        /// This is the constructor of the Documents Facade. which assigns the passed Documents Object to the Documents Instance. 
        /// and this instance is  used to Invoke methods and to get all Documents Properties. 
        /// </summary>
        /// <param name="obj"></param>
        internal Documents(object obj)
        {
            // Internal so that only this assembly can build the collection wrapper from an
            // automation object.
            _Documents = obj;
        }

        /// <summary>
        /// This method Calls the Same Methods on the Document Object and returns instance of 
        /// the document object. 
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Document Open(string fileName)
        {
            // The file name goes through unchanged, and any failure to open raises from the
            // dynamic call before a Document is built, so a returned Document always wraps a
            // non-null open result.
            return new Document(_Documents.Open(fileName));
        }


    }
}
