/*
 * A drawing element whose named values (width, color, position, z-order) live as strings in one
 * Attributes dictionary, with typed properties that parse on read and format on write. A missing
 * key reads as a default (0, black) instead of failing, while text that does not parse throws.
 * Stroke thickness, stroke brush and SP_ID are plain properties outside that dictionary. The shape
 * classes in this namespace derive from it and so share this store.
 */
using RALROVO.PIDLinker.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using System.Xml.Serialization;
using Color = System.Drawing.Color;
using ColorTranslator = System.Drawing.ColorTranslator;

namespace RALROVO.PIDLinker.Common.GraphicElements
{
    [Serializable]
    [XmlRoot("GeometryStyle")]
    public class GeometryStyle : IGraphicObjectWithSP_ID
    {
        /// <summary>
        /// Backing store for every typed property below; each is read from and written to this
        /// dictionary under its own key.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        #region Indexer
        /// <summary>
        /// Reading a key that is absent throws KeyNotFoundException; writing adds or overwrites.
        /// </summary>
        [XmlIgnore]
        public string this[string key]
        {
            get => Attributes[key];
            set => Attributes[key] = value;
        }

        /// <summary>
        /// Kept under "Width" as invariant text, for example 2.5 is stored as "2.5" whatever the
        /// current culture.
        /// </summary>
        [XmlAttribute]
        public double Width
        {
            get
            {
                if (!ContainsKey("Width")) return 0.0;
                // A stored value that is not a number throws FormatException here.
                return double.Parse(this["Width"], CultureInfo.InvariantCulture);
            }
            set
            {
                if (ContainsKey("Width"))
                    this["Width"] = value.ToString(CultureInfo.InvariantCulture);
                else
                    Add("Width", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Kept under "Color" as HTML text via ColorTranslator; a known color may be written as its
        /// name and others as "#RRGGBB", FromHtml reads both, and the alpha channel is not kept.
        /// </summary>
        public Color Color
        {
            get
            {
                if (!ContainsKey("Color")) return Color.Black;
                return ColorTranslator.FromHtml(this["Color"]);
            }
            set
            {
                var colorHtmlString = ColorTranslator.ToHtml(value);

                if (ContainsKey("Color"))
                    this["Color"] = colorHtmlString;
                else
                    Add("Color", colorHtmlString);
            }
        }

        /// <summary>
        /// Stored under the key "X", not "PositionX"; PositionY likewise uses "Y".
        /// </summary>
        [XmlAttribute]
        public float PositionX
        {
            get
            {
                if (!ContainsKey("X")) return 0f;
                return float.Parse(this["X"], CultureInfo.InvariantCulture);
            }
            set
            {
                if (ContainsKey("X"))
                    this["X"] = value.ToString(CultureInfo.InvariantCulture);
                else
                    Add("X", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        [XmlAttribute]
        public float PositionY
        {
            get
            {
                if (!ContainsKey("Y")) return 0f;
                return float.Parse(this["Y"], CultureInfo.InvariantCulture);
            }
            set
            {
                if (ContainsKey("Y"))
                    this["Y"] = value.ToString(CultureInfo.InvariantCulture);
                else
                    Add("Y", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Unlike the other properties, ZOrder parses and formats with the current culture.
        /// </summary>
        [XmlAttribute]
        public int ZOrder
        {
            get
            {
                if (!ContainsKey("ZOrder")) return 0;
                return int.Parse(this["ZOrder"]);
            }
            set
            {
                if (ContainsKey("ZOrder"))
                    this["ZOrder"] = value.ToString();
                else
                    Add("ZOrder", value.ToString());
            }
        }
        #endregion
        [XmlIgnore]
        public string SP_ID { get; set; }

        /// <summary>
        /// Defaults to 1.0 and black; these two and SP_ID are not kept in Attributes.
        /// </summary>
        public double StrokeThickness { get; set; } = 1.0;

        [XmlIgnore]
        public Brush Stroke { get; set; } = Brushes.Black;

        public bool ContainsKey(string key) => Attributes.ContainsKey(key);

        /// <summary>
        /// Overwrites an existing key instead of throwing, so it behaves like the indexer setter.
        /// </summary>
        public void Add(string key, string value)
        {
            if (Attributes.ContainsKey(key))
                Attributes[key] = value;
            else
                Attributes.Add(key, value);
        }
        #region IGraphicObjectWithSP_ID

        /// <summary>
        /// Builds a new instance with the three values; InitIGraphicObjectWithSP_ID below sets the
        /// same three on an existing one.
        /// </summary>
        internal static IGraphicObjectWithSP_ID CreateGeometryStyle(string spid,
            double strokeThickness, Brush stroke)
        {
            return new GeometryStyle { SP_ID = spid, StrokeThickness = strokeThickness, Stroke = stroke };
        }

        public void InitIGraphicObjectWithSP_ID(string spid, double strokeThickness, Brush stroke)
        {
            this.SP_ID=spid;
            this.StrokeThickness=strokeThickness;
            this.Stroke=stroke;
        }
        #endregion
    }
}
