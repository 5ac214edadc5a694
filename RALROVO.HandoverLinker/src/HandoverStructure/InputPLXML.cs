/*
 * Root of the handover document. Version, creation date, source and task are written as
 * attributes, followed by the Project element and then the pipeline elements.
 */
using System;
using System.Xml.Serialization;

namespace RALROVO.HandoverLinker.HandoverStructure
{
    [Serializable()]
    public class InputPLXML
    {
        public InputPLXML()
        {
            
        }

        public InputPLXML(string source, string task)
        {
            _source = source;
            _task = task;
            // Today's date as day, month and four-digit year joined by dashes, such as "05-03-"
            // followed by the year for day 5 of month 3.
            _date = DateTime.Today.ToString("dd-MM-yyyy");
        }
        #region Properties
        
        /// <summary>
        /// Set by the field initializer, so both constructors and deserialization start with this
        /// version unless the XML gives another.
        /// </summary>
        private string _version = "01.05";
        private string _date;
        private string _source;
        private string _task;
        private ProjectObj _project;
        
        [XmlAttribute] public string Version { get => _version; set => _version = value; }
        [XmlAttribute] public string Date { get => _date; set => _date = value; }

        [XmlAttribute] public string Source { get => _source; set => _source = value; }

        [XmlAttribute]
        public string Task { get => _task; set => _task = value; }

        /// <summary>
        /// Order places Project before Pipelines; once one element member uses Order, XmlSerializer
        /// requires it on every element member.
        /// </summary>
        [XmlElement(Order = 1)]
        public ProjectObj Project { get => _project; set => _project = value; }

        [XmlElement(Order = 3)]
        public Pipeline[] Pipelines;
        
        #endregion
    }
}
