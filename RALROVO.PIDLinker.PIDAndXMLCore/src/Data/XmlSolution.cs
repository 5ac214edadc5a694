using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Shapes;
using RALROVO.PIDLinker.BaseCore.Common;
using RALROVO.PIDLinker.BaseCore.CustomControls;
using RALROVO.PIDLinker.BaseCore.PIDAndXML;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.Common.Types;
using RALROVO.PIDLinker.PIDAndXMLCore.Common;
using RALROVO.PIDLinker.PIDAndXMLCore.CustomControls;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data
{
	public sealed class XmlSolution : XmlSolutionBase
	{
		internal XmlSolution()
		{
		}
		public event Action<string> Message;
		private void OnMessage(string mess)
		{
			Message?.Invoke(mess);
		}

		public event Action<ComboBoxItem> ChangeObjectType;
		public event Action<List<string>> ChangeDataGridElement;
		public event Action<List<ComboBoxItem>> ChangeColumnSetItems;
		public event Action<List<DataGridColumn>> ChangeDataGridColumns;
		public event Action<System.Data.DataView> ChangeDataGridRows;
		private void OnChangeDataGridRows(System.Data.DataView dataView)
		{
			ChangeDataGridRows?.Invoke(dataView);
		}
		public event Action DataGridDrawingShow;
		private void OnDataGridDrawingShow()
		{
			DataGridDrawingShow?.Invoke();
		}
		public event Action DataGridPipeRunShow;
		private void OnDataGridPipeRunShow()
		{
			DataGridPipeRunShow?.Invoke();
		}

		private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Dir source xml file of data
		/// </summary>
		public string Dir { get; private set; }

		/// <summary>
		/// Object for read-write data in xml
		/// </summary>
		public IXmlData Data { get; private set; }

		/// <summary>
		/// Object for read-write data in xml file schema for data
		/// </summary>
		public IXMLSchema Schema { get; private set; }

		/// <summary>
		/// Object for read-write xml file with column sets for viewmodel of drawingTools
		/// </summary>
		private IXMLColumnSets ColumnSets { get; set; }

		/// <summary>
		/// Init some properties of solution
		/// </summary>
		/// <param name="folderName">Folder need for reading files of solution</param>
		public void InitPath(string folderName)
		{
			Dir = folderName;
		}

		#region Updated from drawingTools 
		/// <summary>
		/// Selected item in drawingTools for ListBox object types
		/// </summary>
		public ComboBoxItem ObjectTypeSelectedItem { get; private set; }
		private ComboBoxItem _objectTypeSelectedItemOld;

		/// <summary>
		/// Selected item in drawingTools for ListBox column list
		/// </summary>
		public ComboBoxItem ColumnSetSelectedItem { get; private set; }
		private ComboBoxItem _columnSetSelectedItemOld;

		/// <summary>
		/// If selected not all object types then only selected in drawingTools
		/// </summary>
		public bool ShowOnlyDrawingObjsSelected { get; private set; } = true;
		private bool _showOnlyDrawingObjsSelectedOld = true;

		public Drawing DrawingSelected { get; private set; }
		private Drawing _drawingSelectedOld = null;

		private List<ComboBoxItem> _objectTypes;
		/// <summary>
		/// This list is built once and reused, so the same ComboBoxItem instances are returned on
		/// every get. DataGridUpdate's reference comparisons rely on that. Each Name must match a
		/// case in GetEntityNames, or building columns throws.
		/// </summary>
		public List<ComboBoxItem> ObjectTypes
		{
			get
			{
				if (_objectTypes == null)
				{
					_objectTypes = new List<ComboBoxItem>
					{
						new ComboBoxItem
						{
							Name = nameof(PipeRun),
							Content = nameof(PipeRun),
						},
						new ComboBoxItem
						{
							Name = nameof(Nozzle),
							Content = nameof(Nozzle),
						},
						new ComboBoxItem
						{
							Name = nameof(OPC),
							Content = nameof(OPC),
						},
						new ComboBoxItem
						{
							Name = "Exchanger",
							Content = "Exchanger",
						},
						new ComboBoxItem
						{
							Name = "Mechanical",
							Content = "Mechanical",
						},
						new ComboBoxItem
						{
							Name = "Vessel",
							Content = "Vessel",
						},
						new ComboBoxItem
						{
							Name = "EquipComponent",
							Content = "Equipment Comp",
						},
						new ComboBoxItem
						{
							Name = nameof(Instrument),
							Content = nameof(Instrument),
						},
						new ComboBoxItem
						{
							Name = nameof(PipingComp),
							Content = nameof(PipingComp),
						}
					};
				}

				return _objectTypes;
			}
		}
		#endregion

		#region Errors exception throw
		/// <summary>
		/// Throw Exception with error message or (if defined parameter ex) with eror join of message and exception message
		/// </summary>
		/// <param name="messPref">Error message</param>
		/// <param name="ex">Exception</param>
		internal void ThrowMessWithOptErr(string messPref, Exception ex = null)
		{
			var mess = messPref;
			if (ex != null)
			{
				mess += $" {ex.Message}";
				var ie = ex;
				// The whole inner-exception chain is flattened into the message, one line per
				// level. Example: an outer "A" wrapping "B" wrapping "C" gives "prefix A\nB\nC".
				while (ie.InnerException != null)
				{
					mess += $"\n{ie.InnerException.Message}";
					ie = ie.InnerException;
				}
				Logger.Warn(ex, messPref);
			}
			else
			{
				Logger.Warn(messPref);
			}
			OnMessage(mess);
			throw new Exception(mess);
		}
		#endregion

		private void Schema_Message(string mess)
		{
			Message?.Invoke(mess);
		}

		private void Data_Message(string mess)
		{
			Message?.Invoke(mess);
		}

		/// <summary>
		/// Perform reading attributes of columnSets from xml
		/// </summary>
		private void ReadSchemaFromXml()
		{
			if (string.IsNullOrEmpty(Dir))
				ThrowMessWithOptErr("Didn't init solution. First of all need to set InitPath");

			Schema = XmlSchema.ReadSchemaFromXml(this, Dir);
		}

		/// <summary>
		/// Perform reading attributes of data from xml
		/// </summary>
		private void ReadDataFromXml()
		{
			if (string.IsNullOrEmpty(Dir))
				ThrowMessWithOptErr("Didn't init solution. First of all need to set InitPath");

			Data=XmlData.ReadDataFromXml(this, Dir);
		}

		/// <summary>
		/// Perform reading attributes of columns sets from xml
		/// </summary>
		private void ReadColumnSetsFromXml()
		{
			Logger.Trace("Init reading column sets from solution");
			if (string.IsNullOrEmpty(Dir))
				ThrowMessWithOptErr("Didn't init solution. First of all need to set InitPath");

			ColumnSets = XmlColumnSets.ReadSchemaFromXml(this, Dir);
		}

		/// <summary>
		/// Perform reading solution from xml files 
		/// </summary>
		public void ReadSolutionFromXml()
		{
			// Column sets are read first, then the schema, then the data. Each reader gets this
			// solution and Dir.
			if (string.IsNullOrEmpty(Dir))
				ThrowMessWithOptErr("Didn't init solution. First of all need to set InitPath");

			ReadColumnSetsFromXml();
			ReadSchemaFromXml();
			ReadDataFromXml();
		}

		/// <summary>
		/// Handle for click SVG element in drawing
		/// If ctrl not pressed cropped shapes
		/// </summary>
		protected override void DrawingCanvas_ShapeClick(Shape shape, bool ctrlClicked)
		{
			if (shape == null)
			{
				// A click on empty canvas (null shape) clears the selection. The previous
				// selection is kept as the old value so SelectElement can compare the two.
				SelectedSPIDOld = SelectedSPID;
				SelectedSPID = null;
				SelectElement();
				return;
			}

			// Shapes whose Tag is not a logical object are ignored, and the current selection
			// stays unchanged.
			if (!(shape.Tag is IGraphicObjectWithSP_ID))
			{
				Logger.Trace($"Selected shape don't contains any logical object");
				return;
			}
			
			var selObj = (IGraphicObjectWithSP_ID)shape.Tag;

			SelectedSPIDOld = SelectedSPID;
			if (ctrlClicked)
			{
				// Ctrl-click adds the object to the current selection only when its SP_ID is not
				// already there. Ctrl-clicking an already selected object, or clicking with no
				// selection, replaces the selection with just that object.
				if (SelectedSPID!=null && SelectedSPID.FirstOrDefault(x=> x.SP_ID==selObj.SP_ID)==null)
					SelectedSPID.Add(selObj);
				else
					SelectedSPID = new List<IGraphicObjectWithSP_ID> { selObj };
			}
			else
			{
				SelectedSPID = new List<IGraphicObjectWithSP_ID> {selObj};
			}

			SelectElement();

			// Listeners receive only the SP_IDs, in selection order. Ctrl-added objects come after
			// earlier ones.
			var spids = SelectedSPID.Select(x => x.SP_ID).ToArray();
			OnCanvasShapeClick(spids);
		}
		/// <summary>
		/// Update objectTypeSelectedItem and update data in datagrid
		/// </summary>
		/// <param name="comboBoxItem">New value of objectType</param>
		public void UpdateObjectTypeSelectedItem(ComboBoxItem comboBoxItem)
		{
			using (new WaitCursor())
			{
				_objectTypeSelectedItemOld = ObjectTypeSelectedItem;
				ObjectTypeSelectedItem = comboBoxItem;
				if (comboBoxItem==null)
				{
					ChangeColumnSetItems?.Invoke(null);
				}
				else
				{
					var l = GetColumnSetsForObjectType(comboBoxItem.Name);
					ChangeColumnSetItems?.Invoke(l);
				}
				DataGridUpdate();
			}
		}

		/// <summary>
		/// Update columnSetSelectedItem and update data in datagrid
		/// </summary>
		/// <param name="comboBoxItem">New value of columnSetName</param>
		public void UpdateColumnSetSelectedItem(ComboBoxItem comboBoxItem)
		{
			using (new WaitCursor())
			{
				_columnSetSelectedItemOld = ColumnSetSelectedItem;
				ColumnSetSelectedItem = comboBoxItem;
				DataGridUpdate();
			}
		}

		/// <summary>
		/// Update showOnlyDrawingObjsSelected and update data in datagrid
		/// </summary>
		/// <param name="showOnlyDrawing">New value of  showOnlyDrawing</param>
		public void UpdateShowOnlyDrawingSelected(bool showOnlyDrawing)
		{
			using (new WaitCursor())
			{
				_showOnlyDrawingObjsSelectedOld = ShowOnlyDrawingObjsSelected;
				ShowOnlyDrawingObjsSelected = showOnlyDrawing;
				DataGridUpdate();
			}
		}

		/// <summary>
		/// Update activeDrawing and update data in datagrid
		/// </summary>
		/// <param name="drawing">New value of activeDrawing</param>
		public void UpdateDrawingSelected(Drawing drawing)
		{
			using (new WaitCursor())
			{
				// This clears IsActive on the drawing selected until now, whether or not the grid
				// filter is on.
				if (DrawingSelected != null)
					DrawingSelected.IsActive = false;
				DrawingSelected = drawing;
				// The drawing must not be null, because IsActive is set on it directly.
				DrawingSelected.IsActive = true;
				DataGridUpdate();
			}
		}
		/// <summary>
		/// Perform checks what changes object state and update datagrid if needed
		/// </summary>
		private void DataGridUpdate()
		{
			// Each branch below handles one kind of change and returns, so a single call refreshes
			// for at most one change. The order decides which one wins: object type first, then
			// column set, then the show-only flag, then the active drawing.
			if (ObjectTypeSelectedItem != null || _objectTypeSelectedItemOld != null)
			{
				// The check is by reference, not by name. Selecting a different ComboBoxItem
				// instance with the same Name still counts as a change.
				if (!ReferenceEquals(ObjectTypeSelectedItem, _objectTypeSelectedItemOld))
				{
					Logger.Debug("Update datagrid: changed objectType");
					// Both old values are synced here. Without that, the column-set branch would
					// fire again on the next call for a change that this branch already covered.
					_objectTypeSelectedItemOld = ObjectTypeSelectedItem;
					_columnSetSelectedItemOld = ColumnSetSelectedItem;
					// This clears the columns before the rows are rebuilt. If the type was
					// deselected, rows are only cleared. Columns are then rebuilt only when a
					// column set and an object type are still selected.
					GridViewUpdateColumns(true);
					GridViewUpdateData(ObjectTypeSelectedItem == null);
					GridViewUpdateColumns(ColumnSetSelectedItem == null || ObjectTypeSelectedItem == null);
					return;
				}
			}

			if (ColumnSetSelectedItem!= null || _columnSetSelectedItemOld!= null)
			{
				if (!ReferenceEquals(ColumnSetSelectedItem, _columnSetSelectedItemOld))
				{
					Logger.Debug("Update datagrid: changed columnSet");
					// While no object type is selected, the old column set is left unsynced. The
					// change therefore stays pending and is picked up by a later call.
					if (ObjectTypeSelectedItem == null)
					{
						Logger.Debug("Object type not yet selected");
						return;
					}
					
					_columnSetSelectedItemOld = ColumnSetSelectedItem;
					// A null column set, or one with an empty name, is recorded as seen but leaves
					// the current grid columns unchanged.
					if (ColumnSetSelectedItem != null && !string.IsNullOrEmpty(ColumnSetSelectedItem.Name))
						GridViewUpdateColumns(false);
					return;
				}
			}
			
			if (ShowOnlyDrawingObjsSelected != _showOnlyDrawingObjsSelectedOld)
			{
				Logger.Debug("Update datagrid: changed ShowOnlyDrawingObjs");
				_showOnlyDrawingObjsSelectedOld = ShowOnlyDrawingObjsSelected;
				GridViewUpdateData(false);
				return;
			}

			// A drawing change refreshes rows only while the show-only filter is on. With the
			// filter off, _drawingSelectedOld is not advanced, so the change is applied once the
			// filter is turned back on.
			if (_showOnlyDrawingObjsSelectedOld && !ReferenceEquals(_drawingSelectedOld, DrawingSelected))
			{
				Logger.Debug("Update datagrid: changed ActiveDrawing");
				_drawingSelectedOld = DrawingSelected;
				GridViewUpdateData(false);
			}
		}
		
		/// <summary>
		/// Update columns in drawingTools data grid by selected columns sets
		/// </summary>
		/// <param name="clearData">=True if need to not set values: clear values</param>
		private void GridViewUpdateColumns( bool clearData)
		{
			Logger.Debug("Change datagrid columns");
			if (clearData)
			{
				Logger.Debug("Only clear data");
				ChangeDataGridColumns?.Invoke(null);
				return;
			}

			if (ColumnSetSelectedItem == null)
			{
				Logger.Debug("Get null columnset for datagrid selection");
				return;
			}
			Logger.Trace("Sfrom columns");
			var columns = InitDataGridColumnsForObjTypeAndColsSet(ObjectTypeSelectedItem.Name, ColumnSetSelectedItem.Name);
			
			Logger.Trace($"Send columns to view model");
			ChangeDataGridColumns?.Invoke(columns);
		}
		
		/// <summary>
		/// Update data in drawingTools datagrid
		/// </summary>
		/// <param name="clearData">=True if need to not set values: clear values</param>
		private void GridViewUpdateData(bool clearData)
		{
			Logger.Debug("Change datagrid data");
			if (clearData)
			{
				Logger.Debug("Only clear data");
				OnChangeDataGridRows(null);
				return;
			}

			if (ObjectTypeSelectedItem == null)
			{
				Logger.Debug("Get null object type for datagrid selection");
				return;
			}
			
			Logger.Trace($"Create empty dataTable");
			var dt = new System.Data.DataTable(ObjectTypeSelectedItem.Name);
			
			Logger.Trace("Init entity columns for selected object type");
			var entityColumns = InitEntityColumsForObjectType(ObjectTypeSelectedItem.Name);

			Logger.Trace("Add entity columns to data table");
			foreach (var entityColumn in entityColumns)
			{
				// Every column is typed as string, whatever its type in the schema.
				dt.Columns.Add(entityColumn.Key, typeof(string));
			}
			
			Logger.Trace("Inititalize data to data table");
			InitDataTableData(dt, ObjectTypeSelectedItem.Name, DrawingSelected, ShowOnlyDrawingObjsSelected);
			
			Logger.Trace("Sent data to VM");
			OnChangeDataGridRows(dt.DefaultView);
		}

		protected override void SelectElement()
		{
			base.SelectElement();
			using (new WaitCursor())
			{
				if (Data == null)
				{
					Logger.Trace("Cannot find data information. Skip select element");
					return;
				}

				Logger.Trace("Get selected element type");
				// The element type is taken from the first selected object only. With multiple
				// selections, the object type follows whichever was picked first.
				var cbiName = Data.GetElementType(SelectedSPID?.FirstOrDefault());
				Logger.Trace($"Find comboBoxItem for '{cbiName}'");
				
				var cbi = ObjectTypes.Where(x => x.Name == cbiName).ToArray();
				// The type is switched only when exactly one ObjectTypes entry has that Name. Zero
				// matches (including a null selection) raise ChangeObjectType with null.
				if (cbi.Length == 1)
				{
					Logger.Trace("Raise event for changing object type");
					ChangeObjectType?.Invoke(cbi.First());
					
					Logger.Trace("Raise event for changing selection in dataGrid");
					ChangeDataGridElement?.Invoke(SelectedSPID?.Select(x => x.SP_ID).ToList());
					return;
				}
				
				Logger.Trace($"Object type didn't finded");
				ChangeObjectType?.Invoke(null);
			}
		}

		/// <summary>
		/// Generate dataGrid Visual tree with commands 
		/// </summary>
		/// <param name="drawing">Current active schema</param>
		/// <param name="contextMenu">Generated visual tree</param>
		/// <returns>False if error</returns>
		public bool TryGetListBoxItemContextMenu(Drawing drawing, out ContextMenu contextMenu)
		{
			// An empty menu is produced even on failure, so the out value is never null.
			contextMenu = new ContextMenu();
			if (drawing==null)
			{
				Logger.Error($"Null drawing");
				return false;
			}
			try
			{
				var miSchOpen = new MenuItem { Header = "Open", Tag = drawing };
				miSchOpen.Click += ListBoxItemDrawing_MenuItemClick;
				
				contextMenu.Items.Add(miSchOpen);
				
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Error trying get listbox item context menu");
				return false;
			}
		}
		private void ListBoxItemDrawing_MenuItemClick(object sender, System.Windows.RoutedEventArgs e)
		{
			Logger.Trace($"Get drawing from Tag in MenuItem");
			var drawingInst = (Drawing)((MenuItem)sender).Tag;

			// The selected drawing changes only when its SVG opened successfully.
			if (OpenSvgCanvas(drawingInst.FileName))
			{
				Logger.Trace($"Change selected drawing");
				UpdateDrawingSelected(drawingInst);
			}
		}

		public void DataGridElementClick()
		{
		}
		
		/// <summary>
		/// Generate dataGrid Visual tree with commands 
		/// </summary>
		/// <param name="spid">Object identifier</param>
		/// <param name="dataGridMenu">Generated visual tree</param>
		/// <returns>False if error</returns>
		public bool TryGetGridRowContextMenu(string spid, out ContextMenu dataGridMenu)
		{
			Logger.Trace($"Get list of drawings for selected object with SP_ID '{spid}'");
			// This relies on an object type being selected and on Data having been loaded.
			var drawings = Data.GetDrawings(ObjectTypeSelectedItem.Name, spid)
				.OrderBy(x => x.DrawingNumber);

			Logger.Trace($"Creating context menu");
			dataGridMenu = new ContextMenu();

			Logger.Trace($"Creating sub menu of drawing openings");
			foreach (var drawing in drawings)
			{
				// The data object is looked up by SP_ID, so it is the same object for every
				// drawing. This also holds for the first iteration.
				var obj = Data.GetDataObjectBySPID(spid);
				Dictionary<string, object> tag = new Dictionary<string, object> { { "schema", drawing }, { "obj", obj } };
				
				var miSchOpen = new MenuItem { Header = $"Open schema {drawing}", Tag = tag };
				miSchOpen.Click += DataGridMenu_Click;

				dataGridMenu.Items.Add(miSchOpen);
			}

			if (ObjectTypeSelectedItem.Name == nameof(PipeRun))
			{
				Logger.Trace($"Object type is '{ObjectTypeSelectedItem.Name}'");
				// For pipe runs, exactly one entry with this SP_ID must exist. Zero or duplicates
				// throw instead of building the menu.
				var pipeRuns = Data.PipeRuns.Where(x => x.SP_ID == spid).ToArray();
				if (!pipeRuns.Any())
				{
					Logger.Error("In PipeRuns list didn't find object with selected SP_ID");
					throw new Exception("In PipeRuns list didn't find object with selected SP_ID");
				}
				if (pipeRuns.Count() > 1)
				{
					Logger.Error("In PipeRuns list more then one object with selected SP_ID");
					throw new Exception("In PipeRuns list more then one object with selected SP_ID");
				}

				var obj = pipeRuns.First();
				var miPrOpen = new MenuItem { Header = "Show PipeRun", Tag = obj };
				miPrOpen.Click += DataGridPipeRunMenu_Click;

				dataGridMenu.Items.Add(miPrOpen);
			}

			return true;
		}
		private void DataGridMenu_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Logger.Info("Context menu of data grid was clicked");
			var tag = (Dictionary<string, object>)((MenuItem)sender).Tag;
			var drawing = (Drawing)tag["schema"];
			// The drawing is marked active without going through UpdateDrawingSelected, so the
			// grid filter and the previously active drawing are left unchanged.
			drawing.IsActive = true;
			Logger.Trace("Selected drawing: '{0}'", drawing);
			SelectedSPIDOld = SelectedSPID;
			SelectedSPID = new List<IGraphicObjectWithSP_ID> { (IGraphicObjectWithSP_ID)tag["obj"] };

			// A canvas is built only for a drawing not already open. Building one replaces all
			// open canvases with this single drawing.
			if (!ExistsDrawingCanvas(drawing.FileName))
			{
				Logger.Trace($"This drawing is new. Get GetSvgCanvas");
				var canv = SvgCanvasBase.InitializeDrawing(drawing.FileName, this);
				if (canv != null)
				{
					Logger.Trace($"Perform clear drawing canvases");
					ClearDrawingCanvases();
					
					Logger.Trace($"Perform add new canvas");
					AddDrawingCanvas(canv);
					
					Logger.Trace($"Set canvas as active");
					ActiveCanvas = canv;
				}
				else
				{
					var ex = new Exception("En error then forming svgCanvas");
					Logger.Error(ex);
					throw ex;
				}
			}
			else
			{
				Logger.Trace($"This drawing already selected");
			}
			
			// The drawing is shown before SelectElement, so the selection is applied to the canvas
			// now displayed.
			OnDataGridDrawingShow();
			SelectElement();
		}
		private void DataGridPipeRunMenu_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Logger.Debug("Context menu of data grid was clicked");
			try
			{
				var piperun = (PipeRun)((MenuItem)sender).Tag;
				Logger.Trace("Selected piperun: '{0}'", piperun);

				SelectedSPIDOld = SelectedSPID;
				// The pipe-run view replaces all open canvases. Exceptions here go to a message
				// box instead of propagating out of the click handler.
				var p = SVGCanvas.InitializePipeRun(piperun, this);
				ClearDrawingCanvases();
				AddDrawingCanvas(p);
				OnDataGridPipeRunShow();
				ActiveCanvas = p;
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message);
			}
		}
		
		/// <summary>
		/// Get list of ColumnSets by objectType
		/// </summary>
		/// <param name="objectType">objectType</param>
		/// <returns>List<ComboBoxItem>></returns>
		public List<ComboBoxItem> GetColumnSetsForObjectType(string objectType)
		{
			return ColumnSets.GetColumnSetsForObjectType(objectType);
		}

		/// <summary>
		/// Convert objectType to Entity name 
		/// </summary>
		/// <param name="objectType">objectType</param>
		/// <returns>name</returns>
		internal string GetEntityName(string objectType)
		{
			// Example: the object type "Nozzle" gives the entity name "T_Nozzle".
			var res = "T_" + objectType;
			Logger.Trace("Entity name finded: {0}", res);
			return res;
		}

		/// <summary>
		/// Get list of entity names used to build the datagrid
		/// </summary>
		/// <param name="objectType">objectType</param>
		/// <returns>List of names</returns>
		/// <exception cref="Exception">Remember</exception>
		internal List<string> GetEntityNames(string objectType)
		{
			// Each element class fills the list with its own entity names. An unknown type throws
			// instead of returning an empty list.
			var res = new List<string>();
			switch (objectType)
			{
				case nameof(PipeRun):
					PipeRun.GetEntityName(res);
					return res;

				case nameof(Nozzle):
					Nozzle.GetEntityName(res);
					return res;

				case nameof(OPC):
					OPC.GetEntityName(res);
					return res;

				case "EquipComponent":
					EquipComponentEquipment.GetEntityName(res);
					return res;

				case "Exchanger":
					ExchangerEquipment.GetEntityName(res);
					return res;

				case "Mechanical":
					MechanicalEquipment.GetEntityName(res);
					return res;

				case "Vessel":
					VesselEquipment.GetEntityName(res);
					return res;

				case nameof(Instrument):
					Instrument.GetEntityName(res);
					return res;

				case nameof(PipingComp):
					PipingComp.GetEntityName(res);
					return res;
			}

			Logger.Error("Entity names didn't find");
			throw new Exception("Не удалось определить тип объекта для формирования набора колонок");
		}

		/// <summary>
		/// Build dictionary of datagrid columns for objectType
		/// </summary>
		/// <param name="objectType">Built data table</param>
		/// <returns>Dictionary<ObjectTypeName, Col'sBuldObject></returns>
		public  Dictionary<string,DataGridColumn> InitEntityColumsForObjectType(string objectType)
		{
			Logger.Trace("Init entity columns");
			// Entity columns are cached per object type for the lifetime of this solution. Later
			// schema reloads do not rebuild them.
			if (_entityColumns == null)
				_entityColumns = new Dictionary<string, Dictionary<string, DataGridColumn>>();

			if (!_entityColumns.ContainsKey(objectType))
			{
				Logger.Trace("Didnt't find cached entity columns. Forming");
				// These come from the schema. The dictionary keys become the DataTable column
				// names in GridViewUpdateData.
				var dc = Schema.GetColumns(GetEntityNames(objectType));
				_entityColumns.Add(objectType, dc);

				return dc;
			}

			return _entityColumns[objectType];
		}
		private Dictionary<string, Dictionary<string, DataGridColumn>> _entityColumns;

		/// <summary>
		/// Build dictionary of datagrid columns for objectType and columnSet
		/// </summary>
		/// <param name="objType">Object type</param>
		/// <param name="colSet">Column set name</param>
		/// <returns>Dictionary<ObjectTypeName, Col'sBuldObject></returns>
		public List<DataGridColumn> InitDataGridColumnsForObjTypeAndColsSet(string objType, string colSet)
		{
			Logger.Trace($"Init datagrid columns");
			// The cache key is the (object type, column set) pair. KeyValuePair equality compares
			// both strings.
			var kvp = new KeyValuePair<string, string>(objType, colSet);
			if (_dataGridColums == null)
				_dataGridColums = new Dictionary<KeyValuePair<string, string>, List<DataGridColumn>>();

			Logger.Trace($"Check: if exists cached datagrid columns for object '{objType}', columnSet '{colSet}'");
			if (!_dataGridColums.ContainsKey(kvp))
			{
				Logger.Trace($"Didnt't find cached datagrid columns. Init list of entities for selected object type");
				var entityNames = GetEntityNames(objType);

				Logger.Trace($"Get columns list");
				var atts = ColumnSets.GetColumns(entityNames,colSet);

				Logger.Trace($"Get entity columns");
				var entityColumns = InitEntityColumsForObjectType(objType);

				Logger.Trace($"Filter entity columns by column set columns");
				var columns = new List<DataGridColumn>();
				foreach (var dataGridColumn in entityColumns)
				{
					// SP_ID is always kept, whatever the column set lists. Row context menus and
					// selection rely on that identifier. Column order follows the entity column
					// dictionary, not the column set.
					if (dataGridColumn.Key == "SP_ID" || atts.Contains(dataGridColumn.Key))
						columns.Add(dataGridColumn.Value);
				}

				_dataGridColums.Add(kvp, columns);

				return columns;
			}

			Logger.Trace($"Cached datagrid colums finded");
			return _dataGridColums[kvp];
		}

		private Dictionary<KeyValuePair<string, string>, List<DataGridColumn>> _dataGridColums;
		/// <summary>
		/// Init colums and data in data table 
		/// </summary>
		/// <param name="dt">Data table for initialization</param>
		/// <param name="objType">Type of objct</param>
		/// <param name="drawing">If defined only this drawing</param>
		/// <param name="isOnlyObjsInDrawing">Show only current drawing selected</param>
		public void InitDataTableData(System.Data.DataTable dt, string objType, Drawing drawing, bool isOnlyObjsInDrawing)
		{
			var mess = $"Init columns and data for {objType}";
			if (drawing != null)
				mess += $", for drawing '{drawing}'";
			Logger.Trace(mess);

			// With the filter on but no active drawing, the table keeps its columns and gets no
			// rows. The filter only narrows rows when a drawing is set; otherwise every object of
			// the type is loaded.
			if (drawing == null & isOnlyObjsInDrawing)
				return;

			Data.InitDataTable(dt, objType, isOnlyObjsInDrawing?drawing:null);
		}
		#region Send to convert into SVG
		public event Action<string, string> SvgConvertStatus;

		private void OnSvgConvertStatus(string mess, string mess2)
		{
			SvgConvertStatus?.Invoke(mess, mess2);
		}

		/// <summary>
		/// Get drawing extension by graphic type
		/// </summary>
		/// <param name="graphicType">Graphic type</param>
		/// <returns>File extension</returns>
		public string GetDrawingExtension(GraphicType graphicType)
		{
			// Graphic types missing from the dictionary give null instead of throwing.
			if(Constants.DrawingExtensionsDictionary.ContainsKey(graphicType))
				return Constants.DrawingExtensionsDictionary[graphicType];

			return null;
		}
		/// <summary>
		/// Перевод чертежей из формата bmp,tif в формат svg
		/// </summary>
		/// <param name="graphicType">Тип графики</param>
		/// <param name="startPath"> путь до папки с чертежами</param>
		/// <param name="onlyOneFileName"></param>
		public void ConvertDrawingsToSvg(string graphicType, string startPath, string onlyOneFileName = "")
		{
			// Parsing ignores case, so "bmp" and "BMP" both match the same GraphicType.
			if (Enum.TryParse(graphicType, true, out GraphicType gt))
				GraphicConverterFacade.ConvertGraphicToSvg(gt, startPath, Dir, onlyOneFileName, OnSvgConvertStatus);
			else
			{
				var err = new Exception("Неизвестный тип для синхронизации: " + graphicType);
				Logger.Error(err);
				throw err;
			}
		}
		#endregion
		
		internal IServerDb DAL { get; set; }

		#region Экспорт данных из XML
		/// <summary>
		/// Перерыт подключение к клиентской базе SQL Server 
		/// </summary>
		/// <param name="serverName">имя сервера</param>
		/// <param name="dbName">имя клиентской базы данных</param>
		/// <param name="dbProject">имя базы проекта</param>
		/// <param name="sysUser">имя системного пользователя</param>
		/// <param name="sysPass">пароль дистемного пользователя</param>
		/// <param name="isTrustedConnection">Учетные данные Windows</param>
		public void InitPidSqlServerConnect(string serverName, string dbName, string dbProject, string sysUser, string sysPass, bool isTrustedConnection)
		{
			DAL = InitPidDbFactoryClass().CreatePidSqlServerConnection(serverName, dbName, dbProject, sysUser, sysPass, isTrustedConnection);
			// Schema names are read right after connecting, so a bad connection fails here instead
			// of later.
			DAL.GetDbSchemaNames();
		}

		/// <summary>
		/// Перерыт подключение к клиентской базе Oracle  
		/// </summary>
		/// <param name="tnsDataSource"></param>
		/// <param name="dbName">имя клиентской базы данных</param>
		/// <param name="dbProject">имя базы проекта</param>
		/// <param name="sysUser">имя системного пользователя</param>
		/// <param name="sysPass">пароль дистемного пользователя</param>
		public void InitPidOracleConnect(string tnsDataSource, string dbName, string dbProject, string sysUser, string sysPass)
		{
			DAL = InitPidDbFactoryClass().CreatePidOracleConnection(tnsDataSource, dbName, dbProject, sysUser, sysPass);
			DAL.GetDbSchemaNames();
		}

		private IPidDbFactory InitPidDbFactoryClass()
		{
			// The factory is loaded at run time by file name, which is resolved relative to the
			// current directory. The type name lookup ignores case and throws if the type is not
			// found.
			System.Reflection.Assembly dll =  System.Reflection.Assembly.LoadFrom("PIDDBConnect.dll");  
			var type = dll.GetType("RALROVO.PIDLinker.PidDbConnect.PidDbFactory", true, true);
			return (IPidDbFactory)Activator.CreateInstance(type);
		}

		/// <summary>
		/// Перевести данные из клиентской базы в XML
		/// </summary>
		public void GetDataFromDb()
		{
			try
			{
				OnMessage("Start export data to XML");
				// These checks throw inside the try. The catch then wraps them again with a
				// read-error prefix, so the message is raised twice.
				if (DAL == null)
					ThrowMessWithOptErr("Не установлено подключение к БД. Необходимо предварительно выполнить InitPidSqlServerConnect");

				if (string.IsNullOrEmpty(Dir))
					ThrowMessWithOptErr("Didn't init solution. First of all need to set InitPath");


				// A new data object replaces the current one before the read. If the read fails,
				// Data stays as the partly filled new object.
				Data = new XmlData(this);
				Data.Message += Data_Message;
				Data.GetDataFromDb();
				Data.WriteToXml();
			}
			catch (Exception ex)
			{
				ThrowMessWithOptErr("Ошибка чтения данных:", ex);
			}
			finally
			{
				// The finished message is sent even when the export failed.
				OnMessage("Finished export data to XML");
			}
		}
		/// <summary>
		/// Перевести схему из клиентской базы в XML
		/// </summary>
		public void GetSchemaFromDb()
		{
			try
			{
				OnMessage("Start export schema to XML");
				if (DAL == null)
					ThrowMessWithOptErr("Не установлено подключение к БД. Необходимо предварительно выполнить InitPidSqlServerConnect");

				if (string.IsNullOrEmpty(Dir))
					ThrowMessWithOptErr("Didn't init solution. First of all need to set InitPath");

				// The schema is replaced before reading. After a failure, Schema holds the new
				// partly filled object.
				Schema = new XmlSchema(this);
				Schema.Message += Schema_Message;
				Schema.GetSchemaFromDB();
				Schema.WriteToXML();
			}
			catch (Exception ex)
			{
				ThrowMessWithOptErr("Ошибка чтения данных схемы:", ex);
			}
			finally
			{
				OnMessage("Finished export schema to XML");
			}
		}
		#endregion
	}
}
