/*
 * Reads every drawing object on the sheet's underlying SmartSketch sheet and sorts it by object
 * type into the GraphicList's collections, then reads the background. Lines, connectors and
 * rectangle edges go to GraphicConnectors, text boxes go to GraphicTexts, and groups and smart
 * symbols become symbols. Frames and points are skipped, and unknown types are only logged.
 * Progress is reported once per object through OnSendStatus.
 */
using System;
using System.Collections.Generic;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using SmartSketchFacade.Extensions;
using SmartSketchFacade.Objects;
using RALROVO.PIDLinker.Common.Interfaces;

namespace SmartSketchFacade
{
    public partial class SmartSketchDrawing : ISmartSketchDrawing
    {
        /// <summary>
        /// Every path shown returns true, and any exception thrown while reading an object passes
        /// to the caller.
        /// </summary>
        internal bool ReadEleDrawingInfo(GraphicList sheet)
        {
            //all other graphic in schema
            Logger.TreeTrace(@"Get all graphic elements in schema");
            dynamic eleObjects = sheet.SmartSketchSheet.DrawingObjects;

            // An empty sheet still has its background read.
            if (eleObjects.Count == 0)
            {
                ReadBackgroundInfo(sheet);
                return true;
            }

            // The count is read once and the collection is indexed from 1, so with 3 objects the
            // loop visits indices 1, 2 and 3.
            var total = eleObjects.Count;
            for (var i = 1; i <= total; i++)
            {
                // The current index and the total fill placeholders 0 and 1 of _processedMessage.
                OnSendStatus(null, string.Format(_processedMessage, i, total));
                // The dynamic Type value is cast to ObjectType, and any value that matches none of
                // the cases below goes to the default branch.
                ObjectType drawObjectType = (ObjectType)eleObjects[i].Type;
                switch (drawObjectType)
                {
                    case ObjectType.igLine2d:
                        Logger.TreeTrace($"DrawingObject {i} type is Line2d");
                        SmartSketchExt.AddToLine2DList(eleObjects[i], sheet.GraphicConnectors);
                        break;
                    case ObjectType.igRectangle2d:
                        Logger.TreeTrace($"DrawingObject {i} type is Rectangle2d");

                        // The rectangle is turned into its edge lines by an explicit conversion to
                        // List<GraphicLine>, and only a non-null, non-empty result is added.
                        if ((List<GraphicLine>)new Rectangle2d(eleObjects[i]) is List<GraphicLine> graphicLines && graphicLines.Count > 0)
                            sheet.GraphicConnectors.AddRange(graphicLines);
                        break;
                    case ObjectType.igTextBox:
                        Logger.TreeTrace($"DrawingObject {i} type is TextBox");

                        SmartSketchExt.AddToTextBoxList(eleObjects[i], sheet.GraphicTexts);
                        break;
                    case ObjectType.igSmartFrame2d:
                        Logger.TreeTrace($"DrawingObject {i} type is SmartFrame2d. Nothing to do");
                        break;
                    case ObjectType.igGroup:
                        Logger.TreeTrace($"DrawingObject {i} type is Group");
                        sheet.GraphicSymbols.Add(new GraphicSymbol(eleObjects[i], GraphicSymbolType.Group));
                        break;
                    case ObjectType.igSmartSymbol2d:
                        Logger.TreeTrace($"DrawingObject {i} type is SmartSymbol2d");
                        SmartSketchDrawingHelper.AddSmartSymbol2d(sheet, eleObjects[i]);
                        break;
                    case ObjectType.igConnector2d:
                        Logger.TreeTrace($"DrawingObject {i} type is Connector2d");
                        SmartSketchExt.AddToConnector2DList(eleObjects[i], sheet.GraphicConnectors);
                        break;
                    case ObjectType.igPoint2d:
                        Logger.TreeTrace($"DrawingObject {i} type is Point2d. Nothing to do");
                        break;
                    default:
                        var drawObjectTypeName = "Not implemented DrawingObject. Try to get its type => ";
                        try
                        {
                            // An enum value with no name gives its number as text here, and any
                            // exception falls back to "didn't find".
                            drawObjectTypeName += drawObjectType.ToString();
                        }
                        catch
                        {
                            drawObjectTypeName += "didn't find";
                        }
                        Logger.TreeDebug(drawObjectTypeName);
                        break;
                }
            }

            //read background image
            ReadBackgroundInfo(sheet);

            return true;
        }
    }
}
