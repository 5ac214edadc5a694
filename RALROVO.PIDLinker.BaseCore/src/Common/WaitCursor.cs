/*
 * Shows the wait cursor for the life of a using block: construction saves and replaces
 * Mouse.OverrideCursor, and Dispose puts the saved cursor back.
 */
using System;
using System.Windows.Input;

namespace RALROVO.PIDLinker.BaseCore.Common
{
	public class WaitCursor : IDisposable
	{
		private readonly Cursor _previousCursor;

		public WaitCursor()
		{
			_previousCursor = Mouse.OverrideCursor;

			//ubiquitous hour glass
			Mouse.OverrideCursor = Cursors.Wait;
		}

		#region IDisposable Members

		public void Dispose()
		{
			Mouse.OverrideCursor = _previousCursor;
		}
		#endregion
	}
}
