/*
 * Holds the status of one translated segment (state, match rate, flags, note, errors and warnings,
 * commit data) and stores it in a compact binary format. CompactSave first copies the live error
 * and warning collections into serializable lists, then writes a 255 marker, match rate, state,
 * timestamp and a 16-bit flag word that says which optional fields follow, and ends with a skip
 * region. CompactLoad works out the layout from the leading bytes, reads fields by version and
 * flags, then rebuilds the live collections from the lists. Fields marked NonSerialized are
 * runtime state set by callers; IsReadonly and IsReadonlyWithoutLocking expect DocumentStatusInfo
 * to be assigned first.
 */
using Bridarix.Utils.Serialization;
using System;
using Bridarix.Utils;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Common.Doc;

namespace RentaZo.Common {
    /// <summary>
    /// Serves two serializers: .NET serialization, which skips the NonSerialized fields, and the
    /// hand-written CompactSave/CompactLoad pair below.
    /// </summary>
    [Serializable]
    public class TranslationSegmentStatus : ICompactSerializer {

        /// <summary>
        /// Starts true and is set back to true before .NET deserialization; nothing in this class
        /// clears it.
        /// </summary>
        [NonSerialized]
        private bool _dirty = true;

        /// <summary>
        /// Assigning through the TranslationState property may clear ProofRead, while assigning
        /// this field directly does not; CompactLoad and Clone rely on that difference.
        /// </summary>
        private TranslationState translationState;

        public string Note;
		/// <summary>
		/// Compact data is read into this only for version 204 or later, so version 102 data leaves
		/// MinValue here.
		/// </summary>
		public TimeStamp LastModifiedTime = TimeStamp.MinValue;

        /// <summary>
        /// This stores the DocumentAssignmentRole.XXX values of the assignment of the user who
        /// last modified the status of the segment.
        /// </summary>
        private byte lastModifiedRole = 127;

        /// <summary>
        /// Kept only while the state is ManuallyConfirmed, and stored as flag 0x100, which is read
        /// back only from version 305+ data.
        /// </summary>
        public bool ProofRead;
        public bool MachineTranslated;

        [NonSerialized]
        private LookupCache lookupCache;
        [NonSerialized]
        private DocumentStatusInfo docStatusInfo;

        /// <summary>
        /// Live collections that are not serialized; the Errors and Warnings getters recreate them
        /// when null, which covers .NET deserialization, where field initializers do not run.
        /// </summary>
        [NonSerialized]
        private SegmentInfoCollection errorInfos = new SegmentInfoCollection();
        [NonSerialized]
        private SegmentInfoCollection warningInfos = new SegmentInfoCollection();

        /// <summary>
        /// Saved snapshots of the live collections; they stay null rather than empty, so an empty
        /// collection leaves its flag bit unset.
        /// </summary>
        private List<SegmentInfo> serErrorInfosEx;
        private List<SegmentInfo> serWarningInfosEx;

        /// <summary>
        /// Written as a single byte, so only values 0–255 come back unchanged after a compact round
        /// trip.
        /// </summary>
        public int MatchRate;

        public bool MultipleExactMatches;
        /// <summary>
        /// Saved as flag 0x800.
        /// </summary>
        private bool fragmentAssembledMatch;
        public bool Repetition;
        /// <summary>
        /// Saved as flag 0x01 and reset to null before .NET deserialization.
        /// </summary>
        public string StringID;
        public bool Propagated;
        /// <summary>
        /// Makes IsReadonly return true, but IsReadonlyWithoutLocking ignores it.
        /// </summary>
        public bool Locked;

        /// <summary>
        /// How many chars long the translation of the segment is allowed to be
        /// (by DAQS 6-word length limit). -1 means no limit is known.
        /// </summary>
        private int maxLengthChars = -1;

        /// <summary>
        /// Not part of either serialized form; Clone gives the copy its own clone.
        /// </summary>
        [NonSerialized]
        public RepetitionInfo RepetitionInfo;

        /////////////////////////////////////////////////////////////////////////////////
        // Added for PPT
        // CommitMatchRate will be the same as the MatchRate property.
        int translatorCommitMatchRate;
        /// <summary>
        /// These commit fields are stored only inside the skip region of the compact format.
        /// </summary>
        string translatorCommitUserName;
        DateTime translatorCommitTimestamp;

