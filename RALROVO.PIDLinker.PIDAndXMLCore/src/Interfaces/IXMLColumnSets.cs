/*
 * Contract for a solution's column sets: it lists the sets for an object type as combo-box items,
 * resolves column names for entities, and saves through WriteToXML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Interfaces
{
	internal interface IXMLColumnSets
	{
		event Action<string> Message;

		XmlSolution Solution { get; }

		List<ComboBoxItem> GetColumnSetsForObjectType(string objectType);
		List<string> GetColumns(List<string> entityNames, string csName);
		void WriteToXML();
	}
}
