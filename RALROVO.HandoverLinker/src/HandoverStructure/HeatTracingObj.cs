/*
 * Carries the heat-tracing values of one pipe run as XML attributes of the handover output. The
 * constructor reads the medium temperature, the requirement and the medium from the source run by
 * property name through the solution. The empty constructor lets XmlSerializer create the object
 * when reading XML back.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using NLog;

namespace RALROVO.HandoverLinker.HandoverStructure
{
    [Serializable]
    public class HeatTracingObj
    {
        #region Private Constants

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion

        /// <summary>
        /// XmlSerializer creates instances through a public parameterless constructor and then
        /// fills the properties.
        /// </summary>
        public HeatTracingObj()
        {
            
        }

        public HeatTracingObj(RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements.PipeRun pr, XmlSolution sol)
        {
            Logger.Trace("Get HTraceMediumTemp info");
            // A missing or unparsable temperature leaves 0, so 0 in the output cannot be told
            // apart from an empty value. Parsing takes a dot as decimal separator.
            float.TryParse(pr.GetStringValue("HTraceMediumTemp", sol), NumberStyles.Float, CultureInfo.InvariantCulture, out _temperature);
            Logger.Trace("Get HTraceReqmt info");
            // Requirement and medium are copied as text without checks, so they hold whatever the
            // run returns for these names.
            _requirement = pr.GetStringValue("HTraceReqmt", sol);
            Logger.Trace("Get HTraceMedium info");
            _medium = pr.GetStringValue("HTraceMedium", sol);
        }
        
        #region Properties
        
        private float _temperature;
        private string _requirement;
        private string _medium;

        [XmlAttribute]
        public float Temperature { get => _temperature; set => _temperature = value; }
        [XmlAttribute]
        public string Requirement { get => _requirement; set => _requirement = value; }
        [XmlAttribute]
        public string Medium { get => _medium; set => _medium = value; }
        
        #endregion
    }
}
