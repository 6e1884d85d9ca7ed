// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>The slide master.</summary>
    public interface Master
    {
        Shapes Shapes { get; }
        string Name { get; set; }
        HeadersFooters HeadersFooters { get; }
    }
}
