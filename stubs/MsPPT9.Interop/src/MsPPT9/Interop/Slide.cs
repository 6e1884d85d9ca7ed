// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>One slide.</summary>
    public interface Slide
    {
        Shapes Shapes { get; }
    }
}
