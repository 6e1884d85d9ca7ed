/*
 * Shows a live web preview of translated pages for the active translation row, with one page
 * manager per page URL held in a size-limited cache. OnDocumentAttached must run before Init,
 * because Init and every later call read the preview descriptor, label helper and GUI context it
 * sets. Init shows the page when an access token is available, otherwise starts a sign-in in an
 * embedded browser or shows a connection-problem page. Update groups changed translation units by
 * page and pushes their text to cached managers, and UpdateHighlight switches the shown page and
 * highlights the active unit. Sign-in results arrive through the token manager's
 * AuthorizationFinished event, and clicks inside a page are mapped back to a segment row.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.PreviewFramework.InternalPreview.EasylingPreview;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using RentaZo.Utils.Gui;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    /// <summary>
    /// Each view change (page, sign-in, or error) clears the child controls inside
    /// guiContext.SyncInvoke and docks a single browser to fill the control.
    /// </summary>
    [NonLocalized]
    public class EasylingPreviewControl : UserControl, IPreviewControl
    {


        /// <summary>
        /// Capacity given to pageManagerCache in the constructor; managers removed from the cache
        /// are unsubscribed and cleaned up by onPageManagerCacheElementRemoved.
        /// </summary>
        private const int MaxAllowedPageManagerNum = 10;
        /// <summary>
        /// Keyed by page URL, so each page has at most one manager and browser, created lazily by
        /// createPageManager.
        /// </summary>
        private LRUCache<string, EasylingPageManager> pageManagerCache;
        /// <summary>
        /// Stays null until a token is obtained, and while null, Update and UpdateHighlight do
        /// nothing; every manager created afterwards receives this same instance.
        /// </summary>
        private EasylingToken accessToken;
        /// <summary>
        /// URL of the page whose browser is currently shown; displayPage compares against it to
        /// avoid rebuilding the view for the same page.
        /// </summary>
        private string displayedPageUrl;

        //Easyling preview state:
        private ELPreviewDescriptor previewDescriptor;
        private EasylingLabelReplacementHelper labelReplacementHelper;
        private DocumentPreviewDataProvider dataProvider;
        private IInternalPreviewGuiContext guiContext;
        /// <summary>
        /// Set at the end of Init even when only a sign-in or error page was shown, so a second
        /// Init throws.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Created by displayAuthorizationPage and reused for the authorization and permission
        /// error pages; a non-null value also tells Dispose that AuthorizationFinished was
        /// subscribed.
        /// </summary>
        private WebView2EasylingWrapper authorizationBrowser;
        private WebView2EasylingWrapper connectionProblemBrowser;
        /// <summary>
        /// Id returned by StartAcquireAccessToken; the shared token manager raises
        /// AuthorizationFinished for every operation, and the handler acts only on this one.
        /// </summary>
        private Guid authorizationOperationId;
        /// <summary>
        /// Never cancelled in this class; Update checks it between labels and stops early when it
        /// is set.
        /// </summary>
        private readonly CancellationTokenSource cancellation;

        public System.Windows.Forms.UserControl Control => this;

        public CancellationTokenSource Cancellation => cancellation;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Wires pageManagerCache eviction to onPageManagerCacheElementRemoved so evicted managers
        /// release their click subscription.
        /// </summary>
        public EasylingPreviewControl()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();
            this.pageManagerCache = new LRUCache<string, EasylingPageManager>(EasylingPreviewControl.MaxAllowedPageManagerNum);
            this.cancellation = new CancellationTokenSource();
            this.pageManagerCache.ElementRemoved += new LRUCache<string, EasylingPageManager>.ElementRemovedHandler(this.onPageManagerCacheElementRemoved);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only a control that started a sign-in has subscribed; the check keeps Dispose from
                // creating the token manager, whose construction calls the service.
                if (this.authorizationBrowser != null)
                    EasylingTokenManager.Instance.AuthorizationFinished -= onTokenManagerAuthorizationFinished;
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Must precede Init: it builds the label helper and the preview descriptor from the data
        /// provider's preview folder path.
        /// </summary>
        public void OnDocumentAttached(IInternalPreviewGuiContext guiContext, DocumentPreviewDataProvider dataProvider)
        {
            if (guiContext == null)
            {
                throw new ArgumentNullException("guiContext");
            }
            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            this.guiContext = guiContext;
            this.dataProvider = dataProvider;
            this.labelReplacementHelper = new EasylingLabelReplacementHelper(dataProvider);
            this.previewDescriptor = new ELPreviewDescriptor(dataProvider.PreviewFolderPath);
        }

        /// <summary>
        /// Only the first structural label of the active row picks the unit; a null row or a first
        /// label below zero displays nothing but still completes initialization.
        /// </summary>
        public void Init(TranslationRowForPreview activeRow)
        {
            if (this.isInitialized)
            {
                throw new ApplicationException("Preview is already initialized.");
            }

            if (this.accessToken == null)
            {
                if (activeRow != null && activeRow.StructuralLabels[0] > -1)
                {
                    ELTransUnitDescriptorWithIdAndTargetLang currentTransUnit = this.previewDescriptor.GetEasylingTransUnitDescriptor(activeRow.StructuralLabels[0]);

                    try
                    {
                        // The out argument writes directly into the accessToken field, so a
                        // successful lookup enables Update and UpdateHighlight immediately.
                        if (EasylingTokenManager.Instance.TryGetAccessTokenForProject(currentTransUnit.ProjectId, out accessToken))
                        {
                            this.displayPage(currentTransUnit);
                        }
                        else
                        {
                            // No token yet: the sign-in page is shown and the token arrives later
                            // through onTokenManagerAuthorizationFinished.
                            this.displayAuthorizationPage(currentTransUnit.ProjectId);
                        }
                    }
                    catch (EasylingConnectionException)
                    {
                        // Raised by the token lookup or by loading the page; the control then
                        // shows the connection-problem page instead.
                        this.displayConnectionProblem();
                    }
                }
            }
            else
            {
                if (activeRow != null && activeRow.StructuralLabels[0] > -1)
                {
                    ELTransUnitDescriptorWithIdAndTargetLang currentTransUnit = this.previewDescriptor.GetEasylingTransUnitDescriptor(activeRow.StructuralLabels[0]);
                    this.displayPage(currentTransUnit);
                }
            }

            this.isInitialized = true;
        }

        /// <summary>
        /// Returns true on every path, including before initialization, without a token, and on
        /// cancellation. Example: labels 5 and 6 belong to one unit on cached page P, and label 9
        /// to a page Q with no manager. Label 5 adds the unit's text for P and marks 5 and 6
        /// handled, 6 is skipped, 9 is ignored, and P gets one UpdateContent call.
        /// </summary>
        public bool Update(IEnumerable<int> structuralLabels)
        {
            if (!this.isInitialized)
            {
                return true;
            }

            if (this.accessToken == null)
            {
                return true;
            }

            HashSet<int> handledSegments = new HashSet<int>();

            //Key: PageUrl; Value: Translation units
            Dictionary<string, Dictionary<ELTransUnitId, string>> buPageUrlToTransUnits
                = new Dictionary<string, Dictionary<ELTransUnitId, string>>();

            foreach (int structuralLabel in structuralLabels)
            {
                if (cancellation.IsCancellationRequested) return true;

                if (!handledSegments.Contains(structuralLabel))
                {
                    ELTransUnitDescriptorWithIdAndTargetLang elTransUnitDescriptor
                        = this.previewDescriptor.GetEasylingTransUnitDescriptor(structuralLabel);
                    // Labels without a descriptor are skipped and not marked handled.
                    if (elTransUnitDescriptor == null)
                        continue;
                    handledSegments.UnionWith(elTransUnitDescriptor.StructuralLabels);

                    // Only pages with a live manager are updated; an uncached page receives the
                    // full current text in createPageManager when it is next displayed.
                    if (this.pageManagerCache.ContainsKey(elTransUnitDescriptor.PageUrl))
                    {
                        if (!buPageUrlToTransUnits.ContainsKey(elTransUnitDescriptor.PageUrl))
                        {
                            buPageUrlToTransUnits.Add(elTransUnitDescriptor.PageUrl, new Dictionary<ELTransUnitId, string>());
                        }

                        // Each EasylingId is added once, because all labels of its unit are
                        // marked as handled above.
                        buPageUrlToTransUnits[elTransUnitDescriptor.PageUrl].Add(elTransUnitDescriptor.EasylingId, this.getTransUnitContent(elTransUnitDescriptor));
                    }
                }
            }

            // One UpdateContent call per page, carrying all of that page's changed units.
            foreach (var pageManagerUpdater in buPageUrlToTransUnits)
            {
                this.pageManagerCache[pageManagerUpdater.Key].UpdateContent(pageManagerUpdater.Value);
            }

            return true;
        }

        /// <summary>
        /// displayPage runs first so the unit's page is shown (and its manager created if neither
        /// shown nor cached) before the highlight is sent to that manager.
        /// </summary>
        public void UpdateHighlight(TranslationRowForPreview activeRow)
        {
            if (!this.isInitialized)
            {
                return;
            }

            if (this.accessToken == null)
            {
                return;
            }

            if (activeRow != null && activeRow.StructuralLabels[0] > -1)
            {
                ELTransUnitDescriptorWithIdAndTargetLang currentTransUnit = this.previewDescriptor.GetEasylingTransUnitDescriptor(activeRow.StructuralLabels[0]);
                this.displayPage(currentTransUnit);

                this.pageManagerCache[currentTransUnit.PageUrl].UpdateHighlight(currentTransUnit.EasylingId);
            }
        }

        /// <summary>
        /// Empties the manager cache; displayedPageUrl is left as it was.
        /// </summary>
        public void Cleanup()
        {
            this.pageManagerCache.Clear();
        }

        void displayPage(ELTransUnitDescriptorWithIdAndTargetLang currentTransUnit)
        {
            // Same page already shown: no manager lookup or control swap.
            if (displayedPageUrl == currentTransUnit.PageUrl) return;
            if (!this.pageManagerCache.ContainsKey(currentTransUnit.PageUrl))
            {
                this.createPageManager(currentTransUnit);
            }

            // SuspendLayout and ResumeLayout around the clear and add let the layout run once for
            // the new browser instead of once per change.
            guiContext.SyncInvoke((Action)(() =>
            {
                SuspendLayout();
                Controls.Clear();

                WebView2 newBrowser = this.pageManagerCache[currentTransUnit.PageUrl].GetWebBrowserControl();               
                Controls.Add(newBrowser);
                newBrowser.Dock = DockStyle.Fill;
                ResumeLayout(true);
            }));

            // Recorded after the swap, so later calls for the same URL return early.
            this.displayedPageUrl = currentTransUnit.PageUrl;
        }

        /// <summary>
        /// Each call makes a new wrapper and a new operation id, so results of older sign-in
        /// operations are ignored by the handler.
        /// </summary>
        private void displayAuthorizationPage(string projectId)
        {
            guiContext.SyncInvoke((Action)(() =>
            {
                SuspendLayout();
                this.authorizationBrowser = new WebView2EasylingWrapper();

                Controls.Clear();
                Controls.Add(authorizationBrowser.WebView2Browser);
                authorizationBrowser.WebView2Browser.Dock = DockStyle.Fill;

                ResumeLayout(true);
            }));

            // Removed again by the handler once its operation finishes, or in Dispose.
            EasylingTokenManager.Instance.AuthorizationFinished += onTokenManagerAuthorizationFinished;
            this.authorizationOperationId = EasylingTokenManager.Instance.StartAcquireAccessToken(guiContext, projectId, authorizationBrowser);
        }

        /// <summary>
        /// Three outcomes for the matching operation: an exception shows a connection or
        /// authorization error page, a token is stored and a highlight refresh is forced, and
        /// neither means no permission for the project.
        /// </summary>
        private void onTokenManagerAuthorizationFinished(Guid operationId, string projectId, EasylingToken accessToken, Exception exception)
        {
            if (this.authorizationOperationId == operationId)
            {
                // Unsubscribes on the first matching event; later events for this control need a
                // new displayAuthorizationPage call.
                EasylingTokenManager.Instance.AuthorizationFinished -= onTokenManagerAuthorizationFinished;
                if (exception != null)
                {
                    Log.WriteError(exception.Message);

                    if (exception is EasylingConnectionException)
                    {
                        displayConnectionProblem();
                    }
                    else
                    {
                        displayAuthorizationProblem();
                    }
                }
                else if (accessToken != null)
                {
                    // Clears the sign-in page before storing the token and asking the GUI context
                    // to refresh the highlight.
                    this.authorizationBrowser.Navigate("about:blank", false);
                    this.accessToken = accessToken;
                    this.guiContext.ForceUpdateHighlightInPreview();
                }
                else
                {
                    displayPermissionProblem(projectId);
                }
            }
        }

        /// <summary>
        /// Loads the embedded error template and fills {{0}} with the header, {{1}} with the
        /// message and {{2}} with nothing, then shows it in the sign-in browser.
        /// </summary>
        private void displayAuthorizationProblem()
        {
            string conjectureHeader = RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.AuthorizationProblem");
            string text = RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.AuthorizationProblemFriendly");

            string htmlTemplate = string.Empty;
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Controls.Resources.preview-error-template.html"))
            {
                using (StreamReader r = new StreamReader(s))
                {
                    htmlTemplate = r.ReadToEnd();
                }
            }

            // Resource strings are escaped because they are inserted into HTML.
            htmlTemplate = htmlTemplate.Replace("{{0}}", escapeXml(conjectureHeader));
            htmlTemplate = htmlTemplate.Replace("{{1}}", escapeXml(text));
            htmlTemplate = htmlTemplate.Replace("{{2}}", string.Empty);

            this.authorizationBrowser.Navigate(htmlTemplate, true);
        }

        private void displayPermissionProblem(string projectId)
        {
            string conjectureHeader = RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.NoPermission");
            string text = RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.NoPermissionFriendly");

            // The links are built already escaped, so the {{2}} placeholder below receives them
            // unchanged; their fragments are matched in authorizationBrowser_Navigating.
            string links = "<li><a href=\"#grantpermission\">" + escapeXml(RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.NoPermission.GrantPermission")) + "</a></li>\r\n";
            links += "<li><a href=\"#logout\">" + escapeXml(RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.NoPermission.Logout")) + "</a></li>\r\n";

            string htmlTemplate = string.Empty;
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Controls.Resources.preview-error-template.html"))
            {
                using (StreamReader r = new StreamReader(s))
                {
                    htmlTemplate = r.ReadToEnd();
                }
            }
            htmlTemplate = htmlTemplate.Replace("{{0}}", escapeXml(conjectureHeader));
            htmlTemplate = htmlTemplate.Replace("{{1}}", escapeXml(text));
            htmlTemplate = htmlTemplate.Replace("{{2}}", links);

            // The project id travels in Tag so authorizationBrowser_Navigating can restart sign-in
            // for the same project.
            this.authorizationBrowser.WebView2Browser.Tag = projectId;
            this.authorizationBrowser.Navigate(htmlTemplate, true);
            this.authorizationBrowser.WebView2Browser.NavigationStarting += authorizationBrowser_Navigating;
        }

        /// <summary>
        /// Unlike the sign-in error pages, this builds its own browser inside SyncInvoke, so it
        /// also works when no sign-in browser exists.
        /// </summary>
        private void displayConnectionProblem()
        {
            string conjectureHeader = RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.ConnectionProblem");
            string text = RentaZoResourceManager.Instance.GetString("TranslationControl.EasylingPreview.ConnectionProblemFriendly");

            string htmlTemplate = string.Empty;
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Controls.Resources.preview-error-template.html"))
            {
                using (StreamReader r = new StreamReader(s))
                {
                    htmlTemplate = r.ReadToEnd();
                }
            }

            htmlTemplate = htmlTemplate.Replace("{{0}}", escapeXml(conjectureHeader));
            htmlTemplate = htmlTemplate.Replace("{{1}}", escapeXml(text));
            htmlTemplate = htmlTemplate.Replace("{{2}}", string.Empty);

            guiContext.SyncInvoke((Action)(() =>
            {
                SuspendLayout();
                this.connectionProblemBrowser = new WebView2EasylingWrapper();
                this.connectionProblemBrowser.Navigate(htmlTemplate, true);

                Controls.Clear();
                Controls.Add(connectionProblemBrowser.WebView2Browser);
                connectionProblemBrowser.WebView2Browser.Dock = DockStyle.Fill;

                ResumeLayout(true);
            }));
        }

        /// <summary>
        /// The manager gets the current accessToken and the joined text of every unit on its page
        /// before it is cached, so a newly shown page starts with up-to-date content; adding it to
        /// the cache may evict another manager.
        /// </summary>
        private void createPageManager(ELTransUnitDescriptorWithIdAndTargetLang currentTransUnit)
        {
            if (!this.pageManagerCache.ContainsKey(currentTransUnit.PageUrl))
            {
                EasylingPageManager pageMgr = new EasylingPageManager(this.guiContext, currentTransUnit.ProjectId, currentTransUnit.TargetLanguage, currentTransUnit.PageUrl, accessToken);
                Dictionary<ELTransUnitId, string> easylingIdToTransUnitContent = new Dictionary<ELTransUnitId, string>();
                IEnumerable<ELTransUnitDescriptor> elTransUnitDescriptors
                    = this.previewDescriptor.GetEasylingTransUnitDescriptorsForPage(currentTransUnit.ProjectId, currentTransUnit.TargetLanguage, currentTransUnit.PageUrl);
                foreach (ELTransUnitDescriptor elTransUnitDescriptor in elTransUnitDescriptors)
                {
                    // Dictionary.Add throws ArgumentException if two descriptors for the page
                    // share an EasylingId.
                    easylingIdToTransUnitContent.Add(elTransUnitDescriptor.EasylingId, this.getTransUnitContent(elTransUnitDescriptor));
                }

                pageMgr.UpdateContent(easylingIdToTransUnitContent);
                pageMgr.OnTranslationUnitClicked += new EasylingPageManager.TranslationUnitClickedDelegate(this.onTranslationUnitClicked);
                this.pageManagerCache.Add(currentTransUnit.PageUrl, pageMgr);
            }
        }

        /// <summary>
        /// Concatenates replacements in label order; for example, labels [3, 4] replaced by "Hello
        /// " and "world" give "Hello world", and a unit with no labels gives an empty string.
        /// </summary>
        private string getTransUnitContent(ELTransUnitDescriptor transUnit)
        {
            StringBuilder contentBuilder = new StringBuilder();
            foreach (int structuralLabel in transUnit.StructuralLabels)
                contentBuilder.Append(this.labelReplacementHelper.GetReplacementForStructuralLabel(structuralLabel));
            return contentBuilder.ToString();
        }

        /// <summary>
        /// Escapes the five XML special characters; for example, Tom &amp; "Jerry" becomes Tom
        /// &amp;amp; &amp;quot;Jerry&amp;quot;. A null input throws NullReferenceException.
        /// </summary>
        private static string escapeXml(string str)
        {
            // & must be replaced first; otherwise the & in the entities added below would be
            // escaped again. For example, "<" becomes "&lt;", not "&amp;lt;".
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "&apos;");
            return str;
        }

        /// <summary>
        /// Runs when the cache drops a manager: the click handler is detached first so the released
        /// manager no longer calls back into this control.
        /// </summary>
        void onPageManagerCacheElementRemoved(KeyValuePair<string, EasylingPageManager> element)
        {
            element.Value.OnTranslationUnitClicked -= this.onTranslationUnitClicked;
            element.Value.Cleanup();
        }

        /// <summary>
        /// Maps a click in the page back to a row: the unit's first structural label gives segment
        /// indexes, and the first index is made the active preview row; nothing happens if any step
        /// finds nothing.
        /// </summary>
        void onTranslationUnitClicked(ELTransUnitId easylingId)
        {
            ELTransUnitDescriptorWithIdAndTargetLang descriptor = this.previewDescriptor.GetEasylingTransUnitDescriptor(easylingId, false);
            if (descriptor != null && descriptor.StructuralLabels.Count > 0 && descriptor.StructuralLabels[0] > -1)
            {
                var indices = this.dataProvider.GetSegmentIndexesForStructuralLabel(descriptor.StructuralLabels[0]);
                if (indices.Count > 0)
                {
                    this.guiContext.SetPreviewRowActive(indices[0]);
                }
            }
        }

        /// <summary>
        /// Navigation is not cancelled; the link fragments only trigger a new sign-in for the
        /// project stored in Tag. Logout first clears the browser cache for the given name so the
        /// new sign-in starts without stored session data.
        /// </summary>
        private void authorizationBrowser_Navigating(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            Uri url = new Uri(e.Uri);
            if (url.AbsoluteUri.EndsWith("#grantpermission"))
            {
                this.displayAuthorizationPage((sender as WebView2).Tag.ToString());
            }
            else if (url.AbsoluteUri.EndsWith("#logout"))
            {
                WebBrowserCacheHelper.ClearCache("easyling");
                this.displayAuthorizationPage((sender as WebView2).Tag.ToString());
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // 
            // EasylingPreviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EasylingPreviewControl";
            this.Size = new System.Drawing.Size(492, 216);
            this.ResumeLayout(false);

        }
        #endregion
    }


    /// <summary>
    /// Holds the access token, refresh token and expiry for one sign-in.
    /// </summary>
    public class EasylingToken
    {
        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public DateTime Expiry { get; private set; }

        public EasylingToken(string accessToken, string refreshToken, DateTime expiry)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            Expiry = expiry;
        }

        /// <summary>
        /// Replaces all three values in place, so every holder of this instance, including page
        /// managers given it in createPageManager, sees the new values.
        /// </summary>
        public void Refresh(string accessToken, string refreshToken, DateTime expiry)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            Expiry = expiry;
        }
    }
}
