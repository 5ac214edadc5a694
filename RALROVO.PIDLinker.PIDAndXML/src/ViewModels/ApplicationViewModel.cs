/*
 * Acts as the view model for the main window. It switches between an operation page and four work
 * pages by changing page visibility and recording the current mode in _status. The constructor
 * subscribes to events of the shared solution held by XmlSolutionSingleton. Those events reach the
 * page that matches _status, so canvases are added, removed or cleared on the visualizer or
 * schema-viewer background canvas, and grid columns, rows and selections are pushed into bound
 * properties. Bound properties raise PropertyChanged through OnPropertyChanged, and paired
 * radio-style properties re-notify all their siblings together. Database download and PID XML
 * generation run through Task.Run, while handlers log errors with NLog and show them in a message
 * box.
 */
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Media;
using MahApps.Metro.Controls.Dialogs;
using RALROVO.HandoverLinker;
using RALROVO.PIDLinker.PIDAndXML.Common;
using RALROVO.PIDLinker.BaseCore.Common;
using RALROVO.PIDLinker.Common.Types;
using RALROVO.PIDLinker.BaseCore.CustomControls;
using RALROVO.PIDLinker.BaseCore.PIDAndXML;
using RALROVO.PIDLinker.PIDAndXMLCore;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using Microsoft.Win32;
using System.IO;
using System.Runtime.CompilerServices;
using NLog;
using DbType = RALROVO.PIDLinker.Common.Types.DbType;
using Drawing = RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements.Drawing;

namespace RALROVO.PIDLinker.PIDAndXML.ViewModels
{
	internal partial class ApplicationViewModel : INotifyPropertyChanged
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Window whose pages this view model shows and hides; it is set once in the constructor
		/// and used by every page handler.
		/// </summary>
		private MainWindow MWindow { get; }
		/// <summary>
		/// Each access reads the singleton again, so every handler here works on whatever solution
		/// the singleton holds at the moment of the call.
		/// </summary>
		private XmlSolution Sol => XmlSolutionSingleton.Solution;

		/// <summary>
		/// Mode of the main window; _status decides which page the canvas events and
		/// MainMenu_GoHome act on.
		/// </summary>
		private enum StatusType
		{
			BaseWindow,
			DbToXml,
			Vizualizer,
			SymbolCatalogToXml,
			PIDtoSVG,
			SchemaViewOnly
		}
		/// <summary>
		/// Starts as BaseWindow, the first enum member, so canvas events that arrive before any
		/// page is opened match no case in the Sol_* switches and are ignored.
		/// </summary>
		private StatusType _status;
		public ApplicationViewModel(MainWindow window)
		{
			MWindow = window;

			// The solution is a shared singleton, so each ApplicationViewModel created adds its
			// own set of handlers to the same events.
			Sol.Message += Data_Message;
			Sol.ChangeObjectType += Sol_ChangeObjectType;
			Sol.ChangeDataGridElement += Sol_ChangeDataGridElement;
			Sol.ChangeColumnSetItems += Sol_ChangeColumnSetItems;
			Sol.ChangeDataGridColumns += Sol_ChangeDataGridColumns;
			Sol.ChangeDataGridRows += Sol_ChangeDataGridRows;
			Sol.AddSvgCanvas += Sol_AddSvgCanvas;
			Sol.RemoveSvgCanvas += Sol_RemoveSvgCanvas;
			Sol.ClearSvgCanvases += Sol_ClearSvgCanvases;
			Sol.DataGridDrawingShow += Sol_DataGridDrawingShow;
			Sol.DataGridPipeRunShow += Sol_DataGridPipeRunShow;
			Sol.ErrorOccurs += Sol_ErrorOccurs;
			Sol.CanvasShapeClick += Sol_CanvasShapeClick;

			VizualizerInitializeAdditional();
		}
		/// <summary>
		/// Only the exception message is shown, under a fixed caption; nothing else is reported
		/// here.
		/// </summary>
		private void Sol_ErrorOccurs(Exception ex)
		{
			MessageBox.Show(ex.Message, "PID Linker");
		}
		/// <summary>
		/// A null or empty message appends a bare line break. Otherwise it appends a line break,
		/// the current time in the culture's long time format, a tab and the text. For example,
		/// RezMess "" and message "Connected" gives "\n" + time + "\tConnected".
		/// </summary>
		private void Data_Message(string mess)
		{
			if (string.IsNullOrEmpty(mess))
				RezMess += "\n";
			else
				RezMess = RezMess + "\n" + DateTime.Now.ToLongTimeString() + "\t" + mess;
		}

		/// <summary>
		/// Folder chosen in TrySelectDirAndReadToSolution; it is cleared to null only when that
		/// method fails.
		/// </summary>
		private string _openedXmlDirName = "";
		/// <summary>
		/// Only the Vizualizer and SchemaViewOnly modes own a canvas host; in any other mode this
		/// call and its add/remove siblings below do nothing.
		/// </summary>
		private void Sol_ClearSvgCanvases()
		{
			switch (_status)
			{
				case StatusType.Vizualizer:
					VisualizerClearSvgCanvases();
					break;
				case StatusType.SchemaViewOnly:
					SchemaViewOnlyClearSvgCanvases();
					break;
			}
		}
		private void Sol_RemoveSvgCanvas(SvgCanvasBase can)
		{
			switch (_status)
			{
				case StatusType.Vizualizer:
					VisualizerRemoveSvgCanvas(can);
					break;
				case StatusType.SchemaViewOnly:
					SchemaViewOnlyRemoveSvgCanvas(can);
					break;
			}
		}
		private void Sol_AddSvgCanvas(SvgCanvasBase can)
		{
			switch (_status)
			{
				case StatusType.Vizualizer:
					VisualizerAddSvgCanvas(can);
					break;
				case StatusType.SchemaViewOnly:
					SchemaViewOnlyAddSvgCanvas(can);
					break;
			}
		}
		/// <summary>
		/// Shape clicks always go to the schema-viewer handler, whatever the current _status.
		/// </summary>
		private void Sol_CanvasShapeClick(string[] objs)
		{
			SchemaViewOnlyCanvasShapeClick(objs);
		}


