// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>Settings the browser engine starts with.</summary>
    public class CefSettings
    {
        public string BrowserSubprocessPath { get; set; }
        public string CachePath { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }
}
