/*
 * Holds one code list entry from schema data, serialized as XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
	public class CodeList
	{
		[XmlAttribute]
		public Int32 Number;
		[XmlAttribute]
		public Int32 Index;
		[XmlAttribute]
		public string Text;
		[XmlAttribute]
		public string ShortText;
		[XmlAttribute]
		public int Constraint;
		[XmlAttribute]
		public Int32 SortVal;

		public CodeList() { }
		public CodeList(Dictionary<string, string> x)
		{
			// Number, Index and SortVal are parsed strictly and throw on non-numeric text, while a
			// non-numeric constraint becomes 0.
			Number = Int32.Parse(x["codelist_number"]);
			Index = Int32.Parse(x["codelist_index"]);
			Text = x["codelist_text"];
			ShortText = x["codelist_short_text"];
			if (!Int32.TryParse(x["codelist_constraint"], out var constraint))
				constraint = 0;
			Constraint = constraint;
			SortVal = Int32.Parse(x["codelist_sort_value"]);
		}
	}
}
