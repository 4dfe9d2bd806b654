/*
 * Lists recognized input formats, with Unknown as the first value.
 */
namespace Bytescout.SpreadsheetTools
{
    public enum InputFormat
    {
        Unknown,
        XLS,
        XLSX,
        CSV,
        TXT,
        ODS
    };
}
