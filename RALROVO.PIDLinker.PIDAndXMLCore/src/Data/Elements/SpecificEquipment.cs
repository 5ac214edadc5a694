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
	/// Equipment with a table of its own (vessel, exchanger, mechanical): the fields of that table beside
	/// the common equipment fields, as EquipComponentEquipment keeps them.
	/// </summary>
	[Serializable]
	public abstract class SpecificEquipment : Equipment
	{
		static Logger logger = LogManager.GetCurrentClassLogger();

		[XmlElement("SpecificAttributes")]
		public FieldsDictionary SpecificFields;

		[XmlAttribute()]
		override public string EquipmentType { get; set; }

		protected SpecificEquipment() { }
		protected SpecificEquipment(
			string equipmentType,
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
			EquipmentType = equipmentType;

			logger.Trace("getting {0} equipment attributes", equipmentType);
			SpecificFields = NonEmptyFields(specificEquipmentFields);
			logger.Debug("Creation {0} equipment succesfully finished", equipmentType);
		}

		public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
		{
			// Specific fields are written after the common ones, so they win when both map to the
			// same column.
			base.InitDataTableRow(dt, dr, sol);
			WriteFields(dt, dr, sol, SpecificFields);
		}
	}
}
