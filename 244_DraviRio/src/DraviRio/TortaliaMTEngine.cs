using System;
using System.Drawing;
using RentaZo.MTInterfaces;

namespace DraviRio
{
    /// <summary>Engine of one language pair; its sessions translate with the account's engine of the pair.</summary>
    internal class TortaliaMTEngine : EngineBase
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly TortaliaMTOptions options;

        public TortaliaMTEngine(string srcLangCode, string trgLangCode, TortaliaMTOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        public override Image SmallIcon => TortaliaMTPluginDirector.Icon();

        public override bool SupportsFuzzyCorrection => false;

        public override ISession CreateLookupSession() => new TortaliaMTSession(srcLangCode, trgLangCode, options);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void SetProperty(string name, string value)
        {
        }

        public override void Dispose()
        {
        }
    }
}
