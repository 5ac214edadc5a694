/*
 * Builds and stores the drawing geometry of a symbol library. Process reads CatalogIndex.xml,
 * keeps catalog items of selected types whose files exist, and reads each one with a single shared
 * Application. It reports start, per-item progress and end through events. The resulting Symbols
 * array can be written to XML with WriteToXML and read back with ReadFromXML. GetShapes finds one
 * symbol by file name and turns its lines into positioned WPF Line shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;
using System.Xml.Serialization;
using RALROVO.PIDLinker.Common;
using NLog;
using System.Xml.Linq;
using System.IO;
using SmartSketchFacade.Objects;

namespace SmartSketchFacade
{
	/// <summary>
	/// Solution and FileName have no public setters, so XmlSerializer leaves them out and only
	/// Symbols is written.
	/// </summary>
	[XmlRoot("SymbolsInfo")]
	public class SymbolsInfo
	{
		private static Logger logger = LogManager.GetCurrentClassLogger();

		#region Not serializable fields

		private object _Solution;

		[XmlIgnore]
		public object Solution => _Solution;

		internal void SetSolution(object sol)
		{
			_Solution = sol;
		}

		private string _FileName;

		/// <summary>
		/// читается только при десериализации
		/// </summary>
		public string FileName => _FileName;

		internal void SetFileName(string FN)
		{
			_FileName = FN;
		}

		#endregion

		#region events

		/// <summary>
		/// Информационное сообщение
		/// </summary>
		public event Action<string> Message;

		/// <summary>
		/// Сообщение о начале чтения символьной библиотеки
		/// </summary>
		public event Action<int> StartReading;

		/// <summary>
		/// Сообщение о чтении элемента символьной библиотеки
		/// </summary>
		public event Action<int> Reading;

		/// <summary>
		/// Сообщение о завершении чтения символьной библиотеки
		/// </summary>
		public event Action EndReading;

		#endregion

		#region public members

		/// <summary>
		/// Возвращает графическую информацию символа
		/// </summary>
		/// <param name="scale">scale</param>
		/// <param name="angle">angle</param>
		/// <param name="isMirrored">isMirrored = 1 means false 
		///								isMirrored = -1 means true</param>
		public Shape[] GetShapes(string symbolFN, float scale, float angle, int isMirrored, float x1, float y1)
		{
			logger.Trace("Get symbol graphic. Params: scale={0}, angle={1}, isMirrored='{2}'", scale, angle, isMirrored);

			// Matching is an exact, case-sensitive comparison on the stored path. The query is
			// lazy, so each Count() call scans Symbols again.
			var list = this.Symbols.Where(x => x.SymbolFileName == symbolFN);

			if (list.Count() == 0)
			{
				var ex = new Exception(string.Format("Не удалось найти описание графики: не удалось найти символ '{0}'", symbolFN));
				logger.Error(ex);
				throw ex;
			}
			else if (list.Count() > 1)
			{
				var ex = new Exception(string.Format("Не удалось найти описание графики: найдено более одного символа '{0}'", symbolFN));
				logger.Error(ex);
				throw ex;
			}

			var symbol = list.First();
			// Any value other than 1 counts as mirrored, so both 0 and -1 give mir = -1.
			var mir = (isMirrored == 1) ? 1 : -1;

			List<Shape> shapes = new List<Shape>();

			logger.Trace("get symbol lines");
			// Only the symbol's lines are drawn; its Points are not used here.
			foreach (var line in symbol.Lines)
			{
				// The angle is in radians. For example, with P1 = (1,0), scale 2, angle 0,
				// mirrored and x1 = 10, X1 = 10 + (1·-1·1 − 0)·2 = 8.
				var shape = new System.Windows.Shapes.Line()
				{
					// A mirrored symbol is flipped in X before it is turned.
					X1 = x1 + (line.P1.X * mir * Math.Cos(angle) - line.P1.Y * Math.Sin(angle)) * scale,
					Y1 = y1 + (line.P1.X * mir * Math.Sin(angle) + line.P1.Y * Math.Cos(angle)) * scale,
					X2 = x1 + (line.P2.X * mir * Math.Cos(angle) - line.P2.Y * Math.Sin(angle)) * scale,
					Y2 = y1 + (line.P2.X * mir * Math.Sin(angle) + line.P2.Y * Math.Cos(angle)) * scale
				};
				shapes.Add(shape);
			}

			return shapes.ToArray();
		}

		/// <summary>
		/// Библиотеки символов и наборы графических примитивов для них
		/// </summary>
		public SymbolInfo[] Symbols { get; set; }
		#endregion

		public SymbolsInfo()
		{
		}

		#region methods

		/// <exception cref="Exception">
		/// Не удается найти файл описаний символов CatalogIndex.xml
		/// </exception>
		public void Process(string SymbolsDir, bool AppVisible = false)
		{
			// Symbol files are located under SymbolsDir, with or without a trailing separator.
			var CatalogIndexFN = System.IO.Path.Combine(SymbolsDir, "CatalogIndex.xml");

			// The check happens before any Application is started, so a missing index never
			// launches the program.
			if (!File.Exists(CatalogIndexFN))
			{
				throw new Exception("Не удается найти файл описаний символов CatalogIndex.xml");
			}

			Message?.Invoke("Запуск приложения SmartSketch");

			Application app = null;
			try
			{
				app = new Application();
				var infos = new List<SymbolInfo>();


				app.Visible = AppVisible;

				// Keeps the XOMObject elements whose ClassName is CICatalogItem. An element
				// without that attribute throws a NullReferenceException when .Value is read.
				var symbolInfos = XDocument.Load(CatalogIndexFN).Root.Elements("XOMObject").Where(x => x.Attribute("ClassName").Value == "CICatalogItem");
				if (symbolInfos.Count() > 0)
				{
					// The total counts every catalog item, including those the ItemType filter
					// later skips. Reading then gets a 1-based index for each item.
					StartReading?.Invoke(symbolInfos.Count());
					try
					{
						int i = 0;
						foreach (var aDrawingComp in symbolInfos)
						{
							i++;
							Reading?.Invoke(i);
							var ItemType = aDrawingComp.Element("CICatalogItem").Attribute("ItemType").Value;
							// Only these ten item types are read; all other entries are counted
							// for progress but skipped.
							if (ItemType == "DuctingComp"
								|| ItemType == "OPC"
								|| ItemType == "Instrument"
								|| ItemType == "Nozzle"
								|| ItemType == "EquipmentOther"
								|| ItemType == "Exchanger"
								|| ItemType == "Mechanical"
								|| ItemType == "Vessel"
								|| ItemType == "EquipComponent"
								|| ItemType == "PipingComp")
							{
								var symbolFN = aDrawingComp.Element("CICatalogItem").Attribute("CatalogItem").Value;

								// An entry whose file is not found under SymbolsDir is skipped
								// without any message.
								if (File.Exists(System.IO.Path.Combine(SymbolsDir, symbolFN)))
								{
									SymbolInfo symbol = null;
									try
									{
										symbol = new SymbolInfo(app, SymbolsDir, symbolFN) { ItemType = ItemType };
									}
									catch
									{
										// After a failure, a fresh Application is started and the
										// file is retried once. A second failure leaves Process,
										// and EndReading is still raised.
										app = new Application();
										symbol = new SymbolInfo(app, SymbolsDir, symbolFN) { ItemType = ItemType };
									}
									infos.Add(symbol);
								}
							}
						}
					}
					finally
					{
						EndReading?.Invoke();
					}
				}
				// Symbols is replaced only when the whole loop finishes; after an exception it
				// keeps its earlier value.
				Symbols = infos.ToArray();
			}
			finally
			{
				// This runs on both the success path and the failure path, including when the
				// catalog has no matching items.
				Application.Quit();
			}
		}

		#endregion

		#region Read-Write methods
		/// <summary>
		/// Any failure, including a missing file or invalid XML, comes back as a plain Exception
		/// carrying only the original message. FileName and Solution are not set on the result.
		/// </summary>
		[Obsolete]
		internal static SymbolsInfo ReadFromXML(string fileName)
		{
			try
			{
				var ser = new XmlSerializer(typeof(SymbolsInfo));
				using (var stream = File.OpenRead(fileName))
				{
					return ser.Deserialize(stream) as SymbolsInfo;
				}
			}
			catch (Exception e)
			{
				throw new Exception("Не удалось прочитать файл символов: " + e.Message);
			}
		}
		/// <summary>
		/// Serializes using the runtime type, and File.Create overwrites an existing file. The
		/// success message is raised only after the stream has been closed.
		/// </summary>
		public void WriteToXML(string fileName)
		{
			var ser = new XmlSerializer(this.GetType());
			using (var stream = File.Create(fileName))
			{
				ser.Serialize(stream, this);
			}
			Message?.Invoke("Файл успешно записан");
		}
		#endregion
	}
}
