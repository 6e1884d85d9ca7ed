// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using Office;

namespace MsPPT9.Interop
{
    /// <summary>The open presentations; indexes are 1-based.</summary>
    public interface Presentations
    {
        int Count { get; }
        Presentation Item(int index);
        Presentation Item(object index);
        Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow);
    }
}
