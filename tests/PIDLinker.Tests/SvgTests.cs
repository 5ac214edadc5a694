/*
 * Writes a two-sheet SVG drawing to a temporary file for each test and checks how SvgFacade reads
 * it. The tests cover the sheet count, the ModelIDs listed once each in order of first appearance,
 * and the error raised when nothing has been read.
 */
using System;
using System.IO;
using SVGCore;
using Xunit;

namespace PIDLinker.Tests
{
    public class SvgTests : IDisposable
    {
        // Two sheets in the layout SvgFacade.WriteSvgFromDrawing writes; id 11 stands on both.
        private const string Drawing =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<!DOCTYPE svg PUBLIC \"-//W3C//DTD SVG 1.1//EN\" \"http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd\">\n" +
            "<svg version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" DrawingType=\"PID\">\n" +
            " <g SheetWidth=\"841\" SheetHeight=\"594\" SheetName=\"Sheet1\">\n" +
            "  <g ModelID=\"11\" DrawingID=\"R1\"><path d=\"M10 20 L30 40\" stroke=\"#000000\" stroke-width=\"0.5\" fill=\"none\" /></g>\n" +
            "  <g ModelID=\"12\"><path Circle=\"true\" d=\"M0 5 A5 5 0 0 1 10 5 A5 5 0 0 1 0 5\" /></g>\n" +
            "  <g><text x=\"5\" y=\"6\" font-size=\"2.5\">TAG-1</text></g>\n" +
            " </g>\n" +
            " <g SheetWidth=\"420\" SheetHeight=\"297\" SheetName=\"Sheet2\">\n" +
            "  <g ModelID=\"13\"><path d=\"M1 1 L2 2\" /></g>\n" +
            "  <g ModelID=\"11\"><path d=\"M3 3 L4 4\" /></g>\n" +
            " </g>\n" +
            "</svg>\n";

        /// <summary>
        /// A fresh GUID name for each test instance keeps repeated or parallel runs from sharing a
        /// file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svg");

        public SvgTests()
        {
            File.WriteAllText(_file, Drawing);
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, removing the file that the test's constructor
            // wrote.
            File.Delete(_file);
        }

        [Fact]
        public void ReadSvg_CountsSheetsAndListsEachModelIdOnceInOrder()
        {
            var facade = new SvgFacade(_file);
            // Expects one entry for each sheet group, here Sheet1 and Sheet2.
            Assert.Equal(2, facade.GetWPFListCount());
            // 11 stands on both sheets but is listed once, and the text group without a ModelID
            // adds nothing.
            Assert.Equal(new[] { "11", "12", "13" }, facade.GetElementsId());
        }

        [Fact]
        public void GetElementsId_BeforeReadThrows()
        {
            // The parameterless constructor reads no file, so the query fails with a plain
            // Exception, which Assert.Throws matches exactly rather than by subclass.
            var ex = Assert.Throws<Exception>(() => new SvgFacade().GetElementsId());
            Assert.Equal("SVG document not opened", ex.Message);
        }
    }
}
