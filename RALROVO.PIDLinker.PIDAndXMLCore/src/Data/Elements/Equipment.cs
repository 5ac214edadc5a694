/*
 * Abstract base for equipment items. The data constructor copies the non-empty attribute values
 * into Fields. It also builds one RepresentationSymbol for each representation row whose
 * sp_modelitemid equals this item's SP_ID, looking up each symbol by that representation's sp_id.
 * InitDataTableRow extends the base row with these attributes, and BelongsToDrawing tests the
 * symbols against a drawing. Derived types such as EquipComponentEquipment supply EquipmentType
 * and call GetEntityName and InitDataTableRow of this class before adding their own.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
    public abstract class Equipment : PlantItem
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly string EntityName = "T_Equipment";

        [XmlElement("Attributes")]
        public FieldsDictionary Fields;
        [XmlAttribute()]
        public abstract string EquipmentType { get; set; }

        
        /// <summary>
        /// Constant display values kept out of XML by XmlIgnore; Symbols has no such attribute and
        /// is serialized.
        /// </summary>
        [XmlIgnore]
        public double StrokeThickness => 3;
        [XmlIgnore]
        public Brush Stroke => Brushes.Black;
        
        [XmlIgnore]
        public Brush SelectedStroke => Brushes.Red;
        public RepresentationSymbol[] Symbols { get; set; }

        public static void GetEntityName(List<string> ens)
        {
            PlantItem.GetEntityName(ens);
            ens.Add(EntityName);
        }

        public Equipment() { }
        /// <summary>
        /// equipmentFields must contain "sp_id", and the sp_id of every matching representation
        /// must be a key in symbols, or the indexers throw KeyNotFoundException.
        /// </summary>
        public Equipment(
            IXmlData data,
            Dictionary<string, string> equipmentFields,
            List<Dictionary<string, string>> plantItems,
            List<Dictionary<string, string>> representations13,
            SortedList<string, Dictionary<string, string>> symbols) : base(
                data,
                equipmentFields["sp_id"],
                plantItems)
        {
            logger.Trace("Init base equipment started. SP_ID: {0}", SP_ID);
            #region attributes
            logger.Trace("get attributes");
            Fields = new FieldsDictionary();

            foreach (var x in equipmentFields)
            {
                if (!string.IsNullOrEmpty(x.Value))
                    this.Fields.Add(x.Key, x.Value);
            }

            #endregion attributes
            #region representations
            logger.Trace("get representations");
            // The query is deferred, so Count() and the foreach below each run the filter over
            // representations13; when nothing matches, Symbols becomes an empty array.
            var reprs13 = from r in representations13
                          where r["sp_modelitemid"] == SP_ID
                          select r;
            var representationSymbols = new List<RepresentationSymbol>(reprs13.Count());
            foreach (var r in reprs13)
            {
                representationSymbols.Add(new RepresentationSymbol(r, symbols[r["sp_id"]]));
            }

            Symbols = representationSymbols.ToArray();
            #endregion representations 13
            logger.Trace("Init base equipment finished");
        }

        public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
        {
            base.InitDataTableRow(dt, dr, sol);
            string column;
            foreach (var field in Fields)
            {
                // Fields with no matching column are skipped without error.
                if (ContainsCaseInsensitive(dt.Columns, field.Key, out column))
                    dr[column] = sol.Schema.GetCorrectValue(new KeyValuePair<string, string>(column, field.Value));
            }
        }

        /// <summary>
        /// A null drawing means no filter, so this returns true. Otherwise it returns true when at
        /// least one symbol lies on the drawing: symbols on drawings A and B match B. With no
        /// symbols it returns false.
        /// </summary>
        internal bool BelongsToDrawing(Drawing dataGridDrawing)
        {
            if (dataGridDrawing == null)
                return true;
            var q = from x in Symbols
                    where x.SP_DrawingID == dataGridDrawing.SPID
                    select x;
            return q.Count() > 0;
        }
    }
}
