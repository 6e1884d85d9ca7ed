using System;
using Bridarix.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.PseudoMT
{
    /// <summary>
    /// Engine for one source/target pair. It hands the pair and the shared settings to each session
    /// it creates.
    /// </summary>
    class PseudoMTEngine : EngineBase
    {
        private readonly string srcLangName;
        private readonly string trgLangName;
        private readonly PseudoMTSettings settings;
        private bool disposed = false;

        /// <summary>
        /// Constructs a new instance of the PseudoMTEngine
        /// </summary>
        /// <param name="srcLang">The UI language (source)</param>
        /// <param name="trgLang">The UI language (target)</param>
        /// <param name="settings">The settings object</param>
        /// <remarks>Using the PseudoMTSettings in the parameter list allows us to keep a direct reference here without stepping up the service factory</remarks>
        public PseudoMTEngine(string srcLang, string trgLang, PseudoMTSettings settings)
        {
            this.srcLangName = srcLang;
            this.trgLangName = trgLang;
            this.settings = settings;
        }

        public override bool SupportsFuzzyCorrection
        {
            get { return false; }
        }

        public override System.Drawing.Image SmallIcon
        {
            get { return null; }
        }

        public override ISession CreateLookupSession()
        {
            // Each call returns a new session, and all sessions share this engine's settings
            // object.
            return new PseudoMTSession(srcLangName, trgLangName, settings);
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            throw new NotImplementedException();
        }

        public override void SetProperty(string name, string value)
        {

        }

        #region Destruction

        ~PseudoMTEngine()
        {
            // A finalizer call passes false, so only unmanaged cleanup would belong there.
            dispose(false);
        }

        public override void Dispose()
        {
            dispose(true);
            // After explicit disposal the finalizer is suppressed, so cleanup never runs twice.
            GC.SuppressFinalize(this);
        }

        private void dispose(bool disposing)
        {
            if (!disposed)
            {
                // no managed resource
            }
            // Set after the check, so repeated Dispose calls do nothing.
            disposed = true;
        }

        #endregion

    }
}
