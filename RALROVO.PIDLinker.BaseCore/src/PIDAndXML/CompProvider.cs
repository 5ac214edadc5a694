/*
 * Compares two drawings. Canvas1 is the drawing that is active when BeginCompare runs or when a
 * file opens successfully, and Canvas2 is loaded from another file by OpenSvgCanvas2.
 * CompareSchemas builds Canvas3 by loading Canvas1's file again, coloring its paths and text
 * blocks by whether they match Canvas2, and adding clones of whatever schema 2 has left unmatched.
 * The three ShowSchema flags behave as a radio choice, and ChangeViewSchema swaps the solution's
 * displayed canvas to the chosen one while keeping pan and scale. The expected order is
 * BeginCompare, then OpenSvgCanvas2, then Compare or CompareSchemas, then ShowSchema3 to display
 * the result.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using RALROVO.PIDLinker.BaseCore.CustomControls;
using RALROVO.PIDLinker.BaseCore.Extensions;
using RALROVO.PIDLinker.Common.Interfaces;
using NLog;

namespace RALROVO.PIDLinker.BaseCore.PIDAndXML
{
	public class CompProvider
	{
		readonly XmlSolutionBase _sol;
		bool _showSchema3;
		bool _comparing;
		bool _showSchema1;
		bool _showSchema2;

		public event Action<bool> ComparingSetState;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public bool Comparing
		{
			get => _comparing;
			set
			{
				_comparing = value;

				// Leaving compare mode returns the view to schema 1 and drops the result canvas.
				// ViewSchemaChanged is raised here even when ChangeViewSchema found nothing to
				// swap.
				if (!_comparing)
				{
					ShowSchema1 = true;
					Canvas3 = null;
					ViewSchemaChanged?.Invoke();
				}

				ComparingSetState?.Invoke(value);
			}
		}

		/// <summary>
		/// Schema 1
		/// </summary>
		public SvgCanvasBase Canvas1 { get; private set; }
		/// <summary>
		/// Schema 2
		/// </summary>
		public SvgCanvasBase Canvas2 { get; private set; }
		/// <summary>
		/// Schema compare result 
		/// </summary>
		public SvgCanvasBase Canvas3 { get; private set; }

		public bool ShowSchema1
		{
			get => _showSchema1;
			// Setting a flag to false does not turn another one on, so all three can end up false;
			// ChangeViewSchema then finds no canvas and leaves the display as it is.
			set
			{
				_showSchema1 = value;

				if (_showSchema1)
				{
					_showSchema2 = false;
					_showSchema3 = false;
				}

				ChangeViewSchema();
			}
		}

		public bool ShowSchema2
		{
			get => _showSchema2;
			set
			{
				_showSchema2 = value;

				if (_showSchema2)
				{
					_showSchema1 = false;
					_showSchema3 = false;
				}

				ChangeViewSchema();
			}
		}

		public bool ShowSchema3
		{
			get => _showSchema3;
			set
			{
				_showSchema3 = value;

				if (_showSchema3)
				{
					_showSchema1 = false;
					_showSchema2 = false;
				}

				ChangeViewSchema();
			}
		}

		public event Action ViewSchemaChanged;

		void ChangeViewSchema()
		{
			// Only one flag is true at a time, so at most one of these assignments applies. If the
			// chosen canvas is null (for example Canvas3 before a compare), nothing is swapped.
			SvgCanvasBase vCanvas = null;

			if (ShowSchema1)
				vCanvas = Canvas1;
			if (ShowSchema2)
				vCanvas = Canvas2;
			if (ShowSchema3)
				vCanvas = Canvas3;

			if (vCanvas != null && _sol.ActiveCanvas != vCanvas)
			{
				// Offsets and scale are read before the old canvas is closed, then written onto
				// the active canvas after the add, so switching schemas keeps the same pan and
				// zoom.
				var deltaX	= _sol.ActiveCanvas.deltaX;
				var deltaY	= _sol.ActiveCanvas.deltaY;
				var scaleX	= _sol.ActiveCanvas.Scale;

				Logger.Trace("Perform clear drawing canvases");
				// CloseSvgCanvases also resets the solution's selection.
				_sol.CloseSvgCanvases();

				Logger.Trace("Perform add new canvas");
				_sol.AddDrawingCanvas(vCanvas);
				
				_sol.ActiveCanvas.deltaX = deltaX;
				_sol.ActiveCanvas.deltaY = deltaY;
				_sol.ActiveCanvas.Scale	 = scaleX;

				ViewSchemaChanged?.Invoke();
			}
		}

		public void BeginCompare()
		{
			// ComparingSetState fires inside this setter, before Canvas1 is replaced, so its
			// handlers still see the previous Canvas1.
			Comparing = true;
			Canvas1 = _sol.ActiveCanvas;
			Canvas2 = null;
			Canvas3 = null;
		}

		public void Compare()
		{
			if (Canvas2 != null)
			{
				CompareSchemas();
			}
			else
			{
				// With no second drawing, the result is Canvas1 itself, so showing schema 3 simply
				// shows the original drawing. The bool returned by CompareSchemas is discarded in
				// the other branch.
				Canvas3 = Canvas1;
			}
		}

		public bool CompareSchemas()
		{
			try
			{
				// Canvas3 is built by calling InitializeDrawing again on Canvas1's file, so the
				// recoloring below is applied to that canvas and not to the Canvas1 object. Any
				// exception thrown in this block is reported through OnErrorOccurs and the method
				// returns false.
				Canvas3 = null;
				Logger.Trace("This drawing is new. Get GetSvgCanvas");
				var result = SvgCanvasBase.InitializeDrawing(Canvas1.FileName, _sol);
				if (result != null)
				{
					Logger.Trace("Perform save canvas as Canvas3");
					Canvas3 = result;
				}
				else
				{
					var ex = new Exception("En error then forming svgCanvas");
					Logger.Error(ex);
					_sol.OnErrorOccurs(ex);
					return false;
				}

				// The result is sized to the larger of the two drawings in each dimension. Pan and
				// scale are then copied from Canvas1 onto both other canvases so all three line up
				// when switching.
				if (Canvas3.Width < Canvas2.Width)
					Canvas3.Width = Canvas2.Width;

				if (Canvas3.Height < Canvas2.Height)
					Canvas3.Height = Canvas2.Height;

				Canvas3.deltaX = Canvas2.deltaX = Canvas1.deltaX;
				Canvas3.deltaY = Canvas2.deltaY = Canvas1.deltaY;
				Canvas3.Scale = Canvas2.Scale = Canvas1.Scale;

				// Matched entries are removed from schema2Paths, so whatever remains after the
				// loop exists only in schema 2.
				var schema2Paths = Canvas2.Children.OfType<Path>().ToList();
				// Taken from Canvas3 before any schema 2 clones are added, so this list holds only
				// schema 1 shapes. Every Path Tag is cast to IGraphicObjectWithSP_ID; a Tag of any
				// other type throws and lands in the catch.
				var schema1Paths = Canvas3.Children.OfType<Path>().ToList();
				//Список графики без ИД (линий - возможно добавленные и удаленные)
				var schema2PathsWithoutId = schema2Paths.Where(x => string.IsNullOrEmpty(((IGraphicObjectWithSP_ID)x.Tag).SP_ID)).ToList();

				//Перебор графики схемы #2 (добавляем в Canvas3 и проставляем окрас)
				foreach (var item in schema1Paths)
				{
					// Shapes without an SP_ID can only be matched by geometry, and only against
					// schema 2 shapes that also lack an id. The first geometric match wins.
					if (string.IsNullOrEmpty(((IGraphicObjectWithSP_ID)item.Tag).SP_ID))
					{
						// Если не задан СПИД (линии, некоторые барды)
						Path add = null;
						//пробуем найти новую / удаленную линию
						foreach (var child in schema2PathsWithoutId)
						{
							// A matched shape is taken out of schema2PathsWithoutId too, so two identical
							// unnamed shapes in schema 1 cannot both match the same schema 2 shape.
							if (item.IsPathGraphicTheSame(child))
							{
								add = child;
								break;
							}
						}

						if (add != null)
						{
							item.SetPathColor(BaseBrush);
							schema2Paths.Remove(add);
							schema2PathsWithoutId.Remove(add);
						}
						else
						{
							// No unnamed schema 2 shape has this geometry, so the shape exists
							// only in schema 1.
							item.SetPathColor(Schema1IdBrush);
						}
					}
					else
					{// если есть ИД ищем его в Canvas2
						// Several schema 2 shapes may share the id, and each one is tried for the
						// same geometry. For example, a shape with id X that was moved gets
						// Schema1GraphicBrush here, while its schema 2 counterpart stays in
						// schema2Paths and is added later in Schema2GraphicBrush.
						var existsById = schema2Paths.Where(x => x.IsPathIdTheSame(item)).ToList();
						if (!existsById.Any())
						{
							item.SetPathColor(Schema1IdBrush);
						}
						else
						{
							Path mark = null;
							//пробуем найти графику в найденных по ИД элементах (возможно было смещение)
							foreach (var add in existsById)
							{
								if (item.IsPathGraphicTheSame(add))
								{
									mark = add;
									break;
								}
							}

							if (mark != null)
							{
								item.SetPathColor(BaseBrush);
								schema2Paths.Remove(mark);
							}
							else
							{
								item.SetPathColor(Schema1GraphicBrush);
							}
						}
					}
				}

                //добавляем в Canvas3 оставшуюся графику Схемы 2, не найденную в Схеме 1
                foreach (var child in schema2Paths)
                {
                    // Everything left in schema2Paths had no match. It is cloned into Canvas3 so
                    // the source Canvas2 is left unchanged, and unnamed leftovers are always drawn
                    // in Schema2IdBrush.
                    if (string.IsNullOrEmpty(((IGraphicObjectWithSP_ID)child.Tag).SP_ID))
                    {
                        var path = child.Clone();
                        Canvas3.Children.Add(path);
                        path.SetPathColor(Schema2IdBrush);
                    }
                    else
                    {
                        //Цвет зависит от того, есть ли в Схеме 1 элемент с таким ИД
                        var existsById = schema1Paths.Any(x => x.Uid != "2" && x.IsPathIdTheSame(child));
                        var path = child.Clone();
                        // The clone is tagged with Uid "2" to mark it as coming from schema 2, and
                        // shapes with that Uid are excluded from the id lookup above.
                        path.Uid = "2";
                        Canvas3.Children.Add(path);
                        path.SetPathColor(existsById ? Schema2GraphicBrush : Schema2IdBrush);
                    }
                }

                //TextBlock
                var schema2Texts = Canvas2.Children.OfType<TextBlock>().ToList();
				var schema1Texts = Canvas3.Children.OfType<TextBlock>().ToList();
				foreach (var text in schema1Texts)
				{
					// Text is matched one to one: a matched schema 2 text is removed, so it cannot
					// also match a second identical schema 1 text.
					var existsElement = schema2Texts.FirstOrDefault(x => x.IsTextBlockTheSame(text));
					if (existsElement == null)
					{
						text.Foreground = Schema1IdBrush;
						continue;
					}

					text.Foreground = BaseBrush;
					schema2Texts.Remove(existsElement);
				}

				foreach (var text in schema2Texts)
				{
					var newText = text.Clone();
					newText.Foreground = Schema2IdBrush;
					Canvas3.Children.Add(newText);

					var data = (IGraphicObjectWithSP_ID)text.Tag;

					// The position comes from the object's stored coordinates times the result
					// scale, which was set equal to Canvas1.Scale above.
					Canvas.SetLeft(newText, data.PositionX * Canvas3.Scale);
					Canvas.SetTop(newText, data.PositionY * Canvas3.Scale);
				}

				return true;
			}
			catch (Exception ex)
			{
				var exNew = new Exception("En error then forming compare canvas. Error message " + ex.Message);
				Logger.Error(exNew);
				_sol.OnErrorOccurs(exNew);
				return false;
			}
		}

		/// <summary>
		/// The default legend is black for a match, red for items found only in schema 1, and
		/// orange for an id present in both drawings with different graphics. Schema 2 leftovers
		/// are green when their id is absent from schema 1 and chartreuse when it is present. These
		/// brushes can be changed before CompareSchemas runs.
		/// </summary>
		public Brush BaseBrush { get; set; } = Brushes.Black;

		public Brush Schema1IdBrush { get; set; } = Brushes.Red;

		public Brush Schema2IdBrush { get; set; } = Brushes.Green;

		public Brush Schema1GraphicBrush { get; set; } = Brushes.Orange;

		public Brush Schema2GraphicBrush { get; set; } = Brushes.Chartreuse;

		internal CompProvider(XmlSolutionBase solution)
		{
			// This runs inside XmlSolutionBase's constructor, so Canvas1 is still null here.
			// Setting ShowSchema1 therefore only sets the flag, because ChangeViewSchema finds no
			// canvas to swap.
			_sol = solution;
			_sol.OpenCanvasSuccessed += Sol_OpenCanvasSuccessed;
			if (!ShowSchema1)
				ShowSchema1 = true;
		}

		void Sol_OpenCanvasSuccessed(SvgCanvasBase obj)
		{
			// A newly opened drawing becomes schema 1 and any old compare result is dropped.
			// Canvas2 is kept.
			Canvas3 = null;
			Canvas1 = _sol.ActiveCanvas;
			if (!ShowSchema1)
				ShowSchema1 = true;
			ViewSchemaChanged?.Invoke();
		}

		/// <summary>
		/// Открывает с дорожкой 
		/// </summary>
		/// <param name="fileName">имя файла с графикой</param>
		/// <param name="listNumber"></param>
		/// <returns></returns>
		public bool OpenSvgCanvas2(string fileName, int listNumber = 0)
		{
			try
			{
				// Both canvases are cleared first, so a failed load leaves no stale second drawing
				// or result. The file is loaded but not displayed.
				Canvas2 = null;
				Canvas3 = null;

				if (!System.IO.File.Exists(fileName))
				{
					// it does not exist
					var ex = new Exception("En error then forming svgCanvas: file '" + fileName + "' missing");
					Logger.Error(ex);
					_sol.OnErrorOccurs(ex);

					return false;
				}						
				Logger.Trace("This drawing is new. Get GetSvgCanvas");
				var result = SvgCanvasBase.InitializeDrawing(fileName, _sol, listNumber);
				if (result != null)
				{					
					Logger.Trace("Perform save canvas as Canvas2");
					Canvas2 = result;
				}
				else
				{
					var ex = new Exception("En error then forming svgCanvas");
					Logger.Error(ex);
					_sol.OnErrorOccurs(ex);

					return false;
				}

				return true;
			}
			finally 
			{
				// There is no catch block, so an exception from InitializeDrawing still reaches
				// the caller. The finally block returns the view to schema 1 on that path as well
				// as on the false returns.
				if (Canvas2 == null)
					ShowSchema1 = true;
			}
		}

		public void ClearComparing()
		{
			// Only the result is dropped; the displayed canvas and the ShowSchema flags are not
			// changed.
			Canvas3 = null;
		}
	}
}
