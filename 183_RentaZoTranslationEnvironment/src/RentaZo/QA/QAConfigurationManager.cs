/*
 * Tracks a single QA configuration from the project's "QASettings" resources and falls back to a
 * default object whenever none is open, so Config is never left null after a callback finishes. It
 * also serves number recognition patterns from its own cached store.
 */
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using System.Collections.Generic;

namespace RentaZo.QA
{
    public class QAConfigurationManager : ResourceInProjectManager<QAConfigurations>, IQANumberRecognitionPatternStore
    {
        /// <summary>
        /// Holds one configuration, not a list, so the most recent resource that is opened or
        /// updated replaces any earlier one.
        /// </summary>
        QAConfigurations config = null;

        public QAConfigurationManager()
            : base("QASettings")
        {
            whenQAConfigNotAvailable();
        }

        public QAConfigurations Config
        {
            get  { return config; }
        }

        protected override void onAllResourcesClosed()
        {
            // After all resources close, Config falls back to the
            // default.
            config = null;
            whenQAConfigNotAvailable();
        }

        protected override void onNewResourceAvailable(string objectId, QAConfigurations data)
        {
            config = data;
        }

        /// <summary>
        /// Any removal resets to the default, whatever the index, even when other configurations
        /// might still be open.
        /// </summary>
        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            config = null;
            whenQAConfigNotAvailable();
        }

        protected override void onResourceDataUpdated(string objectId, int index, QAConfigurations data)
        {
            config = data;
        }

        private void whenQAConfigNotAvailable()
        {
            config = (QAConfigurations)ResourceManager.Instance.GetHandler("QASettings").CreateDefaultResourceObject(null);
        }

        // The QA number checker's patterns (TranslationDocument and the QA run hand this manager on as the store).
        private readonly NumberLookupPatternCachedStore patternStore = new NumberLookupPatternCachedStore();

        /// <summary>
        /// Forwards the call to the cached store, and the result does not depend on Config.
        /// </summary>
        public IReadOnlyList<NumberLookupPattern> GetPatterns(string targetLang, string measurements) => patternStore.GetPatterns(targetLang, measurements);
    }
}
