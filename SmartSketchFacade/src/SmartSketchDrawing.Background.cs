/*
 * Reads the drawing objects on a sheet's background and adds groups, 2D lines and text boxes to
 * the sheet's symbol, connector and text lists. Points and smart frames are skipped, and any other
 * type is only logged.
 */
using System;
using System.Linq;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.Helpers;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Interfaces;
using SmartSketchFacade.Extensions;
using Objects = SmartSketchFacade.Objects;

namespace SmartSketchFacade
{
    public partial class SmartSketchDrawing : ISmartSketchDrawing
    {
        // Private Methods
        private void ReadBackgroundInfo(GraphicList sheet)
        {
            // The background is dynamic, so its members are looked up at run time. A missing
            // member fails only when it is used.
            dynamic background = sheet.SmartSketchSheet.Background;

            // With no background, the sheet's lists stay as they are.
            if (background == null)
                return;

            // Get all graphic elements
            Logger.TreeTrace("Get all graphic elements in background");
            dynamic drawingObjects = background.DrawingObjects;
            if (drawingObjects.Count == 0)
                return;

            // The loop runs from 1 up to and including the count. For example, 3 objects are
            // visited as indices 1, 2 and 3.
            int count = drawingObjects.Count;
            for (int i = 1; i <= count; i++)
            {
                OnSendStatus(null, string.Format("Read info from background graphic symbol: {0} / {1}", i, count));

                // The raw Type value is cast to ObjectType. A value that matches no case goes to
                // the default branch.
                switch ((Objects.ObjectType)drawingObjects[i].Type)
                {
                    case Objects.ObjectType.igGroup:
                        Logger.TreeTrace(string.Format("DrawingObject {0} type is Group", i));
                        // A group is stored whole as one Group symbol, not split into its parts.
                        sheet.GraphicSymbols.Add(new GraphicSymbol(drawingObjects[i], GraphicSymbolType.Group));
                        break;

                    case Objects.ObjectType.igLine2d:
                        Logger.TreeTrace("DrawingObject {0} type is Line2d", i);
                        SmartSketchExt.AddToLine2DList(drawingObjects[i], sheet.GraphicConnectors);
                        break;

                    case Objects.ObjectType.igPoint2d:
                        Logger.TreeTrace("DrawingObject {0} type is Point2d. Nothing to do", i);
                        break;

                    case Objects.ObjectType.igTextBox:
                        Logger.TreeTrace("DrawingObject {0} type is TextBox", i);
                        SmartSketchExt.AddToTextBoxList(drawingObjects[i], sheet.GraphicTexts);
                        break;

                    case Objects.ObjectType.igSmartFrame2d:
                        Logger.TreeTrace("DrawingObject {0} type is SmartFrame2d. Nothing to do", i);
                        break;

                    default:
                        string type = "Not implemented background DrawingObject. Try to get its type => ";
                        // Reading Type again can throw here. The catch logs "didn't find" instead,
                        // so the loop goes on to the next object.
                        try
                        {
                            type += drawingObjects[i].Type.ToString();
                        }
                        catch
                        {
                            type += "didn't find";
                        }
                        Logger.TreeTrace(type);
                        break;
                }
            }
        }
    }
}
