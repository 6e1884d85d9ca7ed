// Stand-in for Google.Cloud.Translate.V3's glossary-creation messages: only the fields the
// plug-in's GlossaryCreationForm sets.
using Google.Api.Gax.ResourceNames;
using Google.Protobuf.Collections;

namespace Google.Cloud.Translate.V3
{
    public sealed class CreateGlossaryRequest
    {
        public LocationName ParentAsLocationName { get; set; }
        public Glossary Glossary { get; set; }
    }

    public sealed class Glossary
    {
        public GlossaryName GlossaryName { get; set; }
        public Types.LanguageCodePair LanguagePair { get; set; }
        public Types.LanguageCodesSet LanguageCodesSet { get; set; }
        public GlossaryInputConfig InputConfig { get; set; }

        public static class Types
        {
            public sealed class LanguageCodePair
            {
                public string SourceLanguageCode { get; set; }
                public string TargetLanguageCode { get; set; }
            }

            public sealed class LanguageCodesSet
            {
                public RepeatedField<string> LanguageCodes { get; } = new RepeatedField<string>();
            }
        }
    }

    public sealed class GlossaryInputConfig
    {
        public GcsSource GcsSource { get; set; }
    }

    public sealed class GcsSource
    {
        public string InputUri { get; set; }
    }
}
