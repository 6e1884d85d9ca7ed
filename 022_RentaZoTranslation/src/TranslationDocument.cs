/*
 * Holds an open translation document's rows in memory through a DocumentAccessor and runs the
 * editing, QA, find and replace, sorting, filtering, resegmentation, LQA, versioning, server sync
 * and preview work on them. OnOpenDocument must run first: it loads the rows, tag definitions,
 * external preview info and LQA model from project storage and builds the accessor that nearly
 * every other member reads. Bulk edits open a full undo copy on the accessor and change rows. They
 * then close the copy with an undo message, or with a failure message before rethrowing. Edits
 * usually end in SaveDocument, whose SaveResult drives the preview refresh, and often in
 * SyncToServer and a view update on the attached control, which may be null when no editor is
 * open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.Application;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Diagnostics;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.CoreStructures.DocElements.ChangeTracking;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.QA;
using RentaZo.Security;
using RentaZo.TranslationMemory;
using RentaZo.Translation.Storage;
using RentaZo.Translation.Lookup;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.FindReplace;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.Utils.Gui;
using System.Threading;
using RentaZo.CoreStructures.DocElements;
using RentaZo.Controls.Application;
using Segment = RentaZo.CoreStructures.Segment;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using AppDefines = RentaZo.Common.AppDefines;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

// This is the document for translations.
// It is associated with a file, but not with an opened editor.
// It has the editable representation of the translation document in memory and
// holds it. The actual editor is associated with this class.
// If the editor is closed then this class does not disappear, it stays
// associated with the file.

namespace RentaZo.Translation
{
    public partial class TranslationDocument : Document, ISearchable, IReplaceableExt, IPreviewDataSource
    {
        /// <summary>
        /// Assigned in OnOpenDocument and replaced by RebuildDocumentAccessorAndSetReadOnly;
        /// members that read Accessor need OnOpenDocument to have run first.
        /// </summary>
        private DocumentAccessor _accessor;
        private TranslationEnvironment.TranslationEnvironment translationEnvironment;
        /// <summary>
        /// Created in OnOpenDocument once the accessor exists, and handed out through TopicUpdater.
        /// </summary>
        private TranslationDocumentRowTopicUpdater rowTopicUpdater;
        /// <summary>
        /// Set by the first DoSetStatusStripItems call, so the status strip items are installed
        /// once and later calls return without doing anything.
        /// </summary>
        private bool statusStripItemsSet;
        private ProjectResourceRegistry projectIgnoreLists;
        private ProjectResourceRegistry autoCorrectResources; //autoInsert,autocorrect
        // which user added row or inserted target at what time, used for
        // change tracking, ordered by user name
        private UsersOrderByEditTime userIndiciesByEditTime;

        /// <summary>
        /// Returned by UserIndiciesByEditTime in place of the edit-time map while the control shows
        /// a minor version diff; it starts as an empty map.
        /// </summary>
        readonly UsersOrderByEditTime userIndiciesForMinorVersionTracking = new();

        /// <summary>
        /// Set for the duration of SyncToServer; a call that finds it set returns NotPerformed at
        /// once instead of starting a second sync. Being volatile, a write from one thread is seen
        /// by a read on another.
        /// </summary>
        private volatile bool blockSync;
        /// <summary>
        /// Cache behind PreviewPaths, built on first access and kept afterwards.
        /// </summary>
        private Dictionary<Guid, string> previewPaths;
        /// <summary>
        /// Set by RebuildDocumentAccessorAndSetReadOnly; while true, PreviewPaths builds an empty
        /// map, so an old version shows no preview directories.
        /// </summary>
        private bool noPreviewShowingOlderMajorTracking;
        /// <summary>
        /// Cache behind TagDefinitions, built on first access and kept afterwards.
        /// </summary>
        private Dictionary<Guid, TagDefinition> tagDefinitions;

        public bool ServerProjectManagerLocalInstance;

        /// <summary>
        /// Reads through the accessor's indexer, whose positions follow the current filtering and
        /// sorting; GetRowNoFilterSort is the accessor call used where a position in the plain row
        /// order is needed, as GetRowForPreview does.
        /// </summary>
        public TranslationRow this[int row] => Accessor[row];

        public DocumentInfo DocumentInfo { get; private set; }

        public DocumentAccessor Accessor => _accessor;

        public TranslationRow GetRowNoFilterSort(int row) => Accessor.GetRowNoFilterSort(row);

        public ReadOnlyDocumentCore AsReadonlyDocument(bool includeVersionHistory = true)
        {
            return Accessor.AsReadOnly(includeVersionHistory);
        }

        public string SourceLangCode => GetSourceLanguageCode();
        // Settable for the older in-memory document (177's part: no DocumentInfo, its data holds the keys).
        public string TargetLangCode
        {
            // When DocumentInfo is set, the getter reads it and ignores data, while the setter
            // writes only data, so an assigned value is visible only on a document without
            // DocumentInfo.
            get { return DocumentInfo != null ? DocumentInfo.TargetLangCode : data.TargetLangCode; }
            set { data.TargetLangCode = value; }
        }
        public Guid DocumentGuid
        {
            // Same split as TargetLangCode: read from DocumentInfo when present, otherwise from
            // data; the setter writes data only.
            get { return DocumentInfo != null ? DocumentInfo.DocumentGuid : data.DocumentGuid; }
            set { data.DocumentGuid = value; }
        }
        public TranslationDocumentEnvironment Environment => DocumentEnvironment as TranslationDocumentEnvironment;

        /// <summary>
        /// Reads DocumentInfo without a null check, so it needs OnOpenDocument to have assigned it.
        /// </summary>
        public byte TranslationDocumentType => DocumentInfo.TranslationDocumentType;

        public TranslationDocumentRowTopicUpdater TopicUpdater => rowTopicUpdater;

        public override string DisplayName
        {
            get
            {
                // A nonzero SameNameIndex is put in front with a bar, so index 2 and decorated
                // name Manual give "2 | Manual"; index 0 leaves the decorated name as it is.
                string baseName = getDecoratedName(name);
                if (SameNameIndex != 0)
                    baseName = string.Format("{0} | {1}", SameNameIndex, baseName);
                return baseName;
            }
        }

        // Retrieves a display name containing its project folder qualified name.
        // (Name includes version number if it is opened as read-only.)
        public override string QualifiedName
        {
            get
            {
                // Null from the project means it no longer resolves this document's guid, and that
                // null is passed on; otherwise the qualified name gets the same decoration as
                // DisplayName.
                string nm = Environment.Project.GetDocumentQualifiedName(DocumentGuid);
                if (nm == null)
                    return null;
                else
                    return getDecoratedName(nm);
            }
        }
        public override string FullPath
        {
            get
            {
                // A document the project cannot resolve by guid gives no path, even though
                // DocumentInfo still holds one.
                if (Environment.Project.GetDocumentQualifiedName(DocumentGuid) == null)
                    return null;

                return DocumentInfo.FullPath;
            }
        }
        private string getDecoratedName(string name)
        {
            // Decoration is applied in a fixed order: language suffix for multilingual projects,
            // then the localized view prefix when filtered or sorted, then the version suffix for
            // a read-only old version. For example, Manual with target fr, filtered, at version
            // 2.5 becomes the prefix, a space, then "Manual (fr) v2.5".
            var result = name;

            if (this.translationEnvironment.CommonData.IsMultilingual)
                result += " (" + translationEnvironment.LanguagePair.Target.LangCode + ")";

            if (Accessor.IsFilteredSorted)
                result = RentaZoResourceManager.Instance.GetString("Translation.ViewDocument.NamePrefix") + " " + result;

            if (IsReadOnlyOldVersion)
                result += $" v{DocumentInfo.DynamicInfo.MajorVersion}.{DocumentInfo.DynamicInfo.MinorVersion}";

            return result;
        }

        internal void DoSetStatusStripItems(params ToolStripItem[] items)
        {
            // Only the first call hands items to SetStatusStripItems; statusStripItemsSet then
            // makes every later call return early.
            if (statusStripItemsSet)
                return;

            SetStatusStripItems(items);
            statusStripItemsSet = true;
        }

        public bool IsView => DocumentInfo.IsView;

        public ViewSource ViewInfo => DocumentInfo.ViewInfo;

        public TranslationEnvironment.TranslationEnvironment TranslationEnv
        {
            get { return translationEnvironment; }
            set { translationEnvironment = value; }
        }

        public ICorpusLookupProvider CorpusLookupProvider => Environment.CorpusLookupProvider;

        public ITMLookupProvider TMLookupProvider => Environment.TMLookupProvider;

        public IMatchPatchLookupProvider MatchPatchLookupProvider => Environment.MatchPatchLookupProvider;

        public ITBLookupProvider TBLookupProvider => Environment.TBLookupProvider;

        public IMuseLookupProvider MuseLookupProvider => Environment.MuseLookupProvider;

        public IMTHandler MTHandler => TranslationEnv.MTHandler;

        public void SetMTHandler(IMTHandler handler, bool skipSetupMT)
        {
            TranslationEnv.SetMTHandler(handler, skipSetupMT);
        }

        internal EmbeddedMatchLookupHandler EmbeddedMatchLookupHandler { get; private set; }

        public ProjectResourceRegistry ProjectIgnoreLists
        {
            get { return projectIgnoreLists; }
            set { projectIgnoreLists = value; }
        }

        public ProjectResourceRegistry AutoCorrectResources
        {
            get { return autoCorrectResources; }
            set { autoCorrectResources = value; }
        }

        public UsersOrderByEditTime UserIndiciesByEditTime
        {
            // While the control shows a minor version diff, the separate minor-version map is
            // returned; otherwise the map built from the rows in OnOpenDocument. With no control
            // the null-conditional yields null, which is not true, so the edit-time map is used.
            get
            {
                if (DocumentControl?.ChangeTrackingViewState.ShowMinorVersionDiff() == true)
                    return userIndiciesForMinorVersionTracking;
                else
                    return userIndiciesByEditTime;
            }
            // Private setter, used by OnOpenDocument after the accessor has loaded the rows.
            private set { userIndiciesByEditTime = value; }
        }

        #region Open/Close

        public TranslationDocument()
        {
        }

        public override bool OnNewDocument(string name)
        {
            // Creates nothing and reports success; rows arrive only through OnOpenDocument.
            return true;
        }

        #endregion Open/Close

        #region Copy source to target / row accept reject

        /// <summary>
        /// Copy source text to target text for the given segment
        /// </summary>
        /// <param name="index">The document row index</param>
        internal void CopySourceToTarget(int index)
        {
            // A locked or read-only target is left alone without notice. The row's own source
            // segment is handed to SetTarget, the state drops to PartiallyEdited instead of a
            // confirmed state, and QA is rerun in fast mode before SaveSyncAndUpdateView saves,
            // syncs and repaints.
            if (!Accessor.IsTargetEditable(index))
                return;

            Segment document = Accessor[index].Source;
            Accessor.SetTarget(index, document);
            Accessor.SetTranslationStateNotConfirmed(index, TranslationStates.PartiallyEdited);
            RefreshErrorsForRowFast(index, false);

            SaveSyncAndUpdateView();
        }

        /// <summary>
        /// Range version of the copy: all changes go into one undo step, spelling errors of each
        /// copied row are cleared, and unlike the single-row version it neither saves, syncs nor
        /// refreshes the view, leaving that to the caller.
        /// </summary>
        internal void CopySourceToTarget(int start, int length)
        {
            Accessor.OpenFullCopy();
            try
            {
                // The loop stops when i reaches start + length, so a length of 0 copies nothing;
                // uneditable rows inside the range are skipped and the rest still get copied.
                for (int i = start; i != start + length; ++i)
                    if (this.Accessor.IsTargetEditable(i))
                    {
                        Segment document = this.Accessor[i].Source;
                        this.Accessor.SetTarget(i, document);
                        this.Accessor.SetTranslationStateNotConfirmed(i, TranslationStates.PartiallyEdited);
                        this.RefreshErrorsForRowFast(i, false);
                        this.Accessor.ClearSpellingErrors(i);
                    }
            }
            catch
            {
                // Even on failure the undo copy is closed, labelled as a failed operation, so no
                // copy stays open on the accessor; the exception is then rethrown to the caller.
                Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
                throw;
            }
            string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.CopySource");
            // Closing the copy with the success message turns every row changed in the loop into a
            // single undo entry.
            Accessor.CloseFullCopy(undoMessage);
        }

        #region Accept Reject All

        internal void AcceptAll(int start, int length)
        {
            // Accept keeps the tracked changes' final text; RejectAll below keeps the text as it
            // was before the tracked changes.
            this.acceptOrRejectAll(start, length, true);
        }

        internal void RejectAll(int start, int length)
        {
            this.acceptOrRejectAll(start, length, false);
        }

        private void acceptOrRejectAll(int start, int length, bool accept)
        {
            // All changed rows of the range share one undo step, opened here and closed after the
            // loop.
            this.Accessor.OpenFullCopy();
            try
            {
                for (int i = start; i != start + length; ++i)
                    if (this.Accessor.IsTargetEditable(i))
                    {
                        Segment preSaveTargetSegment = this.Accessor[i].Target;
                        // Rows without tracked insertions or deletions are skipped and keep their
                        // state, errors and decoration.
                        if (preSaveTargetSegment.HasInsertionsOrDeletions)
                        {
                            // Accept takes the final markup, reject the original one; either way
                            // the result replaces the tracked target, so the row no longer carries
                            // those changes.
                            Segment asChangeTrackedWithNewSegment = accept ? preSaveTargetSegment.GetFinalSegmentMarkup() : preSaveTargetSegment.GetOriginalSegmentMarkup();
                            this.Accessor.SetTarget(i, asChangeTrackedWithNewSegment);
                            this.Accessor.SetTranslationStateNotConfirmed(i, TranslationStates.PartiallyEdited);
                            this.RefreshErrorsForRowFast(i, false);
                            // The decoration view is derived from the segment read before
                            // SetTarget, since the final or original view is computed against the
                            // tracked markup that SetTarget has just replaced; the new view is
                            // then stored for the row.
                            var decorationOfViewForSave = accept ? this.Accessor[i].Decoration.GetFinalView(preSaveTargetSegment) : this.Accessor[i].Decoration.GetOriginalView(preSaveTargetSegment);
                            this.Accessor.UpdateDecoration(i, decorationOfViewForSave, false, null);
                        }
                    }
            }
            catch
            {
                Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
                throw;
            }
            
            // The undo entry is labelled by direction, so the undo history shows whether the block
            // was an accept or a reject.
            string undoMessage = accept ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.AcceptAll") : RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RejectAll");
            Accessor.CloseFullCopy(undoMessage);

            ((MainWindowCommandControl)this.DocumentControl).UpdateView();
        }

        internal void RevertOldVersion(int start, int length)
        {
            // Rejects tracked changes across the range in one undo step, keeping the original
            // markup; unlike acceptOrRejectAll it applies to each row in the range without an
            // editability check and leaves the decoration and the view untouched.
            this.Accessor.OpenFullCopy();
            try
            {
                for (int i = start; i != start + length; ++i)
                {
                    Segment preSaveTargetSegment = this.Accessor[i].Target;
                    if (preSaveTargetSegment.HasInsertionsOrDeletions)
                    {
                        Segment asChangeTrackedWithOriginalMarkup = preSaveTargetSegment.GetOriginalSegmentMarkup();
                        this.Accessor.SetTarget(i, asChangeTrackedWithOriginalMarkup);
                        this.Accessor.SetTranslationStateNotConfirmed(i, TranslationStates.PartiallyEdited);
                        this.RefreshErrorsForRowFast(i, false);
                    }
                }
            }
            catch
            {
                Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
                throw;
            }

            var undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ChangeRejected");
            this.Accessor.CloseFullCopy(undoMessage);
        }

        #endregion

        internal void RemoveAllTags(int start, int length)
        {
            // Strips tags from editable targets in the range inside one undo step, marking each
            // changed row PartiallyEdited and rerunning fast QA.
            this.Accessor.OpenFullCopy();
            try
            {
                for (int i = start; i != start + length; ++i)
                    if (this.Accessor.IsTargetEditable(i))
                    {
                        Segment preSaveTargetSegment = this.Accessor[i].Target;
                        var sb = new SegmentBuilder();
                        for (int j = 0; j < preSaveTargetSegment.FinalText.Length; j++) // This is the text dimension, not the marker dimension.
                        {
                            // Only FinalView characters are walked, so text inside tracked
                            // deletions is dropped along with the markers, and the rebuilt target
                            // carries no change tracking. For example, a target of a bold start
                            // marker, Hi and an end marker becomes the plain text Hi.
                            if (!preSaveTargetSegment.FinalView[j].IsMarker)
                                sb.AppendFormattedChar(preSaveTargetSegment.FinalView[j]);
                        }
                        this.Accessor.SetTarget(i, sb.ToSegment());
                        this.Accessor.SetTranslationStateNotConfirmed(i, TranslationStates.PartiallyEdited);
                        this.RefreshErrorsForRowFast(i, false);
                    }
            }
            catch
            {
                Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
                throw;
            }
            // The undo entry is labelled for tag removal only after the loop has completed without
            // an exception.
            string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RemoveAllTags");
            Accessor.CloseFullCopy(undoMessage);
        }

        #endregion

        public bool ConfirmEntry(int index, bool execAutoPropagate, bool clearDocumentSyncWarnings, ushort? desiredConfirmRole = null)
        {
            // Confirmation of an uneditable row is skipped entirely, but the auto-propagation step
            // below still runs when requested.
            if (Accessor.IsTargetEditable(index))
            {
                //confirming removes all errors
                List<LQAErrorInfo> errlist = new List<LQAErrorInfo>(Accessor[index].Decoration.LQAErrors);
                // The errors are copied into a new list first because DeleteLQAError changes the
                // row's own collection, which could not be walked while it shrinks.
                foreach (LQAErrorInfo x in errlist)
                {
                    Accessor.DeleteLQAError(index, x.ErrorID);
                }

                // With no desired role, the accessor works out which role this user confirms the
                // row under and passes its user name.
                if (desiredConfirmRole == null)
                    Accessor.SetTranslationStateConfirmed(index, Accessor.UserRoleForConfirmation(index), Accessor.UserName, false, clearDocumentSyncWarnings);
                else
                {
                    ushort toConfirm = 0;
                    if (desiredConfirmRole.HasValue)
                    {
                        // Role to target state: Reviewer1 gives Reviewer1Confirmed, Reviewer2
                        // gives Proofread, Translator gives ManuallyConfirmed; any other role
                        // leaves toConfirm at 0 and passes that value on.
                        switch (desiredConfirmRole)
                        {
                            case DocumentAssignmentRoles.Reviewer1: toConfirm = TranslationStates.Reviewer1Confirmed; break;
                            case DocumentAssignmentRoles.Reviewer2: toConfirm = TranslationStates.Proofread; break;
                            case DocumentAssignmentRoles.Translator: toConfirm = TranslationStates.ManuallyConfirmed; break;
                        }
                    }
                    Accessor.SetTranslationStateConfirmed(index, desiredConfirmRole.Value, Accessor.UserName, false, clearDocumentSyncWarnings, toConfirm);
                }
            }

            bool autoPropagationNeeded = false;
            // The return value only reports what AutoPropagate decided; it stays false when
            // propagation was not requested.
            if (execAutoPropagate)
                autoPropagationNeeded = AutoPropagate(new int[] { index }, false);
            return autoPropagationNeeded;
        }

        public void RefreshAllErrorsFast()
        {
            // Read-only rows keep whatever errors and warnings they already store; all other rows
            // get fast QA from stored data.
            for (int i = 0; i != Accessor.RowCount; i++)
                if (!Accessor.IsReadonly(i))
                    RefreshErrorsForRowFast(i, false);
        }

        // Updates the errors in the document based on the current state of document.
        // Quick call, just for internal consistency. Only those errors are calculated which can be then matched with information already in the document.
        public void RefreshErrorsForRowFast(int gridRowNum, bool workFromView)
        {
            // Built without termbase, TM or spelling providers, unlike RefreshErrorsForRow, and
            // ProcessSegment is called with true, matching this fast path.
            var qaEnv = new QAEnvironment(this.TranslationEnv.LanguagePair, this.TranslationEnv.QAConfigurationManager.Config, this.TranslationEnv.NonTranslatableManager, this.TranslationEnv.VeldeViklationManager, null, null, this.TranslationEnv.QAConfigurationManager);
            var errs = new List<SegmentCheckInfo>();
            var warnings = new List<SegmentCheckInfo>();

            if (!workFromView)
            {
                // Stored mode checks the row as the accessor holds it, with the tag definition for
                // that row.
                CheckableUnit toCheck = new CheckableUnit(this.Accessor, gridRowNum, this.Accessor.GetTagDefinitionForRow(gridRowNum));
                QASegmentCheckService.ProcessSegment(toCheck, ref errs, ref warnings, qaEnv, true);
            }
            else
            {
                // View mode checks what the control currently shows for the row, including an edit
                // not yet saved, together with the neighbouring sources and the row's context id;
                // it needs an attached control.
                CheckableUnit toCheck = this.DocumentControl.GetQACheckableUnitFromView(gridRowNum, this.Accessor.GetTagDefinitionForRow(gridRowNum), this.Accessor.GetPrecedingSource(gridRowNum), this.Accessor.GetFollowingSource(gridRowNum), this.Accessor[gridRowNum].Meta.ContextId);
                QASegmentCheckService.ProcessSegment(toCheck, ref errs, ref warnings, qaEnv, true);
            }

            // The fresh lists replace the row's previous errors and warnings entirely, so stale
            // findings do not survive a recheck.
            Accessor.SetErrors(gridRowNum, errs);
            Accessor.SetWarnings(gridRowNum, warnings);
        }

        // Updates the errors in the document based on the current state of document - Take all errors, and check the full status too.
        public void RefreshErrorsForRow(int gridRowNum)
        {
            using ITermbaseForQAProvider termProvider = this.TBLookupProvider.GetLookupProviderForQA();
            using IProjectFuzzyLookupProvider tmProvider = this.TMLookupProvider.GetLookupProviderForQA();

            // The termbase and TM providers from the using declarations stay open until the method
            // returns, so they cover ProcessSegment. The spelling provider is fetched lazily from
            // the shared collection by target language, ignore lists, non-translatables and
            // spelling settings. ProcessSegment gets false here, the counterpart of the true
            // passed on the fast path.
            var qaEnv = new QAEnvironment(this.TranslationEnv.LanguagePair, this.TranslationEnv.QAConfigurationManager.Config, this.TranslationEnv.NonTranslatableManager, this.TranslationEnv.VeldeViklationManager,
                termProvider, tmProvider, null, SpellingGrammar.SpellingGrammarForQAProviderCollection.Instance.LazyGetProvider(this.TargetLangCode, this.ProjectIgnoreLists, 
                    this.TranslationEnv.NonTranslatableManager, this.TranslationEnv.QAConfigurationManager.Config.SpellingIgnoreNonTranslatables, this.TranslationEnv.SpellingMemory), this.TranslationEnv.QAConfigurationManager);

            var errs = new List<SegmentCheckInfo>();
            var warnings = new List<SegmentCheckInfo>();

            CheckableUnit toCheck = new CheckableUnit(this.Accessor, gridRowNum, this.Accessor.GetTagDefinitionForRow(gridRowNum));
            QASegmentCheckService.ProcessSegment(toCheck, ref errs, ref warnings, qaEnv, false);

            Accessor.SetErrors(gridRowNum, errs);
            Accessor.SetWarnings(gridRowNum, warnings);
        }

        #region Find & Replace

        public void OpenFullUndoCopy()
        {
            // Begins an undo block for find and replace; CloseFullUndoCopyIfOpen ends it.
            Accessor.OpenFullCopy();
        }

        void IReplaceableExt.CloseFullUndoCopyIfOpen(string undoRedoMessage, bool rowNumberChanged, int first, int last)
        {
            // The interface version drops the row-number flag and the range bounds and only closes
            // the undo copy with the message.
            this.CloseFullUndoCopyIfOpen(undoRedoMessage);
        }

        public void CloseFullUndoCopyIfOpen(string undoRedoMessage)
        {
            // Closing only when HasFullUndoCopy is set lets callers end a block without tracking
            // whether one was opened, as the finally blocks of the LQA and ignore-all operations
            // do.
            if (Accessor.HasFullUndoCopy)
                Accessor.CloseFullCopy(undoRedoMessage);
        }

        #endregion

        public override bool OnSaveDocument(string filePath)
        {
            // A read-only old version reports success without saving anything.
            if (IsReadOnlyOldVersion)
                return true;

            //make sure nothing is not committed in grid
            if (DocumentControl != null && DocumentControl.EditSourceMode)
            {
                // The document is being edited, no need to save
                return true;
            }
            // The flush runs on the control's thread through SyncInvoke, so edits still held in
            // the grid reach the accessor before SaveDocument reads it.
            Bridarix.Utils.InvokeHelper.SyncInvoke(this.DocumentControl, () => this.DocumentControl?.FlushAllEditedData());   // a document opened without its control (a job's scope) has no edits to flush

            try
            {
                using CursorChanger cursorChanger = new CursorChanger(Cursors.WaitCursor);
                // The wait cursor is restored when the using scope ends, whether the save succeeds
                // or throws.
                SaveDocument();
            }
            catch (Exception e)
            {
                // A save failure is wrapped with a localized label, reported through the
                // application exception handler and turned into a false result instead of
                // propagating.
                string label = RentaZoResourceManager.Instance.GetString("Translation.TranslationDocument.OnSaveDocument");
                RentazoAppException newE = new RentazoAppException(label, e);
                RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(newE, true);
                return false;
            }

            return true;
        }

        public void ProcessSaveResult(SaveResult sr, bool refreshAllPreviewAfterChangedRegion)
        {
            // Any error recorded by FunctionDumper is shown before the result is looked at.
            if (FunctionDumper.HasError)
                FunctionDumper.ShowFuncList();

            // Both modified-row bounds at -1 mean the save touched no row, so no preview needs
            // refreshing.
            if (sr.FirstModifiedRow == -1 && sr.LastModifiedRow == -1)
                return;
            
            // Split and join saves pass true: the whole document is refreshed and preview id
            // positions recalculated, because the rows after the change have shifted; the
            // environment is not loaded when absent.
            if (refreshAllPreviewAfterChangedRegion)
            {
                this.UpdateHtmlPreview(0, this.RowCount - 1, true, false);
                return;
            }

            // Update html preview if any
            this.UpdateHtmlPreview(sr.FirstModifiedRow, sr.LastModifiedRow, false, false);
        }

        public void UpdateHtmlPreview(int firstRow, int lastRow, bool recalculatePreviewIdPositions, bool loadPreviewEnvIfNotLoaded = true)
        {
            if (DocumentControl != null)
            {
                // The whole-document case passes RowCount as the count; any other range passes
                // lastRow - firstRow + 1, so rows 3 to 7 give a count of 5. Failures in the
                // control's refresh are swallowed in both branches, so a preview problem cannot
                // fail the save that triggered it.
                if (firstRow == 0 && lastRow == this.RowCount - 1)
                {
                    try
                    {
                        DocumentControl.RefreshPreviewSegmentRange(0, this.RowCount, recalculatePreviewIdPositions, loadPreviewEnvIfNotLoaded);
                    }
                    catch
                    {
                        // nop
                    }
                }
                else
                {
                    try
                    {
                        DocumentControl.RefreshPreviewSegmentRange(firstRow, lastRow - firstRow + 1, recalculatePreviewIdPositions, loadPreviewEnvIfNotLoaded);
                    }
                    catch
                    {
                        // nop
                    }
                }
            }
        }

        public override void OnOpenDocument(object openParam)
        {
            // Only a non-null TranslationDocumentOpenParam is accepted; anything else throws
            // before any state is touched.
            if (openParam == null)
                throw new ArgumentNullException();

            TranslationDocumentOpenParam o = openParam as TranslationDocumentOpenParam;
            if (o == null)
            {
                throw new ArgumentException(
                "TranslationDocument.OnOpenDocument expects TranslationDocumentOpenParam");
            }

            string path = Path.GetDirectoryName(o.FilePath);

            // DocumentInfo and the display name come from the environment, and every storage load
            // below uses that DocumentInfo together with the view member documents.
            DocumentInfo = o.Environment.DocumentInfo;
            name = DocumentInfo.Name;

            TagDefinitionContainer tdc = o.Environment.Project.StorageService.LoadTagDefinition(DocumentInfo, o.Environment.ViewsMemberDocuments);
            ExternalPreviewInfoContainer existingEPIC = o.Environment.Project.StorageService.LoadExternalPreviewInfo(DocumentInfo, o.Environment.ViewsMemberDocuments);
            LQAModel existingLQAModel = o.Environment.Project.StorageService.LoadDocumentLQAModel(DocumentInfo, o.Environment.ViewsMemberDocuments);
            // The accessor combines the stored rows with the tag definitions, external preview
            // info and LQA model loaded just before; it has to exist before SaveDocument and the
            // helpers below, which all read it.
            _accessor = new DocumentAccessor(o.Environment.Project,
                                             o.Environment.Project.StorageService.LoadDocument(DocumentInfo, o.Environment.ViewsMemberDocuments),
                                             tdc, existingEPIC, existingLQAModel);

            //this will save a 0 byte file into document storage save container for the case of old project
            SaveDocument();

            //Dictionary building can not be moved to the ctor, because that must be clear of neccesserily DocumentControl bindings
            UserIndiciesByEditTime = TrackChangeUserColorMapHelper.BuildUserIndexMapFromRows(Accessor.Rows, Accessor.ProjectContext.UserName);
            // Created only after the accessor exists, since the updater receives this document.
            rowTopicUpdater = new TranslationDocumentRowTopicUpdater(this);

            // The embedded match handler and the preview data providers both read the new accessor
            // or DocumentInfo, so they come last.
            EmbeddedMatchLookupHandler = new EmbeddedMatchLookupHandler(Accessor);
            DocumentPreviewDataProviders = new DocumentPreviewDataProviderContainer(DocumentInfo.TargetLangCode, this);
        }

        public override void OnCloseDocument()
        {
            try //if something crashed during saving document, we gonna have a cleanup here to tame things
            {
                // The document is saved before the filter is dropped and the undo lists cleared,
                // so pending edits are written while the accessor is still fully set up.
                Accessor.SaveDocument();

                // -1 is passed as the current row, as in the other calls here that drop the filter
                // with no row to keep track of.
                if (Accessor.IsFilteredSorted)
                    Accessor.DropFilter(-1);

                if (Accessor.MaintainUndoRedo)
                {
                    // A failure while clearing is ignored so MaintainUndoRedo is still switched
                    // off afterwards.
                    try
                    { Accessor.ClearUndoRedoLists(); }
                    catch { }
                    Accessor.MaintainUndoRedo = false;
                }
            }
            catch (Exception e)
            {
                //show exception only in case graceful close
                //when emergency close (ie crash), no need to show exception
                if (DocumentControl == null || !DocumentControl.EmergencyClose)
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, true);
            }
        }

        public override void OnCleanup(string workingDirectory)
        {
        }

        public bool AutoPropagate(int[] index, bool isInvokedFromBgThread)
        {
            // if we set this flag on QA form for ensur that autopropagation is restricted
            if (!UserApplicationData.Instance.AutoPropagationAllow)
                return false;

            int[] selectedItem = new int[0];
            if (DocumentControl != null)
            {
                // When every row is selected, propagation is skipped and false returned; with no
                // control the selection stays empty and propagation goes ahead.
                selectedItem = DocumentControl.GetSelectedRowIndexes();
                if (selectedItem.Length == this.RowCount)
                    return false;
            }

            bool autoPropagationNeeded = false;
            // The controller receives both the rows to propagate from and the current selection
            // and decides whether propagation is needed.
            autoPropagationNeeded = AutoPropagateController.ExecuteAutoPropagate(this, index, selectedItem);

            return autoPropagationNeeded;
        }

        public void SetFullSaveNeeded()
        {
            Accessor.SetFullSaveNeeded();
        }

        public virtual void SaveDocument(SavePreferences savePreferences = null)
        {
            // Read-only old versions are never written; the method returns before the accessor is
            // asked to save.
            if (IsReadOnlyOldVersion) return;

            SaveResult sr;
            // The wait cursor appears only for documents with more than 100 rows; for smaller ones
            // the using statement gets null, which it accepts and skips disposing.
            using (_accessor.RowCount > 100 ? new CursorChanger(Cursors.WaitCursor) : null)
                sr = _accessor.SaveDocument(savePreferences);

            // Only the modified row range is refreshed in the preview after an ordinary save.
            ProcessSaveResult(sr, refreshAllPreviewAfterChangedRegion: false);
        }

        /// <summary>
        /// Saves only the rows touched by a split or join, described by the first row, the number
        /// of inserted rows and the number overwritten, and then refreshes the whole preview
        /// because later rows have moved.
        /// </summary>
        internal void SaveDocumentAtSplitJoin(int firstrow, int insertionLength, int overwriteLength)
        {
            if (IsReadOnlyOldVersion) return;

            SaveResult sr;
            using (_accessor.RowCount > 100 ? new CursorChanger(Cursors.WaitCursor) : null)
                sr = _accessor.SaveDocumentRowsAtSplitJoin(firstrow, insertionLength, overwriteLength);

            ProcessSaveResult(sr, refreshAllPreviewAfterChangedRegion: true);
        }

        //number of completed segments is confirmed or proofread
        public int SegmentsCompleted
        {
            // Confirmed and proofread counters are kept apart by the accessor and summed here, so
            // 40 confirmed plus 10 proofread segments give 50; words and characters below follow
            // the same rule.
            get { return Accessor.SegsConfirmed + Accessor.SegsProofread; }
        }

        public int WordsCompleted
        {
            get { return Accessor.WordsConfirmed + Accessor.WordsProofread; }
        }

        public int CharsCompleted
        {
            get { return Accessor.CharsConfirmed + Accessor.CharsProofread; }
        }

        public int SegmentsProofread
        {
            get { return Accessor.SegsProofread; }
        }

        public int WordsProofread
        {
            get { return Accessor.WordsProofread; }
        }

        public int CharsProofread
        {
            get { return Accessor.CharsProofread; }
        }

        // Can true if all of doc is either locked, or confirmed/proofed/reviewed
        public bool CanDeliverDocument
        {
            get
            {
                // A row blocks delivery unless it is locked or in ManuallyConfirmed, Proofread or
                // Reviewer1Confirmed state; the first blocking row returns false, and an empty
                // document returns true.
                for (int i = 0; i < Accessor.RowCount; i++)
                {
                    if (!Accessor[i].Decoration.Locked
                        && Accessor[i].Decoration.TranslationState != TranslationStates.ManuallyConfirmed
                        && Accessor[i].Decoration.TranslationState != TranslationStates.Proofread
                        && Accessor[i].Decoration.TranslationState != TranslationStates.Reviewer1Confirmed)
                        return false;
                }

                return true;
            }
        }
        // Can true if all of doc is either locked, or confirmed by reviewer
        public bool CanDeliverDocumentWhenUserIsProofreader
        {
            get
            {
                // Stricter than CanDeliverDocument: apart from locked rows only Reviewer1Confirmed
                // counts, so ManuallyConfirmed or Proofread rows still block.
                for (int i = 0; i < Accessor.RowCount; i++)
                {
                    if (!Accessor[i].Decoration.Locked
                        && Accessor[i].Decoration.TranslationState != TranslationStates.Reviewer1Confirmed)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Cast of the base class's control; it is null when the document is open without an
        /// editor, which is why many members check it before use.
        /// </summary>
        protected TranslationControl DocumentControl => (TranslationControl)documentControl;

        public bool SupportsBasicFormatting(int row)
        {
            return Accessor.SupportsBasicFormatting(row);
        }

        public bool SupportsSuperScriptSubScript(int row)
        {
            return Accessor.SupportsSuperScriptSubScript(row);
        }

        public bool SupportsXmlCommands(int row)
        {
            return Accessor.SupportsXmlCommands(row);
        }

        public TagDefinitionContainer FilterConfigUsedDuringImport => 
            Accessor.TagDefinition;

        public int GetSegmentIndexBySegmentId(Guid id)
        {
            // Linear scan over the accessor's rows by RowID; the first match wins and -1 means no
            // row has that id.
            for (int ix = 0; ix < Accessor.RowCount; ix++)
            {
                if (Accessor[ix].RowID == id)
                    return ix;
            }

            return -1;
        }

        public TranslationRow GetRowBySegmentId(Guid id, out int rowIndex)
        {
            // Same scan as GetSegmentIndexBySegmentId but also hands back the row; when nothing
            // matches the index is -1 and the row null.
            for (int ix = 0; ix != Accessor.RowCount; ix++)
            {
                if (Accessor[ix].RowID == id)
                {
                    rowIndex = ix;
                    return Accessor[ix];
                }
            }
            rowIndex = -1;
            return null;
        }

        /// <summary>
        /// True when both documents have their source segments (rows) in the same order by id.
        /// Written from its caller, 120's older import controller (a reimport into a document used
        /// in views); both documents must be unfiltered and unsorted, with equal row counts.
        /// </summary>
        public bool SourceSegmentMatchById(TranslationDocument td)
        {
            // Filtered or sorted documents and different row counts throw instead of returning
            // false, so a false result always means a real id mismatch at some position.
            if (Accessor.IsFilteredSorted || td.Accessor.IsFilteredSorted)
                throw new InvalidOperationException("Cannot use SourceSegmentMatchById when document's accessor is filtered or sorted");
            if (Accessor.RowCount != td.Accessor.RowCount)
                throw new InvalidOperationException("Cannot use SourceSegmentMatchById if segment number is different");
            for (int i = 0; i < Accessor.RowCount; i++)
            {
                // Ids are compared position by position, so the same ids in a different order give
                // false.
                if (Accessor[i].RowID != td.Accessor[i].RowID)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Copies target and translation state from the other document into every row whose id
        /// appears there, then refreshes that row's QA info; rows with no match stay as they are.
        /// Returns how many rows were updated. Written from its caller, 120's older import
        /// controller (a bilingual update of a view or document); both documents must be unfiltered
        /// and unsorted. The search in the other document goes on right after the last match, so
        /// documents in the same order cost one pass.
        /// </summary>
        public int UpdateBySourceGuid(TranslationDocument td, RentaZo.Activator.Common.RentaZoVersion creatorToolVersion)
        {
            // Both documents must be unfiltered and unsorted, or the method throws before changing
            // any row.
            if (Accessor.IsFilteredSorted || td.Accessor.IsFilteredSorted)
                throw new InvalidOperationException("Cannot use UpdateBySourceGuid when document's accessor is filtered or sorted");

            int updatedCount = 0;
            // otherIndex survives across outer iterations, so each search starts just after the
            // previous match.
            int otherIndex = -1;
            for (int i = 0; i < Accessor.RowCount; i++)
            {
                TranslationRow own = Accessor[i];
                for (int j = 0; j < td.Accessor.RowCount; j++)
                {
                    // The modulo wraps the search round the other document. With the same order,
                    // row 0 matches at index 0, row 1 at index 1, and so on, one comparison each.
                    // A row with no match makes a full lap back to where it started and is left
                    // unchanged. When the other document has no rows the inner loop does not run,
                    // so the modulo is never evaluated.
                    otherIndex = (otherIndex + 1) % td.Accessor.RowCount;
                    TranslationRow other = td.Accessor[otherIndex];
                    if (other.RowID == own.RowID)
                    {
                        // The decoration is deep-copied through a byte buffer so the new row gets
                        // its own instance. Only the translation state comes from the other row;
                        // source, meta and the rest of the decoration stay this document's, and
                        // the row is rechecked with fast QA.
                        RowDecorationImpl decoration = ((RowDecorationImpl)own.Decoration).CloneThroughByteBuffer();
                        decoration.TranslationState = other.Decoration.TranslationState;
                        Accessor.ReplaceRow(i, new TranslationRowImpl(own.Source, other.Target, own.Meta, decoration));
                        RefreshErrorsForRowFast(i, false);
                        updatedCount++;
                        break;
                    }
                }
            }
            return updatedCount;
        }

        /// <summary>
        /// True when both documents have equal source segments row by row. Written from its caller,
        /// 120's older import controller (bilingual RTF update); same conditions as SourceSegmentMatchById.
        /// </summary>
        public bool SourceSegmentMatchByContent(TranslationDocument td)
        {
            // Same preconditions as SourceSegmentMatchById, but the rows are compared by source
            // content with Segment.Equals instead of by id.
            if (Accessor.IsFilteredSorted || td.Accessor.IsFilteredSorted)
                throw new InvalidOperationException("Cannot use SourceSegmentMatchByContent when document's accessor is filtered or sorted");
            if (Accessor.RowCount != td.Accessor.RowCount)
                throw new InvalidOperationException("Cannot use SourceSegmentMatchByContent if segment number is different");
            for (int i = 0; i < Accessor.RowCount; i++)
            {
                if (!Segment.Equals(Accessor[i].Source, td.Accessor[i].Source))
                    return false;
            }
            return true;
        }

        public void OnBeforeExportDocument(out int errors, out int warnings, out int unconfirmed, out int empty)
        {
            // Edits in the control are flushed and saved on its thread before any counting, so the
            // figures include them; this call goes through DocumentControl without a null check.
            Bridarix.Utils.InvokeHelper.SyncInvoke(this.documentControl, () => this.DocumentControl.FlushAndSave());

            if (Accessor.IsFilteredSorted)
            {
                // A filtered or sorted document can be exported only when there is a control to
                // reset it; without one the export is refused with an exception.
                if (DocumentControl == null)
                    throw new InvalidOperationException("Cannot export documents with on the fly filtering/sorting on");

                Bridarix.Utils.InvokeHelper.SyncInvoke(this.documentControl, new Action(this.DocumentControl.ResetFilterAndSorting));
            }

            // Errors are refreshed for every editable row and the document saved before counting,
            // so the error, warning, unconfirmed and empty counts reflect the current content.
            RefreshAllErrorsFast();
            SaveDocument();
            Bridarix.Utils.InvokeHelper.SyncInvoke(this.documentControl, () => ((MainWindowCommandControl)this.documentControl).UpdateView());
            Accessor.GetDocumentErrorWarningCount(out errors, out warnings, out unconfirmed, out empty);
        }

        /// <summary>
        /// The Full counts come from the accessor's totals over all rows, whereas ViewRowCount and
        /// RowCount give the rows of the current filtered or sorted view.
        /// </summary>
        public int FullRowCount => Accessor.AllRowCount;

        public int FullWordCount => Accessor.AllWordCount;

        public int FullCharCount => Accessor.AllCharCount;

        public int ViewRowCount => Accessor.RowCount;

        public bool IsDynamicView => Accessor.IsFilteredSorted;

        public int RowCount => Accessor.RowCount;

        #region "IFindReplaceable stuff"

        public int SearchSegmentCount => ViewRowCount;

        /// <summary>
        /// Empty means no rows in the current view, which can happen under a filter even when the
        /// document itself has rows.
        /// </summary>
        public bool IsEmpty => Accessor.RowCount == 0;


        public DocumentEditPosition SearchPosition
        {
            get
            {
                // Without a control there is no search position and null is returned; the setter
                // below likewise does nothing without a control.
                if (DocumentControl != null)
                    return DocumentControl.SearchPosition;
                else
                    return null;
            }
            set
            {
                if (DocumentControl != null)
                    DocumentControl.EditPosition = value;
            }
        }

        /// <summary>
        /// Search may wrap from the last row back to the first.
        /// </summary>
        public bool CanWrapAround => true;

        public List<SearchableItem> GetSearchableItems(int rowIx)
        {
            // A row index past the view returns null, which FindPositionToGridPosition treats as
            // an invalid position.
            if (rowIx >= Accessor.RowCount)
                return null;

            TranslationRow row = Accessor[rowIx];
            // The order of items is fixed: source at index 0, target at 1, then the context id
            // when present, then comments. FindPosition's SearchableIndex refers to these
            // positions, so changing the order breaks the mapping back to grid positions.
            var result = new List<SearchableItem>
                {
                    new SearchableItem(row.Source, rowIx, FindWhereScope.Source, SourceOrTargetSide.Source),
                    new SearchableItem(row.Target, rowIx, FindWhereScope.Target, SourceOrTargetSide.Target),
                };
            if (!String.IsNullOrEmpty(row.Meta.ContextId))
                result.Add(new SearchableItem(row.Meta.ContextId, rowIx, FindWhereScope.ContextId, SourceOrTargetSide.Context));
            // Comments are grouped as regular, then source, then target, each becoming one
            // searchable item whose side follows what it applies to.
            List<Comment> comms = GetCommentsForFind(row);
            if (comms != null)
                result.AddRange(comms.ConvertAll(c => new SearchableItem(c.Text, rowIx, FindWhereScope.Comment, getCommentSide(c.AppliesTo))));

            return result;
        }

        internal List<Comment> GetCommentsForFind(TranslationRow row)
        {
            var result = new List<Comment>();
            var regularComments = new List<Comment>();
            var sourceComments = new List<Comment>();
            var targetComments = new List<Comment>();

            // Deleted comments are skipped; the others are split by what they apply to so that the
            // result keeps the groups in a fixed order.
            foreach (Comment comm in row.Decoration.Comments.Where(c => !c.IsDeleted))
            {
                switch (comm.AppliesTo)
                {
                    case CommentAppliesTo.SourceRange:
                    case CommentAppliesTo.SourceSegmentRange:
                        sourceComments.Add(comm);
                        break;

                    case CommentAppliesTo.TargetRange:
                    case CommentAppliesTo.TargetSegmentRange:
                        targetComments.Add(comm);
                        break;

                    default:
                        regularComments.Add(comm);
                        break;
                }
            }

            result.AddRange(regularComments);
            result.AddRange(sourceComments);
            result.AddRange(targetComments);
            return result;
        }

        private SourceOrTargetSide getCommentSide(CommentAppliesTo appliesTo)
        {
            // Source ranges map to the source side, target ranges to the target side, and every
            // other kind to the context side.
            if (appliesTo == CommentAppliesTo.SourceRange || appliesTo == CommentAppliesTo.SourceSegmentRange)
                return SourceOrTargetSide.Source;

            if (appliesTo == CommentAppliesTo.TargetRange || appliesTo == CommentAppliesTo.TargetSegmentRange)
                return SourceOrTargetSide.Target;

            return SourceOrTargetSide.Context;
        }

        public FindPosition GridPositionToFindPosition(DocumentEditPosition pos)
        {
            if (pos == null)
                return null;

            // Grid side 2, the target, becomes searchable index 1; any other side becomes index 0,
            // the source.
            return new FindPosition(pos.Row,
                pos.Side == 2 ? 1 : 0,
                pos.CharPos,
                pos.ExpandedCharPos);
        }

        public DocumentEditPosition FindPositionToGridPosition(FindPosition pos)
        {
            if (pos == null)
                return null;

            // Indexes 0 and 1 map straight to the source side 1 and the target side 2 with the
            // character positions kept; context and comment items are looked up below.
            if (pos.SearchableIndex == 0 || pos.SearchableIndex == 1)
            {
                return new DocumentEditPosition()
                    {
                        Row = pos.RowIx,
                        Side = (pos.SearchableIndex == 0) ? 1 : 2,
                        CharPos = pos.CharPos, ExpandedCharPos = pos.ExpandedCharPos,
                        Length = 0, ExpandedLength = 0
                    };
            }

            // Context and comment matches cannot be placed inside the grid text, so the result
            // marks only the row and side, with an empty range at the start and an invalid
            // expanded range.
            List<SearchableItem> searchables = GetSearchableItems(pos.RowIx);
            if (searchables == null || searchables.Count <= pos.SearchableIndex)
            {
                Debug.Fail("Find Position is invalid");
                return null;
            }

            SearchableItem item = searchables[pos.SearchableIndex];
            DocumentEditPosition result = new DocumentEditPosition
                {
                    Row = pos.RowIx,
                    Side = item.Side == SourceOrTargetSide.Source ? 1 : 2,
                    Range = CharRange.CreateFromStartLength(CharIndex.Zero, 0),
                    ExpandedRange = IntRange.Invalid,
                };
            return result;
        }

        public Segment GetSegmentAtPosition(DocumentEditPosition position)
        {
            // Side 1 reads the source; any other side value reads the target.
            return position.Side == 1 ? Accessor[position.Row].Source : Accessor[position.Row].Target;
        }


        public Guid MatchAddWarning(DocumentEditPosition position, SegmentCheckInfo warning, bool updateUI)
        {
            // The match is stored on the row as a find/replace mark; the view is refreshed on the
            // control's thread only when asked and a control exists. The row id returned
            // identifies the marked row.
            Accessor.AddFindReplaceMark(position.Row, warning);
            if (updateUI && DocumentControl != null)
                Bridarix.Utils.InvokeHelper.SyncInvoke(documentControl, () => ((MainWindowCommandControl)documentControl).UpdateView());

            return Accessor[position.Row].RowID;
        }

        public DocumentEditPosition SelectionEndPosition
        {
            get { return DocumentControl?.RowSelectionEndPosition; }
        }

        public void ShowMatch(FindResult position)
        {
            DocumentControl?.ShowMatch(position);
        }

        public void ShowSegmentByGuid(Guid segmentGuid)
        {
            if (documentControl != null)
                DocumentControl.ShowSegmentByGuid(segmentGuid);
        }

        public void StartSearch(bool replaceAll, bool markAll)
        {
            // The active row is saved first, so the search sees what the user typed.
            DocumentControl?.SaveActiveRow();

            // Replace-all clears the find/replace marks and the filtering markers; mark-all clears
            // only the find/replace marks; a plain find clears nothing.
            if (replaceAll)
                ClearFindReplaceAndFilteringMarks(false);
            else if (markAll)
                ClearFindReplaceMarks();
        }

        public void EndOfFindReplaceOperation()
        {
        }

        public SegmentReplaceResult Replace(DocumentEditPosition p, ReplaceOptions replaceOptions, ISegmentExpandedFormatConverter expandedFormatConverter)
        {
            // Source-side replacement is refused unless the user setting allows it; side 2 is the
            // target.
            if (!UserApplicationData.Instance.AllowReplacementsInSourceSegments && p.Side != 2)
                throw new ArgumentException("Replace position can not be source side.", "p");

            // A locked or read-only target optionally shows an error box and then always throws
            // ReplaceFailedException, so callers such as replace-all must handle it.
            if (!Accessor.IsTargetEditable(p.Row))
            {
                if (replaceOptions.AskOrWarnIfProblem)
                    MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(parentForm, RentaZoResourceManager.Instance.GetString("FindReplace.TranslationDoc.ErrorReplaceLockedRow"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new ReplaceFailedException("Cannot replace in locked or readonly row.");
            }
            Segment seg = (p.Side == 1) ? Accessor[p.Row].Source : Accessor[p.Row].Target;

            // The first attempt uses the caller's SaveFormatting choice and the change-tracking
            // setting for the current user role; FindWhat is passed only in regex mode, otherwise
            // null.
            SegmentReplaceResult replaceResult = SegmentReplacer.ReplaceInSegment(
                new SegmentReplaceParams(seg, replaceOptions.Replacement, p.Range, p.ExpandedRange,
                    replaceOptions.MatchCase, replaceOptions.SaveFormatting, Accessor.UserName,
                    GetChangeTrackingEnabledStateForCurrentUserRole().IsChangeTrackingEnabled(),
                    replaceOptions.ExpandedTags, expandedFormatConverter, replaceOptions.TagList, p.Side == 1),
                replaceOptions.Regex ? replaceOptions.FindWhat : null);

            bool suc = replaceResult.Succeeded;
            
            // When the first attempt fails and asking is allowed, the user is asked whether to
            // replace anyway; a yes repeats the replacement with SaveFormatting off, and a no
            // leaves the failed result to be returned.
            if (!suc && replaceOptions.AskOrWarnIfProblem)
                if (MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(parentForm, RentaZoResourceManager.Instance.GetString("FindReplace.SpoilFormattingQuestion"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    replaceResult = SegmentReplacer.ReplaceInSegment(
                        new SegmentReplaceParams(seg, replaceOptions.Replacement, p.Range, p.ExpandedRange,
                            replaceOptions.MatchCase, false, Accessor.UserName,
                            GetChangeTrackingEnabledStateForCurrentUserRole().IsChangeTrackingEnabled(),
                            replaceOptions.ExpandedTags, expandedFormatConverter, replaceOptions.TagList, p.Side == 1),
                        replaceOptions.Regex ? replaceOptions.FindWhat : null);


                    suc = replaceResult.Succeeded;
                }


            if (suc)
            {
                // The edit goes through EditableRowData so state, text and range updates reach the
                // accessor as one change; the row becomes PartiallyEdited on either side.
                EditableRowData row = new EditableRowData(Accessor[p.Row]);
                row.TranslationState = TranslationStates.PartiallyEdited;
                int replacedlen = p.Length;
                if (p.Side == 1)
                {
                    row.EditedSource = replaceResult.Segment;
                    // Ranges on the edited side are shifted to follow the replacement, using the
                    // found length p.Length and the replacement length from the result.
                    regenerateSegmentRanges(row.EditedSource, row.SourceRanges, p.CharPos, replacedlen, replaceResult.Length);
                }
                else
                {
                    row.Target = replaceResult.Segment;
                    regenerateSegmentRanges(row.Target, row.TargetRanges, p.CharPos, replacedlen, replaceResult.Length);
                }
                // Target and row info are written with a Replace undo message; a source edit, if
                // any, is written separately afterwards with its regenerated ranges.
                Accessor.SetTargetAndInfoFromView(p.Row, row, RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Replace"));

                if (row.EditedSource != null)
                    Accessor.SetSourceFromView(p.Row, row.EditedSource, row.SourceRanges);

                 // QA runs in fast mode even during replace-all, so errors stay consistent with
                 // the new text.
                 RefreshErrorsForRowFast(p.Row, false);
                 if (replaceOptions.SaveAndUpdateUI) // optimization in the case of replace all ops
                 {
                     // Saving, the view refresh and the caret move are all skipped when
                     // SaveAndUpdateUI is false, leaving them to the caller of a batch.
                     SaveDocument();

                     // status bar
                     Bridarix.Utils.InvokeHelper.SyncInvoke(documentControl, () => ((MainWindowCommandControl)documentControl).UpdateView());

                     if (row.EditedSource != null)
                         Accessor.ClearHighlights(p.Row);// Invalidate all QA highlights on source as it was invalidated after Find/Replace. And it will be set again when running QA process

                     // update editbox
                     IEditBox eb = DocumentControl.ActiveEditBox;
                     // Column 0 of the grid is the source side 1, any other column the target side
                     // 2, matching the convention of DocumentEditPosition.Side.
                     int side = DocumentControl.ActiveColumn == 0 ? 1 : 2;

                     // The caret is moved only when the active edit box shows the replaced row and
                     // side, placing it right after the inserted text.
                     if (DocumentControl.ActiveRowIndex == p.Row && side == p.Side && eb != null)
                         Bridarix.Utils.InvokeHelper.SyncInvoke(DocumentControl, () => eb.TrackedSetCaret(p.CharPos + replaceResult.Length));
                 }
            }
            return replaceResult;
        }
        private void regenerateSegmentRanges(Segment segment, List<SegmentRange> segmentRanges, CharIndex replaceStart, int foundTextLength, int replacementLength)
        {
            // Ranges overlapping the replaced text are dropped; ranges before it keep their
            // position; ranges after it shift by the length change. For example, replacing 3
            // characters at 2 with 5 characters moves a range starting at 10 to 12. A replacement
            // that ends exactly at a range's start still counts as before it.
            List<SegmentRange> beforeReplace = new List<SegmentRange>();
            foreach (SegmentRange oldRange in segmentRanges)
            {
                int effToBeCorrected = 0;

                if (replaceStart >= oldRange.Range.Start)
                {
                    // Replacement starting inside the range drops it; starting at or after its end
                    // leaves the range in place with no shift.
                    if (replaceStart < oldRange.Range.End)
                        continue;

                    effToBeCorrected = 0;
                }
                else
                {
                    // Replacement text reaching past the range start overlaps it, so the range is
                    // dropped.
                    if (replaceStart + foundTextLength > oldRange.Range.Start)
                        continue;

                    effToBeCorrected = replacementLength - foundTextLength;
                }

                // Shifted ranges that would start before 0 or end past the segment's FinalView
                // length are discarded instead of being clamped.
                if (oldRange.Range.Start.Value + effToBeCorrected < 0)
                    continue;

                if (oldRange.Range.End.Value + effToBeCorrected > segment.FinalView.Length)
                    continue;

                SegmentRange newRange = new SegmentRange(oldRange.OwnerGuid, oldRange.Range.Start + effToBeCorrected, oldRange.Range.Length, segment);
                beforeReplace.Add(newRange);
            }

            // The kept ranges are regenerated against the new segment and then written back into
            // the caller's list in place, so the list object passed in is the one that changes.
            var toBeAdded = SegmentRange.RegenerateSegmentRanges(segment, beforeReplace);
            segmentRanges.Clear();
            segmentRanges.AddRange(toBeAdded);
        }

        public void ClearFindReplaceMarks()
        {
            // Edits are flushed and saved on the control's thread before the marks are cleared, so
            // the clearing works on the current rows; every row then loses its marks, including
            // highlights.
            Bridarix.Utils.InvokeHelper.SyncInvoke(documentControl, () => FlushControlAndSave());

            for (int i = 0; i != Accessor.RowCount; i++)
                Accessor.ClearFindReplaceMarks(i, false);

            Bridarix.Utils.InvokeHelper.SyncInvoke(documentControl, () => ((MainWindowCommandControl)documentControl).UpdateView());
        }

        public void ClearFindReplaceAndFilteringMarks(bool onlyHighlights = false)
        {
            // Like ClearFindReplaceMarks but also clears filtering markers; onlyHighlights is
            // passed to the accessor to limit which find/replace marks are cleared.
            Bridarix.Utils.InvokeHelper.SyncInvoke(documentControl, () => FlushControlAndSave());
            for (int i = 0; i != Accessor.RowCount; i++)
            {
                Accessor.ClearFindReplaceMarks(i, onlyHighlights);
                Accessor.ClearFilteringMarkers(i);
            }
            Bridarix.Utils.InvokeHelper.SyncInvoke(documentControl, () => ((MainWindowCommandControl)documentControl).UpdateView());
        }

        public void ClearAllChangeMarks()
        {
            // Change marks are cleared on every row of the current view without an undo block or a
            // save.
            for (int i = 0; i != Accessor.RowCount; i++)
            {
                Accessor.ClearChangeMark(i);
            }
            Bridarix.Utils.InvokeHelper.SyncInvoke(documentControl, () => ((MainWindowCommandControl)documentControl).UpdateView());
        }

        internal void updateDisplayName()
        {
            FireDisplayNameChanged();
        }

        internal int newFilter(DocumentFilteringOptions dfo, int currentRowOriginalIX)
        {
            // Saved first so the rows being filtered hold the latest content.
            SaveDocument();
            int currentRowNewIX;
            // Options meaning no filtering drop the filter; otherwise a predicate is built and a
            // clone of the options handed to the accessor. Either way the current row's new index
            // is returned, and the display name is refreshed because its prefix depends on the
            // filtered state.
            if (dfo.IsNoFiltering())
                currentRowNewIX = Accessor.DropFilter(currentRowOriginalIX);
            else
                currentRowNewIX = Accessor.Filter(new FilterPredicate(dfo), currentRowOriginalIX, dfo.Clone() /* clone just in case */);
            this.updateDisplayName();
            return currentRowNewIX;
        }

        public static int SortingCompare(TranslationRow row1, TranslationRow row2, IKnowRepetitions repetitionInformation, Guid documentGuid1, Guid documentGuid2, DocumentSortingOptions sortingOptions)
        {
            // Each option compares its key and breaks ties with the plain source text. Reverse
            // options for text length, match rate and repetitions fall back to reverse source
            // order, while TargetTextLength, LastModified, LastModifiedReverse, Status and
            // StatusReverse use ascending source order. NoSorting throws, and options not listed
            // return 0.
            switch (sortingOptions)
            {
                case DocumentSortingOptions.NoSorting:
                    throw new InvalidOperationException("SortingCompare called for NoSorting mode");

                case DocumentSortingOptions.SourceTextAlphabetical:
                    return row1.Source.FinalView.PlainText.CompareTo(row2.Source.FinalView.PlainText);
                case DocumentSortingOptions.SourceTextReverseAl:
                    return row2.Source.FinalView.PlainText.CompareTo(row1.Source.FinalView.PlainText);
                case DocumentSortingOptions.TargetTextAlphabetical:
                    return row1.Target.FinalView.PlainText.CompareTo(row2.Target.FinalView.PlainText);
                case DocumentSortingOptions.TargetTextReverse:
                    return row2.Target.FinalView.PlainText.CompareTo(row1.Target.FinalView.PlainText);

                case DocumentSortingOptions.SourceTextLength:
                    {
                        // Lengths of the final plain text are compared first; equal lengths, such
                        // as 5 and 5, fall back to alphabetical source text.
                        int ret = row1.Source.FinalView.PlainText.Length.CompareTo(row2.Source.FinalView.PlainText.Length);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }

                case DocumentSortingOptions.SourceTextLengthReverse:
                    {
                        int ret = row2.Source.FinalView.PlainText.Length.CompareTo(row1.Source.FinalView.PlainText.Length);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextReverseAl);
                        return ret;
                    }

                case DocumentSortingOptions.TargetTextLength:
                    {
                        int ret = row1.Target.FinalView.PlainText.Length.CompareTo(row2.Target.FinalView.PlainText.Length);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }
                case DocumentSortingOptions.TargetTextLengthReverse:
                    {
                        int ret = row2.Target.FinalView.PlainText.Length.CompareTo(row1.Target.FinalView.PlainText.Length);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextReverseAl);
                        return ret;
                    }

                case DocumentSortingOptions.FinalMatchrate:
                    {
                        int ret = row1.Decoration.CompareMatchrateTo(row2.Decoration);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }
                case DocumentSortingOptions.FinalMatchrateReverse:
                    {
                        int ret = row2.Decoration.CompareMatchrateTo(row1.Decoration);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextReverseAl);
                        return ret;
                    }

                case DocumentSortingOptions.RepetitionCount:
                    {
                        if (repetitionInformation == null)
                            throw new InvalidOperationException("Repetition information not provided.");

                        bool dummy;
                        int socc1, socc2;
                        // Rows that are not repetitions count as 1 occurrence. If row1 occurs 3
                        // times and row2 is not a repetition, 3 is compared with 1 and row1 sorts
                        // after row2; the reverse option swaps the operands.
                        bool x = repetitionInformation.IsRepetition(documentGuid1, row1.RowID, out dummy, out socc1);
                        bool y = repetitionInformation.IsRepetition(documentGuid2, row2.RowID, out dummy, out socc2);

                        int repspacecount1 = 1;
                        int repspacecount2 = 1;
                        if (x)
                            repspacecount1 = socc1;

                        if (y)
                            repspacecount2 = socc2;

                        int ret = repspacecount1.CompareTo(repspacecount2);

                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }

                case DocumentSortingOptions.RepetitionCountReverse:
                    {
                        if (repetitionInformation == null)
                            throw new InvalidOperationException("Repetition information not provided.");

                        bool dummy;
                        int socc1, socc2;
                        bool x = repetitionInformation.IsRepetition(documentGuid1, row1.RowID, out dummy, out socc1);
                        bool y = repetitionInformation.IsRepetition(documentGuid2, row2.RowID, out dummy, out socc2);

                        int repspacecount1 = 1;
                        int repspacecount2 = 1;
                        if (x)
                            repspacecount1 = socc1;

                        if (y)
                            repspacecount2 = socc2;

                        int ret = repspacecount2.CompareTo(repspacecount1);

                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextReverseAl);
                        return ret;
                    }

                case DocumentSortingOptions.LastModified:
                    {
                        int ret = row1.Decoration.LastModified.CompareTo(row2.Decoration.LastModified);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }

                case DocumentSortingOptions.LastModifiedReverse:
                    {
                        int ret = row2.Decoration.LastModified.CompareTo(row1.Decoration.LastModified);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }

                case DocumentSortingOptions.Status:
                    {
                        int ret = row1.Decoration.TranslationState.CompareTo(row2.Decoration.TranslationState);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }

                case DocumentSortingOptions.StatusReverse:
                    {
                        int ret = row2.Decoration.TranslationState.CompareTo(row1.Decoration.TranslationState);
                        if (ret == 0)
                            return SortingCompare(row1, row2, repetitionInformation, documentGuid1, documentGuid2, DocumentSortingOptions.SourceTextAlphabetical);
                        return ret;
                    }
            }

            // Reached only by options no case handles; those rows compare as equal.
            return 0;
        }

        public bool IsSorted => Accessor.IsSorted;

        public bool IsFiltered => Accessor.IsFiltered;

        internal int reSort(DocumentSortingOptions sortingOptions, int currentRowOriginalIX)
        {
            using CursorChanger cuch = new CursorChanger(Cursors.WaitCursor);
            // Saved first so sorting sees the latest content; the wait cursor stays until the
            // method ends.
            this.SaveDocument();
            int currentRowNewIX;
            if (sortingOptions == DocumentSortingOptions.NoSorting)
                currentRowNewIX = Accessor.UnSort(currentRowOriginalIX);
            else
            {
                IKnowRepetitions transientRepInfoHolder = null;
                // Repetition sorting fetches repetition data for this document from the project
                // and reapplies the current filter, if any, before sorting; the control's
                // reset-filter command is enabled when a control exists.
                if (sortingOptions == DocumentSortingOptions.RepetitionCount || sortingOptions == DocumentSortingOptions.RepetitionCountReverse)
                {
                    DocumentFilteringOptions? currentFilter = this.Accessor.GetCurrentFilterOptions();
                    transientRepInfoHolder = Environment.Project.RepDetectDocument(this.DocumentGuid);
                    if (currentFilter.HasValue)
                    {
                        this.Accessor.Filter(new FilterPredicate(currentFilter.Value), currentRowOriginalIX, currentFilter.Value.Clone()/* clone just in case */);
                        if (DocumentControl != null)
                            DocumentControl.EnableResetFilter();
                    }
                }
                // The sort predicate carries the repetition data, which is null for every other
                // option; the display name is refreshed afterwards since its prefix follows the
                // sorted state.
                currentRowNewIX = Accessor.Sort(new DocSortPredicate(sortingOptions, transientRepInfoHolder, this.DocumentGuid), currentRowOriginalIX);
            }
            this.updateDisplayName();
            return currentRowNewIX;
        }

        #endregion

        public override string GetTargetLanguageCode()
        {
            return TargetLangCode;
        }

        // ISearchable

        public bool FindDataOrPositionChanged { get; set; }

        public override string GetSourceLanguageCode()
        {
            return Accessor.ProjectContext.SourceLangCode;
        }

        public List<SplitJoinRegion> FindSplitJoinedRegions(List<Guid> guidsOfOtherSourceSegmentCollection)
        {
            // Throws while filtered or sorted; the search works on the accessor's row collection
            // against the other collection's source guids.
            if (Accessor.IsFilteredSorted)
                throw new InvalidOperationException();

            return Accessor.Rows.FindSplitJoinedRegions(guidsOfOtherSourceSegmentCollection);
        }

        public void FlushControlAndSave()
        {
            // Does nothing without a control.
            if (DocumentControl != null)
            {
                DocumentControl.FlushAndSave();
            }
        }

        internal void RunOnTheFlyTagging(ISegmentTagger tagger)
        {
            // The filter is reset in the control and dropped in the accessor so the tagger sees
            // every row; this calls DocumentControl without a null check.
            if (Accessor.IsFilteredSorted)
            {
                DocumentControl.ResetFilterAndSorting();
                Accessor.DropFilter(-1);
            }

            Accessor.OpenFullCopy();
            try
            {
                for (int i = 0; i < Accessor.RowCount; i++)
                {
                    if (Accessor.IsReadonly(i)) continue;

                    // Copies of the range lists are handed to the tagger and the tagged segments
                    // saved with those copies, so the tagger's changes to ranges reach the row
                    // through SaveTaggedRow. Read-only rows are skipped.
                    List<SegmentRange> origSrcSegmRanges = new List<SegmentRange>(Accessor[i].Decoration.SourceSegmentRanges);
                    Segment taggedSrc = tagger.TagSegment(Accessor[i].Source, origSrcSegmRanges);

                    List<SegmentRange> origTgtSegmRanges = new List<SegmentRange>(Accessor[i].Decoration.TargetSegmentRanges);
                    Segment taggedTgt = tagger.TagSegment(Accessor[i].Target, origTgtSegmRanges);

                    Accessor.SaveTaggedRow(i, taggedSrc, origSrcSegmRanges, taggedTgt, origTgtSegmRanges);
                }
            }
            catch
            {
                Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
                throw;
            }
            string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RunRegexTagger");
            Accessor.CloseFullCopy(undoMessage);
        }

        public void RunOnTheFlyResegmentation()
        {
            // A minor version is created before anything else, so it exists even when the method
            // returns early because the document allows no split or join or has no boundary
            // information.
            var increaseParams = new MinorVersionCreateParams(MinorCreationReason.Formatting, Accessor.UserName, new MinorVersionDetailsCloned { SourceLanguage = RentaZoResourceManager.Instance.GetString("Project.Resegmentation.MinorVersion.Before.Message") });
            IncreaseMinorVersion(increaseParams);

            if (Accessor.NoSplitJoinSegmentsOfDocument) return;

            // Boundary information is loaded from the document's storage directory; without it
            // resegmentation cannot tell where a region must end, so the method returns.
            SegmentableRangeBoundaryInformation srbi = SegmentableRangeBoundaryInformation.Load(Accessor.DocumentStorageDirectory);
            if (srbi == null) return;

            if (Accessor.IsFilteredSorted)
            {
                Bridarix.Utils.InvokeHelper.SyncInvoke(this.DocumentControl, new Action(DocumentControl.ResetFilterAndSorting));
                Accessor.DropFilter(-1);
            }

            // The whole resegmentation is one undo step, followed by a second minor version that
            // records the state after it.
            Accessor.OpenFullCopy();
            try
            {
                this.resegmentDocument(srbi);
            }
            catch
            {
                Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));
                throw;
            }
            string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RunResegmentation");
            Accessor.CloseFullCopy(undoMessage);
            increaseParams = new MinorVersionCreateParams(MinorCreationReason.Formatting, Accessor.UserName, new MinorVersionDetailsCloned { SourceLanguage = RentaZoResourceManager.Instance.GetString("Project.Resegmentation.MinorVersion.After.Message") });
            IncreaseMinorVersion(increaseParams);
        }

        private void resegmentDocument(SegmentableRangeBoundaryInformation srbi)
        {
            // The segmentation handlers are initialized for the target language and disposed in
            // the finally block, even if a region fails.
            Accessor.ProjectContext.InitSegmentationHandlers(TargetLangCode);
            bool docChange = false;
            try
            {
                int regionStart = -1;
                for (int i = 0; i < Accessor.RowCount; i++)
                {
                    if (regionStart < 0)
                    {
                        // A region can start only at an editable row that allows both splitting
                        // and joining with the next row.
                        if (Accessor.IsReadonly(i) || !Accessor[i].Decoration.JoinWithNextAllowed || !Accessor[i].Decoration.SplitAllowed) continue;
                        regionStart = i;
                    }
                    else
                        if (Accessor.IsReadonly(i) || !Accessor[i].Decoration.JoinWithPreviousAllowed || !Accessor[i].Decoration.SplitAllowed || !srbi.BelongToSameRange(Accessor.Rows[i - 1].Meta.LastStructuralTagLabel, Accessor.Rows[i].Meta.FirstStructuralTagLabel))
                        {
                            // A row that is read-only, cannot join with the previous one, cannot
                            // split, or lies in a different structural range per the boundary
                            // information ends the region before it. Resegmenting may add or
                            // remove rows, so i is moved by the change in row count: a region of
                            // rows 4 to 6 that becomes 4 rows moves i from 7 to 8 before the
                            // decrement.
                            int originalRowcount = Accessor.RowCount;
                            docChange |= this.resegmentRegion(regionStart, i - regionStart);
                            int rowCountDelta = Accessor.RowCount - originalRowcount;
                            i += rowCountDelta;
                            i--; //the row that closed the region is examined again as a possible start of the next region
                            regionStart = -1;
                        }
                }
                // A region still open when the loop ends runs to the last row.
                if (regionStart >= 0)
                    docChange |= this.resegmentRegion(regionStart, Accessor.RowCount - regionStart);
            }
            finally 
            {
               translationEnvironment.DisposeSegmentationHandler();
            }

            // Only a changed document forces a full save.
            if (docChange)
            {
                SetFullSaveNeeded();
                this.SaveDocument();
            }
        }

        private bool resegmentRegion(int firstrow, int length)
        {
            bool docChanged = false;

            // Boundary k holds the character offset where original row k starts inside the joined
            // text, with one extra entry for the end, so three rows of lengths 10, 10 and 5 give
            // 0, 10, 20, 25.
            CharIndex[] origSegmentBoundaries = new CharIndex[length + 1];
            origSegmentBoundaries[0] = CharIndex.Zero;

            SegmentBuilder asOneSegmentBuilder = new SegmentBuilder();
            int lastStructuralId = -1;
            for (int i = 0; i < length; i++)
            {
                var row = Accessor[firstrow + i];
                // A marker character is inserted between rows whose structural labels differ, so
                // the segmenter sees the paragraph change; each row adds its leading whitespace,
                // source and trailing whitespace.
                if (lastStructuralId >= 0 && lastStructuralId != row.Meta.FirstStructuralTagLabel)
                    asOneSegmentBuilder.AppendChar('￼'); //paragraph on paragraph place marker
                asOneSegmentBuilder.AppendFormattedString(row.Meta.StartingWhitespaces);
                asOneSegmentBuilder.AppendSegment(row.Source);
                asOneSegmentBuilder.AppendFormattedString(row.Meta.EndingWhitespaces);
                lastStructuralId = row.Meta.LastStructuralTagLabel;
                origSegmentBoundaries[i + 1] = new CharIndex(asOneSegmentBuilder.Length);
            }
            // The segmenter's positions get the total length appended, so both lists end at the
            // same offset and the walk below ends together.
            var newSegmentBoundaries = translationEnvironment.SegmentationHandler.GetSegmentationPositions(asOneSegmentBuilder.ToSegment(), true).ToList();
            newSegmentBoundaries.Add(new CharIndex(asOneSegmentBuilder.Length));

            int currentRow = firstrow;
            int origSegmIdx = 0;
            int newSegmIdx = 0;

            //By nature both oldBoundaries and newBoundaries has the rows dimension as their own dimension.
            //As it goes, they have common positions by which the rows stared to be truncated or expanded, or will be reused.
            //Special case is when neither a row truncating or expanding operation happens, consequently both values are equal thus the original rows is enough without any changes (done).
            //Special case #2 is when after an expanding or a truncating operation, finding a new common position indicating the next point in the array
            //of rows to be reused as is, or to be truncated, or to be expanded again in the considered region (truncated or expanded).
            //The equal state is the first common point marking the place of the last changed row due to a truncating or expanding operation.
            //The last boundary markers are the length of the region segmented as a whole.
            do
            {
                // Worked example with rows at 0, 10, 20 and new marks at 20: 10 is below 20, so
                // rows are joined, origSegmIdx becomes 1 and boundary 1 is set back to 0. The next
                // pass sees 0 to 20 against 20, keeps the joined row, and ends because length
                // dropped to 1.
                var origLeft = origSegmentBoundaries[origSegmIdx];
                var origRight = origSegmentBoundaries[origSegmIdx + 1];
                var newMark = newSegmentBoundaries[newSegmIdx];

                if (origRight == newMark) //same boundary, reuse the row
                {
                    origSegmIdx++;
                    newSegmIdx++;
                    currentRow++;
                }
                else //different states
                {
                    var row = Accessor[currentRow];
                    if (origRight < newMark) //one more segment in the new rows than before, joining
                    {
                        Accessor.JoinSegments(currentRow, 2, true);
                        docChanged = true;
                        length--;
                        origSegmIdx++;
                        origSegmentBoundaries[origSegmIdx] = origSegmentBoundaries[origSegmIdx - 1];
                    }
                    if (origRight > newMark) //one less segment in the new rows than before, splitting
                    {
                        // The split position is relative to the row's source, so the offset of the
                        // new mark from the row start is reduced by the row's leading whitespace.
                        // For a single row 0 to 20 with marks 8 and 20 and no whitespace, the
                        // split is at 8; boundary 0 becomes 8, and the remainder 8 to 20 then
                        // matches 20 and is kept.
                        var newSourcePosition = newMark - origLeft - row.Meta.StartingWhitespaces.Length;
                        Accessor.SplitSegment(currentRow, newSourcePosition, true);
                        docChanged = true;
                        length++;   
                        currentRow++;
                        origSegmentBoundaries[origSegmIdx] = newMark;
                        newSegmIdx++;
                    }
                }
            } while (currentRow < firstrow + length);
            return docChanged;
        }

        public bool IsReadOnlyOldVersion => Accessor.IsReadOnlyOldVersion;
        /// <summary>
        /// A major version above -1 marks a document under versioning.
        /// </summary>
        public bool HasVersioning => Accessor.DocumentInfo.MajorVersion > -1;

        public void RebuildDocumentAccessorAndSetReadOnly(TranslationDocumentCore docCore, bool showingOlderMajorVersion)
        {
            // The project context, tag definitions, external preview info and LQA model of the
            // current accessor are reused for the new one.
            var projCtx = Accessor.ProjectContext;

            // Dirty flags on the loaded rows are cleared so the old version is not treated as
            // edited.
            foreach (var row in docCore.Rows)
                ((IRowDecorationStorage)row.__Decoration).ClearDirty();
            docCore.DocumentInfo.DBDocumentID = -2; //since the accessor created read-only, it will be never saved, which causes to have the ID not to be -1, level up this info to not to save this instance when closed

            docCore.IsReadOnlyOldVersion = true;

            // Stored before the accessor is replaced; it only affects PreviewPaths when that cache
            // is built.
            noPreviewShowingOlderMajorTracking = showingOlderMajorVersion;

            // The new read-only accessor replaces the live one, and the preview is refreshed over
            // all its rows with positions recalculated; this needs an attached control.
            _accessor = new DocumentAccessor(projCtx, docCore, Accessor.TagDefinition, Accessor.ExternalPreviewInfo, Accessor.DocumentLQAModel);

            DocumentControl.RefreshPreviewSegmentRange(0, _accessor.RowCount, true);
        }

        public void IncreaseMinorVersion(MinorVersionCreateParams createParams)
        {
            // The save that follows asks the accessor to keep the modification time and user.
            Accessor.IncreaseMinorVersion(createParams);
            this.SaveDocument(new SavePreferences { KeepModifTimeAndUser = true });
        }

        public void RevertToMinorVersion(int minorVersionToRevertTo)
        {
            // Reverting changes rows, so the document is saved right away.
            Accessor.RevertToMinorVersion(minorVersionToRevertTo);
            this.SaveDocument();
        }

        internal TranslationDocumentCore GetTrackingBaseForLastInsertedMatch()
        {
            // Builds a detached document from only the rows whose inserted match has both a source
            // and a target. Each becomes a row of that match's source and target with the original
            // meta and an empty decoration, under fresh dynamic info, counts and comments.
            var docCore = new TranslationDocumentCore(new DocumentInfo(DocumentInfo.StaticInfo,
                        new DocumentDynamicInfo(DocumentInfo.Name), new SegmentCounts(),
                        new DocumentComments(), null, DocumentAnalyzedSize.CreateNotAvailable()),
            Accessor.Rows.Where(r => r.Decoration.InsertedMatch?.Source != null && r.Decoration.InsertedMatch.Target != null).
                Select(r => new TranslationRowImpl(r.Decoration.InsertedMatch.Source, r.Decoration.InsertedMatch.Target, r.Meta, new RowDecorationImpl())).ToList(), Environment.ViewsMemberDocuments);

            return docCore;
        }

        public MajorVersionInfo DocVersion => Accessor.DocVersion;

        public void ResetDocumentSlices(IDocumentSliceInfo[] documentsSlices) => Accessor.ResetDocumentSlices(documentsSlices);

        /// <summary>
        /// With no control the accessor gets -1 as the active row when picking the role whose
        /// change-tracking setting applies.
        /// </summary>
        public ChangeTrackingEnabledStates GetChangeTrackingEnabledStateForCurrentUserRole() 
            => DocumentInfo.DynamicInfo.GetChangeTrackingEnabledStateForRole(Accessor.UserRoleForChangeTrackingSettings(DocumentControl == null ? -1 : DocumentControl.ActiveRowIndex));

        internal void LQASearchForDuplicates(LQAErrorSearchInfo errorInfo)
        {
            // Edits are flushed and saved first, and all rows changed by the search share one undo
            // step that the finally block closes even if the search throws.
            this.FlushControlAndSave();
            OpenFullUndoCopy();
            int i = 0;
            try
            {
                SegmentBuilder b = new SegmentBuilder();
                b.AppendString(errorInfo.HighlightedTxt);
                Segment highlightedText = b.ToSegment();
                b = new SegmentBuilder();
                b.AppendString(errorInfo.CorrectedTxt);
                Segment correctedText = b.ToSegment();
                string uname = Accessor.ProjectContext.UserName;
                List<LQACommentItem> comments = new List<LQACommentItem>();
                // Every added error carries a standard duplicate comment, followed by the
                // reviewer's own comment when one was given.
                comments.Add(new LQACommentItem(uname, new TimeStamp(DateTime.Now), RentaZoResourceManager.Instance.GetString("LQAErrorEditor.DuplicateErrorComment")));
                if(!string.IsNullOrEmpty(errorInfo.Comment))
                    comments.Add(new LQACommentItem(uname, new TimeStamp(DateTime.Now), errorInfo.Comment));
                for (int idx = 0; idx < Accessor.RowCount; ++idx)
                {
                    // The control's active row holds the original error and is skipped; this reads
                    // DocumentControl without a null check.
                    if (DocumentControl.ActiveRowNum == idx)
                        continue; //skip this row since it's the original one
                    bool errorExists = false;
                    foreach (LQAErrorInfo existingError in Accessor[idx].Decoration.LQAErrors)
                    {
                        // A row already holding an error with the same category, subcategory,
                        // severity and original text is skipped, so repeating the search adds no
                        // duplicates.
                        if (existingError.CategoryIdx == errorInfo.CatIdx && existingError.SubCategoryIdx == errorInfo.SubcatIdx && existingError.SeverityIdx == errorInfo.SevIdx && existingError.OriginalText.FinalPlainText == errorInfo.HighlightedTxt)
                        {
                            errorExists = true;
                            break;
                        }
                    }
                    if (errorExists)
                        continue;
                    Segment text = Accessor[idx].Target;
                    int next = getNextMatch(text, highlightedText.FinalText, 0);
                    List<CharIndex> foundPositions = new List<CharIndex>();
                    while (next > -1)
                    {
                        // Final-text positions are mapped to change-tracked positions, because the
                        // splice and the stored error positions work in change-tracked
                        // coordinates.
                        CharIndex origPos = text.FinalPos2ChangeTrackedPos(next);
                        if (errorInfo.ReviewerChangedText)
                        {
                            SegmentBuilder sb = new SegmentBuilder();
                            sb.AppendSegment(text.ChangeTrackedSubsegment(CharIndex.Zero, origPos.Value));
                            sb.AppendSegment(correctedText);
                            sb.AppendSegment(text.ChangeTrackedSubsegment(origPos + highlightedText.Length));
                            text = sb.ToSegment();
                            Accessor.SetTarget(idx, text);
                        }
                        foundPositions.Add(origPos);
                        // The search resumes after the inserted correction when the reviewer
                        // changed the text, otherwise after the match. For target abc abc,
                        // highlight abc and correction xyz, the first hit at 0 gives xyz abc, the
                        // search resumes at 3 and hits 4, giving xyz xyz, and the third search
                        // from 7 finds nothing: two errors.
                        next = getNextMatch(text, highlightedText.FinalText, next + (errorInfo.ReviewerChangedText ? correctedText.Length : highlightedText.Length));
                    }
                    if (foundPositions.Count > 0)
                    {
                        // One LQA error is added per occurrence at its change-tracked position,
                        // with the correction or highlight length as its extent, and the row is
                        // set to Rejected.
                        i += foundPositions.Count;
                        int helperLen = errorInfo.ReviewerChangedText ? correctedText.Length : highlightedText.Length;

                        foreach (CharIndex pos in foundPositions)
                        {
                            LQAErrorInfo newError = new LQAErrorInfo(
                                Guid.NewGuid(),
                                errorInfo.CatIdx,
                                errorInfo.SubcatIdx, 
                                errorInfo.SevIdx,
                                highlightedText, 
                                correctedText, 
                                comments, 
                                uname, 
                                errorInfo.ReviewerChangedText,
                                true);

                            Accessor.AddLQAError(idx, newError, pos, helperLen);
                        }
                        Accessor.SetTranslationStateNotConfirmed(idx, TranslationStates.Rejected);
                    }
                }
            }
            finally
            {
                string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.LQAFindDuplicates");
                CloseFullUndoCopyIfOpen(undoMessage);
            }

            this.SaveDocument();
            if (DocumentControl != null)
            {
                ((MainWindowCommandControl)this.DocumentControl).UpdateView();
                string convString = RentaZoResourceManager.Instance.GetString("Translation.LQADuplicateDetect.Report");
                // The report passes RowCount - 1 as the rows searched, since the original row is
                // skipped, and i as the total number of errors added.
                convString = string.Format(convString, this.Accessor.RowCount - 1, i);
                MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(this.parentForm, convString, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private static int getNextMatch(SegmentFinalView segment, FormattedString match, int startFrom)
        {
            // Searches the final-view text from startFrom; the result is -1 when there is no
            // further match.
            return segment.Text.IndexOf(match, startFrom, true);
        }
        
        internal int AcceptLQAError(int rowIdx, Guid errorGuid, bool returnNextRowIndex, out bool replaceTargetOk)
        {
            this.FlushControlAndSave();
            // The error is read before it is deleted because its texts and correction flag are
            // still needed below.
            LQAErrorInfo errInfo = Accessor[rowIdx].Decoration.LQAErrors[errorGuid];
            Accessor.DeleteLQAError(rowIdx, errorGuid);

            replaceTargetOk = true;
            // When the reviewer did not change the text, accepting applies the correction now.
            // This needs exactly one range for the error and an unchanged target; otherwise
            // replaceTargetOk reports that the text was left as is.
            if (!errInfo.IsCorrectedByReviewer)
            {
                List<SegmentRange> segRanges = Accessor[rowIdx].Decoration.GetSegmentRangesForObject(false, errorGuid);
                if (segRanges == null || segRanges.Count != 1)
                {
                    replaceTargetOk = false;
                }
                else
                {
                    SegmentRange segRange = segRanges[0];
                    if (!findAndReplaceLqaErrorInTarget(rowIdx, segRange, errInfo.OriginalText, errInfo.CorrectedText))
                    {
                        replaceTargetOk = false;
                    }
                }
            }

            // Accepting always leaves the row PartiallyEdited and saves, syncs and repaints.
            Accessor.SetTranslationStateNotConfirmed(rowIdx, TranslationStates.PartiallyEdited);
            SaveSyncAndUpdateView();

            // The same row index comes back while it still has errors or when no next row is
            // wanted.
            if (Accessor[rowIdx].Decoration.LQAErrors.Count > 0)
                return rowIdx;

            if (!returnNextRowIndex)
                return rowIdx;

            int retIdx = -1;
            // The search starts at rowIdx itself, which has no errors left at this point, so the
            // first row found lies after it; -1 means no later row has errors.
            for (int i = rowIdx; i < Accessor.RowCount; i++)
            {
                if (Accessor[i].Decoration.LQAErrors.Count > 0)
                {
                    retIdx = i;
                    break;
                }
            }

            return retIdx;
        }

        internal void IgnoreAllWarnings(string generatorAndCode, bool onlyExactDescription, string displayShortText, bool onlyExactLongDescription, string displayLongText)
        {
            this.FlushControlAndSave();
            // All ignore changes share one undo step that the finally block closes, and the
            // document is saved and synced afterwards.
            OpenFullUndoCopy();
            try
            {
                for (int i = 0; i < Accessor.RowCount; i++)
                {
                    if (Accessor.IsReadonly(i))
                        continue;
                    ReadOnlyCollection<SegmentCheckInfo> warnings = Accessor[i].Decoration.Warnings;
                    if (warnings != null)
                    {
                        foreach (SegmentCheckInfo w in warnings)
                        {
                            bool setIgnore = false;
                            // An exact long description matches by localized long text alone;
                            // otherwise the generator and code must match, and with
                            // onlyExactDescription the localized short text too. Read-only rows
                            // are skipped.
                            if (onlyExactLongDescription)
                            {
                                setIgnore = LocalizationHelper.GetLocalizedLongText(w) == displayLongText;
                            }
                            else
                            {
                                setIgnore = (w.GeneratorAndCode == generatorAndCode);
                                if (onlyExactDescription)
                                    setIgnore = setIgnore && LocalizationHelper.GetLocalizedShortText(w) == displayShortText;
                            }
                            if (setIgnore)
                            {
                                Accessor.SetWarningIgnored(i, w, new IgnoreInfo(Accessor.UserName, ""));
                            }
                        }
                    }
                }
            }
            finally
            {
                string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.QAIgnoredAll");
                CloseFullUndoCopyIfOpen(undoMessage);
            }

            SaveSyncAndUpdateView();
        }

        internal void ChangeQAWarningIgnored(int rowIdx, SegmentCheckInfo segmCheckInf, bool ignored)
        {
            this.FlushControlAndSave();
            // The warning is ignored under the current user name with an empty note, or its ignore
            // mark removed, then saved and synced.
            if (ignored)
            {
                Accessor.SetWarningIgnored(rowIdx, segmCheckInf, new IgnoreInfo(Accessor.UserName, ""));
            }
            else
            {
                Accessor.SetWarningNotIgnored(rowIdx, segmCheckInf);
            }
            
            this.SaveSyncAndUpdateView();
        }

        internal void ReplaceLQAError(int rowIdx, LQAErrorInfo errInfo)
        {
            this.FlushControlAndSave();
            // The stored error is replaced after flushing edits; saving and syncing follow.
            Accessor.ReplaceLQAError(rowIdx, errInfo);
            SaveSyncAndUpdateView();
        }

        internal bool DeleteLQAError(int rowIdx, Guid errorGuid)
        {
            this.FlushControlAndSave();
            bool replaceTargetOk = true;
            LQAErrorInfo errInfo = Accessor[rowIdx].Decoration.LQAErrors[errorGuid];
            Accessor.DeleteLQAError(rowIdx, errorGuid);
            // Deleting a correction the reviewer had already applied puts the original text back
            // into the target under the same single-range and unchanged-target checks as
            // accepting; the row becomes PartiallyEdited either way.
            if (errInfo.IsCorrectedByReviewer)
            {
                List<SegmentRange> segRanges = Accessor[rowIdx].Decoration.GetSegmentRangesForObject(false, errorGuid);
                if (segRanges == null || segRanges.Count != 1)
                {
                    replaceTargetOk = false;
                }
                else
                {
                    SegmentRange segRange = segRanges[0];
                    replaceTargetOk = findAndReplaceLqaErrorInTarget(rowIdx, segRange, errInfo.CorrectedText, errInfo.OriginalText);
                }
            }

            Accessor.SetTranslationStateNotConfirmed(rowIdx, TranslationStates.PartiallyEdited);
            SaveSyncAndUpdateView();

            return replaceTargetOk;
        }

        internal void JumpToRow(int rowIx)
        {
            DocumentControl.JumpToRow(rowIx);
        }

        private bool findAndReplaceLqaErrorInTarget(int rowIdx, SegmentRange r, Segment originalText, Segment replaceText)
        {
            Segment target = Accessor[rowIdx].Target;
            // The splice is refused when the target's hash differs from the hash recorded with the
            // range or the range's last seen content is not the expected text, so an edited target
            // is never overwritten.
            if (target.GetHashCode() != r.SegmentHashAtCreation ||
                !r.LastSeenRangeContent.GetFinalSegmentMarkup().Equals(originalText))
            {
                return false;
            }

            CharIndex posInTarget = r.Range.Start;
            // Only a non-negative range start splices: the target before the range, then the
            // replacement, then the target after the range length.
            if (posInTarget.Value > -1)
            {
                SegmentBuilder b = new SegmentBuilder();
                b.AppendSegment(target.ChangeTrackedSubsegment(CharIndex.Zero, posInTarget.Value));
                b.AppendSegment(replaceText);
                b.AppendSegment(target.ChangeTrackedSubsegment(posInTarget + r.Range.Length));
                Accessor.SetTarget(rowIdx, b.ToSegment());
            }
            return true;
        }

        public SyncResult SyncToServer(bool forceFullSynch = false)
        {
            // A sync already in progress makes this call return NotPerformed without waiting.
            if (blockSync)
                return SyncResult.NotPerformed;

            SyncResult result = SyncResult.NotPerformed;

            try
            {
                blockSync = true;
                // The undo state is checked before syncing, and only projects set to sync local
                // copies automatically talk to the server; others return NotPerformed.
                Accessor.CheckUndoStateBeforeSync();

                if (Accessor.ProjectContext.LocalCopyAutoSyncToServer)
                {
                    result = Accessor.ProjectContext.SyncDocuments([DocumentInfo.DocumentGuid], forceFullSynch);

                    if (result == SyncResult.Full ||
                        result == SyncResult.Partial)
                    {
                        // After a sync that brought data, a lost assignment returns
                        // AccessRightsRevoked right away, skipping the undo cleanup; the finally
                        // block still clears blockSync.
                        if (wasDocumentOrAccessRightRevoked())
                            return SyncResult.AccessRightsRevoked;
                    }
                    undoRedoCleanupAfterSync(result);
                }
            }
            finally
            {
                blockSync = false;
            }

            return result;
        }

        private bool wasDocumentOrAccessRightRevoked()
        {
            // For a view, losing the role on any member document counts as revoked; for a plain
            // document only its own role is checked.
            if (DocumentInfo.IsView)
            {
                foreach (Guid guid in DocumentInfo.ViewInfo.MemberDocuments)
                {
                    if (Accessor.ProjectContext.UserRoleForDocument(guid, false) == DocumentAssignmentRoles.NotDefined)
                        return true;
                }
            }
            else
            {
                if (Accessor.ProjectContext.UserRoleForDocument(DocumentInfo.DocumentGuid, false) == DocumentAssignmentRoles.NotDefined)
                    return true;
            }
            return false;
        }

        public void SaveSyncAndUpdateView()
        {
            // The save comes before the sync so the server receives the latest rows.
            SaveDocument();

            SyncResult sr = this.SyncToServer();
            // No repaint happens when rights were revoked; a sync that brought data forces a full
            // view rebuild, anything else a normal update on the control's thread.
            if (sr != SyncResult.AccessRightsRevoked)
                Bridarix.Utils.InvokeHelper.SyncInvoke(DocumentControl, () =>
                {
                    if (sr == SyncResult.Partial || sr == SyncResult.Full)
                        DocumentControl.ForceUpdateFullView();
                    else
                        ((MainWindowCommandControl)DocumentControl).UpdateView();
                });
        }

        private void undoRedoCleanupAfterSync(SyncResult result)
        {
            // Syncs that changed document data or revoked rights invalidate the whole undo
            // history; UndoRedoData purges only from the first full copy; any result not listed
            // throws.
            switch (result)
            {
                case SyncResult.Full:
                case SyncResult.Partial:
                case SyncResult.AccessRightsRevoked:
                    Accessor.ClearUndoRedoLists();
                    break;
                case SyncResult.NotPerformed: //irregular collection rights is already persisted, so no actions from readonly accessor user needed
                case SyncResult.NotNeeded: //if there is no change all is fine, no need to remove entries from undo redo queue
                    break;
                case SyncResult.UndoRedoData:
                    Accessor.PurgeURFromFirstFullCopy();
                    break;
                default:
                    throw new ApplicationException("unhandled result type");
            }
        }

        #region IPreviewDataSource Members

        public DocumentPreviewDataProviderContainer DocumentPreviewDataProviders { get; private set; }

        public CancellationTokenSource Cancellation { get; private set; }

        /// <summary>
        /// A view lists all its member documents; a plain document lists only itself.
        /// </summary>
        public IEnumerable<Guid> MemberDocumentGuids => IsView ? Environment.ViewsMemberDocuments.GetAllViewMemerGuid() : [DocumentInfo.DocumentGuid];

        public Dictionary<Guid, string> PreviewPaths
        {
            get
            {
                // Built once and cached; a later change of view or version does not rebuild it.
                if (previewPaths == null)
                {
                    previewPaths = new Dictionary<Guid, string>();

                    if (!noPreviewShowingOlderMajorTracking)
                        if (IsView)
                        {
                            // View previews are filled only when the view holds all rows of its
                            // members or has a single member; otherwise the map stays empty.
                            if (ViewInfo.ContainsAllRowsOfMemberDocuments || Environment.ViewsMemberDocuments.GetNumberOfMemers() == 1) //because for now view preview is doable only if one member, there is no reason to create the other entries in the else
                                foreach (var memberDocInfo in Environment.ViewsMemberDocuments.GetAllViewMemebers())
                                    previewPaths.Add(memberDocInfo.StaticInfo.DocumentGuid, memberDocInfo.GetPreviewDirectoryPath(Environment.ProjectDirectory));
                        }
                        else
                            previewPaths.Add(DocumentGuid, DocumentInfo.GetPreviewDirectoryPath(Environment.ProjectDirectory));
                }
                return previewPaths;
            }
        }

        public Dictionary<Guid, TagDefinition> TagDefinitions
        {
            get
            {
                if (tagDefinitions == null)
                {
                    tagDefinitions = new Dictionary<Guid, TagDefinition>();

                    // Keyed by document guid: every member for a view, only this document
                    // otherwise; built once and cached.
                    if (IsView)
                        foreach (var definition in Environment.ViewsMemberDocuments.GetAllViewMemebers())
                            tagDefinitions.Add(definition.DocumentGuid, Accessor.TagDefinition[definition.DocumentGuid]);
                    else
                        tagDefinitions.Add(DocumentInfo.DocumentGuid, Accessor.TagDefinition[DocumentInfo.DocumentGuid]);
                }
                return tagDefinitions;
            }
        }

        public bool SourceRTL => LanguageData.IsRTL(TranslationEnv.LanguagePair.Source);

        public bool TargetRTL => LanguageData.IsRTL(TranslationEnv.LanguagePair.Target);

        public int AllRowCount => Accessor.AllRowCount;

        public TranslationRowForPreview GetRowForPreview(int rowIndex)
        {
            // Negative indexes, such as a row guid GetRowIndex did not find, return null.
            if (rowIndex < 0)
                return null;

            // rowIndex is a position in the unfiltered, unsorted order, not the grid's current
            // view.
            TranslationRow row = Accessor.GetRowNoFilterSort(rowIndex);

            var documentGuidToUse = Accessor.DocumentGuid;
            var docIdx = rowIndex;
            var documentName = DocumentInfo.Name;
            var documentPath = DocumentInfo.SourceFilePath;

            if (IsView)
            {
                // For a view, the row is traced to its member document, whose guid, name and
                // source path describe it.
                documentGuidToUse = ViewInfo.GetSrcDocumentGuidForRow(rowIndex);
                docIdx = ViewInfo.GetSrcDocumentRowIdxForRow(rowIndex);
                var viewMemberInfo = Environment.ViewsMemberDocuments.GetDocumentInfoByGuid(documentGuidToUse);
                documentName = viewMemberInfo.Name;
                documentPath = viewMemberInfo.SourceFilePath;
            }

            var externalPreviewInfo = Accessor.ExternalPreviewInfo[documentGuidToUse];

            // One external preview id per structural label of the row, null where the document has
            // no external preview info.
            string[] externalPrevIds = [.. row.Meta.StructuralTagLabels.Select(l => externalPreviewInfo?.GetExternalPreviewId(l))];

            // Only the three confirmed states mark a row confirmed for the preview; every other
            // state, including partially edited, does not.
            bool confirmed = row.Decoration.TranslationState switch
            {
                TranslationStates.ManuallyConfirmed or TranslationStates.Reviewer1Confirmed or TranslationStates.Proofread => true,
                _ => false,
            };

            return new TranslationRowForPreview(row.Source, row.Target, [.. row.Meta.StructuralTagLabels], externalPrevIds, row.Meta.StartingWhitespaces, row.Meta.EndingWhitespaces, confirmed, rowIndex, documentGuidToUse, documentName, documentPath);
        }

        public TranslationRowForPreview GetRowForPreview(Guid rowGuid)
        {
            // Looks the guid up and delegates, so an unknown guid ends in the negative-index null
            // result.
            var rowIndex = Accessor.GetRowIndex(rowGuid);
            return GetRowForPreview(rowIndex);
        }

        public string GetTagContentForPreview(Guid documentGuid, string mqTag)
        {
            DocumentInfo docInfo = null;

            if (IsView)
                docInfo = Environment.ViewsMemberDocuments.GetDocumentInfoByGuid(documentGuid);
            else
                docInfo = DocumentInfo;

            // Only three tag names are handled; any other returns an empty string.
            var previewDir = docInfo.GetPreviewDirectoryPath(Environment.ProjectDirectory);

            if (mqTag == "instruction")
            {
                if (docInfo.IsImage)
                    return docInfo.ImageInfo.Instructions.ToString();

                return string.Empty;
            }
            else if (mqTag == "sourceImgPath")
            {
                // Image paths point to the skeleton folder beside the preview folder: a preview
                // directory ending in x-prv becomes x-skl, so source file photo.png gives
                // x-skl/doc.png.
                if (docInfo.ImageInfo != null)
                    return string.Format(@"<img src=""{0}"" />", Path.Combine(previewDir.Replace("-prv", "-skl"), "doc" + Path.GetExtension(docInfo.SourceFilePath)));

                return string.Empty;
            }
            else if (mqTag == "translatedImgPath")
            {
                // The translated image is added only for image documents that name a localized
                // image file.
                if (docInfo.IsImage && !string.IsNullOrEmpty(docInfo.ImageInfo.LocalizedImageFileName))
                    return string.Format(@"<br/><img src=""{0}"" />", Path.Combine(previewDir.Replace("-prv", "-skl"), docInfo.ImageInfo.LocalizedImageFileName));

                return string.Empty;
            }

            return string.Empty;
        }

        public PreviewProperty[] GetPreviewProperties(Guid documentGuid, int[] structuralLabels)
        {
            // Document-level properties from external preview info are included when present,
            // otherwise none.
            var excelBasedPreviewProperties = Accessor.ExternalPreviewInfo[documentGuid]?.DocumentData != null
                ? Accessor.ExternalPreviewInfo[documentGuid].DocumentData.Select(i => new PreviewProperty(i.Key, i.Value))
                : Array.Empty<PreviewProperty>();

            List<int> applicableSegmentRows = [];
            foreach (var structuralLabel in structuralLabels)
            {
                // Rows under each requested structural label are collected, then made distinct and
                // ordered, so a row shared by two labels counts once.
                applicableSegmentRows.AddRange(DocumentPreviewDataProviders[documentGuid].GetSegmentIndexesForStructuralLabel(structuralLabel));
            }

            List<PreviewProperty> wordCountStatistics = [];

            // the segments ( rows ) this paragraph has
            System.Collections.Generic.IEnumerable<int> paragraphSegmentRows = applicableSegmentRows.Distinct().OrderBy(i => i);

            WordCountOptions wordCountOptions = WordCountOptions.CreateRentaZo();

            int totalWordCount = 0;
            int totalCharCount = 0;
            int paragraphSegmentRowCount = paragraphSegmentRows.Count();

            foreach (int paragraphSegmentRow in paragraphSegmentRows)
            {
                // Empty targets fall back to the source, so untranslated rows still contribute
                // words.
                var segm = Accessor.Rows[paragraphSegmentRow].Target.IsEmpty ? Accessor.Rows[paragraphSegmentRow].Source : Accessor.Rows[paragraphSegmentRow].Target;

                var rowWordCount = WordCounter.CountSegmentWordsForStatistics(segm, wordCountOptions, true);
                totalWordCount += rowWordCount.WordCount;
                totalCharCount += rowWordCount.CharCount;
            }

            // Averages use integer division per row: rows with 10, 5 and 6 words give 21 / 3 = 7.
            // With no rows both values are 0 instead of dividing by zero.
            wordCountStatistics.Add(new PreviewProperty("WordCount", paragraphSegmentRowCount == 0 ? 0 : totalWordCount / paragraphSegmentRowCount));
            wordCountStatistics.Add(new PreviewProperty("CharCount", paragraphSegmentRowCount == 0 ? 0 : totalCharCount / paragraphSegmentRowCount));

            return [.. excelBasedPreviewProperties.Concat(wordCountStatistics)];
        }

        /// <summary>
        /// True only when the document has external preview data containing a property with that
        /// exact key.
        /// </summary>
        public bool HasDocumentLevelPreviewProperty(Guid documentGuid, string propertyName) =>
            Accessor.ExternalPreviewInfo[documentGuid]?.DocumentData != null &&
            Accessor.ExternalPreviewInfo[documentGuid].DocumentData.Any(d => d.Key == propertyName);

        #endregion IPreviewDataSource Members
    }
}
