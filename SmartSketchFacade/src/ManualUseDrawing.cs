using System;
using RALROVO.PIDLinker.Common;
using SmartSketchFacade.Objects;

namespace SmartSketchFacade
{
    public class ManualUseDrawing
    {
        public string FileName;

        public Application Application;
        public Document Document;
        public Sheet Sheet;

        public void OpenFile(string fileName)
        {
            FileName = fileName;
            // A missing file throws here, before any application instance is created.
            if (!System.IO.File.Exists(FileName))
            {
                throw new Exception(string.Format("Cannot find file {0}", FileName));
            }

            // An application from an earlier call is closed, and nothing of its document is kept.
            Application?.Dispose();
            Application = null;
            Document = null;
            Sheet = null;

            try
            {

                Application = new Application();
                Document = Application.Documents.Open(FileName);
                try
                {
                    // Failure to read the active sheet is swallowed, leaving Sheet null.
                    Sheet = Document.ActiveSheet;
                }
                catch
                {
                }
            }
            catch
            {
                // A file that cannot be opened is reported to the caller, and its application closed.
                Application?.Dispose();
                Application = null;
                throw;
            }
        }

        public int GetIDOfSelectedObject()
        {
            try
            {
                // Any failure, including no open document or an empty selection, is caught below
                // and reported as -1.
                dynamic selectSet = Document._Document.SelectSet;
                // The selection set is indexed from 1, so this is the first selected object.
                dynamic o = selectSet[1];
  
                double defOriginX = 0;
                double defOriginY = 0;
                o.GetDepOrigin(out defOriginX, out defOriginY);
  
                double xMin = 0;
                double yMin = 0;
                double xMax = 0;
                double yMax = 0;
  
                o.Range(out xMin, out yMin, out xMax, out yMax);
                
                // Returns the selected object's ID; the origin and range values read above are
                // not used.
                return (int)o.ID;
            }
            catch
            {
                return -1;
            }
        }
    }
}
