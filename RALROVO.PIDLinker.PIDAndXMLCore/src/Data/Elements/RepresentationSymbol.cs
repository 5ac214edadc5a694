using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	/// <summary>
	/// A symbol that represents a model item on one drawing.
	/// </summary>
	[Serializable]
	public class RepresentationSymbol
	{
		[XmlAttribute]
		public string RepresentationID { get; set; }

		[XmlAttribute]
		public string SP_DrawingID { get; set; }

		public RepresentationSymbol() { }

		/// <summary>
		/// The symbol row must be the one keyed by the representation's sp_id.
		/// </summary>
		public RepresentationSymbol(Dictionary<string, string> representation, Dictionary<string, string> symbol)
		{
			RepresentationID = representation["sp_id"];
			SP_DrawingID = representation["sp_drawingid"];
		}
	}
}
