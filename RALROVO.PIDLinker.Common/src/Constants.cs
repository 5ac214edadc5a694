/*
 * Shared lookup tables and numeric constants: a folder name for each drawing type built from the
 * GraphicType enum on first use, a file extension per drawing type, text size factors, font and
 * layer name lists, and tolerances. All members are static and every list and dictionary is a
 * single shared instance, so an entry changed by one caller is seen by all.
 */
using RALROVO.PIDLinker.Common.Types;
using System;
using System.Collections.Generic;

namespace RALROVO.PIDLinker.Common
{
    public static class Constants
    {
        private static Dictionary<GraphicType, string> _drawingBasePathDictionary;

        /// <summary>
        /// "PID" => @"PIDDrawings"
        /// "ISO" => @"ISODrawings"
        /// "SPI" => @"SPIDrawings"
        /// "ELE" => @"ELEDrawings"
        /// </summary>
        public static Dictionary<GraphicType, string> DrawingBasePathDictionary
        {
            get
            {
                // The table is built on first read only, one entry per GraphicType member, named
                // from the enum member's ToString plus "Drawings"; renaming a member of
                // GraphicType therefore changes its folder name.
                if (_drawingBasePathDictionary == null)
                {
                    // The capacity is set to the enum's member count, four for the members shown,
                    // so the table never grows.
                    _drawingBasePathDictionary = new Dictionary<GraphicType, string>(Enum.GetValues(typeof(GraphicType)).Length);
                    foreach (GraphicType type in Enum.GetValues(typeof(GraphicType)))
                        _drawingBasePathDictionary.Add(type, type.ToString() + "Drawings");
                }

                return _drawingBasePathDictionary;
            }
        }

        /// <summary>
        /// Only four text size types have a factor; reading any other through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<TextSizeType, float> TextSizeMultiple = new Dictionary<TextSizeType, float>
        {
            {TextSizeType.igTextSizeTypeCap, 1.4f },
            {TextSizeType.igTextSizeTypeAscender, 1.1f },
            {TextSizeType.igTextSizeTypeTile, 0.9f },
            {TextSizeType.igTextSizeTypePoints, 1.1f }
        };

        public static readonly double TextBlockWidthMultiple = 1.0;

        public static readonly List<string> IgnoredFontFamilyList = new List<string> { "Symap" };

        public static readonly List<string> InvisibleLineLayerList = new List<string> { "HiddenObjects" };

        /// <summary>
        /// GraphicPoint uses its own 0.00001f, GraphicLine 0.001f and MathHelper 0.0001f, so
        /// changing this value does not change their comparisons.
        /// </summary>
        public static readonly double Tolerance = 0.00001;
        public static readonly double CanvasMarginPercent = 0.05;

        /// <summary>
        /// Extensions carry no leading dot, and each of the four GraphicType members has an entry,
        /// so a lookup by drawing type does not miss.
        /// </summary>
        public static readonly Dictionary<GraphicType, string> DrawingExtensionsDictionary = new Dictionary<GraphicType, string>
        {
            {GraphicType.ISO, "sha" },
            {GraphicType.PID, "pid" },
            {GraphicType.SPI, "sma" },
            {GraphicType.ELE, "spe" },
        };

        public static readonly List<string> CorrectLayerList = new List<string>
        {
            "Default", "SldLayer", "0", "Labels", "DIMLINES", "ISOTEXT", "PIPE", "FITTINGS", "WELDS"
        };
    }
}
