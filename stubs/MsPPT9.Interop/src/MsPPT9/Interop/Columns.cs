// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>Columns of a table.</summary>
    public interface Columns
    {
        int Count { get; }
    }
}
