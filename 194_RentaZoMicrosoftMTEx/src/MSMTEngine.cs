using System;
using System.Drawing;
using RentaZo.MTInterfaces;

namespace RentaZo.MicrosoftMTEx
{
    /// <summary>
    /// Engine of one language pair (by the service's codes) and one settings object; lookups only.
    /// </summary>
    public class MSMTEngine : EngineBase
    {
        private readonly string srcMS, trgMS;
        private readonly Options options;

        public MSMTEngine(string srcMS, string trgMS, Options options)
        {
            this.srcMS = srcMS;
            this.trgMS = trgMS;
            this.options = options;
        }

        public override Image SmallIcon => null;

        public override bool SupportsFuzzyCorrection => false;

        public override ISession CreateLookupSession() => new MSMTSession(srcMS, trgMS, options);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void SetProperty(string name, string value) { }

        public override void Dispose() { }
    }
}
