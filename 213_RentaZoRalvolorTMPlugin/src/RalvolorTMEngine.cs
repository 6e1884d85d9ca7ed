using RentaZo.TMInterfaces;

namespace RentaZo.RalvolorTMPlugin
{
    /// <summary>
    /// The plugin's engine (written from its caller, RalvolorTMPluginDirector): every session queries
    /// the online service with the current settings, so the engine holds nothing.
    /// </summary>
    class RalvolorTMEngine : EngineBase
    {
        public override ISession CreateSession()
        {
            return new RalvolorTMSession();
        }

        public override void Dispose() { }
    }
}
