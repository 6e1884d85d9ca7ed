/*
 * Keeps the language pair and options, and hands them to a new QuavaFenSession each time a lookup
 * session is requested. Sessions for storing translations are not supported. SetProperty and
 * Dispose do nothing.
 */
using IxviRix.Properties;
using System;
using RentaZo.MTInterfaces;
using System.Drawing;

namespace IxviRix
{
    public class QuavaFenEngine : EngineBase
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;

        private readonly QuavaFenOptions options;

        public QuavaFenEngine(string srcLangCode, string trgLangCode, QuavaFenOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        /// <summary>
        /// A fresh session per call, sharing the same options instance.
        /// </summary>
        public override ISession CreateLookupSession() => new QuavaFenSession(srcLangCode, trgLangCode, options);

        public override void SetProperty(string name, string value)
        {

        }

        public override Image SmallIcon
        {
            get
            {
                // The copy outlives disposal of the resource image, so the caller owns the
                // returned bitmap.
                using (var resourceIcon = Resources.iconsmall)
                {
                    return new Bitmap(resourceIcon);
                }
            }
        }

        public override bool SupportsFuzzyCorrection => true;

        public override void Dispose()
        {

        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            throw new NotSupportedException();
        }
    }
}
