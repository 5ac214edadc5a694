/*
 * Produces two outputs from the shared solution. CreatePidXmls walks the P&ID drawing folder and
 * its subfolders, and for each SVG whose element ids match solution objects it writes a sibling
 * XML file listing those objects and their attributes. CreateHandoverTo3D asks for a target file
 * and turns each source pipe run that has both a fluid code key and a sequence number key into a
 * handover run. It groups these runs into pipelines by those two values and serializes the result.
 * Either constructor logs a start marker, and failures are logged and rethrown through
 * ThrowException.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using RALROVO.HandoverLinker.HandoverStructure;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.Common.Types;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using Microsoft.Win32;
using NLog;
using SVGCore;



namespace RALROVO.HandoverLinker
{
    public class PIDHandover
    {
        #region Private Constants

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion
        
        #region Private properties
        
        /// <summary>
        /// Each access reads the shared singleton, so every PIDHandover instance works on the same
        /// solution and sees data loaded by any other.
        /// </summary>
        private XmlSolution Solution
        {
            get
            {   
                return XmlSolutionSingleton.Solution;
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Set by CreateHandoverTo3D once a file has been chosen and before pipelines are added; it
        /// stays null until then.
        /// </summary>
        public InputPLXML Handover { get; private set; }
        /// <summary>
        /// Receives progress messages; every call in this class passes null as the second argument.
        /// </summary>
        public event Action<string, string>  SendStatus;
        #endregion

        #region Private Methods

        private void ThrowException(string mess)
        {
            Exception ex = new Exception(mess);
            ThrowException(ex);
        }
        
        /// <summary>
        /// Logs the error and the end marker before rethrowing, so each failing public call closes
        /// the log section it opened.
        /// </summary>
        private void ThrowException(Exception ex)
        {
            Logger.Error(ex);
            Logger.Info("-= End PID handover forming XML =-");
            throw ex;
        }
        
        #endregion
        #region Public Methods
       
        #region Constructors
        /// <summary>
        /// Rejects an empty directory before touching the singleton. It then points the shared
        /// solution at the directory and loads it, so later calls find the data ready.
        /// </summary>
        public PIDHandover(string pidSolutionDir)
        {
            Logger.Info("-= Start PID handover forming XML =-");
            Logger.Debug("Type of handover: by pidSolutionDir");
            if (string.IsNullOrEmpty(pidSolutionDir))
                ThrowException("Directory of solution is empty");
            Solution.InitPath(pidSolutionDir);
            Solution.ReadSolutionFromXml();
        }

        /// <summary>
        /// Loads nothing. The shared solution must already hold data for CreateHandoverTo3D, while
        /// CreatePidXmls loads it itself when Data is null.
        /// </summary>
        public PIDHandover()
        {
            Logger.Info("-= Start PID handover forming XML =-");
            Logger.Debug("Type of handover: by solution object");
        }
        #endregion
        #region Create PIDxml
        public void CreatePidXmls()
        {
            try
            {
                Logger.Info("Start create pid xml's");
                // The drawing folder is the solution directory joined with the base path
                // registered for P&ID graphics.
                DirectoryInfo pidDir = new DirectoryInfo(Path.Combine(Solution.Dir, Constants.DrawingBasePathDictionary[GraphicType.PID]));
                if (Solution.Data == null)
                    Solution.ReadSolutionFromXml();
                CreatePidXmlsFromDir(pidDir);
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
            finally
            {
                Logger.Info("End create pid xml's");
            }
        }

        /// <summary>
        /// Walks the folder tree depth-first, handling the drawings in a folder before its
        /// subfolders.
        /// </summary>
        private void CreatePidXmlsFromDir(DirectoryInfo pidDir)
        {
            // Create xml's in dir
            foreach (FileInfo f in pidDir.GetFiles("*.svg"))
            {
                Logger.Debug("Process pid schema: " + f.FullName);
                SendStatus?.Invoke("Process pid schema: " + f.FullName, null);
                // Generate result file name
                string fn = Path.ChangeExtension(f.FullName, "xml");
                
                Logger.Trace("Delete previos xml file, if it exists");
                // The old file is removed before the ids are read, so a drawing without ids ends
                // up with no XML file at all.
                if (File.Exists(fn))
                {
                    SendStatus?.Invoke("File already exists. Recreate", null);
                    File.Delete(fn);
                }

                Logger.Trace("Get id's in schema");
                SvgFacade svgFacade = new SvgFacade(f.FullName);
                var elIds = svgFacade.GetElementsId();
                if (elIds.Count == 0)
                {
                    Logger.Trace("No ids in schema. Skip");
                    continue;
                }
                
                // The document holds one root element, with one child for each recognised object.
                XDocument schemXdoc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"));
                
                XElement root = new XElement("root");
                schemXdoc.Add(root);
                Logger.Trace("Add all elements attributes");
                AddElementsToPidXml(elIds, root);

                Logger.Trace("Save xml file");
                schemXdoc.Save(fn);
            }
            
            // Create xml's in subdirs
            foreach (DirectoryInfo d in pidDir.GetDirectories())
            {
                CreatePidXmlsFromDir(d);
            }
        }

        /// <summary>
        /// Ids with no matching data object are skipped. Each object that is found becomes an
        /// element named after its type, with one attribute per entry from GetElementAttributes, in
        /// id order.
        /// </summary>
        private void AddElementsToPidXml(List<string> ids, XElement root)
        {
            foreach (string id in ids)
            {
                Logger.Trace("Try find object: " + id);
                IGraphicObjectWithSP_ID po = Solution.Data.GetDataObjectBySPID(id);
                if (po == null)
                {
                    Logger.Trace("Object not found");
                    continue;
                }

                string type = Solution.Data.GetElementType(po);
                Logger.Trace("Finded object: " + type);
                
                XElement xEl = new XElement(type);
                root.Add(xEl);
                foreach (var kvp in Solution.Data.GetElementAttributes(po))
                {
                    xEl.Add(new XAttribute(kvp.Key, kvp.Value));
                }
                Logger.Trace("Fetched all attrs from object");
            }
        }
        #endregion
        #region Create handover XML
        /// <summary>
        /// Builds the whole handover in memory and writes it once at the end, so no output file is
        /// written if the dialog is cancelled or any earlier step fails.
        /// </summary>
        public void CreateHandoverTo3D()
        {
            try
            {
                Logger.Info("Create handover from PID to 3D");
                
                Logger.Trace("XML output file show dialog");
                SaveFileDialog s = new SaveFileDialog()
                {
                    Filter = "XML Files (*.xml)|*.xml",
                };
                // ShowDialog returns a nullable bool, so any result other than true, including a
                // dialog closed without choosing, stops here with an exception.
                if (s.ShowDialog() != true)
                    ThrowException("Didn't selected file");
                
                Logger.Trace("Create InputPLXML object");
                Handover = new InputPLXML("PID", "PID");
                
                Logger.Trace("Add project info");
                Handover.Project = new ProjectObj(Solution.Data.PBS.Name);
                
                Logger.Trace("Sform pipelines and piperuns structure");
                List<Pipeline> pipeLines = new List<Pipeline>();
                foreach (RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements.PipeRun pr in Solution.Data.PipeRuns)
                {
                    // Generate piperun info
                    if (!pr.ContainsKey("OperFluidCode") || !pr.ContainsKey("TagSequenceNo"))
                        continue;
                    Logger.Trace("Sform pipeRun (SPID={0}) info", pr.SP_ID);
                    HandoverStructure.PipeRun pipeRun =  new HandoverStructure.PipeRun(pr, Solution);
                    Logger.Trace("Query pipeLine for adding new pipeRun");    
                    // Searches the pipelines built so far one by one, matching both fluid code and
                    // sequence number with ordinal string equality.
                    Pipeline[] pls = pipeLines.Where(x 
                        => x.FluidCode == pipeRun.FluidCode && x.SequenceNumber == pipeRun.SequenceNumber).ToArray();
                    // Find or create pipeline and add to list 
                    Pipeline pl; 
                    if (!pls.Any())
                    {
                        Logger.Trace("PipeLine didn't finded. Creating new");
                        // A new pipeline takes its key from its first run: fluid code "W" and
                        // sequence "101" give the name "W-101". Its ID is left unset.
                        pl = new Pipeline()
                        {
                            Name = pipeRun.FluidCode + "-" + pipeRun.SequenceNumber,
                            SequenceNumber = pipeRun.SequenceNumber,
                            FluidCode = pipeRun.FluidCode
                        };
                        pipeLines.Add(pl);
                    }
                    else
                    {
                        Logger.Trace("PipeLine finded");
                        pl = pls.First();
                    }
                    // Add piperun to pipeline 
                    Logger.Trace("Add pipeRun to PipeLine");
                    pl.AddPipeRun(pipeRun);
                }
                
                Logger.Trace("Convert pipeLines list to array");
                // Pipelines keep the order in which their first run was met.
                Handover.Pipelines = pipeLines.ToArray();
                
                Logger.Trace("Serialize structure");
                SerializeToXml(s.FileName);
                Logger.Info("-= End PID handover forming XML =-");
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }

        }
        
        private void SerializeToXml(string fn)
        {
            // File.OpenWrite does not truncate an existing file, so deleting it first keeps old
            // bytes from trailing a shorter new document.
            if (File.Exists(fn))
                File.Delete(fn);
            XmlSerializer serializer = new XmlSerializer(Handover.GetType());
            using (Stream stream = File.OpenWrite(fn))
            {
                serializer.Serialize(stream, Handover);
            }
        }
        #endregion

        #endregion
    }
}
