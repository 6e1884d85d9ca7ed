using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// This enum is very annoying, but we may have not much choice.
	/// Previously, ManuallyConfirmed was what the new ManuallyConfirmedReadOnly is.
	/// This ends up in great confusion.
	/// </summary>
	/// <remarks>Migration copy 2014-09-22</remarks>
	[Serializable]
	enum LegacyTranslationState
	{
		/// <summary>The segment has not been translated yet.</summary>
		Empty,

		/// <summary>The segment has been edited by hand, but not confirmed.</summary>
		Draft,

		/// <summary>The segment is given a 100% match from the translation memory.</summary>
		AutomaticallyConfirmed,

		/// <summary>The segment has been checked and confirmed by hand.</summary>
		ManuallyConfirmed
	}

	/// <summary>
	/// Contains the advanced status information for the segment.
	/// <para>
	/// Note: this is the legacy copy of this class for migration purposes. 
	/// Should never be changed.
	/// </para>
	/// </summary>
	/// <remarks>Migration copy - 2014-09-22</remarks>
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	class LegacyTranslationSegmentStatus
	{
        // Whether saving is needed.
        [NonSerialized]
        private bool _dirty = true;
        /// <summary>
        /// Starts true, so a newly created status counts as unsaved.
        /// </summary>
        public bool dirty 
        {
            get { return this._dirty; }
            set { this._dirty = value; }
        }

		private LegacyTranslationState translationState;

		/// <summary>
		/// The translator's note that was attached to the segment.
		/// </summary>
		public string Note;
		
		/// <summary>
		/// Tells if the segment was proof read and manually confirmed.
		/// </summary>
		public bool ProofRead;

		/// <summary>
		/// Tells if the segment was machine translated. This flag makes effect on the translationStatus only if
		/// translationState is TranslationStatus.AutomaticallyConfirmed
		/// </summary>
		public bool MachineTranslated;

		/// <summary>
		/// These are error infos that also cause the translation to be saved. This is to improve serialization speed to have
		/// this much information in the segment.
		/// </summary>
		List<LegacySegmentInfo> serErrorInfosEx;
		/// <summary>
		/// These are warning infos that also cause the translation to be saved. This is to improve serialization speed to have
		/// this much information in the segment.
		/// </summary>
		List<LegacySegmentInfo> serWarningInfosEx;

		/// <summary>
		/// Match rate for this segment. This is a fuzzy match value between 0 and 100.
		/// Update 2014-09-22: 102 means there is an exact match but too many.
		/// </summary>
		public int MatchRate = 0;

		/// <summary>
		/// indicates that the segment is filled in with multiple exact matches, i.e. there are
		/// multiple matches with 100% similarity.
		/// </summary>
		public bool MultipleExactMatches;

		/// <summary>
		/// Indicates with the oldest TM that it is a fragment assembling 102% in a segment.
		/// </summary>
		private bool fragmentAssembledMatch;

		/// <summary>
		/// This is true when the segment content is found elsewhere in the document (i.e. a repetition).
		/// </summary>
		public bool Repetition;

		/// <summary>
		/// This is the string ID of the segment. Can be null.
		/// </summary>
		public string StringID;

		/// <summary>
		/// This is true if the target string is a propagation from another segment.
		/// </summary>
		public bool Propagated;

		/// <summary>
		/// This is true if the segment is locked.
		/// </summary>
		public bool Locked;

		/// <summary>
		/// Runtime-only and never written by CompactSave.
		/// </summary>
		[NonSerialized]
		public LegacyRepetitionInfo RepetitionInfo;

		private int translatorCommitMatchRate;
		private string translatorCommitUserName;
		private DateTime translatorCommitTimestamp;
		private string reviewer1CommitUserName;
		private DateTime reviewer1CommitTimestamp;
		private string reviewer2CommitUserName;
		private DateTime reviewer2CommitTimestamp;

		/// <summary>
		/// These are actual errors in the segment.
		/// </summary>
		[NonSerialized]
		private LegacySegmentInfoCollection errorInfos = new LegacySegmentInfoCollection();

		/// <summary>
		/// These are warnings attached to the segment.
		/// </summary>
		[NonSerialized]
		private LegacySegmentInfoCollection warningInfos = new LegacySegmentInfoCollection();

		/// <summary>
		/// Time when the segment was last modified. The value is in UTC!!
		/// </summary>
		public LegacyTimeStamp LastModifiedTime = LegacyTimeStamp.MinValue;

		[NonSerialized]
		private bool contentDirty;

		private bool uploadNeeded;
		private ushort lastModifiedRole = (ushort)FullRoles.Nobody;

		private int wordCount;
		private int charCount;

		/// <summary>
		/// -1 means no length limit. This is also the value left in place when an older record
		/// stops before this field.
		/// </summary>
		private int maxLengthChars = -1;

		public void CompactSave(LegacyByteBuffer buf)
		{
			// Must run first, because the flags and the permanent error and warning lists come
			// from the runtime collections.
			SavePermanentErrorsWarnings();

			// Mark new version!
			buf.WriteByte (255);
			// MatchRate is cast to byte, so values above 255 wrap. The values used here go up to
			// 102.
			buf.WriteByte ((byte) this.MatchRate);
			buf.WriteByte ((byte) this.translationState);
			
			this.LastModifiedTime.CompactSave (buf);


			ushort flags = 0;
			if (this.StringID != null)
				flags++;
			if (this.Repetition)
				flags = (ushort) (flags + 2);
			if (this.MultipleExactMatches)
				flags = (ushort) (flags + 4);
			if (this.Propagated)
				flags = (ushort) (flags + 8);
			if (this.Locked)
				flags = (ushort) (flags + 16);
			if (this.Note != null)
				flags = (ushort) (flags + 32);
			if (this.serErrorInfosEx != null)
				flags = (ushort) (flags + 64);
			if (this.serWarningInfosEx != null)
				flags = (ushort) (flags + 128);
			if (this.ProofRead)
				flags = (ushort) (flags + 256);
			// Bit 512 is always set: it announces the commit-info skip region written below.
			flags = (ushort) (flags + 512);
			if (this.MachineTranslated)
				flags = (ushort) (flags + 1024);
			if (this.FragmentAssembledMatch)
				flags = (ushort)(flags + 2048);
			if (this.UploadNeeded)
				flags = (ushort)(flags + 4096);
			buf.Write2ByteUint ((int) flags);

			// The order of the StringID, Note, error and warning fields must match the bit order
			// that CompactLoad reads.
			if (this.StringID != null)
				buf.WriteString (this.StringID);
			if (this.Note != null)
				buf.WriteString (this.Note);
			if (this.serErrorInfosEx != null)
			{
				buf.Write2ByteUint (this.serErrorInfosEx.Count);
				foreach (LegacySegmentInfo i in this.serErrorInfosEx)
					i.CompactSave (buf);
			}
			if (this.serWarningInfosEx != null)
			{
				buf.Write2ByteUint (this.serWarningInfosEx.Count);
				foreach (LegacySegmentInfo i in this.serWarningInfosEx)
					i.CompactSave (buf);
			}

			// Fields inside this region can be skipped by readers that do not know them. New
			// fields must be appended only at the end.
			int positionAfterSkipToCommitInfo = buf.StartSkipBytesRegion();
			buf.Write3ByteInt(this.TranslatorCommitMatchRate);
			buf.WriteString(this.TranslatorCommitUserName);
			buf.WriteDateTime(this.TranslatorCommitTimestamp);
			buf.WriteString(this.Reviewer1CommitUserName);
			buf.WriteDateTime(this.Reviewer1CommitTimestamp);
			buf.WriteString(this.Reviewer2CommitUserName);
			buf.WriteDateTime(this.Reviewer2CommitTimestamp);
			
			buf.Write3ByteInt(maxLengthChars);

			// The role is stored as a compact code of 0, 1, 2 or 4. Any other role is stored as
			// 127 and reads back as Nobody.
			if (this.LastModifiedRole == (ushort)FullRoles.ProjectManager)
				buf.WriteByte(0);
			else if (this.LastModifiedRole == (ushort)FullRoles.Reviewer1)
				buf.WriteByte(1);
			else if (this.LastModifiedRole == (ushort)FullRoles.Reviewer2)
				buf.WriteByte(2);
			else if (this.LastModifiedRole == (ushort)FullRoles.Translator)
				buf.WriteByte(4);
			else
				buf.WriteByte(127);

			buf.Write3ByteInt(this.WordCount);
			buf.Write3ByteInt(this.CharCount);

			buf.EndSkipBytesRegion(positionAfterSkipToCommitInfo);
		}

		public void CompactLoad(LegacyByteBuffer buf)
		{
			int ver;
			// There are three header forms: "MQ" followed by a major and minor version byte (for
			// example 3 and 5 give 305), a single 255 byte meaning 305, or no header at all
			// meaning 102.
			if (buf.PeekByte() == 'M' && buf.PeekByte(1) == 'Q')
			{
				// Two letters for version information! 
				buf.Read2ByteUint(); // This can be 'MQ'
				ver = buf.ReadByte() * 100;
				ver += buf.ReadByte();
			}
			else if (buf.PeekByte () == 255)
			{
				// "New" header
				buf.ReadByte ();
				ver = 305;
			}
			else
			{
				// Version 1.02
				ver = 102;
			}

			this.MatchRate = buf.ReadByte ();
			byte ts = buf.ReadByte();
			// Before 305, a state byte of 255 encoded a proofread, manually confirmed segment.
			if (ver < 305)
			{
				if (ts != 255)
				{
					this.translationState = (LegacyTranslationState)ts;
				}
				else
				{
					this.translationState = LegacyTranslationState.ManuallyConfirmed;
					this.ProofRead = true;
				}
			}
			else
				this.translationState = (LegacyTranslationState)ts;

			// The timestamp is present only from version 204 onward.
			if (ver >= 204)
				this.LastModifiedTime.CompactLoad (buf);

			ushort status;
			// Before 305 the flags took one byte, so bits from 256 upward were never present.
			if (ver < 305)
			{
				status = buf.ReadByte();
			}
			else
				status = (ushort) buf.Read2ByteUint ();

			if ((status & 1) > 0)
				this.StringID = buf.ReadString ();
			this.Repetition = (status & 2) > 0;
			this.MultipleExactMatches = (status & 4) > 0;
			this.Propagated = (status & 8) > 0;
			this.Locked = (status & 16) > 0;
			if ((status & 32) > 0)
				this.Note = buf.ReadString ();
			if ((status & 64) > 0)
			{
				int count = buf.Read2ByteUint ();
				this.serErrorInfosEx = new List<LegacySegmentInfo>();
				while (count-- > 0)
				{
					LegacySegmentInfo i = new LegacySegmentInfo ();
					i.CompactLoad (buf);
					this.serErrorInfosEx.Add (i);
				}
			}
			if ((status & 128) > 0)
			{
				int count = buf.Read2ByteUint ();
				this.serWarningInfosEx = new List<LegacySegmentInfo>();
				while (count-- > 0)
				{
					LegacySegmentInfo i = new LegacySegmentInfo ();
					i.CompactLoad (buf);
					this.serWarningInfosEx.Add (i);
				}
			}

			// Version 305 and later keep ProofRead in bit 256. Older records get it only from the
			// state byte.
			if (ver >= 305)
				this.ProofRead = (status & 256) > 0;
			this.MachineTranslated = (status & 1024) > 0;
			this.FragmentAssembledMatch = (status & 2048) > 0;
			this.UploadNeeded = (status & 4096) > 0;

			// Information for segment with status == 512.
			if ((status & 512) > 0) 
			{
				// Records that carry this region may have been written by an older writer, so each
				// trailing field is read only while bytes remain in the region.
				int skipEndPosition = buf.GetSkipRegionEndPosition();

				this.TranslatorCommitMatchRate = buf.Read3ByteInt();
				this.TranslatorCommitUserName = buf.ReadString();
				// Empty names are read back as null.
				if (this.TranslatorCommitUserName == "") this.TranslatorCommitUserName = null;
				this.TranslatorCommitTimestamp = buf.ReadDateTime();
				this.Reviewer1CommitUserName = buf.ReadString();
				if (this.Reviewer1CommitUserName == "") this.Reviewer1CommitUserName = null;
				this.Reviewer1CommitTimestamp = buf.ReadDateTime();
				this.Reviewer2CommitUserName = buf.ReadString();
				if (this.Reviewer2CommitUserName == "") this.Reviewer2CommitUserName = null;
				this.Reviewer2CommitTimestamp = buf.ReadDateTime();
				if (skipEndPosition > buf.Position) maxLengthChars = buf.Read3ByteInt();
				if (skipEndPosition > buf.Position)
				{
					byte lastModifiedByte = buf.ReadByte();
					if (lastModifiedByte == 0)
						this.lastModifiedRole = (ushort)FullRoles.ProjectManager;
					else if (lastModifiedByte == 1)
						this.lastModifiedRole = (ushort)FullRoles.Reviewer1;
					else if (lastModifiedByte == 2)
						this.lastModifiedRole = (ushort)FullRoles.Reviewer2;
					else if (lastModifiedByte == 4)
						this.lastModifiedRole = (ushort)FullRoles.Translator;
					else
						this.lastModifiedRole = (ushort)FullRoles.Nobody;
				}
				if (skipEndPosition > buf.Position)
				{
					this.wordCount = buf.Read3ByteInt();
				}
				if (skipEndPosition > buf.Position)
				{
					this.charCount = buf.Read3ByteInt();
				}

				// This is future-proof: when we add something to this region, it will be ignored.
				buf.SkipToEndOfSkipRegion(skipEndPosition);
			}
			
			// Copies the lists that were just read into the runtime Errors and Warnings
			// collections.
			this.LoadPermanentErrorsWarnings ();
		}

		public LegacyTranslationState TranslationState
		{
			get { return this.translationState; }
			set 
			{ 
				this.translationState = value;
				// Leaving ManuallyConfirmed always clears ProofRead, so the pair cannot disagree.
				if (this.translationState != LegacyTranslationState.ManuallyConfirmed)
				{
					this.ProofRead = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets the role who last modified this translation row.
		/// </summary>
		public ushort LastModifiedRole
		{
			get
			{
				return this.lastModifiedRole;
			}
			set
			{
				this.lastModifiedRole = value;
			}
		}

		/// <summary>
		/// A segment is read-only if it is locked, or if it is both proofread and manually
		/// confirmed.
		/// </summary>
		public bool IsReadonly()
		{
			if (this.Locked)
				return true;
			if (this.ProofRead && this.TranslationState == LegacyTranslationState.ManuallyConfirmed)
				return true;

			return false;
		}
		
		public bool IsReadonlyWithoutLocking()
		{
			if (this.ProofRead && this.TranslationState == LegacyTranslationState.ManuallyConfirmed)
				return true;

			return false;
		}

		public bool FragmentAssembledMatch
		{
			get
			{
				return fragmentAssembledMatch;
			}
			set
			{
				fragmentAssembledMatch = value;
			}
		}

		public int MaxLengthChars
		{
			get
			{
				return this.maxLengthChars;
			}
			set
			{
				this.maxLengthChars = value;
			}
		}

		/// <summary>
		/// Error information collection for the segment.
		/// </summary>
		public LegacySegmentInfoCollection Errors
		{
			get
			{
				// Created lazily, because deserialization skips this field and leaves it null.
				if (this.errorInfos == null)
					errorInfos = new LegacySegmentInfoCollection();
				return errorInfos;
			}
			set
			{
				this.errorInfos = value;
			}
		}

		/// <summary>
		/// Warning information collection for the segment.
		/// </summary>
		public LegacySegmentInfoCollection Warnings
		{
			get
			{
				if (warningInfos == null)
					warningInfos = new LegacySegmentInfoCollection();
				return warningInfos;
			}
			set
			{
				warningInfos = value;
			}
		}

		#region Memory serialization helpers

		/// <summary>
		/// Serializable error info collection.
		/// </summary>
		public List<LegacySegmentInfo> SerializableErrorInfos
		{
			get
			{
				return serErrorInfosEx;
			}
			set
			{
				serErrorInfosEx = value;
			}
		}

		/// <summary>
		/// Serializable warning info collection.
		/// </summary>
		public List<LegacySegmentInfo> SerializableWarningInfos
		{
			get
			{
				return serWarningInfosEx;
			}
			set
			{
				serWarningInfosEx = value;
			}
		}

		#endregion Memory serialization helpers

		#region Versioning

		public int TranslatorCommitMatchRate { get { return this.translatorCommitMatchRate; } set { this.translatorCommitMatchRate = value; } }
		public string TranslatorCommitUserName { get { return this.translatorCommitUserName; } set { this.translatorCommitUserName = value; } }
		public DateTime TranslatorCommitTimestamp { get { return this.translatorCommitTimestamp; } set { this.translatorCommitTimestamp = value; } }
		public string Reviewer1CommitUserName { get { return this.reviewer1CommitUserName; } set { this.reviewer1CommitUserName = value; } }
		public DateTime Reviewer1CommitTimestamp { get { return this.reviewer1CommitTimestamp; } set { this.reviewer1CommitTimestamp = value; } }
		public string Reviewer2CommitUserName { get { return this.reviewer2CommitUserName; } set { this.reviewer2CommitUserName = value; } }
		public DateTime Reviewer2CommitTimestamp { get { return this.reviewer2CommitTimestamp; } set { this.reviewer2CommitTimestamp = value;} }

		public bool ContentDirty { get { return this.contentDirty; } set { this.contentDirty = value; } }

		public bool UploadNeeded { get { return this.uploadNeeded; } set { this.uploadNeeded = value; } }

		#endregion Versioning

		#region Wordcount caching

		/// <summary>
		/// Gets and sets the word count in the target in this segment.
		/// </summary>
		public int WordCount
		{
			get { return this.wordCount; }
			set { this.wordCount = value; }
		}

		/// <summary>
		/// Gets and sets the character count in the target in this segment.
		/// </summary>
		public int CharCount
		{
			get { return this.charCount; }
			set { this.charCount = value; }
		}

		#endregion Wordcount caching

		/// <summary>
		/// Saves the permanent segment-based errors and warnings back to their serializable collections.
		/// </summary>
		public void SavePermanentErrorsWarnings()
		{
			List<LegacySegmentInfo> serList = new List<LegacySegmentInfo>();
			if (errorInfos != null && errorInfos.Count > 0)
			{
				foreach (LegacySegmentInfo i in errorInfos)
				{
					serList.Add (i);
				}
			}
			// Empty lists are stored as null so that flag bit 64 or 128 stays clear.
			this.serErrorInfosEx = serList.Count == 0 ? null : serList;

			serList = new List<LegacySegmentInfo>();
			if (warningInfos != null && warningInfos.Count > 0)
			{
				foreach (LegacySegmentInfo i in warningInfos)
				{
					// Only save non-consistency checker warnings
					if (i.GeneratorId != SegmentInfoRowInfoGeneratorId.ConsistencyChecker1)
					{
						serList.Add(i);
					}
				}
			}
			this.serWarningInfosEx = serList.Count == 0 ? null : serList;
		}

		/// <summary>
		/// Loads the permanentsegment-based errors and warnings from their serializable storage.
		/// </summary>
		public void LoadPermanentErrorsWarnings()
		{
			// An empty or null list leaves the existing collection as it is instead of clearing
			// it.
			if (this.SerializableErrorInfos != null && this.SerializableErrorInfos.Count > 0)
			{
				this.Errors = new LegacySegmentInfoCollection();
				foreach (LegacySegmentInfo si in this.SerializableErrorInfos)
				{
					this.Errors.Add (si);
				}
			}
			// else nothing to do because serialized collection is empty

			if (this.SerializableWarningInfos != null && this.SerializableWarningInfos.Count > 0)
			{
				this.Warnings = new LegacySegmentInfoCollection();
				foreach (LegacySegmentInfo si in this.SerializableWarningInfos)
				{
					this.Warnings.Add (si);
				}
			}
			// else nothing to do because serialized collection is empty
		}

		/// <summary>
		/// This is called when the class is de-serialized.
		/// </summary>
		[OnDeserializing]
		private void setDefaultBeforeDeserialization(StreamingContext sc)
		{
			this.MultipleExactMatches = false;
			this.StringID = null;
			this.dirty = true;
		}

		public LegacyTranslationSegmentStatus Clone()
		{
			LegacyTranslationSegmentStatus rv = new LegacyTranslationSegmentStatus();
			rv.translationState = this.translationState;
			rv.Note = this.Note;
			// RepetitionInfo and the error and warning entries are deep-copied below. Note and the
			// other reference fields share their instances with the original.
			rv.LastModifiedTime = this.LastModifiedTime;
			rv.LastModifiedRole = this.LastModifiedRole;
			rv.ProofRead = this.ProofRead;
			rv.MatchRate = this.MatchRate;
			rv.Repetition = this.Repetition;
			rv.MultipleExactMatches = this.MultipleExactMatches;
			rv.StringID = this.StringID;
			rv.Propagated = this.Propagated;
			rv.Locked = this.Locked;
			rv.UploadNeeded = this.UploadNeeded;
			rv.WordCount = this.WordCount;
			rv.CharCount = this.CharCount;
			rv.FragmentAssembledMatch = this.FragmentAssembledMatch;
			rv.TranslatorCommitMatchRate = this.TranslatorCommitMatchRate;
			rv.TranslatorCommitTimestamp = this.TranslatorCommitTimestamp;
			rv.TranslatorCommitUserName = this.TranslatorCommitUserName;
			rv.Reviewer1CommitTimestamp = this.Reviewer1CommitTimestamp;
			rv.Reviewer1CommitUserName = this.Reviewer1CommitUserName;
			rv.Reviewer2CommitTimestamp = this.Reviewer2CommitTimestamp;
			rv.Reviewer2CommitUserName = this.Reviewer2CommitUserName;
			rv.MaxLengthChars = this.MaxLengthChars;

			if (RepetitionInfo != null)
				rv.RepetitionInfo = RepetitionInfo.Clone();

			if (errorInfos != null)
			{
				rv.errorInfos = new LegacySegmentInfoCollection();
				foreach (LegacySegmentInfo i in errorInfos)
				{
					rv.errorInfos.Add(i.Clone());
				}
			}
			if (warningInfos != null)
			{
				rv.warningInfos = new LegacySegmentInfoCollection();
				foreach (LegacySegmentInfo i in warningInfos)
				{
					rv.warningInfos.Add(i.Clone());
				}
			}
			return rv;
		}

		/// <summary>
		/// Compares the match rate of this segment to another segment - along with "multipleexactmatches" checker.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareMatchrateTo(LegacyTranslationSegmentStatus other)
		{
			// Below 100 or when the rates differ, only the rates are compared. At an equal rate of
			// 100 or more, having multiple exact matches ranks higher.
			if ((this.MatchRate < 100 && other.MatchRate < 100) || this.MatchRate != other.MatchRate)
			{
				return this.MatchRate.CompareTo(other.MatchRate);
			}
			else
			{
				if (this.MultipleExactMatches && other.MultipleExactMatches) 
				{ 
					return 0;
				}
				else if (this.MultipleExactMatches && !other.MultipleExactMatches)
				{
					return 1;
				}
				else if (!this.MultipleExactMatches && other.MultipleExactMatches)
				{
					return -1;
				}
				else 
				{ 
					return 0;
				}
			}
		}
	}
}
