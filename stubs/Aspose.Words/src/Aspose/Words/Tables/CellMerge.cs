// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Tables
{
    /// <summary>Horizontal merge of a cell the builder inserts: First starts a merge, Previous joins a started one.</summary>
    public enum CellMerge
    {
        None,
        First,
        Previous
    }
}
