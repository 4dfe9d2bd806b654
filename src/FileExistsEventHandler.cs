namespace Bytescout.SpreadsheetTools
{
    /// <summary>
    /// Each choice has an "All" form that applies the same answer to every remaining conflict in
    /// the batch.
    /// </summary>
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

    /// <summary>
    /// The handler sets action through ref to tell the converter how to handle an existing output
    /// file.
    /// </summary>
    public delegate void FileExistsEventHandler(string processedFile, ref FileExistsAction action);
}
