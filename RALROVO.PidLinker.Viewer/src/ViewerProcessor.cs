/*
 * Connects the viewer's main window to a shared SVG solution and, when given a pipe name, to a
 * named-pipe server that drives it. Commands arriving over the pipe are moved onto the window's
 * dispatcher and routed to open, select, close or fit operations, while menu handlers call the
 * same operations directly. Canvases the solution adds or removes are mirrored into the window's
 * background canvas, with a running counter keeping the newest one on top and active. Selections
 * in the viewer go back to the server as Show messages, and losing the pipe shuts the application
 * down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using RALROVO.PIDLinker.BaseCore.PIDAndXML;
using RALROVO.PIDLinker.BaseCore.CustomControls;

using MahApps.Metro.Controls.Dialogs;

using NLog;

using NamedPipeWrapper;
using PipeContainers;

using Microsoft.Win32;

namespace RALROVO.PidLinker.Viewer
{
    /// <summary>
    /// Both constructors subscribe to events of the process-wide solution, so every instance adds
    /// its handlers to the same shared object. The public constructor also starts the pipe client.
    /// </summary>
    internal sealed class ViewerProcessor : INotifyPropertyChanged
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        readonly string _pipeName;

        /// <summary>
        /// Read through the singleton on every access, so all members act on the one shared
        /// solution.
        /// </summary>
        static XmlSolutionBase SolutionBase { get { return XmlSolutionBaseSingleton.SolutionBase; } }
        MainWindow MainWindow { get; }

        /// <summary>
        /// Next free z-index for an added canvas. It starts at 0, goes up by one after each add,
        /// and is reset to 0 when all canvases are cleared. After three adds the canvases hold 0, 1
        /// and 2, and the counter is 3.
        /// </summary>
        int GraphicDrawingsMaxZOrder { get; set; }

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion PropertyChanged

        /// <summary>
        /// Raised with errors forwarded from the solution's own ErrorOccurs event.
        /// </summary>
        public event Action<Exception> ErrorOccurs;
        void OnErrorOccurs(Exception ex) { ErrorOccurs?.Invoke(ex); }

        /// <summary>
        /// Private, so callers go through the pipe-aware constructor. It only wires solution events
        /// and does not touch the pipe.
        /// </summary>
        ViewerProcessor(MainWindow window)
        {
            Logger.Trace("Start create view Processor");
            MainWindow = window;
            Logger.Trace("Create new solution");
            Logger.Trace(@"SolutionBase events subscription");
            SolutionBase.AddSvgCanvas += Solution_AddSvgCanvas;
            SolutionBase.RemoveSvgCanvas += Solution_RemoveSvgCanvas;
            SolutionBase.ClearSvgCanvases += Solution_ClearSvgCanvases;
            SolutionBase.ErrorOccurs += Solution_ErrorOccurs;
            SolutionBase.CanvasShapeClick += Solution_CanvasShapeClick;
        }

        /// <summary>
        /// pn is the pipe name. Null or empty leaves the viewer standalone, with no client created.
        /// </summary>
        public ViewerProcessor(MainWindow window, string pn) : this(window)
        {
            _pipeName = pn;
            StartListenerNamedPipe();
        }

        NamedPipeClient<PipeContainer> NamedPipeClient { get; set; }

        void StartListenerNamedPipe()
        {
            if (string.IsNullOrEmpty(_pipeName))
            {
                return;
            }

            Logger.Trace($"StartListener (pipename={_pipeName})");
            // Handlers are attached before Start so they are in place when the connection begins.
            NamedPipeClient = new NamedPipeClient<PipeContainer>(_pipeName);
            NamedPipeClient.Disconnected += OnDisconnected;
            NamedPipeClient.ServerMessage += NamedPipeClientMessage;
            NamedPipeClient.Error += NamedPipeClient_Error;
            NamedPipeClient.Start();
        }
        /// <summary>
        /// Losing the server ends the viewer. The message handler is detached first so nothing more
        /// is dispatched, then the UI dispatcher is shut down.
        /// </summary>
        void OnDisconnected(NamedPipeConnection<PipeContainer, PipeContainer> connection)
        {
            NamedPipeClient.ServerMessage -= NamedPipeClientMessage;
            Application.Current.Dispatcher.InvokeShutdown();
        }

        void NamedPipeClient_Error(Exception exception)
        {
            Logger.Error(exception, @"NamedPipe error");
        }

        /// <summary>
        /// Pipe messages arrive off the UI thread. Invoke runs the handler on the window's
        /// dispatcher at ContextIdle priority and waits for it to finish. An exception from
        /// MessageHandler, such as an unknown command, comes back here and is logged.
        /// </summary>
        void NamedPipeClientMessage(NamedPipeConnection<PipeContainer, PipeContainer> connection, PipeContainer message)
        {
            try
            {
                MainWindow.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    MessageHandler(message);
                }));
            }
            catch (Exception exception)
            {
                Logger.Error(exception, @"Pipe message handling error");
            }
        }

        /// <summary>
        /// Sends the active canvas's selected ids to the server as a Show command. It does nothing
        /// without a pipe client, an active canvas or a non-empty selection. The ids are copied
        /// into a new list for the message.
        /// </summary>
        public void FindInDb()
        {
            if (NamedPipeClient == null)
            {
                return;
            }
            List<string> selectedIds = SolutionBase.ActiveCanvas?.SelectedElementIds;
            if (selectedIds != null && selectedIds.Count > 0)
            {
                NamedPipeClient.PushMessage(new PipeContainer()
                {
                    Command = Commands.Show,
                    Arguments = new List<string>(selectedIds)
                });
            }
        }

        public void FitCanvasOrElements()
        {
            // The null-conditional makes this a no-op when no canvas is open.
            SolutionBase.ActiveCanvas?.FitCanvas(true);
        }

        /// <summary>
        /// Load uses only the first argument, as the file path, and Show passes all arguments as
        /// ids. Unload and Fit ignore their arguments.
        /// </summary>
        void MessageHandler(PipeContainer message)
        {
            switch (message.Command)
            {
                case Commands.Load:
                    OpenSchema(message.Arguments[0]);
                    break;
                case Commands.Show:
                    SelectElements(message.Arguments.ToArray());
                    break;
                case Commands.Unload:
                    CloseSchema();
                    break;
                case Commands.Fit:
                    FitCanvasOrElements();
                    break;
                default:
                    throw new Exception("Wrong command in message");
            }
        }

        public void CloseSchema()
        {
            SolutionBase.CloseSvgCanvases();
        }

        #region Solution events handlers

        /// <summary>
        /// Each new canvas goes on top of the stack and becomes active, so the last opened schema
        /// is the one shown and the one used for selection and fitting.
        /// </summary>
        void Solution_AddSvgCanvas(SvgCanvasBase can)
        {
            Logger.Trace(@"Perform Add canvas to BackgroundCanvas");
            MainWindow.BackgroundCanvas.Children.Add(can);
            Logger.Trace(@"Set ZIndex to canvas");
            Panel.SetZIndex(can, GraphicDrawingsMaxZOrder++);
            Logger.Trace(@"Set adding canvas as activeCanvas");
            SolutionBase.ActiveCanvas = can;
        }

        void Solution_RemoveSvgCanvas(SvgCanvasBase can)
        {
            Logger.Trace(@"Get canvas ZIndex");
            // The topmost canvas has the index below the counter, which holds the next free value.
            if (Panel.GetZIndex(can) == GraphicDrawingsMaxZOrder - 1)
            {
                Logger.Trace(@"Canvas ZIndex = maximum ZIdnex. ZIndex--");
                // Only removing the topmost canvas lowers the counter. Removing a lower one leaves
                // a gap: with canvases at 0, 1 and 2, removing 1 keeps the counter at 3.
                GraphicDrawingsMaxZOrder--;
            }

            Logger.Trace(@"Perform remove canvas in BackgroundCanvas");
            MainWindow.BackgroundCanvas.Children.Remove(can);

            Logger.Trace(@"Get canvases count in BackgroundCanvas");
            int childrenCount = MainWindow.BackgroundCanvas.Children.Count;

            // After removal the last child in the panel becomes active. With no children left, the
            // active canvas is not changed here.
            if (childrenCount > 0)
            {
                Logger.Trace("Canvases count ({0}) not zero. Set ActiveCanvas as previos canvas");
                SolutionBase.ActiveCanvas = MainWindow.BackgroundCanvas.Children[childrenCount - 1] as SvgCanvasBase;
            }
        }

        /// <summary>
        /// Runs when the solution drops all canvases. Resetting the counter lets the next canvas
        /// start again at z-index 0.
        /// </summary>
        void Solution_ClearSvgCanvases()
        {
            Logger.Trace(@"Perform clear all canvases in BackgroundCanvas");
            MainWindow.BackgroundCanvas.Children.Clear();
            Logger.Trace("Set MaxZOrder=0");
            GraphicDrawingsMaxZOrder = 0;
        }

        void Solution_ErrorOccurs(Exception ex)
        {
            OnErrorOccurs(ex);
        }

        void Solution_CanvasShapeClick(string[] spid)
        {
            Logger.Info("Select element with SPID='" + string.Join(",", spid) + "'");
        }

        #endregion Solution events handlers

        #region Menu events handlers
        /// <summary>
        /// Cancelling or closing the dialog throws instead of returning, so the caller sees an
        /// unchosen file as an exception.
        /// </summary>
        public void OpenSchema()
        {
            Logger.Trace(@"Create and open file dialog");
            OpenFileDialog ofd = new OpenFileDialog
            {
                Filter = "SVG 2D files (*.svg)|*.svg"
            };

            if (ofd.ShowDialog() == true)
            {
                OpenSchema(ofd.FileName);
            }
            else
            {
                throw new Exception(@"There is no file selected");
            }
        }

        public void OpenSchema(string fn)
        {
            Logger.Debug($@"Try open svg file '{fn}'");
            SolutionBase.OpenSvgCanvas(fn, 0);
            MainWindow.Title = @"PlantViewer 2D: " + System.IO.Path.GetFileNameWithoutExtension(fn);
            Logger.Trace(@"Fit schema");
            SolutionBase.ActiveCanvas.FitCanvas(true);
        }

        internal void SchemaViewOnly_MnuCustomSelectSettings_Click(object sender, RoutedEventArgs e)
        {
            // Toggles custom element colours. The brush table gets its three default entries only
            // when it is found empty, so toggling again keeps any entries already there.
            SolutionBase.SelectionSettings.UseCustomElementsColor = !SolutionBase.SelectionSettings.UseCustomElementsColor;
            if (SolutionBase.SelectionSettings.CurrentElementBrushes.Count == 0)
            {
                SolutionBase.SelectionSettings.CurrentElementBrushes.Add(@"B1CFA3B5369140EF8C2DDF6FB8AD11DD", Brushes.Green);
                SolutionBase.SelectionSettings.CurrentElementBrushes.Add(@"98C66AF6A90D4F18A1C59F779B7F02B2", Brushes.Aqua);
                SolutionBase.SelectionSettings.CurrentElementBrushes.Add(@"21283DA9E61F42998EE40B3450256F0A", Brushes.Blue);
            }
        }

        internal async void SchemaViewOnly_MnuGetListCount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Logger.Info(@"Menu get list count clicked");
                // Shows the active canvas's sheet count. Any error, including one from counting,
                // is logged and shown in a second dialog.
                await DialogManager.ShowMessageAsync(MainWindow, @"Количество листов в схеме", SolutionBase.GetActiveCanvasListCount().ToString());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                await DialogManager.ShowMessageAsync(MainWindow, @"Error occurs", ex.Message);
            }
        }
        internal async void SchemaViewOnly_MnuSetListNumber_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Logger.Info(@"Menu set list number clicked");
                string num = await DialogManager.ShowInputAsync(MainWindow, @"Перейти на лист", @"Введите номер листа");
                // The dialog text is read as a 1-based sheet number and turned into a 0-based
                // index, so entering 3 gives 2. Non-numeric or empty input, or cancelling the
                // dialog (which yields null), falls back to index 0.
                int idx = 0;
                try
                {
                    idx = int.Parse(num) - 1;
                }
                catch { idx = 0; }
                SolutionBase.OpenList(idx);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                await DialogManager.ShowMessageAsync(MainWindow, @"Error occurs", ex.Message);
            }
        }
        #endregion Menu events handlers

        /// <summary>
        /// Passes straight through to the solution's compare provider. No PropertyChanged is raised
        /// here.
        /// </summary>
        public bool CompareSchemasToolIsVisible
        {
            get { return SolutionBase.CompareProvider.Comparing; }
            set { SolutionBase.CompareProvider.Comparing = value; }
        }

        /// <summary>
        /// Restores a minimized window and brings it to the front. Setting Topmost on and then off
        /// raises it above other windows without leaving it pinned on top.
        /// </summary>
        void ActivateWindow(bool isActivate)
        {
            if (isActivate)
            {
                Logger.Debug("Activate window");
                if (MainWindow.WindowState == WindowState.Minimized)
                {
                    MainWindow.WindowState = WindowState.Normal;
                }
                MainWindow.Activate();
                MainWindow.Topmost = true;
                MainWindow.Topmost = false;
            }
            else
            {
                Logger.Debug("Deactivate window");
                MainWindow.WindowState = WindowState.Minimized;
            }
        }


        /// <summary>
        /// Used by Show commands from the pipe and by direct callers. After the solution selects
        /// the ids, the window is raised so the user sees the result.
        /// </summary>
        public void SelectElements(string[] spids)
        {
            Logger.Debug($"Try select element with spid count='{spids.Length}'");
            SolutionBase.SelectElements(spids);
            ActivateWindow(true);
        }
    }
}
