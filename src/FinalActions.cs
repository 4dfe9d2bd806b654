/*
 * Lists what happens after a run; Config.FinalAction defaults to Explore.
 */
namespace Bytescout.SpreadsheetTools
{
    public enum FinalActions
    {
        Explore,
        StartAgain,
        Close
    }
}
