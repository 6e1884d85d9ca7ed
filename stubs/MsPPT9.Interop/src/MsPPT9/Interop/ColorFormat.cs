// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>A colour as packed RGB.</summary>
    public interface ColorFormat
    {
        int RGB { get; }
    }
}
