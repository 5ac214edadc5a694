using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.ColumnSetObjects;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using Xunit;

namespace PIDLinker.Tests
{
    /// <summary>
    /// The plant data model built from database rows as XmlData.GetDataFromDb builds it, and the lookups
    /// over it.
    /// </summary>
    public class DataModelTests
    {
        private static Dictionary<string, string> Row(params string[] kv)
        {
            var row = new Dictionary<string, string>();
            for (var i = 0; i < kv.Length; i += 2)
                row.Add(kv[i], kv[i + 1]);
            return row;
        }

        private static Dictionary<string, string> Rep(string id, string modelId, string drawingId) =>
            Row("sp_id", id, "sp_modelitemid", modelId, "sp_drawingid", drawingId);

        private readonly List<Dictionary<string, string>> _plantItems = new List<Dictionary<string, string>>
        {
            Row("sp_id", "V1", "itemtag", "V-101", "description", ""),
            Row("sp_id", "P1", "itemtag", "HV-1"),
            Row("sp_id", "N1", "itemtag", "N1"),
            Row("sp_id", "I1", "itemtag", "FT-1"),
        };

        private readonly List<Dictionary<string, string>> _reps = new List<Dictionary<string, string>>
        {
            Rep("RV1", "V1", "D1"), Rep("RV2", "V1", "D2"), Rep("RP1", "P1", "D1"),
            Rep("RN1", "N1", "D1"), Rep("RI1", "I1", "D2"),
        };

        private readonly List<Dictionary<string, string>> _opcReps = new List<Dictionary<string, string>>
        {
            Rep("RO1", "O1", "D1"), Rep("RO2", "O2", "D2"),
        };

        private readonly SortedList<string, Dictionary<string, string>> _symbols = new SortedList<string, Dictionary<string, string>>();

        public DataModelTests()
        {
            foreach (var id in new[] { "RV1", "RV2", "RP1", "RN1", "RI1", "RO1", "RO2" })
                _symbols.Add(id, Row("sp_id", id, "xcoordinate", "0.1", "ycoordinate", "0.2"));
        }

        private VesselEquipment Vessel() =>
            new VesselEquipment(null, Row("sp_id", "V1", "equipmenttype", "Vessel"), Row("sp_id", "V1", "volume", "5", "heads", ""),
                _plantItems, _reps, _symbols);

        private PipingComp Valve(List<Dictionary<string, string>> relations = null) =>
            new PipingComp(null, Row("sp_id", "P1", "pipingcomptype", "Valve"), _plantItems, Row("sp_piperunid", "PR1"), _reps, _symbols,
                relations ?? new List<Dictionary<string, string>>());

        private OPC Opc(string id, string paired) =>
            new OPC(Row("sp_id", id, "sp_pairedwithid", paired, "opctag", id + "-tag"), _opcReps, _symbols);

        private XmlData Data() => new XmlData
        {
            PipeRuns = new PipeRun[0],
            VesselEquipments = new[] { Vessel() },
            ExchangerEquipments = new ExchangerEquipment[0],
            MechanicalEquipments = new MechanicalEquipment[0],
            EquipComponentEquipments = new EquipComponentEquipment[0],
            Nozzles = new[] { new Nozzle(null, Row("sp_id", "N1"), _plantItems, _reps, _symbols) },
            PipingComps = new[] { Valve() },
            OPCs = new[] { Opc("O1", "O2"), Opc("O2", "O1") },
            Instruments = new[] { new Instrument(null, Row("sp_id", "I1"), _plantItems, null, _reps, _symbols) },
            Drawings = new[]
            {
                new Drawing(Row("sp_id", "D1", "name", "Drawing 1", "drawingnumber", "001", "sp_plantgroupid", "U1")),
                new Drawing(Row("sp_id", "D2", "name", "Drawing 2", "drawingnumber", "002", "sp_plantgroupid", "U1")),
            },
        };

        [Fact]
        public void Equipment_KeepsNonEmptyFieldsAndOneSymbolPerDrawing()
        {
            var vessel = Vessel();
            Assert.Equal(("V1", "Vessel"), (vessel.SP_ID, vessel.EquipmentType));
            Assert.Equal("V-101", vessel.PlantItemFields["itemtag"]);
            Assert.False(vessel.PlantItemFields.ContainsKey("description"));
            Assert.Equal("5", vessel.SpecificFields["volume"]);
            Assert.False(vessel.SpecificFields.ContainsKey("heads"));
            Assert.Equal(new[] { "D1", "D2" }, vessel.Symbols.Select(x => x.SP_DrawingID));
        }

        [Fact]
        public void PipingComp_LinksBothWaysThroughItsRepresentation()
        {
            var valve = Valve(new List<Dictionary<string, string>>
            {
                Row("sp_item1id", "RP1", "sp_item2id", "L2"),
                Row("sp_item1id", "L1", "sp_item2id", "RP1"),
                Row("sp_item1id", "X", "sp_item2id", "Y"),
            });
            Assert.Equal(new[] { "L2" }, valve.ConnectedTo2);
            Assert.Equal(new[] { "L1" }, valve.ConnectedTo1);
            Assert.Equal("PR1", valve.SP_PipeRunID);
        }

