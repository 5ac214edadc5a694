/*
 * Lists the border shapes that can surround text, numbered without gaps from 0 to 24.
 */
namespace RALROVO.PIDLinker.Common.Types
{
    /// <summary>
    /// Every member has an explicit value, so reordering the list leaves each integer-to-member
    /// mapping unchanged.
    /// </summary>
    public enum TextBorderType
    {
        /// <summary>
        /// Zero is the default for an uninitialized field of this enum, so such a field means no
        /// border.
        /// </summary>
        TextBorderNone = 0,
        TextBorderRectangle = 1,
        TextBorderCapsule = 2,
        TextBorderFlatHexagon = 3,
        TextBorderFlatOctagon = 4,
        TextBorderRoundedRectangle = 5,
        TextBorderUnderline = 6,
        TextBorderOverline = 7,
        TextBorderEllipseVariableAspect = 8,
        TextBorderEllipseFixedAspect = 9,
        TextBorderLeftFlag = 10,
        TextBorderRightFlag = 11,
        TextBorderRoundedSquare = 12,
        TextBorderCircle = 13,
        TextBorderUpTriangle = 14,
        TextBorderDownTriangle = 15,
        TextBorderPentagon = 16,
        TextBorderHexagon = 17,
        TextBorderHexagon90 = 18,
        TextBorderOctagon = 19,
        TextBorderDiamond = 20,
        TextBorderSquare = 21,
        TextBorderCloud = 22,
        TextBorderLeftOffPage = 23,
        TextBorderRightOffPage = 24
    }
}
