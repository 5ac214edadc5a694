/*
 * Holds an in-memory model of a plant's piping and instrumentation data: pipe runs, OPCs, four
 * kinds of equipment, nozzles, instruments, piping components, drawings and a plant-group tree.
 * GetDataFromDb fills the arrays from tables read through Solution.DAL. WriteToXml writes the
 * whole object to a data file with XmlSerializer, and ReadDataFromXml reads it back and then calls
 * OnDeserializedMethod to restore the solution and the links between plant groups and drawings.
 * The lookup methods scan the arrays in a fixed order by model id (SP_ID) or by representation id.
 * Solution must be set, either through the internal constructor or after deserialization, before
 * any method that uses it runs.
 */
using RALROVO.PIDLinker.BaseCore;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data
{
    /// <summary>
    /// The root element of the data file is named Objects. The public read/write properties are
    /// written as child elements, Version is written as an attribute, and members marked XmlIgnore
    /// are left out.
    /// </summary>
    [XmlRoot("Objects")]
    [Serializable]
    public class XmlData : IXmlData
    {
        /// <summary>
        /// One static logger serves every instance. Progress also goes out through Message, so most
        /// steps below report in both places.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Progress text for a listening UI. The leading tab characters in the messages indent
        /// nested steps: one tab for a stage, two for a count, three for record progress.
        /// </summary>
        public event Action<string> Message;
        /// <summary>
        /// The null-conditional invoke makes the call a no-op when nothing is subscribed, so
        /// loading and saving also work with no listener attached.
        /// </summary>
        private void OnMessage(string mess)
        {
            Message?.Invoke(mess);
        }

        #region Методы

        /// <summary>
        /// Returns the string key used for an element's category. The same nine strings are the
        /// cases accepted by InitDataTable and GetDrawings. The runtime class is checked first for
        /// five kinds. After that, the SP_ID is searched for in each array, so an object of another
        /// class that shares an SP_ID with a stored element still gets a key. Nozzle, PipingComp,
        /// OPC and Instrument are found only through that SP_ID search. The method returns null
        /// when nothing matches.
        /// </summary>
        public string GetElementType(IGraphicObjectWithSP_ID obj)
        {
            // A null argument gives null rather than an exception, so callers can pass an empty
            // selection straight through.
            if (obj == null) // nothing selected
                return null;
            if (obj is PipeRun) //проверили что объект - труба
                return "PipeRun";
            if (obj is ExchangerEquipment) //проверили что объект - экчейнджер
                return "Exchanger";
            if (obj is MechanicalEquipment) //проверили что объект - тот самый механикал компонент))))
                return "Mechanical";
            if (obj is VesselEquipment) //проверили что объект - вессел
                return "Vessel";
            if (obj is EquipComponentEquipment) //проверили что объект - EquipComponent
                return "EquipComponent";
            // From here on, matching is by SP_ID alone and the first array that holds the id
            // decides the result. An id present in PipeRuns and in another array is therefore
            // reported as "PipeRun".
            if (PipeRuns.Any(x => x.SP_ID == obj.SP_ID)) // проверили на всякий случай, что объекта нет в PipeRuns
                return "PipeRun";
            if (ExchangerEquipments.Any(x => x.SP_ID == obj.SP_ID)) // проверили на всякий случай, что объекта нет в ExchangerEquipments
                return "Exchanger";
            if (MechanicalEquipments.Any(x => x.SP_ID == obj.SP_ID)) //проверили на всякий случай, что объекта нет в механикал компонентах))))
                return "Mechanical";
            if (VesselEquipments.Any(x => x.SP_ID == obj.SP_ID)) // проверили на всякий случай, что объекта нет в Вессел
                return "Vessel";
            if (EquipComponentEquipments.Any(x => x.SP_ID == obj.SP_ID)) //проверили на всякий случай, что объекта нет в EquipComponentEquipments
                return "EquipComponent";
            if (Nozzles.Any(x => x.SP_ID == obj.SP_ID)) // убедились что объект - штуцер
                return "Nozzle";
            if (PipingComps.Any(x => x.SP_ID == obj.SP_ID)) // проверили на всякий случай, что объекта нет в списке PipingComps
                return "PipingComp";
            if (OPCs.Any(x => x.SP_ID == obj.SP_ID)) // проверили на всякий случай, что объекта нет в списке OPCs
                return "OPC";
            if (Instruments.Any(x => x.SP_ID == obj.SP_ID)) // проверили на всякий случай, что объекта нет в списке Instruments
                return "Instrument";
            return null;
        }

        /// <summary>
        /// Merges all field dictionaries of one element into a single map. Each value is then
        /// passed through Solution.Schema.GetCorrectValue. Every Add is guarded by ContainsKey, so
        /// the first source that defines a key wins, and the sources are read from general to
        /// specific. For example, if PlantItemFields has Tag=A and SpecificFields has Tag=B, the
        /// result keeps Tag=A. An object of any other class, or null, gives an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetElementAttributes(IGraphicObjectWithSP_ID obj)
        {
            // Despite its name, this map collects fields from every source of the element, not
            // only the plant-item ones.
            var plantItemFields  = new Dictionary<string, string>();

            // A pipe run has two sources: PlantItemFields, then Fields. Either may be null and is
            // then skipped.
            if (obj is PipeRun pipeRun)
            {
                if (pipeRun.PlantItemFields != null)
                    foreach (var item in pipeRun.PlantItemFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //специфические для типов поля
                if (pipeRun.Fields != null)
                    foreach (var item in pipeRun.Fields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
            }

            // The four equipment kinds share the same three-step order: PlantItemFields, then
            // Fields, then SpecificFields. Only the element's own class selects which block runs.
            if (obj is ExchangerEquipment exchangerEquipment)
            {
                //общие поля для объектов типа plantItem
                if (exchangerEquipment.PlantItemFields != null)
                    foreach (var item in exchangerEquipment.PlantItemFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //общие поля для объектов типа equipment
                if (exchangerEquipment.Fields != null)
                    foreach (var item in exchangerEquipment.Fields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //специфические для типов поля
                if (exchangerEquipment.SpecificFields != null)
                    foreach (var item in exchangerEquipment.SpecificFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
            }

            if (obj is MechanicalEquipment mechanicalEquipment)
            {
                //общие поля для объектов типа plantItem
                if (mechanicalEquipment.PlantItemFields != null)
                    foreach (var item in mechanicalEquipment.PlantItemFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //общие поля для объектов типа equipment
                if (mechanicalEquipment.Fields != null)
                    foreach (var item in mechanicalEquipment.Fields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //специфические для типов поля
                if (mechanicalEquipment.SpecificFields != null)
                    foreach (var item in mechanicalEquipment.SpecificFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
            }

            if (obj is VesselEquipment vesselEquipment)
            {
                //общие поля для объектов типа plantItem
                if (vesselEquipment.PlantItemFields != null)
                    foreach (var item in vesselEquipment.PlantItemFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //общие поля для объектов типа equipment
                if (vesselEquipment.Fields != null)
                    foreach (var item in vesselEquipment.Fields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //специфические для типов поля
                if (vesselEquipment.SpecificFields != null)
                    foreach (var item in vesselEquipment.SpecificFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
            }

            if (obj is EquipComponentEquipment equipComponent)
            {
                //общие поля для объектов типа plantItem
                if (equipComponent.PlantItemFields != null)
                    foreach (var item in equipComponent.PlantItemFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //общие поля для объектов типа equipment
                if (equipComponent.Fields != null)
                    foreach (var item in equipComponent.Fields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //специфические для типов поля
                if (equipComponent.SpecificFields != null)
                    foreach (var item in equipComponent.SpecificFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
            }

            // A nozzle contributes PlantItemFields first, then NozzleFields.
            if (obj is Nozzle nozzle)
            {
                //общие поля для объектов типа plantItem
                if (nozzle.PlantItemFields != null)
                    foreach (var item in nozzle.PlantItemFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
                //специфические для типов поля
                if (nozzle.NozzleFields != null)
                    foreach (var item in nozzle.NozzleFields)
                        if (!plantItemFields.ContainsKey(item.Key))
                            plantItemFields.Add(item.Key, item.Value);
            }
            
               // For a piping component the order is PlantItemFields, then InlineCompFields, then
               // PipingCompFields, so a key repeated in a later source is dropped.
               if (obj is PipingComp pipingComp)
               {
                   //общие поля для объектов типа plantItem
                   if (pipingComp.PlantItemFields != null)
                       foreach (var item in pipingComp.PlantItemFields)
                           if (!plantItemFields.ContainsKey(item.Key))
                               plantItemFields.Add(item.Key, item.Value);
                   //общие поля для объектов типа equipment
                   if (pipingComp.InlineCompFields != null)
                       foreach (var item in pipingComp.InlineCompFields)
                           if (!plantItemFields.ContainsKey(item.Key))
                               plantItemFields.Add(item.Key, item.Value);
                   //специфические для типов поля
                   if (pipingComp.PipingCompFields != null)
                       foreach (var item in pipingComp.PipingCompFields)
                           if (!plantItemFields.ContainsKey(item.Key))
                               plantItemFields.Add(item.Key, item.Value);
               }

               // An OPC contributes only its OPCFields. No plant-item fields are read for it.
               if (obj is OPC opc)
               {
                   //специфические для типов поля
                   if (opc.OPCFields != null)
                       foreach (var item in opc.OPCFields)
                           if (!plantItemFields.ContainsKey(item.Key))
                               plantItemFields.Add(item.Key, item.Value);
               }
            
                // An instrument uses the same order as a piping component, with InstrumentFields
                // as its last source.
                if (obj is Instrument instrument)
                {
                    //общие поля для объектов типа plantItem
                    if (instrument.PlantItemFields != null)
                        foreach (var item in instrument.PlantItemFields)
                            if (!plantItemFields.ContainsKey(item.Key))
                                plantItemFields.Add(item.Key, item.Value);
                    //общие поля для объектов типа equipment
                    if (instrument.InlineCompFields != null)
                        foreach (var item in instrument.InlineCompFields)
                            if (!plantItemFields.ContainsKey(item.Key))
                                plantItemFields.Add(item.Key, item.Value);
                    //специфические для типов поля
                    if (instrument.InstrumentFields != null)
                        foreach (var item in instrument.InstrumentFields)
                            if (!plantItemFields.ContainsKey(item.Key))
                                plantItemFields.Add(item.Key, item.Value);
                }

            // A second pass builds the result so that each value is normalised with its key as
            // context. The keys are copied unchanged from a dictionary, so the Add calls cannot
            // collide.
            var res = new Dictionary<string, string>();
            foreach (var item in plantItemFields)
                res.Add(item.Key, Solution.Schema.GetCorrectValue(new KeyValuePair<string, string>(item.Key, item.Value)));

            return res;
        }

        /// <summary>
        /// Searches the arrays in this order: PipeRuns, ExchangerEquipments, MechanicalEquipments,
        /// VesselEquipments, EquipComponentEquipments, Nozzles, PipingComps, OPCs, Instruments. It
        /// returns the first element whose SP_ID matches, or null when none does.
        /// </summary>
        public IGraphicObjectWithSP_ID GetDataObjectBySPID(string spid)
        {
            var pipeRun = PipeRuns.FirstOrDefault(x => x.SP_ID == spid);
            if (pipeRun != null) return pipeRun;

            var exchangerEquipment = ExchangerEquipments.FirstOrDefault(x => x.SP_ID == spid);
            if (exchangerEquipment != null) return exchangerEquipment;

            var mechanicalEquipment = MechanicalEquipments.FirstOrDefault(x => x.SP_ID == spid);
            if (mechanicalEquipment != null) return mechanicalEquipment;

            var vesselEquipment = VesselEquipments.FirstOrDefault(x => x.SP_ID == spid);
            if (vesselEquipment != null) return vesselEquipment;

            var equipComponentEquipment = EquipComponentEquipments.FirstOrDefault(x => x.SP_ID == spid);
            if (equipComponentEquipment != null) return equipComponentEquipment;

            var nozzle = Nozzles.FirstOrDefault(x => x.SP_ID == spid);
            if (nozzle != null) return nozzle;

            var pipingComp = PipingComps.FirstOrDefault(x => x.SP_ID == spid);
            if (pipingComp != null) return pipingComp;

            var opc = OPCs.FirstOrDefault(x => x.SP_ID == spid);
            if (opc != null) return opc;

            var instrument = Instruments.FirstOrDefault(x => x.SP_ID == spid);
            if (instrument != null) return instrument;

            return null;
        }

        /// <summary>
        /// Finds which drawing a representation id lies on. For a pipe run, the id is taken from
        /// the matching graphic line itself. For a piping component, nozzle or OPC it comes from
        /// the single Symbol. For equipment it comes from whichever of its Symbols matches.
        /// Instruments are not searched, so their representation ids give null. Single throws when
        /// one run or one equipment item holds the same representation id twice.
        /// </summary>
        public string GetDrawingIdByRepresentationId(string representationId)
        {
            // Only the first pipe run in array order is used when several runs contain a line with
            // this id.
            var graphicLine = PipeRuns.Where(x => x.GraphicLines.Any(y => y.RepresentationID == representationId)).ToArray();
            if (graphicLine.Any())
                return graphicLine.First().GraphicLines.Single(y => y.RepresentationID == representationId).DrawingID;

            // Each piping component, nozzle and OPC is expected to carry a Symbol here, because
            // its RepresentationID is read directly.
            var cmp = PipingComps.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (cmp.Any())
                return cmp.First().Symbol.SP_DrawingID;

            var nzl = Nozzles.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (nzl.Any())
                return nzl.First().Symbol.SP_DrawingID;

            var eqEqpComp = EquipComponentEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqEqpComp.Any())
                return eqEqpComp.First().Symbols.Single(y => y.RepresentationID == representationId).SP_DrawingID;

            // Equipment kinds are checked in the order EquipComponent, Exchanger, Mechanical,
            // Vessel. This differs from the order used in GetDataObjectBySPID.
            var eqExchanger = ExchangerEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqExchanger.Any())
                return eqExchanger.First().Symbols.Single(y => y.RepresentationID == representationId).SP_DrawingID;
            var eqMechanical = MechanicalEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqMechanical.Any())
                return eqMechanical.First().Symbols.Single(y => y.RepresentationID == representationId).SP_DrawingID;

            var eqVessel = VesselEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqVessel.Any())
                return eqVessel.First().Symbols.Single(y => y.RepresentationID == representationId).SP_DrawingID;

            var opc = OPCs.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (opc.Any())
                return opc.First().Symbol.SP_DrawingID;

            return null;
        }

        /// <summary>
        /// Uses the same search order as GetDrawingIdByRepresentationId but returns the owning
        /// element's SP_ID. For a pipe run this is the run's id, not the id of the graphic line
        /// that matched.
        /// </summary>
        public string GetModelIdByRepresentationId(string representationId)
        {
            var graphicLine = PipeRuns.Where(x => x.GraphicLines.Any(y => y.RepresentationID == representationId)).ToArray();
            if (graphicLine.Any())
                return graphicLine.First().SP_ID;

            var cmp = PipingComps.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (cmp.Any())
                return cmp.First().SP_ID;

            var nzl = Nozzles.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (nzl.Any())
                return nzl.First().SP_ID;

            var eqEqpComp = EquipComponentEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqEqpComp.Any())
                return eqEqpComp.First().SP_ID;

            var eqExchanger = ExchangerEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqExchanger.Any())
                return eqExchanger.First().SP_ID;
            var eqMechanical = MechanicalEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqMechanical.Any())
                return eqMechanical.First().SP_ID;

            var eqVessel = VesselEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqVessel.Any())
                return eqVessel.First().SP_ID;

            var opc = OPCs.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (opc.Any())
                return opc.First().SP_ID;


            return null;
        }

        /// <summary>
        /// Uses the same search order again and returns the CLR type of the element that matched.
        /// For a given representation id it therefore points at the same element as
        /// GetModelIdByRepresentationId and GetDrawingIdByRepresentationId.
        /// </summary>
        public Type GetElementTypeByReprId(string representationId)
        {
            var graphicLine = PipeRuns.Where(x => x.GraphicLines.Any(y => y.RepresentationID == representationId)).ToArray();
            if (graphicLine.Any())
            {
                return typeof(PipeRun);
            }
            var cmp = PipingComps.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (cmp.Any())
                return typeof(PipingComp);

            var nzl = Nozzles.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (nzl.Any())
                return typeof(Nozzle);

            var eqEqpComp = EquipComponentEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqEqpComp.Any())
                return typeof(EquipComponentEquipment);

            var eqExchanger = ExchangerEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqExchanger.Any())
                return typeof(ExchangerEquipment);

            var eqMechanical = MechanicalEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqMechanical.Any())
                return typeof(MechanicalEquipment);

            var eqVessel = VesselEquipments.Where(x => x.Symbols.Any(y => y.RepresentationID == representationId)).ToArray();
            if (eqVessel.Any())
                return typeof(VesselEquipment);

            var opc = OPCs.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (opc.Any())
                return typeof(OPC);

            return null;
        }

        /// <summary>
        /// Resolves the element that sits next to a connection point. "1to2" looks for a graphic
        /// line whose ConnectItem1ID is the given id, and "2to1" looks at ConnectItem2ID. If such a
        /// line exists, the result is PipeRun and the out value is that line's representation id.
        /// For example, with "1to2", id C, and line L having ConnectItem1ID=C, the method returns
        /// typeof(PipeRun) and sets elmRepresentationId to L's RepresentationID. Any other case
        /// treats the given id as the element's own id.
        /// </summary>
        public Type GetElementTypeByConnectedReprId(string connectedRepresentationId, string direction, out string elmRepresentationId)
        {
            //если у нас об изменении геометрии в графической оболочке - просто возвращаем
            if (direction == null)
            {
                // The out parameter must be assigned on every path; here the element is the given
                // id itself.
                elmRepresentationId = connectedRepresentationId;
                return GetElementTypeByReprId(connectedRepresentationId);
            }

            //если это трубки, то нам нужно выяснить, какой точкой мы зацепились

            if (direction == "1to2")
            {
                // Only the first run in array order is used. Single then throws if that run has
                // two lines starting at the same point.
                var graphicLine = PipeRuns.Where(x => x.GraphicLines.Any(y => y.ConnectItem1ID == connectedRepresentationId)).ToArray();
                if (graphicLine.Any())
                {
                    // The returned id is that of the pipe run's line whose end is the given id.
                    elmRepresentationId = graphicLine.First().GraphicLines.Single(y => y.ConnectItem1ID == connectedRepresentationId).RepresentationID;
                    return typeof(PipeRun);
                }
            }

            // Mirror of the "1to2" case, matching the lines' second end instead of the first.
            if (direction == "2to1")
            {
                var graphicLine = PipeRuns.Where(x => x.GraphicLines.Any(y => y.ConnectItem2ID == connectedRepresentationId)).ToArray();
                if (graphicLine.Any())
                {
                    elmRepresentationId = graphicLine.First().GraphicLines.Single(y => y.ConnectItem2ID == connectedRepresentationId).RepresentationID;
                    return typeof(PipeRun);
                }
            }

            // Reached for an unknown direction or when no pipe line ends at the id.
            // GetElementTypeByReprId may still return null here.
            elmRepresentationId = connectedRepresentationId;
            return GetElementTypeByReprId(connectedRepresentationId);
        }

        /// <summary>
        /// Checks PipeRuns, PipingComps, Nozzles, the four equipment arrays, then OPCs, and returns
        /// the type of the first array holding the model id. Instruments are not checked, so an
        /// instrument's SP_ID gives null.
        /// </summary>
        public Type GetElementTypeByModelId(string modelId)
        {
            if (PipeRuns.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(PipeRun);

            if (PipingComps.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(PipingComp);

            if (Nozzles.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(Nozzle);

            if (EquipComponentEquipments.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(EquipComponentEquipment);

            if (ExchangerEquipments.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(ExchangerEquipment);

            if (MechanicalEquipments.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(MechanicalEquipment);

            if (VesselEquipments.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(VesselEquipment);

            if (OPCs.Where(x => x.SP_ID == modelId).ToArray().Any())
                return typeof(OPC);

            return null;
        }

        /// <summary>
        /// Returns a run only when exactly one pipe run has a line with this representation id.
        /// When none or several do, it returns null, whereas GetDrawingIdByRepresentationId simply
        /// takes the first match.
        /// </summary>
        public PipeRun GetPipeRunByReprId(string representationId)
        {
            var prList = PipeRuns.Where(x => x.GraphicLines.Any(y => y.RepresentationID == representationId)).ToArray();

            if (prList.Length != 1)
                return null;
            return prList.First();
        }

        /// <summary>
        /// Same uniqueness rule, by model id: a duplicated SP_ID gives null instead of an arbitrary
        /// run.
        /// </summary>
        public PipeRun GetPipeRunByModelId(string modelId)
        {
            var prList = PipeRuns.Where(x => x.SP_ID == modelId).ToArray();

            if (prList.Length != 1)
                return null;
            return prList.First();
        }

        /// <summary>
        /// Returns null unless exactly one piping component's symbol carries this representation
        /// id.
        /// </summary>
        public PipingComp GetPipingCompByReprId(string representationId)
        {
            var sargets = PipingComps.Where(x => x.Symbol.RepresentationID == representationId).ToArray();

            if (sargets.Length != 1)
                return null;
            return sargets.First();
        }

        /// <summary>
        /// Returns null unless exactly one piping component has this SP_ID.
        /// </summary>
        public PipingComp GetPipingCompByModelId(string modelId)
        {
            var prList = PipingComps.Where(x => x.SP_ID == modelId).ToArray();

            if (prList.Length != 1)
                return null;
            return prList.First();
        }

        /// <summary>
        /// Returns null unless exactly one OPC symbol carries this representation id.
        /// </summary>
        public OPC GetOPCByReprId(string representationId)
        {
            var opclist = OPCs.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (opclist.Length != 1)
                return null;
            return opclist.First();
        }

        /// <summary>
        /// Follows SP_pairedWithID to the OPC's partner. First throws InvalidOperationException
        /// when no OPC has that SP_ID, and a null curOpc throws as well.
        /// </summary>
        public OPC GetConnectedOPC(OPC curOpc)
        {
            return OPCs.First(x => x.SP_ID == curOpc.SP_pairedWithID);
        }

        /// <summary>
        /// Finds the graphic line that touches the OPC's symbol at either end. First throws when no
        /// pipe run touches it, and Single throws when the first such run has two lines touching
        /// it. Runs later in the array are not considered.
        /// </summary>
        public GraphicLine GetConnectedGraphicLineWithOPC(OPC opc)
        {
            string connectedOpcReprId = opc.Symbol.RepresentationID;
            GraphicLine connectedPort = PipeRuns.First(x => x.GraphicLines.Any(y => y.ConnectItem1ID == connectedOpcReprId || y.ConnectItem2ID == connectedOpcReprId)).GraphicLines.Single(y => y.ConnectItem1ID == connectedOpcReprId || y.ConnectItem2ID == connectedOpcReprId);
            return connectedPort;
        }

        /// <summary>
        /// Unlike GetConnectedGraphicLineWithOPC, this never throws on duplicates. It returns null
        /// when zero or several runs contain the id, or when the one run holds it on several lines.
        /// </summary>
        public GraphicLine GetGraphicLineWithReprId(string glReprId)
        {
            var res = PipeRuns.Where(x => x.GraphicLines.Any(y => y.RepresentationID == glReprId)).ToArray();

            if (res.Length != 1)
                return null;

            var gl = res.First().GraphicLines.Where(x => x.RepresentationID == glReprId).ToArray();

            if (gl.Length != 1)
                return null;

            return gl.First();
        }


        /// <summary>
        /// Получение OPC элемента по GraphicLine
        /// </summary>
        /// <param name="gl"></param>
        /// <param name="port">Номер порта: 1 - первый, 2 - второй, 0 - ошибка</param>
        /// <returns></returns>
        public OPC GetConnectedOPCWithGraphicLine(GraphicLine gl, out int port)
        {
            // A null line, for example from the string overload when the id is not unique, gives
            // port 0 and null.
            if (gl is null)
            {
                port = 0;
                return null;
            }

            // Both ends are looked up before either is tested. End 1 is tested first, so when OPCs
            // sit at both ends the first one is returned with port 1. An end matched by two OPC
            // symbols counts as no match.
            var opcs1 = OPCs.Where(x => x.Symbol.RepresentationID == gl.ConnectItem1ID).ToArray();
            var opcs2 = OPCs.Where(x => x.Symbol.RepresentationID == gl.ConnectItem2ID).ToArray();

            if (opcs1.Length == 1)
            {
                port = 1;
                return opcs1.First();
            }

            if (opcs2.Length == 1)
            {
                port = 2;
                return opcs2.First();
            }

            // Port 0 together with null means no single OPC was found at either end.
            port = 0;
            return null;
        }

        /// <summary>
        /// Resolves the line through GetGraphicLineWithReprId first. An id that is missing or not
        /// unique therefore falls into the null-line case and reports port 0.
        /// </summary>
        public OPC GetConnectedOPCWithGraphicLine(string glReprId, out int port)
        {
            var gl = GetGraphicLineWithReprId(glReprId);
            return GetConnectedOPCWithGraphicLine(gl, out port);
        }

        /// <summary>
        /// Returns the representation ids of the elements next to a line or component in the given
        /// direction, limited to the pipe run pipeRunSpId. The connection points come from
        /// GetConnectedConnectionsId. For each point, lines of that run starting ("1to2") or ending
        /// ("2to1") there are added by their own ids. The point itself is added if it is the symbol
        /// of a piping component or an OPC. For example, with "1to2", line A has ConnectItem2ID=V,
        /// line B of the same run has ConnectItem1ID=V, and V is a valve symbol; the result is
        /// ["B","V"].
        /// </summary>
        public string[] GetConnectedElementReprId(string pipeRunSpId, string representationId, string direction)
        {
            // With no direction the element is returned as its own neighbour, matching
            // GetElementTypeByConnectedReprId.
            if (direction == null)
            {
                return new string[] { representationId };
            }

            // Null for an unknown direction or id, or a component without connections: nothing is
            // connected then.
            var connections = GetConnectedConnectionsId(representationId, direction) ?? new string[0];

            var res = new List<string>();

            // Pipe lines are added before the component for each point, so the order of the result
            // follows the order of the connections and, within each, lines first.
            foreach (var connection in connections)
            {
                //прыгает на все трубы, которые соединены с данной точкой (т.е. - производит не однозначный выбор)
                var pr = PipeRuns.Where(x => x.GraphicLines.Any(y => direction == "1to2" ? y.ConnectItem1ID == connection : y.ConnectItem2ID == connection)).ToArray();
                //Что может пойти не так? Допустим PR1 присоединена к PR2 в точке a по способу 1to2
                //В 23 строчке кода мы находим GraphicLine в PipeRun2 соответстующую данной точке
                //Однако мог найтись GraphicLine в Pipe1 соответствующий этой GraphicLine
                //Из-за чего и возникают странности
                if (pr.Any())
                {
                    foreach (var pipeRun in pr)
                    {
                        // Lines of other runs that meet at the same point are skipped, so only the
                        // requested run is followed.
                        if (pipeRun.SP_ID == pipeRunSpId)
                        {
                            // Single throws if the requested run has two lines that start (or end)
                            // at the same point.
                            var gl = pipeRun.GraphicLines.Single(y => direction == "1to2" ? y.ConnectItem1ID == connection : y.ConnectItem2ID == connection);
                            res.Add(gl.RepresentationID);
                        }
                    }
                }
                // Because of the else-if, a point that matches both a piping component and an OPC
                // symbol is added only once.
                if (PipingComps.Where(x => x.Symbol.RepresentationID == connection).ToArray().Any())
                {
                    res.Add(connection);
                }
                else if (OPCs.Where(x => x.Symbol.RepresentationID == connection).ToArray().Any())
                {
                    res.Add(connection);
                }
            }
            // An empty array, not null, means nothing connected was found.
            return res.ToArray();
        }

        /// <summary>
        /// Gives the far-side connection points of an element for a walk direction. For a pipe
        /// line, "1to2" returns its ConnectItem2ID and "2to1" its ConnectItem1ID, as a one-element
        /// array. For a piping component it returns its ConnectedTo2 or ConnectedTo1 array as
        /// stored, which may be null. Pipe lines are checked before components.
        /// </summary>
        private string[] GetConnectedConnectionsId(string representationId, string direction)
        {
            // Any direction string other than these two gives null. The caller treats that as no
            // connections.
            if (direction != "1to2" && direction != "2to1")
                return null;

            var lst1 = PipeRuns.Where(x => x.GraphicLines.Any(y => y.RepresentationID == representationId)).ToArray();

            if (lst1.Any())
            {
                // Single throws if the first matching run holds this representation id on more
                // than one line.
                var gl = lst1.First().GraphicLines.Single(y => y.RepresentationID == representationId);
                if (direction == "1to2")
                    return new string[] { gl.ConnectItem2ID };
                else
                    return new string[] { gl.ConnectItem1ID };
            }

            var lst2 = PipingComps.Where(x => x.Symbol.RepresentationID == representationId).ToArray();
            if (lst2.Any())
            {
                if (direction == "1to2")
                    return lst2.First().ConnectedTo2;
                else
                    return lst2.First().ConnectedTo1;
            }

            // Null also for OPCs, nozzles and equipment, which have no connection data here.
            return null;
        }

        #endregion Методы

        #region Методы, которые читают и записывают все данные из/в xml

        /// <summary>
        /// New objects start at version 1. When deserializing, the Version attribute from the file
        /// replaces this value if the attribute is present.
        /// </summary>
        private int _version = 1; //по умолчанию - 1
        [XmlAttribute("Version")]
        public int Version
        {
            get => _version;
            set => _version = value;
        }

        /// <summary>
        /// Excluded from the file. It is restored by the internal constructor or by
        /// OnDeserializedMethod; until then every member that reads Solution fails.
        /// </summary>
        [XmlIgnore]
        public XmlSolution Solution => _solution;
        private XmlSolution _solution;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. An object made this way has no
        /// solution until OnDeserializedMethod runs.
        /// </summary>
        public XmlData()
        {
        }

        /// <summary>
        /// Used within the assembly to create data bound to a solution, ready for GetDataFromDb.
        /// </summary>
        internal XmlData(XmlSolution sol)
        {
            _solution = sol;
        }

        [XmlIgnore]
        private readonly bool isFileOpened;

        [XmlIgnore]
        private string _fileName;
        /// <summary>
        /// Имя файла, в котором хранятся данные
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            get => _fileName;
            set
            {
                // Assigning the current value is a no-op. A different value is accepted only while
                // isFileOpened is false, and otherwise the setter throws.
                if (_fileName != value)
                {
                    if (!isFileOpened)
                        _fileName = value;
                    else
                        throw new Exception("Имя файла нельзя изменить, пока файл открыт");
                }
            }
        }

        /// <summary>
        /// Запись внутренней структуры данных в xml файл
        /// </summary>
        public void WriteToXml()
        {
            // The target is always CoreConstants.DataXMLFileName under Solution.Dir. FileName
            // plays no part here. The success message is sent only after serialization completes.
            var destFile = CoreConstants.DataXMLFileName;

            var destPath = Path.Combine(Solution.Dir, destFile);

            Logger.Info("Writing to xml started: {0}", destPath);
            OnMessage("\tWriting to xml started:" + destPath);
            try
            {
                // GetType() serializes with the runtime type of the instance, which for this class
                // is XmlData.
                var xs = new XmlSerializer(GetType());
                // File.Create truncates an existing file first. The using block closes the stream
                // whether or not Serialize throws.
                using (Stream stm = File.Create(destPath))
                    xs.Serialize(stm, this);
            }
            catch (Exception error)
            {
                // The error is logged before it leaves the method. The success log and message
                // below are then skipped.
                Logger.Error(error);
                throw error;
            }
            Logger.Info("Writing to xml successfully finished");
            OnMessage("\tWriting to xml successfully finished");
        }

        /// <summary>
        /// Чтение данных из xml файла
        /// </summary>
        internal static XmlData ReadDataFromXml(XmlSolution sol, string dir)
        {
            // Static factory that reads the data file from dir, which is a parameter here, unlike
            // WriteToXml, which uses Solution.Dir. Any failure is reported through
            // sol.ThrowMessWithOptErr; if that call returns, the result is null.
            try
            {
                var path = Path.Combine(dir, CoreConstants.DataXMLFileName);

                var xs = new XmlSerializer(typeof(XmlData));
                using (Stream stm = File.OpenRead(path))
                {
                    var data = (XmlData)xs.Deserialize(stm);
                    // This must run before the object is handed out, because a deserialized
                    // instance has no solution and its drawings are not yet linked.
                    data.OnDeserializedMethod(sol);
                    return data;
                }
            }
            catch (Exception e)
            {
                sol.ThrowMessWithOptErr("Не удалось прочитать файл данных:", e);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds state that the XML does not carry, in a set order. First the solution is
        /// attached. Then SetCrossRelationships is called on the PBS root with this object and
        /// null. Finally each drawing gets its parent plant group and a back reference to this
        /// data.
        /// </summary>
        private void OnDeserializedMethod(XmlSolution sol)
        {
            _solution = sol;

            PBS.SetCrossRelationships(this, null);

            foreach (var drw in Drawings)
            {
                // The parent is looked up by the drawing's PlantGroupID through the PBS root, so
                // PBS must already be deserialized.
                drw.Parent = PBS.GetPlantGroup(drw.PlantGroupID);
                drw.Data = this;
            }
        }

        #endregion Методы, которые читают и записывают все данные из/в xml

        #region Список объектов

        /// <summary>
        /// The element arrays stay null until GetDataFromDb or deserialization fills them. The
        /// lookup methods above iterate them without null checks, so they must be filled first.
        /// </summary>
        public PipeRun[] PipeRuns { get; set; }
        public OPC[] OPCs { get; set; }
        public VesselEquipment[] VesselEquipments { get; set; }
        public ExchangerEquipment[] ExchangerEquipments { get; set; }
        public MechanicalEquipment[] MechanicalEquipments { get; set; }
        public EquipComponentEquipment[] EquipComponentEquipments { get; set; }
        /// <summary>
        /// Built anew on each read by concatenating the four equipment arrays in the order vessel,
        /// exchanger, mechanical, EquipComponent. Changing the returned array does not change the
        /// stored data.
        /// </summary>
        public Equipment[] Equipments
        {
            get
            {
                var list = new List<Equipment>();
                list.AddRange(VesselEquipments);
                list.AddRange(ExchangerEquipments);
                list.AddRange(MechanicalEquipments);
                list.AddRange(EquipComponentEquipments);
                return list.ToArray();
            }
        }
        public Nozzle[] Nozzles { get; set; }
        public Instrument[] Instruments { get; set; }
        public PipingComp[] PipingComps { get; set; }
        /// <summary>
        /// Drawings are matched by SPID against the drawing ids stored on lines and symbols, as
        /// done in GetDrawings.
        /// </summary>
        public Drawing[] Drawings { get; set; }
        /// <summary>
        /// Root of the plant-group tree, that is, the group whose ParentID is "-1", with children
        /// linked through Items.
        /// </summary>
        public PlantGroup PBS { get; set; }

        /// <summary>
        /// Выгрузка данных из БД в список объектов
        /// </summary>
        public void GetDataFromDb()
        {
            // Loads everything from the database in a fixed order. Drawings and the plant-group
            // tree come first, then the shared lookup tables (plantItem, Representation,
            // Connector, Relationship, ConnectorVertex, Symbol), then pipe runs, OPCs, equipment,
            // nozzles, instruments and piping components. Each record is a string-to-string
            // dictionary keyed by lower-case column name. Arrays are assigned step by step, so on
            // failure the ones already built stay replaced while later ones keep their previous
            // values.
            try
            {
                Logger.Info("Forming data structure started");
                OnMessage("\tForming data structure started");

                #region Формирование списка Drawing

                //Формирование Drawings
                OnMessage("\tForming drawings data");
                // GetTable takes a table name and a schema name ("PID" or "Site") and returns the
                // rows as a list.
                var drawingsDb = Solution.DAL.GetTable("drawings", "PID");
                OnMessage($"\t\tExport {drawingsDb.Count} values");
                Drawings = drawingsDb.Select(x => new Drawing(x)).ToArray();

                #endregion Формирование списка Drawing

                #region Формирование структуры PBS

                OnMessage("\tForminng PBS data");
                var pgt = Solution.DAL.GetTable("plantgroups", "Site");
                OnMessage($"\t\tExport {pgt.Count} values");
                var plls = Solution.DAL.GetTable("plant", "Site");
                var arls = Solution.DAL.GetTable("area", "Site");
                var uls = Solution.DAL.GetTable("unit", "Site");
                var pgList = new List<PlantGroup>();
                // Each plant group is classified by which table lists its sp_id, checked in the
                // order plant, area, unit. A group found in none stays "Unknown" with an empty
                // unit code.
                foreach (var group in pgt)
                {
                    //сравнили SP_ID записи в таблице plantGroup с SP_ID записей в таблицах plant, area, unit
                    //определили своего предка данная запись в plantGroup. Это может быть plant, area, unit
                    var spid = group["sp_id"];
                    var type = "Unknown";
                    var unitCode = "";

                    if (plls.Exists(x => x["sp_id"] == spid))
                        type = "Plant";
                    else if (arls.Exists(x => x["sp_id"] == spid))
                        type = "Area";
                    else if (uls.Exists(x => x["sp_id"] == spid))
                    {
                        type = "Unit";
                        // Only units carry a unit code. Single throws if the unit table lists the
                        // same sp_id twice, which aborts the whole load.
                        unitCode = uls.Single(x => x["sp_id"] == spid)["unitcode"];
                    }
                    pgList.Add(new PlantGroup(group, type, unitCode));
                }

                // Exactly one group must have ParentID "-1". With none or several, Single throws
                // and the load stops here.
                PBS = pgList.Single(x => x.ParentID == "-1");
                // Links children recursively from the root. A group whose parent chain never
                // reaches the root is left out of the tree.
                InitPBS(PBS, pgList);

                #endregion Формирование структуры PBS

                #region Формирование объектов

                #region plantItem, RepresentationType, Connector, Symbol, Case
                //Формирование списка записей plantItem
                OnMessage("\tForming plant items");
                var plantItems = Solution.DAL.GetTable("plantItem", "PID");
                OnMessage($"\t\tExport {plantItems.Count} values");

                //Формирование списка записей Representation
                OnMessage("\tForming elements representation");
                var representations = Solution.DAL.GetTable("Representation", "PID");
                OnMessage($"\t\tExport {representations.Count} values");
                // Representation rows are split by the exact string value of representationtype
                // into three lists, which are handed to the constructors below. Rows with any
                // other value are not passed on.
                var instrRepresentations = representations.Where(x => x["representationtype"] == "9").ToList();
                var opcRepresentations = representations.Where(x => x["representationtype"] == "39").ToList();
                var equipRepresentations = representations.Where(x => x["representationtype"] == "13").ToList();

                //Формирование Списка записей Connector
                OnMessage("\tForming connectors data");
                var connectors = Solution.DAL.GetTable("Connector", "PID");
                OnMessage($"\t\tExport {connectors.Count} values");

                //Формирование Списка записей Relationship
                OnMessage("\tForming relationshis data");
                var relations = Solution.DAL.GetTable("Relationship", "PID");
                OnMessage($"\t\tExport {relations.Count} values");

                //Формирование словаря PipingConnectors <sp_ID коннектора, запись коннектора>
                var pipingConnectors = new SortedList<string, Dictionary<string, string>>(connectors.Count);
                foreach (var record in connectors)
                    pipingConnectors.Add(record["sp_id"], record);

                //Формирование списка записей ConnectorVertex
                OnMessage("\tForming complex connectors data");
                var complexConnectors = Solution.DAL.GetTable("ConnectorVertex", "PID");
                OnMessage($"\t\tExport {complexConnectors.Count} values");

                //Формирование списка записей Symbol)
                OnMessage("\tForming symbol coordinates data");
                var symbol = Solution.DAL.GetTable("Symbol", "PID");
                OnMessage($"\t\tExport {symbol.Count} values");

                //Формирование словаря Symbols <sp_ID объекта пользователя "труба, элемент, "оборудование", запись символа их координат>
                var labels = new SortedList<string, Dictionary<string, string>>(symbol.Count);
                foreach (var record in symbol)
                    labels.Add(record["sp_id"], record);

                //Формирование записей таблицы pipeRun
                OnMessage("\tForming pipeRun data");
                var pipeRun = Solution.DAL.GetTable("pipeRun", "PID");
                OnMessage($"\t\tExport {pipeRun.Count} values");
                //Формирование массива pipeRuns (типа PipeRun) как результата каждой записилм pipeRun записана в pipeRun
                var pipeRunList = new List<PipeRun>(pipeRun.Count);
                // Progress is reported at every 200th record (i = 200, 400, ...). Index 0 is
                // excluded by the i > 0 test.
                for (var i = 0; i < pipeRun.Count; i++)
                {
                    // Each pipe run receives this object and the shared lookup tables, and
                    // resolves its own lines and connections from them.
                    var pr = new PipeRun(this, pipeRun[i], plantItems, opcRepresentations, pipingConnectors, complexConnectors, labels);
                    pipeRunList.Add(pr);
                    if (i % 200 == 0 && i > 0)
                        OnMessage($"\t\t\tFinished {i} records");
                }
                OnMessage("\t\t\tFinished all records");
                PipeRuns = pipeRunList.ToArray();


                //Формирование OPC
                OnMessage("\tForming OPC data");
                var opc = Solution.DAL.GetTable("opc", "PID");
                OnMessage($"\t\tExport {opc.Count} values");

                var opcList = new List<OPC>(opc.Count);
                for (var i = 0; i < opc.Count; i++)
                {
                    // OPCs are built from the OPC-filtered representations and the symbols only.
                    // They receive neither this object nor the plant-item rows.
                    opcList.Add(new OPC(opc[i], opcRepresentations, labels));
                }
                OPCs = opcList.ToArray();

                #endregion plantItem, RepresentationType, Connector, Symbol, Case

                #region Формирование записей Equipment 

                Logger.Debug("Forming equipment stracture");
                OnMessage("\tForming equipment stracture");

                var equipment = Solution.DAL.GetTable("equipment", "PID");

                Logger.Trace("Sorting equipment list by SP_ID");
                // Base equipment rows are keyed by sp_id. Each subtype row below looks up its base
                // row by the same id, and the indexer throws KeyNotFoundException if a subtype row
                // has no base row.
                var sortedEquipment = new SortedList<string, Dictionary<string, string>>(equipment.Count);
                foreach (var eqp in equipment)
                    sortedEquipment.Add(eqp["sp_id"], eqp);


                //Формирование записей Vessel equipment (vessel только, потому что Equipment на этой ветке уже есть)
                Logger.Debug("Forming vessel equipment stracture");
                OnMessage("\t\tForming vessel equipment stracture");
                var vessel = Solution.DAL.GetTable("vessel", "PID");
                // The count reported here is the number of rows read, sent before the objects are
                // built.
                OnMessage($"\t\t\tFinished {vessel.Count} records");

                var vesselList = new List<VesselEquipment>(vessel.Count);
                for (var i = 0; i < vessel.Count; i++)
                {
                    var spid = vessel[i]["sp_id"];
                    // Each vessel combines its base equipment row with its own vessel row. The
                    // next three blocks repeat this for exchangers, mechanical equipment and
                    // EquipComponents.
                    vesselList.Add(new VesselEquipment(this, sortedEquipment[spid], vessel[i], plantItems, equipRepresentations, labels));
                }
                VesselEquipments = vesselList.ToArray();


                //Формирование записей Exchanger equipment (exchanger только, потому что Equipment на этой ветке уже есть)
                Logger.Debug("Forming exchanger equipment stracture");
                OnMessage("\t\tForming exchanger equipment stracture");
                var exchanger = Solution.DAL.GetTable("exchanger", "PID");
                OnMessage($"\t\t\tFinished {exchanger.Count} records");

                var exchangerList = new List<ExchangerEquipment>(exchanger.Count);
                for (var i = 0; i < exchanger.Count; i++)
                {
                    var spid = exchanger[i]["sp_id"];
                    exchangerList.Add(new ExchangerEquipment(this, sortedEquipment[spid], exchanger[i], plantItems, equipRepresentations, labels));
                }
                ExchangerEquipments = exchangerList.ToArray();


                //Формирование записей Mechanical equipment (mechanical только, потому что Equipment на этой ветке уже есть)
                Logger.Debug("Forming mechanical equipment stracture");
                OnMessage("\t\tForming mechanical equipment stracture");
                var mechanical = Solution.DAL.GetTable("mechanical", "PID");
                OnMessage($"\t\t\tFinished {mechanical.Count} records");

                var mechanicalList = new List<MechanicalEquipment>(mechanical.Count);
                for (var i = 0; i < mechanical.Count; i++)
                {
                    var spid = mechanical[i]["sp_id"];
                    mechanicalList.Add(new MechanicalEquipment(this, sortedEquipment[spid], mechanical[i], plantItems, equipRepresentations, labels));
                }
                MechanicalEquipments = mechanicalList.ToArray();


                //Формирование записей EquipComponent (EquipComponent только, потому что Equipment на этой ветке уже есть)
                Logger.Debug("Forming EquipComponent equipment stracture");
                OnMessage("\t\tForming EquipComponent equipment stracture");
                var equipComponent = Solution.DAL.GetTable("EquipComponent", "PID");
                OnMessage($"\t\t\tFinished {equipComponent.Count} records");

                var equipComponentList = new List<EquipComponentEquipment>(equipComponent.Count);
                for (var i = 0; i < equipComponent.Count; i++)
                {
                    var spid = equipComponent[i]["sp_id"];
                    equipComponentList.Add(new EquipComponentEquipment(this, sortedEquipment[spid], equipComponent[i], plantItems, equipRepresentations, labels));
                }
                EquipComponentEquipments = equipComponentList.ToArray();
                #endregion Формирование записей Equipment

                #region Формирование записей Nozzle
                //Формирование записей Nozzle
                OnMessage("\tForming Nozzle structure");
                var nozzle = Solution.DAL.GetTable("nozzle", "PID");
                OnMessage($"\t\tExport {nozzle.Count} values");
                var nozzleList = new List<Nozzle>(nozzle.Count);
                for (var i = 0; i < nozzle.Count; i++)
                {
                    // Nozzles use the same representation list as equipment.
                    nozzleList.Add(new Nozzle(this, nozzle[i], plantItems, equipRepresentations, labels));
                }
                Nozzles = nozzleList.ToArray();

                #endregion Формирование записей Nozzle

                #region Формирование записей Instrument, PipingComps

                OnMessage("\tForming Instruments and PipeComponents additional attributes");
                var inlineComp = Solution.DAL.GetTable("inlineComp", "PID");
                OnMessage($"\t\tExport {inlineComp.Count} values");
                // inlineComp rows are indexed by the instrument or piping component they belong
                // to. A row with both ids set goes into both lists, and a second row for the same
                // id throws on Add.
                var inlineCompInstrument = new SortedList<string, Dictionary<string, string>>();
                var inlineCompPipeComp = new SortedList<string, Dictionary<string, string>>();
                foreach (var comp in inlineComp)
                {
                    if (!String.IsNullOrEmpty(comp["sp_instrumentid"]))
                        inlineCompInstrument.Add(comp["sp_instrumentid"], comp);
                    if (!String.IsNullOrEmpty(comp["sp_pipingcompid"]))
                        inlineCompPipeComp.Add(comp["sp_pipingcompid"], comp);
                }

                OnMessage("\tForming Instruments structure");
                var instrument = Solution.DAL.GetTable("instrument", "PID");
                OnMessage($"\t\tExport {instrument.Count} values");
                var instrumentList = new List<Instrument>(instrument.Count);
                for (var i = 0; i < instrument.Count; i++)
                {
                    var spId = instrument[i]["sp_id"];
                    // An instrument without an inlineComp row gets null as its inline data.
                    var inlineData = inlineCompInstrument.ContainsKey(spId)
                        ? inlineCompInstrument[spId]
                        : null;
                    var instr = new Instrument(this, instrument[i], plantItems, inlineData, equipRepresentations, labels);
                    instrumentList.Add(instr);
                    if (i % 200 == 0 && i > 0)
                        OnMessage($"\t\t\tFinished {i} records");
                }
                Instruments = instrumentList.ToArray();

                //Формирование записей PipingComp
                OnMessage("\tForming PipingComps structure");
                var pipingComps = Solution.DAL.GetTable("pipingComp", "PID");
                OnMessage($"\t\tExport {pipingComps.Count} values");
                var pipingCompList = new List<PipingComp>(pipingComps.Count);
                for (var i = 0; i < pipingComps.Count; i++)
                {
                    var spId = pipingComps[i]["sp_id"];
                    // Unlike instruments, a piping component is looked up with the indexer, so one
                    // without an inlineComp row throws KeyNotFoundException and aborts the load.
                    // Only piping components receive the Relationship rows.
                    var pipingComp = new PipingComp(this, pipingComps[i], plantItems, inlineCompPipeComp[spId], equipRepresentations, labels, relations);
                    pipingCompList.Add(pipingComp);
                    if (i % 200 == 0 && i > 0)
                        OnMessage($"\t\t\tFinished {i} records");
                }
                PipingComps = pipingCompList.ToArray();

                #endregion Формирование записей Instrument, PipingComps
                #endregion Формирование объектов

                // The finish is logged only. No Message is raised for it.
                Logger.Info("Forming data structure successfully finished");
            }
            catch (Exception error)
            {
                // Any failure in the steps above ends up here. The arrays already assigned keep
                // their new contents.
                Solution.ThrowMessWithOptErr("Во время получения объектов произошла ошибка:", error);
            }
        }

        private void InitPBS(PlantGroup pg, List<PlantGroup> pgList)
        {
            // Children are those groups whose ParentID equals this group's SPID. Each level scans
            // the whole list, and leaves get an empty array, never null.
            pg.Items = pgList.Where(x => x.ParentID == pg.SPID).ToArray();
            foreach (var item in pg.Items)
                InitPBS(item, pgList);
        }

        /// <summary>
        /// Adds one row per element of the given category that lies on the given drawing, using the
        /// same string keys that GetElementType returns. Each element fills its own row through
        /// InitDataTableRow, and the row is attached only after it is filled. An unknown key is
        /// logged and throws.
        /// </summary>
        public void InitDataTable(DataTable dt, string dataGridObjectType, Drawing dataGridDrawing)
        {
            switch (dataGridObjectType)
            {
                case "PipeRun":
                    {
                        foreach (var x in PipeRuns)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                // NewRow gives a detached row with the table's columns. It joins
                                // the table only at Rows.Add.
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }

                case "Nozzle":
                    {
                        foreach (var x in Nozzles)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }
                case "OPC":
                    {
                        foreach (var x in OPCs)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }
                case "EquipComponent":
                    {
                        foreach (var x in EquipComponentEquipments)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }
                case "Exchanger":
                    {
                        foreach (var x in ExchangerEquipments)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }
                case "Mechanical":
                    {
                        foreach (var x in MechanicalEquipments)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }
                case "Vessel":
                    {
                        foreach (var x in VesselEquipments)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }
                case "Instrument":
                    {
                        foreach (var x in Instruments)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }
                        }

                        break;
                    }
                case "PipingComp":
                    {
                        foreach (var x in PipingComps)
                        {
                            if (x.BelongsToDrawing(dataGridDrawing))
                            {
                                var dr = dt.NewRow();
                                x.InitDataTableRow(dt, dr, Solution);
                                dt.Rows.Add(dr);
                            }

                        }

                        break;
                    }
                default:
                    {
                        // A key not listed above is an error for the caller, not an empty table.
                        Logger.Error("Not realized init columns and data for type {0}", dataGridObjectType);
                        throw new Exception(
                            "Ошибка формирования списка колонок. Для такого типа объекта не реализован функционал");
                    }
            }
        }
        #endregion Список объектов

        #region функционал для вьювера

        /// <summary>
        /// Returns the distinct drawings on which the element with the given SP_ID appears. The
        /// dictionary keyed by drawing id removes repeats. Single throws when the SP_ID is missing
        /// or duplicated in its array, or when a drawing id has no matching drawing.
        /// </summary>
        public Drawing[] GetDrawings(string typeObject, string spid)
        {
            Logger.Trace("GetDrawings: TypeObject is {0}", typeObject);

            var res = new Dictionary<string, Drawing>();

            Logger.Trace("Get single object with SPID = '{0}'", spid);

            switch (typeObject)
            {
                case "PipeRun":
                    {
                        // A pipe run can span drawings, so every graphic line is visited.
                        var pr = PipeRuns.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawing from every Graphic Line");
                        foreach (var gl in pr.GraphicLines)
                        {
                            // Many lines of one run share a drawing; the ContainsKey guard stops a
                            // duplicate-key exception.
                            if (!res.ContainsKey(gl.DrawingID))
                                res.Add(gl.DrawingID, Drawings.Single(x => x.SPID == gl.DrawingID));
                        }
                        break;
                    }
                case "Nozzle":
                    {
                        var nzl = Nozzles.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        string drawingID = nzl.Symbol.SP_DrawingID;

                        // A symbol without a drawing id leaves the result empty instead of failing
                        // the lookup.
                        if (drawingID != null)
                            res.Add(drawingID, Drawings.Single(x => x.SPID == drawingID));

                        break;
                    }

                case "OPC":
                    {
                        var opc = OPCs.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        string drawingID = opc.Symbol.SP_DrawingID;

                        if (drawingID != null)
                            res.Add(drawingID, Drawings.Single(x => x.SPID == drawingID));

                        break;
                    }

                case "Exchanger":
                    {
                        var exc = ExchangerEquipments.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        var symbols = exc.Symbols;
                        // Equipment may have several symbols on different drawings. Symbols
                        // without a drawing id and repeated drawings are skipped.
                        for (var i = 0; i < symbols.Length; i++)
                        {
                            var symbol = symbols[i];
                            if (symbol.SP_DrawingID != null && !res.ContainsKey(symbol.SP_DrawingID))
                                res.Add(symbol.SP_DrawingID, Drawings.Single(x => x.SPID == symbol.SP_DrawingID));
                        }

                        break;
                    }

                case "Mechanical":
                    {
                        var mch = MechanicalEquipments.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        var symbols = mch.Symbols;
                        for (var i = 0; i < symbols.Length; i++)
                        {
                            var symbol = symbols[i];
                            if (symbol.SP_DrawingID != null && !res.ContainsKey(symbol.SP_DrawingID))
                                res.Add(symbol.SP_DrawingID, Drawings.Single(x => x.SPID == symbol.SP_DrawingID));
                        }

                        break;
                    }

                case "Vessel":
                    {
                        var vsl = VesselEquipments.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        var symbols = vsl.Symbols;
                        for (var i = 0; i < symbols.Length; i++)
                        {
                            var symbol = symbols[i];
                            if (symbol.SP_DrawingID != null && !res.ContainsKey(symbol.SP_DrawingID))
                                res.Add(symbol.SP_DrawingID, Drawings.Single(x => x.SPID == symbol.SP_DrawingID));
                        }

                        break;
                    }

                case "EquipComponent":
                    {
                        var eqpCmp = EquipComponentEquipments.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        var symbols = eqpCmp.Symbols;
                        for (var i = 0; i < symbols.Length; i++)
                        {
                            var symbol = symbols[i];
                            if (symbol.SP_DrawingID != null && !res.ContainsKey(symbol.SP_DrawingID))
                                res.Add(symbol.SP_DrawingID, Drawings.Single(x => x.SPID == symbol.SP_DrawingID));
                        }

                        break;
                    }

                case "Instrument":
                    {
                        var instr = Instruments.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        string drawingID = instr.Symbol.SP_DrawingID;

                        if (drawingID != null)
                            res.Add(drawingID, Drawings.Single(x => x.SPID == drawingID));

                        break;
                    }
                case "PipingComp":
                    {
                        var pComp = PipingComps.Single(x => x.SP_ID == spid);

                        Logger.Trace("Get drawingID");
                        string drawingID = pComp.Symbol.SP_DrawingID;

                        if (drawingID != null)
                            res.Add(drawingID, Drawings.Single(x => x.SPID == drawingID));

                        break;
                    }
                default:
                    // Any category key other than the nine handled above is rejected.
                    throw new NotImplementedException("This object is not implemented in GetDrawings procedure");
            }

            // Only the drawings are returned; the keys served just to remove duplicates.
            return res.Values.ToArray();
        }

        #endregion функционал для вьювера
    }
}