        [Fact]
        public void NozzleInstrumentAndOpc_TakeTheirSymbolAndFields()
        {
            var data = Data();
            Assert.Null(data.Instruments[0].InlineCompFields);
            Assert.Equal("D2", data.Instruments[0].Symbol.SP_DrawingID);
            Assert.Equal("RN1", data.Nozzles[0].Symbol.RepresentationID);
            var opc = data.OPCs[0];
            Assert.Equal("O2", opc.SP_pairedWithID);
            Assert.Equal("O1-tag", opc.OPCFields["opctag"]);
            Assert.Null(opc.PlantItemFields);
        }

        [Fact]
        public void Construction_FailsWithoutSymbolOrSingleRepresentation()
        {
            _symbols.Remove("RN1");
            Assert.Throws<KeyNotFoundException>(() => new Nozzle(null, Row("sp_id", "N1"), _plantItems, _reps, _symbols));
            _reps.Add(Rep("RP9", "P1", "D2"));
            Assert.Throws<InvalidOperationException>(() => Valve());
            Assert.Throws<InvalidOperationException>(() => new Instrument(null, Row("sp_id", "I9"), _plantItems, null, _reps, _symbols));
        }

        [Fact]
        public void PipeRun_FindsItsAndItsPlantItemsAttributesIgnoringCase()
        {
            _plantItems.Add(Row("sp_id", "R1", "itemtag", "100-W-1"));
            // A label of the run is a representation but no connector, so it draws no line.
            var run = new PipeRun(null, Row("sp_id", "R1", "operfluidcode", "W", "tagsequenceno", ""), _plantItems,
                new List<Dictionary<string, string>> { Rep("RL1", "R1", "D1") }, new SortedList<string, Dictionary<string, string>>(),
                new List<Dictionary<string, string>>(), _symbols);
            // The handover takes only runs with a fluid code and a sequence number.
            Assert.True(run.ContainsKey("OperFluidCode"));
            Assert.True(run.ContainsKey("ItemTag"));
            Assert.False(run.ContainsKey("TagSequenceNo"));
            Assert.Empty(run.GraphicLines);
        }

        [Fact]
        public void PipeRunWalk_CrossesAComponentToItsConnectorAndStopsAtUnconnectedItems()
        {
            var data = Data();
            // The walk from the valve towards its item-1 side reaches the connector RO1.
            data.PipingComps = new[] { Valve(new List<Dictionary<string, string>> { Row("sp_item1id", "RO1", "sp_item2id", "RP1") }) };
            Assert.Equal(new[] { "RO1" }, data.GetConnectedElementReprId("PR1", "RP1", "2to1"));
            // Its other side has no connections, and a vessel symbol is neither a line nor a component.
            Assert.Empty(data.GetConnectedElementReprId("PR1", "RP1", "1to2"));
            Assert.Empty(data.GetConnectedElementReprId("PR1", "RV1", "1to2"));
        }

        [Fact]
        public void GetDataObjectBySPID_SearchesListsInOrder()
        {
            var data = Data();
            // The same id in a later list loses to the earlier one.
            data.PipingComps[0].SP_ID = "V1";
            Assert.IsType<VesselEquipment>(data.GetDataObjectBySPID("V1"));
            Assert.IsType<Instrument>(data.GetDataObjectBySPID("I1"));
            Assert.Null(data.GetDataObjectBySPID("none"));
        }

        [Fact]
        public void GetElementType_UsesRuntimeTypeThenLists()
        {
            var data = Data();
            Assert.Equal("Vessel", data.GetElementType(data.VesselEquipments[0]));
            Assert.Equal("PipingComp", data.GetElementType(data.PipingComps[0]));
            Assert.Equal("OPC", data.GetElementType(data.OPCs[1]));
            Assert.Equal("Instrument", data.GetElementType(data.Instruments[0]));
            // A click on empty canvas selects nothing.
            Assert.Null(data.GetElementType(null));
        }

        [Fact]
        public void RepresentationLookups_FindDrawingAndType()
        {
            var data = Data();
            Assert.Equal("D2", data.GetDrawingIdByRepresentationId("RV2"));
            Assert.Equal("D1", data.GetDrawingIdByRepresentationId("RN1"));
            Assert.Equal(typeof(VesselEquipment), data.GetElementTypeByReprId("RV1"));
            Assert.Equal(typeof(OPC), data.GetElementTypeByReprId("RO2"));
            // Instrument symbols are not searched.
            Assert.Null(data.GetElementTypeByReprId("RI1"));
        }

        [Fact]
        public void GetConnectedOPC_GivesThePairedConnector()
        {
            var data = Data();
            Assert.Same(data.OPCs[1], data.GetConnectedOPC(data.OPCs[0]));
            data.OPCs = new[] { data.OPCs[0] };
            Assert.Throws<InvalidOperationException>(() => data.GetConnectedOPC(data.OPCs[0]));
        }

