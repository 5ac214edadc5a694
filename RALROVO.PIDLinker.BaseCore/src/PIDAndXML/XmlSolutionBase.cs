/*
 * Provides one shared solution object that owns the open drawing canvases, the active canvas, the
 * current and previous selection of SP_ID objects, and a CompProvider. Opening a file loads it
 * through SvgCanvasBase.InitializeDrawing, replaces every open canvas, and raises events so
 * listeners can attach or detach canvases. A shape click updates the selection, pushes the old and
 * new selection to each open canvas through ChangeSelection, and reports the selected ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using RALROVO.PIDLinker.BaseCore.Common;
using RALROVO.PIDLinker.BaseCore.CustomControls;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Interfaces;
using NLog;

namespace RALROVO.PIDLinker.BaseCore.PIDAndXML
{
	public static class XmlSolutionBaseSingleton
	{
		static XmlSolutionBase SolutionFactory()
		{
			return new XmlSolutionBase();
		}

		/// <summary>
		/// Lazy uses its default thread-safe mode, so only one instance is created, on first access
		/// to SolutionBase.
		/// </summary>
		static readonly Lazy<XmlSolutionBase> Lazy =
			new Lazy<XmlSolutionBase>(SolutionFactory);

		public static XmlSolutionBase SolutionBase => Lazy.Value;
	}

	public class XmlSolutionBase
	{
		/// <summary>
		/// SelectedSPIDOld keeps the selection as it was before the latest change, so canvases can
		/// un-highlight it; null in either field means nothing is selected.
		/// </summary>
		protected internal List<IGraphicObjectWithSP_ID> SelectedSPID, SelectedSPIDOld;

		public SelectSettings SelectionSettings { get; } = new SelectSettings();

		protected internal XmlSolutionBase()
		{
			// CompProvider subscribes to OpenCanvasSuccessed in its constructor, so it tracks
			// every successful open from then on.
			CompareProvider = new CompProvider(this);
		}

		//Add svgCanvas to drawingCanvas
		public event Action<SvgCanvasBase> AddSvgCanvas;

		void OnAddSvgCanvas(SvgCanvasBase obj)
		{
			AddSvgCanvas?.Invoke(obj);
		}

		//remove svgCanvas from drawingCanvas
		public event Action<SvgCanvasBase> RemoveSvgCanvas;

		void OnRemoveSvgCanvas(SvgCanvasBase obj)
		{
			RemoveSvgCanvas?.Invoke(obj);
		}

		public event Action ClearSvgCanvases;

		void OnClearSvgCanvases()
		{
			ClearSvgCanvases?.Invoke();
		}

		public event Action<string[]> CanvasShapeClick;

		protected void OnCanvasShapeClick(string[] spids)
		{
			CanvasShapeClick?.Invoke(spids);
		}

		public event Action<Exception> ErrorOccurs;

		protected internal void OnErrorOccurs(Exception ex)
		{
			ErrorOccurs?.Invoke(ex);
		}

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Add, remove and clear operate only on this list. None of them changes ActiveCanvas,
		/// which is tracked separately.
		/// </summary>
		readonly List<SvgCanvasBase> _drawingCanvases = new List<SvgCanvasBase>();
		SvgCanvasBase _activeCanvas;

		public event Action<SvgCanvasBase> OnSetActiveCanvas;

		/// <summary>
		/// Активный вывод на экран
		/// </summary>
		public SvgCanvasBase ActiveCanvas
		{
			get => _activeCanvas;
			set
			{
				// Assigning the same canvas again neither changes effects nor raises
				// OnSetActiveCanvas. Otherwise the old canvas loses its shadow before the new
				// canvas gets one.
				if (Equals(value, _activeCanvas))
				{
					Logger.Trace("Active canvas is the same as previos. Nothing to doing here");
					return;
				}

				Logger.Trace("Clear effect of previos canvas");
				if (_activeCanvas != null)
					_activeCanvas.Effect = null;

				Logger.Trace("Set the effect to new active canvas");
				if (value != null)
					value.Effect = new DropShadowEffect { ShadowDepth = 0 };

				_activeCanvas = value;

				OnSetActiveCanvas?.Invoke(_activeCanvas);
			}
		}

		public MouseButton MoveButton { get; set; }

		public CompProvider CompareProvider { get; }

		protected internal void AddDrawingCanvas(SvgCanvasBase canvas)
		{
			_drawingCanvases.Add(canvas);
			// Clicks on this canvas are routed to DrawingCanvas_ShapeClick.
			canvas.ShapeClick += DrawingCanvas_ShapeClick;
			OnAddSvgCanvas(canvas);
		}

		internal void RemoveDrawingCanvas(SvgCanvasBase canvas)
		{
			if (!_drawingCanvases.Contains(canvas))
			{
				Logger.Error("Drawing canvases list not contains removable canvas");
				return;
			}

			Logger.Trace("Process remove drawing canvas from solution collection");
			_drawingCanvases.Remove(canvas);

			OnRemoveSvgCanvas(canvas);
		}

		protected internal bool ExistsDrawingCanvas(string fileName, int listNumber = 0)
		{
			Logger.Trace("Try to find opened schema {0}, list {1}", fileName, listNumber);
			// Canvases are keyed by file name and list number together, so the same file on
			// another list counts as a different canvas.
			var exists = _drawingCanvases.Any(x => x.FileName == fileName && x.ListNumber == listNumber);
			Logger.Trace("Find schema result is '{0}'", exists.ToString());
			return exists;
		}

		protected internal void ClearDrawingCanvases()
		{
			Logger.Trace("Try to clear all canvases");
			_drawingCanvases.Clear();
			OnClearSvgCanvases();
		}

		public int GetActiveCanvasListCount()
		{
			// Returns -1 when there is no active canvas.
			return ActiveCanvas?.ListCount ?? -1;
		}

		public bool OpenList(int listNumber = 0)
		{
			var count = GetActiveCanvasListCount();
			// Without an active canvas the name is null and the count check below returns false.
			var name = ActiveCanvas?.FileName;

			if (ExistsDrawingCanvas(name, listNumber))
			{
				Logger.Trace("This drawing already selected");
				return false;
			}

			// For example, with ListCount 3, list numbers 0 to 2 pass this check and 3 is
			// rejected.
			if (listNumber >= count)
			{
				Logger.Trace("List number more then list count");
				return false;
			}

			return OpenSvgCanvas(name, listNumber);
		}

		public event Action<SvgCanvasBase> OpenCanvasSuccessed;

		public bool OpenSvgCanvas(string fileName, int listNumber = 0)
		{
			if (ExistsDrawingCanvas(fileName, listNumber))
			{
				Logger.Trace("This drawing already selected");
				return false;
			}

			// This check comes after the duplicate check, so reopening a drawing that is already
			// shown returns false without reporting an error.
			if (!System.IO.File.Exists(fileName))
			{
				// it does not exist
				var ex = new Exception("En error then forming svgCanvas: file '" + fileName + "' missing");
				Logger.Error(ex);
				OnErrorOccurs(ex);

				return false;
			}

			Logger.Trace("This drawing is new. Get GetSvgCanvas");
			var result = SvgCanvasBase.InitializeDrawing(fileName, this, listNumber);

			if (result != null)
			{
				// The selection is reset once the new drawing has loaded, since ids from the old
				// drawing do not apply to the new one; a failed load keeps it with the old view.
				SelectedSPIDOld = SelectedSPID = null;

				Logger.Trace("Perform clear drawing canvases");
				// A successful open replaces every open canvas with the single new one.
				ClearDrawingCanvases();

				Logger.Trace("Perform add new canvas");
				AddDrawingCanvas(result);
			}
			else
			{
				var ex = new Exception("En error then forming svgCanvas");
				Logger.Error(ex);
				OnErrorOccurs(ex);

				return false;
			}

			// Raised only on success; CompProvider handles it by taking ActiveCanvas as its schema
			// 1.
			OpenCanvasSuccessed?.Invoke(result);

			return true;
		}

		public void CloseSvgCanvases()
		{
			Logger.Trace("Close all canvases");
			// The selection is reset without calling ChangeSelection on any canvas.
			SelectedSPIDOld = SelectedSPID = null;
			ClearDrawingCanvases();
		}

		protected virtual void DrawingCanvas_ShapeClick(Shape shape, bool ctrlClicked)
		{
			// A null shape clears the selection, and CanvasShapeClick is not raised in that case.
			if (shape == null)
			{
				SelectedSPIDOld = SelectedSPID;
				SelectedSPID = null;
				SelectElement();
				return;
			}

			// A shape without a logical object is ignored and leaves the selection unchanged.
			if (!(shape.Tag is IGraphicObjectWithSP_ID))
			{
				Logger.Trace("Selected shape don't contains any logical object");
				return;
			}

			var selObj = (IGraphicObjectWithSP_ID)shape.Tag;
			SelectedSPIDOld = SelectedSPID;

			if (ctrlClicked)
			{
				// Ctrl-click adds the object only if its id is not already selected. If the id is
				// already selected, or nothing is selected, the selection becomes that single
				// object. For example, with [A, B] selected, Ctrl-clicking C gives [A, B, C] and
				// Ctrl-clicking A gives [A].
				if (SelectedSPID != null && SelectedSPID.FirstOrDefault(x => x.SP_ID == selObj.SP_ID) == null)
					SelectedSPID.Add(selObj);
				else
					SelectedSPID = new List<IGraphicObjectWithSP_ID> { selObj };
			}
			else
			{
				SelectedSPID = new List<IGraphicObjectWithSP_ID> { selObj };
			}

			SelectElement();

			var strIds = SelectedSPID.Select(x => x.SP_ID).ToArray();
			OnCanvasShapeClick(strIds);
		}

		protected virtual void SelectElement()
		{
			string str_spids = null;
			if (SelectedSPID == null)
			{
				str_spids = "";
			}
			else
			{
				foreach (var spid in SelectedSPID)
				{
					// Builds the log text by joining ids with commas, so [A, B] is logged as "A,
					// B".
					str_spids = str_spids == null ? spid.SP_ID : str_spids + ", " + spid.SP_ID;
				}
			}

			Logger.Debug("Selected element(s): " + str_spids);

			// The wait cursor stays up while every open canvas is updated.
			using (new WaitCursor())
			{
				Logger.Trace("Update selection in canvases");
				foreach (var svg in _drawingCanvases)
				{
					svg.ChangeSelection(SelectedSPIDOld, SelectedSPID);
				}
			}
		}

		public void SelectElement(string spid)
		{
			// Selects by id alone, wrapping it in a GeometryStyle that carries only SP_ID.
			// CanvasShapeClick is not raised, so a selection made from code does not report back
			// to listeners.
			var selcObj = new GeometryStyle { SP_ID = spid };
			SelectedSPIDOld = SelectedSPID;
			SelectedSPID = new List<IGraphicObjectWithSP_ID> { selcObj };
			SelectElement();
		}

		public void SelectElements(string[] spid)
		{
			var selcObj = new List<IGraphicObjectWithSP_ID>();
			// A null array selects an empty list rather than null.
			if (spid != null)
			{
				selcObj = spid.Select(x => new GeometryStyle { SP_ID = x }).ToList<IGraphicObjectWithSP_ID>();
			}

			SelectedSPIDOld = SelectedSPID;
			SelectedSPID = selcObj;

			SelectElement();
		}
	}
}
