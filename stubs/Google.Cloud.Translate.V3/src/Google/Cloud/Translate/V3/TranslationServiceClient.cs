// Stand-in for Google.Cloud.Translate.V3's TranslationServiceClient and the Cloud Translation service behind it (which
// can't be reached from this build): a translation is each content marked with the request's target language
// ("[de] text"); the supported languages are the neutral languages the platform knows, each as source and target.
// Glossary calls, which need the service's storage, fail as an unreachable service does.
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;

namespace Google.Cloud.Translate.V3
{
    public class TranslationServiceClient
    {
        internal TranslationServiceClient() { }

        public virtual TranslateTextResponse TranslateText(TranslateTextRequest request)
        {
            var response = new TranslateTextResponse();
            foreach (string content in request.Contents)
                response.Translations.Add(new Translation { TranslatedText = "[" + request.TargetLanguageCode + "] " + content });
            return response;
        }

        public virtual SupportedLanguages GetSupportedLanguages(GetSupportedLanguagesRequest request)
        {
            var languages = new SupportedLanguages();
            foreach (string code in CultureInfo.GetCultures(CultureTypes.NeutralCultures).Select(c => c.TwoLetterISOLanguageName).Where(c => c.Length == 2).Distinct())
                languages.Languages.Add(new SupportedLanguage { LanguageCode = code, SupportSource = true, SupportTarget = true });
            return languages;
        }

        public virtual Task DeleteGlossaryAsync(DeleteGlossaryRequest request) => Task.FromException(Unavailable());

        public virtual Task CreateGlossaryAsync(CreateGlossaryRequest request) => Task.FromException(Unavailable());

        private static RpcException Unavailable() =>
            new RpcException(new Status(StatusCode.Unavailable, "The Cloud Translation service is not available in this build."));
    }
}
