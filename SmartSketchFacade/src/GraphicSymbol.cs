/*
 * Builds a .NET snapshot of a drawing symbol read through late-bound dynamic objects. Its
 * attributes are copied into a string dictionary, and its lines, circles, arcs, boundaries and
 * texts are converted into typed lists. The public constructor picks which inner object to read
 * from the symbol type, then runs attribute extraction followed by primitive extraction. Primitive
 * extraction walks a 1-based collection, recurses into nested symbols and keeps geometry only from
 * layers in Constants.CorrectLayerList. The static Logger.LogLevel is raised and lowered around
 * each nested step to indent the trace output.
 */
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Interfaces;
using NLog;
using SmartSketchFacade.Extensions;
using SmartSketchFacade.Objects;
using System.Collections.Generic;
using System.Linq;
using Logger = RALROVO.PIDLinker.Common.Helpers.LoggerExtended;

namespace SmartSketchFacade
{
	internal class GraphicSymbol : IGraphicSymbol
	{
		public List<GraphicLine> Lines { get; set; } = new List<GraphicLine>();
		public List<GraphicCircle> Circles { get; set; } = new List<GraphicCircle>();
		public List<GraphicArc> Arcs { get; set; } = new List<GraphicArc>();
		public List<GraphicText> Texts { get; set; } = new List<GraphicText>();
		public List<IGraphicBoundary> Boundaries { get; set; } = new List<IGraphicBoundary>();
		public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>(); //Key = Attribute name, Value - Attribute value
		/// <summary>
		/// Static, so LogLevel is one counter shared by every instance and every recursion depth.
		/// </summary>
		private static readonly Logger Logger = (Logger)NLog.LogManager.GetCurrentClassLogger(typeof(Logger));

		private GraphicSymbol()
		{
			// Every new instance resets the shared level to 2, so trace indentation restarts for
			// each symbol built.
			Logger.LogLevel = 2;
		}

		public GraphicSymbol(dynamic obj, GraphicSymbolType type) : this()
		{
			Logger.TreeTrace($"Get {type.ToString()}");
			Logger.LogLevel++;
			// Symbol2dInner reads obj._Symbol2d and Nozzle reads obj.DepObject; every other type,
			// Group included, reads attributes and primitives from obj itself.
			switch (type)
			{
				case GraphicSymbolType.Symbol2dInner:
					SformSymbol(obj._Symbol2d);
					break;
				case GraphicSymbolType.Group:
					SmartSketchDrawingHelper.AddAttributesFromSymbol(Attributes, obj);
					AddGraphicPrimitivesFromSymbol(obj);
					break;
				case GraphicSymbolType.Symbol2d:
				case GraphicSymbolType.SmartFrame2d:
					SformSymbol(obj);
					break;
				case GraphicSymbolType.Nozzle:
					SformSymbol(obj.DepObject);
					break;
				default:
					SformSymbol(obj);
					break;
			}
			// Pairs with the increment before the switch so the caller's indentation is restored.
			Logger.LogLevel--;
		}

		private void SformSymbol(dynamic symbol2D)
		{
			// Attributes are read before primitives; both write into this instance's collections.
			SmartSketchDrawingHelper.AddAttributesFromSymbol(Attributes, symbol2D);
			AddGraphicPrimitivesFromSymbol(symbol2D);
		}

		public System.Drawing.Color Color
		{
			get
			{
				// Without a "Color" attribute the symbol reports Black.
				var hasColorProperty = Attributes.ContainsKey("Color");
				if (!hasColorProperty)
					return System.Drawing.Color.Black;
				// The stored text is looked up by name, so the getter and setter round-trip
				// through Color.Name.
				return System.Drawing.Color.FromName(Attributes["Color"]);
			}
			set
			{
				if (Attributes.ContainsKey("Color"))
				{
					// Replaces the existing entry so the dictionary keeps a single "Color" key.
					Attributes["Color"] = value.Name;
				}
				else
				{
					Attributes.Add("Color", value.Name);
				}
			}
		}

