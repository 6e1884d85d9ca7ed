// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Paragraph alignments the program sets.</summary>
    public enum ParagraphAlignment
    {
        Left,
        Center
    }
}
