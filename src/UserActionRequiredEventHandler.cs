using System;

namespace Bytescout.SpreadsheetTools
{
    /// <summary>
    /// Raised when a file fails; setting abort to true stops the remaining files.
    /// </summary>
    public delegate void UserActionRequiredEventHandler(string processedFile, Exception e, ref bool abort);
}
