/*
 * Holds one language pair for creating lookup sessions. The constructor converts both RentaZo
 * names to TAUS codes once and also keeps the original source name. Each CreateSession passes
 * these three values to a new TAUSSession. Disposal only sets a flag, and explicit Dispose also
 * suppresses the finalizer.
 */
namespace RentaZo.TAUS
{
    using System;
    using RentaZo.TMInterfaces;

    internal class TAUSEngine : EngineBase
    {
        #region Fields

        private readonly string srcLang;

        private readonly string trgLang;

        private readonly string rentaZoSrcLang;

        private bool disposed = false;

        #endregion

        #region Constructors and Destructors

        public TAUSEngine(string sourceLang, string targetLang)
        {
            // GetTAUSLangCode returns null for any name missing from the mapping, so unsupported
            // languages leave srcLang or trgLang null.
            this.srcLang = TAUSHelper.Instance.GetTAUSLangCode(sourceLang);
            this.trgLang = TAUSHelper.Instance.GetTAUSLangCode(targetLang);
            // The untranslated source name is kept because TAUSSession receives it alongside the
            // two TAUS codes.
            this.rentaZoSrcLang = sourceLang;
        }

        ~TAUSEngine()
        {
            this.dispose(false);
        }

        #endregion

        #region Public Methods

        public override ISession CreateSession()
        {
            return new TAUSSession(this.srcLang, this.trgLang, this.rentaZoSrcLang);
        }

        #endregion

        #region Methods

        private void dispose(bool disposing)
        {
            if (!this.disposed)
            {
            }

            // The flag is set on both paths, so repeated Dispose calls or a later finalizer do
            // nothing further.
            this.disposed = true;
        }

        #endregion

        #region Public Methods and Operators

        public override void Dispose()
        {
            this.dispose(true);
            // After explicit disposal the finalizer would be redundant, so it is removed from the
            // finalization queue.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
