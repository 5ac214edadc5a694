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

            Application = null;

            try
            {

                Application = new Application();
                Document = Application.Documents.Open(FileName);
                try
                {
                    // Failure to read the active sheet is swallowed, leaving Sheet unchanged.
                    Sheet = Document.ActiveSheet;
                }
                catch
                {
                }
            }
            catch
            {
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
                
                // Returns the number of selected objects; the origin and range values read above
                // are not used.
                return selectSet.Count;
            }
            catch
            {
                return -1;
            }
        }
    }
}
