// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>The LocalizeFont cell of a Character row.</summary>
    public enum LocalizeFontValue
    {
        Undef = int.MinValue,
        NoLocUnlessSymbolFont = 0,
        Yes = 1,
        No = 2,
    }
}
