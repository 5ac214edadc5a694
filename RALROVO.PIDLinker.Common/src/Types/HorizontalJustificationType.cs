/*
 * Lists horizontal alignment choices, split into text-relative values 0 to 2 and shape-relative
 * values 3 to 5.
 */
namespace RALROVO.PIDLinker.Common.Types
{
    public enum HorizontalJustificationType
    {
        HorizontalTextLeft = 0,
        HorizontalTextCenter = 1,
        HorizontalTextRight = 2,
        HorizontalShapeLeft = 3,
        HorizontalShapeCenter = 4,
        HorizontalShapeRight = 5
    }
}
