/*
 * Checks that ToSysDrawingColor turns ColorConstants values into System.Drawing colours, with the
 * background constant becoming white.
 */
using System.Drawing;
using SmartSketchFacade.Objects;
using Xunit;

namespace PIDLinker.Tests
{
    public class SmartSketchFacadeTests
    {
        [Fact]
        public void ToSysDrawingColor_MapsBackgroundToWhiteAndUnknownToBlack()
        {
            Assert.Equal(Color.White, ColorConstants.igBackgroundColor.ToSysDrawingColor());
            Assert.Equal(Color.Red, ColorConstants.igRedColor.ToSysDrawingColor());
            // An arbitrary cast value, treated as unknown, must come back black.
            Assert.Equal(Color.Black, ((ColorConstants)0x123456).ToSysDrawingColor());
        }
    }
}
