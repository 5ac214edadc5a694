using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	/// <summary>
	/// Common base of the plant data objects: the model item id and the fields of its T_PlantItem row.
	/// </summary>
	[Serializable]
	public abstract class PlantItem : GraphicObjectWithSP_IDBase
	{
		private static readonly string EntityName = "T_PlantItem";

		[XmlAttribute]
		public override string SP_ID { get; set; }

		[XmlElement("PlantItemAttributes")]
		public FieldsDictionary PlantItemFields;

		public static void GetEntityName(List<string> ens)
		{
			ens.Add(EntityName);
		}

		protected PlantItem() { }

		protected PlantItem(IXmlData data, string spId, List<Dictionary<string, string>> plantItems)
		{
			SP_ID = spId;
			var plantItem = plantItems.FirstOrDefault(x => x["sp_id"] == spId);
			PlantItemFields = plantItem != null ? NonEmptyFields(plantItem) : new FieldsDictionary();
		}

		/// <summary>
		/// The fields of a row without its empty or null values, as every field group keeps them.
		/// </summary>
		protected static FieldsDictionary NonEmptyFields(Dictionary<string, string> row)
		{
			var fields = new FieldsDictionary();
			foreach (var x in row)
				if (!string.IsNullOrEmpty(x.Value))
					fields.Add(x.Key, x.Value);
			return fields;
		}

		/// <summary>
		/// The symbol of this item's one representation: none or several throw InvalidOperationException, a
		/// representation without symbol throws KeyNotFoundException.
		/// </summary>
		protected RepresentationSymbol SingleSymbol(List<Dictionary<string, string>> representations,
			SortedList<string, Dictionary<string, string>> symbols)
		{
			var repr = representations.Single(r => r["sp_modelitemid"] == SP_ID);
			return new RepresentationSymbol(repr, symbols[repr["sp_id"]]);
		}

		public virtual void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
		{
			WriteFields(dt, dr, sol, PlantItemFields);
		}

		/// <summary>
		/// Writes each field into the column of the same name, ignoring case; fields without a column are
		/// skipped.
		/// </summary>
		protected static void WriteFields(DataTable dt, DataRow dr, XmlSolution sol, FieldsDictionary fields)
		{
			if (fields == null)
				return;
			foreach (var field in fields)
				if (ContainsCaseInsensitive(dt.Columns, field.Key, out var column))
					dr[column] = sol.Schema.GetCorrectValue(new KeyValuePair<string, string>(column, field.Value));
		}

		protected static bool ContainsCaseInsensitive(DataColumnCollection columns, string name, out string column)
		{
			column = columns.Cast<DataColumn>()
				.Select(x => x.ColumnName)
				.FirstOrDefault(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
			return column != null;
		}

		#region IGraphicObjectWithSP_ID

		[XmlIgnore]
		public override string this[string key]
		{
			get => PlantItemFields[key];
			set => PlantItemFields[key] = value;
		}

		[XmlIgnore]
		public override int ZOrder => 0;

		public override bool ContainsKey(string key) => PlantItemFields != null && PlantItemFields.ContainsKey(key);

		[XmlIgnore]
		public override float PositionX { get; set; }

		[XmlIgnore]
		public override float PositionY { get; set; }

		#endregion
	}
}