        [Fact]
        public void GetDrawings_GivesEachDrawingOfAnObjectOnce()
        {
            var data = Data();
            Assert.Equal(new[] { "D1", "D2" }, data.GetDrawings("Vessel", "V1").Select(x => x.SPID).OrderBy(x => x));
            Assert.Equal(new[] { "D2" }, data.GetDrawings("Instrument", "I1").Select(x => x.SPID));
            Assert.Throws<NotImplementedException>(() => data.GetDrawings("Unknown", "V1"));
        }

        [Fact]
        public void GetPlantGroup_SearchesTheTreeBySPID()
        {
            var unit = new PlantGroup(Row("sp_id", "U1", "name", "Unit", "depth", "2", "parentid", "A1"), "Unit", "10");
            var area = new PlantGroup(Row("sp_id", "A1", "name", "Area", "depth", "1", "parentid", "P1"), "Area") { Items = new[] { unit } };
            var plant = new PlantGroup(Row("sp_id", "P1", "name", "Plant", "depth", "0", "parentid", "-1"), "Plant") { Items = new[] { area } };
            Assert.Same(unit, plant.GetPlantGroup("U1"));
            Assert.Null(plant.GetPlantGroup("Unit"));
        }

        private static ColumnSet Set(string name, params (string Name, string Display)[] attrs) =>
            new ColumnSet { Name = name, CSAttributes = attrs.Select(x => new CSAttribute { Name = x.Name, Display = x.Display }).ToArray() };

        [Fact]
        public void GetColumns_PutsSP_IDFirstFiltersDisplayAndFallsBackToBase()
        {
            var sets = new XmlColumnSets
            {
                CSEntities = new[]
                {
                    new CSEntity { Name = "T_PlantItem", ColumnSets = new[] { Set("Base", ("ItemTag", "T"), ("Hidden", "F")) } },
                    new CSEntity { Name = "T_Nozzle", ColumnSets = new[] { Set("Process", ("NozzleType", "T"), ("ItemTag", "T")) } },
                }
            };
            Assert.Equal(new[] { "SP_ID", "ItemTag", "NozzleType" }, sets.GetColumns(new List<string> { "T_PlantItem", "T_Nozzle" }, "Process"));
            Assert.Throws<Exception>(() => sets.GetColumns(new List<string> { "T_PlantItem", "T_Nozzle" }, "Missing"));
            Assert.Throws<Exception>(() => sets.GetColumns(new List<string> { "T_Vessel" }, "Base"));
        }

        [Fact]
        public void ShippedColumnSets_GiveColumnsForEveryObjectType()
        {
            XmlColumnSets sets;
            using (var stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "PIDColumnSets.xml")))
                sets = (XmlColumnSets)new XmlSerializer(typeof(XmlColumnSets)).Deserialize(stream);
            // The entity chains that the element classes' GetEntityName give.
            var chains = new[]
            {
                new[] { "T_PlantItem", "T_PipeRun" }, new[] { "T_PlantItem", "T_Nozzle" }, new[] { "T_OPC" },
                new[] { "T_PlantItem", "T_Equipment", "T_Vessel" }, new[] { "T_PlantItem", "T_Equipment", "T_Exchanger" },
                new[] { "T_PlantItem", "T_Equipment", "T_Mechanical" }, new[] { "T_PlantItem", "T_Equipment", "T_EquipComponent" },
                new[] { "T_PlantItem", "T_Instrument", "T_InlineComp" }, new[] { "T_PlantItem", "T_PipingComp", "T_InlineComp" },
            };
            foreach (var chain in chains)
                Assert.Equal("SP_ID", sets.GetColumns(chain.ToList(), "Base")[0]);
            Assert.Contains("OperFluidCode", sets.GetColumns(chains[0].ToList(), "Base"));
        }

        private static T RoundTrip<T>(T item)
        {
            var serializer = new XmlSerializer(typeof(T));
            var writer = new StringWriter();
            serializer.Serialize(writer, item);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void PlantItems_KeepTheirFieldsAndSymbolThroughXml()
        {
            // PIDData.xml is XmlData serialized: each item's fields and symbol must come back.
            var nozzle = RoundTrip(new Nozzle(null, Row("sp_id", "N1", "nozzletype", "Flanged <A&B>"), _plantItems, _reps, _symbols));
            Assert.Equal("N1", nozzle.SP_ID);
            Assert.Equal("N1", nozzle.PlantItemFields["itemtag"]);
            Assert.Equal("Flanged <A&B>", nozzle.NozzleFields["nozzletype"]);
            Assert.Equal(("RN1", "D1"), (nozzle.Symbol.RepresentationID, nozzle.Symbol.SP_DrawingID));
            var opc = RoundTrip(Opc("O1", "O2"));
            Assert.Equal(("O1", "O2", "O1-tag"), (opc.SP_ID, opc.SP_pairedWithID, opc.OPCFields["opctag"]));
        }
    }
}
