/*
 * Contract for a solution's drawing data: pipe runs, drawings and the plant group tree, loaded by
 * GetDataFromDb and saved by WriteToXml. Lookups map a representation id to its drawing, model id,
 * element type or typed element. SVGCanvas relies on the OPC navigation members: from a graphic
 * line to its OPC and port, from an OPC to its pair, and from the pair to its graphic line. It
 * treats a null OPC as the end of a chain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RALROVO.PIDLinker.Common;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Interfaces;
using RALROVO.PIDLinker.PIDAndXMLCore.Data;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;


namespace RALROVO.PIDLinker.PIDAndXMLCore.Interfaces
{
	public interface IXmlData
	{
		event Action<string> Message;

		XmlSolution Solution { get; }
		int Version { get; }

		[Obsolete]
		string FileName { get; set; }

		#region Properties
		PipeRun[] PipeRuns { get; set; }
		Drawing[] Drawings { get; set; }
		PlantGroup PBS { get; set; }
		#endregion

		#region Methods
		Drawing[] GetDrawings(string typeObject, string spid);
		void InitDataTable(DataTable dt, string dataGridObjectType, Drawing dataGridDrawing);
		string GetElementType(IGraphicObjectWithSP_ID obj);
		string GetDrawingIdByRepresentationId(string representationId);
		string GetModelIdByRepresentationId(string representationId);
		Type GetElementTypeByReprId(string representationId);
		/// <summary>
		/// Resolves the element on the other side of a connection and returns its representation id
		/// through the out parameter.
		/// </summary>
		Type GetElementTypeByConnectedReprId(string connectedRepresentationId, string direction,
			out string elmRepresentationId);

		PipeRun GetPipeRunByReprId(string representationId);
		PipeRun GetPipeRunByModelId(string modelId);
		PipingComp GetPipingCompByReprId(string representationId);
		PipingComp GetPipingCompByModelId(string modelId);
		OPC GetOPCByReprId(string representationId);
		OPC GetConnectedOPC(OPC curOPC);
		GraphicLine GetConnectedGraphicLineWithOPC(OPC opc);
		OPC GetConnectedOPCWithGraphicLine(string glReprId, out int port);
		OPC GetConnectedOPCWithGraphicLine(GraphicLine gl, out int port);
		GraphicLine GetGraphicLineWithReprId(string glReprId);

		/// <summary>
		/// SVGCanvas passes the direction as "1to2", "2to1" or null and receives the representation
		/// ids of the elements connected to the given one.
		/// </summary>
		string[] GetConnectedElementReprId(string pipeRunSpId, string representationId, string direction);
		IGraphicObjectWithSP_ID GetDataObjectBySPID(string spid);

		void GetDataFromDb();
		void WriteToXml();

		Dictionary<string, string> GetElementAttributes(IGraphicObjectWithSP_ID obj);
		#endregion
	}
}
