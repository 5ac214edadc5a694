/*
 * Opens the drawing file in a SmartSketch application with screen updating off, then reads it
 * sheet by sheet into GraphicList objects that are collected in GraphicLists. ReadDrawing drives
 * the whole pass: progress and errors go out through SendStatus, and each sheet's reader is handed
 * this object. The documents are closed at the end of every read, while CloseApplication quits the
 * application separately.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RALROVO.PIDLinker.Common.Helpers;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.Common.Types;
using NLog;

namespace SmartSketchFacade
{
    public partial class SmartSketchDrawing : ISmartSketchDrawing
    {
        private readonly string _fileName;
        private string _processedMessage;
        private Objects.Document _processedDocument;

        public event Action<string, string> SendStatus;
        private void OnSendStatus(string mess, string mess2)
        { SendStatus?.Invoke(mess, mess2); }

        internal IGraphicList BackgroundList { get; set; }

        public List<IGraphicList> GraphicLists { get; set; } = new List<IGraphicList>();

        private SmartSketchDrawing()
        {
            Logger.LogLevel = 1;
        }

        public SmartSketchDrawing(string fn) : this()
        {
            _fileName = fn;
        }

        public GraphicType DrawType { get; private set; }

        public bool ReadDrawing(GraphicType drawingType)
        {
            DrawType = drawingType;
            // The upper-cased name is used only in the log and status text.
            var docType = drawingType.ToString().ToUpper();

            Logger.Debug("Read {0} Drawing {1}", _fileName, docType);
            OnSendStatus("Read " + docType + " objects '" + _fileName + "'. Opening drawing", null);

            // The missing-file check sits outside the try, so it throws to the caller instead of
            // returning false.
            if (!File.Exists(_fileName))
            {
                var ex = new Exception("Cannot find file " + _fileName);
                Logger.Error(ex);
                throw ex;
            }

            Objects.Application app = null;

            try
            {
                Logger.TreeTrace("Start SmartSketch application");
                app = new Objects.Application();
                app.ScreenUpdating = false;

                Logger.TreeTrace("Open document '{0}' in SmartSketch", _fileName);
                _processedDocument = app.Documents.Open(_fileName);

                var count = _processedDocument._Document.Sheets.Count;
                for (int i = 1; i <= count; i++)
                {
                    Logger.TreeTrace($"Get sheet #{i}");
                    // Doubled braces survive formatting, so for sheet 2 of 3 this gives "Read info
                    // from list 2/3 graphic symbol: {0}/{1}", which is left for a second format
                    // per symbol.
                    _processedMessage = string.Format(
                        "Read info from list {0}/{1} graphic symbol: {{0}}/{{1}}", i, count);

                    var sheet = _processedDocument._Document.Sheets[i];
                    try
                    {
                        // With the default GraphicType every sheet is read, and if reading
                        // Background throws, the sheet is read as well.
                        if (sheet.Background == null && drawingType != default(GraphicType))
                        {
                            Logger.TreeTrace("This sheet is background: skip");
                            continue;
                        }
                    }
                    catch
                    {
                        // ignored
                    }

                    // Raises the log depth so messages from the sheet read nest under this sheet;
                    // it is lowered again however ReadList ends.
                    Logger.LogLevel += 1;
                    var gl = new GraphicList(sheet);
                    bool good;
                    try
                    {
                        good = gl.ReadList(this);
                    }
                    finally
                    {
                        Logger.LogLevel -= 1;
                    }
                    // One failed sheet stops the read, and lists already added stay in
                    // GraphicLists.
                    if (!good) return false;
                    GraphicLists.Add(gl);
                }

                return true;

            }
            catch (Exception ex)
            {
                // Any error inside the try is logged and reported, and the method returns false
                // instead of throwing.
                Logger.Error(ex);
                OnSendStatus("Error occurs in drawing '" + _fileName + "'. Error message: " + ex.Message, null);
                return false;
            }
            finally
            {
                try
                {
                    // Runs on success, failure and early return, and errors while closing are
                    // swallowed so they cannot replace the result.
                    app?.CloseAllDocs(false);
                }
                catch
                {
                    // ignored
                }
            }
        }

        public void CloseApplication()
        {
            // Called on the type, not on an instance created by ReadDrawing.
            Objects.Application.Quit();
        }
    }
}
