/*
 * Hosts WebView2 browsers that show document previews and keeps the active segment highlighted.
 * OnDocumentAttached must be called first to store the GUI context and data provider. Init, which
 * may succeed only once, then loads the segment-part location container and builds a browser for
 * the first preview file needed. Browsers are kept by file name in an LRUCache created with
 * capacity ten, and a browser removed from it is disposed. Browser creation and every script call
 * go through guiContext.SyncInvoke, and callers block until a new browser's navigation completes.
 * lastSegmentIndex and lastStructuralLabel hold the latest highlight request so it can be
 * reapplied when a page finishes loading.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using Bridarix.Utils.ExtensionMethods;
using Microsoft.Web.WebView2.Core;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    [NonLocalized]
    public class RentaZoPreviewControl : UserControl, IPreviewControl
    {
        #region UserControl events and associated methods
        /// <summary>
        /// The cache's ElementRemoved handler disposes the browser of each removed entry; the
        /// cancellation source lives as long as the control and is registered with the data
        /// provider on attach.
        /// </summary>
        public RentaZoPreviewControl()
        {
            InitializeComponent();
            browserCache = new LRUCache<string, BrowserDescriptor>(MaxAllowedBrowserNum);
            cancellation = new CancellationTokenSource();
            browserCache.ElementRemoved += onBrowserCacheElementRemoved;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Detaches the same token that OnDocumentAttached registered and clears the
            // references; with isInitialized false, Update and UpdateHighlight then do nothing.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                guiContext = null;
                if (dataProvider != null)
                    dataProvider.DetachedCancellationToken(Cancellation.Token);
                dataProvider = null;
                isInitialized = false;
            }
            base.Dispose(disposing);
        }
        #endregion

        public UserControl Control
        {
            get { return this; }
        }

        public CancellationTokenSource Cancellation
        {
            get { return cancellation; }
        }

        /// <summary>
        /// Both arguments are required; the label replacement helper is rebuilt for the new
        /// provider, and the control's cancellation token is registered with that provider.
        /// </summary>
        public void OnDocumentAttached(IInternalPreviewGuiContext guiContext, DocumentPreviewDataProvider dataProvider)
        {
            if (guiContext == null)
                throw new ArgumentNullException("guiContext");

            if (dataProvider == null)
                throw new ArgumentNullException("dataProvider");

            this.guiContext = guiContext;
            this.dataProvider = dataProvider;
            this.dataProvider.AttachedCanellationToken(Cancellation.Token);
            this.labelReplacementHelper = new RentaZoLabelReplacementHelper(dataProvider);
        }

        /// <summary>
        /// Initializes the preview
        /// </summary>
        /// <param name="activeRow">The row at which the preview control has been opened</param>
        public void Init(TranslationRowForPreview activeRow)
        {
            // isInitialized is set only after setPreviewSource returns, so if it throws, for
            // example SegPartPreviewInvalidException, Init can be called again.
            if (this.isInitialized)
                throw new ApplicationException("Preview is already initialized.");

            this.setPreviewSource();
            this.isInitialized = true;
        }

        /// <summary>
        /// Pushes fresh replacement text for the given labels into browsers that are already loaded
        /// and reports success. Returns true when there is nothing to update. Labels whose preview
        /// is not cached are skipped rather than counted as failures. All replacements are computed
        /// on the calling thread before any UI work starts.
        /// </summary>
        public bool Update(IEnumerable<int> structuralLabels)
        {
            if (!this.isInitialized)
                return true;
            if (!hasValidContent())
                return true;

            Dictionary<int, string> replacements = new Dictionary<int, string>();
            foreach (int lab in structuralLabels)
                replacements[lab] = this.labelReplacementHelper.GetReplacementForStructuralLabel(lab);

            int failed = 0;
            int outstandingGroups = 0;

            Stopwatch watch = new Stopwatch();
            watch.Start();
            
            // Each group from SplitIntoLists(100) is sent in its own SyncInvoke. The counter is
            // decremented in finally, so it tells the polling loop below when each group's awaited
            // work has ended, including when that work throws.
            foreach (List<int> structuralLabelGroup in structuralLabels.SplitIntoLists(100))
            {
                Interlocked.Increment(ref outstandingGroups);
                guiContext.SyncInvoke( async () =>
                {
                    try
                    {
                        foreach (int lab in structuralLabelGroup)
                        {
                            BrowserDescriptor descriptor = getBrowserDescriptorFromCache(lab);
                            if (descriptor != null)
                            {
                                // failed only ever goes from 0 to 1, so a single failing label
                                // makes the whole call return false.
                                bool ok = await descriptor.WebViewWrapper.SetSegpartTextAsync(lab, replacements[lab]);
                                if (!ok)
                                    Volatile.Write(ref failed, 1);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WriteError($"{nameof(RentaZoPreviewControl)}.{nameof(Update)} error: {ex}");
                        Volatile.Write(ref failed, 1);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref outstandingGroups);
                    }
                });
            }

            /* Don't wait too long */
            while (Volatile.Read(ref outstandingGroups) > 0)
            {
                // Polls every 50 ms and gives up after 2000 ms, returning false even though the
                // remaining groups may still finish later.
                if (watch.ElapsedMilliseconds > 2000)
                    return false;
                Thread.Sleep(50);
            }

            watch.Stop();

            return Volatile.Read(ref failed) == 0;
        }

        /// <summary>
        /// Does nothing before Init or when no valid preview content was loaded.
        /// </summary>
        public void UpdateHighlight(TranslationRowForPreview activeRow)
        {
            if (!this.isInitialized)
                return;
            if (!hasValidContent())
                return;

            this.highlightSegment(activeRow);
        }

        /// <summary>
        /// Blanks the displayed browser before removing and disposing it, then empties the cache.
        /// </summary>
        public void Cleanup()
        {
            if (displayedWebViewWrapper != null)
            {
                displayedWebViewWrapper.WebView2Browser.NavigateToString(string.Empty);
                this.Controls.Remove(displayedWebViewWrapper.WebView2Browser);
                displayedWebViewWrapper.Dispose();
            }
            browserCache.Clear();
        }

        /// <summary>
        /// Loads the preview files and the browsers displaying them
        /// </summary>
        private void setPreviewSource()
        {
            // A missing preview folder leaves the container null, which hasValidContent treats as
            // no content, so later updates silently do nothing; an existing folder with invalid
            // content throws instead.
            segPartLocationContainer = null;
            if (!Directory.Exists(dataProvider.PreviewFolderPath))
                return;
            segPartLocationContainer = SegPartPreviewLocationContainer.LoadContainer(dataProvider.PreviewFolderPath);
            if (!segPartLocationContainer.HasValidContent)
                throw new SegPartPreviewInvalidException();
            var segParts = segPartLocationContainer.SegmentPartsInPreview;
            //this foreach cannot be in Parallel, because updateBrowserCacheWithSegPart uses LRU cache
            //and cache removes oldest element if count is same 
            //(this count is usually 1 so no Parallel anyway)
            foreach (var lab in segParts)
            {
                if (cancellation.IsCancellationRequested)
                    return;

                updateBrowserCacheWithSegPart(lab);

                if (isPreviewLoaded(lab))
                {
                    highlightSegment(0, lab);
                    return;// we actually do not need to highlight segment, 
                           //we just need to post the label values
                           //(next time this will be called prest highlight will index from 0 anyway)
                }
            }
        }

        /// <summary>
        /// Creates and caches the browser for the file that holds the given label, unless that file
        /// is already cached, the label has no preview file, or cancellation was requested.
        /// Building happens under the cache lock, so two threads cannot create a browser for the
        /// same file at once. The wait for navigation happens after the lock is released.
        /// </summary>
        private void updateBrowserCacheWithSegPart(int firstLabIdx)
        {
            BrowserDescriptor bd = null;
            lock (browserCache)
            {
                if (isPreviewLoaded(firstLabIdx)) return;
                string fileName = segPartLocationContainer.GetPreviewFile(firstLabIdx);
                if (fileName == null) return;
                if (cancellation.IsCancellationRequested) return;
                bd = this.buildDescriptorTableForFile(fileName);
                if (bd != null)
                {
                    if (browserCache.ContainsKey(fileName))
                    {
                        browserCache.Remove(fileName);
                    }
                    browserCache.Add(fileName, bd);
                }
            }
            //Wait until the complete process of creating the browser and loading the CSS is complete
            //before returning
            bd.DocumentCompletedHandlerExecuted.WaitOne();
        }

        /// <summary>
        /// Reads and rewrites the preview file on the calling thread, then creates the browser on
        /// the UI thread. The DocumentCompleted handler is attached in getDescriptorTableForFile
        /// before SetBrowserText starts navigation, so the completion that
        /// updateBrowserCacheWithSegPart waits for cannot be missed.
        /// </summary>
        private BrowserDescriptor buildDescriptorTableForFile(String fileName)
        {
            var prepareResult = PreviewFileHelper.PrepareAndReadPreviewFile(fileName, dataProvider);

            WebView2Wrapper wb = null;
            BrowserDescriptor bd = null;

            this.guiContext.SyncInvoke(
                delegate
                {
                    wb = WebView2Wrapper.GetWebView2Wrapper(fileName);
                    wb.WebView2Browser.Dock = DockStyle.Fill;
                    // Navigation is enabled only when the file both allowed and contained external
                    // content, and then only until DelayBeforeDisablingNavigation, 5000 ms, has
                    // passed.
                    wb.AllowNavigation = prepareResult.AllowExternalContentLoad;
                    wb.WebView2Browser.WebMessageReceived += webView_WebMessageReceived;
                    bd = this.getDescriptorTableForFile(wb, fileName);
                    wb.SetBrowserText(prepareResult.PreviewHtml);
                    if (prepareResult.AllowExternalContentLoad)
                        disableNavigationAfterDelay(wb);
                });
            return bd;
        }

        /// <summary>
        /// Started without being awaited; after the delay it turns navigation off, and any
        /// exception raised by the wrapper is swallowed.
        /// </summary>
        async Task disableNavigationAfterDelay(WebView2Wrapper wb)
        {
            await Task.Delay(DelayBeforeDisablingNavigation);
            try
            {
                wb.AllowNavigation = false;
            }
            catch (System.Exception)
            {
            }
        }

        private BrowserDescriptor getDescriptorTableForFile( WebView2Wrapper webViewWrapper, string origFileNameForDescriptor)
        {
            BrowserDescriptor descriptor = new BrowserDescriptor(origFileNameForDescriptor, webViewWrapper);
            descriptor.DocumentCompleted += browserDocumentCompleted;
            return descriptor;
        }

        /// <summary>
        /// Runs on each navigation completion. It reapplies the most recent highlight request,
        /// which may have arrived before the page loaded, then releases the thread waiting in
        /// updateBrowserCacheWithSegPart; the AutoResetEvent lets only one waiter through per Set.
        /// </summary>
        private void browserDocumentCompleted( BrowserDescriptor bd)
        {
            // highlight the last segment after CSS has been loaded
            this.updateSegmentHighlight(this.lastSegmentIndex, this.lastStructuralLabel);
            bd.DocumentCompletedHandlerExecuted.Set();
        }

        /// <summary>
        /// Returns null when the label has no preview file or when that file's browser is not in
        /// the cache.
        /// </summary>
        private BrowserDescriptor getBrowserDescriptorFromCache(int segpartIdx)
        {
            if (this.isPreviewLoaded(segpartIdx))
                return this.browserCache[segPartLocationContainer.GetPreviewFile(segpartIdx)];
            return null;
        }

        private void highlightSegment(TranslationRowForPreview activeRow)
        {
            highlightSegment(activeRow.SegmentIndex, activeRow.StructuralLabels[0]);
        }

        /// <summary>
        /// Makes sure the browser for the label's file is loaded, which may block until its
        /// navigation completes, then applies the highlight; labels without a preview file are
        /// ignored.
        /// </summary>
        private void highlightSegment(int segmentIndex, int structuralLabel)
        {
            if (segPartLocationContainer == null)
                return;
            string segPartFileName = segPartLocationContainer.GetPreviewFile(structuralLabel);
            if (segPartFileName == null)
                return;

            this.updateBrowserCacheWithSegPart(structuralLabel);
            this.updateSegmentHighlight(segmentIndex, structuralLabel);
        }

        private void updateSegmentHighlight(int segmentIndex, int structuralLabel)
        {
            // The request is recorded before any early return, so browserDocumentCompleted can
            // apply it once the page is ready.
            int previouslyHighlightedSegmentId = lastSegmentIndex;
            lastSegmentIndex = segmentIndex;
            lastStructuralLabel = structuralLabel;
            
            if (cancellation.IsCancellationRequested) return;
            if (!this.isPreviewLoaded(structuralLabel))
                return;

            if (cancellation.IsCancellationRequested) return;
            WebView2Wrapper wb = browserCache[segPartLocationContainer.GetPreviewFile(structuralLabel)].WebViewWrapper;

            // A negative label skips scrolling and highlighting but still brings the browser to
            // the front.
            if (structuralLabel >= 0)
            {
                // The tag definition decides whether the label is scrolled to the top or the
                // segment is centred.
                if (this.dataProvider.TagDefinition.AlignHighLightToTheTop)
                {
                    guiContext.SyncInvoke(() => { wb.ScrollIntoViewAsync(structuralLabel); });
                }
                else
                {
                    guiContext.SyncInvoke(() => { wb.ScrollIntoViewAlignToCenterAsync(structuralLabel, segmentIndex); });
                }

                // The new highlight is added before the previous one is removed; each script call
                // is started inside SyncInvoke and not awaited here.
                guiContext.SyncInvoke(() => { wb.AddHighlightAsync(segmentIndex); });

                // Because lastSegmentIndex starts at 0, the first highlight of segment 5 also asks
                // the page to remove a highlight for segment 0.
                if (segmentIndex != previouslyHighlightedSegmentId)
                {
                    guiContext.SyncInvoke(() =>
                    {
                        wb.RemoveHighlightAsync(previouslyHighlightedSegmentId);
                    });
                }
            }

            if (cancellation.IsCancellationRequested) return;

            guiContext.SyncInvoke(() => { displayBrowser(wb); });
        }

        /// <summary>
        /// Shows only browsers whose first navigation has completed. A disposed wrapper clears the
        /// whole cache instead of being shown. Layout is suspended while the old browser control is
        /// swapped for the new one.
        /// </summary>
        private void displayBrowser(WebView2Wrapper webViewWrapper)
        {
            if (webViewWrapper == null || !webViewWrapper.FirstNavigationCompleted)
                return;

            if (this.displayedWebViewWrapper == webViewWrapper) return;
            if (webViewWrapper.IsDisposed)
            {
                if (this.browserCache != null)
                {
                    this.browserCache.Clear();
                }
                return;
            }

            SuspendLayout();

            if (this.displayedWebViewWrapper != null && this.displayedWebViewWrapper.FirstNavigationCompleted)
                this.Controls.Remove( this.displayedWebViewWrapper.WebView2Browser);
            this.Controls.Add(webViewWrapper.WebView2Browser);
            webViewWrapper.WebView2Browser.Dock = DockStyle.Fill;

            this.ResumeLayout(true);
            this.displayedWebViewWrapper = webViewWrapper;
        }

        #region private helpers 

        private const int MaxAllowedBrowserNum = 10;
        private const int DelayBeforeDisablingNavigation = 5000;

        /// <summary>
        /// True only when the label maps to a preview file and that file name is a cache key;
        /// expects segPartLocationContainer to be non-null.
        /// </summary>
        private bool isPreviewLoaded(int segpart)
        {
            bool loaded = false;
            if (this.segPartLocationContainer.GetPreviewFile(segpart) == null)
            {
                loaded = false;
            }
            else
            {
                loaded = this.browserCache.ContainsKey(this.segPartLocationContainer.GetPreviewFile(segpart));
            }
            return loaded;
        }

        private bool hasValidContent()
        {
            return this.segPartLocationContainer != null && this.segPartLocationContainer.HasValidContent;
        }
        /// <summary>
        /// Registered with the data provider; once cancelled, loading and highlighting stop at
        /// their next check.
        /// </summary>
        private CancellationTokenSource cancellation;
        private LRUCache<string, BrowserDescriptor> browserCache;
        private WebView2Wrapper displayedWebViewWrapper;
        private SegPartPreviewLocationContainer segPartLocationContainer;
        private RentaZoLabelReplacementHelper labelReplacementHelper;
        private DocumentPreviewDataProvider dataProvider;
        private IInternalPreviewGuiContext guiContext;
        private bool isInitialized;
        /// <summary>
        /// Most recent highlight request, reapplied whenever a page finishes loading; both values
        /// start at 0.
        /// </summary>
        private int lastSegmentIndex;
        private int lastStructuralLabel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the browser of each entry the cache reports as removed, unless it is already
        /// disposed.
        /// </summary>
        private void onBrowserCacheElementRemoved(KeyValuePair<string, BrowserDescriptor> element)
        {
            WebView2Wrapper wb = element.Value.WebViewWrapper;
            if (!wb.IsDisposed)
                wb.Dispose();
        }

        /// <summary>
        /// Handles messages posted by page script as JSON with a Key field, and only click is acted
        /// on. A click with SegId -1 is ignored, as is any click the GUI context does not accept as
        /// the active row. UpdateHighlight runs through Task.Run so that its possible wait in
        /// updateBrowserCacheWithSegPart does not block this handler.
        /// </summary>
        private void webView_WebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            var jsonObj = Newtonsoft.Json.JsonConvert.DeserializeObject<WebView2Wrapper.JsonObject>(e.WebMessageAsJson);
            string mqCommand = jsonObj.Key;

            switch (mqCommand)
            {
                case "click":
                    int segmentId = Convert.ToInt32(jsonObj.SegId);
                    if (segmentId != -1 && this.guiContext.SetPreviewRowActive(segmentId))
                    {
                        TranslationRowForPreview clickedRow = this.dataProvider.GetRowForPreview(segmentId);
                        Task.Run(() => this.UpdateHighlight(clickedRow));
                    }
                    break;
            }

        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RentaZoPreviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RentaZoPreviewControl";
            this.Size = new System.Drawing.Size(492, 216);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Pairs a file path with its browser and turns each NavigationCompleted of that browser
        /// into a DocumentCompleted event; DocumentCompletedHandlerExecuted starts unset and is
        /// signalled by browserDocumentCompleted.
        /// </summary>
        private class BrowserDescriptor
        {
            public event Action<BrowserDescriptor>? DocumentCompleted;
            public AutoResetEvent DocumentCompletedHandlerExecuted = new AutoResetEvent(false);
            private WebView2Wrapper webViewWrapper;
            private string filePath;

            internal WebView2Wrapper WebViewWrapper
            {
                get { return webViewWrapper; }
            }

            internal string FilePath
            {
                get { return filePath; }
            }

            public BrowserDescriptor()
            {
            }

            internal BrowserDescriptor(string filePath, WebView2Wrapper browser)
            {
                this.filePath = filePath;
                this.webViewWrapper = browser;
                webViewWrapper.WebView2Browser.NavigationCompleted += WebView2Browser_NavigationCompleted;
            }

            private void WebView2Browser_NavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
            {
                DocumentCompleted?.Invoke(this);
            }

        }
    }
#endregion
}
