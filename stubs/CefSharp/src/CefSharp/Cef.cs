// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
namespace CefSharp
{
    /// <summary>Start-up of the browser engine. There is no engine here, so starting only records that it was started.</summary>
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static void EnableHighDPISupport()
        {
        }

        public static void Initialize(CefSettings settings, bool performDependencyCheck = true, bool shutdownOnProcessExit = true)
        {
            IsInitialized = true;
        }
    }
}
