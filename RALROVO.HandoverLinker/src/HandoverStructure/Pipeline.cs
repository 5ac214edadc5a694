/*
 * A group of pipe runs that share a fluid code and sequence number. The name, id and those two
 * values are written as attributes, and the runs as child elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RALROVO.HandoverLinker.HandoverStructure
{
    [Serializable]
    public class Pipeline
    {
        private string _name;
        private string _id;
        private string _sequenceNumber;
        private string _fluidCode;
        public PipeRun[] PipeRuns;

        [XmlAttribute]
        public string Name { get => _name; set => _name = value; }

        [XmlAttribute] public string ID { get => _id; set => _id = value; }

        [XmlAttribute]
        public string SequenceNumber { get => _sequenceNumber; set => _sequenceNumber = value; }

        [XmlAttribute]
        public string FluidCode { get => _fluidCode; set => _fluidCode = value; }

        public Pipeline()
        {
            
        }
        
        public void AddPipeRun(PipeRun pr)
        {
            // Copies the current runs into a list, appends the new run and stores a new array, so
            // each add costs time in proportion to the runs already held and insertion order is
            // kept.
            List<PipeRun> prs = PipeRuns == null ? new List<PipeRun>(1) : PipeRuns.ToList();
            prs.Add(pr);
            PipeRuns = prs.ToArray();
        }
    }
}
