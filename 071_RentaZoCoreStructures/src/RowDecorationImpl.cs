/*
 * Keeps the per-row state that sits beside a row's source and target segments: status values, the
 * inserted match, lock and split/join rules, read-only reasons, commit info, comments, check
 * results, LQA errors, segment ranges and minor-version store positions. Most mutators OR a change
 * test into one shared dirty flag, and only IRowDecorationStorage.ClearDirty resets it, so storage
 * code can read Dirty to tell which rows need writing. CompactSave and the ByteBuffer constructor
 * form a flag-driven binary format in which the flags written first decide which blocks follow, so
 * both sides must write and read in the same order. Find and filtering markers, MT results,
 * spelling and grammar data, highlights, sub-segment lookups, neighbour segments and the editing
 * start time are kept in memory only and touch neither the dirty flag nor the saved form.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// An instance built with the parameterless constructor starts dirty; one loaded from a
    /// ByteBuffer starts clean, because that constructor clears the flag after all fields are read.
    /// </summary>
    public class RowDecorationImpl : ICompactSerializable, RowDecoration
                                   , IRowDecorationStorage
                                   , IRowDecorationVersionEdit
                                   , IRowDecorationUndoRedo
    {
        /// <summary>
        /// Shared read-only empty container that LQAErrors returns when lqaErrors is null, so that
        /// property has a container to return even then.
        /// </summary>
        private static readonly ReadOnlyLQAErrorContainer emptyLQAErrorsReadOnly = (new LQAErrorContainer()).AsReadOnly();

        /// <summary>
        /// Starts true so a decoration built in memory counts as unsaved; the loading constructor
        /// sets it to false as its last step.
        /// </summary>
        private bool dirty = true;
        public bool Dirty
        {
            get
            {
                return dirty;
            }
            // Only true is accepted: assigning false throws InvalidOperationException, so the one
            // way to clear the flag is the explicit IRowDecorationStorage.ClearDirty.
            set
            {
                if (!value)
                {
                    throw new InvalidOperationException("Dirty flag cannot be reset. Only DBStorage is allowed to change this.");
                }
                dirty = true;
            }
        }

        /// <summary>
        /// Explicit interface member, reachable only through an IRowDecorationStorage reference,
        /// which keeps clearing apart from the public Dirty setter.
        /// </summary>
        void IRowDecorationStorage.ClearDirty()
        {
            dirty = false;
        }

        /// <summary>
        /// MinValue until SetLastModified is called; CompactSave writes it unconditionally, right
        /// after the flags.
        /// </summary>
        private TimeStamp lastModified = TimeStamp.MinValue;

        public TimeStamp LastModified
        {
            get
            {
                return lastModified;
            }
        }

        /// <summary>
        /// An empty string rather than null, because SetLastModified maps null to ""; it is saved
        /// under flag 17 only when non-empty, and a loaded row without that flag gets "" again.
        /// </summary>
        private string lastModifyingUser = "";

        public string LastModifyingUser
        {
            get
            {
                return lastModifyingUser;
            }
        }

        /// <summary>
        /// Marks dirty when either the time or the user differs from what is stored; a null
        /// username is stored as an empty string, matching the field's default.
        /// </summary>
        void IRowDecorationStorage.SetLastModified(TimeStamp time, string username)
        {
            dirty |= lastModified != time || lastModifyingUser != username;
            lastModified = time;
            lastModifyingUser = username ?? "";
        }

        /// <summary>
        /// Local-copy change flags: each setter below marks the row dirty only when its value
        /// flips, and CompactSave keeps them as separate flag bits 14, 15, 19, 22 and 23.
        /// </summary>
        private bool localCopyChangedContent = false;

        bool IRowDecorationStorage.LocalCopyChangedContent
        {
            get
            {
                return localCopyChangedContent;
            }
            set
            {
                dirty |= localCopyChangedContent != value;
                localCopyChangedContent = value;
            }
        }

        private bool localCopyChangedIgnoredWarning = false;

        bool IRowDecorationStorage.LocalCopyChangedIgnoredWarning
        {
            get
            {
                return localCopyChangedIgnoredWarning;
            }
            set
            {
                dirty |= localCopyChangedIgnoredWarning != value;
                localCopyChangedIgnoredWarning = value;
            }
        }

        private bool localCopyChangedComment = false;

        bool IRowDecorationStorage.LocalCopyChangedComment
        {
            get
            {
                return localCopyChangedComment;
            }
            set
            {
                dirty |= localCopyChangedComment != value;
                localCopyChangedComment = value;
            }
        }

        private bool localCopyChangedWarnigns = false;

        bool IRowDecorationStorage.LocalCopyChangedWarnings
        {
            get
            {
                return localCopyChangedWarnigns;
            }
            set
            {
                dirty |= localCopyChangedWarnigns != value;
                localCopyChangedWarnigns = value;
            }
        }

        private bool localCopyChangedSegmentRanges = false;

        bool IRowDecorationStorage.LocalCopyChangedSegmentRanges
        {
            get
            {
                return localCopyChangedSegmentRanges;
            }
            set
            {
                dirty |= localCopyChangedSegmentRanges != value;
                localCopyChangedSegmentRanges = value;
            }
        }

        /// <summary>
        /// True when at least one of the five local-copy flags is set; it reads them through the
        /// interface properties, which return the same fields.
        /// </summary>
        bool IRowDecorationStorage.LocalCopyAnyChanged
        {
            get
            {
                return ((IRowDecorationStorage)this).LocalCopyChangedContent
                    || ((IRowDecorationStorage)this).LocalCopyChangedIgnoredWarning
                    || ((IRowDecorationStorage)this).LocalCopyChangedComment
                    || ((IRowDecorationStorage)this).LocalCopyChangedWarnings
                    || ((IRowDecorationStorage)this).LocalCopyChangedSegmentRanges;
            }
        }

        /// <summary>
        /// Goes through the five setters, so the row becomes dirty only if at least one flag
        /// changes; clearing flags that are already false leaves dirty untouched.
        /// </summary>
        void IRowDecorationStorage.SetAllLocalCopyChangedFlags(bool newValue)
        {
            ((IRowDecorationStorage)this).LocalCopyChangedIgnoredWarning = newValue;
            ((IRowDecorationStorage)this).LocalCopyChangedComment = newValue;
            ((IRowDecorationStorage)this).LocalCopyChangedContent = newValue;
            ((IRowDecorationStorage)this).LocalCopyChangedWarnings = newValue;
            ((IRowDecorationStorage)this).LocalCopyChangedSegmentRanges = newValue;
        }

        /// <summary>
        /// Saved under flag 16 only when not null; a loaded row without that flag keeps null here.
        /// </summary>
        private TimeStamp serverTimeStamp;

        TimeStamp IRowDecorationStorage.ServerTimeStamp
        {
            get
            {
                return serverTimeStamp;
            }
            set
            {
                dirty |= serverTimeStamp != value;
                serverTimeStamp = value;
            }
        }

        private ushort translationState;

        [UndoRedoMember]
        public ushort TranslationState
        {
            get
            {
                return translationState;
            }
            // The incoming value is first passed through TranslationStates.GetFilteredState and
            // the change test uses the filtered value, so assigning a value that filters to the
            // current state does not mark dirty; the loading constructor applies the same filter.
            set
            {
                ushort v = TranslationStates.GetFilteredState(value);
                dirty |= translationState != v;
                translationState = v;
            }
        }

        /// <summary>
        /// The setter stores any byte; filtering through AutoSplitJoinStates.GetFilteredState
        /// happens only when the value is loaded.
        /// </summary>
        private byte autoSplitJoinState;

        [UndoRedoMember]
        public byte AutoSplitJoinState
        {
            get
            {
                return autoSplitJoinState;
            }
            set
            {
                dirty |= autoSplitJoinState != value;
                autoSplitJoinState = value;
            }
        }

        /// <summary>
        /// The setter compares with !=; MatchRate, MultipleExactMatches and
        /// HitForOriginalSegementVersion read from this object and fall back to 0 or false while it
        /// is null.
        /// </summary>
        private InsertedMatch insertedMatch = null;

        [UndoRedoMember]
        public InsertedMatch InsertedMatch
        {
            get
            {
                return insertedMatch;
            }
            set
            {
                dirty |= insertedMatch != value;
                insertedMatch = value;
            }
        }

        public int MatchRate
        {
            get
            {
                return insertedMatch == null ? 0 : insertedMatch.MatchRate;
            }
        }

        public bool MultipleExactMatches
        {
            get
            {
                return insertedMatch != null && insertedMatch.MultipleExactMatches;
            }
        }

        public bool HitForOriginalSegementVersion
        {
            get
            {
                return insertedMatch != null && insertedMatch.HitForOriginalSegementVersion;
            }
        }

        /// <summary>
        /// Saved as flag 2; AutoPropagateDisabled below lives in extended flag 29 instead, because
        /// the primary flags end at 27.
        /// </summary>
        private bool propagated = false;

        [UndoRedoMember]
        public bool Propagated
        {
            get
            {
                return propagated;
            }
            set
            {
                dirty |= propagated != value;
                propagated = value;
            }
        }

        private bool autoPropagateDisabled = false;

        [UndoRedoMember]
        public bool AutoPropagateDisabled
        {
            get
            {
                return autoPropagateDisabled;
            }
            set
            {
                dirty |= autoPropagateDisabled != value;
                autoPropagateDisabled = value;
            }
        }

        /// <summary>
        /// Saved as flag 3; a locked row refuses split and both joins regardless of
        /// NoSplitJoinReasons.
        /// </summary>
        private bool locked = false;

        [UndoRedoMember]
        public bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                dirty |= locked != value;
                locked = value;
            }
        }

        /// <summary>
        /// -1 means no limit; CompactSave writes the value under flag 4 only when it is above -1,
        /// and a load without that flag restores -1.
        /// </summary>
        private int maxLengthChars = -1;

        public int MaxLengthChars
        {
            get
            {
                return maxLengthChars;
            }
            set
            {
                dirty |= maxLengthChars != value;
                const int limit = 0x1FFFFFFF; // 536 870 911 chars
                // Values at or above the limit are clamped, so assigning 600 000 000 stores 536
                // 870 911, while smaller values, negative ones included, are stored as given.
                if (value < limit)
                {
                    maxLengthChars = value;
                }
                else
                {
                    maxLengthChars = limit;
                }
            }
        }

        /// <summary>
        /// Unlike the minor-version fields in the IRowDecorationVersionEdit region, this position
        /// is not written by CompactSave, so a byte-buffer clone or a reloaded row carries the
        /// initial -1.
        /// </summary>
        private int minorVersionStorePos = -1;

        public int MinorVersionStorePos
        {
            get
            {
                return minorVersionStorePos;
            }
            set
            {
                dirty |= minorVersionStorePos != value;
                minorVersionStorePos = value;
            }
        }

        /// <summary>
        /// Compared with object.Equals, so changes from null to a segment or back are detected
        /// without a separate null check; saved under flag 10 only when not null.
        /// </summary>
        private Segment originalSource = null;

        [UndoRedoMember]
        public Segment OriginalSource
        {
            get
            {
                return originalSource;
            }
            set
            {
                dirty |= !object.Equals(originalSource, value);
                originalSource = value;
            }
        }

        /// <summary>
        /// Only None, Changed, ConflictAccepted and ConflictRejected survive CompactSave, as flag
        /// 11, flag 12 or both; aliases with those numbers save the same way, while any value from
        /// 4 to 7, aliases included, sets no flag and loads back as None.
        /// </summary>
        public enum RowChangeMarks
        {
            None = 0,
            Changed = 1,			// Document update changed this row
            ConflictAccepted = 2,	// Document update conflicted with this row, user accepted local version
            ConflictRejected = 3,	// Document update conflicted with this row, user rejected local version
            // 022's DocumentAccessor: the same marks by their change/conflict flags (11 and 12 of the stored form)
            ChangeConflict = ConflictRejected,
            LocalCopyChanged = Changed,
            LocalCopyConflict = ConflictAccepted,
            // 022's TranslationControl: the marks of a server document sync, by the names its conflict popup
            // (ClientServerConflict, ServerConflict) and its confirm check (DocSyncConflict) test
            ClientServerConflict = 4,
            ServerConflict = 5,
            DocSyncConflict = 6,
            // 120's local copy sync (SyncJobBase): a row whose upload the server rejected, and a row the server
            // merged (its losing version kept) — the client/server and server conflict marks above
            ConflictTranslation = ClientServerConflict,
            ConflictMerge = ServerConflict,
            // 177's SplitJoinResolvingUpdater: a row of a split/joined region that a bilingual update left as it was
            Skipped = 7
        }

        private RowChangeMarks changeMark = RowChangeMarks.None;

        public RowChangeMarks ChangeMark
        {
            get
            {
                return changeMark;
            }
            set
            {
                dirty |= changeMark != value;
                changeMark = value;
            }
        }

        /// <summary>
        /// A plain list, so the same reason can be held more than once; CompactSave writes it under
        /// flag 6 only when it has entries.
        /// </summary>
        private List<NoSplitJoinReason> noSplitJoinReasons = new List<NoSplitJoinReason> { };

        /// <summary>
        /// Returns the live list typed as IEnumerable, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<NoSplitJoinReason> NoSplitJoinReasons
        {
            get
            {
                return noSplitJoinReasons;
            }
        }

        public void AddNoSplitJoinReason(NoSplitJoinReason r)
        {
            noSplitJoinReasons.Add(r);
            dirty = true;
        }

        public void RemoveNoSplitJoinReason(NoSplitJoinReason r)
        {
            // List.Remove drops only the first equal entry and does nothing when none is found;
            // the row is marked dirty either way.
            noSplitJoinReasons.Remove(r);
            dirty = true;
        }

        /// <summary>
        /// Split is refused when the row is locked or any reason has Kind.SplitJoin; the join
        /// checks below also look for JoinNext or JoinPrevious, so a row whose only reason is
        /// JoinNext can still split and join with its previous row.
        /// </summary>
        public bool SplitAllowed
        {
            get
            {
                return !Locked
                       && !NoSplitJoinReasons.Any(nsj => nsj.Type == NoSplitJoinReason.Kind.SplitJoin);
            }
        }

        public bool JoinWithNextAllowed
        {
            get
            {
                return !Locked
                       && !NoSplitJoinReasons.Any(nsj => nsj.Type == NoSplitJoinReason.Kind.SplitJoin || nsj.Type == NoSplitJoinReason.Kind.JoinNext);
            }
        }

        public bool JoinWithPreviousAllowed
        {
            get
            {
                return !Locked
                       && !NoSplitJoinReasons.Any(nsj => nsj.Type == NoSplitJoinReason.Kind.SplitJoin || nsj.Type == NoSplitJoinReason.Kind.JoinPrevious);
            }
        }

        /// <summary>
        /// SortedSet keeps the reasons unique and in ascending byte order, which is the order
        /// CompactSave writes them in.
        /// </summary>
        SortedSet<byte> readOnlyReasons = new SortedSet<byte>();

        /// <summary>
        /// Exposes the set itself, so changes made directly through this ISet are not seen by the
        /// dirty tracking that the methods below do.
        /// </summary>
        public ISet<byte> ReadOnlyReasons
        {
            get
            {
                return readOnlyReasons;
            }
        }

        /// <summary>
        /// SortedSet.Add returns false for a byte already present, so repeating a reason leaves
        /// dirty unchanged; RemoveReadOnlyReason behaves the same way for a reason that is absent.
        /// </summary>
        public void AddReadOnlyReason(byte reason)
        {
            dirty |= readOnlyReasons.Add(reason);
        }
        public void RemoveReadOnlyReason(byte reason)
        {
            dirty |= readOnlyReasons.Remove(reason);
        }

        /// <summary>
        /// Returns false and changes nothing when the new set has the same members; otherwise it
        /// replaces the contents in place, keeping the same set instance, and marks dirty unless
        /// setDirty is false. A null newReasons makes SetEquals throw ArgumentNullException.
        /// </summary>
        public bool SetReadOnlyReasons(ISet<byte> newReasons, bool setDirty = true)
        {
            if (readOnlyReasons.SetEquals(newReasons))
            {
                return false;
            }
            readOnlyReasons.Clear();
            readOnlyReasons.UnionWith(newReasons);
            if (setDirty)
            {
                dirty = true;
            }
            return true;
        }

        /// <summary>
        /// SetUserCommitInfo keeps one entry per role by replacing the entry for the role it
        /// stores, and its SingleOrDefault lookup throws InvalidOperationException if two entries
        /// ever share a role.
        /// </summary>
        private UserConfirmInfo[] commitInfo = new UserConfirmInfo[] { };

        public ReadOnlyCollection<UserConfirmInfo> CommitInfo
        {
            get
            {
                // Wraps the current array in a new ReadOnlyCollection on each call; a wrapper
                // keeps pointing at the array it was built on, so it does not follow a later
                // replacement by SetUserCommitInfo.
                return new ReadOnlyCollection<UserConfirmInfo>(commitInfo);
            }
        }

        /// <summary>
        /// Undo/redo accessor that hands out and takes the raw array directly, without touching the
        /// dirty flag.
        /// </summary>
        [UndoRedoMember]
        UserConfirmInfo[] IRowDecorationUndoRedo.CommitInfo
        {
            get
            {
                return this.commitInfo;
            }
            set
            {
                this.commitInfo = value;
            }
        }

        /// <summary>
        /// Replaces the entry for uci.Role: an equal existing entry ends the call with no change;
        /// otherwise the old entry is dropped, the new one is appended at the end of the array and
        /// the row is marked dirty.
        /// </summary>
        public void SetUserCommitInfo(UserConfirmInfo uci, bool overwriteEditingTimeNoSum = false)
        {
            var existingEntriesForRole = CommitInfo.Where(c => c.Role == uci.Role).SingleOrDefault();
            if (existingEntriesForRole != null && existingEntriesForRole.Equals(uci))
            {
                return;
            }

            var otherEntries = CommitInfo.Where(c => c.Role != uci.Role).ToList();
            // Unless overwriteEditingTimeNoSum is set, a positive editing time of the replaced
            // entry is passed to AddEditingTime on the incoming entry and that result is stored;
            // with the flag set, the incoming entry is stored as given.
            if (!overwriteEditingTimeNoSum && existingEntriesForRole != null && existingEntriesForRole.EditingTime > 0)
            {
                uci = uci.AddEditingTime(existingEntriesForRole.EditingTime);
            }
            otherEntries.Add(uci);
            commitInfo = otherEntries.ToArray();
            dirty = true;
        }

        /// <summary>
        /// Swaps in an empty array and leaves the dirty flag as it is.
        /// </summary>
        public void ClearUserCommitInfo()
        {
            commitInfo = new UserConfirmInfo[0];
        }

        private ushort lastModifiedRole = 0;

        [UndoRedoMember]
        public ushort LastModifiedRole
        {
            get
            {
                return lastModifiedRole;
            }
            set
            {
                dirty |= lastModifiedRole != value;
                lastModifiedRole = value;
            }
        }

        /// <summary>
        /// Kept in CreationTime order after each add or merge; deleted comments stay in the list in
        /// the form returned by AsDeleted.
        /// </summary>
        private List<Comment> comments = new List<Comment>();

        public ReadOnlyCollection<Comment> Comments
        {
            get
            {
                return comments.AsReadOnly();
            }
        }

        /// <summary>
        /// Lazily yields only comments that apply to the whole row, the source or the target,
        /// skipping any other AppliesTo value; it walks the live list, so adding or merging
        /// comments while enumerating makes the list enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<Comment> NotInlineComments
        {
            get
            {
                foreach (Comment c in comments)
                {
                    if (c.AppliesTo == CommentAppliesTo.Row
                     || c.AppliesTo == CommentAppliesTo.Source
                     || c.AppliesTo == CommentAppliesTo.Target)
                    {
                        yield return c;
                    }
                }
            }
        }

        public void AddComment(Comment comment)
        {
            if (comments == null)
            {
                throw new ArgumentNullException("comment");
            }
            // Rejects a CommentID already present, deleted comments included, with
            // ArgumentException before anything is added.
            foreach (Comment c in comments)
            {
                if (c.CommentID == comment.CommentID)
                {
                    throw new ArgumentException("Comments with identical IDs.");
                }
            }

            comments.Add(comment);
            // Re-sorts after every add; List.Sort is not stable, so comments with equal creation
            // times may change their relative order.
            comments.Sort((x, y) => x.CreationTime.CompareTo(y.CreationTime));
            dirty = true;

        }

        /// <summary>
        /// Replaces the list with the result of Comment.MergeLists over the current and the
        /// updater's comments, then restores CreationTime order; the row is marked dirty even when
        /// the merge changes nothing.
        /// </summary>
        public void MergeCommentsWithList(IEnumerable<Comment> updaterComments, bool commentDeletionDisabled)
        {
            comments = Comment.MergeLists(comments, updaterComments, commentDeletionDisabled);
            comments.Sort((x, y) => x.CreationTime.CompareTo(y.CreationTime));
            dirty = true;
        }

        /// <summary>
        /// Soft delete: the matching comment is replaced in place by its AsDeleted form, so its
        /// position and ID remain and PurgeUnownedRanges can later drop ranges it owned; an unknown
        /// id throws ArgumentException.
        /// </summary>
        public void DeleteComment(Guid id)
        {
            for (int i = 0; i < Comments.Count; ++i)
            {
                if (comments[i].CommentID == id)
                {
                    comments[i] = comments[i].AsDeleted();
                    dirty = true;
                    return;
                }
            }
            throw new ArgumentException("The comment is not present in this row.");
        }

        /// <summary>
        /// Concatenates GetHashCodeWithoutId of each stored comment in list order, deleted ones
        /// included, with no separator: hash codes 12 and -7 give "12-7". The result depends on
        /// order, so it follows the CreationTime sort.
        /// </summary>
        public string GetHashForComments()
        {
            var result = new StringBuilder();
            foreach (Comment c in this.comments)
            {
                result.Append(c.GetHashCodeWithoutId());
            }
            return result.ToString();
        }

        /// <summary>
        /// Both counts are written by CompactSave on every save and loaded through these setters.
        /// </summary>
        private int sourceWordCount;

        public int SourceWordCount
        {
            get
            {
                return sourceWordCount;
            }
            set
            {
                dirty |= sourceWordCount != value;
                sourceWordCount = value;
            }
        }

        private int sourceCharCount;

        public int SourceCharCount
        {
            get
            {
                return sourceCharCount;
            }
            set
            {
                dirty |= sourceCharCount != value;
                sourceCharCount = value;
            }
        }

        /// <summary>
        /// Computes a count for any given segment through WordCounter and stores nothing;
        /// SourceWordCount changes only when it is assigned.
        /// </summary>
        public int CalculateSegmentWordCount(Segment segment)
        {
            return WordCounter.CountNrOfWordsInSegment(segment);
        }

        public int CalculateSegmentCharCount(Segment segment, bool includeWhitespacesInCharCount)
        {
            return WordCounter.CountNrOfCharactersInSegment(segment, includeWhitespacesInCharCount);
        }

        /// <summary>
        /// Errors and warnings are replaced only through SetErrors and SetWarnings; the public
        /// properties return read-only views over these live lists.
        /// </summary>
        private List<SegmentCheckInfo> errors = new List<SegmentCheckInfo>();

        public ReadOnlyCollection<SegmentCheckInfo> Errors
        {
            get
            {
                return errors.AsReadOnly();
            }
        }

        public int ErrorCount
        {
            get
            {
                return errors.Count;
            }
        }

        /// <summary>
        /// Saved under flag 9 only when non-empty, and a load without that flag starts from an
        /// empty list.
        /// </summary>
        private List<SegmentCheckInfo> warnings = new List<SegmentCheckInfo>();

        public ReadOnlyCollection<SegmentCheckInfo> Warnings
        {
            get
            {
                return warnings.AsReadOnly();
            }
        }

        public int WarningCount
        {
            get
            {
                return warnings.Count;
            }
        }

        /// <summary>
        /// Ignore entries are keyed by SegmentCheckInfo.Fingerprint, so one entry covers every
        /// warning with that fingerprint.
        /// </summary>
        private Dictionary<int, IgnoreInfo> ignoredSegmentChecks = new Dictionary<int, IgnoreInfo> { };

        /// <summary>
        /// A new read-only wrapper over the live dictionary on each call; it reflects later changes
        /// but cannot be used to make them.
        /// </summary>
        public IReadOnlyDictionary<int, IgnoreInfo> IgnoredWarnings
        {
            get
            {
                return new ReadOnlyDictionary<int, IgnoreInfo>(ignoredSegmentChecks);
            }
        }

        /// <summary>
        /// Looks up by fingerprint alone; the given check info need not be in the current warnings
        /// list.
        /// </summary>
        public bool IsSegmentCheckIgnored(SegmentCheckInfo segmentCheckInfo, out IgnoreInfo ignoreInfo)
        {
            return ignoredSegmentChecks.TryGetValue(segmentCheckInfo.Fingerprint, out ignoreInfo);

        }

        /// <summary>
        /// A snapshot array of the fingerprints in the dictionary's enumeration order; later
        /// changes to the ignore entries do not alter it.
        /// </summary>
        public int[] IgnoredWarningFingerprints
        {
            get
            {
                return ignoredSegmentChecks.Keys.ToArray();
            }
        }

        /// <summary>
        /// Counts warnings whose fingerprint has no ignore entry: warnings with fingerprints 4, 4
        /// and 9 and an ignore entry for 4 give 1.
        /// </summary>
        public int CountWarningsNotIgnored()
        {
            return warnings.Count(w => !ignoredSegmentChecks.ContainsKey(w.Fingerprint));
        }

        /// <summary>
        /// Hands the new infos, the live warnings list and the ignore dictionary to
        /// WarningRefresher.RefreshWarnings, which works on them in place; its boolean result is
        /// both returned and ORed into dirty.
        /// </summary>
        public bool SetWarnings(IEnumerable<SegmentCheckInfo> newCheckInfos)
        {
            bool res = WarningRefresher.RefreshWarnings(newCheckInfos, warnings, this.ignoredSegmentChecks);
            dirty |= res;
            return res;
        }

        public bool SetErrors(IEnumerable<SegmentCheckInfo> newCheckInfos)
        {
            // With no current errors the new ones are appended and true is returned even for an
            // empty input, while dirty is set only if something was added.
            if (errors.Count == 0)
            {
                errors.AddRange(newCheckInfos);
                if (errors.Count > 0)
                {
                    dirty = true;
                }
                return true;
            }

            // Otherwise the lists are compared in both directions by fingerprint plus
            // IsRangeIdentical, ignoring order: current {A} with new {A} gives 0 and 0 and returns
            // false, current {A} with new {B} gives 1 and 1 and replaces the list. newCheckInfos
            // is enumerated up to three times, so it must yield the same items each time.
            int newVsExisting = newCheckInfos.Count(
                newInfo => !errors.Any(
                    existing => existing.Fingerprint == newInfo.Fingerprint && existing.IsRangeIdentical(newInfo)
                ));
            int existingVsNew = errors.Count(
                existing => !newCheckInfos.Any(
                    newInfo => newInfo.Fingerprint == existing.Fingerprint && newInfo.IsRangeIdentical(existing)
                ));
            if (newVsExisting == 0 && existingVsNew == 0)
            {
                return false;
            }

            dirty = true;
            errors.Clear();
            errors.AddRange(newCheckInfos);
            return true;
        }

        /// <summary>
        /// Ignoring is allowed only for a fingerprint that some current warning has; the entry is
        /// set or overwritten and the row marked dirty even if the same IgnoreInfo was already
        /// stored.
        /// </summary>
        public bool SetWarningIgnored(SegmentCheckInfo si, IgnoreInfo ignoreInfo)
        {
            if (!warnings.Any(existing => existing.Fingerprint == si.Fingerprint))
            {
                return false;
            }
            ignoredSegmentChecks[si.Fingerprint] = ignoreInfo;
            dirty = true;
            return true;
        }

        /// <summary>
        /// Returns true whenever a current warning has the fingerprint, even if it was not ignored;
        /// dirty is set only when an entry is actually removed.
        /// </summary>
        public bool SetWarningNotIgnored(SegmentCheckInfo si)
        {
            if (!warnings.Any(existing => existing.Fingerprint == si.Fingerprint))
            {
                return false;
            }
            if (ignoredSegmentChecks.ContainsKey(si.Fingerprint))
            {
                ignoredSegmentChecks.Remove(si.Fingerprint);
                dirty = true;
            }
            return true;
        }


        /// <summary>
        /// Adds entries only for fingerprints that are in the incoming dictionary, belong to a
        /// current warning and are not ignored yet, leaving existing entries as they are: incoming
        /// {1, 2, 3}, warnings {2, 3, 4} and ignored {3} add only 2. Returns false without touching
        /// dirty when nothing qualifies.
        /// </summary>
        public bool SetIgnoredWarnings(IReadOnlyDictionary<int, IgnoreInfo> ignoredWarnings)
        {
            var availableFingerprints = new HashSet<int>(ignoredWarnings.Keys);
            availableFingerprints.IntersectWith(warnings.Select(warning => warning.Fingerprint));
            availableFingerprints.ExceptWith(ignoredSegmentChecks.Keys);
            if (availableFingerprints.Count == 0)
            {
                return false;
            }
            foreach (int fingerprint in availableFingerprints)
            {
                ignoredSegmentChecks[fingerprint] = ignoredWarnings[fingerprint];
            }
            dirty = true;
            return true;
        }

        /// <summary>
        /// Replaced by SetLQAErrors with a new container or cleared in place; LQAErrorsRaw hands
        /// out this same mutable instance.
        /// </summary>
        private LQAErrorContainer lqaErrors = new LQAErrorContainer();

        public ReadOnlyLQAErrorContainer LQAErrors
        {
            get
            {
                return (lqaErrors == null) ? emptyLQAErrorsReadOnly : lqaErrors.AsReadOnly();
            }
        }

        public LQAErrorContainer LQAErrorsRaw
        {
            get
            {
                return lqaErrors;
            }
        }


        /// <summary>
        /// A null or empty input clears the existing container in place, so a holder of
        /// LQAErrorsRaw or a CloneWithoutComments copy sees it emptied too; a non-empty input
        /// builds a fresh container. Ranges owned by removed errors remain until PurgeUnownedRanges
        /// runs.
        /// </summary>
        public void SetLQAErrors(ReadOnlyLQAErrorContainer newLQAErrors)
        {
            if (newLQAErrors == null || newLQAErrors.Count == 0)
            {
                lqaErrors.Clear();
            }
            else
            {
                lqaErrors = new LQAErrorContainer(newLQAErrors);
            }
            dirty = true;
        }

        /// <summary>
        /// Checks that the highlight lies inside the target: with target length 10, start 8 and
        /// length 3 end at 11 and throw, while start 7 and length 3 end at 10 and pass. The error
        /// is then added and one target-side range owned by its ErrorID replaces any ranges that ID
        /// already owned.
        /// </summary>
        public void AddLQAError(LQAErrorInfo error, CharIndex highlightStart, int highlightLength, Segment target)
        {
            if (highlightStart.Value < 0 || highlightStart.Value + highlightLength > target.Length)
            {
                throw new ArgumentException("Range not within target segment.");
            }

            lqaErrors.AddError(error);

            SegmentRange range = new SegmentRange(error.ErrorID, highlightStart, highlightLength, target);
            List<SegmentRange> rangeList = new List<SegmentRange>();
            rangeList.Add(range);
            AddOrReplaceSegmentRangeOfOneOwner(false, rangeList);

            dirty = true;

        }

        /// <summary>
        /// Never returns null: a missing array is reported as the shared empty array, so callers
        /// can enumerate without checks.
        /// </summary>
        public IEnumerable<SegmentRange> SourceSegmentRanges
        {
            get
            {
                return (sourceSegmentRanges == null) ? emptyRangeArray : sourceSegmentRanges;
            }
        }

        /// <summary>
        /// SegmentRangesEqual picks the target array for Target, the source array for Source, and
        /// the original-source array for any other value, including AUTOSENSITIVE, AUTOINSENSITIVE
        /// and EXPLICIT.
        /// </summary>
        public enum WhichRanges
        {
            Source,
            Target,
            OrigSource, AUTOSENSITIVE, AUTOINSENSITIVE, EXPLICIT
        };

        /// <summary>
        /// Null stands for no ranges; the set methods store null for empty input,
        /// PurgeUnownedRanges can leave a zero-length array, and the readers below handle both
        /// forms.
        /// </summary>
        private SegmentRange[] sourceSegmentRanges = null;

        /// <summary>
        /// Stores a sorted copy, so the caller's array is neither reordered nor kept; Array.Sort
        /// uses the ordering SegmentRange defines. Clearing through null or empty input returns
        /// early and leaves dirty unchanged.
        /// </summary>
        public void SetSourceSegmentRanges(SegmentRange[] newRanges)
        {
            if(newRanges == null || newRanges.Length == 0)
            {
                sourceSegmentRanges = null;
                return;
            }
            else
            {
                sourceSegmentRanges = new SegmentRange[newRanges.Length];
                newRanges.CopyTo(sourceSegmentRanges, 0);

                Array.Sort(sourceSegmentRanges);
            }

            dirty = true;
        }


        public IEnumerable<SegmentRange> TargetSegmentRanges
        {
            get
            {
                return (targetSegmentRanges == null) ? emptyRangeArray : targetSegmentRanges;
            }
        }

        private SegmentRange[] targetSegmentRanges = null;

        /// <summary>
        /// Same copy, sort and clear rules as SetSourceSegmentRanges, applied to the target side.
        /// </summary>
        public void SetTargetSegmentRanges(SegmentRange[] newRanges)
        {
            if (newRanges == null || newRanges.Length == 0)
            {
                targetSegmentRanges = null;
                return;
            }
            else
            {
                targetSegmentRanges = new SegmentRange[newRanges.Length];
                newRanges.CopyTo(targetSegmentRanges, 0);

                Array.Sort(targetSegmentRanges);
            }

            dirty = true;
        }

        public IEnumerable<SegmentRange> OrigSourceSegmentRanges
        {
            get
            {
                return (origSourceSegmentRanges == null) ? emptyRangeArray : origSourceSegmentRanges;
            }
        }

        private SegmentRange[] origSourceSegmentRanges = null;

        /// <summary>
        /// Same copy, sort and clear rules as SetSourceSegmentRanges, applied to the
        /// original-source side.
        /// </summary>
        public void SetOrigSourceSegmentRanges(SegmentRange[] newRanges)
        {
            if (newRanges == null || newRanges.Length == 0)
            {
                origSourceSegmentRanges = null;
                return;
            }
            else
            {
                origSourceSegmentRanges = new SegmentRange[newRanges.Length];
                newRanges.CopyTo(origSourceSegmentRanges, 0);

                Array.Sort(origSourceSegmentRanges);
            }

            dirty = true;
        }


        /// <summary>
        /// Works only on the source or target side. If the target holds ranges of owners X and Y
        /// and rList holds two ranges of X, the result is Y's ranges plus the two new X ranges,
        /// sorted; a null or empty list throws ArgumentException.
        /// </summary>
        public void AddOrReplaceSegmentRangeOfOneOwner(bool sourceSide, List<SegmentRange> rList)
        {
            // remove all owner objects for the given ranges and replace with the given list

            // all given ranges must have the same owner GUID so that we only have to call this method once and not for every individual range
            
            if( rList == null || rList.Count == 0)
            {
                throw new ArgumentException("New list of ranges must be non-null and not empty.");
            }

            Guid ownerGuid = rList[0].OwnerGuid;

            IEnumerable<SegmentRange> sourceSize = sourceSide ? this.SourceSegmentRanges : this.TargetSegmentRanges;

            List<SegmentRange> ranges = new List<SegmentRange>();

            foreach ( var item in sourceSize)
            {
                if(item.OwnerGuid != ownerGuid)
                {
                    ranges.Add(item);
                }
            }

            // A range of another owner throws ArgumentException; since the fields are assigned
            // only after this loop, the decoration is left unchanged in that case.
            foreach( var newItem in rList )
            {
                if(newItem.OwnerGuid != ownerGuid)
                {
                    throw new ArgumentException("All ranges in the list must have the same owner GUID.");
                }
                ranges.Add(newItem);
            }

            dirty = true;

            if(sourceSide)
            {
                sourceSegmentRanges = ranges.ToArray();
                Array.Sort(sourceSegmentRanges);
            }
            else
            {
                targetSegmentRanges = ranges.ToArray();
                Array.Sort(targetSegmentRanges);
            }
        }

        /// <summary>
        /// Gets all the segment ranges for the given object from source or target side.
        /// </summary>
        /// <param name="fromSource">If true, the source side is searched.</param>
        /// <param name="guid">GUID of owning object</param>
        /// <returns>List of segment ranges for the owner if any</returns>
        public List<SegmentRange> GetSegmentRangesForObject(bool fromSource, Guid guid)
        {
            // A new list in the sorted order of the chosen side, so callers can change it without
            // affecting the stored ranges; an owner with no ranges gives an empty list.
            List<SegmentRange> toRet = new List<SegmentRange>();

            foreach( var item in fromSource ? this.SourceSegmentRanges : this.TargetSegmentRanges)
            {
                if(item.OwnerGuid == guid)
                {
                    toRet.Add(item);
                }
            }

            return toRet;
        }

        /// <summary>
        /// For row merge.
        /// </summary>
        /// <param name="isSourceSide"></param>
        /// <param name="updaterSegmentRanges"></param>
        public void MergeSegmentRangesWithList(bool isSourceSide, IEnumerable<SegmentRange> updaterSegmentRanges)
        {
            // The source and target paths pass the properties, which substitute the empty array
            // for null; the merged array is sorted again and dirty is set unconditionally.
            if(isSourceSide)
            {
                this.sourceSegmentRanges = SegmentRange.MergeRanges(this.SourceSegmentRanges, updaterSegmentRanges);
                Array.Sort(this.sourceSegmentRanges);
            }
            else
            {
                this.targetSegmentRanges = SegmentRange.MergeRanges(this.TargetSegmentRanges, updaterSegmentRanges);
                Array.Sort(this.targetSegmentRanges);
            }

            dirty = true;
        }

        /// <summary>
        /// For row merge.
        /// </summary>
        /// <param name="updaterSegmentRanges"></param>
        public void MergeOrigSourceSegmentRangesWithList(IEnumerable<SegmentRange> updaterSegmentRanges)
        {
            // Unlike the method above, this passes the raw field, which is null while no
            // original-source ranges are stored.
            this.origSourceSegmentRanges = SegmentRange.MergeRanges(this.origSourceSegmentRanges, updaterSegmentRanges);
            Array.Sort(this.origSourceSegmentRanges);
           
            dirty = true;
        }

        /// <summary>
        /// Drops ranges whose owner is neither an LQA error nor a comment that is not deleted, on
        /// all three sides, and marks dirty only when the total count fell: 3 ranges, one owned by
        /// a deleted comment, leave 2 and set dirty. Sides that lose every range become zero-length
        /// arrays, not null.
        /// </summary>
        public void PurgeUnownedRanges()
        {
            int cnt = 0;
            cnt += (sourceSegmentRanges == null) ? 0 : sourceSegmentRanges.Length;
            cnt += (targetSegmentRanges == null) ? 0 : targetSegmentRanges.Length;
            cnt += (origSourceSegmentRanges == null) ? 0 : origSourceSegmentRanges.Length;
            
            var guids = getValidRangeOwnerObjects();

            if (sourceSegmentRanges != null)
            {
                sourceSegmentRanges = cleanupSegmentRanges(sourceSegmentRanges, guids);
            }

            if (targetSegmentRanges != null)
            {
                targetSegmentRanges = cleanupSegmentRanges(targetSegmentRanges, guids);
            }

            if (origSourceSegmentRanges != null)
            {
                origSourceSegmentRanges = cleanupSegmentRanges(origSourceSegmentRanges, guids);
            }

            int cnt2 = 0;
            cnt2 += (sourceSegmentRanges == null) ? 0 : sourceSegmentRanges.Length;
            cnt2 += (targetSegmentRanges == null) ? 0 : targetSegmentRanges.Length;
            cnt2 += (origSourceSegmentRanges == null) ? 0 : origSourceSegmentRanges.Length;

            if(cnt != cnt2)
            {
                this.dirty = true;
            }
        }

        /// <summary>
        /// Filters while keeping the input order, so an already sorted array stays sorted.
        /// </summary>
        private SegmentRange[] cleanupSegmentRanges(SegmentRange[] ranges, HashSet<Guid> ownerGuids)
        {
            if (ranges.Length == 0)
            {
                return new SegmentRange[0];
            }

            List<SegmentRange> newRanges = new List<SegmentRange>();

            foreach (var item in ranges)
            {
                if (ownerGuids.Contains(item.OwnerGuid))
                {
                    newRanges.Add(item);
                }
            }

            return newRanges.ToArray();
        }

        /// <summary>
        /// Collects the IDs that may own ranges: each LQA error's ErrorID and the CommentID of each
        /// comment that is not deleted.
        /// </summary>
        private HashSet<Guid> getValidRangeOwnerObjects()
        {
            HashSet<Guid> guids = new HashSet<Guid>();

            foreach (var item in this.LQAErrors)
            {
                guids.Add(item.ErrorID);
            }

            foreach (var item in this.Comments)
            {
                if (!item.IsDeleted)
                {
                    guids.Add(item.CommentID);
                }
            }
            return guids;
        }

        /// <summary>
        /// Compares one side of two decorations; null and a zero-length array count as equal, since
        /// both mean no ranges.
        /// </summary>
        public static bool SegmentRangesEqual(WhichRanges which, RowDecorationImpl a, RowDecorationImpl b)
        {
            if (object.ReferenceEquals(a,b)) return true;
            var rangesA = (which== WhichRanges.Target) ? a.targetSegmentRanges : ((which== WhichRanges.Source) ? a.sourceSegmentRanges : a.origSourceSegmentRanges);
            var rangesB = (which== WhichRanges.Target) ? b.targetSegmentRanges : ((which== WhichRanges.Source) ? b.sourceSegmentRanges : b.origSourceSegmentRanges);

            if(rangesA == null || rangesB == null)
            {
                if(rangesA == rangesB)
                {
                    return true;
                }

                if(rangesA == null && rangesB != null)
                {
                    if(rangesB.Length == 0)
                    {
                        return true;
                    }
                }

                if(rangesB == null && rangesA != null)
                {
                    if(rangesA.Length == 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            if(rangesA.Length != rangesB.Length)
            {
                return false;
            }

            // After the length check, B's ranges are grouped by owner and each A range must Equals
            // one range in its owner's group; a B range is not used up by a match, so the test is
            // on membership within each owner rather than on pairing ranges one to one.
            var lookup = new Dictionary<Guid, List<SegmentRange>>();

            foreach(var item in rangesB)
            {
                if(!lookup.Keys.Contains(item.OwnerGuid))
                {
                    lookup.Add(item.OwnerGuid, new List<SegmentRange>());
                }

                lookup[item.OwnerGuid].Add(item);
            }

            foreach (var item in rangesA)
            {
                SegmentRange match = null;

                if(!lookup.ContainsKey(item.OwnerGuid))
                {
                    return false;
                }

                foreach(var range in lookup[item.OwnerGuid])
                {
                    if(item.Equals(range))
                    {
                        match = range;
                        break;
                    }
                }

                if(match == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Find/replace and filtering markers live only in memory: they are not saved, do not mark
        /// dirty, and the add methods reject null with ArgumentNullException.
        /// </summary>
        private List<SegmentCheckInfo> findMarkers = new List<SegmentCheckInfo>();

        public IEnumerable<SegmentCheckInfo> FindMarkers
        {
            get
            {
                return findMarkers;
            }
        }

        public int FindMarkerCount
        {
            get
            {
                return findMarkers.Count;
            }
        }

        public void ClearFindReplaceMarks()
        {
            findMarkers.Clear();
        }

        public void AddFindReplaceMark(SegmentCheckInfo mark)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }
            findMarkers.Add(mark);
        }

        private List<SegmentCheckInfo> filteringMarkers = new List<SegmentCheckInfo>();

        public IEnumerable<SegmentCheckInfo> FilteringMarkers
        {
            get
            {
                return filteringMarkers;
            }
        }

        public int FilteringMarkerCount
        {
            get
            {
                return filteringMarkers.Count;
            }
        }

        public void ClearFilteringMarkers()
        {
            filteringMarkers.Clear();
        }

        public void AddFilteringMarker(SegmentCheckInfo marker)
        {
            if (marker == null)
            {
                throw new ArgumentNullException("marker");
            }
            filteringMarkers.Add(marker);
        }

        /// <summary>
        /// This and the following values through EditingTimeStart are plain in-memory fields: their
        /// setters do not mark dirty and CompactSave does not write them, so a byte-buffer clone or
        /// a reloaded row has them at their defaults.
        /// </summary>
        private MTLookupResultCollection mtLookupResults;

        public MTLookupResultCollection MTLookupResults
        {
            get
            {
                return mtLookupResults;
            }
            set
            {
                mtLookupResults = value;
            }
        }

        private CachedSpellingError[] spellingErrors;

        public CachedSpellingError[] SpellingErrors
        {
            get
            {
                return spellingErrors;
            }
            set
            {
                spellingErrors = value;
            }
        }

        private GrammarErrorWithIgnoreOnce[] grammarErrors;

        public GrammarErrorWithIgnoreOnce[] GrammarErrors
        {
            get
            {
                return grammarErrors;
            }
            set
            {
                grammarErrors = value;
            }
        }

        private bool grammarIgnoreOnce;

        public bool GrammarIgnoreOnce
        {
            get
            {
                return grammarIgnoreOnce;
            }
            set
            {
                grammarIgnoreOnce = value;
            }
        }

        private Highlight[] _sourceHighlights;
        public Highlight[] SourceHighlights
        {
            get { return _sourceHighlights; }
            set { _sourceHighlights = value; }
        }

        /// <summary>
        /// Builds a new array of the current highlights followed by the given ones; a null current
        /// array counts as empty, the previous array is not modified, and a null argument makes
        /// AddRange throw ArgumentNullException.
        /// </summary>
        public void AddSourceHighlights(IEnumerable<Highlight> highlights)
        {
            var allHighlights = new List<Highlight>();
            if (SourceHighlights != null) allHighlights.AddRange(SourceHighlights);
            allHighlights.AddRange(highlights);
            this.SourceHighlights = allHighlights.ToArray();
        }

        private Highlight[] _targetHighlights;
        public Highlight[] TargetHighlights
        {
            get { return _targetHighlights; }
            set { _targetHighlights = value; }
        }

        /// <summary>
        /// Same as AddSourceHighlights, for the target highlights.
        /// </summary>
        public void AddTargetHighlights(IEnumerable<Highlight> highlights)
        {
            var allHighlights = new List<Highlight>();
            if (TargetHighlights != null) allHighlights.AddRange(TargetHighlights);
            allHighlights.AddRange(highlights);
            this.TargetHighlights = allHighlights.ToArray();
        }

        private SubSegmentLookupInfo[] targetSubSegmentLookupInfos;
        public SubSegmentLookupInfo[] TargetSubSegmentLookupInfos
        {
            get
            {
                return targetSubSegmentLookupInfos;
            }
            set
            {
                targetSubSegmentLookupInfos = value;
            }
        }

        private SubSegmentLookupInfo[] sourceSubSegmentLookupInfos;
        public SubSegmentLookupInfo[] SourceSubSegmentLookupInfos
        {
            get
            {
                return sourceSubSegmentLookupInfos;
            }
            set
            {
                sourceSubSegmentLookupInfos = value;
            }
        }

        private Segment previousSegment;
        public Segment PreviousSegment
        {
            get
            {
                return previousSegment;
            }
            set
            {
                previousSegment = value;
            }
        }

        private Segment nextSegment;
        public Segment NextSegment
        {
            get
            {
                return nextSegment;
            }
            set
            {
                nextSegment = value;
            }
        }

        private long editingTimeStart;
        public long EditingTimeStart
        {
            get
            {
                return editingTimeStart;
            }
            set
            {
                editingTimeStart = value;
            }
        }

        /// <summary>
        /// The field initializer has already set dirty; this keeps a decoration built in memory
        /// marked as unsaved.
        /// </summary>
        public RowDecorationImpl()
        {
            dirty = true;
        }

        /// <summary>
        /// Copies by saving into a new ByteBuffer and loading it back; Reset between the two makes
        /// the constructor read from the start of what was written. The clone gets new instances of
        /// all saved items, starts clean, and lacks every in-memory-only value such as markers,
        /// highlights and MinorVersionStorePos.
        /// </summary>
        public RowDecorationImpl CloneThroughByteBuffer()
        {
            var buffer = new ByteBuffer(4096);
            CompactSave(buffer);
            buffer.Reset();
            return new RowDecorationImpl(buffer);
        }

        /// <summary>
        /// Clones the rowdecoration but does not clone comments.
        /// </summary>
        /// <returns>Cloned row decoration</returns>
        public RowDecorationImpl CloneWithoutComments()
        {
            // The parameterless constructor runs first, then each field is copied by reference
            // except comments, which start as a new empty list; the clone shares the same lists,
            // sets, arrays and LQA container, so in-place changes such as AddReadOnlyReason or
            // SetWarnings on one show in the other. The dirty flag is copied as well.
            return new RowDecorationImpl
            {
                 autoSplitJoinState = this.autoSplitJoinState,
                 changeMark = this.changeMark,
                 comments = new List<Comment>(),
                 commitInfo =  this.commitInfo,
                 dirty = this.dirty,
                 editingTimeStart = this.editingTimeStart,
                 errors = this.errors,
                 findMarkers = this.findMarkers,
                 filteringMarkers = this.filteringMarkers,
                 grammarIgnoreOnce = this.grammarIgnoreOnce,
                 ignoredSegmentChecks = this.ignoredSegmentChecks,
                 insertedMatch = this.insertedMatch,
                 lastModified = this.lastModified,
                 lastModifiedRole = this.lastModifiedRole,
                 lastModifyingUser = this.lastModifyingUser,
                 lastSavedMinorVersionNumber = this.lastSavedMinorVersionNumber,
                 localCopyChangedComment = this.localCopyChangedComment,
                 localCopyChangedContent = this.localCopyChangedContent,
                 localCopyChangedIgnoredWarning = this.localCopyChangedIgnoredWarning,
                 localCopyChangedSegmentRanges = this.localCopyChangedSegmentRanges,
                 localCopyChangedWarnigns = this.localCopyChangedWarnigns,
                 locked = this.locked,
                 lqaErrors = this.lqaErrors,
                 maxLengthChars = this.maxLengthChars,
                 minorVersionStorePos = this.minorVersionStorePos,
                 mtLookupResults = this.mtLookupResults,
                 nextSegment = this.nextSegment,
                 noSplitJoinReasons = this.noSplitJoinReasons,
                 readOnlyReasons = this.readOnlyReasons,
                 originalSource = this.originalSource,
                 origSourceSegmentRanges = this.origSourceSegmentRanges,
                 previousSegment = this.previousSegment,
                 previousSrcMetaMinorVersionStoreFilePos = this.previousSrcMetaMinorVersionStoreFilePos,
                 previousTrgDecorMinorVersionStoreFilePos = this.previousTrgDecorMinorVersionStoreFilePos,
                 propagated = this.propagated,
                 autoPropagateDisabled = this.autoPropagateDisabled,
                 serverTimeStamp = this.serverTimeStamp,
                 sourceCharCount = this.sourceCharCount,
                 sourceSegmentRanges = this.sourceSegmentRanges,
                 sourceSubSegmentLookupInfos = this.sourceSubSegmentLookupInfos,
                 sourceWordCount = this.sourceWordCount,
                 spellingErrors = this.spellingErrors,
                 grammarErrors = this.grammarErrors,
                 srcMetaMinorVersionStoreFilePos = this.srcMetaMinorVersionStoreFilePos,
                 targetSegmentRanges = this.targetSegmentRanges,
                 targetSubSegmentLookupInfos = this.targetSubSegmentLookupInfos,
                 translationState = this.translationState,
                 trgDecorMinorVersionStoreFilePos = this.trgDecorMinorVersionStoreFilePos,
                 warnings = this.warnings,
                 _sourceHighlights = this._sourceHighlights,
                 _targetHighlights = this._targetHighlights
            };
        }

        /// <summary>
        /// Field-by-field comparison that stops at the first difference and needs both arguments
        /// non-null; dirty is part of it. Items of commitInfo, errors, findMarkers,
        /// noSplitJoinReasons, warnings, the ignore entries and mtLookupResults match only by
        /// reference, so they agree with a CloneWithoutComments copy but not with a byte-buffer
        /// clone, whose items are new objects.
        /// </summary>
        public static bool Equals(RowDecorationImpl d1, RowDecorationImpl d2)
        {
            if (d1.autoSplitJoinState != d2.autoSplitJoinState) return false;
            if (d1.autoSplitJoinState != d2.autoSplitJoinState) return false;
            if (d1.autoSplitJoinState != d2.autoSplitJoinState) return false;
            if (d1.changeMark != d2.changeMark) return false;
            if (d1.commitInfo.Length != d2.commitInfo.Length) return false;
            for (var i = 0; i < d1.commitInfo.Length; i++) if (!object.ReferenceEquals(d1.commitInfo[i], d2.commitInfo[i])) return false;
            if (d1.dirty != d2.dirty) return false;
            if (d1.errors.Count != d2.errors.Count) return false;
            for (var i = 0; i < d1.errors.Count; i++) if (!object.ReferenceEquals(d1.errors[i], d2.errors[i])) return false;
            if (d1.findMarkers.Count != d2.findMarkers.Count) return false;
            for (var i = 0; i < d1.findMarkers.Count; i++) if (!object.ReferenceEquals(d1.findMarkers[i], d2.findMarkers[i])) return false;
            if (d1.filteringMarkers.Count != d2.filteringMarkers.Count) return false;
            if (!d1.filteringMarkers.SequenceEqual(d2.filteringMarkers)) return false;
            if (d1.ignoredSegmentChecks.Keys.Count != d2.ignoredSegmentChecks.Keys.Count) return false;
            foreach (var i in d1.ignoredSegmentChecks.Keys)
            {
                if (!d2.ignoredSegmentChecks.ContainsKey(i)) return false;
                if (!object.ReferenceEquals(d1.ignoredSegmentChecks[i], d2.ignoredSegmentChecks[i])) return false;
            }
            if (d1.lastModified != d2.lastModified) return false;
            if (d1.lastModifiedRole != d2.lastModifiedRole) return false;
            if (d1.lastSavedMinorVersionNumber != d2.lastSavedMinorVersionNumber) return false;
            if (d1.locked != d2.locked) return false;
            if (d1.maxLengthChars != d2.maxLengthChars) return false;
            if (d1.minorVersionStorePos != d2.minorVersionStorePos) return false;
            if (!object.ReferenceEquals(d1.mtLookupResults, d2.mtLookupResults)) return false;
            if (!object.Equals(d1.nextSegment, d2.nextSegment)) return false;
            if (d1.noSplitJoinReasons.Count != d2.noSplitJoinReasons.Count) return false;
            for (var i = 0; i < d1.noSplitJoinReasons.Count; i++) if (!object.ReferenceEquals(d1.noSplitJoinReasons[i], d2.noSplitJoinReasons[i])) return false;
            if (!d1.ReadOnlyReasons.SetEquals(d2.ReadOnlyReasons)) return false;
            if (!object.Equals(d1.originalSource, d2.originalSource)) return false;
            if (!object.Equals(d1.previousSegment, d2.previousSegment)) return false;
            if (d1.previousSrcMetaMinorVersionStoreFilePos != d2.previousSrcMetaMinorVersionStoreFilePos) return false;
            if (d1.previousTrgDecorMinorVersionStoreFilePos != d2.previousTrgDecorMinorVersionStoreFilePos) return false;
            if (d1.propagated != d2.propagated) return false;
            if (d1.autoPropagateDisabled != d2.autoPropagateDisabled) return false;
            if (d1.serverTimeStamp != d2.serverTimeStamp) return false;
            // A null and a non-null sub-segment array differ; two non-null arrays must match
            // element by element under the != operator of SubSegmentLookupInfo.
            if (d1.sourceSubSegmentLookupInfos == null && d2.sourceSubSegmentLookupInfos != null) return false;
            if (d2.sourceSubSegmentLookupInfos == null && d1.sourceSubSegmentLookupInfos != null) return false;
            if (d1.sourceSubSegmentLookupInfos != null)
            {
                if (d1.sourceSubSegmentLookupInfos.Length != d2.sourceSubSegmentLookupInfos.Length) return false;
                for (int i = 0; i < d1.sourceSubSegmentLookupInfos.Length; i++) if (d1.sourceSubSegmentLookupInfos[i] != d2.sourceSubSegmentLookupInfos[i]) return false;
            }
            if (d1.srcMetaMinorVersionStoreFilePos != d2.srcMetaMinorVersionStoreFilePos) return false;
            if (d1.targetSubSegmentLookupInfos == null && d2.targetSubSegmentLookupInfos != null) return false;
            if (d2.targetSubSegmentLookupInfos == null && d1.targetSubSegmentLookupInfos != null) return false;
            if (d1.targetSubSegmentLookupInfos != null)
            {
                if (d1.targetSubSegmentLookupInfos.Length != d2.targetSubSegmentLookupInfos.Length) return false;
                for (int i = 0; i < d1.targetSubSegmentLookupInfos.Length; i++) if (d1.targetSubSegmentLookupInfos[i] != d2.targetSubSegmentLookupInfos[i]) return false;
            }
            if (d1.translationState != d2.translationState) return false;
            if (d1.trgDecorMinorVersionStoreFilePos != d2.trgDecorMinorVersionStoreFilePos) return false;
            if (d1.warnings.Count != d2.warnings.Count) return false;
            for (var i = 0; i < d1.warnings.Count; i++) if (!object.ReferenceEquals(d1.warnings[i], d2.warnings[i])) return false;
            if ((d1.insertedMatch == null) != (d2.insertedMatch == null)) return false;
            if ((d1.insertedMatch != null) && !(d1.insertedMatch.Equals(d2.insertedMatch))) return false;
            if (d1.Comments.Count != d2.Comments.Count) return false;
            for (var i = 0; i < d1.Comments.Count; i++) if (!d1.Comments[i].Equals(d2.Comments[i], false)) return false; //Check comments ignoring creationtimes (UTC extension).
            // Not compared: the five local-copy flags, lastModifyingUser, the word and char
            // counts, LQA errors, the three segment-range arrays (SegmentRangesEqual covers
            // those), spelling and grammar data, grammarIgnoreOnce, highlights and
            // editingTimeStart.
            return true;
        }

        /// <summary>
        /// Writes the flag word first, then the values that are always present and the optional
        /// blocks in flag order; the part between StartSkipBytesRegion and EndSkipBytesRegion is
        /// read by the loading constructor only when GetSkipBytes() returns true. The constructor
        /// reads exactly this sequence, so a new field must go in at the same position in both.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper h = new CompactSerializationHelper(buf, true, true);

            bool isMinorVersionTrackingEnabled = (lastSavedMinorVersionNumber != -1); // always positive if tracking enabled
            bool skipMinorVersionStoreFilePositions = isMinorVersionTrackingEnabled && srcMetaMinorVersionStoreFilePos == -1; // compact saver will never have those

            if (MultipleExactMatches) h.SetFlag(1);
            if (Propagated) h.SetFlag(2);
            if (Locked) h.SetFlag(3);
            if (MaxLengthChars > -1) h.SetFlag(4);
            if (isMinorVersionTrackingEnabled) h.SetFlag(5);
            if (noSplitJoinReasons.Count > 0) h.SetFlag(6);
            if (commitInfo.Length > 0) h.SetFlag(7);
            if (errors.Count > 0) h.SetFlag(8);
            if (warnings.Count > 0) h.SetFlag(9);
            if (OriginalSource != null) h.SetFlag(10);
            // Two bits hold the mark; a mark outside these three cases, None included, leaves both
            // clear.
            switch (ChangeMark)
            {
                case RowDecorationImpl.RowChangeMarks.Changed:
                    h.SetFlag(11);
                    break;
                case RowDecorationImpl.RowChangeMarks.ConflictAccepted:
                    h.SetFlag(12);
                    break;
                case RowDecorationImpl.RowChangeMarks.ConflictRejected:
                    h.SetFlag(11);
                    h.SetFlag(12);
                    break;
                default:
                    break;
            }
            if (ignoredSegmentChecks.Count > 0) h.SetFlag(13);
            if (localCopyChangedContent) h.SetFlag(14);
            if (localCopyChangedIgnoredWarning) h.SetFlag(15);
            if (serverTimeStamp != null) h.SetFlag(16);
            if (!string.IsNullOrEmpty(lastModifyingUser)) h.SetFlag(17);
            if (comments.Count > 0) h.SetFlag(18);
            if (localCopyChangedComment) h.SetFlag(19);
            if (insertedMatch != null) h.SetFlag(20);
            if (lqaErrors != null && lqaErrors.Count > 0) h.SetFlag(21);
            if (localCopyChangedSegmentRanges) h.SetFlag(22);
            if (localCopyChangedWarnigns) h.SetFlag(23);
            if (sourceSegmentRanges != null && sourceSegmentRanges.Length > 0) h.SetFlag(24);
            if (targetSegmentRanges != null && targetSegmentRanges.Length > 0) h.SetFlag(25);
            if (origSourceSegmentRanges != null && origSourceSegmentRanges.Length > 0) h.SetFlag(26);
            // With tracking on but no store position yet, flag 27 tells the loader that the four
            // positions are absent; they then keep their -1 initial values. For example,
            // lastSavedMinorVersionNumber 3 with source-meta position -1 writes only the 3.
            if (skipMinorVersionStoreFilePositions) h.SetFlag(27);

            // Flags above 27 go to the extended flag set, which SaveExtendedFlags writes later
            // inside the skip region, after the segment ranges.
            if (readOnlyReasons.Count > 0) h.SetExtendedFlag(28);
            if (autoPropagateDisabled) h.SetExtendedFlag(29);
            
            h.SaveFlags();
            LastModified.CompactSave(buf);
            // Written as stored; the loader filters it again.
            buf.WriteCompactNumber(translationState);
            buf.WriteByte(autoSplitJoinState);
            // Only the match rate of insertedMatch is written here, beside flag 1 for multiple
            // exact matches; the full match is written in the skip region under flag 20, and a
            // loader that ends up without it rebuilds a minimal match from these two values.
            buf.WriteCompactNumber(MatchRate);
            if(MaxLengthChars>-1)
            {
                buf.WriteCompactNumber(MaxLengthChars);
            }

            if (isMinorVersionTrackingEnabled)
            {
                buf.WriteCompactNumber(lastSavedMinorVersionNumber);
                if (!skipMinorVersionStoreFilePositions)
                {
                    buf.WriteCompactNumber(srcMetaMinorVersionStoreFilePos);
                    buf.WriteCompactNumber(trgDecorMinorVersionStoreFilePos);
                    buf.WriteCompactNumber(previousSrcMetaMinorVersionStoreFilePos + 1); // -1 value will be encoded as 0, which is dense
                    buf.WriteCompactNumber(previousTrgDecorMinorVersionStoreFilePos + 1); // -1 value will be encoded as 0, which is dense
                }
            }

            if (noSplitJoinReasons.Count > 0)
            {
                buf.CompactSaveArray(new List<NoSplitJoinReason>(NoSplitJoinReasons), false);
            }

            if (commitInfo.Length > 0)
            {
                buf.CompactSaveArray(commitInfo, false);
            }

            buf.WriteCompactNumber(LastModifiedRole);
            buf.WriteCompactNumber(SourceWordCount);
            buf.WriteCompactNumber(SourceCharCount);

            if (errors.Count > 0)
            {
                buf.CompactSaveArray(errors, false);
            }
            if (warnings.Count > 0)
            {
                buf.CompactSaveArray(warnings, false);
            }

            if (OriginalSource != null)
            {
                OriginalSource.CompactSave(buf);
            }

            // A compact count, then per entry the fingerprint written with WriteInt rather than as
            // a compact number, followed by the IgnoreInfo.
            if (ignoredSegmentChecks.Count > 0)
            {
                buf.WriteCompactNumber(ignoredSegmentChecks.Count);
                foreach (var kvp in ignoredSegmentChecks)
                {
                    buf.WriteInt(kvp.Key);
                    kvp.Value.CompactSave(buf);
                }
            }

            if (serverTimeStamp != null)
            {
                serverTimeStamp.CompactSave(buf);
            }


            // Everything from here on, the extended flags and read-only reasons included, lies
            // inside the skip region.
            h.StartSkipBytesRegion();
            if (!string.IsNullOrEmpty(lastModifyingUser))
            {
                buf.WriteString(lastModifyingUser);
            }
            if (comments.Count > 0)
            {
                buf.CompactSaveArray(comments, false);
            }
            if (insertedMatch != null)
            {
                insertedMatch.CompactSave(buf);
            }
            if (lqaErrors != null && lqaErrors.Count > 0)
            {
                lqaErrors.CompactSave(buf);
            }
            if(sourceSegmentRanges!=null && sourceSegmentRanges.Length>0)
            {
                buf.CompactSaveArray(sourceSegmentRanges, false);
            }
            if (targetSegmentRanges != null && targetSegmentRanges.Length > 0)
            {
                buf.CompactSaveArray(targetSegmentRanges, false);
            }
            if (origSourceSegmentRanges != null && origSourceSegmentRanges.Length > 0)
            {
                buf.CompactSaveArray(origSourceSegmentRanges, false);
            }

            h.SaveExtendedFlags();

            if (readOnlyReasons.Count > 0)
            {
                // Each reason is written as one byte by the supplied writer, in the ascending
                // order of the SortedSet.
                buf.CompactSaveArray(readOnlyReasons.ToList(), false, (value, buffer) =>
                {
                    buffer.WriteByte(value);
                });
            }

            h.EndSkipBytesRegion();
        }

        public RowDecorationImpl(ByteBuffer buf)
            : this(buf, null)
        { }

        /// <summary>
        /// Reads what CompactSave wrote, assigning fields directly except LastModifiedRole and the
        /// two counts, which go through their setters; legacyCommentFromMeta supplies a row comment
        /// when the saved data holds none.
        /// </summary>
        public RowDecorationImpl(ByteBuffer buf, string legacyCommentFromMeta)
        {
            CompactSerializationHelper h = new CompactSerializationHelper(buf);

            // The multiple-exact-matches bit is kept in a local and used only if a minimal match
            // has to be rebuilt at the end.
            bool hit = h.IsFlagSet(1);
            propagated = h.IsFlagSet(2);
            locked = h.IsFlagSet(3);
            localCopyChangedContent = h.IsFlagSet(14);
            localCopyChangedIgnoredWarning = h.IsFlagSet(15);
            localCopyChangedComment = h.IsFlagSet(19);
            localCopyChangedSegmentRanges = h.IsFlagSet(22);
            localCopyChangedWarnigns = h.IsFlagSet(23);
            lastModified = new TimeStamp(buf);
            translationState = TranslationStates.GetFilteredState((ushort)buf.ReadCompactNumber());
            // The translation state gets the same filter its setter applies; the split/join state
            // is filtered only here.
            autoSplitJoinState = AutoSplitJoinStates.GetFilteredState(buf.ReadByte());
            // The saved match rate, read unconditionally because CompactSave always writes it.
            int ver = buf.ReadCompactNumber();
            if(h.IsFlagSet(4))
            {
                maxLengthChars = (int)buf.ReadCompactNumber();
            }
            else
            {
                maxLengthChars = -1;
            }

            if (h.IsFlagSet(5))
            {
                lastSavedMinorVersionNumber = buf.ReadCompactNumber();
                // Without flag 27 four positions follow; the two previous positions are decoded by
                // subtracting 1, undoing the +1 of saving, so a stored 0 gives -1.
                if (!h.IsFlagSet(27))
                {
                    srcMetaMinorVersionStoreFilePos = buf.ReadCompactNumber();
                    trgDecorMinorVersionStoreFilePos = buf.ReadCompactNumber();
                    previousSrcMetaMinorVersionStoreFilePos = buf.ReadCompactNumber() - 1;
                    previousTrgDecorMinorVersionStoreFilePos = buf.ReadCompactNumber() - 1;
                }
            }

            if (h.IsFlagSet(6))
            {
                noSplitJoinReasons = new List<NoSplitJoinReason>(buf.CreateAndCompactLoadArray(false, b => new NoSplitJoinReason(b)));
            }
            else
            {
                noSplitJoinReasons = new List<NoSplitJoinReason> { };
            }

            if (h.IsFlagSet(7))
            {
                commitInfo = buf.CreateAndCompactLoadArray(false, b => new UserConfirmInfo(b));
            }
            else
            {
                commitInfo = new UserConfirmInfo[] { };
            }
            LastModifiedRole = (ushort)buf.ReadCompactNumber();
            SourceWordCount = buf.ReadCompactNumber();
            SourceCharCount = buf.ReadCompactNumber();

            if (h.IsFlagSet(8))
            {
                errors = new List<SegmentCheckInfo>(buf.CreateAndCompactLoadArray(false, b => new SegmentCheckInfo(b)));
            }
            else
            {
                errors = new List<SegmentCheckInfo>();
            }
            if (h.IsFlagSet(9))
            {
                warnings = new List<SegmentCheckInfo>(buf.CreateAndCompactLoadArray(false, b => new SegmentCheckInfo(b)));
            }
            else
            {
                warnings = new List<SegmentCheckInfo>();
            }

            if (h.IsFlagSet(10))
            {
                originalSource = new Segment(buf);
            }

            // Flags 11 and 12 together give ConflictRejected, either one alone gives Changed or
            // ConflictAccepted, and neither gives None.
            if (h.IsFlagSet(11) && h.IsFlagSet(12))
            {
                changeMark = RowChangeMarks.ConflictRejected;
            }
            else if (h.IsFlagSet(11))
            {
                changeMark = RowChangeMarks.Changed;
            }
            else if (h.IsFlagSet(12))
            {
                changeMark = RowChangeMarks.ConflictAccepted;
            }
            else
            {
                changeMark = RowChangeMarks.None;
            }

            // Entries go into the dictionary created by the field initializer; a repeated
            // fingerprint keeps the last IgnoreInfo read.
            if (h.IsFlagSet(13))
            {
                int cnt = buf.ReadCompactNumber();
                for (int i = 0; i < cnt; ++i)
                {
                    ignoredSegmentChecks[buf.ReadInt()] = new IgnoreInfo(buf);
                }
            }

            if (h.IsFlagSet(16))
            {
                serverTimeStamp = new TimeStamp(buf);
            }

            // When GetSkipBytes() returns false the user and comments stay empty, insertedMatch,
            // LQA errors and segment ranges keep their initial values, and readOnlyReasons and
            // autoPropagateDisabled keep their defaults.
            if (h.GetSkipBytes())
            {
                lastModifyingUser = h.IsFlagSet(17) ? buf.ReadString() : "";
                if (h.IsFlagSet(18))
                {
                    var newComments = buf.CreateAndCompactLoadArray(false, b => new Comment(b));
                    var commentsSet = new HashSet<Guid>();
                    // Unlike AddComment, loaded comments keep their stored order and are not
                    // re-sorted; a repeated CommentID aborts loading with ArgumentException.
                    foreach (var newComment in newComments)
                    {
                        if (!commentsSet.Contains(newComment.CommentID))
                        {
                            commentsSet.Add(newComment.CommentID);
                            comments.Add(newComment);
                        }
                        else
                        {
                            throw new ArgumentException("Comments with identical IDs.");
                        }
                    }
                }

                if (h.IsFlagSet(20))
                {
                    insertedMatch = new InsertedMatch(buf);
                }
                if (h.IsFlagSet(21))
                {
                    lqaErrors = new LQAErrorContainer(buf);
                }
                if (h.IsFlagSet(24))
                {
                    sourceSegmentRanges = buf.CreateAndCompactLoadArray(false, b => new SegmentRange(b));
                }
                if (h.IsFlagSet(25))
                {
                    targetSegmentRanges = buf.CreateAndCompactLoadArray(false, b => new SegmentRange(b));
                }
                if (h.IsFlagSet(26))
                {
                    origSourceSegmentRanges = buf.CreateAndCompactLoadArray(false, b => new SegmentRange(b));
                }

                // Extended flags are optional in the stored form; data without them leaves
                // readOnlyReasons empty and autoPropagateDisabled false.
                if (h.HasExtendedFlags())
                {
                    h.ReadExtendedFlags();

                    if (h.IsExtendedFlagSet(28))
                    {
                        readOnlyReasons = new SortedSet<byte>(buf.CreateAndCompactLoadArray(false, buffer => buffer.ReadByte()));
                    }
                    else
                    {
                        readOnlyReasons = new SortedSet<byte>();
                    }

                    autoPropagateDisabled = h.IsExtendedFlagSet(29);

                }

                // Moves the buffer to the end of the skip region, so bytes inside it that this
                // loader does not read are passed over.
                h.SkipToEndOfSkipRegion();
            }

            // The legacy text becomes a Row comment with Legacy origin, an empty second argument
            // and TimeStamp.MinValue, only when no saved comments were loaded, so rows that
            // already have comments are left as they are.
            if (legacyCommentFromMeta != null && comments.Count == 0)
            {
                comments.Add(new Comment(legacyCommentFromMeta, "", TimeStamp.MinValue, 0, CommentOrigin.Legacy, CommentAppliesTo.Row));
            }

            // A positive saved rate with no full match, as when the skip region was not read,
            // yields a minimal InsertedMatch built from ver and hit.
            if (ver > 0 && insertedMatch == null)
            {
                insertedMatch = new InsertedMatch(0, null, null, null, ver, "", 0, hit, false, false);
            }

            // The field initializer and the setters used above leave dirty true, so it is cleared
            // last to mark the row as stored.
            dirty = false;
        }

        /// <summary>
        /// Shared zero-length array returned by the range properties in place of null; having no
        /// elements, nothing can be stored in it.
        /// </summary>
        static private SegmentRange[] emptyRangeArray = new SegmentRange[0];


        #region IRowDecorationVersionEdit Members

        int IRowDecorationVersionEdit.PreviousSrcMetaMinorVersionStoreFilePos
        {
            get { return previousSrcMetaMinorVersionStoreFilePos; }
        }

        int IRowDecorationVersionEdit.PreviousTrgDecorMinorVersionStoreFilePos
        {
            get { return previousTrgDecorMinorVersionStoreFilePos; }
        }

        /// <summary>
        /// Copies the five version fields directly, bypassing the setters, so no previous position
        /// is shifted and the dirty flag is untouched.
        /// </summary>
        void IRowDecorationVersionEdit.CopyVersionInfoFromPreviousRowDecoration(RowDecorationImpl decor)
        {
            this.lastSavedMinorVersionNumber = decor.lastSavedMinorVersionNumber;
            this.srcMetaMinorVersionStoreFilePos = decor.srcMetaMinorVersionStoreFilePos;
            this.trgDecorMinorVersionStoreFilePos = decor.trgDecorMinorVersionStoreFilePos;
            this.previousSrcMetaMinorVersionStoreFilePos = decor.previousSrcMetaMinorVersionStoreFilePos;
            this.previousTrgDecorMinorVersionStoreFilePos = decor.previousTrgDecorMinorVersionStoreFilePos;
        }

        int srcMetaMinorVersionStoreFilePos = -1;

        int IRowDecorationVersionEdit.SrcMetaMinorVersionStoreFilePos
        {
            get { return srcMetaMinorVersionStoreFilePos; }
            // Setting a position first moves the current one into the previous slot: current 100
            // set to 250 leaves previous 100 and current 250, and the row becomes dirty; the
            // trg-decor setter below works the same way.
            set { previousSrcMetaMinorVersionStoreFilePos = srcMetaMinorVersionStoreFilePos; srcMetaMinorVersionStoreFilePos = value; dirty = true; }
        }

        int trgDecorMinorVersionStoreFilePos = -1;

        int IRowDecorationVersionEdit.TrgDecorMinorVersionStoreFilePos
        {
            get { return trgDecorMinorVersionStoreFilePos; }
            set { previousTrgDecorMinorVersionStoreFilePos = trgDecorMinorVersionStoreFilePos; trgDecorMinorVersionStoreFilePos = value; dirty = true; }
        }

        /// <summary>
        /// -1 means minor-version tracking is off; CompactSave writes version data only when this
        /// differs from -1.
        /// </summary>
        int lastSavedMinorVersionNumber = -1;

        int IRowDecorationVersionEdit.LastSavedMinorVersionNumber
        {
            get { return lastSavedMinorVersionNumber; }
            set { lastSavedMinorVersionNumber = value; dirty = true; }
        }

        /// <summary>
        /// -1 means no previous position; -2 on the source-meta side is the changed marker used
        /// below.
        /// </summary>
        int previousSrcMetaMinorVersionStoreFilePos = -1;
        int previousTrgDecorMinorVersionStoreFilePos = -1;

        bool IRowDecorationVersionEdit.IsSrcMetaChanged
        {
            // The marker lasts until the next SrcMetaMinorVersionStoreFilePos assignment, which
            // overwrites the previous position, or until ResetMinorVersionTracking.
            get { return this.previousSrcMetaMinorVersionStoreFilePos == -2; }
        }

        void IRowDecorationVersionEdit.MarkSrcMetaAsChanged()
        {
            // Sets the marker without marking the row dirty.
            this.previousSrcMetaMinorVersionStoreFilePos = -2;
        }

        /// <summary>
        /// Returns all five values to -1, which clears flag 5 in CompactSave so no version data is
        /// written, and marks the row dirty.
        /// </summary>
        void IRowDecorationVersionEdit.ResetMinorVersionTracking()
        {
            lastSavedMinorVersionNumber = -1;
            srcMetaMinorVersionStoreFilePos = -1;
            trgDecorMinorVersionStoreFilePos = -1;
            previousSrcMetaMinorVersionStoreFilePos = -1;
            previousTrgDecorMinorVersionStoreFilePos = -1;
            dirty = true;
        }

        #endregion

        /// <summary>
        /// Orders booleans with true above false: (true, false) gives 1, (false, true) gives -1 and
        /// equal values give 0.
        /// </summary>
        private static int makeFlagBasedComparision(bool f1, bool f2)
        {
            if (f1 == f2) return 0;
            else return f1 ? 1 : -1;
        }
        public int CompareMatchrateTo(RowDecoration other)
        {
            int res;
            //first level is hit for the original version of the segment
            res = makeFlagBasedComparision(HitForOriginalSegementVersion,other.HitForOriginalSegementVersion);
            if (res != 0) return res;
            // Unequal rates, or rates both below 100, are settled by CompareTo: 95 against 80 is
            // positive and 90 against 90 gives 0 without looking at multiple matches. Only equal
            // rates of 100 or more reach the multiple-match test, so 100 against 100 with multiple
            // exact matches only on this row gives 1.
            if ((MatchRate < 100 && other.MatchRate < 100) || (MatchRate != other.MatchRate))
            {
                    //second level is matchrate
                return MatchRate.CompareTo(other.MatchRate);
            }
            else
            {
                //last level is multiple match
                return makeFlagBasedComparision(MultipleExactMatches, other.MultipleExactMatches);
            }
        }

    }
}
