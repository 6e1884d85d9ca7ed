/*
 * Holds the language pair and settings that the plugin director checked. Both session factories
 * return a new MiteRenSession built from those same three values. The engine reports no fuzzy
 * correction, rejects any property setting, and has nothing to release on Dispose.
 */
using RentaZo.MTInterfaces;
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace RentaZo.SymeTia
{
    public class MiteRenEngine : EngineBase
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly MiteRenSettings options;
        private string tokenCode;

        public MiteRenEngine(string srcLangCode, string trgLangCode, MiteRenSettings options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        public override ISession CreateLookupSession()
        {
            return new MiteRenSession(srcLangCode, trgLangCode, options);
        }

        public override void SetProperty(string name, string value)
        {
            // Any property name or value throws NotSupportedException, so callers must not rely on
            // runtime configuration through this method.
            throw new NotSupportedException();
        }

        public override System.Drawing.Image SmallIcon
        {
            get { return PluginImageHelper.GetSmallIcon(); }
        }

        public override bool SupportsFuzzyCorrection
        {
            get 
            { 
                return false; 
            }
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            // Storing sessions are the same session type as lookup sessions and are built with
            // identical arguments.
            return new MiteRenSession(srcLangCode, trgLangCode, options);
        }


        public override void Dispose()
        {
        }
    }
}
