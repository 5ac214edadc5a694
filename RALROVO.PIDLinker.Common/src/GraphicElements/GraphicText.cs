using RALROVO.PIDLinker.Common.Types;
using System.Drawing;

namespace RALROVO.PIDLinker.Common.GraphicElements
{
    /// <summary>
    /// Plain data holder; Visible and Border default to false until set.
    /// </summary>
    public class GraphicText : GeometryStyle
    {
        public double Angle { get; set; }
        public bool Visible { get; set; }

        // Мировые координаты текста
        public double XCenter { get; set; }
        public double YCenter { get; set; }
        public double Xmin { get; set; }
        public double Ymin { get; set; }
        public double Xmax { get; set; }
        public double Ymax { get; set; }

        public string Text { get; set; }
        public string FontName { get; set; }
        /// <summary>
        /// Высота первой и последующей строки в миллиметрах
        /// </summary>
        public double TextSize { get; set; }

        public TextSizeType TextSizeType { get; set; }
        public bool Underline { get; set; }
        public bool Italic { get; set; }
        public bool Bold { get; set; }
        public bool WidthLock { get; set; }

        public bool Border { get; set; } // Если true, то обрамлять текст
        public Color BorderLineColor { get; set; }
        public double BorderLineWidth { get; set; }

        public TextBorderType BorderType { get; set; } // Прямоугольник/Круг
        /// <summary>
        /// BorderHeight and BorderWidth give the inner size of the border.
        /// </summary>
        public double BorderHeight { get; set; } // Габарит прямоугольника (на данный момент имеет смысл лишь внутренний размер)
        public double BorderWidth { get; set; } // Габарит прямоугольника (на данный момент имеет смысл лишь внутренний размер)

        public VerticalJustificationType VerticalJustification { get; set; }
        public HorizontalJustificationType HorizontalJustification { get; set; }
    }
}
