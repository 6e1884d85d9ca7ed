// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email
{
    public enum ResourceRenderingMode
    {
        EmbedIntoHtml,
    }
}
