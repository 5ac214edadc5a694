/*
 * Builds a nozzle from database rows: the base takes the data, the plant item rows and the id from
 * nozzleFields, the nozzle keeps its own fields and one symbol from the representation rows, and
 * InitDataTableRow writes base fields before nozzle fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using NLog;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	/// <summary>
	/// A nozzle with its own attributes and one drawing symbol.
	/// </summary>
	[Serializable]
	[XmlRoot("Nozzle")]
	public class Nozzle : PlantItem
	{
		static Logger logger = LogManager.GetCurrentClassLogger();
		private static readonly string EntityName = "T_Nozzle";

		[XmlElement("NozzleAttributes")]
		public FieldsDictionary NozzleFields;

		public RepresentationSymbol Symbol { get; set; }

		public static new void GetEntityName(List<string> ens)
		{
			PlantItem.GetEntityName(ens);
			ens.Add(EntityName);
		}

		public Nozzle() { }
		/// <summary>
		/// nozzleFields must hold "sp_id", or the dictionary lookup throws before the base
		/// constructor runs.
		/// </summary>
		public Nozzle(
			IXmlData data,
			Dictionary<string, string> nozzleFields,
			List<Dictionary<string, string>> plantItems,
			List<Dictionary<string, string>> representations13,
			SortedList<string, Dictionary<string, string>> symbols) : base(
			data,
			nozzleFields["sp_id"],
			plantItems)
		{
			logger.Trace("Nozzle SP_ID: {0}", SP_ID);
			NozzleFields = NonEmptyFields(nozzleFields);
			Symbol = SingleSymbol(representations13, symbols);
		}

		public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
		{
			base.InitDataTableRow(dt, dr, sol);
			WriteFields(dt, dr, sol, NozzleFields);
		}

		/// <summary>
		/// A null drawing matches every nozzle; otherwise Symbol must be set and its drawing id
		/// must equal the drawing's SPID.
		/// </summary>
		internal bool BelongsToDrawing(Drawing dataGridDrawing)
		{
			return dataGridDrawing == null || Symbol.SP_DrawingID == dataGridDrawing.SPID;
		}
	}
}
