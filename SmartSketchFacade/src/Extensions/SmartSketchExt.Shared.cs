using System.Collections.Generic;
using NLog;
using RALROVO.PIDLinker.Common.Helpers;

namespace SmartSketchFacade.Extensions
{
    internal static partial class SmartSketchExt
    {
        private static readonly LoggerExtended Logger = (LoggerExtended)LogManager.GetCurrentClassLogger(typeof(LoggerExtended));

        /// <summary>
        /// Indent level of the conversions, one below the symbol that AddSmartSymbol2d parses.
        /// </summary>
        private const int _logLevel = 4;

        private static List<string> ExcludeAttrs => SmartSketchDrawingHelper.ExcludeAttrs;
    }
}
