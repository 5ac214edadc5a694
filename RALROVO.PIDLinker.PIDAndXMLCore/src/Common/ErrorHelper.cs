/*
 * Logs a warning and always throws a new Exception whose text joins the prefix, the exception
 * message and each inner message. For example, prefix "Load", message "A" and inner message "B"
 * give "Load A\nB"; with a null ex the text is just the prefix.
 */
using System;
using NLog;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Common
{
	public static class ErrorHelper
	{

		#region Log
		static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		#endregion

		public static void RaiseErrorWithFullText(Exception ex, string messPref = "")
		{
			var message = messPref;
			if (ex != null)
			{
				message += " " + ex.Message;
				var innerEx = ex;
				while (innerEx.InnerException != null)
				{
					innerEx = innerEx.InnerException;
					message += "\n" + innerEx.Message;
				}
				Logger.Warn(ex, messPref);
			}
			else
			{
				Logger.Warn(messPref);
			}
			throw new Exception(message);
		}
	}
}
