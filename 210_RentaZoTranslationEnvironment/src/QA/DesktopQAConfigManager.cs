/*
 * Tracks the QA configuration of the current project. Config holds the project's own data while
 * that data is available, and otherwise a default object made by the "QASettings" resource
 * handler. The base class calls the overridden hooks as the resource appears, changes or goes
 * away. Number recognition patterns come from a separate cached store that does not depend on the
 * configuration.
 */
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.QA;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.QA
{
    /// <summary>
    /// Observer for tracking the QAConfiguration object in the current project.
    /// </summary>
    public class DesktopQAConfigManager : ResourceInProjectManager<QAConfigurations>, IQANumberRecognitionPatternStore
    {
        private QAConfigurations config;
        private readonly NumberLookupPatternCachedStore patternStore = new NumberLookupPatternCachedStore();

        public DesktopQAConfigManager()
            : base("QASettings")
        {
            // Config gets a default object before any project resource arrives, so it does not
            // start out unset.
            whenQAConfigNotAvailable();
        }


        /// <summary>
        /// Gets a QAConfigurations instance for the current project
        /// </summary>
        public QAConfigurations Config
        {
            get
            {
                return this.config;
            }
        }



        protected override void onAllResourcesClosed()
        {
            this.config = null;
            whenQAConfigNotAvailable();
        }


        /// <summary>
        /// The object id is ignored, and the newest resource replaces whatever Config held before.
        /// </summary>
        protected override void onNewResourceAvailable(string objectId, QAConfigurations data)
        {
            this.config = data;
        }


        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            // The index is ignored, so losing any tracked resource resets Config to the default.
            this.config = null;
            whenQAConfigNotAvailable();
        }


        protected override void onResourceDataUpdated(string objectId, int index, QAConfigurations data)
        {
            // Updated data replaces the object as a whole rather than being merged into it.
            this.config = data;
        }

        private void whenQAConfigNotAvailable()
        {
            // The handler key is the same one passed to the base constructor, so the default has
            // the type the tracked resources have.
            this.config = (QAConfigurations)RentaZo.Common.ResFx.ResourceManager.Instance
                  .GetHandler("QASettings")
                  .CreateDefaultResourceObject(null);
        }
        public IReadOnlyList<NumberLookupPattern> GetPatterns(string targetLang, string measurements)
        {
            // The patterns are served by the cached store and are independent of Config.
            return patternStore.GetPatterns(targetLang, measurements);
        }
    }
}
