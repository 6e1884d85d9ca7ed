// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>One table cell.</summary>
    public interface Cell
    {
        Shape Shape { get; }
    }
}
