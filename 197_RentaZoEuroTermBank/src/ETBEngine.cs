/*
 * Keeps the web service client and settings handed over by its creator and converts both language
 * codes to two-letter form once, at construction. Every session it creates receives those same
 * objects and the converted codes.
 */
using RentaZo.Addins.Common.Utils;
using RentaZo.EuroTermBank.ETBWebService;
using RentaZo.TBInterfaces;

namespace RentaZo.EuroTermBank
{
    public class ETBEngine : EngineBase
    {
        /// <summary>
        /// Source language name.
        /// </summary>
        private string srcLang;
        /// <summary>
        /// Target language name.
        /// </summary>
        private string trgLang;

        private Service service;
        private Settings settings;

        public ETBEngine(Service svc, Settings sett, string sLang, string tLang)
        {
            service = svc;
            settings = sett;

            srcLang = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(sLang);
            trgLang = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(tLang);
        }

        public override ISession CreateSession()
        {
            return new ETBSession(service, settings, srcLang, trgLang);
        }

        /// <summary>
        /// Left empty; the service and settings are passed in from outside, so the engine does not
        /// release them.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
