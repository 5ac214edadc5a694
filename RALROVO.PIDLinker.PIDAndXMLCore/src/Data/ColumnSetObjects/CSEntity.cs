/*
 * XmlSerializer shapes for column-set definitions: a CSEntity holds named ColumnSets, and each
 * ColumnSet has a Sequence number and CSAttribute entries that pair an attribute Name with its
 * Display text.
 */
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.ColumnSetObjects
{
	/// <summary>
	/// Класс-обертка для xml файла
	/// </summary>
	[XmlRoot("ColumnSet")]
	public class ColumnSet
	{
		[XmlAttribute] public int Sequence;
		[XmlAttribute] public string Name;
		public CSAttribute[] CSAttributes;
	}

	public class CSAttribute
	{
		[XmlAttribute] public string Name;
		[XmlAttribute] public string Display;
	}

	/// <summary>
	/// Класс-обертка для xml файла
	/// </summary>
	[XmlRoot("CSEntity")]
	public class CSEntity
	{
		public int Number;
		[XmlAttribute] public string Name;
		public string Desc;
		public ColumnSet[] ColumnSets;
	}
}
