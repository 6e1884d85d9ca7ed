// Stand-in for Google.Cloud.AutoML.V1's AutoMlClientBuilder: with JsonCredentials it reads the
// service-account key (an invalid key throws, as in the real builder).
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Grpc.Core;

namespace Google.Cloud.AutoML.V1
{
    public sealed class AutoMlClientBuilder
    {
        public ChannelCredentials ChannelCredentials { get; set; }
        public string JsonCredentials { get; set; }

        public Task<AutoMlClient> BuildAsync()
        {
            if (ChannelCredentials == null)
                GoogleCredential.FromJson(JsonCredentials);
            return Task.FromResult(new AutoMlClient());
        }
    }
}