		/// <summary>
		/// Returns true when Application.Current is not this program's App, as it is when the class
		/// is loaded outside the running application.
		/// </summary>
		public static bool InDesignMode()
		{
			return !(Application.Current is App);
		}
		public string OpenedXmlDirName
		{
			// In design mode the getter returns a fixed sample path and ignores the stored field.
			get => InDesignMode() ? @"C:\Project\" : _openedXmlDirName;
			set
			{
				_openedXmlDirName = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Hides the page of the current mode and brings back the operation page. BaseWindow and
		/// SymbolCatalogToXml fall to the default branch and are only logged; the reset to
		/// BaseWindow and the visible operation page still follow.
		/// </summary>
		internal void MainMenu_GoHome()
		{
			switch (_status)
			{
				case StatusType.DbToXml:
					MWindow.DBToXMLPage.Visibility = Visibility.Collapsed;
					break;
				case StatusType.Vizualizer:
					MWindow.VizualizerDataPage.Visibility = Visibility.Collapsed;
					break;
				case StatusType.PIDtoSVG:
					MWindow.PidtoXmlPage.Visibility = Visibility.Collapsed;
					break;
				case StatusType.SchemaViewOnly:
					MWindow.SchemaViewOnlyPage.Visibility = Visibility.Collapsed;
					break;
				default:
					Logger.Error("Selected status '{0}' not realized", _status);
					break;
			}
			_status = StatusType.BaseWindow;
			MWindow.OperationPage.Visibility = Visibility.Visible;
		}
		/// <summary>
		/// Only swaps pages and sets DbToXml mode; no folder is asked for here.
		/// </summary>
		internal void Operation_PIDToXMLButtonClick()
		{
			Logger.Trace("Hide OperationPage");
			MWindow.OperationPage.Visibility = Visibility.Hidden;
			Logger.Trace("Show DBToXMLPage");
			MWindow.DBToXMLPage.Visibility = Visibility.Visible;
			_status = StatusType.DbToXml;
		}
		/// <summary>
		/// ReadSolutionFromXml runs whether or not a folder was picked, and only the page switch
		/// depends on OpenedXmlDirName. A cancelled dialog returns without clearing the field, so a
		/// path picked earlier still passes this check.
		/// </summary>
		internal void Operation_VizualizeButtonClick()
		{
			Logger.Trace($"TrySelectDirAndReadToSolution");
			TrySelectDirAndReadToSolution();
			Logger.Trace($"Solution: Read solution from XML");
			Sol.ReadSolutionFromXml();
			if (!string.IsNullOrEmpty(OpenedXmlDirName))
			{
				Logger.Trace($"Hide OperationPage");
				MWindow.OperationPage.Visibility = Visibility.Hidden;
				Logger.Trace($"Show VizualizerDataPage");
				MWindow.VizualizerDataPage.Visibility = Visibility.Visible;
				_status = StatusType.Vizualizer;
			}
			else
				Logger.Error("Solution path not selected");
		}
		/// <summary>
		/// Opens the schema viewer empty; a file is loaded later through
		/// SchemaViewOnly_MenuOpenClick.
		/// </summary>
		internal void Operation_ViewSchemaOnlyClick()
		{
			Logger.Trace("Hide OperationPage");
			MWindow.OperationPage.Visibility = Visibility.Hidden;
			Logger.Trace("Show SchemaViewOnlyPage");
			MWindow.SchemaViewOnlyPage.Visibility = Visibility.Visible;
			_status = StatusType.SchemaViewOnly;
		}
		/// <summary>
		/// The main grid is disabled during folder selection and InitPath. Because finally also
		/// runs on the early return, the grid is re-enabled after a cancel too. Errors are shown,
		/// not rethrown, and clear OpenedXmlDirName, so callers check OpenedXmlDirName instead.
		/// </summary>
		private void TrySelectDirAndReadToSolution()
		{
			using (new WaitCursor())
			{
				try
				{
					MWindow.MainGrid.IsEnabled = false;
					Logger.Trace("Ask user to select folder");
					if (!MainHelper.TryGetFolderName(out string projectFN))
					{
						Logger.Trace("Folder selection fails");
						return;
					}
					// The property setter raises PropertyChanged before InitPath runs, so the UI
					// shows the path even if InitPath then throws and the catch clears it.
					OpenedXmlDirName = projectFN;
					Logger.Trace("Solution: Init Path");
					Sol.InitPath(OpenedXmlDirName);
				}
				catch (Exception exception)
				{
					Logger.Error(exception, "Error in OperationPage.TrySelectDirAndReadToSolution");
					OpenedXmlDirName = null;
					MessageBox.Show(exception.Message);
				}
				finally
				{
					MWindow.MainGrid.IsEnabled = true;
				}
			}
		}
		/// <summary>
		/// Uses the same folder gating as Operation_VizualizeButtonClick but reads no XML.
		/// </summary>
		internal void Operation_BtnReadPidToSvgClick(object sender, RoutedEventArgs e)
		{
			TrySelectDirAndReadToSolution();
			if (!string.IsNullOrEmpty(OpenedXmlDirName))
			{
				MWindow.OperationPage.Visibility = Visibility.Hidden;
				MWindow.PidtoXmlPage.Visibility = Visibility.Visible;
				_status = StatusType.PIDtoSVG;
			}
		}
		/// <summary>
		/// Host canvas of the schema viewer; every opened SVG canvas becomes a child of it.
		/// </summary>
		private Canvas SvoBackgroundCanvas => MWindow.SchemaViewOnlyPage.BackgroundCanvas;
		/// <summary>
		/// Exceptions are caught here because this is async void. OpenSchema throws when the file
		/// dialog is cancelled, so a cancel is reported through the error dialog.
		/// </summary>
		internal async void SchemaViewOnly_MenuOpenClick()
		{
			try
			{
				Logger.Info("Menu open clicked. Try open schema");
				OpenSchema();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				await MWindow.ShowMessageAsync("Error occurs", ex.Message);
			}
		}
		internal async void SchemaViewOnly_SelectElementClick()
		{
			try
			{
				Logger.Info("Menu select element click");
				// Null or blank input ends the handler without selecting anything.
				var spids = await MWindow.ShowInputAsync("Viewer", "Enter element spid");
				if (string.IsNullOrWhiteSpace(spids))
					return;
				// Splits on commas and trims each part, so " a, b ,c" becomes ["a","b","c"]. An
				// empty part, as in "a,,b", stays as "".
				var spid = spids.Split(',').Select(x => x.Trim()).ToArray();
				SelectElement(spid);
				// Throws when there is no active canvas; the catch below reports it.
				Sol.ActiveCanvas.FitSelectedElements(0.3);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				await MWindow.ShowMessageAsync("Error occurs", ex.Message);
			}
		}
		/// <summary>
		/// Applies the same wheel delta to every SVG canvas child. The children are copied with
		/// ToArray first, so the loop does not run over the live collection.
		/// </summary>
		internal void SchemaViewOnly_BackgroundCanvasMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs mouseWheelEventArgs)
		{
			foreach (var canvas in ((Canvas)sender).Children.OfType<SvgCanvasBase>().ToArray())
				canvas.ZoomCanvas(mouseWheelEventArgs.Delta);
		}
		/// <summary>
		/// The loop only builds a log text: ["a","b"] gives "a, b", and an empty array logs an
		/// empty value. The selection itself is made by Sol.SelectElements.
		/// </summary>
		public void SelectElement(string[] spid)
		{
			string debugMessage = null;
			foreach (var spidElement in spid)
			{
				debugMessage = debugMessage == null ? spidElement : debugMessage + ", " + spidElement;
			}
			Logger.Debug($"Try select element with spid(s) '{debugMessage}'");
			Sol.SelectElements(spid);
		}
		private void SchemaViewOnlyCanvasShapeClick(string[] s)
		{
			// The ids are joined with commas, the same format SchemaViewOnly_SelectElementClick
			// splits, so the copied text can be pasted back into it.
			Clipboard.SetText(string.Join(",", s));
		}
		/// <summary>
		/// A cancelled dialog throws instead of returning, so the caller's catch reports it.
		/// </summary>
		private void OpenSchema()
		{
			Logger.Trace("Create and open file dialog");
			var openFileDialog = new OpenFileDialog { Filter = "SVG 2D files (*.svg)|*.svg" };
			if (openFileDialog.ShowDialog() == true)
				OpenSchema(openFileDialog.FileName);
			else
				throw new Exception("There is no file selected");
		}
		private void OpenSchema(string fn)
		{
			Logger.Debug($"Try open svg file '{fn}'");
			Sol.OpenSvgCanvas(fn, 0);
			Logger.Trace("Fit schema");
			// The new canvas is set active by the AddSvgCanvas handler, so ActiveCanvas here is
			// the canvas just opened.
			Sol.ActiveCanvas.FitCanvas(true);
		}
		/// <summary>
		/// Toggles custom element colouring. The three fixed brush entries are added only when the
		/// collection is empty, so later toggles leave existing entries as they are.
		/// </summary>
		internal void SchemaViewOnly_MnuCustomSelectSettings_Click(object sender, RoutedEventArgs e)
		{
			Sol.SelectionSettings.UseCustomElementsColor = !Sol.SelectionSettings.UseCustomElementsColor;
			if (Sol.SelectionSettings.CurrentElementBrushes.Count == 0)
			{
				Sol.SelectionSettings.CurrentElementBrushes.Add("B1CFA3B5369140EF8C2DDF6FB8AD11DD", Brushes.Green);
				Sol.SelectionSettings.CurrentElementBrushes.Add("98C66AF6A90D4F18A1C59F779B7F02B2", Brushes.Aqua);
				Sol.SelectionSettings.CurrentElementBrushes.Add("21283DA9E61F42998EE40B3450256F0A", Brushes.Blue);
			}
		}
		internal async void SchemaViewOnly_MnuGetListCount_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Logger.Info("Menu get list count clicked");
				// Throws when the solution has no usable active canvas; the catch shows the
				// message.
				await MWindow.ShowMessageAsync("List count", Sol.GetActiveCanvasListCount().ToString());
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				await MWindow.ShowMessageAsync("Error occurs", ex.Message);
			}
		}
		internal async void SchemaViewOnly_MnuSetListNumber_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Logger.Info("Menu set list number clicked");
				// The prompt asks for a zero-based number. int.Parse throws on null, empty or
				// non-numeric input, and the catch below reports it.
				var index = await MWindow.ShowInputAsync("Change list", "Put list number (zero-based)");
				Sol.OpenList(int.Parse(index));
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				await MWindow.ShowMessageAsync("Error occurs", ex.Message);
			}
		}
		internal async void SchemaViewOnly_MnuFit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Sol.ActiveCanvas.FitCanvas(true);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				await MWindow.ShowMessageAsync("Error occurs", ex.Message);
			}
		}

		/// <summary>
		/// Next Z index for schema-viewer canvases. It rises by one per add, returns to zero on
		/// clear and falls only when the topmost canvas is removed.
		/// </summary>
		private int GraphicDrawingsMaxZOrder { get; set; }
		private void SchemaViewOnlyClearSvgCanvases()
		{
			Logger.Trace("Perform clear all canvases in BackgroundCanvas");
			SvoBackgroundCanvas.Children.Clear();
			Logger.Trace("Set MaxZOrder=0");
			GraphicDrawingsMaxZOrder = 0;
		}
		private void SchemaViewOnlyRemoveSvgCanvas(SvgCanvasBase can)
		{
			Logger.Trace("Get canvas ZIndex");
			// Only removing the topmost canvas lowers the counter. For example, adds give ZIndex
			// 0, 1 and 2 with the counter at 3; removing ZIndex 2 sets it to 2, while removing
			// ZIndex 1 leaves it at 3 with a gap.
			if (Panel.GetZIndex(can) == GraphicDrawingsMaxZOrder - 1)
			{
				Logger.Trace("Canvas ZIndex = maximum ZIdnex. ZIndex--");
				GraphicDrawingsMaxZOrder--;
			}
			Logger.Trace("Perform remove canvas in BackgroundCanvas");
			SvoBackgroundCanvas.Children.Remove(can);
			Logger.Trace("Get canvases count in BackgroundCanvas");
			// The last child in collection order becomes active, which need not be the one with
			// the highest ZIndex. Removing the only canvas leaves Sol.ActiveCanvas as it was.
			var childrenCount = SvoBackgroundCanvas.Children.Count;
			if (childrenCount > 0)
			{
				Logger.Trace("Canvases count ({0}) not zero. Set ActiveCanvas as previos canvas");
				Sol.ActiveCanvas = SvoBackgroundCanvas.Children[childrenCount - 1] as SvgCanvasBase;
			}
		}
		private void SchemaViewOnlyAddSvgCanvas(SvgCanvasBase can)
		{
			Logger.Trace("Perform Add canvas to BackgroundCanvas");
			SvoBackgroundCanvas.Children.Add(can);
			Logger.Trace("Set ZIndex to canvas");
			// Post-increment: the canvas gets the current value and the counter moves up, so the
			// first canvas after a clear gets ZIndex 0.
			Panel.SetZIndex(can, GraphicDrawingsMaxZOrder++);
			Logger.Trace("Set adding canvas as activeCanvas");
			Sol.ActiveCanvas = can;
		}
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// CallerMemberName fills prop with the calling property's name when the argument is left
		/// out.
		/// </summary>
		private void OnPropertyChanged([CallerMemberName] string prop = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
		}
		/// <summary>
		/// One change of _dbType affects four bound values, so all are raised together to keep both
		/// radio buttons and both grids in step.
		/// </summary>
		private void ChangeDbTypeProperty()
		{
			OnPropertyChanged(nameof(IsSqlServerSelected));
			OnPropertyChanged(nameof(IsOracleSelected));
			OnPropertyChanged(nameof(SqlServerGridVisibility));
			OnPropertyChanged(nameof(OracleGridVisibility));
		}
		public string FolderName
		{
			get => _folderName;
			set
			{
				_folderName = value;
				OnPropertyChanged();
			}
		}
		public string RezMess
		{
			get => _rezMess;
			set
			{
				_rezMess = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Setting false is ignored; a type is deselected only by selecting the other one, so
		/// exactly one of the two is true at a time.
		/// </summary>
		public bool IsSqlServerSelected
		{
			get => _dbType == DbType.SqlServer;
			set
			{
				if (value)
				{
					_dbType = DbType.SqlServer;
					ChangeDbTypeProperty();
				}
			}
		}
		public bool IsOracleSelected
		{
			get => _dbType == DbType.Oracle;
			set
			{
				if (value)
				{
					_dbType = DbType.Oracle;
					ChangeDbTypeProperty();
				}
			}
		}
		/// <summary>
		/// Derived from _dbType and refreshed only through ChangeDbTypeProperty.
		/// </summary>
		public Visibility SqlServerGridVisibility => _dbType == DbType.SqlServer ? Visibility.Visible : Visibility.Collapsed;
		public Visibility OracleGridVisibility => _dbType == DbType.Oracle ? Visibility.Visible : Visibility.Collapsed;
		public string ServerName
		{
			get => _serverName;
			set
			{
				_serverName = value;
				OnPropertyChanged();
			}
		}
		public string DbName
		{
			get => _dbName;
			set
			{
				_dbName = value;
				OnPropertyChanged();
			}
		}
		public string DbProject
		{
			get => _dbProject;
			set
			{
				_dbProject = value;
				OnPropertyChanged();
			}
		}
		public string TnsDataSource
		{
			get => _tnsDataSource;
			set
			{
				_tnsDataSource = value;
				OnPropertyChanged();
			}
		}
		public ComboBoxItem AuthenticationTypeSelectedItem
		{
			get => _authenticationTypeSelectedItem;
			set
			{
				_authenticationTypeSelectedItem = value;
				OnPropertyChanged();
			}
		}
		public string SysUser
		{
			get => _sysUser;
			set
			{
				_sysUser = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// The getter returns a bool, never null; the setter stores null and false as false.
		/// </summary>
		public bool? IsGetData
		{
			get => _isGetData; set
			{
				// A null from a three-state check box is stored as false.
				_isGetData = value == true;
				OnPropertyChanged();
			}
		}
		public bool? IsGetSchema
		{
			get => _isGetSchema; set
			{
				_isGetSchema = value == true;
				OnPropertyChanged();
			}
		}

		private string _folderName;
		private string _rezMess;
		/// <summary>
		/// SQL Server is selected until the user picks Oracle.
		/// </summary>
		private DbType _dbType = DbType.SqlServer;
		private string _serverName;
		private string _dbName;
		private string _dbProject;
		private string _tnsDataSource;

		private bool _isGetData = true;
		private bool _isGetSchema = true;
		private ComboBoxItem _authenticationTypeSelectedItem;
		private string _sysUser;
		/// <summary>
		/// Set on each SQL Server login from the selected authentication item; the Oracle path does
		/// not use it.
		/// </summary>
		private bool _isTrustedConnection;
		/// <summary>
		/// The Name values are what DBToXML_CmbLoginClick compares; only "Windows" gives a trusted
		/// connection, and any other selection means credentials are used.
		/// </summary>
		public ObservableCollection<ComboBoxItem> AuthenticationTypeItems { get; set; } = new ObservableCollection<ComboBoxItem>()
			{
				new ComboBoxItem {Name = "Windows", Content = "Windows Authentication"},
				new ComboBoxItem {Name = "SQLServer", Content = "SQL Server Authentication",}
			};
		/// <summary>
		/// Every time the page becomes visible its fields reset and the connection grid shows while
		/// the save grid hides. The user therefore logs in again before exporting.
		/// </summary>
		internal void DbToXmlUserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				Logger.Trace("Clear user control DbToXml: set default values");
				FolderName = "";
				RezMess = "";
				IsGetData = true;
				IsGetSchema = true;
				MWindow.DBToXMLPage.GridDbConn.Visibility = Visibility.Visible;
				MWindow.DBToXMLPage.GridSaveInXml.Visibility = Visibility.Hidden;
			}
		}
		/// <summary>
		/// Type 1 fills SQL Server presets and type 2 fills Oracle presets; any other value changes
		/// nothing. Passwords go straight into the page's password boxes, which is where
		/// DBToXML_CmbLoginClick reads them.
		/// </summary>
		internal void SetPars(int type)
		{
			if (type == 1)
			{
				ServerName = "sql-server.example";
				DbName = "SitePlantDemo";
				DbProject = "DemoPlant";
				IsSqlServerSelected = true;
				SysUser = "user2";
				MWindow.DBToXMLPage.TxtSysPass.Password = "<password>";
			}
			else if (type == 2)
			{
				TnsDataSource = "ORCL";
				DbName = "SitePIDOrcl";
				DbProject = "PlantOrcl";
				IsOracleSelected = true;
				SysUser = "system";
				MWindow.DBToXMLPage.TxtSysPass2.Password = "<password>";
			}
		}
		internal void DBToXML_CmdBrowseXMLClick()
		{
			if (MainHelper.TryGetFolderName(out string projectFN))
				FolderName = projectFN;
		}
		/// <summary>
		/// The database type picks the connection call. The grids swap only after that call
		/// returns, so a failure keeps the connection grid and shows the error. With no
		/// authentication item selected, reading Name throws and is reported as a failed
		/// connection.
		/// </summary>
		internal void DBToXML_CmbLoginClick()
		{
			try
			{
				using (new WaitCursor())
				{
					switch (_dbType)
					{
						case DbType.SqlServer:
							Logger.Trace("Get trusted connection");
							_isTrustedConnection = _authenticationTypeSelectedItem.Name == "Windows";

							Logger.Debug("Solution: init db connection");
							Sol.InitPidSqlServerConnect(ServerName, DbName, DbProject, SysUser,
								MWindow.DBToXMLPage.TxtSysPass.Password, _isTrustedConnection);
							break;
						case DbType.Oracle:
							Logger.Debug("Solution: init db connection");
							Sol.InitPidOracleConnect(TnsDataSource, DbName, DbProject, SysUser, MWindow.DBToXMLPage.TxtSysPass2.Password);
							break;
						default:
							throw new NotSupportedException($"Database type '{_dbType}' is not supported");
					}
					Logger.Trace("Hide db_conn_grid");
					MWindow.DBToXMLPage.GridDbConn.Visibility = Visibility.Hidden;
					Logger.Trace("Show save_in_xml_grid");
					MWindow.DBToXMLPage.GridSaveInXml.Visibility = Visibility.Visible;
				}
			}
			catch (Exception exc)
			{
				Logger.Error(exc, "Connection to db failed");
				MessageBox.Show("Connection to db failed. " + exc.Message);
			}
		}
		/// <summary>
		/// Runs in two phases. The first try checks options and prepares the folder and files, and
		/// any failure there returns before downloading. The second runs the download on the thread
		/// pool with the start controls disabled.
		/// </summary>
		internal async void DBToXML_CmdStartClick()
		{
			try
			{
				Logger.Info("Download info from DB button pressed");
				if (_isGetData == false && _isGetSchema == false)
				{
					Logger.Info("Need to select download Data or/and Schema. Break download");
					MessageBox.Show("Need to select download Data or/and Schema");
					return;
				}

				// An empty folder name stops the download before any directory or file is touched.
				if (string.IsNullOrEmpty(FolderName))
				{
					Logger.Info("Empty destination folder. Break download");
					MessageBox.Show("Empty destination folder");
					return;
				}
				Logger.Trace("Check if directory exists");
				// An existing folder is checked for files that would be overwritten; a missing one
				// is created without asking.
				if (Directory.Exists(FolderName))
				{
					Logger.Trace("Directory exists. Find any data in dir");
					// Only files the chosen options would overwrite count. For example, with just
					// schema selected and only the data file present, there is no prompt.
					var anotherDataExists = _isGetData && File.Exists(System.IO.Path.Combine(FolderName, CoreConstants.DataXMLFileName));
					if (!anotherDataExists)
					{
						if (_isGetSchema && File.Exists(System.IO.Path.Combine(FolderName, CoreConstants.SchemaXMLFileName)))
							anotherDataExists = true;
					}

					if (anotherDataExists)
					{
						Logger.Trace("Find some files. Ask to rewrite");
						if (System.Windows.MessageBox.Show("Directory contains data. Want to rewrite?",
								"PIDLinker", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
						{
							Logger.Trace("Negative answer. Break download");
							return;
						}
					}
				}
				else
				{
					Logger.Trace("Directory not exists. Create");
					Directory.CreateDirectory(FolderName);
				}
				Logger.Trace("Solution: init path");
				// InitPath runs only after the folder is known to exist.
				Sol.InitPath(FolderName);
				if (_isGetData)
				{
					Logger.Trace("Create empty data file");
					// File.CreateText creates or truncates the file, so earlier contents are gone
					// before the download starts, even if the download later fails.
					using (StreamWriter stWriter = File.CreateText(System.IO.Path.Combine(FolderName, CoreConstants.DataXMLFileName)))
						stWriter.Close();
				}
				if (_isGetSchema)
				{
					Logger.Trace("Create empty schema file");
					using (StreamWriter stWriter = File.CreateText(System.IO.Path.Combine(FolderName, CoreConstants.SchemaXMLFileName)))
						stWriter.Close();
				}
			}
			catch (Exception exc)
			{
				Logger.Error(exc, "En error occurs on creating directory");
				MessageBox.Show("En error occurs on creating directory: " + exc.Message);
				return;
			}

			try
			{
				// Set GridSelectFile am button Start as unenabled
				MWindow.DBToXMLPage.GridSelectFile.IsEnabled = false;
				MWindow.DBToXMLPage.CmdStart.IsEnabled = false;

				Logger.Debug($"Start download data");
				// After the await the method continues on the UI context, so finally re-enables
				// the controls on the UI thread. GetData catches its own exceptions.
				await System.Threading.Tasks.Task.Run(() => GetData());
			}
			finally
			{
				// Set GridSelectFile am button Start as enabled
				MWindow.DBToXMLPage.GridSelectFile.IsEnabled = true;
				MWindow.DBToXMLPage.CmdStart.IsEnabled = true;
			}
		}
		/// <summary>
		/// Runs on a thread-pool thread. Schema is fetched before data, and any failure in either
		/// ends both with one generic message.
		/// </summary>
		private void GetData()
		{
			try
			{
				if (_isGetSchema)
				{
					Logger.Trace("Get schema from db");
					Sol.GetSchemaFromDb();
				}
				if (_isGetData)
				{
					Logger.Trace("Get data from db");
					Sol.GetDataFromDb();
				}
			}
			catch
			{
				MessageBox.Show("Error occurs. More details in log file");
			}
		}

		/// <summary>
		/// Each setter of the four conversion inputs calls CheckEnablesSaveSvgButton, so the button
		/// state follows every change.
		/// </summary>
		private string _drawingCatalogFolderName;
		public string DrawingCatalogFolderName
		{
			get => _drawingCatalogFolderName;
			set
			{
				_drawingCatalogFolderName = value;
				OnPropertyChanged();
				CheckEnablesSaveSvgButton();
			}
		}

		private bool _isCheckedOnlyOneDrawingCheckBox;
		public bool IsCheckedOnlyOneDrawingCheckBox
		{
			get => _isCheckedOnlyOneDrawingCheckBox;
			set
			{
				_isCheckedOnlyOneDrawingCheckBox = value;
				OnPropertyChanged();
				CheckEnablesSaveSvgButton();
			}
		}

		private string _onlyOneDrawingFileName;
		public string OnlyOneDrawingFileName
		{
			get => _onlyOneDrawingFileName;
			set
			{
				_onlyOneDrawingFileName = value;
				OnPropertyChanged();
				CheckEnablesSaveSvgButton();
			}
		}

		private bool _isEnabledSaveSvgButton;
		public bool IsEnabledSaveSvgButton
		{
			get => _isEnabledSaveSvgButton;
			set
			{
				_isEnabledSaveSvgButton = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Needs an existing catalog folder and a drawing type. In single-file mode the file must
		/// also exist and its path must start with the folder, so folder C:\Cat with C:\Cat\A.pid
		/// enables the button, while C:\Other\A.pid disables it.
		/// </summary>
		internal void CheckEnablesSaveSvgButton()
		{
			if (string.IsNullOrEmpty(_drawingCatalogFolderName) || !Directory.Exists(_drawingCatalogFolderName) ||
				DrawingTypeSelectedItem == null)
			{
				IsEnabledSaveSvgButton = false;
			}
			else
			{
				if (IsCheckedOnlyOneDrawingCheckBox)
					IsEnabledSaveSvgButton = !string.IsNullOrEmpty(_onlyOneDrawingFileName) && _onlyOneDrawingFileName.StartsWith(_drawingCatalogFolderName) && File.Exists(_onlyOneDrawingFileName);
				else
					IsEnabledSaveSvgButton = true;
			}
		}

		/// <summary>
		/// First status box of the conversion page; Sol_SVGConvertStatus appends lines to it.
		/// </summary>
		private string _svgConvertMessage;
		public string SvgConvertMessage
		{
			get => _svgConvertMessage;
			set
			{
				_svgConvertMessage = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Second status box; each status call replaces it whole.
		/// </summary>
		private string _svgConvertMessage2;
		public string SvgConvertMessage2
		{
			get => _svgConvertMessage2;
			set
			{
				_svgConvertMessage2 = value;
				OnPropertyChanged();
			}
		}

		private ObservableCollection<ComboBoxItem> _drawingTypeItems;
		/// <summary>
		/// Built once from the GraphicType enum on first read. Each item's Name is the enum name
		/// and its Content the enum value, which CmdBrowseSingleDrawing_Click casts back to
		/// GraphicType.
		/// </summary>
		public ObservableCollection<ComboBoxItem> DrawingTypeItems
		{
			get
			{
				if (_drawingTypeItems == null)
				{
					_drawingTypeItems = new ObservableCollection<ComboBoxItem>();
					foreach (var item in Enum.GetValues(typeof(GraphicType)))
						_drawingTypeItems.Add(new ComboBoxItem { Name = item.ToString(), Content = item });
				}
				return _drawingTypeItems;
			}
			set { _drawingTypeItems = value; }
		}

		private ComboBoxItem _drawingTypeSelectedItem;
		public ComboBoxItem DrawingTypeSelectedItem
		{
			get => _drawingTypeSelectedItem;
			set
			{
				_drawingTypeSelectedItem = value;
				OnPropertyChanged();
				CheckEnablesSaveSvgButton();
			}
		}
		/// <summary>
		/// Subscribes to conversion status while the page is visible and unsubscribes when it is
		/// hidden, so each show adds one handler and each hide removes it.
		/// </summary>
		internal void DrawingToXmlUserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				// Set drawing path settings as default
				DrawingCatalogFolderName = "";
				IsCheckedOnlyOneDrawingCheckBox = false;
				OnlyOneDrawingFileName = "";

				// Clear message box
				SvgConvertMessage = "";
				Sol.SvgConvertStatus += Sol_SVGConvertStatus;
			}
			else
				Sol.SvgConvertStatus -= Sol_SVGConvertStatus;
		}
		internal void CmdBrowseDrawingCatalog_Click(object sender, RoutedEventArgs e)
		{
			if (MainHelper.TryGetFolderName(out string projectFN))
				DrawingCatalogFolderName = projectFN;
		}
		/// <summary>
		/// Needs a drawing type and an existing catalog folder. The filter uses the extension the
		/// solution gives for that type, and a file picked outside the catalog folder is ignored,
		/// keeping the previous value.
		/// </summary>
		internal void CmdBrowseSingleDrawing_Click(object sender, RoutedEventArgs e)
		{
			if (DrawingTypeSelectedItem == null)
			{
				MessageBox.Show("Don't selected drawing type");
				return;
			}

			if (!Directory.Exists(DrawingCatalogFolderName))
			{
				MessageBox.Show($"Cannot find {DrawingTypeSelectedItem.Content} catalog folder");
				return;
			}
			// The cast works because DrawingTypeItems stores GraphicType values as Content.
			var ext = Sol.GetDrawingExtension((GraphicType)DrawingTypeSelectedItem.Content);

			OpenFileDialog dlg = new OpenFileDialog()
			{
				Filter = $"{DrawingTypeSelectedItem.Content} files|*.{ext}",
				DefaultExt = DrawingTypeSelectedItem.Content.ToString().ToLower(),
				InitialDirectory = DrawingCatalogFolderName
			};
			if (dlg.ShowDialog() == true)
			{
				if (dlg.FileName.StartsWith(DrawingCatalogFolderName))
					OnlyOneDrawingFileName = dlg.FileName;
			}
		}
		/// <summary>
		/// The conversion runs in the background and reports through the messages; a missing data
		/// folder is shown here. The (null, null) call clears both message boxes before the start
		/// line is written.
		/// </summary>
		internal void SaveSvgButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Sol_SVGConvertStatus(null, null);
				Sol_SVGConvertStatus($"Начало конвертации {DateTime.Now:G}", null);
				// The item's Name, the enum name, is passed as the type. Single-file mode passes
				// the chosen file, and all-files mode passes an empty string instead.
				if (IsCheckedOnlyOneDrawingCheckBox)
				{
					Logger.Info($"Тип конвертации в SVG: {DrawingTypeSelectedItem.Content}. Тип: один файл");
					Sol.ConvertDrawingsToSvg(DrawingTypeSelectedItem.Name, DrawingCatalogFolderName, OnlyOneDrawingFileName);
				}
				else
				{
					Logger.Info($"Тип конвертации в SVG: {DrawingTypeSelectedItem.Content}. Тип: все файлы");
					Sol.ConvertDrawingsToSvg(DrawingTypeSelectedItem.Name, DrawingCatalogFolderName, "");
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
		}

		/// <summary>
		/// A (null, null) call clears both messages. Otherwise mess, when given, is appended on a
		/// new line, and mess2 always replaces the second message, even with null. For example,
		/// ("A", null) then ("B", "50%") leaves "A\nB" and "50%".
		/// </summary>
		private void Sol_SVGConvertStatus(string mess, string mess2)
		{
			if (mess == null && mess2 == null)
			{
				SvgConvertMessage = null;
				SvgConvertMessage2 = null;
			}

			if (mess != null)
				SvgConvertMessage = SvgConvertMessage == null ? mess : SvgConvertMessage + "\n" + mess;
			SvgConvertMessage2 = mess2;
		}

		/// <summary>
		/// The handover's status events feed the same two message boxes as SVG conversion. Errors
		/// from the background work come back through the await and are written as a status line,
		/// not shown in a dialog.
		/// </summary>
		public async void GeneratePidXmlsButton_Click(object sender, RoutedEventArgs routedEventArgs)
		{
			try
			{
				Sol_SVGConvertStatus(null, null);
				Sol_SVGConvertStatus("Generate XML's for each PID file", null);
				var handover = new PIDHandover();
				handover.SendStatus += Sol_SVGConvertStatus;
				// CreatePidXmls runs on a thread-pool thread; the finish line is written only
				// after it completes without throwing.
				await System.Threading.Tasks.Task.Run(() => handover.CreatePidXmls());
				Sol_SVGConvertStatus("XML generating finished", null);
			}
			catch (Exception exception)
			{
				Sol_SVGConvertStatus("Error occurs: " + exception.Message, null);
			}
		}

		private void VizualizerInitializeAdditional()
		{
		}

		/// <summary>
		/// On each show the PBS tree is rebuilt with the solution's PBS root as its only node. The
		/// object-type list is filled only once. Resetting the selection to null goes through the
		/// setter, which passes null to the solution when the two differ.
		/// </summary>
		internal void VizualizerUserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				PBSTreeViewItems = new ObservableCollection<PlantGroup> { Sol.Data.PBS };
				if (PidObjectTypeItems == null)
				{
					PidObjectTypeItems = new ObservableCollection<ComboBoxItem>();
					Sol.ObjectTypes.ForEach(x => PidObjectTypeItems.Add(x));
				}
				PidObjectTypeSelectedItem = null;
			}
		}
		/// <summary>
		/// Next Z index for visualizer canvases, kept apart from the schema viewer's counter under
		/// the same rules.
		/// </summary>
		private int _graphicDrawingsMaxZOrder;
		private void VisualizerClearSvgCanvases()
		{
			Logger.Trace("Perform clear all canvases in BackgroundCanvas");
			MWindow.VizualizerDataPage.BackgroundCanvas.Children.Clear();
			Logger.Trace("Set MaxZOrder=0");
			_graphicDrawingsMaxZOrder = 0;
		}
		private void VisualizerAddSvgCanvas(SvgCanvasBase can)
		{
			Logger.Trace("Perform Add canvas to BackgroundCanvas");
			MWindow.VizualizerDataPage.BackgroundCanvas.Children.Add(can);
			Logger.Trace("Set ZIndex to canvas");
			Panel.SetZIndex(can, _graphicDrawingsMaxZOrder++);
			Logger.Trace("Set adding canvas as activeCanvas");
			Sol.ActiveCanvas = can;
		}
		/// <summary>
		/// Same rule as SchemaViewOnlyRemoveSvgCanvas, on this page's canvas and counter.
		/// </summary>
		private void VisualizerRemoveSvgCanvas(SvgCanvasBase can)
		{
			Logger.Trace("Get canvas ZIndex");
			if (Panel.GetZIndex(can) == _graphicDrawingsMaxZOrder - 1)
			{
				Logger.Trace("Canvas ZIndex = maximum ZIdnex. ZIndex--");
				_graphicDrawingsMaxZOrder--;
			}
			Logger.Trace("Perform remove canvas in BackgroundCanvas");
			MWindow.VizualizerDataPage.BackgroundCanvas.Children.Remove(can);
			var childrenCount = MWindow.VizualizerDataPage.BackgroundCanvas.Children.Count;
			if (childrenCount > 0)
				Sol.ActiveCanvas = MWindow.VizualizerDataPage.BackgroundCanvas.Children[childrenCount - 1] as SvgCanvasBase;
		}
		/// <summary>
		/// The solution asks for pipe-run mode; setting the radio property updates every view-mode
		/// binding.
		/// </summary>
		private void Sol_DataGridPipeRunShow()
		{
			IsPipeRunViewModeChecked = true;
		}
		private void Sol_DataGridDrawingShow()
		{
			IsDrawingViewModeChecked = true;
		}

		/// <summary>
		/// Runs on the UI thread, so the window waits until the handover finishes or throws.
		/// </summary>
		internal void VizualizerBtnSformHandoverTo3DClick(object sender, RoutedEventArgs e)
		{
			try
			{
				var handover = new PIDHandover();
				handover.CreateHandoverTo3D();
				MessageBox.Show("OK");
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
		}
		/// <summary>
		/// Also synchronous, unlike GeneratePidXmlsButton_Click, which runs the same generation
		/// through Task.Run.
		/// </summary>
		internal void VizualizerBtnSformPidXmlClick(object sender, RoutedEventArgs e)
		{
			try
			{
				var handover = new PIDHandover();
				handover.CreatePidXmls();
				MessageBox.Show("OK");
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
		}

		/// <summary>
		/// Holds the solution's PBS root as its single entry, set each time the visualizer page
		/// becomes visible.
		/// </summary>
		private ObservableCollection<PlantGroup> _pbsTreeViewItems;
		public ObservableCollection<PlantGroup> PBSTreeViewItems
		{
			get => _pbsTreeViewItems;
			set
			{
				_pbsTreeViewItems = value;
				OnPropertyChanged();
			}
		}
		public PlantGroup PBSTreeViewSelectedItem { get; set; }

		private ObservableCollection<Drawing> _drawingsListBoxItems;
		public ObservableCollection<Drawing> DrawingsListBoxItems
		{
			get => _drawingsListBoxItems;
			set
			{
				_drawingsListBoxItems = value;
				OnPropertyChanged();
			}
		}
		public Drawing DrawingsListBoxSelectedItem { get; set; }

		/// <summary>
		/// The solution is updated only when the new value differs from Sol.DrawingSelected;
		/// setting the value it already holds only logs.
		/// </summary>
		private Drawing _activeDrawing;
		public Drawing ActiveDrawing
		{
			get => _activeDrawing;
			set
			{
				try
				{
					_activeDrawing = value;
					if (value != Sol.DrawingSelected)
					{
						Logger.Info("User changed active drawing: '{0}'", value.Name);
						Sol.UpdateDrawingSelected(value);
					}
					else
						Logger.Trace("Active drawing changed: '{0}'", value.Name);
				}
				catch (Exception exc)
				{
					Logger.Error(exc, "Error in changing drawing");
					MessageBox.Show("On changing drawing occurs error: " + exc.Message);
				}
			}
		}
		/// <summary>
		/// Reselecting the same group does nothing. Otherwise the list is replaced with the
		/// drawings whose PlantGroupID equals the group's SPID, ordered by DrawingNumber, and a
		/// null selection leaves the new list empty.
		/// </summary>
		internal void VizualizerTreeViewPbsSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var item = e.NewValue as PlantGroup;
			if (item == PBSTreeViewSelectedItem)
				return;
			PBSTreeViewSelectedItem = item;

			DrawingsListBoxItems = new ObservableCollection<Drawing>();
			if (PBSTreeViewSelectedItem == null)
				return;
			foreach (var drawing in Sol.Data.Drawings.Where(z => z.PlantGroupID == PBSTreeViewSelectedItem.SPID).OrderBy(x => x.DrawingNumber))
			{
				DrawingsListBoxItems.Add(drawing);
			}
		}

		/// <summary>
		/// Without a selected drawing the list box gets no menu. Otherwise the solution builds one,
		/// and it is opened here by setting IsOpen.
		/// </summary>
		internal void VizualizerListBoxDrawingsContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			Logger.Info("User ask context menu from listBox Drawings");
			var listBox = (ListBox)sender;
			if (DrawingsListBoxSelectedItem == null)
			{
				Logger.Trace($"Didn't selected any element. Don't show context menu");
				listBox.ContextMenu = null;
				return;
			}

			Logger.Trace($"Selected item '{DrawingsListBoxSelectedItem}'");
			try
			{
				Logger.Trace($"Try get context menu");
				if (Sol.TryGetListBoxItemContextMenu(DrawingsListBoxSelectedItem, out var contextMenu))
				{
					Logger.Trace($"Show sformed context menu");
					listBox.ContextMenu = contextMenu;
					if (listBox.ContextMenu != null)
						listBox.ContextMenu.IsOpen = true;
				}
				else
				{
					Logger.Trace($"Context menu didn't show");
					listBox.ContextMenu = null;
				}
			}
			catch (Exception exception)
			{
				Logger.Error(exception,"Can not forming and show context menu");
				MessageBox.Show("Can not forming and show context menu\n" + exception.Message);
			}
		}

		private ObservableCollection<ComboBoxItem> _pidObjectTypeItems;
		public ObservableCollection<ComboBoxItem> PidObjectTypeItems
		{
			get => _pidObjectTypeItems;
			set
			{
				_pidObjectTypeItems = value;
				OnPropertyChanged();
			}
		}
		private ComboBoxItem _pidObjectTypeSelectedItem;
		/// <summary>
		/// The solution is updated only when the value differs from Sol.ObjectTypeSelectedItem;
		/// null is allowed and logged as an empty name.
		/// </summary>
		public ComboBoxItem PidObjectTypeSelectedItem
		{
			get => _pidObjectTypeSelectedItem;
			set
			{
				try
				{
					_pidObjectTypeSelectedItem = value;
					if (value != Sol.ObjectTypeSelectedItem)
					{
						Logger.Info("User changed object type: '{0}'", value == null ? "" : value.Name);
						Sol.UpdateObjectTypeSelectedItem(value);
					}
					else
						Logger.Trace("Object type changed: '{0}'", value == null ? "" : value.Name);
					OnPropertyChanged();
				}
				catch (Exception exc)
				{
					Logger.Error(exc, "Error in setting object type");
					MessageBox.Show("On setting object type occurs error: " + exc.Message);
				}
			}
		}
		/// <summary>
		/// A null list clears the column sets. Otherwise the items are copied and the first one is
		/// selected, and its setter passes that choice to the solution.
		/// </summary>
		private void Sol_ChangeColumnSetItems(List<ComboBoxItem> columnSets)
		{
			if (columnSets == null)
				PidColumnSetItems = null;
			else
			{
				PidColumnSetItems = new ObservableCollection<ComboBoxItem>();
				columnSets.ForEach(x => PidColumnSetItems.Add(x));
				if (PidColumnSetItems != null && PidColumnSetItems.Count > 0)
					PidColumnSetSelectedItem = PidColumnSetItems[0];
			}
		}
		private ObservableCollection<ComboBoxItem> _pidColumnSetItems;
		public ObservableCollection<ComboBoxItem> PidColumnSetItems
		{
			get => _pidColumnSetItems;
			set
			{
				_pidColumnSetItems = value;
				OnPropertyChanged();
			}
		}
		private ComboBoxItem _pidColumnSetSelectedItem;
		public ComboBoxItem PidColumnSetSelectedItem
		{
			get => _pidColumnSetSelectedItem;
			set
			{
				try
				{
					// Same rule as PidObjectTypeSelectedItem: the solution is updated only when it
					// holds a different column set.
					_pidColumnSetSelectedItem = value;
					if (value != Sol.ColumnSetSelectedItem)
					{
						Logger.Info("User changed column set: '{0}'", value == null ? "" : value.Name);
						Sol.UpdateColumnSetSelectedItem(value);
					}
					else
						Logger.Trace("Column set changed: '{0}'", value == null ? "" : value.Name);
					OnPropertyChanged();
				}
				catch (Exception exc)
				{
					Logger.Error(exc, "Error in setting object column set");
					MessageBox.Show("On setting column set occurs error: " + exc.Message);
				}
			}
		}

		/// <summary>
		/// Starts true; the setter passes a change to the solution only when it differs from
		/// Sol.ShowOnlyDrawingObjsSelected.
		/// </summary>
		private bool _showOnlyDrawingObjs = true;
		public bool ShowOnlyDrawingObjs
		{
			get => _showOnlyDrawingObjs;
			set
			{
				try
				{
					_showOnlyDrawingObjs = value;
					if (value != Sol.ShowOnlyDrawingObjsSelected)
					{
						Logger.Info("User changed ShowOnlyDrawing: '{0}'", value.ToString());
						Sol.UpdateShowOnlyDrawingSelected(value);
					}
					else
						Logger.Trace("Column set changed: '{0}'", value.ToString());
					OnPropertyChanged();
				}
				catch (Exception exc)
				{
					Logger.Error(exc, "Error in setting ShowOnlyDrawing");
					MessageBox.Show("On setting ShowOnlyDrawing occurs error: " + exc.Message);
				}
			}
		}

		/// <summary>
		/// Rows come from the solution through Sol_ChangeDataGridRows, and columns through
		/// Sol_ChangeDataGridColumns.
		/// </summary>
		private DataView _dataGriDataView;
		public DataView DataGridDataView
		{
			get => _dataGriDataView;
			set
			{
				_dataGriDataView = value;
				OnPropertyChanged();
			}
		}
		private ObservableCollection<DataGridColumn> _dataGridColumns;
		public ObservableCollection<DataGridColumn> DataGridColumns
		{
			get => _dataGridColumns;
			set
			{
				_dataGridColumns = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// The list is copied into a new observable collection; null stays null so the grid binding
		/// is cleared.
		/// </summary>
		private void Sol_ChangeDataGridColumns(List<DataGridColumn> columns)
		{
			DataGridColumns = columns == null ? null : new ObservableCollection<DataGridColumn>(columns);
		}
		private void Sol_ChangeDataGridRows(DataView dataView)
		{
			DataGridDataView = dataView;
		}

		/// <summary>
		/// Needs a selected row. The row's SP_ID column is passed to the solution, and a row
		/// without that column throws and is reported by the catch.
		/// </summary>
		internal void VizualizerDataGridContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			Logger.Debug("Context menu from data grid opening");
			var dg = (DataGrid)sender;
			dg.ContextMenu = null;
			if (dg.SelectedIndex == -1)
			{
				Logger.Trace($"Didn't selected any row. Don't show context menu");
				dg.ContextMenu = null;
				return;
			}
			Logger.Trace($"Selected row {dg.SelectedIndex}");
			try
			{
				Logger.Trace($"Getting 'SP_ID' from selected object");
				var row = (DataRowView)dg.SelectedItem;
				string drwNum = row["SP_ID"].ToString();
				if (Sol.TryGetGridRowContextMenu(drwNum, out var contextMenu))
				{
					Logger.Trace($"Show context menu");
					dg.ContextMenu = contextMenu;
					if (dg.ContextMenu != null)
						dg.ContextMenu.IsOpen = true;
				}
				else
				{
					Logger.Trace($"Context menu didn't show");
					dg.ContextMenu = null;
				}
			}
			catch (Exception exception)
			{
				Logger.Error(exception, "Can not forming and show context menu");
				MessageBox.Show("Can not forming and show context menu\n" + exception.Message);
			}
		}

		/// <summary>
		/// Clears the selection and then adds every row whose SP_ID is in spids. SelectedItem is
		/// null only until the first match is added, so the grid scrolls to the first match alone.
		/// </summary>
		private void Sol_ChangeDataGridElement(List<string> spids)
		{
			MWindow.VizualizerDataPage.MainDataGrid.SelectedItem = null;
			foreach (var item in MWindow.VizualizerDataPage.MainDataGrid.Items.OfType<DataRowView>())
			{
				if (spids.Contains(item["SP_ID"].ToString()))
				{
					if (MWindow.VizualizerDataPage.MainDataGrid.SelectedItem == null)
						MWindow.VizualizerDataPage.MainDataGrid.ScrollIntoView(item);
					MWindow.VizualizerDataPage.MainDataGrid.SelectedItems.Add(item);
				}
			}
		}

		/// <summary>
		/// The selection is replaced when either side is null or the names differ; an item with the
		/// same Name leaves it untouched even if it is another instance.
		/// </summary>
		private void Sol_ChangeObjectType(ComboBoxItem cbi)
		{
			if (PidObjectTypeSelectedItem == null || cbi == null || PidObjectTypeSelectedItem.Name != cbi.Name)
				PidObjectTypeSelectedItem = cbi;
		}

		/// <summary>
		/// Three radio properties share _selectedViewMode, with 0 for drawing, 1 for pipe run and 2
		/// for the additional pipe-run mode. Mode 2 has no canvas visibility property, so both
		/// canvases are collapsed in it.
		/// </summary>
		public bool IsDrawingViewModeChecked
		{
			get => _selectedViewMode == 0;
			set
			{
				if (value)
				{
					_selectedViewMode = 0;
					ChangeViewModeProperty();
				}
			}
		}
		public Visibility BackgroundDrawingCanvasVisibility => _selectedViewMode == 0 ? Visibility.Visible : Visibility.Collapsed;
		public bool IsPipeRunViewModeChecked
		{
			get => _selectedViewMode == 1;
			set
			{
				if (value)
				{
					_selectedViewMode = 1;
					ChangeViewModeProperty();
				}
			}
		}
		public Visibility BackgroundPipeRunCanvasVisibility => _selectedViewMode == 1 ? Visibility.Visible : Visibility.Collapsed;
		public bool IsPipeRunAddlViewModeChecked
		{
			get => _selectedViewMode == 2;
			set
			{
				if (value)
				{
					_selectedViewMode = 2;
					ChangeViewModeProperty();
				}
			}
		}
		/// <summary>
		/// Every mode change raises all five dependent properties, so the radio buttons and
		/// canvases never show a stale mode.
		/// </summary>
		private void ChangeViewModeProperty()
		{
			OnPropertyChanged(nameof(IsDrawingViewModeChecked));
			OnPropertyChanged(nameof(IsPipeRunViewModeChecked));
			OnPropertyChanged(nameof(IsPipeRunAddlViewModeChecked));
			OnPropertyChanged(nameof(BackgroundDrawingCanvasVisibility));
			OnPropertyChanged(nameof(BackgroundPipeRunCanvasVisibility));
		}

		/// <summary>
		/// Passed to ZoomCanvas as a positive or negative step, the same kind of argument as the
		/// wheel delta in SchemaViewOnly_BackgroundCanvasMouseWheel.
		/// </summary>
		private const int ZoomStep = 300;
		private int _selectedViewMode;

		/// <summary>
		/// Zoom and fit buttons act only on the active canvas; with none they only log.
		/// </summary>
		internal void VizualizerBtnZoomIn_Click(object sender, RoutedEventArgs e)
		{
			if (Sol.ActiveCanvas != null)
			{
				Logger.Info("Button ZoomIn pressed. Perform action");
				Sol.ActiveCanvas.ZoomCanvas(ZoomStep);
			}
			else
				Logger.Info("Button ZoomIn pressed. Object not selected");
		}
		internal void VizualizerBtnZoomOut_Click(object sender, RoutedEventArgs e)
		{
			if (Sol.ActiveCanvas != null)
			{
				Logger.Info("Button ZoomOut pressed. Perform action");
				Sol.ActiveCanvas.ZoomCanvas(-ZoomStep);
			}
			else
				Logger.Info("Button ZoomOut pressed. Object not selected");
		}
		internal void VizualizerBtnFit_Click(object sender, RoutedEventArgs e)
		{
			if (Sol.ActiveCanvas != null)
			{
				Logger.Info("Button Fit pressed. Perform action");
				Sol.ActiveCanvas.FitCanvas(true);
			}
			else
				Logger.Info("Button Fit pressed. Object not selected");
		}
	}
}
