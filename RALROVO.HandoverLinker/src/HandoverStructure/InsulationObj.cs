/*
 * Carries the insulation data of one pipe run as XML attributes: thickness, temperature and
 * purpose, read from the source run through the solution. The two numbers become 0 when they are
 * missing or not numeric, and the empty constructor is there for XmlSerializer.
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
    public class InsulationObj
    {
        #region Private Constants

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion
        /// <summary>
        /// Used by XmlSerializer to create the object before it sets the properties.
        /// </summary>
        public InsulationObj()
        {
            
        }

        public InsulationObj(RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements.PipeRun pr, XmlSolution sol)
        {
            Logger.Trace("Get InsulThick info");
            // Unparsable or missing thickness and temperature become 0 and parse with a dot as
            // decimal separator. Material is never filled from the run.
            float.TryParse(pr.GetStringValue("InsulThick", sol), NumberStyles.Float, CultureInfo.InvariantCulture, out _thickness);
            Logger.Trace("Get InsulTemp info");
            float.TryParse(pr.GetStringValue("InsulTemp", sol), NumberStyles.Float, CultureInfo.InvariantCulture, out _temperature);
            Logger.Trace("Get InsulPurpose info");
            // Purpose is kept as the raw text from the run.
            _purpose = pr.GetStringValue("InsulPurpose", sol);
        }
        #region Properties
        private float _thickness;
        private string _purpose;
        /// <summary>
        /// Set only through the property, so unless a caller assigns it, the value stays null and
        /// XmlSerializer writes no Material attribute.
        /// </summary>
        private string _material;
        private float _temperature;

        [XmlAttribute] public float Thickness { get => _thickness; set => _thickness = value; }
        [XmlAttribute] public string Purpose { get => _purpose; set => _purpose = value; }

        [XmlAttribute]
        public string Material { get => _material; set => _material = value; }

        [XmlAttribute] public float Temperature { get => _temperature; set => _temperature = value; }
        #endregion
    }
}
