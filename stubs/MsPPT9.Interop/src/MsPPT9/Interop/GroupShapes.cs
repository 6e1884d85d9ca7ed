// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>Child shapes of a group; indexes are 1-based.</summary>
    public interface GroupShapes
    {
        int Count { get; }
        Shape Item(int index);
    }
}
