using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	/// <summary>
	/// A P&amp;ID drawing; its SVG lies in the folder of its plant group.
	/// </summary>
	[Serializable]
	public class Drawing
	{
		[XmlAttribute] public string SPID;
		[XmlAttribute] public string Name;
		[XmlAttribute] public string DrawingNumber;
		[XmlAttribute] public string PlantGroupID;

		/// <summary>
		/// Set after a read from XML.
		/// </summary>
		[XmlIgnore] public PlantGroup Parent;
		[XmlIgnore] public IXmlData Data;

		[XmlIgnore] public bool IsActive { get; set; }

		/// <summary>
		/// Конструктор для десериализации
		/// </summary>
		public Drawing() { }

		public Drawing(Dictionary<string, string> row)
		{
			SPID = row["sp_id"];
			Name = row["name"];
			DrawingNumber = row["drawingnumber"];
			PlantGroupID = row["sp_plantgroupid"];
		}

		/// <summary>
		/// The SVG that the drawings-to-SVG job writes for this drawing.
		/// </summary>
		[XmlIgnore]
		public string FileName => Path.Combine(Parent.FullPath, Name.Trim() + ".svg");

		public override string ToString() => Name;
	}
}
