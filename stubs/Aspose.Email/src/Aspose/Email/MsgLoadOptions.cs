// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email
{
    /// <summary>Loads an Outlook .msg file.</summary>
    public class MsgLoadOptions : LoadOptions
    {
    }
}
