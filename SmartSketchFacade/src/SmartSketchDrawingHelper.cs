/*
 * Turns drawing objects and their properties, read from a dynamically typed automation model with
 * 1-based collections, into the program's graphic lists and string attribute dictionaries.
 * AddSmartSymbol2d walks a symbol's drawing objects by their numeric type. It passes each
 * supported kind to a SmartSketchExt helper, or builds a Line2D itself, and adds the result to the
 * sheet's text, connector or ellipse list. AddAttributesFromLine and AddAttributesFromSymbol copy
 * user attribute sets into a dictionary. They then add color, z-order, visibility and geometry
 * entries, falling back to a default or skipping the key when reading a property throws. All three
 * methods share the static Logger and set its LogLevel from their logLevel argument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;
using NLog;
using SmartSketchFacade.Extensions;
using SmartSketchFacade.Objects;

namespace SmartSketchFacade
{
    public static class SmartSketchDrawingHelper
    {
        /// <summary>
        /// Shared by every method here, so each call resets LogLevel to its own argument and the
        /// trace nesting depends on call order.
        /// </summary>
        private static readonly LoggerExtended Logger = (LoggerExtended)LogManager.GetCurrentClassLogger(typeof(LoggerExtended));
        
        /// <summary>
        /// Names are matched against the raw attribute name, before spaces are turned into
        /// underscores, so "Flag" is excluded but a name that differs only in spacing is not.
        /// </summary>
        internal static readonly List<string> ExcludeAttrs = new List<string>
        {
            "ProjectNumber",
            "DrawingNo",
            "HasMultiLP",
            "Flag"
        };

        /// <summary>
        /// Reads each child of the symbol's DrawingObjects and appends the supported ones to the
        /// matching list on the sheet.
        /// </summary>
        internal static void AddSmartSymbol2d(this GraphicList sheet, dynamic smartSymbol2D, int logLevel = 3)
        {
            Logger.LogLevel = logLevel;
            Logger.TreeTrace("Graphic symbol is smartSymbol2D. Begin parse");

            var drawingObjects = smartSymbol2D.DrawingObjects;
            // Returning here happens before LogLevel is raised, so no matching decrement is
            // needed.
            if (drawingObjects.Count == 0)
            {
                return;
            }
            int c = drawingObjects.Count;
            Logger.TreeTrace($"smartSymbol2D has graphic. Count = {c}");
            // Children are traced one level deeper, and the level is restored once the loop ends.
            Logger.LogLevel++;
               
            // The collection is 1-based, so for c = 3 the loop reads items 1, 2 and 3.
            for (int i = 1; i <= c; i++)
            {

                // An unknown Type value still casts to ObjectType and falls to the default branch,
                // where it is only logged.
                switch ((ObjectType) drawingObjects[i].Type)
                {
                    case ObjectType.igTextBox:
                        Logger.TreeTrace($"smartSymbol2D graphic {i} is TextBox");
                        SmartSketchExt.AddToTextBoxList(drawingObjects[i], sheet.GraphicTexts);
                        break;
                    case ObjectType.igLine2d:
                        Logger.TreeTrace($"smartSymbol2D graphic {i} is Line2d");
                        var line2DObj = drawingObjects[i];
                        var layer = (string)line2DObj.Layer;
                        // A line on a layer outside CorrectLayerList is dropped; the break leaves
                        // only the switch, and the loop goes on to the next object.
                        if (!Constants.CorrectLayerList.Contains(layer))
                            {
                                Logger.TreeTrace($"DrawingObject belongs skipped layer '{layer}'");
                                break;
                            }
                            var line2D = new Objects.Line2D(line2DObj);
                            // Plain lines go into GraphicConnectors as GraphicLine, the same list
                            // that receives connectors and line strings.
                            sheet.GraphicConnectors.Add((GraphicLine)line2D);
                            break;
                    case ObjectType.igEllipse2d:
                        Logger.TreeTrace($"smartSymbol2D graphic {i} is ellipse2D");
                        SmartSketchExt.AddToEllipse2DList(drawingObjects[i], sheet.GraphicEllipses);
                        break;
                    case ObjectType.igConnector2d:
                        Logger.TreeTrace($"smartSymbol2D graphic {i} is connector2D");
                        SmartSketchExt.AddToConnector2DList(drawingObjects[i], sheet.GraphicConnectors);
                        break;
                    case ObjectType.igCircle2d:
                        Logger.TreeTrace($"smartSymbol2D graphic {i} is Circle2d");
                        // Circles share GraphicEllipses with ellipses.
                        SmartSketchExt.AddToCircle2DList(drawingObjects[i], sheet.GraphicEllipses);
                        break;
                    case ObjectType.igLineString2d:
                        Logger.TreeTrace($"smartSymbol2D graphic {i} is LineString2d");
                        SmartSketchExt.AddToLineString2DList(drawingObjects[i], sheet.GraphicConnectors);
                        break;
                    case ObjectType.igPoint2d:
                        Logger.TreeTrace($"smartSymbol2D graphic {i} is Point2d. Nothing to do");
                        break;
                    default:
                        Logger.TreeDebug("Not implemented DrawingObject. Try to get its type => " + ((ObjectType) drawingObjects[i].Type));
                        break;
                }
            }

            Logger.LogLevel--;
        }

        /// <summary>
        /// Unlike AddAttributesFromSymbol, this reads color and width through obj.LinearStyle and
        /// adds no ScaleFactor or DefinitionName.
        /// </summary>
        internal static void AddAttributesFromLine(this Dictionary<string,string> attributes, dynamic obj, int logLevel = 3)
        {
            Logger.LogLevel = logLevel;
            Logger.TreeTrace("Add attributes from AttributeSets: begins");

            // The 0-based counter is shifted by one because AttributeSets is indexed from 1.
            for (var g = 0; g < obj.AttributeSets.Count; g++)
            {
                var attributeSet = obj.AttributeSets[g + 1];
                for (var a = 0; a < attributeSet.Count; a++)
                {
                    var attribute = attributeSet[a + 1];
                        
                    var name = (string)attribute.Name;

                    // The first value for a key wins; for example, "Line Size" and a later
                    // "Line_Size" both map to "Line_Size", so the second is ignored.
                    if (!ExcludeAttrs.Contains(name) && 
                        !attributes.ContainsKey(name.Replace(' ', '_')))
                    {
                        attributes.Add(name.Replace(' ', '_'), attribute.Value.ToString());
                    }
                        
                }
            }

            // Black remains if reading or converting the color throws, and the finally block
            // writes Color in every case, replacing any Color taken from the attribute sets.
            var color = Color.Black;
            try
            {
                color = ((ColorConstants)(int)obj.LinearStyle.Color).ToSysDrawingColor();
            }
            catch { }
            finally
            {
                attributes.SetColorAttribute(color);
            }

            try
            {
                // Any exception while reading or adding ZOrder makes the catch store "0" instead.
                attributes.Add("ZOrder", obj.ZOrder.ToString());
            }
            catch
            {
                attributes.Add("ZOrder", "0");
            }

            try
            {
                // If Visible cannot be read, the catch stores "true".
                attributes.Add("Visible", obj.Visible.ToString());
            }
            catch
            {
                attributes.Add("Visible", "true");
            }

            try
            {
                // The invariant culture keeps a '.' decimal separator whatever the machine's
                // locale; on failure Width is simply left out.
                attributes.Add("Width", (obj.LinearStyle.Width.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
            catch
            {
                    
            }

            try
            {
                // Angle is written the same way and is omitted when it cannot be read.
                attributes.Add("Angle", obj.Angle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            catch
            {
                    
            }

            Logger.TreeTrace("Add attributes from AttributeSets: finished");
        }

        /// <summary>
        /// Same attribute-set copy as AddAttributesFromLine, but the color comes from LinearColor
        /// and it adds extra symbol properties.
        /// </summary>
        internal static void AddAttributesFromSymbol(this Dictionary<string, string> attributes, dynamic obj, int logLevel = 3)
        {
            Logger.LogLevel = logLevel;
            Logger.TreeTrace("Add attributes from AttributeSets: begins");
            for (var g = 0; g < obj.AttributeSets.Count; g++)
            {
                var attributeSet = obj.AttributeSets[g + 1];
                for (var a = 0; a < attributeSet.Count; a++)
                {
                    var attribute = attributeSet[a + 1];
                    
                    var name = (string)attribute.Name;

                    if (!ExcludeAttrs.Contains(name) &&
                        !attributes.ContainsKey(name.Replace(' ', '_')))
                    {
                        attributes.Add(name.Replace(' ', '_'), attribute.Value.ToString());
                    }
                }
            }

            var color = Color.Black;
            try
            {
                // The value is cast to int, then to ColorConstants, before conversion to a
                // System.Drawing color.
                color = ((ColorConstants)(int)obj.LinearColor).ToSysDrawingColor();
            }
            catch { }
            finally
            {
                attributes.SetColorAttribute(color);
            }

            try
            {
                attributes.Add("ZOrder", obj.ZOrder.ToString());
            }
            catch
            {
                attributes.Add("ZOrder", "0");
            }

            try
            {
                attributes.Add("Visible", obj.Visible.ToString());
            }
            catch
            {
                attributes.Add("Visible", "true");
            }

            try
            {
                // ScaleFactor is omitted when reading or formatting it throws.
                attributes.Add("ScaleFactor", obj.ScaleFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            catch
            {
                
            }

            try
            {
                // Width is multiplied by 1000 before formatting, so 0.0025 is stored as "2.5".
                attributes.Add("Width", (obj.Width * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            catch
            {
                
            }

            try
            {
                attributes.Add("Angle", obj.Angle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            catch
            {
                
            }

            try
            {
                // The name is added without conversion, and the key is left out if the property
                // cannot be read.
                attributes.Add("DefinitionName", obj.DefinitionName);
            }
            catch
            {

            }

            Logger.TreeTrace("Add attributes from AttributeSets: finished");
        }

        /// <summary>
        /// Adds or overwrites the "Color" key with Color.Name, which is the name for a known color
        /// and a hex ARGB string otherwise.
        /// </summary>
        private static void SetColorAttribute(this Dictionary<string, string> attributes, Color color)
        {
            if (attributes.ContainsKey("Color"))
            {
                attributes["Color"] = color.Name;
            }
            else
            {
                attributes.Add("Color", color.Name);
            }
        }

        /// <summary>
        /// A dictionary without "Color" yields Black; otherwise the stored string is resolved
        /// through Color.FromName.
        /// </summary>
        private static Color GetColorAttribute(this Dictionary<string, string> attributes)
        {
            if (!attributes.ContainsKey("Color"))
            {
                return Color.Black;
            }
            return Color.FromName(attributes["Color"]);
        }
    }
}
