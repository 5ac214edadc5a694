using System;

namespace SmartSketchFacade.Objects
{
    /// <summary>
    /// This is the Smart Sketch Document Facade, That Provides the Typewise Binding to the Document Properties and Methods. 
    /// </summary>
    public class Document
    {
        internal dynamic _Document;
        /// <summary>
        /// This method gives the Document COM Object.
        /// </summary>
        public object DocumentCOM { get { return _Document; } }
        /// <summary>
        /// This is the constructor of the Document Facade. which assigns the passed Document Object to the document. 
        /// and this instance is  used to Invoke methods and to get all Document Properties. 
        /// </summary>
        /// <param name="obj"></param>
        public Document(object obj)
        {
            _Document = obj;
        }
        /// <summary>
        /// This is the Property of Document Facade Class, Gives Access to All Sheets in the Document.
        /// </summary>
        public Sheets AllSheets
        {
            get
            {
                // Each read builds a new Sheets wrapper around whatever the automation object
                // returns at that moment, so callers should not rely on reference equality between
                // two reads.
                return new Sheets(_Document.Sheets);
            }
        }
       /// <summary>
       /// This is the Property of Document Facade Class, Gives Access to Active Sheets in the Document.
       /// </summary>
        public Sheet ActiveSheet
        {
            // The active sheet is resolved late through dynamic binding on every read, so a
            // missing member surfaces only at run time as a binder exception.
            get { return new Sheet(_Document.ActiveSheet); }

        }
        /// <summary>
        /// This is the Method of Document Facade Class, this calls the document method to Close the Current Open Document in the hosted Application.
        /// </summary>
        /// <param name="SaveChanges"></param>
        public void Close(bool SaveChanges)
        {
            // The flag goes straight to the automation object; after this call the wrapped
            // reference still exists, but further use of this instance goes to a closed document.
            _Document.Close(SaveChanges);
        }





    }
}
