/*
 * Holds a representation's attributes as a FieldsDictionary serialized under an Attributes
 * element. The dictionary constructor drops null or empty values. SP_ID returns a value only when
 * exactly one key equals SP_ID ignoring case, otherwise null, so keys "SP_ID" and "sp_id" together
 * yield null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	[Serializable, XmlRoot("Representation")]
	public class Representation
	{
		[XmlElement("Attributes")] public FieldsDictionary Fields;

		public Representation() { }

		public Representation(Dictionary<string, string> r)
		{
			Fields = new FieldsDictionary();
			foreach (var parameter in r)
				if (!string.IsNullOrEmpty(parameter.Value))
					Fields.Add(parameter.Key, parameter.Value);
		}

		[XmlAttribute]
		public string SP_ID
		{
			get
			{
				if (Fields != null && Fields.ContainsKey("SP_ID"))
				{
					var key = Fields.Where(x =>
						x.Key.Equals("SP_ID", StringComparison.InvariantCultureIgnoreCase));
					return key.Count() == 1 ? key.First().Value : null;
				}

				return null;
			}
		}
	}
}
