/*
 * Loads the helper type from SSInquiry.dll once, on first use, and creates a new ISSHelper from it
 * on every read.
 */
using System;
using System.Reflection;
using RALROVO.PIDLinker.Common.Interfaces;

namespace SmartSketchFacade
{
	internal static class SmartSketchHelperSingleton
	{
		private static readonly Lazy<Type> Lazy = new Lazy<Type>(DllFactory);

		private static Type DllFactory()
		{
			// The type name is matched ignoring case, and a missing type throws instead of
			// returning null.
			return Assembly.LoadFrom("SSInquiry.dll").GetType("SSInquiry.SmartSketchHelper", true, true);
		}

		public static ISSHelper GetSmartSketchHelper => (ISSHelper) Activator.CreateInstance(Lazy.Value);
	}
}
