/*
 * Holds one format row from schema data; a non-numeric unit of measure id becomes 0, and the
 * format type id is kept as the raw string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
	public class Format
	{

		[XmlAttribute]
		public string FormatName;
		[XmlAttribute]
		public Int32 UnitOfMeasureID;
		[XmlAttribute]
		public string FormatTypesID;

		public Format() { }
		public Format(Dictionary<string, string> x)
		{
			FormatName = x["sp_formatname"];
			if (!Int32.TryParse(x["sp_unitofmeasureid"], out var unitofmeasureid))
				unitofmeasureid = 0;
			UnitOfMeasureID = unitofmeasureid;
			FormatTypesID = x["sp_formattypesid"];
		}
	}
}
