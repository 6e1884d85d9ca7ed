// Stand-in for Aspose.Pdf (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Pdf
{
    /// <summary>Options for saving a PDF document in another format.</summary>
    public abstract class SaveOptions
    {
    }
}
