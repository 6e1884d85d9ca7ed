/*
 * Routes preview synchronization between the translation GUI, the per-document preview managers
 * and the optional preview tools. A single instance is created by Init, and callers must reach it
 * through Instance after that. Each attached document is stored by GUID together with its preview
 * manager and GUI context. Incoming updates for that GUID are forwarded to the manager, and also
 * to the tools when they are enabled. Row selections that come back from a preview run inside a
 * BlockPreviewOperationScope on the current thread. While the GUI moves to the new row, any
 * UpdateSegmentRange or UpdateHighlight reaching the dispatcher on that thread is dropped.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Controls.PreviewFramework.ExternalPreview;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.PreviewFramework {
    /// <summary>
    /// Implements common synchronization code for controlling the new and the temporary preview implementation.
    /// </summary>
    public class PreviewDispatcher : IInternalPreviewGuiContext, IExternalPreviewGuiContext {
        private class OpenDocument {
            public readonly PreviewManager PreviewManager;
            public readonly IPreviewGuiContext GuiContext;
            public OpenDocument(PreviewManager previewManager, IPreviewGuiContext guiContext) {
                PreviewManager = previewManager;
                GuiContext = guiContext;
            }
        }

        private static PreviewDispatcher instance;
        /// <summary>
        /// Keyed by each document's DocumentGuid. An entry exists from OnDocumentAttached until
        /// OnDocumentClosed.
        /// </summary>
        private readonly Dictionary<Guid, OpenDocument> openDocuments;
        private readonly IWindowManagerForPreviewDispatcher windowManager;
        private readonly IPreviewToolManagerForDispatcher previewToolManager;
        private readonly IPreviewToolSettings previewToolSettings;
        /// <summary>
        /// Updated only by SetActiveDocument. The internal-preview callbacks use it to pick the
        /// document, because those callbacks carry no GUID.
        /// </summary>
        private Guid activeDocumentGuid;

        /// <summary>
        /// Creates a new instance. Must be called once on program startup.
        /// <param name="windowManager">its a reference to the translation window object in code, to register changing active document</param>
        /// </summary>
        private PreviewDispatcher(IWindowManagerForPreviewDispatcher windowManager, IPreviewToolManagerForDispatcher previewToolManager, IPreviewToolSettings previewToolSettings) {
            openDocuments = new Dictionary<Guid, OpenDocument>();
            this.windowManager = windowManager;
            this.previewToolManager = previewToolManager;
            // The instance hands itself to the tool manager as its GUI context during
            // construction, before previewToolSettings has been assigned.
            this.previewToolManager.RegisterGuiContext(this);
            this.previewToolSettings = previewToolSettings;
        }

        /// <summary>
        /// A second call throws, and the existing instance is kept.
        /// </summary>
        public static void Init(IWindowManagerForPreviewDispatcher windowManager, IPreviewToolManagerForDispatcher previewToolManager, IPreviewToolSettings previewToolSettings) {
            if (instance != null) {
                throw new Exception("PreviewDispatcher has already been initialized.");
            }
            instance = new PreviewDispatcher(windowManager, previewToolManager, previewToolSettings);
        }

        public static PreviewDispatcher Instance {
            get {
                if (instance == null) {
                    throw new Exception("PreviewDispatcher has not been initialized yet.");
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers the document as active for the purposes of synchronization.
        /// It is called from the translation window where a document gets focus (selection changed), can be after the 'WhatToAttach' changed from the 'slow' document to the document.
        /// </summary>
        /// <param name="documentGuid">The GUID of the active document.</param>
        public void SetActiveDocument(Guid documentGuid) {
            activeDocumentGuid = documentGuid;
        }

        #region Adatszinkronizációs hívások

        public void OnDocumentAttached(PreviewManager previewManager, IPreviewGuiContext guiContext, IPreviewDataSource previewDataSource) {
            // Dictionary.Add throws if the same document GUID is attached twice without being
            // closed in between. It throws before the wrapper is created and before any manager is
            // notified.
            openDocuments.Add(previewDataSource.DocumentGuid, new OpenDocument(previewManager, guiContext));

            // The preview manager and the tools both receive the same wrapper object.
            var newDataSource = new PreviewDataSourceWrapper(previewDataSource);
            previewManager.OnDocumentOpened(this, newDataSource);

            // PreviewToolsEnabled is read again on each call. Documents opened while the tools are
            // disabled are never passed to the tool manager here.
            if (previewToolSettings.PreviewToolsEnabled) {
                previewToolManager.OnDocumentOpened(newDataSource);
            }
        }

        public void UpdateSegmentRange(Guid documentGuid, int startIndex, int length, int activeRowIndex, bool loadPreviewEnvIfNotLoaded = true) {
            // Returns without doing anything while a BlockPreviewOperationScope is active on this
            // thread. Updates for GUIDs that are not open are also ignored.
            if (BlockPreviewOperationScope.Current != null) {
                return;
            }
            OpenDocument openDocument;
            if (openDocuments.TryGetValue(documentGuid, out openDocument)) {
                openDocument.PreviewManager.UpdateSegmentRange(startIndex, length, activeRowIndex, loadPreviewEnvIfNotLoaded);

                if (previewToolSettings.PreviewToolsEnabled) {
                    previewToolManager.UpdateContentInPreviewTools(documentGuid, startIndex, length);
                }
            }
        }

        public void UpdateHighlight(Guid documentGuid, int activeRowIndex) {
            if (BlockPreviewOperationScope.Current != null) {
                return;
            }
            OpenDocument openDocument;
            if (openDocuments.TryGetValue(documentGuid, out openDocument)) {
                openDocument.PreviewManager.UpdateHighlight(activeRowIndex);

                if (previewToolSettings.PreviewToolsEnabled) {
                    previewToolManager.ChangeHighlightInPreviewTools(documentGuid, activeRowIndex);
                }
            }
        }

        public void OnDocumentClosed(Guid documentGuid) {
            OpenDocument openDocument;
            if (openDocuments.TryGetValue(documentGuid, out openDocument)) {
                // The manager and the tools are told about the close before the entry is removed,
                // so a GUID that is not open is ignored silently.
                openDocument.PreviewManager.OnDocumentClosed();

                if (previewToolSettings.PreviewToolsEnabled) {
                    previewToolManager.OnDocumentClosed(documentGuid);
                }

                openDocuments.Remove(documentGuid);
            }
        }
        #endregion // Adatszinkronizációs hívások

        #region IInternalPreviewGuiContext implementation
        bool IInternalPreviewGuiContext.SetPreviewRowActive(int activeRowIndex) {
            // While this scope is open, updates that the GUI row change sends back through
            // UpdateSegmentRange or UpdateHighlight on this thread are dropped. The tools'
            // highlight is changed directly before the GUI is asked to move. Returns false if no
            // open document matches the active GUID.
            using (new BlockPreviewOperationScope()) {
                OpenDocument openDocument;
                if (openDocuments.TryGetValue(activeDocumentGuid, out openDocument)) {
                    if (previewToolSettings.PreviewToolsEnabled) {
                        previewToolManager.ChangeHighlightInPreviewTools(activeDocumentGuid, activeRowIndex);
                    }

                    return openDocument.GuiContext.SetPreviewRowActive(activeRowIndex);
                } else {
                    return false;
                }
            }
        }

        void IInternalPreviewGuiContext.ForceUpdateHighlightInPreview() {
            OpenDocument openDocument;
            if (openDocuments.TryGetValue(activeDocumentGuid, out openDocument)) {
                // Reads the row currently active in the GUI and pushes it to the preview manager
                // directly. This path does not check for a blocking scope.
                openDocument.PreviewManager.UpdateHighlight(openDocument.GuiContext.ActiveRowIndex);
            }
        }

        void IInternalPreviewGuiContext.SyncInvoke(Action action) {
            syncInvoke(action);
        }
        #endregion // IInternalPreviewGuiContext implementation

        #region IExternalPreviewGuiContext implementation
        bool IExternalPreviewGuiContext.SetPreviewRowActive(Guid documentGuid, int activeRowIndex) {
            var success = false;
            // The whole lookup runs through the main form's SyncInvoke. The success flag is
            // captured by the lambda and read once SyncInvoke returns. The result stays false if
            // the document is not open, or if the window manager refuses to activate it.
            syncInvoke(() => {
                using (new BlockPreviewOperationScope()) {
                    OpenDocument openDocument;
                    if (openDocuments.TryGetValue(documentGuid, out openDocument) && windowManager.SetDocumentActive(documentGuid)) {
                        if (openDocument.GuiContext.SetPreviewRowActive(activeRowIndex)) {
                            // The GUI's own updates are blocked by the scope, so the preview
                            // manager's highlight is set here explicitly. Unlike the internal
                            // path, this path does not notify the preview tools.
                            openDocument.PreviewManager.UpdateHighlight(activeRowIndex);
                            success = true;
                        } else {
                            success = false;
                        }
                    }
                }
            });
            return success;
        }

        void IExternalPreviewGuiContext.SyncInvoke(Action action) {
            syncInvoke(action);
        }

        IParentForm IExternalPreviewGuiContext.GetApplicationMainForm() {
            return ThreadParentFormHelper.ApplicationMainForm;
        }
        #endregion // IExternalPreviewGuiContext implementation

        private void syncInvoke(Action action) {
            ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(action);
        }
    }
}
