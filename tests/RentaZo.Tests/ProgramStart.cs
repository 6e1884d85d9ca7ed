// The parts keep process-wide state (resource manager, telemetry collector, dependency container),
// as the program does: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RentaZo.Tests
{
    /// <summary>
    /// The program installs its resource manager before anything reads a string; tests that read
    /// strings (directly or through Bridarix.Utils) start the same way, whatever runs first.
    /// </summary>
    internal static class ProgramStart
    {
        internal static void Resources()
        {
            RentaZo.Common.RentaZoResourceManager.InitForNonFixLangMode();
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
        }
    }
}
