/*
 * Holds one enumeration row from schema data; ID must parse as an integer, while an empty or
 * non-numeric dependsonid becomes 0.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
	public class Enumeration
	{
		[XmlAttribute]
		public Int32 ID;
		[XmlAttribute]
		public Int32 DependsOnID;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string Desc;

		public Enumeration() { }
		public Enumeration(Dictionary<string, string> x)
		{
			ID = Int32.Parse(x["id"]);
			if (!Int32.TryParse(x["dependsonid"], out var dependsOnID))
				dependsOnID = 0;
			DependsOnID = dependsOnID;
			Name = x["name"];
			Desc = x["description"];
		}
	}
}
