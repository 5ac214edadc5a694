/*
 * Holds one unique attribute row, which Entity attaches to its entity; Number must parse as an
 * integer, and the other fields are copied as strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects
{
    public class UniqueAttr
    {
        [XmlAttribute]
        public Int32 Number;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string DisplayName;

        [XmlAttribute]
        public string Display;

        [XmlAttribute]
        public string CalculationProgID;

        [XmlAttribute]
        public string ValidationProgID;

        /// <summary>
        /// True only when both prog ids are null or empty, so an attribute with a calculation or a
        /// validation program counts as not editable.
        /// </summary>
        public bool Editable() => string.IsNullOrEmpty(CalculationProgID) && string.IsNullOrEmpty(ValidationProgID);

        public UniqueAttr() { }
        public UniqueAttr(Dictionary<string, string> z)
        {
            Number = Int32.Parse(z["attribute_number"]);
            Name = z["unique_name"];
            DisplayName = z["display_name"];
            Display = z["display"];
            CalculationProgID = z["calculationprogid"];
            ValidationProgID = z["validationprogid"];
        }
    }
}
