// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Saving
{
    /// <summary>OOXML flavours; only the transitional one (ECMA-376) can be written.</summary>
    public enum OoxmlCompliance
    {
        Ecma376_2006,
        Iso29500_2008_Strict
    }
}
