/*
 * Manages a monolingual review session as an alignment document whose rows are stored in the
 * review corpus. OnNewDocument(env, rows) first sets the environment, then names the document,
 * replaces any earlier corpus entry for the session's document guid with the new rows, and opens
 * that entry through the base class. OnOpenDocument reloads an entry that already exists, and
 * OnCleanup deletes it. A static list, locked on its SyncRoot, records the guid of each session
 * opened by new or open and drops it on close, so AssertNotOpen can refuse an action on a session
 * that is in use. The lookup methods scan docCore rows to map source or target rows back to the
 * original source segment and the original row guid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Printing;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI;
using Segment = RentaZo.CoreStructures.Segment;
using AlignmentLink = RentaZo.ReferenceDocuments.Common.AlignmentLink;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

namespace RentaZo.MonolingualReview
{
    public class MonolingReviewDocument : AlignmentDocument
    {
        /// <summary>
        /// Shared by every instance, so it tracks open sessions across all review windows;
        /// List.Remove drops only one occurrence of a guid.
        /// </summary>
        static List<Guid> openMRSessions = new List<Guid>();

        /// <summary>
        /// The as-cast yields null when the environment is of another type, and the members that
        /// read SessionInfo then throw.
        /// </summary>
        public MRDocumentEnvironment MREnvironment => DocumentEnvironment as MRDocumentEnvironment;

        /// <summary>
        /// The direct cast throws InvalidCastException if the control is not an MRControl.
        /// </summary>
        public MRControl DocumentControl => (MRControl)documentControl;

        public bool OnNewDocument(MRDocumentEnvironment mrDocEnvironment, List<AlignmentDocumentRow> alignmentDocRows)
        {
            // Must be set before the string overload runs, because that override reads
            // MREnvironment.SessionInfo to register the session guid.
            DocumentEnvironment = mrDocEnvironment;
            MRSessionInfo session = mrDocEnvironment.SessionInfo;

            // The call resolves to this class's override, so the session guid is registered here
            // when the base accepts the name.
            if (OnNewDocument(string.Format(RentaZoResourceManager.Instance.GetString("MonolingReviewDocument.DocumentNamePattern"), session.DocumentName, session.DocumentTargetLang)))
            {
                Corpus corpus = mrDocEnvironment.MRCorpusManager.GetMRDocumentCorpus();

                // The entry is found by its first keyword, which holds the session's document guid
                // as a string; SingleOrDefault throws if more than one entry carries that key.
                RefDocInfo docInfo = corpus.ListDocuments(false).SingleOrDefault(d => d.KeyWords[0].Equals(session.DocumentGuid.ToString()));

                if (docInfo != null)
                {
                    // The old entry is removed so that the rows added below replace it rather than
                    // sitting beside it.
                    corpus.RemoveDocument(docInfo);
                }

                docInfo = new RefDocInfo();
                docInfo.ID = Guid.NewGuid();
                docInfo.Name = string.Format(RentaZoResourceManager.Instance.GetString("MonolingualReview.ReviewDocumentNameTemplate"), session.DocumentName);
                docInfo.KeyWords = new List<string>() { session.DocumentGuid.ToString() };
                // Both language codes are the target language, because source and target rows come
                // from the same reviewed text.
                docInfo.SourceLangCode = session.DocumentTargetLang;
                docInfo.TargetLangCode = session.DocumentTargetLang;
                docInfo.DocType = RefDocType.MonolingualReview;
                docInfo.MyCorpusInfo = mrDocEnvironment.MRCorpusManager.MRDocCorpusInfo;
                docInfo.StructuralAlignment = false;
                // This sets the flag on the shared MRDocCorpusInfo object assigned just above, not
                // on a copy held by this entry.
                docInfo.MyCorpusInfo.EnableIndexing = false;

                Corpus.DocumentAdder docAdder = mrDocEnvironment.MRCorpusManager.GetMRDocumentCorpus().GetDocumentAdder();
                AlignmentDocumentCore alignmentDocCrore = new AlignmentDocumentCore(docInfo, alignmentDocRows);
                docAdder.AddDocument(alignmentDocCrore);

                // Calls the base directly, bypassing this class's OnOpenDocument, which expects an
                // MRDocumentOpenParam and would register the guid a second time.
                base.OnOpenDocument(new CorpusDocumentOpenParam(docInfo, corpus.GetDocumentStorageService(docInfo, ProjectCorpusManager.Instance.GetUserNameProvider()), true));
               
                return true;
            }

            // When the base rejects the name, nothing is removed from or added to the corpus.
            return false;
        }

        public override bool OnNewDocument(string docName)
        {
            if (base.OnNewDocument(docName))
            {
                lock (((ICollection)openMRSessions).SyncRoot)
                {
                    openMRSessions.Add(MREnvironment.SessionInfo.DocumentGuid);
                }                
                return true;
            }

            return false;
        }

        public Guid DocumentGuid => MREnvironment.SessionInfo.DocumentGuid;

        public override void OnOpenDocument(object param)
        {
           // Throws InvalidCastException for any other parameter type.
           MRDocumentOpenParam mrDocumentOpenParam = (MRDocumentOpenParam)param;
           DocumentEnvironment = mrDocumentOpenParam.DocumentEnvironment;
           MRSessionInfo session = MREnvironment.SessionInfo;
           this.Name = string.Format(RentaZoResourceManager.Instance.GetString("MonolingReviewDocument.DocumentNamePattern"), session.DocumentName, session.DocumentTargetLang);

            Corpus mrCorpus = MREnvironment.MRCorpusManager.GetMRDocumentCorpus();
            // Single requires exactly one entry keyed by the session guid and throws when there is
            // none or more than one.
            RefDocInfo docInfo = mrCorpus.ListDocuments(false).Single(d => d.KeyWords[0].Equals(session.DocumentGuid.ToString()));
            // Reattaches the manager's corpus info to the listed entry before it is opened.
            docInfo.MyCorpusInfo = MREnvironment.MRCorpusManager.MRDocCorpusInfo;

            CorpusDocumentOpenParam corpusDocOpenParam = new CorpusDocumentOpenParam(docInfo, mrCorpus.GetDocumentStorageService(docInfo, ProjectCorpusManager.Instance.GetUserNameProvider()), true);
            base.OnOpenDocument(corpusDocOpenParam);
            // The guid is registered only after the base open returns without throwing.
            lock (((ICollection)openMRSessions).SyncRoot)
            {
                openMRSessions.Add(session.DocumentGuid);
            }
        }

        public override bool OnSaveDocument(string name)
        {
            return base.OnSaveDocument(name);
        }

        public override void OnCleanup(string workingDirectory)
        {
            // The workingDirectory argument is ignored, and the session's own project directory
            // and corpus manager are passed instead.
            OnCleanup(MREnvironment.ProjectDirectory, MREnvironment.SessionInfo, MREnvironment.MRCorpusManager);
        }

        public override void OnCloseDocument()
        {
            // The guid is removed only after the base close completes.
            base.OnCloseDocument();
            lock (((ICollection)openMRSessions).SyncRoot)
            {
                openMRSessions.Remove(MREnvironment.SessionInfo.DocumentGuid);
            }
        }

        /// <summary>
        /// Returns true only when every source row from first to last maps to the same original row
        /// guid; for example, rows 3 to 5 mapping to A, A, B fail at row 5. When last is not above
        /// first, the loop does not run and the result is true.
        /// </summary>
        internal bool JoinAllowed(int first, int last)
        {
            if (first < 0)
                return false;
            Guid guid = GetOriginalRowGuidForSource(first);

            for (int i = first + 1; i <= last; i++)
            {
                Guid guid2 = GetOriginalRowGuidForSource(i);
                if (!guid.Equals(guid2))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// When both conditions hold, the second lookup by OriginalRowGuid for New rows overrides
        /// the first lookup by SourceMeta.RowID. Returns null when the row has no RowTag or neither
        /// condition matches.
        /// </summary>
        internal Segment GetOriginalSourceSegment(int rowIX)
        {
            Segment segment = null;
            if (docCore.Data[rowIX].RowTag != null)
            {
                if (docCore.Data[rowIX].RowTag.SourceMeta != null)
                {
                    segment = docCore.FindOriginalSegmentContentToGuid(docCore.Data[rowIX].RowTag.SourceMeta.RowID);
                }
                if (docCore.Data[rowIX].RowTag.Type == AlignmentLinkType.New)
                {
                    segment = docCore.FindOriginalSegmentContentToGuid(docCore.Data[rowIX].RowTag.OriginalRowGuid);
                }
            }
            return segment;
        }

        /// <summary>
        /// Takes the first row whose source metadata has the given RowID; with no match it returns
        /// Guid.Empty and a null segment.
        /// </summary>
        internal SourceRowInfo GetOriginalSourceSegment(Guid guid)
        {
            Segment s = null;
            Guid g = Guid.Empty;

            foreach (AlignmentDocumentRow row in docCore.Data)
            {
                if (row.RowTag.SourceMeta != null && row.RowTag.SourceMeta.RowID == guid)
                {
                    s = row.RowTag.OriginalSourceSegment;
                    g = row.RowTag.OriginalRowGuid;
                    break;
                }
            }

            return new SourceRowInfo(g, s);
        }

        /// <summary>
        /// Removes the session's review document from the corpus through the manager.
        /// </summary>
        internal static void OnCleanup(string projectDirectory, MRSessionInfo sessionInfo, ProjectMRCorpusManager mrCorpusManager)
        {
            mrCorpusManager.RemoveMRDocument(sessionInfo.DocumentGuid);
        }

        /// <summary>
        /// Throws a plain Exception with a localized message if the guid is in the open-session
        /// list.
        /// </summary>
        internal static void AssertNotOpen(Guid guid)
        {
            lock (((ICollection)openMRSessions).SyncRoot)
            {
                if (openMRSessions.Contains(guid))
                {
                    throw new Exception(RentaZoResourceManager.Instance.GetString("MonolingualReview.DeleteMRSession.Open"));
                }
            }
        }

        /// <summary>
        /// Blocks until the progress form closes. Returns null on cancel and leaves CrossLinks
        /// unchanged; otherwise it stores the job's cross links in the static field and casts the
        /// job result to the row list.
        /// </summary>
        public static List<AlignmentDocumentRow> DoAlignmentForMonolingualReview(MonolinugalAlignerJob alignerJob, Form owner)
        {
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(alignerJob, owner);
            if (alignerJob.JobInfo.IsCancelled)
                return null;

            CrossLinks = alignerJob.CrossLinks;
            return (List<AlignmentDocumentRow>)alignerJob.Result;
        }

        /// <summary>
        /// Static, so each completed alignment run overwrites the links for all instances.
        /// </summary>
        public static List<AlignmentLink> CrossLinks;

        /// <summary>
        /// With crossLink set, a row matches on its CrossGuid and must have source metadata;
        /// otherwise it matches on its target metadata RowID. Either way the row also needs a
        /// non-null SourceSegment, and the first match wins, with Guid.Empty and null returned when
        /// none matches.
        /// </summary>
        internal SourceRowInfo GetOriginalSourceSegmentForTarget(Guid g, bool crossLink)
        {
            Segment s = null;
            Guid rowGuid = Guid.Empty;
            List<Guid> crossGuids = new List<Guid>();

            foreach (AlignmentDocumentRow row in docCore.Data)
            {
                if (row.RowTag.CrossGuid != Guid.Empty)
                {
                    crossGuids.Add(row.RowTag.CrossGuid);
                }
            }

            foreach (AlignmentDocumentRow row in docCore.Data)
            {
                if (crossLink)
                {
                    if (row.RowTag.SourceMeta != null && row.RowTag.CrossGuid == g && row.SourceSegment != null)
                    {
                        s = row.RowTag.OriginalSourceSegment;
                        rowGuid = row.RowTag.OriginalRowGuid;
                        break;
                    }
                }
                else if (row.RowTag.TargetMeta != null && row.RowTag.TargetMeta.RowID == g && row.SourceSegment != null)
                {
                    rowGuid = row.RowTag.OriginalRowGuid;
                    s = row.RowTag.OriginalSourceSegment;
                    break;
                }
            }

            return new SourceRowInfo(rowGuid, s);
        }

        /// <summary>
        /// Maps the source row's metadata RowID to the original row guid through docCore.
        /// </summary>
        public Guid GetOriginalRowGuidForSource(int srcIdx)
        {
            Guid id = Source[srcIdx].Meta.RowID;
            return docCore.FindOriginalRowGuidToGuid(id);
        }
    }
}
