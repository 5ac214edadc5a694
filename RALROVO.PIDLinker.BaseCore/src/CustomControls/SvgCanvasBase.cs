/*
 * Loads an SVG drawing into a WPF canvas and lets the user pan, zoom, fit and select on it.
 * InitializeDrawing or InitializeISO reads the file, adds the resulting paths and text blocks as
 * children and sizes the canvas from the geometry's right and bottom extents. Zooming goes through
 * the Scale setter, which rescales child geometry, stroke widths and text in place instead of
 * using a render transform. Panning and fitting move the canvas inside its parent canvas through
 * Canvas.Left/Top. A left click runs a widening hit test and raises ShapeClick. ChangeSelection
 * then restyles the matching paths, reading brushes and the move button from the static SolBase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using RALROVO.PIDLinker.BaseCore.PIDAndXML;
using RALROVO.PIDLinker.BaseCore;
using RALROVO.PIDLinker.BaseCore.SVG;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.Helpers;
using RALROVO.PIDLinker.Common.Interfaces;
using Path = System.Windows.Shapes.Path;


namespace RALROVO.PIDLinker.BaseCore.CustomControls
{
    /// <summary>
    /// Canvas that owns the drawing's shapes and is meant to sit inside a parent Canvas, which
    /// provides the viewport used for panning, zooming and fitting.
    /// </summary>
    public class SvgCanvasBase : Canvas, IDisposable
    {
        /// <summary>
        ///     Погрешность хит-теста при выборке элемента на канвасе
        /// </summary>
        private readonly float[] _selectElementHitTestArray = { 20f, 5f, 2.5f, 1.5f, 1f };

        /// <summary>
        ///     Погрешность расчетов для проверки координат диапазонов линий
        /// </summary>
        private const double Tolerance = 0.00001;

        /// <summary>
        ///     Погрешность определения движения мыши при выбро элемента
        /// </summary>
        private const float MouseMoveTolerance = 2f;

        /// <summary>
        ///     Погрешность хит-теста элемента при выборке
        /// </summary>
        private const float SelectElementAccuracy = 20f;

        /// <summary>
        ///     Фигура, на которую был клик
        /// </summary>
        private Shape _hitTestShape;

        /// <summary>
        ///     Начальное положение канвы
        /// </summary>
        private double _firstXPos;

        /// <summary>
        ///     Начальное положение канвы
        /// </summary>
        private double _firstYPos;

        /// <summary>
        ///     Положение мышки при старте перемещения
        /// </summary>
        private Point _mousePosStart;

        /// <summary>
        ///     Признак перемещения канвы
        /// </summary>
        private bool _isCanvasMoving;

        protected static Dictionary<string, Point> CoordinateCorrections;

        protected static Dictionary<string, List<FrameworkElement>> DrawingShapes;

        protected static Dictionary<string, Point> DrawingBounds;

        protected static List<Shape> ResultShapes;

        protected static List<string> ResultReprIds;

        /// <summary>
        /// Static, so every canvas instance shares the solution last passed to InitializeDrawing;
        /// the mouse handlers, ChangeSelection and the initializers read MoveButton and
        /// SelectionSettings from it, so it has to be set before input or selection reaches any
        /// canvas.
        /// </summary>
        protected static XmlSolutionBase SolBase { get; set; }

        protected const double CanvasElementsPadding = 40;

        /// <summary>
        ///     Родительская канва
        /// </summary>
        private Canvas BackgroundCanvas
        {
            // Null when the canvas is not hosted directly in a Canvas; panning and ZoomCanvas then
            // do nothing.
            get { return Parent as Canvas; }
        }

        /// <summary>
        ///     Путь к файлу
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        ///     Номер листа в списке
        /// </summary>
        public int ListNumber { get; private set; }

        /// <summary>
        ///     Всего листов в списке
        /// </summary>
        public int ListCount { get; private set; }

        /// <summary>
        ///     Кэф увеличения
        /// </summary>
        private double _scale = 1;

        /// <summary>
        /// Cumulative zoom factor relative to the geometry as loaded, so Width equals the unscaled
        /// width times Scale.
        /// </summary>
        internal double Scale
        {
            get
            {
                return _scale;
            }

            set
            {
                // The ratio has to be taken before _scale is overwritten: going from 2 to 3
                // multiplies every coordinate by 1.5, which turns geometry laid out at scale 2
                // into geometry at scale 3.
                SetCorrectScaleSize(value / _scale);
                _scale = value;
            }
        }

        /// <summary>
        /// Shorthand for this canvas's Canvas.Left, its offset inside the parent canvas; deltaY
        /// below does the same for Canvas.Top.
        /// </summary>
        internal double deltaX
        {
            get
            {
                return (double)GetValue(LeftProperty);
            }

            set
            {
                SetValue(LeftProperty, value);
            }
        }

        internal double deltaY
        {
            get
            {
                return (double)GetValue(TopProperty);
            }

            set
            {
                SetValue(TopProperty, value);
            }
        }

        /// <summary>
        ///     Свободное место при подгонке размера
        /// </summary>
        public double FitFreeSpacePercent { get; set; } = 0.05; //Свободное по краям место
        /// <summary>
        /// Rescales the canvas size and the children in place by a relative factor, so coordinates
        /// read from children afterwards are in scaled units; FitSelectedElements relies on this
        /// when it divides bounds by Scale.
        /// </summary>
        private void SetCorrectScaleSize(double change)
        {
            Width *= change;
            Height *= change;
            foreach (var path in Children.OfType<Path>())
            {
                path.StrokeThickness = path.StrokeThickness * change;


                // Each Path child is expected to carry a PathGeometry; only LineSegment and
                // ArcSegment points are scaled, and other segment kinds are left as they are.
                foreach (var pf in ((PathGeometry)path.Data).Figures)
                {
                    pf.StartPoint = new Point(pf.StartPoint.X * change, pf.StartPoint.Y * change);
                    foreach (var seg in pf.Segments)
                    {
                        if (seg is LineSegment line)
                        {
                            line.Point = new Point(line.Point.X * change, line.Point.Y * change);
                        }
                        else if (seg is ArcSegment arc)
                        {
                            arc.Point = new Point(arc.Point.X * change, arc.Point.Y * change);
                            arc.Size = new Size(arc.Size.Width * change, arc.Size.Height * change);
                        }
                    }
                }
            }

            foreach (var o in Children.OfType<TextBlock>())
            {
                o.FontSize *= change;
                SetLeft(o, GetLeft(o) * change);
                SetTop(o, GetTop(o) * change);
                // Only wrapping text has a fixed width that must grow with the font; other text
                // blocks size themselves to their content.
                if (o.TextWrapping == TextWrapping.Wrap)
                {
                    o.Width *= change;
                }
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Изменение положения текста в зависимости от масштаба
            foreach (var textBlock in Children.OfType<TextBlock>())
            {
                SetLeft(textBlock, GetLeft(textBlock));
                SetTop(textBlock, GetTop(textBlock));
            }
        }

        /// <summary>
        /// Starts a pan only for the button configured in SolBase.MoveButton, recording the pointer
        /// position relative to the parent and the canvas's starting offset.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.ChangedButton == SolBase.MoveButton)
            {
                if (BackgroundCanvas == null)
                {
                    return;
                }

                _mousePosStart = e.GetPosition(BackgroundCanvas);
                // Canvas.Left and Canvas.Top are NaN until set explicitly, so NaN is treated as
                // offset 0 to keep the later arithmetic finite.
                _firstXPos = (double)GetValue(LeftProperty);
                if (double.IsNaN(_firstXPos))
                {
                    _firstXPos = 0;
                }

                _firstYPos = (double)GetValue(TopProperty);
                if (double.IsNaN(_firstYPos))
                {
                    _firstYPos = 0;
                }

                _isCanvasMoving = true;
            }
        }

        /// <summary>
        /// While a pan is active, the canvas offset becomes the starting offset plus the pointer's
        /// displacement since the press; e.g. start (100,50), now (130,40), first offset (10,10)
        /// gives Left 40, Top 0.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_isCanvasMoving)
            {
                var isCanvasMoving = false;
                // The button state is checked on every move because a release outside the control
                // may never raise OnMouseUp here; once the configured button is up, the pan ends.
                switch (SolBase.MoveButton)
                {
                    case MouseButton.Left:
                        isCanvasMoving = e.LeftButton == MouseButtonState.Pressed;
                        break;
                    case MouseButton.Right:
                        isCanvasMoving = e.RightButton == MouseButtonState.Pressed;
                        break;
                    case MouseButton.Middle:
                        isCanvasMoving = e.MiddleButton == MouseButtonState.Pressed;
                        break;
                }

                if (isCanvasMoving)
                {
                    var pos = e.GetPosition(BackgroundCanvas);
                    SetValue(LeftProperty, pos.X - _mousePosStart.X + _firstXPos);
                    SetValue(TopProperty, pos.Y - _mousePosStart.Y + _firstYPos);
                }
                else
                {
                    _isCanvasMoving = false;
                }
            }
        }

        /// <summary>
        /// Decides whether a release counts as a drag rather than a click: more than
        /// MouseMoveTolerance (2 units) on either axis from the press point counts as movement.
        /// </summary>
        private bool IsMouseMoved(Point pos)
        {
            // _mousePosStart is set only in OnMouseDown for the move button; while it is still at
            // the origin, the method reports movement, and OnMouseUp skips selection.
            if (Math.Abs(_mousePosStart.X) < Tolerance && Math.Abs(_mousePosStart.Y) < Tolerance)
            {
                return true;
            }

            return Math.Abs(pos.X - _mousePosStart.X) > MouseMoveTolerance || Math.Abs(pos.Y - _mousePosStart.Y) > MouseMoveTolerance;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // Any button release ends a pan, whichever button started it.
            _isCanvasMoving = false;
            var pos = e.GetPosition(BackgroundCanvas);

            // Selection happens only for a left-button release that did not move; when the move
            // button is also Left, a drag ends without selecting.
            if (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Released && !IsMouseMoved(pos))
            {
                //Позицию берем от канвы, чтобы hit-тест не учитывал скейл и смещения
                pos = e.GetPosition(this);
                _hitTestShape = null;
                foreach (var eHitTest in _selectElementHitTestArray)
                {
                    // Tries a circle of radius 1 first and widens up to 20, so with close shapes
                    // the one nearest the click wins, and a lone thin line can still be hit from
                    // up to 20 units away.
                    var circleHitGeometry = new EllipseGeometry(pos, SelectElementAccuracy / eHitTest, SelectElementAccuracy / eHitTest);
                    VisualTreeHelper.HitTest(this, MyHitTestFilter, MyHitTestResult, new GeometryHitTestParameters(circleHitGeometry));
                    if (_hitTestShape != null)
                    {
                        break;
                    }
                }

                // A miss without Ctrl raises ShapeClick with null, which subscribers can treat as
                // clearing the selection; a Ctrl-click miss raises nothing, so a multi-selection
                // is kept.
                if (_hitTestShape == null && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    ShapeClick?.Invoke(null, false);
                }
            }
        }

        /// <summary>
        /// Only shapes whose Tag implements IGraphicObjectWithSP_ID with a non-empty SP_ID can be
        /// hit; other shapes and their children are skipped, and non-shape visuals such as the
        /// canvas itself are skipped while their children are still visited.
        /// </summary>
        private HitTestFilterBehavior MyHitTestFilter(DependencyObject hitTestTarget)
        {
            var shape = (hitTestTarget as Shape);
            if (shape != null)
            {
                var element = shape.Tag as IGraphicObjectWithSP_ID;
                if (element == null)
                {
                    return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                }

                if (String.IsNullOrEmpty(element.SP_ID))
                {
                    return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                }

                return HitTestFilterBehavior.ContinueSkipChildren;
            }

            return HitTestFilterBehavior.ContinueSkipSelf;
        }

        public event Action<Shape, bool> ShapeClick;
        /// <summary>
        /// Called for the first shape that passes the filter and intersects the circle; it records
        /// the shape so OnMouseUp stops widening, raises ShapeClick with the Ctrl state, and
        /// returns Stop so at most one shape is reported per pass.
        /// </summary>
        private HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            _hitTestShape = result.VisualHit as Shape;
            if (_hitTestShape != null)
            {
                bool isCtrlClic = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                ShapeClick?.Invoke(_hitTestShape, isCtrlClic);
            }
            return HitTestResultBehavior.Stop;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            ZoomCanvas(e.Delta);
        }

        /// <summary>
        /// Zooms by a wheel delta, choosing a new offset so that a particular point stays fixed on
        /// screen, then applies the scale through the Scale setter.
        /// </summary>
        public void ZoomCanvas(int delta)
        {
            if (BackgroundCanvas == null)
            {
                return;
            }

            // A standard wheel notch of 120 gives a step of 1.12, and -120 gives 0.88.
            var step = 1 + (delta / 1000.0);
            var ePtTop = GetValue(TopProperty) as double?;
            var ePtLeft = GetValue(LeftProperty) as double?;
            if (ePtTop == null || ePtLeft == null)
            {
                return;
            }

            var x = double.IsNaN((double)ePtLeft) ? 0 : (double)ePtLeft;
            var y = double.IsNaN((double)ePtTop) ? 0 : (double)ePtTop;
            var cw = BackgroundCanvas.ActualWidth;
            var ch = BackgroundCanvas.ActualHeight;
            double x1;
            // When the canvas's left edge lies right of the viewport centre, that left edge stays
            // put and the drawing grows to the right.
            if (x > cw / 2)
            {
                x1 = x;
            }
            else if (x + ActualWidth < cw / 2)
            {
                // When the whole canvas lies left of the centre, the right edge stays put: the new
                // right edge is x1 + step*W = x + W.
                x1 = (x - (step - 1) * ActualWidth);
            }
            else
            {
                // Otherwise the viewport centre stays over the same drawing point; e.g. cw=800,
                // x=100, step=1.12 gives x1 = -400*0.12 + 112 = 64, and the point at 300 canvas
                // units maps to 64 + 1.12*300 = 400 again.
                x1 = (-0.5 * cw) * (step - 1) + x * step;
            }

            double y1;
            if (y > ch / 2)
            {
                y1 = y;
            }
            else if (y + ActualHeight < ch / 2)
            {
                y1 = (y - (step - 1) * ActualHeight);
            }
            else
            {
                y1 = (-0.5 * ch) * (step - 1) + y * step;
            }

            SetValue(LeftProperty, x1);
            SetValue(TopProperty, y1);
            // The offset is set from ActualWidth/ActualHeight measured before this step, which is
            // why the scale change comes last.
            Scale = Scale * step;
        }

        /// <summary>
        ///     Подгоняет размер карты под форму
        /// </summary>
        /// <param name="useForFitSelectedElements">Подгонка в размерам выбранных элементов</param>
        public void FitCanvas(bool useForFitSelectedElements = true)
        {
            // With a non-empty selection the fit targets the selected paths; otherwise the whole
            // drawing is fitted.
            if (useForFitSelectedElements && SelectedElementIds != null && SelectedElementIds.Count > 0)
            {
                FitSelectedElements();
                return;
            }

            // Uses the unscaled size stored by the initializers, so the result is an absolute
            // scale; e.g. viewport 1000x600, 5% margins, drawing 2000x800 gives min(900/2000,
            // 540/800) = 0.45.
            var scaleX = (1 - FitFreeSpacePercent * 2) * BackgroundCanvas.ActualWidth / _widthWithoutScale;
            var scaleY = (1 - FitFreeSpacePercent * 2) * BackgroundCanvas.ActualHeight / _heightWithoutScale;
            Scale = Math.Min(scaleX, scaleY);

            // Width and Height already reflect the new Scale, so this centres the drawing: in the
            // example above, Width 900 gives Left 50 and Height 360 gives Top 120.
            var dX = (BackgroundCanvas.ActualWidth - Width) / 2;
            var dY = (BackgroundCanvas.ActualHeight - Height) / 2;
            SetValue(LeftProperty, dX);
            SetValue(TopProperty, dY);
        }

        /// <summary>
        ///     Подгоняет размер выбранных элементов под форму
        /// </summary>
        /// <param name="freeSpacePercent">Свободное пространство вокруг выбранных элементов</param>
        public void FitSelectedElements(double freeSpacePercent = 0.3)
        {
            // Gathers the union of the current (scaled) bounds of all paths whose SP_ID is
            // selected; each path's Tag must implement IGraphicObjectWithSP_ID.
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var p in Children.OfType<Path>())
            {
                IGraphicObjectWithSP_ID element = (IGraphicObjectWithSP_ID)p.Tag;
                if (SelectedElementIds.FirstOrDefault(x => x == element.SP_ID) != null)
                {
                    if (minX > p.Data.Bounds.Left)
                    {
                        minX = p.Data.Bounds.Left;
                    }

                    if (minY > p.Data.Bounds.Top)
                    {
                        minY = p.Data.Bounds.Top;
                    }

                    if (maxX < p.Data.Bounds.Right)
                    {
                        maxX = p.Data.Bounds.Right;
                    }

                    if (maxY < p.Data.Bounds.Bottom)
                    {
                        maxY = p.Data.Bounds.Bottom;
                    }
                }
            }

            // Dividing by the current Scale converts the bounds to unscaled drawing units, so the
            // new Scale computed below is absolute rather than relative.
            minX /= Scale;
            maxX /= Scale;
            minY /= Scale;
            maxY /= Scale;

            var deltaX = maxX - minX;
            var deltaY = maxY - minY;
            // E.g. a selection spanning 200x100 unscaled units in a 1000x600 viewport with 30%
            // margins gives min(400/200, 240/100) = 2.
            var scaleX = (1 - (2 * freeSpacePercent)) * BackgroundCanvas.ActualWidth / deltaX;
            var scaleY = (1 - (2 * freeSpacePercent)) * BackgroundCanvas.ActualHeight / deltaY;
            Scale = Math.Min(scaleX, scaleY);

            var dX = (BackgroundCanvas.ActualWidth - deltaX * Scale) / 2;
            var dY = (BackgroundCanvas.ActualHeight - deltaY * Scale) / 2;
            // Shifts the canvas so the selection's scaled top-left lands at the margin: with minX
            // 100, Scale 2 and dX 300, Left is 100 and the selection covers 300..700 of a
            // 1000-wide viewport.
            SetValue(LeftProperty, (-minX * Scale + dX));
            SetValue(TopProperty, (-minY * Scale + dY));
        }

        protected void AddChildren(FrameworkElement element)
        {
            Children.Add(element);
        }

        /// <summary>
        ///     Выбранные элементы
        /// </summary>
        public List<string> SelectedElementIds { get; protected set; }

        /// <summary>
        ///     Меняет выбор элементов на канве
        /// </summary>
        protected internal void ChangeSelection(IGraphicObjectWithSP_ID solSelectedSPIDOld, IGraphicObjectWithSP_ID solSelectedSPIDNew)
        {
            // Wraps single old and new selections into lists, treating null as an empty selection,
            // and delegates to the list overload.
            List<IGraphicObjectWithSP_ID> objSolSelectedSPIDNew = new List<IGraphicObjectWithSP_ID>();
            if (solSelectedSPIDNew != null)
            {
                objSolSelectedSPIDNew.Add(solSelectedSPIDNew);
            }

            List<IGraphicObjectWithSP_ID> objSolSelectedSPIDOld = new List<IGraphicObjectWithSP_ID>();
            if (solSelectedSPIDOld != null)
            {
                objSolSelectedSPIDOld.Add(solSelectedSPIDOld);
            }

            ChangeSelection(objSolSelectedSPIDOld, objSolSelectedSPIDNew);
        }

        /// <summary>
        /// Restores the previous selection's look, then applies the selected look to the new one,
        /// and stores the new SP_IDs as SelectedElementIds.
        /// </summary>
        protected internal void ChangeSelection(List<IGraphicObjectWithSP_ID> solSelectedSPIDOld, List<IGraphicObjectWithSP_ID> solSelectedSPIDNew)
        {
            var objSolSelectedSpidNew = new List<string>();
            var objSolSelectedSpidOld = new List<string>();

            if (solSelectedSPIDNew != null)
            {
                objSolSelectedSpidNew = solSelectedSPIDNew.Select(x => x.SP_ID).ToList();
            }
            if (solSelectedSPIDOld != null)
            {
                objSolSelectedSpidOld = solSelectedSPIDOld.Select(x => x.SP_ID).ToList();
            }
            SelectedElementIds = objSolSelectedSpidNew;
            foreach (var p in this.Children.OfType<Path>())
            {
                IGraphicObjectWithSP_ID element = (IGraphicObjectWithSP_ID)p.Tag;
                // Restoring comes before highlighting in each iteration, so an element in both
                // lists has its thickness divided and then multiplied again and keeps its
                // highlight without the width compounding.
                if (objSolSelectedSpidOld.Count > 0)
                {
                    if (objSolSelectedSpidOld.FirstOrDefault(x => x == element.SP_ID) != null)
                    {
                        if (SolBase.SelectionSettings.UseCustomElementsColor) //Выбрана цветовая палитра
                        {
                            if (SolBase.SelectionSettings.CurrentElementBrushes.ContainsKey(element.SP_ID))
                            {
                                p.Stroke = SolBase.SelectionSettings.CurrentElementBrushes[element.SP_ID];
                            }
                            else //На всякий случай на случай ошибки. Хотя не должен выполняться
                            {
                                p.Stroke = SolBase.SelectionSettings.BaseElementBrush;
                            }
                        }
                        else //Цвета элементов по умолчанию
                        {
                            p.Stroke = element.Stroke;
                        }

                        if (SolBase.SelectionSettings.ZOrder != 0)
                        {
                            if (element.ZOrder != 0)
                            {
                                p.SetValue(Panel.ZIndexProperty, element.ZOrder);
                            }
                            else //возвращаем положение по умолчанию
                            {
                                p.SetValue(Panel.ZIndexProperty, 1);
                            }
                        }

                        // Undoes the multiplication applied on selection; this works only if the
                        // caller passes the previously highlighted elements as the old selection,
                        // otherwise widths drift.
                        p.StrokeThickness = p.StrokeThickness / SolBase.SelectionSettings.ThicknessMultiple;
                        p.Effect = null;
                    }
                }

                // Highlighting replaces the stroke, raises the path to the configured Z-index when
                // that setting is non-zero, thickens the stroke and applies the selection effect.
                if (objSolSelectedSpidNew.Count > 0 && objSolSelectedSpidNew.FirstOrDefault(x => x == element.SP_ID) != null)
                {
                    p.Stroke = SolBase.SelectionSettings.SelectedBrush;
                    if (SolBase.SelectionSettings.ZOrder != 0)
                    {
                        p.SetValue(Panel.ZIndexProperty, SolBase.SelectionSettings.ZOrder);
                    }

                    p.StrokeThickness =
                        p.StrokeThickness * SolBase.SelectionSettings.ThicknessMultiple;
                    p.Effect = SolBase.SelectionSettings.Effect;
                }
            }
        }

        /// <summary>
        /// Builds a canvas for one sheet of an SVG file; when the file is missing, it shows a
        /// message box and returns null.
        /// </summary>
        public static SvgCanvasBase InitializeDrawing(string svgFileName, XmlSolutionBase solution, int sheetIndex = 0)
        {
            if (!File.Exists(svgFileName))
            {
                MessageBox.Show("Файл " + svgFileName + " не найден");
                return null;
            }

            // This replaces the static solution used by all canvases, not only the one being
            // created.
            SolBase = solution;
            var svgFacade = new SvgFacadeBase();
            svgFacade.ReadSvg(svgFileName);
            var fes = svgFacade.GetWPFShapesFromDrawingStructure(sheetIndex);
            // The sheet count is stored on the canvas as ListCount so callers can page through
            // sheets via ListNumber.
            int c = svgFacade.GetWPFListCount();
            SvgCanvasBase canvas = new SvgCanvasBase
            {
                FileName = svgFileName,
                Background = Brushes.GhostWhite,
                ListNumber = sheetIndex,
                ListCount = c
            };
            double maxX = 0, maxY = 0;
            // Each Shape from the facade is cast to Path to read its bounds; the running maxima
            // track the drawing's right and bottom extents, and the top-left is taken to be the
            // origin.
            foreach (var shape in fes.OfType<Shape>())
            {
                canvas.AddChildren(shape);
                Rect bounds = ((Path)shape).Data.Bounds;
                if (maxY < bounds.Top + bounds.Height)
                {
                    maxY = (float)(bounds.Top + bounds.Height);
                }

                if (maxX < bounds.Left + bounds.Width)
                {
                    maxX = (float)(bounds.Left + bounds.Width);
                }

                //Получение глубины
                IGraphicObjectWithSP_ID element = (IGraphicObjectWithSP_ID)shape.Tag;
                // A ZOrder of 0 means the default Z-index is kept.
                if (element.ZOrder != 0)
                {
                    shape.SetValue(Panel.ZIndexProperty, element.ZOrder);
                }

                // With the custom palette, elements without an entry fall back to
                // BaseElementBrush, the same rule ChangeSelection uses when restoring.
                if (SolBase.SelectionSettings.UseCustomElementsColor)
                {
                    shape.Stroke = SolBase.SelectionSettings.CurrentElementBrushes.ContainsKey(element.SP_ID)
                        ? SolBase.SelectionSettings.CurrentElementBrushes[element.SP_ID]
                        : SolBase.SelectionSettings.BaseElementBrush;
                }
            }

            // Adds a margin to the extent; if CanvasMarginPercent were 0.05, a maxX of 1000 would
            // give 1000*1.1/1.05 ≈ 1047.6. The value is also kept as the unscaled size for
            // FitCanvas.
            canvas.Width = canvas._widthWithoutScale = maxX * (1 + Constants.CanvasMarginPercent * 2) / (1 + Constants.CanvasMarginPercent);
            canvas.Height = canvas._heightWithoutScale = maxY * (1 + Constants.CanvasMarginPercent * 2) / (1 + Constants.CanvasMarginPercent);

            foreach (var textBlock in fes.OfType<TextBlock>())
            {
                IGraphicObjectWithSP_ID element = (IGraphicObjectWithSP_ID)textBlock.Tag;
                // Text blocks are added only when their element has both X and Y entries, are
                // placed at PositionX/PositionY and do not enlarge the canvas size.
                if (element.ContainsKey("X") && element.ContainsKey("Y"))
                {
                    canvas.AddChildren(textBlock);
                    SetLeft(textBlock, element.PositionX);
                    SetTop(textBlock, element.PositionY);

                    //Получение глубины
                    if (element.ZOrder != 0)
                    {
                        textBlock.SetValue(Panel.ZIndexProperty, element.ZOrder);
                    }
                }
            }

            return canvas;
        }

        /// <summary>
        /// Builds a single-sheet canvas from the ISO structure of an SVG file; unlike
        /// InitializeDrawing, it leaves SolBase and element strokes untouched.
        /// </summary>
        public static SvgCanvasBase InitializeISO(string svgFileName)
        {
            if (!File.Exists(svgFileName))
            {
                MessageBox.Show("Файл " + svgFileName + " не найден");
                return null;
            }

            var svgFacade = new SvgFacadeBase();
            svgFacade.ReadSvg(svgFileName);
            var fes = svgFacade.GetWPFShapesFromISOStructure(0);
            SvgCanvasBase canvas = new SvgCanvasBase
            {
                FileName = svgFileName,
                Background = Brushes.GhostWhite,
                ListNumber = 0, ListCount = 1
            };
            double maxX = 0, maxY = 0;
            foreach (var shape in fes.OfType<Shape>())
            {
                canvas.AddChildren(shape);
                Rect bounds = ((Path)shape).Data.Bounds;
                if (maxY < bounds.Top + bounds.Height)
                {
                    maxY = (float)(bounds.Top + bounds.Height);
                }

                if (maxX < bounds.Left + bounds.Width)
                {
                    maxX = (float)(bounds.Left + bounds.Width);
                }

                //Получение глубины
                IGraphicObjectWithSP_ID element = (IGraphicObjectWithSP_ID)shape.Tag;
                if (element.ZOrder != 0)
                {
                    shape.SetValue(Panel.ZIndexProperty, element.ZOrder);
                }
            }

            foreach (var textBlock in fes.OfType<TextBlock>())
            {
                IGraphicObjectWithSP_ID element = (IGraphicObjectWithSP_ID)textBlock.Tag;
                if (element.ContainsKey("X") && element.ContainsKey("Y"))
                {
                    canvas.AddChildren(textBlock);
                    SetLeft(textBlock, element.PositionX);
                    SetTop(textBlock, element.PositionY);

                    // Text also extends the extent here, using the text block's ActualWidth and
                    // ActualHeight at this point.
                    if (maxY < element.PositionY + textBlock.ActualHeight)
                    {
                        maxY = (float)(element.PositionY + textBlock.ActualHeight);
                    }

                    if (maxX < element.PositionX + textBlock.ActualWidth)
                    {
                        maxX = (float)(element.PositionX + textBlock.ActualWidth);
                    }

                    //Получение глубины
                    if (element.ZOrder != 0)
                    {
                        textBlock.SetValue(Panel.ZIndexProperty, element.ZOrder);
                    }
                }
            }

            // Adds a fixed 5% to each extent and stores it as the unscaled size for FitCanvas.
            canvas.Width = canvas._widthWithoutScale = maxX * 1.05;
            canvas.Height = canvas._heightWithoutScale = maxY * 1.05;
            return canvas;
        }

        private double _widthWithoutScale;
        private double _heightWithoutScale;

        #region Реализация IDisposable

        /// <summary>
        /// Guards against running the cleanup twice when Dispose is called repeatedly or by the
        /// finalizer after an explicit Dispose.
        /// </summary>
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern: managed cleanup runs only when disposing is true, because
        /// during finalization other managed objects may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                FreeManagedOnDispose();
            }

            FreeUnmanagedOnDispose();
            _disposed = true;
        }

        ~SvgCanvasBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Unregisters the canvas from the shared solution, so a disposed canvas is no longer held
        /// by SolBase.
        /// </summary>
        private void FreeManagedOnDispose()
        {
            // Удаление из глобального контекста

            SolBase?.RemoveDrawingCanvas(this);
        }

        private void FreeUnmanagedOnDispose()
        {
        }

        #endregion

        private static readonly LoggerExtended Logger = (LoggerExtended)NLog.LogManager.GetCurrentClassLogger(typeof(LoggerExtended));
    }
}
