// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>Text frame of a shape.</summary>
    public interface TextFrame
    {
        TextRange TextRange { get; }
    }
}
