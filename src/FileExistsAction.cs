/*
 * Enumerates responses to an output file that already exists, from Overwrite, set to 0, through
 * Abort.
 */
namespace Bytescout.SpreadsheetTools
{
    public enum FileExistsAction
    {
        Overwrite = 0,
        OverwriteAll,
        Rename,
        RenameAll,
        Backup,
        BackupAll,
        Skip,
        SkipAll,
        Abort, 
    }
}