        string reviewer1CommitUserName;
        DateTime reviewer1CommitTimestamp;

        string reviewer2CommitUserName;
        DateTime reviewer2CommitTimestamp;

        public bool dirty {
            get {
                return _dirty;
            }
            set {
                _dirty = value;
            }
        }

        /// <summary>
        /// Any state other than ManuallyConfirmed also clears ProofRead, so ProofRead must be set
        /// after the state, never before.
        /// </summary>
        public TranslationState TranslationState
        {
            get
            {
                return translationState;
            } 
            set
            {
                translationState = value;
                if (translationState != TranslationState.ManuallyConfirmed)
                {
                    // If the status is losing its manual confirmation, losing its proofreaderness too.
                    ProofRead = false;
                }
            }
		}

        /// <summary>
        /// Stores the DocumentAssignmentRole.XXX flags of the assignment of the user who last
        /// modified this status.
        /// </summary>
        public byte LastModifiedRole
        {
            get { return lastModifiedRole; }
            set
            {
                // The check runs on every property set, Clone included; CompactLoad writes the
                // field directly and skips it.
                DocumentAssignmentRole.AssertValidValue(value);
                lastModifiedRole = value;
            }
		}

		/// <summary>
		/// Runtime-only cache; Clone copies it by calling its Clone.
		/// </summary>
		public LookupCache LookupCache {
			get { return lookupCache; }
			set { 
				lookupCache = value; 
			}
		}

		public DocumentStatusInfo DocumentStatusInfo {
			get { return docStatusInfo; }
			set { docStatusInfo = value; }
		}

