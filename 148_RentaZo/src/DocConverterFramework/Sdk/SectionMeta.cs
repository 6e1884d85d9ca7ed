using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using System.Xml;
using System.Linq;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Contains meta information about the <see cref="TranslatableSection"/>.
	/// Fields can be set only during import process. If not set, the mentioned
	/// field will not be imported. During export process, reading return the value which
	/// was delivered by Translation editor. For detail see enumerator <see cref="SectionSegmentationMode"/>.
	/// </summary>
	public class SectionMeta
	{
		/// <summary>
		/// Gets or sets segment segmentation mode.
		/// </summary>
		public SectionSegmentationMode SegmentSegmentationMode
		{
			get { return segmentSegmentationMode; }
			set { segmentSegmentationMode = value; }
		}
		/// <summary>
		/// Gets or sets segment split join mode.
		/// </summary>
		public SectionSplitJoinMode SegmentSplitJoinMode
		{
			get { return segmentSplitJoinMode; }
			set { segmentSplitJoinMode = value; }
		}
		/// <summary>
		/// This flag only has an effect at export time; it has no meaning at import time.
		/// It can be used to decide whether the user really wants to export segments that are empty
		/// in the source (such as due to being truncated to a fragment beginning with a closing
		/// tag only during translator preview.)
		/// This probably won't be set by most filters, it's more of a note on how to set this properly.
		/// </summary>
		public bool EmptySource
		{
			get { return emptySource; }
			set { emptySource = value; }
		}
		/// <summary>
		///  This flag only has an effect at export time; it has no meaning at import time.
		/// It can be used to decide whether the user really wants to export segments that
		/// contain only whitespace in the source (such as due to being truncated to a
		/// fragment beginning with a closing tag only during translator preview.)
		/// This flag can be cleared during import, in which case it will have no effect
		/// at export time. (Filter programmers: don't set it to its default if you don't want to
		/// export... in that case, clear it!)
		/// </summary>
		public bool WsOnlySource
		{
			get { return wsOnlySource; }
			set { wsOnlySource = value; }
		}

		/// <summary>
		/// Gets a read-only list of highlights in the source text of the section.
		/// To add highlights, use <see cref="AddSourceHighlights"/>.
		/// </summary>
		public ReadOnlyCollection<SectionHighlight> SourceHighlights
		{
			// A new read-only wrapper is made on each call. It reflects later adds and clears, but
			// cannot change the list.
			get { return sourceHighlights.AsReadOnly(); }
		}

		/// <summary>
		/// Gets a read-only list of highlights in the target text of the section.
		/// To add highlights, use <see cref="AddTargetHighlights"/>.
		/// </summary>
		public ReadOnlyCollection<SectionHighlight> TargetHighlights
		{
			get { return targetHighlights.AsReadOnly(); }
		}

		/// <summary>
		/// Gets or sets the length (in <see cref="SectionText.VisibleLength"/>s) of the starting whitespace.
		/// Setter is for export-time only!
		/// This is so the exporting filter can invalidate the value of <see cref="StartingWs"/>.
		/// That is, the source text has been exported, but a modification to the translation's whitespace has
		/// occurred, so the import filter needs this information, in order to create the new starting-whitespace
		/// section as it was modified (in the translation document.)
		/// </summary>
		public int StartingWsCount
		{
			get { return startingWsCount; }
			set { startingWsCount = value; }
		}
		/// <summary>
		/// Gets or sets the length of the ending whitespace.
		/// </summary>
		public int EndingWsCount
		{
			get { return endingWsCount; }
			set { endingWsCount = value; }
		}

		/// <summary>
		/// Returns whether <see cref="StartingWs"/> is set. For the read-only meta objects of export-time
		/// translatable sections, StartingWs is always set.
		/// </summary>
		public bool StartingWsSet { get; private set; }
		/// <summary>
		/// Returns whether <see cref="EndingWs"/> is set. For the read-only meta objects of export-time
		/// translatable sections, EndingWs is always set.
		/// </summary>
		public bool EndingWsSet { get; private set; }
		/// <summary>
		/// Returns whether comments are set. For the read-only meta objects of export-time
		/// translatable sections, comments are always set, so setting them is a no-op.
		/// </summary>
		public bool CommentSet { get; private set; }
		/// <summary>
		/// Returns whether <see cref="Context"/> is set. For the read-only meta objects of export-time
		/// translatable sections, context is always set, so setting it is a no-op.
		/// </summary>
		public bool ContextSet { get; private set; }
		/// <summary>
		/// Returns whether <see cref="StructuralContext"/> is set. For the read-only meta objects of export-time
		/// translatable sections, structural context is always set, so setting it is a no-op.
		/// </summary>
		public bool StructuralContextSet { get; private set; }
		/// <summary>
		/// Returns whether <see cref="InsertedMatch"/> is set. For the read-only meta objects of export-time
		/// translatable sections, InsertedMatch is always set, so setting it is a no-op.
		/// </summary>
		public bool InsertedMatchSet { get; private set; }
		/// <summary>
		/// Returns whether <see cref="Locked"/> is set. For the read-only meta objects of export-time
		/// translatable sections, Locked is always set, so setting it is a no-op.
		/// </summary>
		public bool LockedSet { get; private set; }
		/// <summary>
		/// Returns whether <see cref="MaxLength"/> is set. For the read-only meta objects of export-time
		/// translatable sections, MaxLength is always set, so setting it is a no-op.
		/// </summary>
		public bool MaxLengthSet { get; private set; }
		/// <summary>
		/// Returns whether <see cref="TranslationState"/> is set. For the read-only meta objects of export-time
		/// translatable sections, TranslationState is always set, so setting it is a no-op.
		/// </summary>
		public bool TranslationStateSet { get; private set; }
		/// <summary>
		/// Gets or sets the source text in the starting or ending whitespace in the current translatable section at exporting time.
		/// </summary>
		public SectionText StartingWs
		{
			get
			{
				// Reading before any assignment throws, so callers should check StartingWsSet
				// first. The field starts as an empty SectionText, but that value is not reachable
				// until set.
				if (!StartingWsSet)
				{
					throw new System.ApplicationException();
				}

				return startingWs;
			}
			set
			{
				// Any assignment, null included, marks the value as set.
				StartingWsSet = true;
				startingWs = value;
			}
		}
		/// <summary>
		/// Gets or sets the source text in the starting or ending whitespace in the current translatable section at exporting time.
		/// </summary>
		public SectionText EndingWs
		{
			get
			{
				if (!EndingWsSet)
				{
					throw new System.ApplicationException();
				}

				return endingWs;
			}
			set
			{
				EndingWsSet = true;
				endingWs = value;
			}
		}

		/// <summary>
		/// Gets a list of embedded segment matches. Since this is a mutable collection,
		/// you can use it to set embedded segment matches (and there's no other setter
		/// method that could take a list).
		/// </summary>
		public List<EmbeddedSegmentMatch> EmbeddedSegmentMatches
		{
			// The live list is returned, so edits by the caller change this meta directly.
			get { return this.embeddedSegmentMatches; }
		}
		/// <summary>
		/// Gets a list of embedded segment warnings. Since this is a mutable collection,
		/// you can use it to set embedded segment warnings (and there's no other setter
		/// method that could take a list).
		/// </summary>
		public List<SegmentCheckInfo> EmbeddedWarnings
		{
			get { return this.embeddedWarnings; }
		}

		/// <summary>
		/// At export time comments are set and you can query visible comments with this property, they will contain the textual comments,
		/// plus some status comments which are displayed as comments
		/// In the BUS for a segment you have two sets comments (which are unioned): translation comments and segment comments.
		/// Here you see the union of the two sets
		/// At import time you can read, edit and write comments using this collection, and <see cref="AddComment"/> and <see cref="RemoveComment"/> methods
		/// You should take care about deleted and status comments, these comments are not editable by end user
		/// </summary>
		public ReadOnlyCollection<CommentEntry> AllComments { get { return allComments.AsReadOnly(); } }

		/// <summary>
		/// This will return the comments which are not inline comments, they no not have start position and length. All aplies to comments will be in here, not only the rows
		/// At import time you should use <see cref="AddComment"/> method to fill it as <paramref name="isRowLevel"/> comment
		/// </summary>
		public ReadOnlyCollection<CommentEntry> RowLevelComments { get { return rowLevelComments.AsReadOnly(); } }

		/// <summary>
		/// At import time you can use this method to fill allComments and also rowLevelComments if needed
		/// For all applies to comments use isRowLevel = true
		/// For inline comments isRowLevel = false, and <paramref name="startPosition"/> and <paramref name="length"/> need to be filled (<paramref name="startPosition"/> is zero based)
		/// </summary>
		/// <param name="comment"> The comment that needs to be added</param>
		/// <param name="isRowLevel">row level comments are stored in the allComments as well, plus they are stored in rowLevelComments list</param>
		/// <param name="startPosition">start postition if the comment is inline comment</param>
		/// <param name="length">length if the comment is inline comment</param>
		public void AddComment(Comment comment, bool isRowLevel = true, CharIndex? startPosition = null, int length = 0)
		{
			// A missing start position becomes CharIndex.Zero, which is also what row-level
			// entries report.
			if (startPosition == null)
				startPosition = CharIndex.Zero;

			// The null check comes after the start default, but before any list is touched, so a
			// null comment leaves both collections unchanged.
			if(comment == null)
				throw new ArgumentNullException("Added comment cannot be null!");

			if (isRowLevel)
			{
				// The row-level entry is stored without position or length, even when values were
				// passed, so it always reports CharIndex.Zero and 0.
				rowLevelComments.Add(new CommentEntry(comment));
				//not needed but just in case future filter would mess up the order we always sort the list based on time stamp
				rowLevelComments.Sort((x, y) => x.CreationTime.CompareTo(y.CreationTime));
			}

			// Every comment, row-level or inline, also lands in allComments, here with the given
			// position and length.
			allComments.Add(new CommentEntry(comment, startPosition, length));
			CommentSet = true;
			allComments.Sort((x, y) => x.CreationTime.CompareTo(y.CreationTime));

		}

		/// <summary>
		/// At import time you can use this method to remove comments from allComments collection
		/// It is not intended to remove comments from rowLevelComments, so end user can not delete these comments
		/// </summary>
		/// <param name="cmtIndex">index of the comment</param>
		public void RemoveComment(int cmtIndex)
		{
			// Removes only from allComments. A row-level comment stays in RowLevelComments, and
			// the index refers to the time-sorted order. An out-of-range index throws
			// ArgumentOutOfRangeException.
			allComments.RemoveAt(cmtIndex);
		}
		/// <summary>
		/// Gets or sets the context of the current segment at exporting time.
		/// </summary>
		public string Context
		{
			get
			{
				if (!ContextSet)
				{
					throw new System.ApplicationException();
				}
				return context;
			}
			set
			{
				ContextSet = true;
				context = value;
			}
		}
		/// <summary>
		/// Gets or sets the structural context of the current segment at exporting time.
		/// </summary>
		public string StructuralContext
		{
			get
			{
				if (!StructuralContextSet)
				{
					throw new System.ApplicationException();
				}
				return structuralContext;
			}
			set
			{
				StructuralContextSet = true;
				structuralContext = value;
			}
		}
		/// <summary>
		/// Gets or sets the match rate of the current segment at exporting time.
		/// </summary>
		public InsertedMatch InsertedMatch
		{
			get
			{
				if (!InsertedMatchSet)
				{
					throw new System.ApplicationException();
				}
				return insertedMatch;
			}
			set
			{
				// Outside export time, a match may be set only when the owning section uses
				// NoSegmentation or UseSegmentationMarkersExclusivelyFromUnit. Any other mode
				// throws before the null check, so even a null value is rejected there. This reads
				// this.section, so a meta without a section throws NullReferenceException here at
				// import time.
				if (!IsExportTime && !(this.section.SegmentationMode == SectionSegmentationMode.NoSegmentation || 
				                       this.section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit))
				{
					throw new InvalidOperationException("Cannot set MatchRate if segmentation mode is not NoSegmentation.");
				}

				// Setting null means setting nothing.
				if (value == null)
				{
					return;
				}

				InsertedMatchSet = true;
				insertedMatch = value;
			}
		}
		/// <summary>
		/// Gets or sets the locked flag of the current segment at exporting time.
		/// </summary>
		public bool Locked
		{
			get
			{
				if (!LockedSet)
				{
					throw new System.ApplicationException();
				}
				return locked;
			}
			set
			{
				// Same mode rule as InsertedMatch: outside export time, locking is allowed only
				// for NoSegmentation or UseSegmentationMarkersExclusivelyFromUnit, and a section
				// is required.
				if (!IsExportTime && !(this.section.SegmentationMode == SectionSegmentationMode.NoSegmentation ||
				                       this.section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit))
				{
					throw new InvalidOperationException("Cannot set locked flag if segmentation mode is not NoSegmentation.");
				}

				LockedSet = true;
				locked = value;
			}
		}
		/// <summary>
		/// Gets or sets the maximum length of the current segment at exporting time.
		/// </summary>
		public int MaxLength
		{
			get
			{
				if (!MaxLengthSet)
				{
					throw new System.ApplicationException();
				}
				return maxLength;
			}
			set
			{
				MaxLengthSet = true;
				maxLength = value;
			}
		}
		/// <summary>
		/// Gets or sets translation status of the current segment at exporting time.
		/// </summary>
		public ushort TranslationState
		{
			get
			{
				if (!TranslationStateSet)
				{
					throw new System.ApplicationException();
				}
				return translationState;
			}
			set
			{

				// Translation state accepts one more mode than Locked and InsertedMatch:
				// UseSegmentationMarkersFromUnitAndRegexBasedRules. At export time every mode is
				// accepted.
				if (!IsExportTime && !(this.section.SegmentationMode == SectionSegmentationMode.NoSegmentation ||
				                       this.section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersExclusivelyFromUnit ||
				                       this.section.SegmentationMode == SectionSegmentationMode.UseSegmentationMarkersFromUnitAndRegexBasedRules))
				{
					throw new InvalidOperationException("Setting translation state is only allowed if segmentation mode is NoSegmentation.");
				}

				TranslationStateSet = true;
				translationState = value;
			}
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="SectionMeta"/> belongs to exporting process.
		/// </summary>
		public bool IsExportTime{ get; set;}

		/// <summary>
		/// Gets part labels.
		/// </summary>
		public IList<int> PartLabels
		{
			get { return partLabels; }
		}

		private SectionText startingWs = new SectionText();
		private SectionText endingWs = new SectionText();
		/// <summary>
		/// -1 marks a count that was never set; a real count is 0 or more.
		/// </summary>
		private int startingWsCount = -1;
		private int endingWsCount = -1; 
		private readonly List<EmbeddedSegmentMatch> embeddedSegmentMatches = new List<EmbeddedSegmentMatch>();
		private readonly List<SegmentCheckInfo> embeddedWarnings = new List<SegmentCheckInfo>();
		private List<SectionHighlight> sourceHighlights = new List<SectionHighlight>();
		private List<SectionHighlight> targetHighlights = new List<SectionHighlight>();
		private List<CommentEntry> allComments = new List<CommentEntry>();
		private List<CommentEntry> rowLevelComments = new List<CommentEntry>();
		private string context;
		private string structuralContext;
		private InsertedMatch insertedMatch;
		private bool locked;
		private List<int> partLabels = new List<int>();
		private int maxLength;
		private LQAErrorContainer lqaErrors = new LQAErrorContainer();
		private static readonly ReadOnlyLQAErrorContainer emptyLQAErrorsReadOnly = new LQAErrorContainer().AsReadOnly();
		private Dictionary<Guid, CharRange> lqaErrorRanges = new Dictionary<Guid, CharRange>();
		private ushort translationState;
		private string changedBy;
		private DateTime lastModified;
		private DateTime createdTime;
		private string createdBy;

		private SectionSegmentationMode segmentSegmentationMode;
		private SectionSplitJoinMode segmentSplitJoinMode;

		private bool emptySource;
		private bool wsOnlySource;


		internal const string Tag_Meta = "Meta";
		private const string Tag_PartLabels = "PartLabels";
		private const string Tag_Label = "Label";
		private const string Att_val = "val";

		/// <summary>
		/// Gets or sets the section.
		/// </summary>
		public TranslatableSection Section
		{
			get { return this.section; }
			set
			{
				// Every meta already in the new section's MetaList must point back to that same
				// section instance. Otherwise the setter throws and the current section stays
				// unchanged.
				foreach (SectionMeta s in value.MetaList)
				{
					if (!ReferenceEquals(s.section, value))
					{
						throw new ApplicationException("The given section's MetaList contains a SectionMeta that belongs to a different section");
					}
				}
				// SectionSet is raised before the field is assigned, but both happen only after
				// validation, so a failed check leaves neither changed.
				SectionSet = true;
				this.section = value;
			}
		}
		private TranslatableSection section;
		/// <summary>
		/// Returns whether <see cref="Section"/> is set.
		/// </summary>
		public bool SectionSet { get; private set; }

		/// <summary>
		/// Gets LQA errors of this section.
		/// </summary>
		public ReadOnlyLQAErrorContainer LQAErrors
		{
			// Falls back to a shared empty read-only container when lqaErrors is null.
			get { return this.lqaErrors == null ? emptyLQAErrorsReadOnly : this.lqaErrors.AsReadOnly(); }
		}
		/// <summary>
		/// Adds the LQA errors.
		/// </summary>
		/// <param name="errorInfo">LQAError info.</param>
		/// <param name="range">Range where the error appear, 0 based index. </param>
		public void AddLQAError(LQAErrorInfo errorInfo, CharRange range)
		{
			this.lqaErrors.AddError(errorInfo);
			// Dictionary.Add throws ArgumentException for an ErrorID already present. By then the
			// error has already been added to lqaErrors, so the container and the range map can
			// differ in count.
			this.lqaErrorRanges.Add(errorInfo.ErrorID, range);
		}
		/// <summary>
		/// Clears all LQA error informations.
		/// </summary>
		public void ClearLQAErrors()
		{
			this.lqaErrors.Clear();
			this.lqaErrorRanges.Clear();
		}

		/// <summary>
		/// Gets the range of the LQA error by error id, or exception is thrown if not found.
		/// </summary>
		/// <param name="errorID">ErrorID.</param>
		/// <returns> Returns range of the LQA Error. </returns>
		public CharRange GetLQAErrorRange(Guid errorID)
		{
			// An unknown id throws a plain Exception, not KeyNotFoundException.
			if (this.lqaErrorRanges.ContainsKey(errorID))
			{
				return this.lqaErrorRanges[errorID];
			}
			else
			{
				throw new System.Exception("LQA error not found in info list!");
			}
		}

		/// <summary>
		/// Creates <see cref="SectionMeta"/> object at exporting process for the specifed <see cref="TranslatableSection"/>.
		/// </summary>
		/// <remarks>This is used only internally by the BUS.</remarks>
		/// <param name="section">The source section.</param>
		/// <param name="exTime">If true, exporting process.</param>
		public SectionMeta(TranslatableSection section, bool exTime = false)
		{
			// This constructor always sets SectionSet, even when section is null.
			this.section = section;
			SectionSet = true;
			IsExportTime = exTime;
		}

		/// <summary>
		/// Creates <see cref="SectionMeta"/> object at exporting process.
		/// Use this constructor only if <see cref="TranslatableSection"/> will be defined later.
		/// Be careful, even <see cref="Section"/> is not set, it belongs to exporting process.
		/// </summary>
		/// <remarks>This is only used internally by the BUS.</remarks>
		/// <param name="exTime">if set to <c>true</c>, exporting process.</param>
		public SectionMeta(bool exTime = false)
		{
			// Leaves the section unset. The mode-checked setters then fail at import time until
			// Section is assigned.
			this.IsExportTime = exTime;
		}

		/// <summary>
		/// Gets or sets the changed by, username.
		/// </summary>
		public string ChangedBy
		{
			get { return changedBy; }
			set { changedBy = value; }
		}
		/// <summary>
		/// Gets or sets the last modified time.
		/// </summary>
		public DateTime LastModified
		{
			get { return lastModified; }
			set { lastModified = value; }
		}
		/// <summary>
		/// Gets or sets the created time.
		/// </summary>
		public DateTime CreatedTime
		{
			get { return createdTime; }
			set { createdTime = value; }
		}
		/// <summary>
		/// Gets or sets the created by.
		/// </summary>
		public string CreatedBy
		{
			get { return createdBy; }
			set { createdBy = value; }
		}

		/// <summary>
		/// Use for segmentation purpose to create a copy of <see cref="SectionMeta"/> without inserted match and highlights.
		/// </summary>
		/// <param name="otherMeta">Other meta.</param>
		public void CopyContentWithoutMatchAndHighlights(SectionMeta otherMeta)
		{
			// Keeps inserted match and highlights out of the check. The match and highlights
			// themselves are still not copied, since copyContent never reads them.
			var options = new MetaCopyOptions 
			{ 
				AllowAndIgnoreInsertedMatchAndHighlights = true, 
				CopyEndingWs = true, 
				CopyPartLabels = true 
			};
			this.copyContent(otherMeta, options);
		}

		/// <summary>
		/// Use for segmentation purpose when further breaking sections into other sections, so copy <see cref="SectionMeta"/> without ending WS and partLabels.
		/// </summary>
		/// <param name="otherMeta">Other meta.</param>
		public void CopyContentForFurtherSegmentation(SectionMeta otherMeta)
		{
			// Rejects a source that has an inserted match or source highlights, and leaves ending
			// whitespace and part labels unset on this meta.
			var options = new MetaCopyOptions 
			{ 
				AllowAndIgnoreInsertedMatchAndHighlights = false, 
				CopyEndingWs = false, 
				CopyPartLabels = false
			};
			this.copyContent(otherMeta, options);
		}

		/// <summary>
		/// Copy options for meta copy.
		/// </summary>
		private class MetaCopyOptions
		{
			/// <summary>
			/// Gets or sets the value indicating whether to allow and ignore inserted match and highlights.
			/// </summary>
			public bool AllowAndIgnoreInsertedMatchAndHighlights { get; set; }
			/// <summary>
			/// Gets or sets the value indicating whether to copy ending ws.
			/// </summary>
			public bool CopyEndingWs { get; set; }
			/// <summary>
			/// Gets or sets the value indicating whether to copy part labels.
			/// </summary>
			public bool CopyPartLabels { get; set; }
		}

		private void copyContent(SectionMeta otherMeta, MetaCopyOptions options)
		{
			// For further segmentation the source may carry no inserted match and no source
			// highlights. The copy throws before any field is written, so a rejected call leaves
			// this meta untouched.
			if (options.AllowAndIgnoreInsertedMatchAndHighlights == false)
			{
				if (otherMeta.InsertedMatchSet || otherMeta.sourceHighlights.Count > 0)
				{
					throw new Exception("Meta contains a field that is not valid for segmentation purpose.");
				}
			}

			this.changedBy = otherMeta.changedBy;
			this.createdBy = otherMeta.createdBy;

			// Each comment is rebuilt from its fields, so later edits through
			// ModifyStarPositionAndLenght on either copy do not reach the other. Entries are
			// appended to this meta's list, not replacing it, and no re-sort is done.
			foreach (CommentEntry cmt in otherMeta.allComments)
			{
				var comment = new Comment(cmt.CommentID, cmt.Text, cmt.CreatorUser, cmt.CreationTime, cmt.Category,
										  cmt.AppliesTo, cmt.Origin, cmt.IsDeleted);
				this.allComments.Add(new CommentEntry(comment, cmt.StartPosition, cmt.Length));
			}
			this.CommentSet = otherMeta.CommentSet;
			this.context = otherMeta.context;
			this.ContextSet = otherMeta.ContextSet;
			this.IsExportTime = otherMeta.IsExportTime;
			this.lastModified = otherMeta.lastModified;
			this.createdTime = otherMeta.createdTime;

			this.locked = otherMeta.locked;
			this.LockedSet = otherMeta.LockedSet;
			this.maxLength = otherMeta.maxLength;
			this.MaxLengthSet = otherMeta.MaxLengthSet;
			foreach (CommentEntry cmt in otherMeta.rowLevelComments)
			{
				this.rowLevelComments.Add(new CommentEntry(new Comment(cmt.CommentID, cmt.Text, cmt.CreatorUser, cmt.CreationTime, cmt.Category,
																	   cmt.AppliesTo, cmt.Origin, cmt.IsDeleted),
														   cmt.StartPosition, cmt.Length));
			}
			// The copy points at the same section object; the section itself is not duplicated.
			this.section = otherMeta.section;
			this.SectionSet = otherMeta.SectionSet;
			// Whitespace is appended to this meta's existing startingWs, so text already present
			// is kept in front of the copied text.
			this.copyStartingWSorEndingWS(otherMeta.startingWs, this.startingWs);
			this.StartingWsSet = otherMeta.StartingWsSet;
			this.startingWsCount = otherMeta.startingWsCount;
			// When ending whitespace is skipped, endingWs, EndingWsSet and endingWsCount keep this
			// meta's own values, which for a new meta means an unset EndingWs and a count of -1.
			if (options.CopyEndingWs)
			{
				this.copyStartingWSorEndingWS(otherMeta.endingWs, this.endingWs);
				this.EndingWsSet = otherMeta.EndingWsSet;
				this.endingWsCount = otherMeta.endingWsCount;
			}
			this.structuralContext = otherMeta.structuralContext;
			this.StructuralContextSet = otherMeta.StructuralContextSet;
			this.translationState = otherMeta.translationState;
			this.TranslationStateSet = otherMeta.TranslationStateSet;
			this.segmentSegmentationMode = otherMeta.segmentSegmentationMode;
			this.segmentSplitJoinMode = otherMeta.segmentSplitJoinMode;
			this.emptySource = otherMeta.emptySource;
			this.wsOnlySource = otherMeta.wsOnlySource;
			// Part labels are appended, so existing labels on this meta remain ahead of the copied
			// ones.
			if (options.CopyPartLabels)
			{
				foreach (int p in otherMeta.PartLabels)
				{
					this.partLabels.Add(p);
				}
			}
		}

		/// <summary>
		/// Copies the startingWS or endingWS of the other meta to the startingWSs or endingWSs of the current meta.
		/// </summary>
		/// <param name="fromStartingOrEndingWS">From starting or ending WS.</param>
		/// <param name="toStartingOrEndingWS">To starting or ending WS.</param>
		private void copyStartingWSorEndingWS(SectionText fromStartingOrEndingWS, SectionText toStartingOrEndingWS)
		{
			//Loop every character in the other Text
			for (int i = 0; i < fromStartingOrEndingWS.Chars.Count; i++)
			{
				if (fromStartingOrEndingWS.Chars[i].Char.HasValue)
				{
					toStartingOrEndingWS.AppendString(fromStartingOrEndingWS.Chars[i].Char.ToString(), fromStartingOrEndingWS.Chars[i].FmtBold, fromStartingOrEndingWS.Chars[i].FmtItalic, fromStartingOrEndingWS.Chars[i].FmtUnderline, fromStartingOrEndingWS.Chars[i].FmtSuper, fromStartingOrEndingWS.Chars[i].FmtSub);
				}
				else if(fromStartingOrEndingWS.Chars[i].IsStructuralTag)
				{
					toStartingOrEndingWS.AppendStructuralTag(fromStartingOrEndingWS.Chars[i].FmtBold, fromStartingOrEndingWS.Chars[i].FmtItalic, fromStartingOrEndingWS.Chars[i].FmtUnderline, fromStartingOrEndingWS.Chars[i].FmtSuper, fromStartingOrEndingWS.Chars[i].FmtSub);
				}
				else if (fromStartingOrEndingWS.Chars[i].ITag != null)
				{
					// Inline tags are cloned so the two whitespace texts never share a SectionTag
					// instance. They are appended with every formatting flag false, whatever the
					// source had.
					SectionTag itag = fromStartingOrEndingWS.Chars[i].ITag.Clone();
					toStartingOrEndingWS.AppendITag(itag, false, false, false, false, false);
				}
			}
		}


		/// <summary>
		/// Clones <see cref="SectionMeta"/> without comments LQA errors and TargetHighLights since it is not needed in SegmentationPurpose
		/// </summary>
		/// <returns><see cref="SectionMeta"/>Cloned Meta</returns>
		public SectionMeta CloneWithoutCommentsLQAErrorsAndTargetHighLights()
		{
			// The clone is built through the section-less constructor and then given this meta's
			// section, so SectionSet mirrors the source rather than being forced true.
			SectionMeta meta = new SectionMeta(this.IsExportTime);

			meta.changedBy = this.changedBy;
			meta.createdBy = this.createdBy;
			meta.context = this.context;
			meta.ContextSet = this.ContextSet;
			// Embedded matches and warnings are copied into new lists, but the items themselves
			// are the same objects as in the source.
			foreach (var emd in this.EmbeddedSegmentMatches)
			{
				meta.embeddedSegmentMatches.Add(emd);
			}
			foreach (var w in this.EmbeddedWarnings)
			{
				meta.embeddedWarnings.Add(w);
			}
			meta.insertedMatch = this.insertedMatch;
			meta.InsertedMatchSet = this.InsertedMatchSet;
			meta.lastModified = this.lastModified;
			meta.createdTime = this.createdTime;
			meta.partLabels = new List<int>(this.partLabels);
			// Source highlights are rebuilt as new objects. Target highlights, comments and LQA
			// errors are not copied, so the clone starts with empty lists for them.
			foreach (var highlight in this.sourceHighlights)
			{
				meta.sourceHighlights.Add(new SectionHighlight(highlight.Start, highlight.Length, highlight.Type, highlight.Creator));
			}
			meta.locked = this.locked;
			meta.LockedSet = this.LockedSet;
			meta.maxLength = this.maxLength;
			meta.MaxLengthSet = this.MaxLengthSet;
			meta.section = this.section;
			meta.SectionSet = this.SectionSet;
			// This repeats the per-character copy of copyStartingWSorEndingWS on the new meta's
			// empty startingWs and endingWs, so the result holds exactly the source's whitespace.
			for (int i = 0; i < this.startingWs.Chars.Count; i++)
			{
				if (this.startingWs.Chars[i].Char.HasValue)
				{
					meta.startingWs.AppendString(this.startingWs.Chars[i].Char.ToString(), this.startingWs.Chars[i].FmtBold, this.startingWs.Chars[i].FmtItalic, this.startingWs.Chars[i].FmtUnderline, this.startingWs.Chars[i].FmtSuper, this.startingWs.Chars[i].FmtSub);
				}
				else if (this.startingWs.Chars[i].IsStructuralTag)
				{
					meta.startingWs.AppendStructuralTag(this.startingWs.Chars[i].FmtBold, this.startingWs.Chars[i].FmtItalic, this.startingWs.Chars[i].FmtUnderline, this.startingWs.Chars[i].FmtSuper, this.startingWs.Chars[i].FmtSub);
				}
				else if (this.startingWs.Chars[i].ITag != null)
				{
					SectionTag itag = this.startingWs.Chars[i].ITag.Clone();
					meta.startingWs.AppendITag(itag, false, false, false, false, false);
				}
			}
			meta.StartingWsSet = this.StartingWsSet;
			meta.startingWsCount = this.startingWsCount;
			for (int i = 0; i < this.endingWs.Chars.Count; i++)
			{
				if (this.endingWs.Chars[i].Char.HasValue)
				{
					meta.endingWs.AppendString(this.endingWs.Chars[i].Char.ToString(), this.endingWs.Chars[i].FmtBold, this.endingWs.Chars[i].FmtItalic, this.endingWs.Chars[i].FmtUnderline, this.endingWs.Chars[i].FmtSuper, this.endingWs.Chars[i].FmtSub);
				}
				else if (this.endingWs.Chars[i].IsStructuralTag)
				{
					meta.endingWs.AppendStructuralTag(this.endingWs.Chars[i].FmtBold, this.endingWs.Chars[i].FmtItalic, this.endingWs.Chars[i].FmtUnderline, this.endingWs.Chars[i].FmtSuper, this.endingWs.Chars[i].FmtSub);
				}
				else if (this.endingWs.Chars[i].ITag != null)
				{
					SectionTag itag = this.endingWs.Chars[i].ITag.Clone();
					meta.endingWs.AppendITag(itag, false, false, false, false, false);
				}
			}
			meta.EndingWsSet = this.EndingWsSet;
			meta.endingWsCount = this.endingWsCount;
			meta.structuralContext = this.structuralContext;
			meta.StructuralContextSet = this.StructuralContextSet;
			meta.translationState = this.translationState;
			meta.TranslationStateSet = this.TranslationStateSet;

			meta.segmentSegmentationMode = this.segmentSegmentationMode;
			meta.segmentSplitJoinMode = this.segmentSplitJoinMode;

			meta.emptySource = this.emptySource;
			meta.wsOnlySource = this.wsOnlySource;
			return meta;
		}

		#region save & load methods

		/// <summary>
		/// Saves this <see cref="SectionMeta"/>.
		/// </summary>
		/// <param name="dest">The destination saving.</param>
		internal void SaveDataContent(XmlWriter dest)
		{
			// Only part labels are written. Comments, whitespace, state and other fields are not
			// part of this XML, so a save and load round trip keeps just the labels. Example:
			// labels 3 and 7 give Meta > PartLabels > Label val="3", Label val="7".
			dest.WriteStartElement(Tag_Meta);

			// Save part labels
			dest.WriteStartElement(Tag_PartLabels);

			foreach (int i in this.PartLabels)
			{
				dest.WriteStartElement(Tag_Label);
				dest.WriteAttributeString(Att_val, i.ToString());
				dest.WriteEndElement();
			}
			dest.WriteEndElement();

			dest.WriteEndElement();
		}

		/// <summary>
		/// Loads this <see cref="SectionMeta"/>.
		/// </summary>
		/// <param name="orig">The origin loading.</param>
		internal void LoadDataContent(XmlReader orig)
		{

			if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_Meta)
			{
				throw new ApplicationException();
			}

			// The loop reads until it sits on the closing Meta element. Only Label elements with a
			// val attribute add entries; every other node is skipped. val must parse as Int32 or
			// FormatException is thrown.
			while (orig.Name != Tag_Meta || orig.NodeType != XmlNodeType.EndElement)
			{
				orig.Read();
				string tagname = orig.Name;
				if (tagname == Tag_Label)
				{
					// MoveToAttribute leaves the reader on the attribute. The next Read moves on
					// to the following node in the document.
					if (orig.MoveToAttribute(Att_val))
					{
						this.partLabels.Add(Int32.Parse(orig.Value));
					}
				}
			} 
		}

		#endregion

		#region Higlights

		/// <summary>
		/// Adds SourceHighlights.
		/// </summary>
		/// <param name="highlights">Highlights.</param>
		public void AddSourceHighlights(IEnumerable<SectionHighlight> highlights)
		{
			sourceHighlights.AddRange(highlights);
		}
		/// <summary>
		/// Clears SourceHighlights.
		/// </summary>
		public void ClearSourceHighlights()
		{
			sourceHighlights.Clear();
		}
		/// <summary>
		/// Adds TargetHighlights.
		/// </summary>
		/// <param name="highlights">Highlights.</param>
		public void AddTargetHighlights(IEnumerable<SectionHighlight> highlights)
		{
			targetHighlights.AddRange(highlights);
		}
		/// <summary>
		/// Clears TargetHighlights.
		/// </summary>
		public void ClearTargetHighlights()
		{
			targetHighlights.Clear();
		}

		#endregion
	}

	/// <summary>
	/// An entry in the <see cref="SectionMeta"/>.<see cref="SectionMeta.RowLevelComments"/> and <see cref="SectionMeta.AllComments"/> collections,
	/// it contains the comment itself plus eventually start position and length if the comment is an inline comment.
	/// </summary>
	public class CommentEntry
	{
		private Comment comment;
		private CharIndex startPosition;
		private int length;

		/// <summary>
		/// gets the start position when the comment is inline comment, otherwise returns CharIndex.Zero
		/// </summary>
		public CharIndex StartPosition { get { return startPosition; } }
		/// <summary>
		/// gets the length position when the comment is inline comment, otherwise 0
		/// </summary>
		public int Length { get { return length; } }
		/// <summary>
		/// The constructor, where all the inner comment fields are setting
		/// </summary>
		/// <param name="comment"></param>
		/// <param name="startPosition"></param>
		/// <param name="length"></param>
		public CommentEntry(Comment comment, CharIndex? startPosition = null, int length = 0)
		{
			if(startPosition == null)
				startPosition = CharIndex.Zero;

			this.comment = comment;

			// Stores the resolved value, so StartPosition is never null even when omitted.
			this.startPosition = startPosition.Value;
			this.length = length;
		}
		/// <summary>
		/// Creation time, note that time stamp may contain date time values as long as the Windows file system timestamps can accommodate
		/// </summary>
		public TimeStamp CreationTime { get { return comment.CreationTime; } }
		/// <summary>
		///Object where the comment is applied
		/// </summary>
		public CommentAppliesTo AppliesTo { get { return comment.AppliesTo; } }
		/// <summary>
		/// User defined, automated or hybrid comment
		/// </summary>
		public CommentOrigin Origin { get { return comment.Origin; } }
		/// <summary>
		/// The creator of the comment
		/// </summary>
		public string CreatorUser { get { return comment.CreatorUser; } }
		/// <summary>
		/// The comment text
		/// </summary>
		public string Text { get { return comment.Text; } }
		/// <summary>
		/// returns true is the comment is deleted, it will not be shown to the end user, so the filter hass to take care about deleted comments
		/// </summary>
		public bool IsDeleted { get { return comment.IsDeleted; } }
		/// <summary>
		/// The color or status of the comment if it is an automatic comment
		/// </summary>
		public byte Category { get { return comment.Category; } }
		/// <summary>
		/// The unique id of the comment
		/// </summary>
		public Guid CommentID { get { return comment.CommentID; } }

		/// <summary>
		/// This returns a hash code without the ID. It's useful for history. Since we don't want to dismiss history elements even if they only differ in the ID.
		/// </summary>
		public int GetHashCodeWithoutId()
		{
			// Hashes the concatenated text of the inner hash, start position and length. Example:
			// inner hash 42, start "5", length 3 give "4253", so different splits can collide.
			// String hashes can also differ between processes.
			var hashCode = new StringBuilder();
			hashCode.Append(this.comment.GetHashCodeWithoutId());
			hashCode.Append(this.startPosition);
			hashCode.Append(this.length);
			return hashCode.ToString().GetHashCode();
		}

		/// <summary>
		/// This method can be used to modify the start pos and length of the inline comment
		/// </summary>
		/// <param name="startPos">Start position of the inline comment</param>
		/// <param name="length">Length of the comment</param>
		public void ModifyStarPositionAndLenght(CharIndex startPos, int length)
		{
			this.startPosition = startPos;
			this.length = length;
		}
	}


}
