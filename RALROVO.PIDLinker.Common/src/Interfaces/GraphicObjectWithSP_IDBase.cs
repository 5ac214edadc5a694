using System.Windows.Media;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.Common.Interfaces
{
    /// <summary>
    /// Implements the Stroke of IGraphicObjectWithSP_ID beside the interface that names the WPF Brush. A
    /// class of another assembly that implemented the interface itself would load WPF together with the
    /// class; one that derives from this base loads without it until its stroke is used. The XML attributes
    /// are those the overrides carry, as XmlSerializer wants them alike.
    /// </summary>
    public abstract class GraphicObjectWithSP_IDBase : IGraphicObjectWithSP_ID
    {
        public abstract string this[string key] { get; set; }

        [XmlAttribute]
        public abstract string SP_ID { get; set; }

        [XmlIgnore]
        public Brush Stroke { get; set; }

        [XmlIgnore]
        public abstract int ZOrder { get; }

        public abstract bool ContainsKey(string key);

        [XmlIgnore]
        public abstract float PositionX { get; set; }

        [XmlIgnore]
        public abstract float PositionY { get; set; }
    }
}
