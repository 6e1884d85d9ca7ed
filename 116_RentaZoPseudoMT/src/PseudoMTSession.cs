/*
 * Machine-translation session that pseudo-translates segments for one source/target language pair.
 * Each segment goes to the configuration manager's TransformSegment together with a configuration
 * picked per call. findMatchingConfig stores its choice in the config field, and both
 * CoreStructures overloads read that field right after refreshing it. The overloads taking the
 * other Segment type only throw NotSupportedException. Every result carries Confidence 1, and
 * disposal only marks the session as disposed.
 */
using System;

using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.DataStructures;

using Bridarix.Utils;

namespace RentaZo.PseudoMT
{
    class PseudoMTSession : RentaZo.MTInterfaces.ISession, IDisposable, ISessionWithChangeTracking
    {
		#region Session Members
        private bool disposed;
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly PseudoMTSettings settings;
        /// <summary>
        /// Chosen anew by findMatchingConfig on each translate call. It is null when no
        /// configuration matches and no fallback exists, and it is passed to TransformSegment as it
        /// stands.
        /// </summary>
        private PseudoMTConfiguration config;

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget) {
			throw new NotSupportedException();
		}

        public TranslationResultWithChangeTracking TranslateCorrectSegment(CoreStructures.Segment segm, CoreStructures.Segment tmSource, CoreStructures.Segment tmTarget)
        {
            var segment = segm;
            // A null segment throws a plain Exception whose message is "Segment".
            if (segment == null) throw new Exception("Segment");

            this.findMatchingConfig();
            segment = settings.ConfigManager.TransformSegment(segment, this.config);

            return new TranslationResultWithChangeTracking() {
                Translation = segment,
                Confidence = 1
            };
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segm, Segment[] tmSource, Segment[] tmTarget) {
            throw new NotSupportedException();
        }

        public TranslationResultWithChangeTracking[] TranslateCorrectSegment(CoreStructures.Segment[] segs, CoreStructures.Segment[] tmSources, CoreStructures.Segment[] tmTargets)
        {
            // Each per-segment call below repeats this lookup. tmSources and tmTargets must be at
            // least as long as segs, or the loop throws IndexOutOfRangeException.
            this.findMatchingConfig();

            var results = new TranslationResultWithChangeTracking[segs.Length];
            for (int i = 0; i != segs.Length; ++i) {
                results[i] = this.TranslateCorrectSegment(segs[i], tmSources[i], tmTargets[i]);
            }

            return results;
        }
        #endregion

        #region IDisposable Members
        ~PseudoMTSession()
        {
            this.dispose(false);
        }

        public void Dispose()
        {
            this.dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing is released; the flag is set on every call, whether it comes from Dispose or
        /// from the finalizer.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Dispose objects here, they are managed if disposing is true
            }

            this.disposed = true;
        }
        #endregion

        public PseudoMTSession(string srcLang, string trgLang, PseudoMTSettings settings)
        {
            this.srcLangCode = srcLang;
            this.trgLangCode = trgLang;
            this.settings = settings;
        }

        /// <summary>
        /// Takes the first configuration, in list order, that lists a pair equal to this session's
        /// pair. Example: for en→de, with A listing (en,fr) and B listing (en,de), B is chosen and
        /// the scan stops. With no match, the configuration named FallbackConfigurationName is
        /// used, the last one if several share that name, else null.
        /// </summary>
        private void findMatchingConfig()
        {
            PseudoMTConfiguration cfgFallback = null;
            var searchedCodePair = new LangCodePair(this.srcLangCode, this.trgLangCode);

            var cfgs = this.settings.ConfigManager.GetConfigurationsList();
            bool found = false;
            foreach (var cfg in cfgs) {
                foreach (var picked in cfg.LanguageCodePairs) {
                    if (PseudoMTExtensionMethods.EqualsExtension(picked, searchedCodePair)) {
                        this.config = cfg;
                        found = true;
                        break;
                    }
                }

                if (cfg.Name.Equals(this.settings.GeneralSettings.FallbackConfigurationName)) {
                    cfgFallback = cfg;
                }

                if (found) break;
            }

            if (!found) {
                if (cfgFallback != null) {
                    this.config = cfgFallback;
                } else {
                    this.config = null;
                }
            }
        }
    }
}
