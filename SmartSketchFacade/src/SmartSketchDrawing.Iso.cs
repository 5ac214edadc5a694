/*
 * Walks the drawing objects of a SmartSketch sheet and sorts the ones it recognises into the
 * sheet's lists: text boxes go to GraphicTexts, groups to GraphicSymbols as Group symbols, and
 * lines to GraphicConnectors. Frames and points are skipped, and any other type is only logged.
 * Background info is read last, and both return statements give true.
 */
using System;
using RALROVO.PIDLinker.Common.Helpers;
using RALROVO.PIDLinker.Common.Interfaces;
using SmartSketchFacade.Extensions;
using SmartSketchFacade.Objects;


using RALROVO.PIDLinker.Common;


namespace SmartSketchFacade
{
    public partial class SmartSketchDrawing : ISmartSketchDrawing
    {
        #region Private Methods

        internal bool ReadIsoDrawingInfo(GraphicList sheet)
        {
            Logger.TreeTrace("Get all graphic elements in schema");
            dynamic objects = sheet.SmartSketchSheet.DrawingObjects;
            // An empty sheet still has its background read.
            if (objects.Count == 0)
            {
                ReadBackgroundInfo(sheet);
                return true;
            }

            var count = objects.Count;
            // The objects collection is indexed from 1, so the loop runs from 1 to Count
            // inclusive; with Count 3 it reads items 1, 2 and 3.
            for (var objNum = 1; objNum <= count; objNum++)
            {
                // Progress is reported with the 1-based position and the total before each object
                // is handled.
                OnSendStatus(null, string.Format(_processedMessage, objNum, count));

                // The raw Type value is cast to ObjectType; a value with no matching member still
                // casts and falls to the default case.
                var type = (ObjectType)objects[objNum].Type;
                switch (type)
                {
                    case ObjectType.igTextBox:
                        Logger.TreeTrace($"DrawingObject {objNum} type is TextBox");
                        SmartSketchExt.AddToTextBoxList(objects[objNum], sheet.GraphicTexts);
                        break;
                    case ObjectType.igSmartFrame2d:
                        Logger.TreeTrace($"DrawingObject {objNum} type is SmartFrame2d. Nothing to do");
                        break;
                    case ObjectType.igPoint2d:
                        Logger.TreeTrace($"DrawingObject {objNum} type is Point2d. Nothing to do");
                        break;
                    case ObjectType.igGroup:
                        Logger.TreeTrace($"DrawingObject {objNum} type is Group");
                        sheet.GraphicSymbols.Add(new GraphicSymbol(objects[objNum], GraphicSymbolType.Group));
                        break;
                    case ObjectType.igLine2d:
                        Logger.TreeTrace($"DrawingObject {objNum} type is Line2d");
                        SmartSketchExt.AddToLine2DList(objects[objNum], sheet.GraphicConnectors);
                        break;
                    default:
                        var message = "Not implemented DrawingObject. Try to get its type => ";
                        try
                        {
                            // For a value with no named member, ToString gives its number.
                            message += type.ToString();
                        }
                        catch
                        {
                            message += "didn't find";
                        }
                        Logger.TreeDebug(message);
                        break;
                }
            }
            // Runs once the loop is done, matching the early return for an empty sheet.
            ReadBackgroundInfo(sheet);
            return true;
        }

        #endregion
    }
}
