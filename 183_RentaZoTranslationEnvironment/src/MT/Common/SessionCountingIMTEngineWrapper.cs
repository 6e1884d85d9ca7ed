using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.MT.Helpers;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    /// <summary>
    /// One MT engine of an MTEngineCollection, which opens a lookup session of the engine for each lookup and closes
    /// it after.
    /// </summary>
    public class SessionCountingIMTEngineWrapper
    {
        public IMTEngine Engine { get; }

        public SessionCountingIMTEngineWrapper(IMTEngine engine)
        {
            Engine = engine;
        }

        public IMTPlugin Plugin => Engine.Plugin;

        public void SetProperty(string key, string value) => Engine.SetProperty(key, value);

        public TranslationResult[] DoLookup(Segment[] sources, Segment[] tmSources, Segment[] tmTargets, MTRequestMetadata metadata)
        {
            using (ISession session = Engine.CreateLookupSession())
            {
                return session.Lookup(sources, tmSources, tmTargets, metadata);
            }
        }
    }
}
