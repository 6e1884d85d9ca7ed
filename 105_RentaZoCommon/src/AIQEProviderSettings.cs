/*
 * Holds one provider's settings: the provider value, endpoint, key, model and a flag. Clone copies
 * every property into a new instance, so a caller can change the copy without touching the
 * original.
 */
using System;

namespace RentaZo.Common
{
    [Serializable]
    public class AIQEProviderSettings
    {
        public AIQEProviders Provider { get; set; }
        public string Url { get; set; }
        public string ApiKey { get; set; }
        public string Model { get; set; }
        public bool UseCometQE { get; set; }

        public AIQEProviderSettings() { }

        public AIQEProviderSettings Clone()
        {
            return new AIQEProviderSettings
            {
                Provider = Provider,
                Url = Url,
                ApiKey = ApiKey,
                Model = Model,
                UseCometQE = UseCometQE
            };
        }
    }
}
