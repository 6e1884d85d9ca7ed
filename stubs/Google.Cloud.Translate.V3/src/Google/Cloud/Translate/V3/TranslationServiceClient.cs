// Stand-in for Google.Cloud.Translate.V3's TranslationServiceClient. The Cloud Translation
// service cannot be reached from this build, so each call fails as an unreachable service does.
using System.Threading.Tasks;
using Grpc.Core;

namespace Google.Cloud.Translate.V3
{
    public class TranslationServiceClient
    {
        internal TranslationServiceClient() { }

        public virtual TranslateTextResponse TranslateText(TranslateTextRequest request) => throw Unavailable();

        public virtual SupportedLanguages GetSupportedLanguages(GetSupportedLanguagesRequest request) => throw Unavailable();

        public virtual Task DeleteGlossaryAsync(DeleteGlossaryRequest request) => Task.FromException(Unavailable());

        public virtual Task CreateGlossaryAsync(CreateGlossaryRequest request) => Task.FromException(Unavailable());

        private static RpcException Unavailable() =>
            new RpcException(new Status(StatusCode.Unavailable, "The Cloud Translation service is not available in this build."));
    }
}
