using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.ColumnSetObjects;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;
using Xunit;

namespace PIDLinker.Tests
{
    /// <summary>
    /// The parts of the plant data model that load without WPF: plant items implement an interface with a
    /// WPF Brush in it, so loading their types needs PresentationCore, which Linux does not have.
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

        [Fact]
        public void FieldsDictionary_RoundTripsThroughXml()
        {
            var fields = new FieldsDictionary { { "sp_id", "A1" }, { "itemtag", "V-101 <A&B>" } };
            var serializer = new XmlSerializer(typeof(FieldsDictionary));
            var writer = new StringWriter();
            serializer.Serialize(writer, fields);
            var read = (FieldsDictionary)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(fields, read);
        }
    }
}
