/*
 * Reads one symbol file through an open Application and copies the geometry of its active sheet
 * into plain arrays. Each 2D line becomes a GraphicLine and each 2D point becomes a GraphicPoint.
 * The document is closed whether reading succeeds or fails. Any error is logged and then rethrown
 * as a new Exception that names the file. The parameterless constructor lets XmlSerializer rebuild
 * these objects when SymbolsInfo reads them back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using NLog;
using SmartSketchFacade.Objects;

namespace SmartSketchFacade
{
	/// <summary>
	///     Библиотечный элемент
	/// </summary>
	public class SymbolInfo
	{
		/// <summary>
		///     Тип библиотечного элемента
		/// </summary>
		public string ItemType { get; set; }

		/// <summary>
		///     Имя файла библиотечного элемента
		/// </summary>
		public string SymbolFileName { get; set; }

		/// <summary>
		///     Список графических элементов библиотечного элемента
		/// </summary>
		public GraphicLine[] Lines { get; set; }

		/// <summary>
		///     Список графических точек библиотечного элемента
		/// </summary>
		public GraphicPoint[] Points { get; set; }

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to deserialize SymbolInfo
		/// elements.
		/// </summary>
		public SymbolInfo()
		{
		}

		/// <summary>
		///     Конструктор
		/// </summary>
		public SymbolInfo(Application app, string symbolsDir, string symbolFileName)
			: this(app, System.IO.Path.Combine(symbolsDir, symbolFileName))
		{
		}

		/// <summary>
		/// Starts its own Application for a single file and disposes it once the reading
		/// constructor returns, whether that constructor succeeds or throws.
		/// </summary>
		public static SymbolInfo SingleSymbolInfo(string symbolFileName)
		{
			using (var app = new Application())
			{
				return new SymbolInfo(app, symbolFileName);
			}
		}

		public SymbolInfo(Application app, string symbolFileName)
		{
			Logger.Debug("Reading symbol info {0}", symbolFileName);
			// Starting from null lets the finally block tell whether Open succeeded and there is a
			// document to close.
			Document doc = null;
			try
			{
				SymbolFileName = symbolFileName;
				Logger.Trace("Open doc");
				doc = app.Documents.Open(symbolFileName);
				Logger.Trace("Get active sheet");
				var sheet = doc.ActiveSheet;
				Logger.Trace("Get all lines");
				var LinesCount = sheet.Lines2d.Count;
				// When the sheet has no lines, Lines keeps its default of null rather than
				// becoming an empty array.
				if (LinesCount > 0)
				{
					Logger.Trace("Find {0} lines", LinesCount);
					var lines = new List<GraphicLine>(LinesCount);

					for (var i = 0; i < LinesCount; i++)
					{
						Logger.Trace("Read info for {0} line", i + 1);
						var aLine = sheet.Lines2d[i];
						var line = new GraphicLine(aLine.StartX, aLine.StartY, aLine.EndX, aLine.EndY);
						lines.Add(line);
					}
					Lines = lines.ToArray();
				}

				#region Парсинг точек

				// The value of x is never used afterwards.
				var x = sheet._Sheet;
				Logger.Trace("Get all points");
				var points1Count = sheet.Points2d.Count;
				// As with lines, Points stays null when the sheet has no points.
				if (points1Count > 0)
				{
					Logger.Trace("Find {0} points", points1Count);
					var points = new List<GraphicPoint>(points1Count);

					for (var i = 0; i < points1Count; i++)
					{
						Logger.Trace("Read info for {0} point", i + 1);
						var aPoint = sheet.Points2d[i];
						// Point coordinates are narrowed to float, while line endpoints are passed
						// to GraphicLine as they come.
						var point = new GraphicPoint((float) aPoint.X, (float) aPoint.Y);
						points.Add(point);
					}
					Points = points.ToArray();
				}

				#endregion
			}
			catch (Exception e)
			{
				Logger.Error(e, "Error while reading symbol");
				// Only the inner message is carried into the new exception; the original exception
				// is logged just above but is not attached.
				throw new Exception(string.Format("Во время чтения информации из файла {0} произошла ошибка: {1}",
					symbolFileName, e.Message));
			}
			finally
			{
				if (doc != null)
				{
					Logger.Trace("Close doc");
					// This runs on both the success path and the error path, so the document is
					// closed before the exception leaves the constructor.
					doc.Close(false);
				}
			}
		}

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
	}
}
