// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email
{
    public class MailAddress
    {
        internal MailAddress(string address, string displayName)
        {
            Address = address ?? "";
            DisplayName = displayName ?? "";
        }

        internal string Address { get; }

        public string DisplayName { get; set; }
    }
}
