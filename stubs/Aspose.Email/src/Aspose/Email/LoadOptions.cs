// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email
{
    public abstract class LoadOptions
    {
        /// <summary>Encoding for text that names none; the .msg reader finds each text's own.</summary>
        public System.Text.Encoding PreferredTextEncoding { get; set; }
    }
}
