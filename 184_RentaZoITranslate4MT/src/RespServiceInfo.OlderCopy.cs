/*
 * Carries what GetServiceInfo collects: source and target language codes from the languages
 * request and provider key/value pairs from the providers request.
 */
namespace RentaZo.ITranslate4MT {
	using System.Collections.Generic;
    using Bridarix.Utils;
    using Bridarix.Utils.Multilingual.DateTimes;
    using Bridarix.Utils.Net;
    using RentaZo.Common;
    using RentaZo.MTInterfaces;

    internal class RespServiceInfo {
        public List<string> SrcLangCodes = new List<string>();
        public List<string> TrgLangCodes = new List<string>();
        public List<StringPair> ProviderNames = new List<StringPair>();
    }
}
