/*
 * Mechanical equipment: a SpecificEquipment whose base receives the type name "Mechanical" and
 * whose entity-name list adds T_Mechanical after the general equipment names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	[Serializable]
	[XmlRoot("MechanicalEquipment")]
	public class MechanicalEquipment : SpecificEquipment
	{
		private static readonly string EntityName = "T_Mechanical";

		/// <summary>
		/// Declared static new, so it hides the base method and is reached only through this class;
		/// Equipment's names are added first.
		/// </summary>
		public static new void GetEntityName(List<string> ens)
		{
			Equipment.GetEntityName(ens);
			ens.Add(EntityName);
		}

		public MechanicalEquipment() { }
		public MechanicalEquipment(
			IXmlData data,
			Dictionary<string, string> equipmentFields,
			Dictionary<string, string> specificEquipmentFields,
			List<Dictionary<string, string>> plantItems,
			List<Dictionary<string, string>> representations13,
			SortedList<string, Dictionary<string, string>> symbols) : base(
				"Mechanical",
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
