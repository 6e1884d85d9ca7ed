// The plug-in's engine (in no part; written from the session it opens): one pair, the account's API key.
using System;
using System.Drawing;
using RentaZo.MTInterfaces;

namespace RentaZo.BrivaLor
{
    public class BrivaLorEngine : EngineBase
    {
        private readonly string srcLangCode, trgLangCode, apiKey;

        public BrivaLorEngine(string srcLangCode, string trgLangCode, string apiKey)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.apiKey = apiKey;
        }

        public override bool SupportsFuzzyCorrection => false;

        public override Image SmallIcon => BrivaLorPluginDirector.Icon();

        public override void SetProperty(string name, string value)
        {
        }

        public override ISession CreateLookupSession() => new BrivaLorSession(srcLangCode, trgLangCode, apiKey);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void Dispose()
        {
        }
    }
}
