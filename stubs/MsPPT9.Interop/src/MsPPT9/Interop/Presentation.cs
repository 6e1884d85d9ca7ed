// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using Office;

namespace MsPPT9.Interop
{
    /// <summary>One open presentation.</summary>
    public interface Presentation : _Presentation
    {
        Master SlideMaster { get; }
        Slides Slides { get; }
        MsoTriState Saved { get; }
        void SaveAs(string fileName, PpSaveAsFileType fileFormat, MsoTriState embedTrueTypeFonts);
    }
}
