using System;
using System.Linq;
using RALROVO.PIDLinker.Common.GraphicElements;
using RALROVO.PIDLinker.Common.Helpers;
using NLog;

namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        internal static void AddAttributes(this GraphicLine gl, dynamic obj)
        {
            Logger.LogLevel = _logLevel;
            for (var i = 0; i < obj.AttributeSets.Count; i++)
            {
                for (var j = 0; j < obj.AttributeSets[i + 1].Count; j++)
                { //for each attribute
                    var att = obj.AttributeSets[i + 1][j + 1];
                    if (ExcludeAttrs.Contains((string)att.Name))
                        continue;

                    if (!gl.Attributes.ContainsKey(att.Name.Replace(' ', '_')))
                    {
                        gl.Add(att.Name.Replace(' ', '_'), att.Value.ToString());
                    }
                }
            }
        }
    }
}
