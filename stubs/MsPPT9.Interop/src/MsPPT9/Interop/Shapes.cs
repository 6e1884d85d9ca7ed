// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>Shapes of a slide or master; indexes are 1-based.</summary>
    public interface Shapes
    {
        int Count { get; }
        Shape Item(int index);
    }
}
