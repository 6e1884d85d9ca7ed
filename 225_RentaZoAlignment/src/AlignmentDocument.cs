/*
 * Holds the alignment between a list of source segments and a list of target segments, together
 * with the links that pair their indices, and edits them as one document. All persisted state
 * lives in one serializable struct: saving writes it as a binary file, opening reads it back, and
 * undo swaps in a stored copy of the whole struct. Splitting, joining, linking and insertion
 * change the segment lists or links and then renumber or replace links so that indices keep
 * matching segments. Search and match display go through the attached control when one exists. The
 * aligner runs over the current collections, and its results replace them only when it reports
 * success.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Bridarix.Utils;

using Bridarix.EditBox;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.Controls;
using RentaZo.Controls.Grids;

namespace RentaZo.Alignment
{
    #region alignment related UI delegates

    public delegate void UndoRedoChangedHandler(Control sender, IRowUndoRedoItem urItem);
    #endregion

    public partial class AlignmentDocument : RentaZo.ApplicationFramework.Document, ISearchable, IReplaceable
    {
        /// <summary>
        /// All persisted state; the properties below read and write its fields, and assigning a new
        /// struct (as UseLastCopy does) replaces the source, target, links and paths at once.
        /// </summary>
        private AlignmentDocData data;
        /// <summary>
        /// Set by OnOpenDocument and used by SaveDocument; stays null for a document started with
        /// OnNewDocument.
        /// </summary>
        private string filePath;
        public delegate void CloseMeHandler( AlignmentDocument adoc );
        /// <summary>
        /// Raised from OnSaveDocument when the link index check throws and the data was written to
        /// a numbered backup file instead of the requested path.
        /// </summary>
        public event CloseMeHandler CloseMe;

        /// <summary>
        /// Struct for _DocData
        /// This members of this struct corrsponds to public properties
        /// of this class. The struct is used for saving/retrieving those
        /// properties to/from a binary file.
        /// </summary>
        [Serializable]
        public struct AlignmentDocData
        {
            public SegmentCollection source;
            public SegmentCollection target;
            /// <summary>
            /// A link pairs a source index with a target index; -1 on one side marks a segment with
            /// no partner, as RunAligner and Insertion create.
            /// </summary>
            public AlignmentLinkCollection links;
            public string originalSourceDocPath;
            public string originalTargetDocPath;
        }
        private RentaZo.TranslationEnvironment.TranslationEnvironment translationEnvironment;

        internal ToolStripItem[] DocStatusStripItems
        {
            // Returns a new array each time, so changing the returned array does not change the
            // document's status strip list.
            get { return System.Linq.Enumerable.ToArray(StatusStripItems); }
            set { SetStatusStripItems(value); }
        }

        public string OriginalSourceDocPath
        {
            get { return data.originalSourceDocPath; }
            set { data.originalSourceDocPath = value; }
        }        
        public string OriginalTargetDocPath
        {
            get { return data.originalTargetDocPath; }
            set { data.originalTargetDocPath = value; }
        }

        public SegmentCollection Target
        {
            get { return data.target; }
            set { data.target = value; }
        }                
        public SegmentCollection Source
        {
            get { return data.source; }
            set { data.source = value; }
        }                
        public AlignmentLinkCollection Links
        {
            get { return data.links; }
            set { data.links = value; }
        }

        public RentaZo.TranslationEnvironment.TranslationEnvironment TranslationEnv
        {
            get { return translationEnvironment; }
            set { translationEnvironment = value; }
        }

        public override string GetTargetLanguageCode()
        {
            // Reads through translationEnvironment, so it throws NullReferenceException while
            // TranslationEnv is unset.
            return translationEnvironment.LanguagePair.Target.LangCode;
        }

        #region constructor, creates document and ctrl
        /// <summary>
        /// Starts with empty collections and a new undo controller, so the properties and editing
        /// methods can be used before any file is opened.
        /// </summary>
        public AlignmentDocument()
        {
            data.source = new SegmentCollection();            
            data.target = new SegmentCollection();            
            data.links = new AlignmentLinkCollection();
            undoController = new UndoController();
        }

        #endregion

        #region Undo support

        UndoController undoController;

        /// <summary>
        /// Makes a copy of the data structure.
        /// 
        /// Hmm... makes a copy of the whole document which is kind of big...
        /// </summary>
        /// <param name="rowIndex">Must be -1, otherwise no copy is made</param>
        /// <returns>True if the data copy was successfully made, false if not.</returns>
        public bool MakeCopy(int rowIndex)
        {
            // Only -1, meaning the whole document, is accepted; any row index returns false
            // without storing anything.
            if (rowIndex != -1)
                return false;

            bool status = undoController.CreateCopy(data);
            if (!status)
                return false;
            
            return true;
        }
        /// <summary>
        /// Uses the last copy made by @see MakeCopy.  
        /// </summary>
        /// <returns></returns>
        public int UseLastCopy(ref bool undoQueueEmpty)
        {
            // Returns -2 when the whole data struct was restored and -1 when nothing changed,
            // either because the controller returned null or because it returned an object that is
            // not AlignmentDocData. undoQueueEmpty reflects the queue size read after GetLastCopy.
            object lastCopied = undoController.GetLastCopy();
            undoQueueEmpty = (0 == undoController.QueueSize);
            
            if (lastCopied != null)
            {
                if (lastCopied is AlignmentDocData)
                {
                    this.data = (AlignmentDocData)lastCopied;
                    return -2;
                }
            }
            return -1;
        }
        #endregion

        #region save/load/new/close (TWC methods)

        /// <summary>
        /// Order matters: pending edits are flushed from the control, the links are checked against
        /// the segment counts, then the file is written. A failed check is reported, and the data
        /// goes to the first free backup name with CloseMe raised; the method returns false only
        /// when the write itself fails.
        /// </summary>
        public override bool OnSaveDocument(string filePathP)
        {
            bool hadError = false;

            if (this.DocumentControl != null && !this.DocumentControl.IsDisposed)
            {
                // Skipped when there is no control or it is disposed, so a document without a view
                // can still be saved.
                this.DocumentControl.FlushAllEditedData();
            }

            try
            {
                 Links.CheckIndices(Source.Count, Target.Count);
            }
            catch (Exception e)
            {
                hadError = true;
                string message = "Alignment document indices are corrupt";
                RentazoAppException tmpEx = new RentazoAppException(message, e);
                ExceptionHandler.Instance.Process(tmpEx);
            }

            try
            {
                if (hadError == false)
                {
                    SerializationHelper.SerializeBinary(data, filePathP);
                }
                else
                {
                    // Finds the first unused suffix: if path.bak0 and path.bak1 exist, path.bak2
                    // is written, so earlier backups are never overwritten.
                    int i = 0;
                    while (File.Exists(filePathP + ".bak" + i.ToString()))
                    {
                        i++;
                    }
                    SerializationHelper.SerializeBinary(data, filePathP + ".bak" + i.ToString());

                    // notifying
                    if (CloseMe != null)
                    {
                        CloseMe(this);
                    }
                }
            }
            catch (Exception e)
            {
                string message = string.Format(RentaZoResourceManager.Instance.GetString("Alignment.AlignmentDocument.OnSaveDocument"), filePathP);
                RentazoAppException tempEx = new RentazoAppException(message, e);
                ExceptionHandler.Instance.Process(tempEx);

                // Write failures end here with false; a failed index check that still wrote a
                // backup falls through to true.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Aligns the whole document without a progress form.
        /// </summary>
        public void RunAligner()
        {
            RunAligner(AlignmentControl.AlignmentScope.Document);
        }

        /// <summary>
        /// Before aligning, every segment is made to appear in at least one link: existing links
        /// are indexed by position, and each source or target segment that no link refers to gets
        /// an AutoNotConfirmed one-sided link. The aligner then works on the current collections
        /// and replaces them only on success.
        /// </summary>
        public void RunAligner(AlignmentControl.AlignmentScope scope, ProgressForm progressForm)
        {
            SegmentCollection curSource = new SegmentCollection();
            SegmentCollection curTarget = new SegmentCollection();

            // If two links share an index, the later one overwrites the slot; only empty slots
            // matter below, so that is harmless.
            AlignmentLink[] s_links = new AlignmentLink[Source.Count];
            AlignmentLink[] t_links = new AlignmentLink[Target.Count];
            Links.CheckIndices(Source.Count, Target.Count);
            foreach (AlignmentLink link in Links)
            {
                if (link.SourceIndex != -1)
                {
                    s_links[link.SourceIndex] = link;
                }
                if (link.TargetIndex != -1)
                {
                    t_links[link.TargetIndex] = link;
                }
            }
            // Example: with 3 source segments where only 0 and 2 are linked, a single link (1, -1)
            // is added.
            for (int s = 0; s < s_links.Length; s++)
            {
                if (s_links[s] == null)
                {
                    Links.Add(new AlignmentLink(s, -1, AlignmentLinkType.AutoNotConfirmed));
                }
            }
            for (int s = 0; s < t_links.Length; s++)
            {
                if (t_links[s] == null)
                {
                    Links.Add(new AlignmentLink(-1, s, AlignmentLinkType.AutoNotConfirmed));
                }
            }
            Links.CheckIndices(Source.Count, Target.Count);

            Aligner aligner = null;
            // Without a control, the owner window is the progress form's owner, or none when there
            // is no progress form; otherwise it is the control's parent form.
            if (DocumentControl == null)
                aligner = new Aligner(progressForm == null ? null : progressForm.Owner);
            else
                aligner = new Aligner(this.DocumentControl.ParentForm);
            aligner.Source = this.Source;
            aligner.Target = this.Target;
            aligner.Links = this.Links;
            // Without a progress form, the aligner runs on its own, attached to the control's
            // parent form if there is one. With a progress form, it runs embedded in it under the
            // document name. Options are loaded again on every run.
            bool runResult = (progressForm == null) ? aligner.Run(DocumentControl == null ? null : DocumentControl.ParentForm, AlignmentOptions.Load()) : aligner.RunEmbedded(progressForm, this.Name, true, AlignmentOptions.Load());
            // On failure the document keeps its collections, which already include the one-sided
            // links added above.
            if (runResult)
            {
                this.Source = aligner.Source;
                this.Target = aligner.Target;
                this.Links = aligner.Links;
            }
        }

        public void RunAligner(AlignmentControl.AlignmentScope scope)
        {
            RunAligner(scope, null);
        }

        public void SaveDocument()
        {
            // Saves to the path from OnOpenDocument and ignores the result.
            OnSaveDocument(filePath);
        }

        public override void OnOpenDocument(object openParam)
        {
            filePath = (string)openParam;
            Name = Path.GetFileNameWithoutExtension(filePath);
            // data.GetType() only supplies the struct type; the constructor's empty collections
            // are replaced by what is read from the file.
            data = (AlignmentDocData)SerializationHelper.DeserializeBinary(data.GetType(), filePath);
        }

        /// <summary>
        /// Sets only the name; the collections from the constructor stay empty.
        /// </summary>
        public override bool OnNewDocument(string name)
        {
            Name = name;
            return true;
        }

        public override void OnCloseDocument()
        {
        }

        /// <summary>
        /// Deletes all working files, allows TWC to mark clean.
        /// </summary>
        /// <param name="workingDirectory"></param>
        public override void OnCleanup(string workingDirectory)
        {
            try
            {
                if (Directory.Exists(workingDirectory))
                {
                    // Deletes the file named exactly after the document and any file whose path
                    // starts with that name plus a dot. For Name "a", "dir\a" and "dir\a.bak0" are
                    // deleted but "dir\ab.txt" is not. Errors are reported, not rethrown.
                    string findWhich = workingDirectory + "\\" + Name;
                    foreach (string file in Directory.GetFiles(workingDirectory))
                    {
                        if (file == findWhich || file.IndexOf(findWhich + ".") == 0)
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string message = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentDocument.OnCleanup");
                RentazoAppException tmpEx = new RentazoAppException(message, e);
                ExceptionHandler.Instance.Process(tmpEx);
            }
        }

        /// <summary>
        /// Aligns the whole document inside the given progress form, which also supplies the owner
        /// window when there is no control.
        /// </summary>
        public void ImportFinished(ProgressForm progressForm)
        {
            RunAligner(AlignmentControl.AlignmentScope.Document, progressForm);
        }

        /// <summary>
        /// Always the document name; assignments are ignored.
        /// </summary>
        public override string DisplayName
        {
            get { return Name; }
            set { }
        }

        public Guid DocumentGuid
        {
            get { return Guid.Empty; }
        }

        public bool IsEmpty()
        {
            // Only the source count decides; a document with target segments but no source
            // segments counts as empty.
            return (Source.Count == 0);
        }

        protected AlignmentControl DocumentControl
        {
            // Casts the base class's control field; it is null when no control is attached.
            get { return (AlignmentControl)documentControl; }
        }

        #endregion

        #region ISearchable Members

        /// <summary>
        /// Returns null without a control, and setting it then has no effect.
        /// </summary>
        public DocumentEditPosition SearchPosition
        {
            get
            {
                if (documentControl != null)
                    return (DocumentEditPosition)DocumentControl.Position;
                else
                    return null;
            }
            set
            {
                if (documentControl != null)
                    DocumentControl.Position = value;
            }
        }

        public DocumentEditPosition SelectionEndPosition
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Counts source segments only, matching IsEmpty.
        /// </summary>
        public int SearchSegmentCount
        {
            get { return Source.Count; }
        }

        bool ISearchable.IsEmpty
        {
            get
            {
                return this.IsEmpty();
            }
        }

        public bool CanWrapAround
        {
            get { return true; }
        }

        /// <summary>
        /// With no start position, the search begins at character 0 of segment 0; otherwise it
        /// begins at that position's row and character. The control performs the search, bounded by
        /// limitPosition, and returns the match.
        /// </summary>
        public DocumentEditPosition FindNext(string text, bool matchCase, int sourceOrTarget, bool wholeWords, DocumentEditPosition fromPosition, DocumentEditPosition limitPosition)
        {
            // simple search
            SearchSettings searchSettings = new SearchSettings();
            searchSettings.CaseSensitive = matchCase;
            searchSettings.OnlyWholeWords = wholeWords;
            searchSettings.StartPosition = (fromPosition == null) ? 0 : fromPosition.charPos;
            searchSettings.StartSegment = (fromPosition == null) ? 0 : fromPosition.row;
            return this.DocumentControl.findNext(searchSettings, fromPosition, text, sourceOrTarget, limitPosition);
        }

        public void MatchAddWarning(DocumentEditPosition position, SegmentInfo warning, bool updateUI)
        {
        }

        public void StartSearch(bool replaceAll, bool markAll)
        {
        }

        public void EndOfFindReplaceOperation()
        {
        }
        #endregion

        #region IreplaceAble
        public void ShowMatch(DocumentEditPosition position, string text)
        {
            // Does nothing when no control is attached.
            if (documentControl != null)
                DocumentControl.ShowMatch(position, text);
        }
        #endregion

        #region Alignment
        #region RemoveAllAutoLinks
        /// <summary>
        /// Builds a new collection of every link that is not AutoNotConfirmed and swaps it in.
        /// Segments covered only by unconfirmed automatic links are left with no link.
        /// </summary>
        public void RemoveAllAutoLinks()
        {
            AlignmentLinkCollection newCollection = new AlignmentLinkCollection();
            foreach (AlignmentLink link in Links)
            {
                if (link.Type != AlignmentLinkType.AutoNotConfirmed)
                    newCollection.Add(link);
            }
            this.Links = newCollection;
        }
        #endregion
        #region ConfirmAllAutoLinks
        /// <summary>
        /// Two-sided unconfirmed links become AutoConfirmed, and one-sided ones (an index of -1)
        /// become Manual; links of other types are untouched.
        /// </summary>
        public void ConfirmAllAutoLinks()
        {
            foreach (AlignmentLink link in Links)
            {
                if (link.Type == AlignmentLinkType.AutoNotConfirmed)
                {
                    if (link.SourceIndex != -1 && link.TargetIndex != -1)
                        link.Type = AlignmentLinkType.AutoConfirmed;
                    else
                        link.Type = AlignmentLinkType.Manual;
                }
            }
        }
        #endregion


        /// <summary>
        /// Starting at tagNumToPos, skips consecutive tags that are SegmentPart, sit exactly at
        /// splitPos and have a following object, and stops at the first tag that fails any test or
        /// at the end of the list. Example: tags [part at 5 with following, part at 5 with
        /// following, part at 7] with splitPos 5 and start 0 give 2.
        /// </summary>
        private void adjustSplitPos(Segment s, int splitPos, ref int tagNumToPos)
        {
            if (s.Tags.Count > tagNumToPos)
            {
                while ((tagNumToPos < s.Tags.Count) && (s.Tags[tagNumToPos] is SegmentPart))
                {
                    SegmentPart sp = s.Tags[tagNumToPos] as SegmentPart;
                    if (sp.pos != splitPos || !sp.HasFollowingObject)
                        break;
                    else
                        tagNumToPos++;
                }
            }

        }

        #region SplitSegment
        /// <summary>
        /// After the tag index is adjusted and the segment is split, links pointing past the split
        /// segment move up by one. For example, splitting source 3 turns a link from source 5 into
        /// 6. Links to the split segment itself keep their index.
        /// </summary>
        public void SplitSegment(SourceOrTarget column, int segmentIXToBeSplit, int splitPos, int tagNumToPos)
        {
            int numToBeSplit;
            if (column == SourceOrTarget.Source)
            {
                adjustSplitPos(Source[segmentIXToBeSplit], splitPos, ref tagNumToPos);

                Source.SplitSegment(segmentIXToBeSplit, splitPos, tagNumToPos, out numToBeSplit);
            }
            else
            {
                adjustSplitPos(Target[segmentIXToBeSplit], splitPos, ref tagNumToPos);
                
                Target.SplitSegment(segmentIXToBeSplit, splitPos, tagNumToPos, out numToBeSplit);
            }
            foreach (AlignmentLink link in Links)
            {
                if (column == SourceOrTarget.Source)
                {
                    if (link.SourceIndex > segmentIXToBeSplit)
                    {
                        link.SourceIndex += 1;
                    }
                }
                else
                {
                    if (link.TargetIndex > segmentIXToBeSplit)
                    {
                        link.TargetIndex += 1;
                    }
                }
            }
        }
        #endregion
        #region JoinSegments
        /// <summary>
        /// Removes links whose index in the given column lies in first..last inclusive. Walking
        /// backwards keeps RemoveAt from shifting links not yet visited. A range with first &gt;
        /// last removes nothing.
        /// </summary>
        private void removeReferredLinks(SourceOrTarget column, int first, int last)
        {
            for (int i = Links.Count - 1; i >= 0; i--)
            {
                int ref_index = (column == SourceOrTarget.Source) ? Links[i].SourceIndex : Links[i].TargetIndex;
                if ((ref_index >= first) && (ref_index <= last))
                {
                    Links.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Merges first..last of one column into first and clears its split positions. Of all links
        /// into the range, only the AutoConfirmed one with the lowest index survives, re-pointed to
        /// first. Links past first then shift down by last - first: joining source 2..4 with an
        /// AutoConfirmed link at 3 keeps it as 2, and a link at 6 becomes 4.
        /// </summary>
        public void JoinSegments(SourceOrTarget column, int first, int last)
        {
            if (first == last) return;
            int last_index = last - first;
            int numberOfRemovedSegments;
            if (column == SourceOrTarget.Source)
            {
                Source.MergeSegments(first, last_index + 1, out numberOfRemovedSegments);
                Source[first].SplitPosList = null;
            }
            else
            {
                Target.MergeSegments(first, last_index + 1, out numberOfRemovedSegments);
                Target[first].SplitPosList = null;
            }
            // Starts above every valid index, so the first qualifying link wins and only a
            // strictly lower index replaces it.
            int ref_best_index = (column == SourceOrTarget.Source) ? Source.Count : Target.Count;
            AlignmentLink ref_best = null;
            foreach (AlignmentLink link in Links)
            {
                int ref_index = (column == SourceOrTarget.Source) ? link.SourceIndex : link.TargetIndex;
                if ((ref_index >= first) && (ref_index <= last) && (ref_index < ref_best_index) && link.Type == AlignmentLinkType.AutoConfirmed)
                {
                    ref_best_index = ref_index;
                    ref_best = link;
                }
            }
            removeReferredLinks(column, first, last);
            if (ref_best != null)
            {
                if (column == SourceOrTarget.Source)
                {
                    ref_best.SourceIndex = first;
                }
                else
                {
                    ref_best.TargetIndex = first;
                }
                // Added back because removeReferredLinks removed it along with the other links
                // into the range.
                Links.Add(ref_best);
            }
            // shift the following links
            foreach (AlignmentLink link in Links)
            {
                // The surviving link now sits at first and is not moved, since only indices
                // greater than first are shifted.
                if (column == SourceOrTarget.Source)
                {
                    if (link.SourceIndex > first)
                    {
                        link.SourceIndex -= last_index;
                    }
                }
                else
                {
                    if (link.TargetIndex > first)
                    {
                        link.TargetIndex -= last_index;
                    }
                }
            }
        }
        #endregion



        /// <summary>
        /// Replaces the links in the block source s..s+count-1 and target t..t+count-1 with count
        /// AutoConfirmed pairs (s+k, t+k). A link is kept only if it lies wholly before or after
        /// the block on both sides, is one-sided outside the block, or is a Manual link crossing
        /// it. Example: s=2, t=5, count=2 leaves links (2,5) and (3,6).
        /// </summary>
        public void SynchroLink(int s, int t, int count)
        {
            for (int i = Links.Count - 1; i >= 0; i--)
            {
                AlignmentLink link = Links[i];
                // one-sided links outside the range are kept
                if ((link.SourceIndex == -1) && ((link.TargetIndex < t) || (link.TargetIndex > t + count - 1)))
                {
                        continue;
                }
                if ((link.TargetIndex == -1) && ((link.SourceIndex < s) || (link.SourceIndex > s + count - 1)))
                {
                        continue;
                }
                // links entirely before or after the range are kept
                if ((link.SourceIndex < s) && (link.TargetIndex < t))
                {
                        continue;
                }
                if ((link.SourceIndex > s + count - 1) && (link.TargetIndex > t + count - 1))
                {
                        continue;
                }
                // crossing links are kept only if manual
                if ((link.SourceIndex < s) && (link.TargetIndex > t + count - 1) && (link.Type == AlignmentLinkType.Manual))
                {
                        continue;
                }
                if ((link.SourceIndex > s + count - 1) && (link.TargetIndex < t) && (link.Type == AlignmentLinkType.Manual))
                {
                        continue;
                }
                // Reached by any link with an index inside the block and by non-manual links
                // crossing it.
                Links.RemoveAt(i);
            }
            for (int cd = 0; cd < count; cd++)
            {
                AlignmentLink link = new AlignmentLink(s + cd, t + cd, AlignmentLinkType.AutoConfirmed);
                Links.Add(link);
            }
        }

        /// <summary>
        /// Unlike SynchroLink, this removes every link touching either range, whatever its type,
        /// and then pairs the ranges with Manual links. A count of 0 changes nothing.
        /// </summary>
        public void CrossLink(int s, int t, int count)
        {
            removeReferredLinks(SourceOrTarget.Source, s, s + count - 1);
            removeReferredLinks(SourceOrTarget.Target, t, t + count - 1);
            for (int cd = 0; cd < count; cd++)
            {
                AlignmentLink link = new AlignmentLink(s + cd, t + cd, AlignmentLinkType.Manual);
                Links.Add(link);
            }
        }

        #region column operations

        #region Insert
        /// <summary>
        /// Marks segments from..to in one column as unpaired: their links are removed, and each
        /// segment gets a one-sided Manual link with -1 on the other side.
        /// </summary>
        public void Insertion(SourceOrTarget column, int from, int to)
        {
            removeReferredLinks(column, from, to);
            AlignmentLink link;
            for (int i = from; i <= to; i++)
            {
                if (column == SourceOrTarget.Source)
                    link = new AlignmentLink(i, -1, AlignmentLinkType.Manual);
                else
                    link = new AlignmentLink(-1, i, AlignmentLinkType.Manual);
                Links.Add(link);
            }
        }
        #endregion

        #region RemoveAllTags
        public void RemoveAllTags(SourceOrTarget column, int from, int to)
        {
            // Asks for confirmation only when more than one segment is chosen; Cancel leaves every
            // segment unchanged, and a single row is reset directly.
            if (to > from)
            {
                string messageResource = (column == SourceOrTarget.Source) ? "Alignment.RemoveAllTags.SText" : "Alignment.RemoveAllTags.TText";
                string message = RentaZoResourceManager.Instance.GetString(messageResource);
                string messageTitle = RentaZoResourceManager.Instance.GetString("Alignment.RemoveAllTags.Caption");

                DialogResult result = MessageBox.Show(message, messageTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
            }

            for (int i = from; i <= to; i++)
            {
                if (column == SourceOrTarget.Source)
                    Source[i].ResetTags();
                else
                    Target[i].ResetTags();
            }
        }
        #endregion

        /// <summary>
        /// Leaves the segments with no link at all, whereas Insertion also adds one-sided links.
        /// </summary>
        public void RemoveLinks(SourceOrTarget column, int from, int to)
        {
            removeReferredLinks(column, from, to);
        }
        #endregion

        public bool SupportsBasicFormatting
        {
            get { return true; }
        }
        #endregion
    }
}
