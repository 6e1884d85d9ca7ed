// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Underline kinds; every kind of underline in a file reads as Single.</summary>
    public enum Underline
    {
        None,
        Single
    }
}
