using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace RALROVO.PIDLinker.Common.Helpers
{
    public static class TextHelper
    {
        /// <summary>
        /// Возвращает список строк, разделённых, в соответствии с их длиной. В разрыв попадают только целые слова.
        /// </summary>
        /// <param name="text">текст</param>
        /// <param name="pixels">максимальная длина строки в пикселах</param>
        /// <param name="fontFamily">шрифт</param>
        /// <param name="emSize">размер шрифта</param>
        /// <param name="bold">жирный</param>
        /// <param name="italic">курсив</param>
        public static List<string> WrapText(string text, double pixels, string fontFamily, float emSize, bool bold,
                                            bool italic)
        {
            // CR becomes LF and repeated LFs collapse, so CRLF and blank lines give one break and
            // no empty paragraphs.
            string newText = text.Replace("\r", "\n");
            while (newText.Contains("\n\n"))
                newText = newText.Replace("\n\n", "\n");
            var lines = new List<string>();
            var line = new StringBuilder();
            foreach (var paragraph in newText.Split(new[] { "\n" }, StringSplitOptions.None))
            {
                // Splits on single spaces; consecutive spaces give empty words that add zero width
                // but an extra space.
                var words = paragraph.Split(new[] { " " }, StringSplitOptions.None);
                double width = 0;
                foreach (var word in words)
                {
                    // Invariant culture and a pixels-per-dip of 1, so widths are in
                    // device-independent units.
                    var formattedText = new FormattedText(word,
                        CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface(fontFamily),
                        emSize, Brushes.Black, 1);
                    if (bold) formattedText.SetFontWeight(FontWeights.Bold);
                    if (italic) formattedText.SetFontStyle(FontStyles.Italic);
                    // Each word is measured without its trailing space, so a drawn line can run
                    // slightly past pixels.
                    var wordPixels = formattedText.Width;
                    width += wordPixels;
                    // On overflow the current line is flushed before the word is added, so a word
                    // wider than pixels sits alone on its line; a paragraph's first word that
                    // already overflows has nothing to flush.
                    if (width > pixels && line.Length > 0)
                    {
                        lines.Add(line.ToString());
                        line.Clear();
                        width = wordPixels;
                    }

                    // Every line keeps a trailing space.
                    line.Append(word + " ");
                }

                // Paragraphs that are only whitespace add no line.
                if (!string.IsNullOrEmpty(line.ToString().Trim())) lines.Add(line.ToString());
                line.Clear();
            }

            return lines;
        }

        private static double TextHeight(string text, double pixels, string fontFamily, float emSize, bool bold,
                                         bool italic)
        {
            var formattedText = new FormattedText(text,
                CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface(fontFamily),
                emSize, Brushes.Black, 1);
            if (bold) formattedText.SetFontWeight(FontWeights.Bold);
            if (italic) formattedText.SetFontStyle(FontStyles.Italic);
            return formattedText.Height;
        }

        /// <summary>
        /// Метод для точного определения высоты одной строки
        /// </summary>
        /// <param name="fontFamily">шрифт</param>
        /// <param name="emSize">размер шрифта</param>
        /// <param name="bold">жирный</param>
        /// <param name="italic">курсив</param>
        public static double OneLineTextHeight(string fontFamily, float emSize, bool bold, bool italic)
        {
            // Measuring a single "A" gives the line height without depending on the text's
            // content.
            var formattedText = new FormattedText("A",
                                                  CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                                                  new Typeface(fontFamily),
                                                  emSize, Brushes.Black, 1);
            if (bold) formattedText.SetFontWeight(FontWeights.Bold);
            if (italic) formattedText.SetFontStyle(FontStyles.Italic);
            return formattedText.Height;
        }
    }
}
