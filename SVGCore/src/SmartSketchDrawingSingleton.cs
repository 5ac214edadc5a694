using System;
using System.Reflection;
using RALROVO.PIDLinker.Common.Interfaces;

namespace SVGCore
{
    /// <summary>
    /// Класс реализующий загрузку сборки вызывающей SmartSketch только при фактическом обращении
    /// </summary>
    static class SmartSketchDrawingSingleton
    {
        /// <summary>
        /// The facade assembly is loaded once, on the first call, so the CAD tool is touched only
        /// when a drawing is actually read.
        /// </summary>
        private static readonly Lazy<Type> Lazy = new Lazy<Type>(DllFactory);
        private static Type DllFactory() => Assembly.LoadFrom("SmartSketchFacade.dll").GetType("SmartSketchFacade.SmartSketchDrawing", throwOnError: true, ignoreCase: true);

        public static ISmartSketchDrawing GetSmartSketchDrawing(string fn)
        {
            return (ISmartSketchDrawing)Activator.CreateInstance(Lazy.Value, new object[] { fn }); // Пример ленивого вызова к dll
        }
    }
}
