// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>Headers and footers of a master.</summary>
    public interface HeadersFooters
    {
        HeaderFooter Footer { get; }
    }
}
