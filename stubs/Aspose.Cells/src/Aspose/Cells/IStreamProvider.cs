// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    /// <summary>Supplies the streams that an export writes its linked resources to.</summary>
    public interface IStreamProvider
    {
        void InitStream(StreamProviderOptions options);

        void CloseStream(StreamProviderOptions options);
    }
}
