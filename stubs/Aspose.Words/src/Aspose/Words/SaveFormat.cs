// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Output formats. Only the DOCX family and HTML can be written; the others are named so that they can be refused.</summary>
    public enum SaveFormat
    {
        Unknown,
        Docx,
        Docm,
        Dotx,
        Dotm,
        Doc,
        Rtf,
        Odt,
        Html
    }
}
