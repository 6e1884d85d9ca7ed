// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
namespace MsPPT9.Interop
{
    /// <summary>The presentation interface that closes it.</summary>
    public interface _Presentation
    {
        void Close();
    }
}
