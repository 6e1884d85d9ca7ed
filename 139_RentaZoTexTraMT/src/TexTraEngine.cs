using System;
using System.Drawing;
using RentaZo.MTInterfaces;

namespace RentaZo.TexTraMT
{
    /// <summary>Engine of one language pair (the host's codes) and one settings object; lookups only.</summary>
    public class TexTraEngine : EngineBase
    {
        private readonly string srcLangCode, trgLangCode;
        private readonly TexTraOptions options;

        public TexTraEngine(string srcLangCode, string trgLangCode, TexTraOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        public override Image SmallIcon => null;

        public override bool SupportsFuzzyCorrection => false;

        public override ISession CreateLookupSession() => new TexTraSession(srcLangCode, trgLangCode, options);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void SetProperty(string name, string value) { }

        public override void Dispose() { }
    }
}
