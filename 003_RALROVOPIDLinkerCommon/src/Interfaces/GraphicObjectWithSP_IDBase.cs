using System.Windows.Media;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.Common.Interfaces
{
    /// <summary>
    /// Keeps the stroke beside the interface that names the WPF Brush. A class of another assembly that
    /// implemented the interface itself would load WPF together with the class; one that derives from this
    /// base loads without it until its stroke is used.
    /// </summary>
    public abstract class GraphicObjectWithSP_IDBase : IGraphicObjectWithSP_ID
    {
        public abstract string this[string key] { get; set; }
        public abstract string SP_ID { get; set; }

        [XmlIgnore]
        public Brush Stroke { get; set; }

        public abstract int ZOrder { get; }
        public abstract bool ContainsKey(string key);
        public abstract float PositionX { get; set; }
        public abstract float PositionY { get; set; }
    }
}
