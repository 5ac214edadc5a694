/*
 * Handover view of one pipe run. The constructor copies the run's id and reads its material class,
 * nominal diameter, flow direction, tag sequence number, fluid code and item tag from the source
 * run. It then builds the insulation, heat-tracing and process-data children from the same run.
 * Sequence number and fluid code are kept out of the XML; the handover builder uses them to group
 * runs into pipelines, which carry those two values instead. Both getters can fall back to a
 * parent pipeline's value.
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
    public class PipeRun
    {
        #region Private Constants

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion
        public PipeRun()
        {
        }

        public PipeRun(RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements.PipeRun pr, XmlSolution sol)
        {
            _id = pr.SP_ID;
            Logger.Trace("Get PipingMaterialsClass info");
            _pmc = pr.GetStringValue("PipingMaterialsClass", sol);
            Logger.Trace("Get NominalDiameter info");
            string npd = pr.GetStringValue("NominalDiameter", sol);
            // Only a value that contains a space is split: "50 mm" gives NPD 50 and unit "mm",
            // while a bare "50" leaves NPD 0 and no unit.
            if (npd.Contains(" "))
            {
                Logger.Trace("NominalDiameter contains value and UoM. Split value and UoM");
                string[] npdInfo = npd.Split(' ');
                // The number is read with a dot as decimal separator; a first part that is no
                // number, such as "1/2", leaves NPD 0 like a value without a unit.
                double.TryParse(npdInfo[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _npd);
                // The unit is the text after the first space, up to the next space if there is
                // one.
                _npdUnit = npdInfo[1];
            }

            Logger.Trace("Get FlowDirection info");
            _flowDirection = pr.GetStringValue("FlowDirection", sol);
            Logger.Trace("Get TagSequenceNo info");
            _sequenceNumber = pr.GetStringValue("TagSequenceNo", sol);
            Logger.Trace("Get OperFluidCode info");
            _fluidCode = pr.GetStringValue("OperFluidCode", sol);
            Logger.Trace("Get ItemTag info");
            _name = pr.GetStringValue("ItemTag", sol);
            

            // All three children read from the same source run, so every pipe run in the output
            // gets its own Insulation, HeatTracing and ProcessData element.
            Insulation = new InsulationObj(pr, sol);
            HeatTracing = new HeatTracingObj(pr, sol);
            ProcessData = new ProcessDataObj(pr, sol);
        }
        #region Properties

        
        /// <summary>
        /// These are public fields, so XmlSerializer writes them as child elements named after the
        /// fields.
        /// </summary>
        public InsulationObj Insulation;
        public HeatTracingObj HeatTracing;
        public ProcessDataObj ProcessData;

        private Pipeline _parentPipeline = null;
        private string _name;
        private string _id;
        private string _pmc;
        private string _sequenceNumber;

        private string _fluidCode;
        private double _npd;
        private string _npdUnit;
        private string _flowDirection;
        
        /// <summary>
        /// Kept out of the XML so that serializing a run does not lead back into its pipeline and
        /// that pipeline's run list.
        /// </summary>
        [XmlIgnore]
        public Pipeline ParentPipeline { get => _parentPipeline;
            set => _parentPipeline = value; }
        
        [XmlAttribute]
        public string Name { get => _name; set => _name = value; }
        [XmlAttribute]
        public string ID { get => _id; set => _id = value; }
        [XmlAttribute]
        public string PMC { get => _pmc; set => _pmc = value; }
        
        [XmlIgnore]
        public string SequenceNumber 
        { 
            get
            {
                // Falls back to the parent pipeline's value and caches it; since nothing assigns
                // the parent, the run's own value is what is used for grouping.
                if (string.IsNullOrEmpty(_sequenceNumber) && _parentPipeline != null)
                    _sequenceNumber = _parentPipeline.SequenceNumber;
                return _sequenceNumber;
            }
            set => _sequenceNumber = value; 
        }

        [XmlIgnore]
        public string FluidCode
        {
            get
            {
                // Works like SequenceNumber: an empty fluid code takes the parent pipeline's value
                // once and keeps it.
                if (string.IsNullOrEmpty(_fluidCode) && _parentPipeline != null)
                    _fluidCode = _parentPipeline.FluidCode;
                return _fluidCode;
            }
            set => _fluidCode = value;
        }

        [XmlAttribute] public double NPD { get => _npd; set => _npd = value; }

        [XmlAttribute]
        public string NPDUnit { get => _npdUnit; set => _npdUnit = value; }

        [XmlAttribute] public string FlowDirection { get => _flowDirection; set => _flowDirection = value; }

        #endregion
    }
}
