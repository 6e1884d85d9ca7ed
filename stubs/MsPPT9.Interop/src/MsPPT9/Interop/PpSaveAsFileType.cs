// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>The callers only cast to and from it by number; members are added as callers name them.</summary>
    public enum PpSaveAsFileType
    {
    }
}
