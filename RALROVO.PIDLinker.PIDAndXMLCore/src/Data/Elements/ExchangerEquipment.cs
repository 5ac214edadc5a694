/*
 * Exchanger equipment: a SpecificEquipment whose base receives the type name "Exchanger" and whose
 * entity-name list adds T_Exchanger after the general equipment names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	[Serializable]
	[XmlRoot("ExchangerEquipment")]
	public class ExchangerEquipment : SpecificEquipment
	{
		private static readonly string EntityName = "T_Exchanger";

		/// <summary>
		/// Declared static new, so it hides the base method and is reached only through this class;
		/// Equipment's names are added first.
		/// </summary>
		public static new void GetEntityName(List<string> ens)
		{
			Equipment.GetEntityName(ens);
			ens.Add(EntityName);
		}

		public ExchangerEquipment() { }
		public ExchangerEquipment(
			IXmlData data,
			Dictionary<string, string> equipmentFields,
			Dictionary<string, string> specificEquipmentFields,
			List<Dictionary<string, string>> plantItems,
			List<Dictionary<string, string>> representations13,
			SortedList<string, Dictionary<string, string>> symbols) : base(
				"Exchanger",
				data,
				equipmentFields,
				specificEquipmentFields,
				plantItems,
				representations13,
				symbols)
		{
		}
	}
}
