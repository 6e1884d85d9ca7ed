using System;
using System.Drawing;
using RentaZo.MTInterfaces;

namespace RentaZo.GoogleMT
{
    /// <summary>Engine of one language pair (the service's two-letter codes); lookups only.</summary>
    public class GoogleMTEngine : EngineBase
    {
        private readonly string srcLangName, trgLangName, uiLang;
        private readonly GoogleMTOptions options;

        public GoogleMTEngine(string srcLangName, string trgLangName, string uiLang, GoogleMTOptions options)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;
            this.uiLang = uiLang;
            this.options = options;
        }

        public override Image SmallIcon => null;

        public override bool SupportsFuzzyCorrection => false;

        /// <summary>The session's texts are in the user's interface language.</summary>
        public override ISession CreateLookupSession() =>
            new GoogleMTSession(srcLangName, trgLangName, new GoogleMTLocalizationHelper { LangCode = uiLang }, options);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void SetProperty(string name, string value) { }

        public override void Dispose() { }
    }
}
