/*
 * Sorts the drawing objects of one SmartSketch sheet into the lists held by its GraphicList. Each
 * object is sent by its type: connectors go to GraphicConnectors, text boxes to GraphicTexts and
 * groups to GraphicSymbols, while smart symbols are handed to a helper. Points and frames are
 * skipped and any other type is only logged. A status message is raised for each object, and the
 * background is read last.
 */
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;
using RALROVO.PIDLinker.Common.Interfaces;
using NLog;
using SmartSketchFacade.Extensions;
using SmartSketchFacade.Objects;
using System;

namespace SmartSketchFacade
{
    public partial class SmartSketchDrawing: ISmartSketchDrawing
    {
        /// <summary>
        /// Passing typeof(LoggerExtended) makes NLog create the logger as that type, which is what
        /// lets the cast succeed; the instance is shared across the whole partial class.
        /// </summary>
        private static readonly LoggerExtended Logger = (LoggerExtended)LogManager.GetCurrentClassLogger(typeof(LoggerExtended));

        /// <summary>
        /// Both paths return true, so callers get no failure result here; exceptions thrown by the
        /// drawing object model reach the caller.
        /// </summary>
        internal bool ReadSpiDrawingInfo(GraphicList sheet)
        {
            Logger.TreeTrace("Get all graphic elements in schema");
            var drawingObjects = sheet.SmartSketchSheet.DrawingObjects;
            // An empty sheet reports no progress but still has its background read.
            if (drawingObjects.Count == 0)
            {
                ReadBackgroundInfo(sheet);
                return true;
            }

            var drawingObjectsLength = drawingObjects.Count;

            // Iterate all objects to get their types
            for (var j = 1; j <= drawingObjectsLength; j++)
            {
                // The sender is null; with j = 2 of 5, _processedMessage is formatted with 2 and
                // 5.
                OnSendStatus(null, string.Format(_processedMessage, j, drawingObjectsLength));

                // The raw Type value is cast straight to the enum, so values with no matching case
                // fall through to default.
                var currentType = (ObjectType)drawingObjects[j].Type;
                switch (currentType)
                {
                    case ObjectType.igPoint2d:
                        {
                            Logger.TreeTrace($"DrawingObject {j} type is Point2d. Nothing to do");
                            break;
                        }
                    case ObjectType.igConnector2d:
                        {
                            Logger.TreeTrace($"DrawingObject {j} type is Connector2d");
                            SmartSketchExt.AddToConnector2DList(drawingObjects[j], sheet.GraphicConnectors);
                            break;
                        }
                    case ObjectType.igTextBox:
                        {
                            Logger.TreeTrace($"DrawingObject {j} type is TextBox");
                            SmartSketchExt.AddToTextBoxList(drawingObjects[j], sheet.GraphicTexts);
                            break;
                        }
                    case ObjectType.igSmartSymbol2d:
                        {
                            Logger.TreeTrace($"DrawingObject {j} type is SmartSymbol2d");
                            // The helper gets the whole sheet rather than one list, so it picks
                            // the target collection itself.
                            SmartSketchDrawingHelper.AddSmartSymbol2d(sheet, drawingObjects[j]);
                            break;
                        }
                    case ObjectType.igGroup:
                        {
                            Logger.TreeTrace($"DrawingObject {j} type is Group");                                
                            // The group is stored whole as one symbol; its members are not
                            // unpacked here.
                            sheet.GraphicSymbols.Add(new GraphicSymbol(drawingObjects[j], GraphicSymbolType.Group));                                
                            break;
                        }
                    case ObjectType.igSmartFrame2d:
                        {
                            Logger.TreeTrace($"DrawingObject {j} type is SmartFrame2d. Nothing to do");
                            break;
                        }
                    default:
                        string typeDescription = "Not implemented DrawingObject. Try to get its type => ";
                        // If turning the type into text throws, the message ends with "didn't
                        // find" instead, so logging never stops the loop.
                        try
                        {
                            typeDescription += currentType.ToString();
                        }
                        catch
                        {
                            typeDescription += "didn't find";
                        }
                        Logger.TreeDebug(typeDescription);
                        break;
                }
            }

            // The background is read only after every object has been sorted.
            ReadBackgroundInfo(sheet);
            return true;
        }
    }
}
