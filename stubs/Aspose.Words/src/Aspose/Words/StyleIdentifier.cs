// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Built-in styles the program asks for.</summary>
    public enum StyleIdentifier
    {
        Normal
    }
}
