using System;
using System.Drawing;
using System.Reflection;
using RentaZo.MTInterfaces;


namespace RentaZo.AmazonMT
{
    /// <summary>
    /// AmazonMTEngine is created once per batch. It's for language-pair (this example only supports one language pair).
    /// </summary>
    public class AmazonMTEngine : EngineBase
    {
        /// <summary>
        /// Keep track of the source language.
        /// </summary>
        private readonly string srcLangCode;

        /// <summary>
        /// Keep track of the target language.
        /// </summary>
        private readonly string trgLangCode;

        /// <summary>
        /// The same options instance is handed to every lookup session.
        /// </summary>
        private readonly Options options;

        /// <summary>
        /// Load your engine's state here.
        /// </summary>
        public AmazonMTEngine(string srcLangCode, string trgLangCode, Options mtOptions)
        {

            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = mtOptions;

        }

        public override bool SupportsFuzzyCorrection => true;

        /// <summary>
        /// Show your MT's logo on one of the MT tabs in the concordance.
        /// </summary>
        public override Image SmallIcon
        {
            get
            {
                // The resource name is the default namespace plus the file name. If either is
                // renamed, GetManifestResourceStream returns null and Image.FromStream throws.
                string resName = @"RentaZo.AmazonMT.AWS_Logo.png";
                Assembly asm = Assembly.GetExecutingAssembly();
                return Image.FromStream(asm.GetManifestResourceStream(resName));
            }
        }

        #region Engine API

        /// <summary>
        /// Properties from the host are ignored.
        /// </summary>
        public override void SetProperty(string name, string value)
        {
        }

        /// <summary>
        /// Not all engines need this, but if you e.g. use temp files, you would remove them here.
        /// </summary>
        public override void Dispose()
        {
            //not needed now
        }

        /// <summary>
        /// Every lookup session gets this engine's language pair. Codes are mapped to service codes
        /// only when translating.
        /// </summary>
        private ISession CreateSessionCore(string srcLangCode, string trgLangCode, Options options)
        {
            var result = new AmazonMTSession(srcLangCode, trgLangCode, options);
            return result;
        }

        /// <summary>
        /// Create a translation session that's used for looking up translation suggestions, in the concordance, preview and
        /// editor. Hot Potatoes usually also uses the same session.
        /// </summary>
        public override ISession CreateLookupSession()
        {
            return this.CreateSessionCore(this.srcLangCode, this.trgLangCode, this.options);
        }

        /// <summary>
        /// Storing translations is not supported by this engine.
        /// </summary>
        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Machine translation services are typically not reentrant, so use 1-3 for most cases.
        /// </summary>
        public override int MaxDegreeOfParallelism => 20;
    }
}
