/*
 * Lists vertical alignment choices, with text-relative values 0 to 6 followed by shape-relative
 * values 7 to 9.
 */
namespace RALROVO.PIDLinker.Common.Types
{
    public enum VerticalJustificationType
    {
        /// <summary>
        /// Zero, the enum's default value, selects baseline alignment.
        /// </summary>
        VerticalTextBaseline = 0,
        VerticalTextTop = 1,
        VerticalTextCap = 2,
        VerticalTextHalfAscender = 3,
        VerticalTextHalfCap = 4,
        VerticalTextCenter = 5,
        VerticalTextBottom = 6,
        VerticalShapeTop = 7,
        VerticalShapeCenter = 8,
        VerticalShapeBottom = 9
    }
}
