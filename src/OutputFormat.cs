/*
 * Lists target formats; Config.OutputFormat defaults to XLS, the first value.
 */
namespace Bytescout.SpreadsheetTools
{
    public enum OutputFormat
    {
        XLS,
        XLSX,
        CSV,
        TXT,
        HTML,
        PDF
    }
}
