/*
 * Models an equipment item of the component kind by extending Equipment with a second set of
 * attributes. The data constructor lets the Equipment base copy the common fields and
 * representation symbols, then keeps only the non-empty specific fields. InitDataTableRow fills a
 * row through the base first and then writes the specific fields into matching columns.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using NLog;
using System.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	[Serializable]
	[XmlRoot("EquipComponentEquipment")]
	public class EquipComponentEquipment : Equipment
	{
		static Logger logger = LogManager.GetCurrentClassLogger();

		private static readonly string EntityName = "T_EquipComponent";

		string _EquipmentType;

		[XmlElement("SpecificAttributes")]
		public FieldsDictionary SpecificFields;

		// get the list of properties necessary for outputting into the specific table
		public static new void GetEntityName(List<string> ens)
		{
			Equipment.GetEntityName(ens);
			ens.Add(EntityName);
		}

		[XmlAttribute()]
		override public string EquipmentType { get { return _EquipmentType; } set { _EquipmentType = value; } }

		/// <summary>
		/// XmlSerializer needs this parameterless constructor; it leaves SpecificFields unset until
		/// deserialization fills it.
		/// </summary>
		public EquipComponentEquipment() { }
		public EquipComponentEquipment(
			IXmlData data,
			Dictionary<string, string> equipmentFields,
			Dictionary<string, string> specificEquipmentFields,
			List<Dictionary<string, string>> plantItems,
			List<Dictionary<string, string>> representations13,
			SortedList<string, Dictionary<string, string>> symbols) : base(
				data,
				equipmentFields,
				plantItems,
				representations13,
				symbols)
		{
			_EquipmentType = "EquipComponent";

			#region attributes
			logger.Trace("getting equipComponent equipment attributes");
			SpecificFields = new FieldsDictionary();
			// Entries with null or empty values are dropped, so a blank source value never reaches
			// SpecificFields or the output row.
			foreach (var x in specificEquipmentFields)
			{
				if (!string.IsNullOrEmpty(x.Value))
					SpecificFields.Add(x.Key, x.Value);
			}

			#endregion attributes
			logger.Debug("Creation equipComponent equipment succesfully finished");
		}

		public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
		{
			// The base writes first, so a specific field that maps to the same column overwrites
			// the value the base wrote there.
			base.InitDataTableRow(dt, dr, sol);
			string column;
			foreach (var field in SpecificFields)
			{
				if (ContainsCaseInsensitive(dt.Columns, field.Key, out column))
				dr[column] = sol.Schema.GetCorrectValue(new KeyValuePair<string, string>(column, field.Value));
			}
		}
	}
}
