using System;
using System.Drawing;
using RentaZo.MTInterfaces;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>Engine of one settings object (its languages); lookups only.</summary>
    public class MiraiCotohaTranslatorEngine : EngineBase
    {
        private readonly MiraiCotohaTranslatorOptions options;

        public MiraiCotohaTranslatorEngine(MiraiCotohaTranslatorOptions options)
        {
            this.options = options;
        }

        public override Image SmallIcon => null;

        public override bool SupportsFuzzyCorrection => false;

        public override ISession CreateLookupSession() => new MiraiCotohaTranslatorSession(options);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void SetProperty(string name, string value) { }

        public override void Dispose() { }
    }
}
