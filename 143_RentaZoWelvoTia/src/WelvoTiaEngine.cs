using System;
using System.Drawing;
using System.Reflection;
using RentaZo.MTInterfaces;

namespace RentaZo.WelvoTia
{
    /// <summary>
    /// The engine for one language pair (not in the first commit; written from the director): lookup sessions on the
    /// profile the settings give for the pair; storing translations is not supported (the director says so).
    /// </summary>
    public class WelvoTiaEngine : EngineBase
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly WelvoTiaPluginOptions options;

        public WelvoTiaEngine(string srcLangCode, string trgLangCode, WelvoTiaPluginOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        public override void SetProperty(string name, string value)
        {
        }

        public override Image SmallIcon
        {
            get { return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.WelvoTia.WelvoTia.png")); }
        }

        public override bool SupportsFuzzyCorrection
        {
            get { return false; }
        }

        public override ISession CreateLookupSession()
        {
            return new WelvoTiaSession(srcLangCode, trgLangCode, options);
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            throw new NotSupportedException();
        }

        public override void Dispose()
        {
        }
    }
}
