/*
 * Turns one dynamic text object from a drawing into a GraphicText record and appends it to a list
 * the caller supplies. Position, bounding range and text size come back through ref-parameter
 * calls on the dynamic object. Border and justification data are copied only when the object
 * reports a border. Objects whose font is on the ignored list, or whose font cannot be read, are
 * skipped and nothing is added.
 */
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Types;
using SmartSketchFacade.Objects;
using System.Drawing;
using System.Collections.Generic;


namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        internal static void AddToTextBoxList(dynamic textObj, List<GraphicText> coll, float textSizeMultiple = 1)
        {
            // Sets the shared static logger level from the class field before any work.
            Logger.LogLevel = _logLevel;

            // Any exception while reading the font or checking the list returns quietly instead of
            // propagating, so that object simply gets no entry.
            try
            {
                if (Constants.IgnoredFontFamilyList.Contains(textObj.Edit.Font))
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            // Zero defaults stay in place if a ref call leaves a value unset.
            double x = 0;
            double y = 0;
            double z = 0;
            double xMin = 0;
            double yMin = 0;
            double xMax = 0;
            double yMax = 0;
            textObj.GetOrigin(ref x, ref y, ref z);
            textObj.Range(ref xMin, ref yMin, ref xMax, ref yMax);
            double textSize = 0;
            int iTextSizeType = 0;
            textObj.Edit.GetTextSize(ref textSize, ref iTextSizeType);
            Color sysDrawingColor = ((ColorConstants)textObj.Style.CharStyle.Color).ToSysDrawingColor();
            string fontName = textObj.Edit.Font;
            bool underLine = textObj.Edit.UnderLine;
            bool italic = textObj.Edit.Italic;
            bool bold = textObj.Edit.Bold;
            // The size is scaled: a size of 10 with a multiplier of 1.5 stores 15. WidthLock is
            // true only when the raw value converts to 1.
            GraphicText graphicText = new GraphicText()
            {
                Angle = textObj.RotationAngle,
                Visible = textObj.Visible,
                ZOrder = textObj.ZOrder,
                XCenter = x,
                YCenter = y,
                Xmin = xMin,
                Ymin = yMin,
                Xmax = xMax,
                Ymax = yMax,
                Text = textObj.Text,
                Color = sysDrawingColor,
                FontName = fontName,
                TextSize = textSize * textSizeMultiple,
                TextSizeType = (TextSizeType)iTextSizeType,
                Underline = underLine,
                Italic = italic,
                Bold = bold,
                Width = textObj.Width,
                WidthLock = (int)textObj.WidthLock == 1
            };
            // Without a border, the border and justification fields keep their defaults.
            if (textObj.Border)
            {
                graphicText.Border = textObj.Border;
                graphicText.BorderLineColor = ((ColorConstants)textObj.BorderLineColor).ToSysDrawingColor();
                graphicText.BorderLineWidth = textObj.BorderLineWidth;
                graphicText.BorderType = (TextBorderType)(int)textObj.BorderType;
                graphicText.BorderHeight = textObj.Height;
                graphicText.BorderWidth = textObj.Width;
                graphicText.VerticalJustification = (VerticalJustificationType)(int)textObj.VerticalJustification;
                graphicText.HorizontalJustification = (HorizontalJustificationType)(int)textObj.HorizontalJustification;
            }
            // There is no duplicate check, so adding the same object twice gives two entries.
            coll.Add(graphicText);
        }
	}
}
