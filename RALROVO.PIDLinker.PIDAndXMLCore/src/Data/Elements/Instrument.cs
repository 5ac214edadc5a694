/*
 * Builds an instrument from database rows: the base takes the data, the plant item rows and the id
 * from instrumentFields, the instrument keeps its own fields and any inline fields, and one symbol
 * is picked from the representation rows. InitDataTableRow then writes base, instrument and inline
 * fields into one data table row, in that order.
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
	/// An instrument with its own attributes, optional inline attributes and one drawing symbol.
	/// </summary>
	[Serializable]
	[XmlRoot("Instrument")]
	public class Instrument : PlantItem
	{
		static Logger logger = LogManager.GetCurrentClassLogger();
		private static readonly string EntityName = "T_Instrument";

		[XmlElement("InstrumentAttributes")]
		public FieldsDictionary InstrumentFields;
		[XmlElement("InlineComp")]
		public FieldsDictionary InlineCompFields;

		public RepresentationSymbol Symbol { get; set; }

		/// <summary>
		/// Hides PlantItem's method; the list gets PlantItem's names first, then T_Instrument and
		/// T_InlineComp.
		/// </summary>
		public static new void GetEntityName(List<string> ens)
		{
			PlantItem.GetEntityName(ens);
			ens.Add(EntityName);
			ens.Add("T_InlineComp");
		}

		public Instrument() { }
		public Instrument(
			IXmlData data,
			Dictionary<string, string> instrumentFields,
			List<Dictionary<string, string>> plantItems,
			Dictionary<string, string> inlineComp,
			List<Dictionary<string, string>> representations13,
			SortedList<string, Dictionary<string, string>> symbols) : base(
			data,
			instrumentFields["sp_id"],
			plantItems)
		{
			logger.Trace("Instrument SP_ID: {0}", SP_ID);
			InstrumentFields = NonEmptyFields(instrumentFields);
			// Inline attributes are optional; without them InlineCompFields stays null.
			if (inlineComp != null)
				InlineCompFields = NonEmptyFields(inlineComp);
			Symbol = SingleSymbol(representations13, symbols);
		}

		public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
		{
			base.InitDataTableRow(dt, dr, sol);
			WriteFields(dt, dr, sol, InstrumentFields);
			WriteFields(dt, dr, sol, InlineCompFields);
		}

		/// <summary>
		/// A null drawing means no filter, so every instrument belongs; otherwise Symbol must be
		/// set, and its drawing id is compared with the drawing's SPID.
		/// </summary>
		internal bool BelongsToDrawing(Drawing dataGridDrawing)
		{
			return dataGridDrawing == null || Symbol.SP_DrawingID == dataGridDrawing.SPID;
		}
	}
}
