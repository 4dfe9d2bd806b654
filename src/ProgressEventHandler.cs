namespace Bytescout.SpreadsheetTools
{
    /// <summary>
    /// Setting abort to true asks the running conversion to stop.
    /// </summary>
    public delegate void ProgressEventHandler(double percent, string status, string processedFile, ref bool abort);
}
