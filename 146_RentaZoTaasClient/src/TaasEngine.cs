// Missing from the first commit (no part holds it): the TaaS plug-in's engine for a language pair, written from the
// termbase plug-in base (023) and its director.
using RentaZo.TBInterfaces;

namespace RentaZo.TaasClient
{
    public class TaasEngine : EngineBase
    {
        private readonly string srcLangName, trgLangName;

        public TaasEngine(string srcLangName, string trgLangName)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;
        }

        public override ISession CreateSession()
        {
            return new TaasSession(srcLangName, trgLangName);
        }

        public override void Dispose()
        {
        }
    }
}
