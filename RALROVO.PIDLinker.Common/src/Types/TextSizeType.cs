/*
 * Lists text size units numbered 11 to 14, so the enum's default value 0 matches no member.
 */
namespace RALROVO.PIDLinker.Common.Types
{
    public enum TextSizeType
    {
        igTextSizeTypeTile = 11,
        igTextSizeTypeAscender = 12,
        igTextSizeTypeCap = 13,
        igTextSizeTypePoints = 14
    }
}
