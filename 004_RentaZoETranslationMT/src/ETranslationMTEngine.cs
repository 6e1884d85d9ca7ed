/*
 * Translation engine that hands out lookup sessions, each built from the language names, options
 * and web driver given at construction. Storing translations and setting properties throw
 * NotImplementedException, and Dispose does nothing, so the web driver is not closed here.
 */
using System;
using System.Drawing;
using System.Reflection;
using RentaZo.MTInterfaces;

namespace RentaZo.ETranslationMT
{
    internal class ETranslationMTEngine : EngineBase
    {
        private readonly ETranslationMTOptions mtOptions;

        private string srcLangName;
        private string trgLangName;

        private ETranslationWebDriver TranslationWebDriver;

        public ETranslationMTEngine(string srcLangName, string trgLangName, ETranslationMTOptions mtOptions,
            ETranslationWebDriver webDriver)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;
            this.mtOptions = mtOptions;
            TranslationWebDriver = webDriver;
        }

        /// <summary>
        /// Each read decodes a new Image from the embedded resource stream.
        /// </summary>
        public override Image SmallIcon => Image.FromStream(Assembly.GetExecutingAssembly()
            .GetManifestResourceStream("RentaZo.ETranslationMT.eTranslation.png"));

        public override bool SupportsFuzzyCorrection => false;

        /// <summary>
        /// Every call returns a new session, but all sessions share the one driver passed to the
        /// constructor.
        /// </summary>
        public override ISession CreateLookupSession()
        {
            return new ETranslationMTSession(srcLangName, trgLangName, mtOptions, TranslationWebDriver);
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            throw new NotImplementedException();
        }

        public override void Dispose()
        {
        }

        public override void SetProperty(string name, string value)
        {
            throw new NotImplementedException();
        }
    }
}
