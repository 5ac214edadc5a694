/*
 * Walks every drawing object on a SmartSketch sheet and sorts each one into the sheet's connector
 * or symbol lists according to its object type code. ReadPidDrawingInfo reads the sheet's
 * DrawingObjects collection through late binding and reports progress for each object. It then
 * hands each object to a list or a helper: point objects are skipped and unrecognised types are
 * only logged. Both of its return paths yield true, for an empty sheet and for a fully read one.
 */
using RALROVO.PIDLinker.Common.Interfaces;
using SmartSketchFacade.Objects;
using System;
using RALROVO.PIDLinker.Common.GraphicElements;
using SmartSketchFacade.Extensions;

namespace SmartSketchFacade
{
 public partial class SmartSketchDrawing : ISmartSketchDrawing
    {
        /// <summary>
        /// Results go into sheet.GraphicConnectors and sheet.GraphicSymbols by appending, so
        /// reading the same sheet twice adds every object a second time.
        /// </summary>
        internal bool ReadPidDrawingInfo(GraphicList sheet)
        {
            Logger.TreeTrace("Get all graphic elements in schema");
            dynamic objects = sheet.SmartSketchSheet.DrawingObjects;
            if (objects.Count == 0) {
                return true;
            }

            // The collection is indexed from 1 to Count inclusive, so a sheet with 3 objects is
            // visited at indexes 1, 2 and 3.
            var nr = objects.Count;
            for (int i = 1; i <= nr; i++)
            {
                // Progress is formatted from the current index and the total, for example object 2
                // of 3.
                OnSendStatus(null, string.Format(_processedMessage, i, nr));
                // The late-bound Type value is cast to ObjectType; a code with no matching member
                // still casts and lands in the default branch.
                ObjectType type = (ObjectType)objects[i].Type;
                switch (type)
                {
                    case ObjectType.igPoint2d:
                        Logger.TreeTrace(string.Format("DrawingObject {0} type is Point2d. Nothing to do", i));
                        break;
                    // connectors
                    case ObjectType.igConnector2d:
                        Logger.TreeTrace(string.Format("DrawingObject {0} type is Connector2d", i));
                        // Both connector kinds are collected into the same GraphicConnectors list
                        // through the extension helpers.
                        SmartSketchExt.AddToConnector2DList(objects[i], sheet.GraphicConnectors);
                        break;
                    case ObjectType.igSimpleDependencyObject:                        
                        Logger.TreeTrace(string.Format("DrawingObject {0} type is SimpleDependencyObject (Connector)", i));
                        SmartSketchExt.AddToSimpleDependencyObjectList(objects[i], sheet.GraphicConnectors);
                        break;
                    case ObjectType.igGluePoint:
                        Logger.TreeTrace(string.Format("DrawingObject {0} type is GluePoint (aka Nozzle)", i));
                        sheet.GraphicSymbols.Add(new GraphicSymbol(objects[i], GraphicSymbolType.Nozzle));
                        break;
                    case ObjectType.igSymbol2d:
                        Logger.TreeTrace("Graphic symbol is group. Begin parse");
                        sheet.GraphicSymbols.Add(new GraphicSymbol(objects[i], GraphicSymbolType.Symbol2d));
                        break;
                    case ObjectType.igSmartSymbol2d:
                        Logger.TreeTrace("Graphic symbol is smartSymbol2D. Begin parse");
                        SmartSketchDrawingHelper.AddSmartSymbol2d(sheet, objects[i]);
                        break;
                    case ObjectType.igSmartFrame2d:
                        Logger.TreeTrace(string.Format("DrawingObject {0} type is SmartFrame2d", i));
                        // A failure while building a SmartFrame2d symbol is logged and that object
                        // is left out, so the loop goes on to the next one.
                        try
                        {
                            sheet.GraphicSymbols.Add(new GraphicSymbol(objects[i], GraphicSymbolType.SmartFrame2d));
                        }
                        catch (Exception e)
                        {
                            Logger.TreeDebug(e, "Error when reading SmartFrame2d. Skip this");
                        }
                        break;

                    default:
                        string message = "Not implemented DrawingObject. Try to get its type => ";
                        try
                        {
                            // For a value with no enum member, ToString yields its numeric code
                            // instead of a name.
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
            return true;
        }
    }
}
