/*
 * Pairs a numeric data type with a format name; a non-numeric datatype value makes the dictionary
 * constructor throw.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
	public class OptionFormat
	{
		[XmlAttribute]
		public Int32 DataType;
		[XmlAttribute]
		public string FormatName;

		public OptionFormat() { }
		public OptionFormat(Dictionary<string, string> x)
		{
			DataType = Int32.Parse(x["datatype"]);
			FormatName = x["formatname"];
		}
	}
}
