/*
 * Holds the project identifier, which is written as the only attribute of the handover's Project
 * element; the empty constructor is there for XmlSerializer.
 */
using System;
using System.Xml.Serialization;

namespace RALROVO.HandoverLinker.HandoverStructure
{
    [Serializable]
    public class ProjectObj
    {
        private string _projectIndentifier;
        
        public ProjectObj()
        {
            
        }
        
        public ProjectObj(string projectIndentifier)
        {
            _projectIndentifier = projectIndentifier;
        }
        
        [XmlAttribute]
        public string ProjectIndentifier { get => _projectIndentifier; set => _projectIndentifier = value; }
    }
}
