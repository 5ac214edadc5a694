/*
 * Carries the maximum operating and design pressure and temperature of one pipe run as four float
 * XML attributes. The constructor reads each value by property name from the source run through
 * the solution, and the empty constructor is there for XmlSerializer.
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
    public class ProcessDataObj
    {
        #region Private Constants

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion
        public ProcessDataObj()
        {
            
        }

        public ProcessDataObj(RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements.PipeRun pr, XmlSolution sol)
        {
            Logger.Trace("Get SP_JOperMaxPress info");
            // Each missing or unparsable value becomes 0; parsing takes a dot as decimal separator,
            // whatever the machine settings. No units are carried.
            float.TryParse(pr.GetStringValue("SP_JOperMaxPress", sol), NumberStyles.Float, CultureInfo.InvariantCulture, out _operatingMaxPressure);
            Logger.Trace("Get SP_JOperMaxTemp info");
            float.TryParse(pr.GetStringValue("SP_JOperMaxTemp", sol), NumberStyles.Float, CultureInfo.InvariantCulture, out _operatingMaxTemperature);
            Logger.Trace("Get SP_JDesignMaxPress info");
            float.TryParse(pr.GetStringValue("SP_JDesignMaxPress", sol), NumberStyles.Float, CultureInfo.InvariantCulture, out _designMaxPressure);
            Logger.Trace("Get SP_JDesignMaxTemp info");
            float.TryParse(pr.GetStringValue("SP_JDesignMaxTemp", sol), NumberStyles.Float, CultureInfo.InvariantCulture, out _designMaxTemperature);
        }
        
        #region Properties
        
        private float _operatingMaxPressure;
        private float _operatingMaxTemperature;
        private float _designMaxPressure;
        private float _designMaxTemperature;

        /// <summary>
        /// XmlSerializer writes float attributes even when they are 0, so every ProcessData element
        /// carries all four values.
        /// </summary>
        [XmlAttribute]
        public float OperatingMaxPressure { get => _operatingMaxPressure; set => _operatingMaxPressure = value; }

        [XmlAttribute] public float OperatingMaxTemperature { get => _operatingMaxTemperature; set => _operatingMaxTemperature = value; }

        [XmlAttribute]
        public float DesignMaxPressure
        {
            get => _designMaxPressure;
            set => _designMaxPressure = value;
        }

        [XmlAttribute] public float DesignMaxTemperature { get => _designMaxTemperature; set => _designMaxTemperature = value; }

        #endregion
    }
}
