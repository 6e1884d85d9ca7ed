// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Saving
{
    /// <summary>Options for saving a document in one format.</summary>
    public abstract class SaveOptions
    {
        internal abstract SaveFormat Format { get; }
    }
}
