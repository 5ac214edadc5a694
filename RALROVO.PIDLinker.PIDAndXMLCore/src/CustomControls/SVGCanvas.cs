/*
 * Builds a WPF canvas that shows one pipe run across the drawings it passes through.
 * InitializePipeRun resets the static result state, anchors the first graphic line's drawing at
 * offset (0,0), and starts SformPipeRunShapeCollection. That method walks connected representation
 * ids recursively and passes each pipe run or piping component to FetchShapeFromReprId.
 * FetchShapeFromReprId loads a sheet's shapes through the GetDrawingShapes cache, shifts them by
 * the drawing's coordinate correction and collects them. When it reaches a new sheet, it derives
 * that sheet's correction by lining up a paired OPC. All state is held in static members, so only
 * one build can run at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using RALROVO.PIDLinker.BaseCore.CustomControls;
using RALROVO.PIDLinker.BaseCore.Extensions;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using NLog;
using SVGCore;

namespace RALROVO.PIDLinker.PIDAndXMLCore.CustomControls
{
	public class SVGCanvas : SvgCanvasBase
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private static XmlSolution _sol;

		/// <summary>
		/// Shared by every SVGCanvas; setting it also sets SolBase, so base-class code sees the
		/// same solution.
		/// </summary>
		protected static XmlSolution Sol
		{
			get => _sol;
			set
			{
				_sol = value;
				SolBase = value;
			}
		}

		/// <summary>
		/// Adds the Path shapes whose Tag DrawingID equals reprId, shifted by their drawing's
		/// correction, and records reprId as visited. Returns false only when a new sheet cannot be
		/// joined to one already placed; with zero matching shapes nothing is added and it still
		/// returns true.
		/// </summary>
		private static bool FetchShapeFromReprId(string reprId)
		{
			string drawingId = Sol.Data.GetDrawingIdByRepresentationId(reprId);
			var shapes = GetDrawingShapes(drawingId).Where(x => x is Path && ((IGraphicObjectWithSP_ID)x.Tag)["DrawingID"] == reprId)
				.Select(x => (Shape)x).ToArray();

			// A sheet is joined only when it has no correction yet and exactly one shape matches.
			// The chain runs from this line to its OPC and port, then to the paired OPC, then to
			// that OPC's line, whose shape must already be collected.
			if (!CoordinateCorrections.ContainsKey(drawingId) && shapes.Length == 1)
			{
				GraphicLine connectedGraphicLine = Sol.Data.GetGraphicLineWithReprId(reprId);
				int connectedGraphicLinePort;
				OPC cTop =
					Sol.Data.GetConnectedOPCWithGraphicLine(connectedGraphicLine, out connectedGraphicLinePort);
				if (cTop == null)
					return false;
				OPC cBottom = Sol.Data.GetConnectedOPC(cTop);
				if (cBottom == null)
					return false;
				GraphicLine connectedBottomGraphicLine = Sol.Data.GetConnectedGraphicLineWithOPC(cBottom);
				// Port 1 when the bottom line's first connect item is the OPC symbol, otherwise 2;
				// the port picks which end of the path meets the connector.
				int connectedBottomGraphicLinePort =
					connectedBottomGraphicLine.ConnectItem1ID == cBottom.Symbol.RepresentationID ? 1 : 2;

				// Junction markers added for earlier sheets carry no Tag and are passed over.
				Shape[] bottomShapes = ResultShapes.Where(x => x.Tag is IGraphicObjectWithSP_ID tag && tag["DrawingID"] ==
						connectedBottomGraphicLine.RepresentationID)
					.ToArray();
				if (bottomShapes.Length != 1)
					return false;
				Point startTopPoint = connectedGraphicLinePort == 1
					? ((Path)shapes.First()).GetStartPoint()
					: ((Path)shapes.First()).GetEndPoint();
				// Both connector points are taken as their sheet's bounds Y minus their own Y
				// before they are compared.
				startTopPoint.Y = DrawingBounds[drawingId].Y - startTopPoint.Y;
				
				Point startBottomPoint = connectedBottomGraphicLinePort == 1
					? ((Path)bottomShapes.First()).GetStartPoint()
					: ((Path)bottomShapes.First()).GetEndPoint();
				startBottomPoint.Y = DrawingBounds[connectedBottomGraphicLine.DrawingID].Y - startBottomPoint.Y;

				Point bottomCoordCorrection =
					CoordinateCorrections[connectedBottomGraphicLine.DrawingID];
				// Makes the top point plus this correction land on the bottom point plus its
				// correction. Example: bottom correction (0,0), top point (100,30) and bottom
				// point (400,50) give (300,-20).
				Point topCoordCorrection = new Point(
					bottomCoordCorrection.X - startTopPoint.X + startBottomPoint.X,
					bottomCoordCorrection.Y + startTopPoint.Y - startBottomPoint.Y);
				CoordinateCorrections.Add(drawingId, topCoordCorrection);

				Path lineOPC = new Path() { StrokeThickness = 2, Stroke = Brushes.Blue };
				// startBottomPoint.Y is already flipped, so this restores the original Y plus the
				// correction; the joint gets a 40-unit vertical blue marker.
				Point startEqOPCPoint = new Point(bottomCoordCorrection.X + startBottomPoint.X,
					bottomCoordCorrection.Y + DrawingBounds[connectedBottomGraphicLine.DrawingID].Y -
					startBottomPoint.Y);
				PathGeometry PathGeom = new PathGeometry();
				PathFigure PathFig = new PathFigure { StartPoint = new Point(startEqOPCPoint.X, startEqOPCPoint.Y - 20) };
				PathFig.Segments.Add(new LineSegment(new Point(startEqOPCPoint.X, startEqOPCPoint.Y + 20), true));
				PathGeom.Figures.Add(PathFig);
				lineOPC.Data = PathGeom;
				ResultShapes.Add(lineOPC);
			}

			// The indexer needs a correction for drawingId, set either on an earlier call or just
			// above.
			foreach (var shape in shapes)
			{
				((Path)shape).Move(CoordinateCorrections[drawingId]);
				ResultShapes.Add(shape);
				ResultReprIds.Add(reprId);
			}

			return true;
		}

		/// <summary>
		/// Depth-first walk from one representation in the given direction; null leaves the choice
		/// to GetConnectedElementReprId. ResultReprIds serves as the visited list, so ids already
		/// collected are skipped.
		/// </summary>
		private static void SformPipeRunShapeCollection(string spid, string representationId, string direction)
		{
			if (direction != null && direction != "1to2" && direction != "2to1")
				throw new Exception("Wrong parameter 'direction' method SformPipeRunShapeCollection, class SVGCanvas");
			foreach (var connectedReprId in Sol.Data.GetConnectedElementReprId(spid, representationId, direction))
			{
				if (ResultReprIds.Contains(connectedReprId))
					continue;
				var type = Sol.Data.GetElementTypeByReprId(connectedReprId);
				// A pipe run continues under its own SP_ID and, once its shape is placed, is
				// walked both ways. A piping component is only placed and is not walked further.
				if (type == typeof(PipeRun))
				{
					PipeRun pipeRun = Sol.Data.GetPipeRunByReprId(connectedReprId);
					if (pipeRun.SP_ID != spid)
						spid = pipeRun.SP_ID;
					if (FetchShapeFromReprId(connectedReprId))
					{
						SformPipeRunShapeCollection(spid, connectedReprId, "1to2");
						SformPipeRunShapeCollection(spid, connectedReprId, "2to1");
					}
				}
				else if (type == typeof(PipingComp))
				{
					if (!FetchShapeFromReprId(connectedReprId))
					{
					}
				}
				else if (type == typeof(OPC))
				{
					// An OPC jumps to its pair. Both ids are marked visited so the walk cannot
					// return through them, and the walk resumes from the line on the pair's side,
					// under that line's pipe run.
					OPC opc = Sol.Data.GetOPCByReprId(connectedReprId);
					OPC connectedOPC = Sol.Data.GetConnectedOPC(opc);
					// A connector without its pair ends this branch, as it does in FetchShapeFromReprId.
					if (connectedOPC == null)
						continue;
					GraphicLine graphicLine = Sol.Data.GetConnectedGraphicLineWithOPC(connectedOPC);
					ResultReprIds.Add(connectedReprId);
					ResultReprIds.Add(connectedOPC.Symbol.RepresentationID);
					SformPipeRunShapeCollection(
						                    Sol.Data.GetPipeRunByReprId(graphicLine.RepresentationID).SP_ID,
													graphicLine.RepresentationID, null);
				}
			}
		}

		/// <summary>
		/// Reads each drawing's SVG once per solution and caches its shapes and SheetBounds under
		/// the drawing id; later calls reuse them.
		/// </summary>
		private static List<FrameworkElement> GetDrawingShapes(string drawingId)
		{
			if (!DrawingShapes.ContainsKey(drawingId))
			{
				var dr = Sol.Data.Drawings.GetDrawingBySPID(drawingId);
				SvgFacade sf = new SvgFacade();
				sf.ReadSvg(dr.FileName);
				DrawingShapes.Add(drawingId, sf.GetWPFShapesFromDrawingStructure(0));
				DrawingBounds.Add(drawingId, sf.SheetBounds);
			}

			return DrawingShapes[drawingId];
		}

		/// <summary>
		/// Returns a beige canvas sized to the collected shapes' right and bottom extents plus 40.
		/// Caches are dropped only when a different solution is passed; results and corrections are
		/// rebuilt on every call. Throws when the pipe run has no graphic lines.
		/// </summary>
		public static SVGCanvas InitializePipeRun(PipeRun pipeRun, XmlSolution sol)
		{
			if (Sol != sol)
			{
				Sol = sol;
				DrawingShapes = new Dictionary<string, List<FrameworkElement>>();
				DrawingBounds = new Dictionary<string, Point>();
			}

			ResultShapes = new List<Shape>();
			ResultReprIds = new List<string>();
			CoordinateCorrections = new Dictionary<string, Point>();
			if (!pipeRun.GraphicLines.Any())
				throw new Exception("There is no one line on PipeRun");
			var gl = pipeRun.GraphicLines.First();
			// The first line's drawing is the reference sheet, and every other sheet is placed
			// relative to it.
			CoordinateCorrections.Add(gl.DrawingID, new Point(0, 0));

			SformPipeRunShapeCollection(pipeRun.SP_ID, gl.RepresentationID, null);
			SVGCanvas res = new SVGCanvas { Background = Brushes.Beige };

			double height = 0, width = 0;

			foreach (Shape shape in ResultShapes)
			{
				res.AddChildren(shape);
				Rect shapeBound = ((Path)shape).Data.Bounds;
				// Bounds Left 10 with Width 90 give a right edge of 100; an edge is kept only if
				// it exceeds the current maximum.
				if (height < shapeBound.Top + shapeBound.Height)
					height = (float)(shapeBound.Top + shapeBound.Height);
				if (width < shapeBound.Left + shapeBound.Width)
					width = (float)(shapeBound.Left + shapeBound.Width);

				// Only a non-zero ZOrder from the Tag changes the z-index; junction markers have
				// no Tag and keep the default.
				if (shape.Tag is IGraphicObjectWithSP_ID && ((IGraphicObjectWithSP_ID)shape.Tag).ZOrder != 0)
					Panel.SetZIndex(shape, ((IGraphicObjectWithSP_ID)shape.Tag).ZOrder);
			}

			res.Width = width + 40;
			res.Height = height + 40;
			return res;
		}
	}
}
