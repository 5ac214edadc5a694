/*
 * Models a piping component built from export rows. The data constructor copies the non-empty
 * piping attributes, and the inline-component attributes when those are given. It then finds the
 * component's one representation and wraps it with its symbol in Symbol. Finally it collects the
 * ids on the far side of every relationship that touches that representation. InitDataTableRow
 * writes both attribute sets into a row after the base, and BelongsToDrawing compares Symbol's
 * drawing with a given one. The Stopwatch only feeds elapsed times to the trace log.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Serializable;

using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
    [Serializable]
    [XmlRoot("PipingComp")]
    public class PipingComp : PlantItem
    {
        static Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly string EntityName = "T_PipingComp";

        /// <summary>
        /// Ids of items whose relationship leads to this component's representation.
        /// </summary>
        public string[] ConnectedTo1; 

        /// <summary>
        /// Ids of items that this component's representation leads to.
        /// </summary>
        public string[] ConnectedTo2;

        /// <summary>
        /// Attributes.
        /// </summary>
        [XmlElement("PipingCompAttributes")]
        public FieldsDictionary PipingCompFields;
        [XmlElement("InlineComp")]
        public FieldsDictionary InlineCompFields;

        // get the list of properties necessary for outputting into the specific table
        public static new void GetEntityName(List<string> ens)
        {
            PlantItem.GetEntityName(ens);
            ens.Add(EntityName);
            ens.Add("T_InlineComp");
        }

        public PipingComp() { }
        /// <summary>
        /// pipingCompFields must hold "sp_id"; inlineComp may be null, which leaves
        /// InlineCompFields null and SP_PipeRunID null.
        /// </summary>
        public PipingComp(
            IXmlData data,
            Dictionary<string, string> pipingCompFields,
            List<Dictionary<string, string>> plantItems,
            Dictionary<string, string> inlineComp,
            List<Dictionary<string, string>> representations13,
            SortedList<string, Dictionary<string, string>> symbols,
            List<Dictionary<string, string>> relationships) : base(
            data,
            pipingCompFields["sp_id"],
            plantItems)
        {
            var sw = new Stopwatch();
            sw.Start();
            logger.Debug("PipingComp SP_ID: {0}", SP_ID);
            #region attributes
            logger.Trace("Get PipingComp attributes. Elapsed milliseconds: {0}", sw.ElapsedMilliseconds);
            PipingCompFields = new FieldsDictionary();
            foreach (var x in pipingCompFields)
            {
                if (!string.IsNullOrEmpty(x.Value))
                    PipingCompFields.Add(x.Key, x.Value);
            }
            logger.Trace("Get InlineComps attributes. Elapsed milliseconds: {0}", sw.ElapsedMilliseconds);
            if(inlineComp != null)
            {
                InlineCompFields = new FieldsDictionary();
                foreach (var x in inlineComp)
                {
                    if (!string.IsNullOrEmpty(x.Value))
                        InlineCompFields.Add(x.Key, x.Value);
                }
            }
            #endregion attributes
            #region representations
            logger.Trace("Get representation. Elapsed milliseconds: {0}", sw.ElapsedMilliseconds);
            // Single() throws InvalidOperationException unless exactly one representation row has
            // sp_modelitemid equal to SP_ID. The symbol lookup then throws KeyNotFoundException if
            // that representation's sp_id is missing from symbols.
            var repr = representations13
                .Where((r) => r["sp_modelitemid"] == SP_ID)
                .Single();
            Symbol = new RepresentationSymbol(repr,symbols[repr["sp_id"]]);
            #endregion representations
            #region relationships
            logger.Trace("Get connected items. Elapsed milliseconds: {0}", sw.ElapsedMilliseconds);
            // Relationships are matched on the representation's sp_id, not on SP_ID. A row with
            // sp_item1id R and sp_item2id X, where R is this representation, puts X in
            // ConnectedTo2. A row with item1 Y and item2 R puts Y in ConnectedTo1. Unrelated rows
            // are ignored, and no match gives an empty array.
            ConnectedTo2 = relationships
                .Where(x => x["sp_item1id"] == repr["sp_id"])
                .Select(x => x["sp_item2id"])
                .ToArray();
            ConnectedTo1 = relationships
                .Where(x => x["sp_item2id"] == repr["sp_id"])
                .Select(x => x["sp_item1id"])
                .ToArray();

            #endregion relationships
            logger.Trace("PipingComp {0} creating finished. Elapsed milliseconds: {1}", SP_ID, sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// sp_id of PipeRun in which is specific piping seg
        /// </summary>
        public string SP_PipeRunID => InlineCompFields != null && InlineCompFields.ContainsKey("sp_piperunid") ? InlineCompFields["sp_piperunid"] : null;

        /// <summary>
        /// Representation symbol of this piping component
        /// </summary>
        public RepresentationSymbol Symbol { get; set; }
        
        /// <summary>
        /// Constant display values, the same for every instance and kept out of XML.
        /// </summary>
        [XmlIgnore]
        public double StrokeThickness => 3;
        [XmlIgnore]
        public Brush Stroke => Brushes.Black;
        [XmlIgnore]
        public Brush SelectedStroke => Brushes.Red;

        public override void InitDataTableRow(DataTable dt, DataRow dr, XmlSolution sol)
        {
            // The base writes first, then the piping attributes, then the inline attributes, so
            // for a shared column the last writer wins, and that is the inline value.
            base.InitDataTableRow(dt, dr, sol);
            string column;
            foreach (var field in PipingCompFields)
            {
                if (ContainsCaseInsensitive(dt.Columns, field.Key, out column))
                    dr[column] = sol.Schema.GetCorrectValue(new KeyValuePair<string, string>(column, field.Value));
            }
            // This if has no braces but guards the whole foreach that follows; the loop is skipped
            // for components built without inline data.
            if(InlineCompFields != null)
            foreach (var field in InlineCompFields)
            {
                if (ContainsCaseInsensitive(dt.Columns, field.Key, out column))
                    dr[column] = sol.Schema.GetCorrectValue(new KeyValuePair<string, string>(column, field.Value));
            }
        }

        /// <summary>
        /// A null drawing matches every component. Otherwise only Symbol's drawing counts, so
        /// Symbol must be set, as the data constructor does.
        /// </summary>
        internal bool BelongsToDrawing(Drawing dataGridDrawing)
        {
            if (dataGridDrawing == null)
                return true;
            return Symbol.SP_DrawingID == dataGridDrawing.SPID;
        }
    }
}
