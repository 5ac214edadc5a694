/*
 * Loads a solution's schema tables from its data access layer, keeps them as arrays, and saves or
 * loads them as an XML file in the solution directory. GetSchemaFromDB reads each table as a list
 * of string dictionaries, turns each row into a schema object, and reports progress through the
 * Message event. The solution reference is excluded from serialization, so ReadSchemaFromXml
 * attaches it right after loading. After the schema is loaded, GetCorrectValue converts
 * code-listed attribute values to their display text, and GetColumns builds WPF data grid columns
 * from entities' unique attributes.
 */
using RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Serialization;
using Attribute = RALROVO.PIDLinker.PIDAndXMLCore.Data.SchemaObjects.Attribute;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data
{
    public class XmlSchema : IXMLSchema
    {
        /// <summary>
        /// Set only through the internal constructor or SetSolution. XmlSerializer skips private
        /// fields, so a deserialized instance keeps this null until SetSolution runs, and every
        /// Solution-dependent method would fail before then.
        /// </summary>
        private XmlSolution _solution;

        [XmlIgnore]
        public XmlSolution Solution => _solution;
        /// <summary>
        /// Receives tab-indented progress lines, where deeper tabs mark sub-steps. OnMessage raises
        /// nothing when no handler is attached.
        /// </summary>
        public event Action<string> Message;

        internal void SetSolution(XmlSolution sol)
        {
            this._solution = sol;
        }

        /// <summary>
        /// These public settable arrays are what XmlSerializer writes and reads. They stay null
        /// until GetSchemaFromDB or deserialization fills them.
        /// </summary>
        public Entity[] Entities { get; set; }
        public Attribute[] Attributes { get; set; }
        public Enumeration[] Enumerations { get; set; }
        public CodeList[] CodeLists { get; set; }
        public Format[] Formats { get; set; }
        public FormatType[] FormatTypes { get; set; }
        public OptionFormat[] OptionFormats { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the instance it fills.
        /// </summary>
        public XmlSchema()
        { }

        internal XmlSchema(XmlSolution sol)
        {
            this._solution = sol;
        }

        /// <summary>
        /// Replaces all seven arrays with fresh database reads and needs Solution to be set. The
        /// unique attributes are read before entities are built because every Entity constructor
        /// takes them.
        /// </summary>
        public void GetSchemaFromDB()
        {
            OnMessage("\tForming object types with attributes");
            List<Dictionary<string, string>> entities = Solution.DAL.GetTable("entities", "PIDD");            
            OnMessage(string.Format("\t\tExport {0} object values", entities.Count));
            List<Dictionary<string, string>> uniqueAttrs = Solution.DAL.GetTable("uniqueattrs", "PIDD");
            OnMessage(string.Format("\t\tExport {0} object attributes values", uniqueAttrs.Count));

            // Every entity gets the whole unique-attribute row list. Entity's constructor decides
            // which rows belong to it.
            Entities = entities.Select(x => new Entity(x, uniqueAttrs)).ToArray();

            OnMessage("\tForming unic attributes");
            List<Dictionary<string, string>> attributes = Solution.DAL.GetTable("attributes", "PIDD");
            OnMessage(string.Format("\t\tExport {0} unic attributes values", attributes.Count));
            Attributes = attributes.Select(x => new Attribute(x)).ToArray();

            OnMessage("\tForming enumerations");
            List<Dictionary<string, string>> enumerations = Solution.DAL.GetTable("enumerations", "PIDD");
            OnMessage(string.Format("\t\tExport {0} enumeration types", enumerations.Count));
            Enumerations = enumerations.Select(x => new Enumeration(x)).ToArray();

            List<Dictionary<string, string>> codelists = Solution.DAL.GetTable("codelists", "PIDD");
            OnMessage(string.Format("\t\tExport {0} codelist values", codelists.Count));
            CodeLists = codelists.Select(x => new CodeList(x)).ToArray();

            OnMessage("\tForming units of measure");
            // The two unit-of-measure tables are requested with "Site" as the second argument,
            // while the other tables use "PIDD".
            List<Dictionary<string, string>> formatTypes = Solution.DAL.GetTable("formattypes", "Site");
            OnMessage(string.Format("\t\tExport {0} UoM values", formatTypes.Count));
            FormatTypes = formatTypes.Select(x => new FormatType(x)).ToArray();

            List<Dictionary<string, string>> formats = Solution.DAL.GetTable("formats", "Site");
            OnMessage(string.Format("\t\tExport {0} UoM types", formats.Count));
            Formats = formats.Select(x => new Format(x)).ToArray();

            List<Dictionary<string, string>> optionFormats = Solution.DAL.GetTable("optionformats", "PIDD");
            OnMessage(string.Format("\t\tExport {0} default UoM values", optionFormats.Count));
            OptionFormats = optionFormats.Select(x => new OptionFormat(x)).ToArray();
        }

        void OnMessage(string val)
        {
            Message?.Invoke(val);
        }

        /// <summary>
        /// Reads CoreConstants.SchemaXMLFileName from dir. Any failure, such as a missing file or
        /// malformed XML, is rethrown as a plain Exception whose text is the Russian prefix
        /// followed by the original message.
        /// </summary>
        internal static XmlSchema ReadSchemaFromXml(XmlSolution sol, string dir)
        {
            try
            {
                string file = Path.Combine(dir, CoreConstants.SchemaXMLFileName);
                var serializer = new XmlSerializer(typeof(XmlSchema));
                using (Stream reader = File.OpenRead(file))
                {
                    var presult = (XmlSchema)serializer.Deserialize(reader);
                    // Solution is XmlIgnore'd, so the loaded object has no solution until it is
                    // attached here.
                    presult.SetSolution(sol);
                    return presult;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Не удалось прочитать файл схемы: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes to the same file name that ReadSchemaFromXml reads, in Solution.Dir, so passing
        /// that directory reads the schema back. File.Create overwrites any existing file.
        /// </summary>
        public void WriteToXML()
        {
            string fName = Path.Combine(Solution.Dir, CoreConstants.SchemaXMLFileName);
            OnMessage("\tWriting to xml started:" + fName);
            var serializer = new XmlSerializer(this.GetType());
            using (Stream writer = File.Create(fName))
            {
                serializer.Serialize(writer, this);
            }
            OnMessage("\tWriting to xml successfully finished");
        }

        /// <summary>
        /// Returns the display text for an attribute name and value pair. For a code-listed
        /// attribute, the value is an item index within that attribute's code list. Any other value
        /// is returned unchanged. Lookups go through Solution.Schema, not this instance's arrays.
        /// </summary>
        public string GetCorrectValue(KeyValuePair<string, string> val)
        {
            // Single throws when the attribute name is absent from the schema or appears more than
            // once, so every key passed in must be a unique attribute name. Database keys come
            // lower-cased, so the name is matched ignoring case.
            Attribute attr = Solution.Schema.Attributes.Single(x => string.Equals(x.Name, val.Key, StringComparison.OrdinalIgnoreCase));
            if (attr.Codelisted)
            {
                //codelist
                int codeListID = int.Parse(attr.DataType.Substring(1));
                // The value must be integer text. A FormatException here is thrown before the try
                // block, so it is not replaced by the message below.
                int itemID = int.Parse(val.Value);
                try
                {
                    // Exactly one entry must match both the list number and the item index. No
                    // match or a duplicate ends in the catch, which reports the item ID and the
                    // attribute name.
                    return Solution.Schema.CodeLists.Single(x => x.Number == codeListID && x.Index == itemID).Text;
                }
                catch
                {
                    throw new Exception(string.Format("Не удалось определить значение для ID='{0}' списка атрибута '{1}'", itemID, attr.Name));
                }
            }
            else
            {
                return val.Value;
            }
        }

        /// <summary>
        /// Wraps the pair so both overloads share the same lookup and failure behaviour.
        /// </summary>
        public string GetCorrectValue(string attributeName, string attributeValue)
        {
            return GetCorrectValue(new KeyValuePair<string, string>(attributeName, attributeValue));
        }

        /// <summary>
        /// Builds one entity's columns, keyed by attribute name, in attribute order. Attributes
        /// with Display "T" get a visible read-only column bound to the property of that name.
        /// SP_ID gets a hidden column, and all other attributes are skipped. Single throws unless
        /// exactly one entity has the name. Add throws if the entity repeats an attribute name.
        /// </summary>
        [Obsolete]
        public Dictionary<string, DataGridColumn> GetColumns(string entityName)
        {
            Entity entity = Entities.Single(x => x.Name == entityName);

            Dictionary<string, DataGridColumn> result = new Dictionary<string, DataGridColumn>();

            for (int i = 0; i < entity.UniqueAttrs.Count(); i++)
            {
                UniqueAttr attr = entity.UniqueAttrs[i];
                if (attr.Display == "T")
                {
                    var col = new DataGridTextColumn()
                    {
                        Header = attr.DisplayName,
                        IsReadOnly = true,
                        Binding = new Binding
                        {
                            Path = new System.Windows.PropertyPath(attr.Name)
                        }
                    };
                    result.Add(attr.Name, col);
                }
                else if (attr.Name == "SP_ID") //доп параметры для действий
                {
                    // The column is collapsed, so it binds the value without showing it, and its
                    // header is the raw attribute name.
                    var col = new DataGridTextColumn()
                    {
                        Header = attr.Name,
                        Visibility = System.Windows.Visibility.Collapsed,
                        Binding = new Binding
                        {
                            Path = new System.Windows.PropertyPath(attr.Name)
                        }
                    };
                    result.Add(attr.Name, col);
                }
            }
            return result;
        }

        /// <summary>
        /// Merges the columns of several entities into one dictionary, following the order of
        /// entityNames and then the attribute order. An empty list gives an empty dictionary. Each
        /// name must still match exactly one entity.
        /// </summary>
        public Dictionary<string, DataGridColumn> GetColumns(List<string> entityNames)
        {
            Dictionary<string, DataGridColumn> result = new Dictionary<string, DataGridColumn>();
            foreach (string entityName in entityNames)
            {
                Entity entity = Entities.Single(x => x.Name == entityName);

                for (int i = 0; i < entity.UniqueAttrs.Count(); i++)
                {
                    UniqueAttr attr = entity.UniqueAttrs[i];
                    // The first entity that defines an attribute name decides its column. For
                    // example, if entities A and B both have "Tag", A's column is kept and B's
                    // attribute is ignored even when its Display differs, so no duplicate-key
                    // exception occurs.
                    if (!result.Keys.Contains(attr.Name))
                    {
                        if (attr.Display == "T")
                        {
                            var col = new DataGridTextColumn()
                            {
                                Header = attr.DisplayName,
                                IsReadOnly = true,
                                Binding = new Binding
                                {
                                    Path = new System.Windows.PropertyPath(attr.Name)
                                }
                            };
                            result.Add(attr.Name, col);
                        }
                        else if (attr.Name == "SP_ID") //доп параметры для действий
                        {
                            var col = new DataGridTextColumn()
                            {
                                Header = attr.Name,
                                Visibility = System.Windows.Visibility.Collapsed,
                                Binding = new Binding
                                {
                                    Path = new System.Windows.PropertyPath(attr.Name)
                                }
                            };
                            result.Add(attr.Name, col);
                        }
                    }
                }
            }
            return result;
        }
    }
}
