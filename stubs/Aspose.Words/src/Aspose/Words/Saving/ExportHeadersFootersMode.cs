// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Saving
{
    /// <summary>Which headers and footers go into HTML output.</summary>
    public enum ExportHeadersFootersMode
    {
        None,
        FirstSectionHeaderLastSectionFooter
    }
}
