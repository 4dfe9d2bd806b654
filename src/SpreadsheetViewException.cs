using System;

namespace Bytescout.SpreadsheetTools
{
	/// <summary>
	/// Thrown by SpreadsheetView.OpenFile when a file cannot be shown; the cause is the inner exception.
	/// </summary>
	public class SpreadsheetViewException : Exception
	{
		public SpreadsheetViewException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
