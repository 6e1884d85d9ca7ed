// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Kinds of document nodes the program looks for.</summary>
    public enum NodeType
    {
        Table,
        Row,
        Cell,
        Paragraph,
        Run,
        OfficeMath
    }
}
