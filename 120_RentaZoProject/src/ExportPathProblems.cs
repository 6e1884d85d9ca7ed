using System;

namespace RentaZo.Project
{
    /// <summary>
    /// Problems found with the export path of a document; flags, so one check can report several.
    /// </summary>
    [Flags]
    public enum ExportPathProblems
    {
        None = 0,
        InvalidPath = 1,
        Exists = 2,
        RelativePath = 4,
        Clash = 8
    }
}
