/*
 * Compares and copies WPF TextBlock labels. Two labels match only when both Tags implement
 * IGraphicObjectWithSP_ID and the tag positions, text, font family source and font size agree,
 * with numbers compared within EPSILON.
 */
using RALROVO.PIDLinker.Common.Interfaces;
using System;
using System.Windows.Controls;

namespace RALROVO.PIDLinker.BaseCore.Extensions
{
    public static class TextBlockExtensions
    {
        /// <summary>
        /// A difference exactly equal to EPSILON still counts as a match, because the checks below
        /// use a strict greater-than.
        /// </summary>
        private static float EPSILON = 0.0001f; // 您可以根据需要调整这个值  

        public static bool IsTextBlockTheSame(this TextBlock text1, TextBlock text2)
        {
            // If either Tag lacks the interface, the result is false, so two untagged labels never
            // match, even when their text and fonts are identical.
            if (!(text1.Tag is IGraphicObjectWithSP_ID text1Tag))
            {
                return false;
            }

            if (!(text2.Tag is IGraphicObjectWithSP_ID text2Tag))
            {
                return false;
            }

            //比较几个属性：
            if (
                Math.Abs(text1Tag.PositionX - text2Tag.PositionX) > EPSILON ||
                Math.Abs(text1Tag.PositionY - text2Tag.PositionY) > EPSILON ||
                text1.Text != text2.Text ||
                text1.FontFamily.Source != text2.FontFamily.Source ||
                Math.Abs(text1.FontSize - text2.FontSize) > EPSILON)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Shallow copy: font family, foreground, layout and render transforms and Tag are shared with the
        /// source, so changing the tag through one label changes it for both.
        /// </summary>
        public static TextBlock Clone(this TextBlock text)
        {
            // Properties not listed here, such as FontWeight or Margin, keep TextBlock defaults
            // instead of the source's values.
            return new TextBlock
            {
                Text = text.Text,
                FontFamily = text.FontFamily,
                FontSize = text.FontSize,
                Foreground = text.Foreground,
                FontStyle = text.FontStyle,
                LayoutTransform = text.LayoutTransform,
                RenderTransform = text.RenderTransform,
                Tag = text.Tag
            };
        }
    }
}
