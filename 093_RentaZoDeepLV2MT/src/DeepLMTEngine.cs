/*
 * Per-language-pair engine that keeps the DeepL codes, options, client factory and language
 * provider, and passes them to each new DeepLMTSession. It only serves lookups: storing
 * translations and setting properties throw NotSupportedException.
 */
using RentaZo.DeepLV2MT.Settings;
using RentaZo.MTInterfaces;
using System;
using System.Drawing;
using System.Reflection;

namespace RentaZo.DeepLV2MT
{
    internal class DeepLMTEngine : EngineBase
    {
        private readonly string srcLangName;
        private readonly string trgLangName;
        private readonly DeepLMTOptions mtOptions;
        private readonly IDeepLApiClientFactory deepLApiClientFactory;
        private readonly ILanguageProvider languageProvider;

        public DeepLMTEngine(string srcLangName, string trgLangName, DeepLMTOptions mtOptions, IDeepLApiClientFactory deepLApiClientFactory, ILanguageProvider languageProvider)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;
            this.mtOptions = mtOptions;
            this.deepLApiClientFactory = deepLApiClientFactory;
            this.languageProvider = languageProvider;
        }

        /// <summary>
        /// The icon is read from the embedded resource on every access, so each call produces a new
        /// Image.
        /// </summary>
        public override Image SmallIcon
        {
            get
            {
                // load the small icon
                return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DeepLV2MT.Resources.deepl.bmp"));
            }
        }

        public override bool SupportsFuzzyCorrection { get { return true; } }

        public override ISession CreateLookupSession()
        {
            // Each call builds a new session from the same readonly fields; nothing is cached on
            // the engine.
            var session = new DeepLMTSession(srcLangName, trgLangName, mtOptions, deepLApiClientFactory, this.languageProvider);
            return session;
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            // Thrown instead of returning null, which matches StoringTranslationSupported being
            // false in the plugin director.
            throw new NotSupportedException("DeepLMTEngine does not support storing translations (no adaptive behavior).");
        }

        public override void Dispose()
        {
            // Shared HttpClient is managed by IHttpClientFactory — nothing to dispose here.
        }

        public override void SetProperty(string name, string value)
        {
            throw new NotSupportedException("DeepLMTEngine does not support dynamic property setting.");
        }

        /// <summary>
        /// Fixed at 30 whatever the settings say; each session still splits its work into batches
        /// and runs them with Parallel.ForEach.
        /// </summary>
        public override int MaxDegreeOfParallelism => 30; // The number of messages that the DeepL API (the aggregator) receives in parallel (concurrently).
    }
}
