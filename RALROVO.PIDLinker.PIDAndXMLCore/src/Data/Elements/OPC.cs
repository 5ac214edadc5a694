/*
 * Builds an off-page connector from its own row alone: unlike the other plant items it passes
 * nothing to the base constructor, lists only T_OPC as its entity name, and writes only its OPC
 * fields into a data table row, skipping the base columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	/// <summary>
	/// An off-page connector, paired with the connector that continues the line on another drawing. It has
	/// no plant item row.
	/// </summary>
	[Serializable]
	[XmlRoot("OPC")]
	public class OPC : PlantItem
	{
		private static readonly string EntityName = "T_OPC";

		[XmlElement("OPCAttributes")]
		public FieldsDictionary OPCFields;

		public RepresentationSymbol Symbol { get; set; }

		[XmlAttribute]
		public string SP_pairedWithID { get; set; }

		public static new void GetEntityName(List<string> ens)
		{
			ens.Add(EntityName);
		}

		public OPC() { }
		public OPC(
			Dictionary<string, string> opcFields,
			List<Dictionary<string, string>> representations,
			SortedList<string, Dictionary<string, string>> symbols)
		{
			// Both "sp_id" and "sp_pairedwithid" must be present in opcFields, or the dictionary
			// lookup throws.
			SP_ID = opcFields["sp_id"];
			SP_pairedWithID = opcFields["sp_pairedwithid"];
			OPCFields = NonEmptyFields(opcFields);
			Symbol = SingleSymbol(representations, symbols);
		}

		public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
		{
			WriteFields(dt, dr, sol, OPCFields);
		}

		/// <summary>
		/// A null drawing matches every connector; otherwise the symbol's drawing id decides.
		/// </summary>
		internal bool BelongsToDrawing(Drawing dataGridDrawing)
		{
			return dataGridDrawing == null || Symbol.SP_DrawingID == dataGridDrawing.SPID;
		}
	}
}
