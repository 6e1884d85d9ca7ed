// Stand-in for Google.Cloud.Translate.V3's request and response messages: only the fields the
// program's files use.
using Google.Api.Gax.ResourceNames;
using Google.Protobuf.Collections;

namespace Google.Cloud.Translate.V3
{
    public sealed class TranslateTextRequest
    {
        public RepeatedField<string> Contents { get; } = new RepeatedField<string>();
        public string MimeType { get; set; }
        public string SourceLanguageCode { get; set; }
        public string TargetLanguageCode { get; set; }
        public LocationName ParentAsLocationName { get; set; }
        public string Model { get; set; }
        public TranslateTextGlossaryConfig GlossaryConfig { get; set; }
    }

    public sealed class TranslateTextGlossaryConfig
    {
        public string Glossary { get; set; }
    }

    public sealed class TranslateTextResponse
    {
        public RepeatedField<Translation> Translations { get; } = new RepeatedField<Translation>();
        public RepeatedField<Translation> GlossaryTranslations { get; } = new RepeatedField<Translation>();
    }

    public sealed class Translation
    {
        public string TranslatedText { get; set; }
    }

    public sealed class GetSupportedLanguagesRequest
    {
        public LocationName ParentAsLocationName { get; set; }
    }

    public sealed class SupportedLanguages
    {
        public RepeatedField<SupportedLanguage> Languages { get; } = new RepeatedField<SupportedLanguage>();
    }

    public sealed class SupportedLanguage
    {
        public string LanguageCode { get; set; }
        public bool SupportSource { get; set; }
        public bool SupportTarget { get; set; }
    }

    public sealed class DeleteGlossaryRequest
    {
        public GlossaryName GlossaryName { get; set; }
    }
}
