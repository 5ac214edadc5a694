/*
 * Stores a string-to-string dictionary as the attributes of a single XML element, with each key as
 * an attribute name and each value as its text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Serializable
{
    /// <summary>
    /// Специальный словарь со строковыми полями
    /// </summary>
    [XmlRoot("FieldsDictionary")]
    public class FieldsDictionary : Dictionary<string, string>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(string));
            var valueSerializer = new XmlSerializer(typeof(string));

            // Only attributes are read, so an element without attributes adds nothing; Add throws
            // if this dictionary already holds the key.
            if (reader.AttributeCount > 0)
            {
                reader.MoveToFirstAttribute();
                do
                {
                    var key = reader.Name;
                    var value = reader.Value;

                    this.Add(key, value);
                }
                while (reader.MoveToNextAttribute());
            }

            // Moves the reader past the element's start tag so the enclosing serializer can
            // continue.
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(string));
            var valueSerializer = new XmlSerializer(typeof(string));

            foreach (string key in this.Keys)
            {
                // Keys become attribute names, so only keys that are valid XML names can be
                // written.
                writer.WriteAttributeString(key, this[key]);
            }
        }
    }
}
