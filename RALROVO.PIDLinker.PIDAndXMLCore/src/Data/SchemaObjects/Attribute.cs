/*
 * Holds one attribute definition row from schema data, serialized as XML attributes; the
 * dictionary constructor maps fixed keys to the fields, and a missing key throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
	public class Attribute
	{
		[XmlAttribute]
		public Int32 Number;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string DataType;

		[XmlAttribute]
		public string DefValue;

		[XmlAttribute]
		public int UoM;

		[XmlAttribute]
		public string Desc;

		[XmlAttribute]
		public string Format;

		[XmlAttribute]
		public bool Codelisted;

		[XmlAttribute]
		public bool Display;

		[XmlAttribute]
		public int DependsOn;

		[XmlAttribute]
		public int UoMID;

		public Attribute() { }
		public Attribute(Dictionary<string, string> x)
		{
			// Number and UoMID use Int32.Parse and throw on a non-numeric value, while UoM and
			// DependsOn fall back to 0.
			Number = Int32.Parse(x["attribute_number"]);
			Name = x["attribute_name"];
			DataType = x["attribute_datatype"];
			DefValue = x["attribute_defvalue"];
			if (!Int32.TryParse(x["attribute_uom"], out var uom))
				uom = 0;
			UoM = uom;
			Desc = x["attribute_description"];
			Format = x["attribute_format"];
			// Only the exact string "T" sets Codelisted; "t" or "True" give false.
			Codelisted = x["attribute_codelisted"] == "T" ? true : false;
			// Display defaults to true when the value is blank: null or "" give true, "T" gives
			// true, and any other value, such as "F", gives false.
			Display = string.IsNullOrEmpty(x["attribute_display"])? true : (x["attribute_display"] == "T" ? true : false);
			if (!Int32.TryParse(x["dependsonid"], out var dep))
				dep = 0;
			DependsOn = dep;
			UoMID = Int32.Parse(x["attribute_uomid"]);

		}
	}
}
