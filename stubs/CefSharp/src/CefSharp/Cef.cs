// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>Start-up of the browser engine. There is no engine here, so there is nothing to start.</summary>
    public static class Cef
    {
        public static void EnableHighDPISupport()
        {
        }

        public static void Initialize(CefSettings settings, bool performDependencyCheck, bool shutdownOnProcessExit)
        {
        }
    }
}
