// Missing from the first commit (no part holds it): the GarriVo plug-in's engine for a language pair, written from 102's MT
// engine base.
using System;
using System.Drawing;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.GarriVo
{
    public class GarriVoEngine : EngineBase
    {
        private readonly string srcLang, trgLang;
        private readonly GarriVoOptions options;

        /// <summary>The service's two-letter code of a host language code (three letters; a two-letter code stays).</summary>
        internal static string ServiceCode(string langCode)
        {
            return langCode != null && langCode.Length == 3 ? LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(langCode) : langCode;
        }

        public GarriVoEngine(string srcLangCode, string trgLangCode, GarriVoOptions options)
        {
            srcLang = ServiceCode(srcLangCode);
            trgLang = ServiceCode(trgLangCode);
            this.options = options;
        }

        public override Image SmallIcon { get { return null; } }

        public override bool SupportsFuzzyCorrection { get { return false; } }

        public override ISession CreateLookupSession()
        {
            return new GarriVoSession(options.GeneralSettings.ServiceUrl, options.SecureSettings?.ClientId, options.SystemFor(srcLang, trgLang));
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            throw new NotSupportedException();
        }

        public override void SetProperty(string name, string value)
        {
        }

        public override void Dispose()
        {
        }
    }
}
