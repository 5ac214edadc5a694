/*
 * Translates ColorConstants values into System.Drawing colors, which the boundary and circle
 * wrappers use for their fill and line colors.
 */
using System.Drawing;

namespace SmartSketchFacade.Objects
{
    internal static class ConstantsExtensions
    {
        /// <summary>
        /// The mapping is not one-to-one: background and white both give White, and black and any
        /// unlisted value both give Black, so a Color cannot be mapped back to a single constant.
        /// </summary>
        public static Color ToSysDrawingColor(this ColorConstants cc)
        {
            switch (cc)
            {
                case ColorConstants.igBackgroundColor: return Color.White;
                case ColorConstants.igBlackColor: return Color.Black;
                case ColorConstants.igBlueColor: return Color.Blue;
                case ColorConstants.igCyanColor: return Color.Cyan;
                case ColorConstants.igDkBlueColor: return Color.DarkBlue;
                case ColorConstants.igDkCyanColor: return Color.DarkCyan;
                case ColorConstants.igDkGrayColor: return Color.DarkGray;
                case ColorConstants.igDkGreenColor: return Color.DarkGreen;
                case ColorConstants.igDkMagentaColor: return Color.DarkMagenta;
                case ColorConstants.igDkRedColor: return Color.DarkRed;
                // System.Drawing has no named dark yellow, so DarkGoldenrod is returned for this
                // constant.
                case ColorConstants.igDkYellowColor: return Color.DarkGoldenrod;
                case ColorConstants.igGreenColor: return Color.Green;
                case ColorConstants.igLtGrayColor: return Color.LightGray;
                case ColorConstants.igMagentaColor: return Color.Magenta;
                case ColorConstants.igRedColor: return Color.Red;
                case ColorConstants.igWhiteColor: return Color.White;
                case ColorConstants.igYellowColor: return Color.Yellow;
                // Every value not listed above, including numeric values with no named constant,
                // comes out as Black.
                default:
                    return Color.Black;
            }
        }
    }

   
}
