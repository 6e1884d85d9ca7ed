// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Kinds of styles that can be added.</summary>
    public enum StyleType
    {
        Paragraph,
        Character
    }
}
