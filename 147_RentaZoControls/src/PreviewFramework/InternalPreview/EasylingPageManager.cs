/*
 * Embeds a WebView2 browser that loads a remote slim-view page for one project, language and page
 * address, and talks to that page's EL script object through JSON messages. Navigation completion
 * installs the access token and routes EL.messageReceived back into MessageReceived on this
 * object. The page then sends slimViewLoaded, answered with vendorReady, and slimViewReady, which
 * records the translation-unit keys found on the page. The constructor blocks until that point or
 * until navigation fails. Afterwards, callers push target texts and highlights, and highlight
 * changes from the page are raised as OnTranslationUnitClicked.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Controls.PreviewFramework.InternalPreview.EasylingPreview;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace RentaZo.Controls.PreviewFramework.InternalPreview {

    [ComVisible(true)]
    public class EasylingPageManager {
        public delegate void TranslationUnitClickedDelegate(ELTransUnitId easylingId);
        public event TranslationUnitClickedDelegate OnTranslationUnitClicked;

        private readonly IInternalPreviewGuiContext guiContext;

        private readonly string projectCode;
        private readonly string targetLanguage;
        private readonly string pageUrl;
        private readonly EasylingToken accessToken;

        private readonly string viewId;
        private readonly ManualResetEvent slimViewReady;
        private bool noConnection;
        private WebView2EasylingWrapper browser;
        private HashSet<ELTransUnitId> existingEasylingIds;

        /// <summary>
        /// Only rejects construction; every usable instance needs the arguments of the other
        /// constructor.
        /// </summary>
        public EasylingPageManager() {
            throw new InvalidOperationException();
        }

        public EasylingPageManager(IInternalPreviewGuiContext guiContext, string projectCode, string targetLanguage, string pageUrl, EasylingToken accessToken) {
            this.guiContext = guiContext;
            this.projectCode = projectCode;
            this.targetLanguage = targetLanguage;
            this.pageUrl = pageUrl;
            this.accessToken = accessToken;
            // A fresh GUID goes into the page address and every outgoing message, tying the
            // exchange to this one view.
            this.viewId = Guid.NewGuid().ToString();
            this.slimViewReady = new ManualResetEvent(false);
            // The browser is created and navigated on the GUI thread, while the calling thread
            // continues to the wait below.
            guiContext.SyncInvoke(delegate {
                browser = new WebView2EasylingWrapper();
                browser.WebView2Browser.Dock = DockStyle.Fill;
                browser.AddHostObjectToScript("ObjectForScripting", this);
                browser.WebView2Browser.NavigationCompleted += onWebBrowserDocumentCompleted;
                
                browser.Navigate(string.Format("{0}/{1}?targetLanguage={2}&url={3}&viewId={4}&o=1", ConfigurationManager.AppSettings["Easyling.SlimViewBaseUrl"].TrimEnd('/'), 
                    projectCode, targetLanguage, HttpUtility.UrlEncode(pageUrl), viewId), false);
            });
            // Released either by a failed navigation or by onSlimViewReady, so after a successful
            // return existingEasylingIds is always filled.
            slimViewReady.WaitOne();
            if (noConnection) {
                throw new EasylingConnectionException("The initialization of the EasylingPageManager has failed.");
            }
        }

        public WebView2 GetWebBrowserControl() {
            return browser.WebView2Browser;
        }

        public void Cleanup() {
            browser.Dispose();
        }

        /// <summary>
        /// Public members are reachable from page script because the whole object is added as a
        /// host object.
        /// </summary>
        public void Notify(string str) {
            Console.WriteLine(str);
        }

        /// <summary>
        /// Called from the page through the function installed after navigation. Commands other
        /// than the three handled here are ignored, and viewChanged is dropped when nothing
        /// subscribes to the event.
        /// </summary>
        public void MessageReceived(string message, string targetOrigin) {
            Dictionary<string, dynamic> json = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(message);
            if (json["command"] == "slimViewLoaded") {
                onSlimViewLoaded();
                return;
            }

            if (json["command"] == "slimViewReady") {
                onSlimViewReady(json);
                return;
            }

            if (json["command"] == "viewChanged" && OnTranslationUnitClicked != null) {
                OnTranslationUnitClicked(new ELTransUnitId(json["parameters"]["highlightedEntryId"]["uniqueKey"].ToString()));
            }
        }

        /// <summary>
        /// Only meaningful after construction has returned, since the key set is filled during the
        /// constructor's wait.
        /// </summary>
        public void UpdateContent(Dictionary<ELTransUnitId, string> content) {
            updateContent(content);
        }

        public void UpdateHighlight(ELTransUnitId easylingId) {
            updateHighlight(easylingId);
        }

        private void onWebBrowserDocumentCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e) {
            // A failed navigation or an error-page address means the service was unreachable; the
            // flag releases the constructor wait so it can throw.
            if (!e.IsSuccess || browser.WebView2Browser.Source.AbsoluteUri.StartsWith("res://ieframe.dll")) {
                noConnection = true;
                slimViewReady.Set();
                return;
            }
            // Unhooking after the first success keeps later navigations from reinstalling the
            // token and the message hook.
            browser.WebView2Browser.NavigationCompleted -= onWebBrowserDocumentCompleted;
            runScript(string.Format("EL.setAccessToken('{0}')", accessToken.AccessToken));
            // Wires the page's outgoing messages to MessageReceived on the host object registered
            // under the wrapper's scripting name.
            runScript("EL.messageReceived = function(message, targetOrigin) { (window.chrome.webview.hostObjects." + browser.ScriptingObjectName + ").MessageReceived(message, targetOrigin); }");
        }


        /// <summary>
        /// Answers the page's load notice so that it proceeds to send slimViewReady.
        /// </summary>
        private void onSlimViewLoaded() {
            Dictionary<string, dynamic> result = new Dictionary<string, dynamic>();
            result["command"] = "vendorReady";
            result["messageId"] = Guid.NewGuid();
            result["viewId"] = viewId;
            result["response"] = new Dictionary<string, dynamic>();
            runScript(string.Format("EL.sendMessage('{0}')", JsonConvert.SerializeObject(result)));
        }

        private void onSlimViewReady(Dictionary<string, dynamic> result) {
            existingEasylingIds = new HashSet<ELTransUnitId>();
            // Each key the page reports is wrapped as an ELTransUnitId, and updates and highlights
            // are later checked against this set.
            foreach (string keyAsString in result["parameters"]["tmKeysFoundOnPage"] as Newtonsoft.Json.Linq.JArray) {
                existingEasylingIds.Add(new ELTransUnitId(keyAsString.ToString()));
            }
            slimViewReady.Set();
        }

        private void updateContent(Dictionary<ELTransUnitId, string> content) {

            // Entries whose key matches no key found on the page are dropped. The query is lazy
            // and runs only when the message is serialized below.
            var filteredItems = content.Where(tu => existingEasylingIds.Any(id => tu.Key.RawIdMatches(id))).Select(tu => new Dictionary<string, dynamic> {
                { "key", tu.Key.ToString() },
                { "target", tu.Value },
                { "propagate", false }
            });

            Dictionary<string, dynamic> message = new Dictionary<string, dynamic>();
            message["command"] = "submitTargets";
            message["messageId"] = Guid.NewGuid();
            message["viewId"] = viewId;
            message["parameters"] = new Dictionary<string, dynamic> {
                { "updates", filteredItems },
                { "save", false }
            };

            // Backslashes are doubled first and quotes escaped second, so the JSON survives inside
            // the single-quoted script literal; a target of it's becomes it\'s without the added
            // backslash itself being doubled.
            runScript(string.Format("EL.sendMessage('{0}')", JsonConvert.SerializeObject(message).Replace("\\", "\\\\").Replace("'", "\\'")));

        }

        private void updateHighlight(ELTransUnitId easylingId) {
            // A key absent from the page is ignored, so no view command is sent for it.
            if (!existingEasylingIds.Any(id => easylingId.RawIdMatches(id))) {
                return;
            }
            Dictionary<string, dynamic> result = new Dictionary<string, dynamic>();
            result["command"] = "view";
            result["messageId"] = Guid.NewGuid();
            result["viewId"] = viewId;
            result["parameters"] = new Dictionary<string, dynamic> {
                { "highlightedEntry", easylingId.ToString() }
            };
            runScript(string.Format("EL.sendMessage('{0}')", JsonConvert.SerializeObject(result)));
        }

        private void runScript(string script) {
            // Each script is passed to eval through the wrapper on the GUI thread.
            guiContext.SyncInvoke(async () => await browser.ExecuteScriptFunctionAsync("eval", script));
        }


    }
}
