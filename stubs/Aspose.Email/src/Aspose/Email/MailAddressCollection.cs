// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;

namespace Aspose.Email
{
    public class MailAddressCollection : List<MailAddress>
    {
    }
}
