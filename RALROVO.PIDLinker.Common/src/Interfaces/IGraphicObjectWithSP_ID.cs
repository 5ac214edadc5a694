/*
 * Contract that GeometryStyle implements: keyed string attributes, an SP_ID, a stroke brush, a
 * read-only z-order and a position.
 */
using System.Windows.Media;

namespace RALROVO.PIDLinker.Common.Interfaces
{
    public interface IGraphicObjectWithSP_ID
    {
        string this[string key] { get; set; }
        string SP_ID { get; set; }
        Brush Stroke { get; set; }
        int ZOrder { get; }

        bool ContainsKey(string key);

        float PositionX { get; set; }
        float PositionY { get; set; }
    }
}
