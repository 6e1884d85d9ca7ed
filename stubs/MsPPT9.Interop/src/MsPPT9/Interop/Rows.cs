// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>Rows of a table.</summary>
    public interface Rows
    {
        int Count { get; }
    }
}
