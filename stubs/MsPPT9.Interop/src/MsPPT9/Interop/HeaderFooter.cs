// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>One header or footer.</summary>
    public interface HeaderFooter
    {
        string Text { get; set; }
    }
}
