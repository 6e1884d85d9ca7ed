/*
 * Hosts a WebView2 browser that shows preview HTML kept in one file and drives the page with
 * JavaScript. GetWebView2Wrapper builds the wrapper and starts initialization in the background.
 * The initialization handler locks down browser features, injects a click and key script, and
 * performs any navigation that SetBrowserText had to defer. After the first page loads,
 * NavigationStarting stops any navigation the wrapper did not start. The scroll, highlight and
 * text methods locate elements by their data-labidx (structural label) or data-sidx (segment
 * index) attributes, and they give up whenever the browser is not ready or has been disposed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text.Json;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;
using RentaZo.CoreStructures;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Bridarix.Utils;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public class WebView2Wrapper : IDisposable
    {
        /// <summary>
        /// Null until InitializeAsync has created the control, which happens after the environment
        /// has been created asynchronously.
        /// </summary>
        public WebView2 WebView2Browser;
        /// <summary>
        /// Set by the first NavigationCompleted, whether or not that navigation succeeded, and
        /// never reset.
        /// </summary>
        public bool FirstNavigationCompleted { get; private set; }
        private CoreWebView2Environment environment;
        /// <summary>
        /// When true, NavigationStarting never stops a navigation.
        /// </summary>
        public bool AllowNavigation;
        /// <summary>
        /// Set by SetBrowserText before the browser is ready; the initialization handler clears it
        /// and navigates once.
        /// </summary>
        public bool HasToNavigateAfterInitialized;
        /// <summary>
        /// Becomes true only after the page script is registered and the readiness check passes.
        /// </summary>
        private bool coreInitialized;
        /// <summary>
        /// Set just before the wrapper's own Navigate and consumed by the next NavigationStarting.
        /// The deferred navigation does not set it, because the guard stays inactive until
        /// FirstNavigationCompleted is true.
        /// </summary>
        private bool ownNavigationPending;
        /// <summary>
        /// Every script-running method checks this before it starts and again after each await,
        /// because the wrapper can be disposed while a script is pending.
        /// </summary>
        private bool initializedAndNotDisposed => !isDisposed &&
                                WebView2Browser != null &&
                                WebView2Browser.Source != null &&
                                WebView2Browser.CoreWebView2 != null;
        private bool isDisposed = false;
        public bool IsDisposed { get { return this.isDisposed; } }
        /// <summary>
        /// The single file that every SetBrowserText call overwrites and every navigation loads.
        /// </summary>
        private string prevHtmlFilePath;
        private const string prevHtmlFileName = "prevDoc.html";

        /// <summary>
        /// InitializeAsync returns at its first await, so the wrapper comes back before the browser
        /// exists. The catch only sees failures from the constructor and the synchronous start of
        /// initialization.
        /// </summary>
        public static WebView2Wrapper GetWebView2Wrapper(string prevFilePath)
        {
            try
            {
                var wv2 = new WebView2Wrapper(prevFilePath);
                wv2.InitializeAsync();
                return wv2;
            }
            catch (Exception e)
            {
                Log.WriteError($"{nameof(WebView2Wrapper)}.ctor error {e}");
                throw;
            }

        }

        private WebView2Wrapper(string prevFilePath)
        {
            // The HTML file sits beside prevFilePath; for example, C:\docs\a.xlf gives
            // C:\docs\prevDoc.html. A path with no directory part, such as a root, makes
            // GetDirectoryName return null, and Path.Combine then throws.
            this.prevHtmlFilePath = System.IO.Path.Combine(Path.GetDirectoryName(prevFilePath), prevHtmlFileName);
        }
        /// <summary>
        /// Its fields match the object that the click script posts, Key and SegId.
        /// </summary>
        public struct JsonObject
        {
            public string Key;
            public string SegId;
        }


        /// <summary>
        /// Async void: an exception here cannot reach GetWebView2Wrapper's catch, which
        /// only sees failures before the first await, so it is logged here.
        /// </summary>
        async private void InitializeAsync()
        {
            try
            {
                // Uses the default browser executable folder, a temporary folder for user data and
                // no options.
                this.environment = await CoreWebView2Environment.CreateAsync(null, TempPathHelper.GetTempFolder(), null);
                this.WebView2Browser = new WebView2();

                // The handlers are attached before EnsureCoreWebView2Async, so the
                // initialization-completed event cannot be missed.
                this.WebView2Browser.CoreWebView2InitializationCompleted += Browser_CoreWebView2InitializationCompletedAsync;
                this.WebView2Browser.NavigationCompleted += WebView_NavigationCompleted;
                this.WebView2Browser.NavigationStarting += WebView_NavigationStarting;
                this.WebView2Browser.AllowExternalDrop = false;

                await WebView2Browser.EnsureCoreWebView2Async(this.environment);
            }
            catch (Exception e)
            {
                Log.WriteError($"{nameof(WebView2Wrapper)}.{nameof(this.InitializeAsync)} error: {e}");
            }
        }


        private async void Browser_CoreWebView2InitializationCompletedAsync(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            Log.WriteVerbose($"WebView2Wrapper.WebView initialization completed with success: {e.IsSuccess}");

            // On failure only a log entry is written and the rest is skipped.
            if (!e.IsSuccess)
            {
                Log.WriteError($"WebView2Wrapper.WebView initialization exception: {e.InitializationException}");
                return;
            }

            this.WebView2Browser.CoreWebView2.Settings.AreDevToolsEnabled = false;
            this.WebView2Browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            // F5 is swallowed on the host control; the page script handles a Ctrl key combination
            // separately.
            WebView2Browser.KeyDown += new KeyEventHandler(KeyDown);

            this.WebView2Browser.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;

            // Clicking an element that carries data-sidx, or any ancestor within 25 levels that
            // carries it, posts { Key: 'click', SegId } to the host. The walk stops at BODY, HTML
            // or the document.
            var strScript = @"document.addEventListener('click', function (event)
{
        
        let target = event.target;

        if(target.hasAttribute('data-sidx'))
        {
            let jsonObject = {
                Key: 'click',
                SegId: target.getAttribute('data-sidx'),
            };

            window.chrome.webview.postMessage(jsonObject);
        }
        else{ 
            let el = event.target;
             let MaxDepth = 25;
             let i = 0;

            while (el.parentNode) {
                el = el.parentNode;
                i++;
                
                if (i>MaxDepth) break;
                if (el.nodeName === 'BODY' || el.nodeName === 'HTML' || el.nodeName === '#document') break;
               
               
                if(el.hasAttribute('data-sidx')){
                    let jsonObject = {
                        Key: 'click',
                        SegId: el.getAttribute('data-sidx'),
                    };

                    window.chrome.webview.postMessage(jsonObject);
                    break;
                }
            }    
        }
    });
             
    window.addEventListener('keydown',function(e){
        e = e || window.event;
        var key = e.which || e.keyCode;
        var ctrl = e.ctrlKey ? e.ctrlKey : ((key === 17) ? true : false);

        if (key == 82 && ctrl ) {
        e.preventDefault();
        }
    },false);";

            // The script is registered before any navigation, so it runs on the first preview page
            // and on every later one.
            await this.WebView2Browser.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(strScript);

            // If this check fails, coreInitialized stays false, so later SetBrowserText calls keep
            // deferring until a navigation completes.
            if (!this.initializedAndNotDisposed) return;
            this.coreInitialized = true;

            // Because the file is overwritten each time, several SetBrowserText calls made before
            // initialization collapse into one navigation that shows the latest text.
            if (this.HasToNavigateAfterInitialized)
            {
                this.HasToNavigateAfterInitialized = false;
                this.WebView2Browser.CoreWebView2.Navigate(this.prevHtmlFilePath);
            }
        }

        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                e.Handled = true;
            }
        }

        public void SetBrowserText(string text)
        {
            // The file is written before the readiness check, so a deferred navigation still loads
            // the newest content.
            System.IO.File.WriteAllText(this.prevHtmlFilePath, text, new UTF8Encoding(true)); // UTF8 with BOM inserted
            
            // Until initialisation has finished the browser is not ready, so navigation is
            // deferred to it.
            if (!this.FirstNavigationCompleted && !this.coreInitialized)
            {
                this.HasToNavigateAfterInitialized = true;
                return;
            }

            // When the browser is not ready here, the text is saved to the file but not shown.
            if (this.initializedAndNotDisposed)
            {
                this.ownNavigationPending = true;
                this.WebView2Browser.CoreWebView2.Navigate(this.prevHtmlFilePath);
            }
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // After the first page has loaded, any navigation other than the wrapper's own, such as
            // a clicked link, is stopped unless AllowNavigation is set.
            var isOwnNavigation = this.ownNavigationPending;
            // The flag is cleared on every start, so it exempts only the navigation that comes
            // straight after the wrapper's own Navigate.
            this.ownNavigationPending = false;
            if (!this.AllowNavigation && !isOwnNavigation && this.FirstNavigationCompleted && this.initializedAndNotDisposed) this.WebView2Browser.CoreWebView2.Stop();
        }

        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            this.FirstNavigationCompleted = true;
        }


        public async void ScrollIntoViewAsync(int structuralLabel)
        {
            if (!this.initializedAndNotDisposed) return;
            // scrollIntoView(true) aligns the element's top with the top of the viewport.
            var str_script = $"document.querySelector('[data-labidx=\"{structuralLabel}\"]').scrollIntoView(true)";
            await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_script);
        }


        /// <summary>
        /// Measures the window, the segment's parts and the document, scrolls the label to the top,
        /// then scrolls back up to center the segment. Example: window 800, one part of height 100
        /// at top 2000, document 5000. The bottom threshold is 4200, so the else branch scrolls by
        /// -(800-100)/2 = -350, leaving 350px above and below the segment.
        /// </summary>
        public async void ScrollIntoViewAlignToCenterAsync(int structuralLabel, int segmentIndex)
        {
            if (!this.initializedAndNotDisposed) return;

            //get windows height
            var str_script = "window.innerHeight";
            var result = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_script);
            var strHeight = result;
            // The script result is JSON, so a number parses directly; a failed parse leaves the
            // value at 0.
            Int32.TryParse(strHeight, out var windowHeight);
            if (!this.initializedAndNotDisposed) return;


            //get selected element children count
            var str_scriptChildCount = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`).length";
            var resultSelectedPartsCount = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_scriptChildCount);
            var strSelectedPartsCount = resultSelectedPartsCount;
            Int32.TryParse(strSelectedPartsCount, out var selectedPartsCount);
            if (!this.initializedAndNotDisposed) return;


            //get selected element top coordinate
            var str_scriptSelectedTopOf = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`)[0].offsetTop";
            var resultTopOfFirst = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_scriptSelectedTopOf);
            var strtopOfFirst = resultTopOfFirst;
            Int32.TryParse(strtopOfFirst, out var topOfFirst);
            if (!this.initializedAndNotDisposed) return;


            //get first element height
            var str_scriptHeight = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`)[0].offsetHeight";
            var resultHeight = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_scriptHeight);
            var strheightOfFirst = resultHeight;
            Int32.TryParse(strheightOfFirst, out var heightOfFirst);

            var selectionHeight = 0;
            if (!this.initializedAndNotDisposed) return;

            // With several parts, the selection runs from the top of the first part to the bottom
            // of the last part.
            if (selectedPartsCount > 1)
            {
                var lastElPosition = selectedPartsCount - 1;

                //get BottomOfLastElement
                var str_lastElTop = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`)[{lastElPosition}].offsetTop";
                var resultLastElementTopOf = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_lastElTop);
                var strtopOfLastElement = resultLastElementTopOf;
                Int32.TryParse(strtopOfLastElement, out var topOfLastElement);
                if (!this.initializedAndNotDisposed) return;


                //get last element height
                var str_lastElHeight = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`)[{lastElPosition}].offsetHeight";
                var resultLastElHeight = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_lastElHeight);
                var strLastElHeight = resultLastElHeight;
                Int32.TryParse(strLastElHeight, out var lastElementHeight);

                // For example, a first part at top 1000 and a last part at top 1200 with height 40
                // give 240.
                selectionHeight = (topOfLastElement + lastElementHeight) - topOfFirst;
            }
            else
            {
                //get first element height
                var strSingleHeight = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`)[0].offsetHeight";
                var result2Height = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(strSingleHeight);
                var strResult2Height = result2Height;
                Int32.TryParse(strResult2Height, out var singlePartHeight);
                selectionHeight = singlePartHeight;
            }


            if (!this.initializedAndNotDisposed) return;

            //do initial scroll in attempt to scroll selection into view
            this.ScrollIntoViewAsync(structuralLabel);


            // Takes the largest of the body and document-element measures as the full scrollable
            // height.
            var str_height2 = "Math.max(document.body.scrollHeight, document.body.offsetHeight, document.documentElement.clientHeight, document.documentElement.scrollHeight, document.documentElement.offsetHeight)";
            var resultheight2 = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_height2);
            var strheight2 = resultheight2;
            Int32.TryParse(strheight2, out var height2);

            if (!this.initializedAndNotDisposed) return;

            // Centering happens only when the selection is shorter than the window; otherwise the
            // top-aligned scroll stays as it is.
            if (windowHeight - selectionHeight > 0)
            {               
                var docBotoomHeight = height2 - windowHeight;
                var alignToCenter = (height2 - (windowHeight / 2));               

                // The segment lies in the last screenful, where top alignment cannot happen.
                // Example: document 2500, window 800, top 2000, height 100. The threshold is 1700
                // and the center line is 2100, and 2000 < 2050, so the page scrolls by -100.
                if (topOfFirst > docBotoomHeight)
                {
                    if (topOfFirst < alignToCenter - (heightOfFirst / 2))
                    {
                        var str_bottom = $"window.scrollBy(0, -{(alignToCenter - topOfFirst)})";
                        await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_bottom);
                    }
                }
                else
                {
                    var str_scroll_toCenter = $"window.scrollBy(0, -{((windowHeight - selectionHeight) / 2)})";
                    await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_scroll_toCenter);
                }
            }           
        }

        public async void AddHighlightAsync(int segmentIndex)
        {
            if (!this.initializedAndNotDisposed) return;
            // SVG tspan elements are coloured through fill; all other elements get a red border.
            var str_script = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`)" + ".forEach(element => { if (element.nodeName !== \"tspan\") element.style.border = '1px solid red'; else element.style.fill = 'red'; })";
            await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_script);
        }

        public async void RemoveHighlightAsync(int segmentIndex)
        {
            if (!this.initializedAndNotDisposed) return;
            // Clears exactly the border or fill that AddHighlightAsync sets.
            var str_script = $"document.querySelectorAll(`[data-sidx=\"{segmentIndex}\"]`)" + ".forEach(element => { if (element.nodeName !== \"tspan\") element.style.border = null; else element.style.fill = null; })";
            await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_script);
        }

        public async Task<bool> SetSegpartTextAsync(int structuralLabelId, string newContent)
        {
            if (!this.initializedAndNotDisposed) return false;

            // A JSON string literal is also a valid JavaScript string literal, and null content
            // becomes the literal null.
            var escaped = JsonSerializer.Serialize(newContent); // For escaping string for javascript

            var str_script = $"document.querySelector('[data-labidx=\"{structuralLabelId}\"]').innerHTML = {escaped}";
            var scriptResult = await this.WebView2Browser.CoreWebView2.ExecuteScriptAsync(str_script);

            // The assignment's value comes back as JSON, so null content yields "null" and false.
            return (scriptResult != "null");
        }

        /// <summary>
        /// Setting the flag first makes pending async continuations fail the readiness check and
        /// stop. The environment is only released, not disposed.
        /// </summary>
        public void Dispose()
        {
            this.isDisposed = true;
            this.WebView2Browser?.Dispose();
            environment = null;
        }
    }
}
