/*
 * Holds a client id and an encrypted key string, with no data contract attributes.
 */
using JetBrains.Annotations;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    public class PersistedReportingApiKey
    {
        public string ClientId { get; [UsedImplicitly] set; }

        public string EncryptedKey { get; [UsedImplicitly] set; }
    }
}
