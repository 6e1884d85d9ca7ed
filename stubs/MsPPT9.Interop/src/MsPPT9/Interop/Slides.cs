// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using System.Collections;

namespace MsPPT9.Interop
{
    /// <summary>The slides of a presentation; enumerates Slide items.</summary>
    public interface Slides : IEnumerable
    {
        int Count { get; }
        object _Index(int index);
    }
}
