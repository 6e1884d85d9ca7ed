using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>
    /// Sends documents of a server project to the online machine translation with the given options.
    /// </summary>
    [Serializable]
    public class AsiaOnlineMTRequest
    {
        public Guid ServerProjectGuid;
        public Guid[] DocumentGuids;
        public AOProcessingOptions ProcessingOptions;
    }
}