        /// <summary>
        /// Checks in order: a read-only document, a locked segment, then a proofread and manually
        /// confirmed segment seen by a user who is not a proofreader. For example, ProofRead true,
        /// ManuallyConfirmed and UserIsProofreader false gives true.
        /// </summary>
        public bool IsReadonly() {
            if (docStatusInfo.DocumentIsReadonly) {
                return true;
            }

            if (Locked) {
                return true;
            }

            if (ProofRead && TranslationState == TranslationState.ManuallyConfirmed) {
                if (!docStatusInfo.UserIsProofreader) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same checks as IsReadonly except Locked, so a locked segment that is otherwise
        /// editable returns false here.
        /// </summary>
        public bool IsReadonlyWithoutLocking() {
            if(docStatusInfo.DocumentIsReadonly) {
                return true;
            }

            if (ProofRead && TranslationState == TranslationState.ManuallyConfirmed) {
                if (!docStatusInfo.UserIsProofreader) {
                    return true;
                }
            }

            return false;
        }

        /////////////////////////////////////////////////////////////////////////////////

        public bool FragmentAssembledMatch
        {
            get { return fragmentAssembledMatch; }
            set { fragmentAssembledMatch = value; }
        }

        public int MaxLengthChars {
            get { return maxLengthChars; }
            set { maxLengthChars = value; }
        }

		/// <summary>
		/// The getter never returns null because it creates an empty collection when needed;
		/// assigning null only defers that.
		/// </summary>
		public SegmentInfoCollection Errors {
            get {
                if(errorInfos == null) {
                    errorInfos = new SegmentInfoCollection();
                }
                return errorInfos; 
            }
            set { errorInfos = value; }
        }

		public SegmentInfoCollection Warnings {
            get {
                if(warningInfos == null) {
                    warningInfos = new SegmentInfoCollection();
                }
                return warningInfos; 
            }
            set { warningInfos = value; }
        }


        /// <summary>
        /// Filled by savePermanentErrorsWarnings before a save and by CompactLoad during a load;
        /// LoadPermanentErrorsWarnings reads it.
        /// </summary>
        public List<SegmentInfo> SerializableErrorInfos {
            get { return serErrorInfosEx; }
            set { serErrorInfosEx = value; }
        }

        public List<SegmentInfo> SerializableWarningInfos {
            get { return serWarningInfosEx; }
            set { serWarningInfosEx = value; }
        }

        public int TranslatorCommitMatchRate {
            get { return translatorCommitMatchRate; }
            set { translatorCommitMatchRate = value; }
        }

        public string TranslatorCommitUserName {
            get { return translatorCommitUserName; }
            set { translatorCommitUserName = value; }
        }

        public DateTime TranslatorCommitTimestamp {
            get { return translatorCommitTimestamp; }
            set { translatorCommitTimestamp = value; }
        }

        public string Reviewer1CommitUserName {
            get { return reviewer1CommitUserName; }
            set { reviewer1CommitUserName = value; }
        }

        public DateTime Reviewer1CommitTimestamp {
            get { return reviewer1CommitTimestamp; }
            set { reviewer1CommitTimestamp = value; }
        }

        public string Reviewer2CommitUserName {
            get { return reviewer2CommitUserName; }
            set { reviewer2CommitUserName = value; }
        }

        public DateTime Reviewer2CommitTimestamp {
            get { return reviewer2CommitTimestamp; }
            set { reviewer2CommitTimestamp = value; }
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Added for tools->remove inline and apply outline

        /// <summary>
        /// Marks that the segment's content (source or target) has been changed
        /// in the current copy (working copy or server copy) of the document.
        /// This flag is NOT reliable (read: the change is not guaranteed) if you merge
        /// server copy modification into your copy: in such a case, the merge algorithm
        /// only sets this flag if it's clear that a segment was changed on the server.
        /// So please use this flag only for ENDING up the changes. Starting needs to
        /// fall back on comparing working and server copy segments.
        /// </summary>
        [NonSerialized]
        bool contentDirty;
        /// <summary>
        /// Not serialized, so every copy loaded through .NET serialization starts with false.
        /// </summary>
        public bool ContentDirty {
            get { return contentDirty; }
            set { contentDirty = value; }
        }

        /// <summary>
        /// Unlike contentDirty, this flag is kept by .NET serialization and is saved as flag 0x1000
        /// in compact data.
        /// </summary>
        bool uploadNeeded;
        public bool UploadNeeded {
            get {
                return uploadNeeded;
            }
            set {
                uploadNeeded = value;
            }
        }

        /// <summary>
        /// Copies references, not clones, so the saved lists share SegmentInfo objects with the
        /// live collections.
        /// </summary>
        void savePermanentErrorsWarnings() {
            List<SegmentInfo> e = new List<SegmentInfo>();
            if (errorInfos != null && errorInfos.Count > 0) {
                foreach (SegmentInfo si in errorInfos) {
                    e.Add(si);
                }
            }
            serErrorInfosEx = e.Count == 0 ? null : e;

            e = new List<SegmentInfo>();
            if (warningInfos != null && warningInfos.Count > 0) {
                foreach (SegmentInfo si in warningInfos) {
                    // Warnings with this generator id are left out of the saved list, so they are
                    // gone after a save and reload.
                    if (si.GeneratorId == 4) {
                        // Highlighter warnings are temporary.
                        continue;
                    }
                    e.Add(si);
                }
            }
            // A list that ends up empty becomes null, so a collection holding only skipped
            // warnings writes no warning block at all.
            serWarningInfosEx = e.Count == 0 ? null : e;
        }

        /// <summary>
        /// A live collection is replaced only when its saved list has entries; otherwise the
        /// current live collection is left as it is.
        /// </summary>
        public void LoadPermanentErrorsWarnings() {
            if (SerializableErrorInfos != null && SerializableErrorInfos.Count > 0) {
                Errors = new SegmentInfoCollection();
                foreach (SegmentInfo si in SerializableErrorInfos) {
                    Errors.Add(si);
                }
            }
            if (SerializableWarningInfos != null && SerializableWarningInfos.Count > 0) {
                Warnings = new SegmentInfoCollection();
                foreach (SegmentInfo si in SerializableWarningInfos) {
                    Warnings.Add(si);
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////////////

        [OnDeserializing]
        void setDefaultBeforeDeserialization(StreamingContext sc) {
            // Runs before the stored values are filled in, so these become defaults for anything
            // the stream does not hold. _dirty is NonSerialized, so this is where it is set to
            // true again.
            MultipleExactMatches = false;
            StringID = null;
            this.dirty = true;
        }

        /// <summary>
        /// Builds a new status field by field; nested objects (document status info, repetition
        /// info, each SegmentInfo, lookup cache) are cloned, not shared.
        /// </summary>
        public TranslationSegmentStatus Clone() {
            TranslationSegmentStatus cloneStatus = new TranslationSegmentStatus();
            // Set on the field so that ProofRead, copied just below, is not touched by the
            // property setter.
            cloneStatus.translationState = this.translationState;
            cloneStatus.Note = this.Note;
            cloneStatus.LastModifiedTime = this.LastModifiedTime;
            cloneStatus.LastModifiedRole = this.LastModifiedRole;
            cloneStatus.ProofRead = this.ProofRead;
            if (docStatusInfo != null) {
                cloneStatus.docStatusInfo = docStatusInfo.Clone();
            }
            cloneStatus.MatchRate = this.MatchRate;
            cloneStatus.Repetition = this.Repetition;
            cloneStatus.MultipleExactMatches = this.MultipleExactMatches;
            cloneStatus.StringID = this.StringID;
            cloneStatus.Propagated = this.Propagated;
            cloneStatus.Locked = this.Locked;
            cloneStatus.UploadNeeded = this.UploadNeeded;
            cloneStatus.FragmentAssembledMatch = this.FragmentAssembledMatch;

            cloneStatus.TranslatorCommitMatchRate = this.TranslatorCommitMatchRate;
            cloneStatus.TranslatorCommitTimestamp = TranslatorCommitTimestamp;
            cloneStatus.TranslatorCommitUserName = this.TranslatorCommitUserName;

            cloneStatus.Reviewer1CommitTimestamp = this.Reviewer1CommitTimestamp;
            cloneStatus.Reviewer1CommitUserName = this.Reviewer1CommitUserName;
            cloneStatus.Reviewer2CommitTimestamp = this.Reviewer2CommitTimestamp;
            cloneStatus.Reviewer2CommitUserName = this.Reviewer2CommitUserName;

            cloneStatus.MaxLengthChars = this.MaxLengthChars;

            if(this.RepetitionInfo != null) {
                cloneStatus.RepetitionInfo = this.RepetitionInfo.Clone();
            }

            // A null source collection leaves the copy with its initializer's new empty
            // collection.
            if (errorInfos != null) {
                cloneStatus.errorInfos = new SegmentInfoCollection();
                foreach (SegmentInfo si in errorInfos) {
                    cloneStatus.errorInfos.Add(si.Clone());
                }
            }

            if (warningInfos != null) {
                cloneStatus.warningInfos = new SegmentInfoCollection();
                foreach (SegmentInfo si in warningInfos) {
                    cloneStatus.warningInfos.Add(si.Clone());
                }
            }

            if (this.LookupCache != null) {
                cloneStatus.LookupCache = this.LookupCache.Clone();
            }
            return cloneStatus;
        }

        /// <summary>
        /// Returns -1, 0, or 1, depending on the relative ranking of this status's
        /// match rate compared to the parameter's. If the match rates are equal, and both have
        /// MultipleExactMatches set, then they are equal. Otherwise, a status with
        /// MultipleExactMatches gets a higher rank.
        /// </summary>
        /// <param name="other">The other instance</param>
        /// <returns>1 if this is better than the other, -1 if the other is better,
        /// and 0 means they are equally good.</returns>
        public int CompareMatchrateTo(TranslationSegmentStatus other) {
            // When the rates differ, or both are below 100, the plain rate comparison decides: 90
            // vs 95 gives -1 and 100 vs 99 gives 1. Only equal rates of 100 or more go on to the
            // MultipleExactMatches checks.
            if ((this.MatchRate < 100 && other.MatchRate < 100) || this.MatchRate != other.MatchRate) {
                return this.MatchRate.CompareTo(other.MatchRate);
            }

            if (this.MultipleExactMatches && other.MultipleExactMatches) {
                return 0;
            }

            // 100 with multiple exact matches against 100 without gives 1.
            if (this.MultipleExactMatches && !other.MultipleExactMatches) {
                return 1;
            }

            if (!this.MultipleExactMatches && other.MultipleExactMatches) {
                return -1;
            }

            // Reached when equal rates of 100 or more have neither status marked with
            // MultipleExactMatches.
            return 0;
        }

        #region ICompactSerializer Members

        public void CompactSave(ByteBuffer buf) {
            // Refreshes the serializable lists first; the 0x40 and 0x80 flags below depend on
            // whether they are null.
            savePermanentErrorsWarnings();

            // CompactLoad takes a leading 255 to mean version 305, which reads the two-byte flags
            // and the state as written.
            buf.WriteByte(255); // We're upgrading.

            buf.WriteByte((byte)MatchRate);
            // The state is written as one byte.
            buf.WriteByte((byte)translationState);
            LastModifiedTime.CompactSave(buf);

            ushort flags = 0;
            if (StringID != null) flags += 0x01;
            if (Repetition) flags += 0x02;
            if (MultipleExactMatches) flags += 0x04;
            if (Propagated) flags += 0x08;
            if (Locked) flags += 0x10;
            if (Note != null) flags += 0x20;
            if (serErrorInfosEx != null) flags += 0x40;
            if (serWarningInfosEx != null) flags += 0x80;
            if (ProofRead) flags += 0x100;
            // These skip-region things mean that the data is there, but not all of it...
            flags += 0x200;
            if (MachineTranslated) flags += 0x400;
            if (FragmentAssembledMatch) flags += 0x800;
            if (UploadNeeded) flags += 0x1000;
            buf.Write2ByteUint(flags);

            // The optional fields must follow in the order StringID, Note, errors, warnings, skip
            // region, matching the reads in CompactLoad.
            if (StringID != null) buf.WriteString(StringID);
            if (Note != null) buf.WriteString(Note);

            if (serErrorInfosEx != null) {
                // Counts are two bytes and are read back by Read2ByteUint.
                buf.Write2ByteUint(serErrorInfosEx.Count);
                foreach (ICompactSerializer ci in serErrorInfosEx) {
                    ci.CompactSave(buf);
                }
            }
            if (serWarningInfosEx != null) {
                buf.Write2ByteUint(serWarningInfosEx.Count);
                foreach (ICompactSerializer ci in serWarningInfosEx) {
                    ci.CompactSave(buf);
                }
            }
            // The start position returned here is passed to EndSkipBytesRegion, and the reader
            // uses GetSkipRegionEndPosition and SkipToEndOfSkipRegion on the same region to stop
            // early or jump past unread bytes.
            int safetyButtonPos = buf.StartSkipBytesRegion();
            {
                buf.Write3ByteInt(TranslatorCommitMatchRate);
                buf.WriteString(TranslatorCommitUserName);
                buf.WriteDateTime(TranslatorCommitTimestamp);
                buf.WriteString(Reviewer1CommitUserName);
                buf.WriteDateTime(Reviewer1CommitTimestamp);
                buf.WriteString(Reviewer2CommitUserName);
                buf.WriteDateTime(Reviewer2CommitTimestamp);

                // Written last so that the loader can test its position before reading each of
                // these two values.
                buf.Write3ByteInt(maxLengthChars);
                buf.WriteByte(LastModifiedRole);
            }
            buf.EndSkipBytesRegion(safetyButtonPos);

        }

        public void CompactLoad(ByteBuffer buf) {

            // For new, 3.05+ format:
            // M Q (77 81) [1 vmaj] [1 vmin]
            // For old format
            // [1 flags]

            uint version;

            // Three layouts: bytes 77, 81 then major and minor give major*100+minor, so 3 and 5
            // give 305. A leading 255 gives 305. Anything else gives 102, and the first byte is
            // not consumed because it is the match rate.
            if (buf.PeekByte() == 77 &&
                buf.PeekByte(1) == 81) {
                // Version 3.05 or later
                buf.Read2ByteUint();
                version = (uint)buf.ReadByte() * 100;
                version += buf.ReadByte();
            } else if (buf.PeekByte() == 255) {
                // Version 3+
                buf.ReadByte();
                version = 305;
            } else {
                version = 102;
            }

            MatchRate = buf.ReadByte();
            byte tstate = buf.ReadByte();

            // In older data, a state byte of 255 stands for ManuallyConfirmed plus ProofRead. It
            // is set after the property so the setter cannot clear it.
            if (version < 305) {
                if (tstate != 255) {///< Hickup const
                    this.translationState = (TranslationState)tstate;
                } else {
                    TranslationState = TranslationState.ManuallyConfirmed;
                    ProofRead = true;
                }
            } else {
                // Goes through the property, which clears ProofRead unless the state is
                // ManuallyConfirmed; flag 0x100 then sets ProofRead again below.
                TranslationState = (TranslationState)tstate;
            }

            if (version >= 204) {
                LastModifiedTime = new TimeStamp(buf);
            }

            ushort flags;

            // Old layouts have a one-byte flag word, so bits 0x100 and above, the skip region
            // among them, are always zero there.
            if (version < 305) {
                flags = buf.ReadByte();
            } else {
                flags = (ushort)buf.Read2ByteUint();
            }

            if ((flags & 0x01) > 0) {
                StringID = buf.ReadString();
            }
            Repetition = (flags & 0x02) > 0;
            MultipleExactMatches = (flags & 0x04) > 0;
            Propagated = (flags & 0x08) > 0;
            Locked = (flags & 0x10) > 0;

            if ((flags & 0x20) > 0) {
                Note = buf.ReadString();
            }

            if ((flags & 0x40) > 0) {
                // Each present block replaces the list entirely, and a count of zero gives an
                // empty, non-null list.
                int index = buf.Read2ByteUint();
                serErrorInfosEx = new List<SegmentInfo>();
                while (index-- > 0) {
                    SegmentInfo ci = new SegmentInfo();
                    ci.CompactLoad(buf);
                    serErrorInfosEx.Add(ci);
                }
            }
            if ((flags & 0x80) > 0) {
                int index = buf.Read2ByteUint();
                serWarningInfosEx = new List<SegmentInfo>();
                while (index-- > 0) {
                    SegmentInfo ci = new SegmentInfo();
                    ci.CompactLoad(buf);
                    serWarningInfosEx.Add(ci);
                }
            }
            // Older data keeps whatever ProofRead the state handling above gave it.
            if (version >= 305) {
                ProofRead = (flags & 0x100) > 0;
            }
            MachineTranslated = (flags & 0x400) > 0;
            FragmentAssembledMatch = (flags & 0x800) > 0;
            UploadNeeded = (flags & 0x1000) > 0;

            if ((flags & 0x200) > 0) {
                int safetyButtonPos = buf.GetSkipRegionEndPosition();
                {
                    /////////////////////////////////////////////////////////////////                
                    // Added for PPT:
                    TranslatorCommitMatchRate = buf.Read3ByteInt();
                    TranslatorCommitUserName = buf.ReadString();
                    // An empty user name is stored as null, so a null name and an empty name both
                    // read back as null.
                    if (TranslatorCommitUserName == "") TranslatorCommitUserName = null;
                    TranslatorCommitTimestamp = buf.ReadDateTime();
                    Reviewer1CommitUserName = buf.ReadString();
                    if (Reviewer1CommitUserName == "") Reviewer1CommitUserName = null;
                    Reviewer1CommitTimestamp = buf.ReadDateTime();
                    Reviewer2CommitUserName = buf.ReadString();
                    if (Reviewer2CommitUserName == "") Reviewer2CommitUserName = null;
                    Reviewer2CommitTimestamp = buf.ReadDateTime();
                    /////////////////////////////////////////////////////////////////
                    if (safetyButtonPos > buf.Position) {
                        maxLengthChars = buf.Read3ByteInt();
                    }
                    if (safetyButtonPos > buf.Position) {
                        lastModifiedRole = buf.ReadByte();
                    }
                }
                // Moves to the end of the region, so any extra bytes from a longer region are
                // passed over.
                buf.SkipToEndOfSkipRegion(safetyButtonPos);
            }

            // Must come after the lists are read; this moves the loaded errors and warnings into
            // the live collections.
            LoadPermanentErrorsWarnings();
        }

        #endregion
    }
}
