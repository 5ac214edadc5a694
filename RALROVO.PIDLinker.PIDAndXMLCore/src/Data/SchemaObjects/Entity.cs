/*
 * Holds one schema entity together with the unique attributes that belong to it, picked out of a
 * shared list by entity number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
    public class Entity
    {
        [XmlAttribute]
        public Int32 Number;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Desc;
        
        public UniqueAttr[] UniqueAttrs;

        public Entity() { }
        public Entity(Dictionary<string, string> x, List<Dictionary<string, string>> _UniqueAttrs)
        {
            Number = Int32.Parse(x["entity_number"]);
            Name = x["entity_name"];
            Desc = x["entity_description"];
            // The match compares strings, so a row's entity_number must equal Number.ToString()
            // exactly: "7" matches Number 7 but "07" does not. With no match, UniqueAttrs is an
            // empty array.
            var matched = from z in _UniqueAttrs
                          where z["entity_number"] == Number.ToString()
                          select z;
            UniqueAttrs = matched.Select(z => new UniqueAttr(z)).ToArray();
        }
    }
}
