/*
 * Holds one format type row from schema data; SP_ID is kept as a string, and a non-numeric
 * units-of-measure type id becomes 0.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
	public class FormatType
	{
		[XmlAttribute]
		public string SP_ID;
		[XmlAttribute]
		public string FormatTypeName;
		[XmlAttribute]
		public Int32 UnitsOfMeasureTypeID;

		public FormatType() { }
		public FormatType(Dictionary<string, string> x)
		{
			SP_ID = x["sp_id"];
			FormatTypeName = x["sp_formattypename"];
			if (!Int32.TryParse(x["sp_unitsofmeasuretypeid"], out var unitsofmeasuretypeid))
				unitsofmeasuretypeid = 0;
			UnitsOfMeasureTypeID = unitsofmeasuretypeid;
		}
	}
}
