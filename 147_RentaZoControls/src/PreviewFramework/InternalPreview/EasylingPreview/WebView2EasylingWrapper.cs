using System;
using System.Linq;
using System.Threading.Tasks;
using Bridarix.Utils;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace RentaZo.Controls.PreviewFramework.InternalPreview.EasylingPreview
{
    /// <summary>
    /// The WebView2 browser of the Easyling preview (its slim view page, the authorization page and the connection
    /// problem page): navigates to an address or shows an HTML text, exposes a host object to the page's scripts and
    /// calls the page's script functions. What is asked before the browser core is ready is done once it is.
    /// (In no part of the first commit: written from its callers, EasylingPreviewControl, EasylingPageManager and
    /// EasylingTokenManager; it is made like WebView2Wrapper, the RentaZo preview's browser.)
    /// </summary>
    public class WebView2EasylingWrapper : IDisposable
    {
        private string pendingNavigation;
        private bool pendingIsHtml;
        private object pendingHostObject;
        private bool isDisposed;

        public WebView2EasylingWrapper()
        {
            WebView2Browser = new WebView2();
            WebView2Browser.CoreWebView2InitializationCompleted += onCoreWebView2InitializationCompleted;
            initializeAsync();
        }

        public WebView2 WebView2Browser { get; }

        /// <summary>The name the host object is reachable by in the page (window.chrome.webview.hostObjects.name).</summary>
        public string ScriptingObjectName { get; private set; }

        private bool ready => !isDisposed && WebView2Browser.CoreWebView2 != null;

        private async void initializeAsync()
        {
            try
            {
                CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(null, TempPathHelper.GetTempFolder(), null);
                await WebView2Browser.EnsureCoreWebView2Async(environment);
            }
            catch (Exception e)
            {
                Log.WriteError($"{nameof(WebView2EasylingWrapper)} initialization error: {e}");
            }
        }

        private void onCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess || !ready)
            {
                Log.WriteError($"{nameof(WebView2EasylingWrapper)} initialization failed: {e.InitializationException}");
                return;
            }
            WebView2Browser.CoreWebView2.Settings.AreDevToolsEnabled = false;
            if (pendingHostObject != null)
            {
                WebView2Browser.CoreWebView2.AddHostObjectToScript(ScriptingObjectName, pendingHostObject);
                pendingHostObject = null;
            }
            if (pendingNavigation != null)
            {
                string navigation = pendingNavigation;
                pendingNavigation = null;
                Navigate(navigation, pendingIsHtml);
            }
        }

        /// <summary>Shows the page at the address, or (isHtml) the given HTML text.</summary>
        public void Navigate(string addressOrHtml, bool isHtml)
        {
            if (!ready)
            {
                pendingNavigation = addressOrHtml;
                pendingIsHtml = isHtml;
                return;
            }
            if (isHtml)
                WebView2Browser.CoreWebView2.NavigateToString(addressOrHtml);
            else
                WebView2Browser.CoreWebView2.Navigate(addressOrHtml);
        }

        public void AddHostObjectToScript(string name, object hostObject)
        {
            ScriptingObjectName = name;
            if (ready)
                WebView2Browser.CoreWebView2.AddHostObjectToScript(name, hostObject);
            else
                pendingHostObject = hostObject;
        }

        /// <summary>Calls the page's script function with the arguments (as JSON strings); gives its JSON result, null if not ready.</summary>
        public async Task<string> ExecuteScriptFunctionAsync(string functionName, params string[] arguments)
        {
            if (!ready)
                return null;
            string script = functionName + "(" + string.Join(",", arguments.Select(a => JsonConvert.SerializeObject(a))) + ")";
            return await WebView2Browser.CoreWebView2.ExecuteScriptAsync(script);
        }

        public void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;
            WebView2Browser.Dispose();
        }
    }
}