		#region Graphic elements
		private void AddGraphicPrimitivesFromSymbol(dynamic symb)
		{
			dynamic drawingObjects;
			try
			{
				// If reading DrawingObjects throws, the object itself is treated as the collection
				// to iterate.
				drawingObjects = symb.DrawingObjects;
			}
			catch
			{
				drawingObjects = symb;
			}

			int drawingObjectsCount = (int)drawingObjects.Count;
			Logger.TreeTrace("Symbol2d/Group: find {0} simple graphic elements", drawingObjectsCount);
			Logger.LogLevel++;
			for (int i = 0; i < drawingObjectsCount; i++)
			{
				// The collection is 1-based: with Count 3 the loop reads items 1, 2 and 3.
				var drawingObject = drawingObjects[i + 1];
				var type = (ObjectType)drawingObject.Type;
				switch (type)
				{
					case ObjectType.igSymbol2d:
						Logger.TreeTrace("DrawingObject {0} type is Symbol2d", i + 1);
						string layerName0 = (string)drawingObject.Layer;
						// An object on a layer outside the list is skipped; break leaves the
						// switch, not the loop.
						if (!Constants.CorrectLayerList.Contains(layerName0))
						{
							Logger.TreeTrace("DrawingObject belongs skipped layer '{0}'", layerName0);
							break;
						}

						Logger.LogLevel++;
						// Recursing on the nested symbol adds its primitives to this instance's
						// lists, flattening the hierarchy; its attributes are not read.
						AddGraphicPrimitivesFromSymbol(drawingObject);
						Logger.LogLevel--;
						break;
					case ObjectType.igLine2d:
						Logger.TreeTrace("DrawingObject {0} type is Line2d", i + 1);
						string layerName = (string)drawingObject.Layer;
						if (!Constants.CorrectLayerList.Contains(layerName))
						{
							Logger.TreeTrace("DrawingObject belongs skipped layer '{0}'", layerName);
							break;
						}

						Logger.TreeTrace("Convert SmartSketch.Line2d to .Net Line2d");
						Line2D line = new Line2D(val: drawingObject);
						Logger.TreeTrace("Convert to GraphicLine and add to collection");
						// The explicit conversion from Line2D produces the GraphicLine stored
						// here; circles and arcs below follow the same pattern.
						Lines.Add((GraphicLine)line);
						break;
					case ObjectType.igCircle2d:
						Logger.TreeTrace("DrawingObject {0} type is Circle2d", i + 1);
						string layerNameCi = (string)drawingObject.Layer;
						if (!Constants.CorrectLayerList.Contains(layerNameCi))
						{
							Logger.TreeTrace("DrawingObject belongs skipped layer '{0}'", layerNameCi);
							break;
						}

						Logger.TreeTrace("Convert SmartSketch.Circle2d to .Net Circle2d");
						Circle2d circle = new Circle2d(val: drawingObject);
						Logger.TreeTrace("Convert to GraphicCircle and add to collection");
						Circles.Add((GraphicCircle)circle);
						break;
					case ObjectType.igArc2d:
						Logger.TreeTrace("DrawingObject {0} type is Arc2d", i + 1);
						string layerNameArc = (string)drawingObject.Layer;
						if (!Constants.CorrectLayerList.Contains(layerNameArc))
						{
							Logger.TreeTrace("DrawingObject belongs skipped layer '{0}'", layerNameArc);
							break;
						}

						Logger.TreeTrace("Convert SmartSketch.Arc2d to .Net Arc2d");
						Arc2d arc = new Arc2d(val: drawingObject);
						Logger.TreeTrace("Convert to GraphicArc and add to collection");
						Arcs.Add((GraphicArc)arc);
						break;
					case ObjectType.igBoundary2d:
						Logger.TreeTrace("DrawingObject {0} type is Boundary2d", i + 1);
						string layerNameBo = (string)drawingObject.Layer;
						if (!Constants.CorrectLayerList.Contains(layerNameBo))
						{
							Logger.TreeTrace("DrawingObject belongs skipped layer '{0}'", layerNameBo);
							break;
						}

						Logger.TreeTrace("Convert SmartSketch.Boundary2d to .Net Boundary2d");
						Boundary2d boundary = new Boundary2d(val: drawingObject);
						Logger.TreeTrace("Add to collection");
						// Boundaries are stored through the IGraphicBoundary interface without a
						// conversion.
						Boundaries.Add(boundary);
						break;
					case ObjectType.igTextBox:
						Logger.TreeTrace("DrawingObject {0} type is TextBox", i + 1);
						// Text boxes are not layer-filtered here; SmartSketchExt.AddToTextBoxList
						// appends to Texts.
						SmartSketchExt.AddToTextBoxList(drawingObject, Texts);
						break;
					// Points and relation objects carry no drawable geometry and are only traced.
					case ObjectType.igPoint2d:
						Logger.TreeTrace("DrawingObject {0} type is Point2d. Nothing to do", i + 1);
						break;
					case ObjectType.igPointOnRelation2d:
						Logger.TreeTrace("DrawingObject {0} type is PointOnRelation2d. Nothing to do", i + 1);
						break;
					case ObjectType.igHorizontalRelation2d:
						Logger.TreeTrace("DrawingObject {0} type is HorizontalRelation2d. Nothing to do", i + 1);
						break;
					case ObjectType.igKeyPointRelation2d:
						Logger.TreeTrace("DrawingObject {0} type is KeyPointRelation2d. Nothing to do", i + 1);
						break;
					default:
						// Any other type is logged at debug level and ignored, so unknown objects
						// never stop extraction.
						var message = $"DrawingObject {i + 1} type not implemented. Try to get its type => ";
						try
						{
							// For a value not defined in ObjectType, ToString yields its number;
							// the catch supplies text if that fails.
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
			// Restores the level raised before the loop, so recursive calls leave indentation
			// unchanged.
			Logger.LogLevel--;
		}
		#endregion Graphic elements
	}
}
