/*
 * Contract for a solution's schema: entities, attributes, enumerations, code lists and formats,
 * loaded by GetSchemaFromDB and saved by WriteToXML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects;
using Attribute = RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects.Attribute;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Interfaces
{
	public interface IXMLSchema
	{
		event Action<string> Message;

		XmlSolution Solution { get; }
		
		#region Properties
		Entity[] Entities { get; set; }
		Attribute[] Attributes { get; set; }
		Enumeration[] Enumerations { get; set; }
		CodeList[] CodeLists { get; set; }
		Format[] Formats { get; set; }
		FormatType[] FormatTypes { get; set; }
		OptionFormat[] OptionFormats { get; set; }
		#endregion
		
		#region Methods

		/// <summary>
		/// Both overloads return a value string for an attribute name and raw value; this one takes
		/// them as a single pair.
		/// </summary>
		string GetCorrectValue(KeyValuePair<string, string> val);
		string GetCorrectValue(string attrName, string attrValue);

		[Obsolete]
		Dictionary<string, DataGridColumn> GetColumns(string entityName);

		/// <summary>
		/// Builds DataGrid columns keyed by name for several entities at once; the single-entity
		/// overload above is marked Obsolete.
		/// </summary>
		Dictionary<string, DataGridColumn> GetColumns(List<string> entityNames);
		void GetSchemaFromDB();
		void WriteToXML();
		#endregion
	}
}
