// Stand-in for Google.Cloud.Translate.V3's TranslationServiceClientBuilder: with JsonCredentials it
// reads the service-account key (an invalid key throws, as in the real builder).
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Grpc.Core;

namespace Google.Cloud.Translate.V3
{
    public sealed class TranslationServiceClientBuilder
    {
        public ChannelCredentials ChannelCredentials { get; set; }
        public string JsonCredentials { get; set; }

        public TranslationServiceClient Build()
        {
            if (ChannelCredentials == null)
                GoogleCredential.FromJson(JsonCredentials);
            return new TranslationServiceClient();
        }

        public Task<TranslationServiceClient> BuildAsync() => Task.FromResult(Build());
    }
}
