using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using NLog;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	/// <summary>
	/// A pipe run with its attributes and one graphic line per connector that represents it.
	/// </summary>
	[Serializable]
	[XmlRoot("PipeRun")]
	public class PipeRun : PlantItem
	{
		static Logger logger = LogManager.GetCurrentClassLogger();
		private static readonly string EntityName = "T_PipeRun";

		[XmlElement("PipeRunAttributes")]
		public FieldsDictionary Fields;

		public GraphicLine[] GraphicLines { get; set; }

		public static new void GetEntityName(List<string> ens)
		{
			PlantItem.GetEntityName(ens);
			ens.Add(EntityName);
		}

		public PipeRun() { }
		public PipeRun(
			IXmlData data,
			Dictionary<string, string> pipeRunFields,
			List<Dictionary<string, string>> plantItems,
			List<Dictionary<string, string>> representations,
			SortedList<string, Dictionary<string, string>> connectors,
			List<Dictionary<string, string>> connectorVertices,
			SortedList<string, Dictionary<string, string>> symbols) : base(
			data,
			pipeRunFields["sp_id"],
			plantItems)
		{
			logger.Trace("PipeRun SP_ID: {0}", SP_ID);
			Fields = NonEmptyFields(pipeRunFields);

			// Only the representations that are connectors draw the run.
			GraphicLines = representations
				.Where(r => r["sp_modelitemid"] == SP_ID && connectors.ContainsKey(r["sp_id"]))
				.Select(r => new GraphicLine(r, connectors, connectorVertices, symbols))
				.ToArray();
		}

		public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
		{
			base.InitDataTableRow(dt, dr, sol);
			WriteFields(dt, dr, sol, Fields);
		}

		internal bool BelongsToDrawing(Drawing dataGridDrawing)
		{
			return dataGridDrawing == null || GraphicLines.Any(x => x.DrawingID == dataGridDrawing.SPID);
		}

		/// <summary>
		/// Looks the attribute up in the pipe run's fields, then in its plant item fields. Database keys are
		/// lower case, so the name is matched ignoring case.
		/// </summary>
		private bool TryGetField(string name, out string value)
		{
			foreach (var fields in new[] { Fields, PlantItemFields })
			{
				var key = fields?.Keys.FirstOrDefault(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
				if (key != null)
				{
					value = fields[key];
					return true;
				}
			}

			value = null;
			return false;
		}

		public override bool ContainsKey(string name) => TryGetField(name, out _);

		/// <summary>
		/// The attribute's value as the schema shows it (code lists resolved), or an empty string when the run
		/// has none (empty database values are not kept).
		/// </summary>
		public string GetStringValue(string name, XmlSolution sol)
		{
			return TryGetField(name, out var value) ? sol.Schema.GetCorrectValue(name, value) : string.Empty;
		}
	}
}
