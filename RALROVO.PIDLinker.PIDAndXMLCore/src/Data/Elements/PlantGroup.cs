/*
 * A node of the plant group tree, read by XmlSerializer with nested Items or built from a database
 * row dictionary. After loading, SetCrossRelationships must run from the root to give every node
 * the shared IXmlData and its Parent, because FullPath relies on both. FullPath maps the tree onto
 * folders: the root uses the solution directory joined with the PID drawing base path, and each
 * child appends its trimmed Name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.Types;
using RALROVO.PIDLinker.PIDAndXMLCore.Interfaces;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements
{
	public class PlantGroup
	{
		[XmlAttribute] public string SPID;
		[XmlAttribute] public int Depth;
		[XmlAttribute] public string ParentID;
		[XmlIgnore] public PlantGroup Parent;
		[XmlAttribute] public string ObjType;
		[XmlAttribute] public string UnitCode;
		private string _fullPath;

		/// <summary>
		/// Конструктор для десериализации
		/// </summary>
		public PlantGroup()
		{}

		[XmlAttribute] public string Name { get; set; }
		public PlantGroup[] Items { get; set; }

		[XmlIgnore] public IXmlData Data { get; set; }

		public string FullPath
		{
			get
			{
				// Cached on first read, so later changes to Name or Parent are not reflected.
				if (_fullPath != null)
					return _fullPath;

				if (Parent == null)
					_fullPath = Path.Combine(Data.Solution.Dir, Constants.DrawingBasePathDictionary[GraphicType.PID]);
				else
					_fullPath = Path.Combine(Parent.FullPath, Name.Trim());

				return _fullPath;
			}
		}


		internal void SetCrossRelationships(IXmlData data, PlantGroup parentPlantGroup = null)
		{
			Data = data;
			if (parentPlantGroup != null)
				Parent = parentPlantGroup;

			if (Items != null)
				foreach (var plantGroup in Items)
					plantGroup.SetCrossRelationships(data, this);
		}

		/// <summary>
		/// Depth-first search comparing SPID with the argument; returns null when no node in the
		/// subtree matches.
		/// </summary>
		internal PlantGroup GetPlantGroup(string plantGroupName)
		{
			if (SPID == plantGroupName)
				return this;

			if (Items == null)
				return null;

			foreach (var plantGroup in Items)
			{
				var result = plantGroup.GetPlantGroup(plantGroupName);

				if (result != null)
					return result;
			}

			return null;
		}

		/// <summary>
		/// Reads the keys sp_id, name, depth and parentid; a missing key or a non-numeric depth
		/// throws.
		/// </summary>
		public PlantGroup(Dictionary<string, string> x, string objType, string unitCode = "")
		{
			SPID = x["sp_id"];
			Name = x["name"];
			Depth = int.Parse(x["depth"]);
			ParentID = x["parentid"];
			ObjType = objType;
			UnitCode = unitCode;
		}
	}
}
