using System;
using NLog;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.Types;
using Xunit;

namespace PIDLinker.Tests
{
    public class CommonTests
    {
        [Fact]
        public void DrawingBasePathDictionary_GivesOneFolderPerGraphicType()
        {
            var map = Constants.DrawingBasePathDictionary;
            Assert.Equal(Enum.GetValues(typeof(GraphicType)).Length, map.Count);
            Assert.Equal("PIDDrawings", map[GraphicType.PID]);
            Assert.Equal("ELEDrawings", map[GraphicType.ELE]);
        }

        [Fact]
        public void PointsIsEquals_ToleratesOnlyTinyDifferences()
        {
            Assert.True(GraphicPoint.PointsIsEquals(new GraphicPoint(1f, 2f), new GraphicPoint(1.000005f, 2f)));
            Assert.False(GraphicPoint.PointsIsEquals(new GraphicPoint(1f, 2f), new GraphicPoint(1.001f, 2f)));
            Assert.False(GraphicPoint.PointsIsEquals(new GraphicPoint(1f, 2f), new GraphicPoint(1f, 2.001f)));
        }

        [Fact]
        public void ToInversePointF_MirrorsAgainstHeight()
        {
            var p = (new GraphicPoint(10f, 2f) * 2).ToInversePointF(50d);
            Assert.Equal(20f, p.X);
            Assert.Equal(46f, p.Y);
        }

        private event EventHandler Changed;
        private void OnChanged(object sender, EventArgs e) { }
        private void Other(object sender, EventArgs e) { }

        [Fact]
        public void IsSubscribed_FindsHandlerAndRejectsUnknownEvent()
        {
            Assert.False(this.IsSubscribed(nameof(Changed), (EventHandler)OnChanged));
            Changed += OnChanged;
            Assert.True(this.IsSubscribed(nameof(Changed), (EventHandler)OnChanged));
            Assert.False(this.IsSubscribed(nameof(Changed), (EventHandler)Other));
            Assert.Throws<ArgumentException>(() => this.IsSubscribed("NoSuchEvent", (EventHandler)OnChanged));
        }
    }
}
