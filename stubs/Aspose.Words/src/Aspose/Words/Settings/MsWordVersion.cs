// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Settings
{
    /// <summary>Word versions a document can be set up for.</summary>
    public enum MsWordVersion
    {
        Word2010
    }
}
