using System.Collections.Generic;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    /// <summary>
    /// Anonym data comes from the same discovery cache used for endpoint support.
    /// </summary>
    public interface IServerAnonymCapabilityCache
    {
        IReadOnlyList<string> GetAnonymEndpoints(string serverHost);

        // Marks whether the server is capable for TMS122+ automatic attribute-based Anonym detection.
        bool IsAttributeBasedAnonymDetectionPreferred(string serverHost);
    }
}
