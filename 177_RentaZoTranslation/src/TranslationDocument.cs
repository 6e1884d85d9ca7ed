using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Translation2SQL;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TMEngineWrapper;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.Activator.Common;
using RentaZo.DocConverterFramework;
using RentaZo.Framework;
using RentaZo.ApplicationFramework;
using RentaZo.DocConverters.XML;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using RentaZo.Controls.Grids;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment.Common;
using SegmentSearcher = RentaZo.Alignment.SegmentSearcher;
using TranslationDocInfo = RentaZo.CoreStructures.DocumentInfo;

namespace RentaZo.Translation
{
	public partial class TranslationDocument: Document, IReplaceable, ISearchable
	{
		#region fields and properties
		
#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// This file's path. This should coincide with the information stored in base.path of course.
		/// </summary>
		private string fullPath;
#endif
#if TRANSLATIONDOCUMENT_REPEATS
		public string FullPath
		{
			get { return fullPath; }
			set { fullPath = value; }
		}
#endif

		/// <summary>
		/// path of the preview directory for the translation document. this property is currectly only used for document types other than mqxliff.
		/// if there is no need to convert the contents of the document to HTML then the returned value is ignored.
		/// </summary>
		public string PreviewPath
		{
			get
			{
				return Path.ChangeExtension(FullPath, "preview");
			}
		}

		/// <summary>
		/// code page detection utilities
		/// </summary>
		private CodePageDetector myCpDetector;
		public CodePageDetector CpDetector
		{
			get
			{
				// Created lazily, and only for the XML v2 filter. For all other filters this
				// returns null.
				if (myCpDetector == null && CommonConfiguration != null && CommonConfiguration is XmlFilterConfiguration_v2)
					myCpDetector = CodePageDetector.GetDetector(((XmlFilterConfiguration_v2)CommonConfiguration).RealOutputEncodingKey);

				return myCpDetector;
			}
		}

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Needed when saving a document for the first time
		/// </summary>
		public string TargetLangCode
		{
			get { return data.TargetLangCode; }
			set { data.TargetLangCode = value; }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        public Guid DocumentGuid
        {
            get
            {
                return data.DocumentGuid;
            }
            set
            {
                data.DocumentGuid = value;
            }
        }
#endif

		protected RentaZo.Translation.TranslationDocData data;

		public RentaZo.Translation.TranslationDocData Data
		{
			set
			{
				// Unsubscribes from the previous data before swapping, so old data cannot keep
				// raising status events on this document.
				if (data != null)
				{
					data.DocumentStatusChange -= new TranslationDocData.OnDocumentStatusChange(data_DocumentStatusChange);
				}
				data = value;
				data.DocumentStatusChange += new TranslationDocData.OnDocumentStatusChange(data_DocumentStatusChange);
				data.FillDocStatusInfo();
				// The accessor has to be rebuilt whenever the data changes, because it reads the
				// data's collections.
				accessor = data.GetAccessor();
			}
		}

		public RentaZo.Translation.TranslationDocData _data
		{
			get { return data; }
		}

		private CollectionAccessor accessor;

		public CollectionAccessor DataAccessor
		{
			get { return accessor; }
		}

#if TRANSLATIONDOCUMENT_REPEATS
		private TranslationEnvironment.TranslationEnvironment translationEnvironment;
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public TranslationEnvironment.TranslationEnvironment TranslationEnv
		{
			get { return translationEnvironment; }
			set
			{
				translationEnvironment = value;
				// Setting the environment overwrites the target language code with the
				// environment's target language.
				data.TargetLangCode = translationEnvironment.LanguagePair.Target.ShortName;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		private ICorpusLookupProvider corpusLookupProvider;
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public ICorpusLookupProvider CorpusLookupProvider
		{
			get { return corpusLookupProvider; }
		}
#endif

		private SegmentSearcher segmentSearcher;

		/// <summary>
		/// Info about the project and user (roles and name)
		/// </summary>
		public DocumentStatusInfo DocumentStatusInfo
		{
			get
			{
				return data.DocumentStatusInfo;
			}
		}

		public DocumentStatus DocumentStatus
		{
			get { return data.DocumentStatus; }
			set { data.DocumentStatus = value; }
		}

		#endregion fields and properties

		public event OnStatusPercentChanged StatusPercentChanged;
		public event OnLockedSegmentCountChanged LockedSegmentCountChanged;
		public event TranslationDocData.OnDocumentStatusChange DocumentStatusChanged;

		#region type and document events

		public event SaveEventHandler OnDocumentSaved;

		public event OnCurrentSegmentChanged CurrentSegmentChanged;

		public event ProjectUpdateReqestedDelegate ProjectUpdateRequested;

		#region type information and dynamic views

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Currently needed XML document type.
		/// </summary>
		public byte TranslationDocumentType
		{
			get { return data.TranslationDocumentType; }
			set { data.TranslationDocumentType = value; }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public override string DisplayName
		{
			get
			{
				string dispName;
				// Multilingual projects append the target language, to tell apart the copies of
				// the same document name.
				if (translationEnvironment.CommonData.IsMultilingual)
				{
					dispName = name + " (" + translationEnvironment.LanguagePair.Target.ShortName + ")";
				}
				else
				{
					dispName = name;
				}
				if (Accessor != null && Accessor.IsFilteredSorted)
				{
					dispName = RentaZoResourceManager.Instance.GetString("Translation.ViewDocument.NamePrefix") + " " + dispName;
				}
				return dispName;
			}
			set 
			{
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        internal System.Windows.Forms.ToolStripItem[] DocStatusStripItems
        {
            get { return statusStripItems; }
            set { statusStripItems = value; }
        }
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// True if this document contains dynamic views.
		/// Please use Accessor.IsFilteredSorted to determine this.
		/// </summary>
		public bool IsDynamicView
		{
			get { return accessor.IsFilteredSorted; }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// True if this document is a view of documents
		/// </summary>
        public bool IsView
        {
		    get { return data.IsView; }
	    }
#endif

		public ViewSourceInfo DataViewInfo
		{
			get
			{
				return data.viewInfo;
			}
			set
			{
				data.viewInfo = value;
			}
		}

		public DocumentType DocType
		{
			get
			{
				if (this.IsDynamicView)
					return DocumentType.DynamicView;
				else if (this.IsView)
					return DocumentType.View;
				else
					return DocumentType.Normal;
			}
		}

		public bool ContainsDoc(TranslationDocInfo tdi)
		{
			return ContainsDoc(tdi.Name, tdi.TargetLangCode);
		}

		public bool ContainsDoc(string name, string lang)
		{
			// Only a view can contain other documents, and only with the same target language.
			if (!IsView)
				return false;
			if (TargetLangCode != lang)
				return false;
			return DataViewInfo.documentNames.Contains(name);
		}

		#endregion

		#region split join
		public bool NoSplitJoin
		{
			get { return data.NoSplitJoin; }
			set { data.NoSplitJoin = value; }
		}
		#endregion

        #region online

        /// <summary>
        /// disable online mode for document
        /// </summary>
        public bool DoNotCommitToServer
        {
            get { return data.DoNotCommitToServer; }
            set { data.DoNotCommitToServer = value; }
        }

        /// <summary>
        /// URL of Server Manager of document origin
        /// </summary>
        public string DocumentOriginServer
        {
            get { return data.DocumentOriginServer; }
            set { data.DocumentOriginServer = value; }
        }

        public string DocumentNameOnServer
        {
            get { return data.DocumentOriginServer; }
            set { data.DocumentOriginServer = value; }
        }

        public void SetServerDocumentProperties(byte documentType, string serverUrl, Guid serverProjectGuid, byte documentAssignmentRole)
        {
            data.SetServerDocumentProperties(documentType, serverUrl, serverProjectGuid, documentAssignmentRole);
            // the role is kept in data.DocumentAssignmentRole (set just above); 105's DocumentStatusInfo holds no role
        }

        public void ReplaceDataWithServerSideData(RentaZo.Translation.TranslationDocData serverSideData)
        {
            data.ReplaceDataWithServerSideData(serverSideData);
            ResetAccessor();
        }
        #endregion

		/// <summary>
		/// Path of the document this document was imported from and might be reimported from
		/// (Original name must be stored because for converted documents, MTF will not be able to read and show the original
		/// converted file.)
		/// </summary>
		public string OriginalDocPath
		{
			get { return data.originalDocPath; }
			set { data.originalDocPath = value; }
		}

        public bool StringIDContext
        {
            get { return data.StringIDContext; }
            set { data.StringIDContext = value; }
        }

        public bool HasValidXMLConfig
        {
            get
            {
                if (data.commonConfiguration == null)
                    return false;
                return data.commonConfiguration.IsValidXmlConfig;
            }
        }

        public DocumentConverterConfigurationBase CommonConfiguration
        {
            get { return data.commonConfiguration; }
            set { data.commonConfiguration = value; }
        }

		public SegmentHashTable RepetitionInsideDoc
		{
			get { return data.repetitionInsideDoc; }
			set { data.repetitionInsideDoc = value; }
		}

#if TRANSLATIONDOCUMENT_REPEATS
		private ProjectResourceRegistry projectIgnoreLists = null;
#endif
#if TRANSLATIONDOCUMENT_REPEATS
		public ProjectResourceRegistry ProjectIgnoreLists
		{
			get { return projectIgnoreLists; }
			set { projectIgnoreLists = value; }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        private ProjectResourceRegistry autoCorrectResources = null;
#endif
#if TRANSLATIONDOCUMENT_REPEATS
        public ProjectResourceRegistry AutoCorrectResources
        {
            get { return autoCorrectResources; }
            set { autoCorrectResources = value; }
        }
#endif
		#endregion

		#region CodeProperties and constructors

#if TRANSLATIONDOCUMENT_REPEATS
		public TranslationDocument()
			: base()
		{
			InitTDocData();
			data.TargetLangCode = "empty";
		}
#endif

		public TranslationDocument(string targetLangCode)
			: base()
		{
			InitTDocData();
			data.TargetLangCode = targetLangCode;
		}

		private void InitTDocData()
		{
			Data = new RentaZo.Translation.TranslationDocData();
			data.InitCollections();
			data.repetitionInsideDoc = new SegmentHashTable();
			data.fullSaveNeeded = true;

            // 105's DocumentStatusInfo is plain fields with no change event; the view is updated by its callers
		}

		#endregion

		#region other properties

#if TRANSLATIONDOCUMENT_REPEATS
		public RentaZo.DocConverterFramework.DocumentConverterConfigurationBase FilterConfigUsedDuringImport
		{
			get
			{
				return data.commonConfiguration;
			}
			set
			{
				data.commonConfiguration = value;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public bool SupportsBasicFormatting
		{
			get
			{
				if (data.commonConfiguration != null)
					return data.commonConfiguration.SupportsBasicFormating;
				
				return true;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// True if the one and only collection accessor is sorted
		/// </summary>
		public bool IsSorted
		{
			get
			{
				return accessor.IsSorted;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public bool IsFiltered
		{
			get
			{
				return accessor.IsFiltered;
			}
		}
#endif

		#endregion

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Utility to find the current index for a document row from its segment guid.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public int GetSegmentIndexBySegmentId(Guid id)
		{
			for (int i = 0; i < accessor.RowCount; i++)
			{
				if (accessor.GetSourceId(i) == id)
					return i;
			}
			return -1;
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public TranslationRowData GetRowBySegmentId(Guid id, out int rowIndex)
		{
			for (int i = 0; i != accessor.RowCount; i++)
			{
				if (accessor.GetSourceId(i) == id)
				{
					rowIndex = i;
					return accessor.GetRow(i);
				}
			}
			rowIndex = -1;
			return null;
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// - Reverts the document view to standard view;
		/// - Refreshes info;
		/// - Saves itself;
		/// - Sends response containing navigation to the first error.
		/// </summary>
		/// <param name="numErrors"></param>
		/// <param name="numWarnings"></param>
		/// <returns></returns>
		public int OnExportDocument(ref int numErrors, ref int numWarnings)
		{
			// Returns the 1-based row of the first error, or 0 when there is none or the document
			// is empty. Example: errors on rows 2 and 5 (0-based) return 3.
			if (this.IsEmpty)
				return 0;

			//revert document view:
			if (accessor.IsFilteredSorted)
			{
				if (DocumentControl != null)
					DocumentControl.ResetFilterAndSorting();
				else
					throw new InvalidOperationException("Cannot export documents with on the fly filtering/sorting on");
			}

			//refresh info:
			this.RefreshAllErrorsFast(true);

			SaveDocument(false);
			if (this.DocumentControl != null)
				this.DocumentControl.UpdateView();

			int firstErrorIndex = 0;
			numErrors = 0;
			numWarnings = 0;
			if (SegmentInfoService.Instance != null)
			{
				for (int i = 0; i != accessor.RowCount; i++)
				{
					TranslationRowData rd = accessor.GetRow(i);
					if (rd.Status.Errors != null && rd.Status.Errors.Count > 0)
					{
						numErrors++;
						if (firstErrorIndex == 0)
							firstErrorIndex = i + 1;
					}
					if (rd.Status.Warnings != null && rd.Status.Warnings.Count > 0)
						numWarnings++;
				}
			}
			return firstErrorIndex;
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public int FullRowCount
		{
			get { return data.FullRowCount; }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public int ViewRowCount
		{
			get
			{
				return accessor.RowCount;
			}
		}
#endif

		#region IReplaceable, IFindable Members

#if TRANSLATIONDOCUMENT_REPEATS
		public int SearchSegmentCount
		{
			get { return ViewRowCount; }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public bool IsEmpty
		{
			get { return (accessor.RowCount == 0); }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public DocumentEditPosition SearchPosition
		{
			get
			{
				if (documentControl != null)
					return DocumentControl.EditPosition;
				else
					return null;
			}
			set
			{
				if (documentControl != null)
					DocumentControl.EditPosition = value;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public bool CanWrapAround
		{
			get { return true; }
		}
#endif

		/// <summary>
		/// Side 0 means the current side, 1 means source only, and 2 means target only. With side
		/// 0, the search starts in the source unless the starting position was already in the
		/// target. StartPosition applies only to the first segment searched and is reset to 0
		/// afterwards.
		/// </summary>
		private DocumentEditPosition findNext(SearchSettings searchSettings,
			DocumentEditPosition from, 
			string text,
			int side,
			DocumentEditPosition limit)
		{
			// find next occurrence of text on the specified side, starting from the specified position.
			// in this case side: 0 means "current," 1 means "source," 2 means "target."
			DocumentEditPosition next = null;
			SearchResult result = null;

			// With no limit, the search runs to the last row. With a limit, it stops at the
			// limit's row, and a match at or after the limit's character position in that row is
			// dropped.
			int endRow = limit == null ? accessor.RowCount - 1 : limit.row;
			bool isSource = from == null ? false : from.where == 2;

			for (int i = searchSettings.StartSegment; result == null && i <= endRow; i++)
			{
				if (i <= accessor.RowCount - 1)
				{
					// first the source
					Segment sourceSeg = accessor.GetSource(i);
					Segment targetSeg = null;

					if (side == 1 || (side == 0 && !isSource))
					{
						isSource = true;
						result = segmentSearcher.FindTextInSegment(sourceSeg, text, searchSettings, true);
						// then the target
						if (result == null && side != 1)
						{
							if (targetSeg == null)
								targetSeg = accessor.GetTarget(i);
							isSource = false;
							searchSettings.StartPosition = 0;
							result = segmentSearcher.FindTextInSegment(targetSeg, text, searchSettings, false);
						}
					}
					else 
					{
						if (side != 1)
						{
							if (targetSeg == null)
								targetSeg = accessor.GetTarget(i);
							isSource = false;
							result = segmentSearcher.FindTextInSegment(targetSeg, text, searchSettings, isSource);
						}
					}

					if (result == null)
						searchSettings.StartPosition = 0;
					else
					{
						next = new DocumentEditPosition();
						next.row = i;
						// where uses 1 for source and 2 for target, the same values
						// GetSegmentAtPosition reads.
						next.where = isSource ? 1 : 2;
						next.charPos = result.RangeStart;
					}
				}
			}

			if (result == null)
				return null;
			if (limit == null)
				return next;
			else
			{
				// check if we're beyond the limit
				if (next.row > limit.row || (next.row == limit.row && result.RangeStart >= limit.charPos))
					return null;
				else
					return next;
			}
		}

		public DocumentEditPosition FindNext(string text,
			bool matchCase,
			int sourceOrTarget,
			bool wholeWords, 
			DocumentEditPosition fromPosition,
			DocumentEditPosition limitPosition)
		{
			if (segmentSearcher == null)
				segmentSearcher = new SegmentSearcher(TranslationEnv.LanguagePair.Source.LangCode, TranslationEnv.LanguagePair.Target.LangCode);

			SearchSettings searchSettings = new SearchSettings();
			searchSettings.CaseSensitive = matchCase;
			searchSettings.OnlyWholeWords = wholeWords;
			searchSettings.StartPosition = (fromPosition == null) ? 0 : fromPosition.charPos;
			searchSettings.StartSegment = (fromPosition == null) ? 0 : fromPosition.row;
			
			return findNext(searchSettings, fromPosition, text, sourceOrTarget, limitPosition);
		}

#if TRANSLATIONDOCUMENT_REPEATS
		public Segment GetSegmentAtPosition(DocumentEditPosition position)
		{
			// if it's in source, we return the source; if it's in target, we return the target. We do not modify the result.
			if (position.where == 1)
				return accessor.GetSource(position.row);
			else
				return accessor.GetTarget(position.row);
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public DocumentEditPosition SelectionEndPosition
		{
			get
			{
				if (DocumentControl == null)
					return null;
				DocumentEditPosition endPosition = DocumentControl.EditPosition;
				// Moves the row past the selected rows and to character 0 of that row, so
				// find/replace stays inside the selection.
				endPosition.row += DocumentControl.GetSelectedRowIndexes().Length;
				endPosition.charPos = 0;
				return endPosition;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public void ShowMatch(DocumentEditPosition position, string text)
		{
			if (documentControl != null)
				DocumentControl.ShowMatch(position, text);
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public void StartSearch(bool replaceAll, bool markAll)
		{
            if (replaceAll || markAll)
            {
                ClearFindReplaceWarnings();
            }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public void EndOfFindReplaceOperation()
		{
		}
#endif

		#endregion

		#region new filtering and resorting

		//this call updates the display name if necessary.
#if TRANSLATIONDOCUMENT_REPEATS
		internal void updateDisplayName()
		{
			FireDisplayNameChanged();
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Apply a new filtering on this document's one and only CollectionAccessor
		/// </summary>
		/// <param name="dfo"></param>
		/// <returns>the index in the collection of the row which is currently top displayed</returns>
		internal int newFilter(DocumentFilteringOptions dfo, int currentRowOriginalIX)
		{
			// Edits are saved before filtering, so rows hidden by the filter are not left unsaved.
			SaveDocument(false);
			int res;
			if (dfo.IsNoFiltering())
				res = Accessor.DropFilter(currentRowOriginalIX);
			else
				res = Accessor.Filter((IFilterPredicate)new FilterPredicate(dfo), currentRowOriginalIX, dfo.Clone());
			updateDisplayName();
			return res;
		}
#endif

		/// <summary>
		/// Helper method which does the proper comparisons between entries in the translation document
		/// </summary>
		/// <param name="source1"></param>
		/// <param name="target1"></param>
		/// <param name="source2"></param>
		/// <param name="target2"></param>
		/// <param name="status1"></param>
		/// <param name="status2"></param>
		/// <param name="sortingOptions"></param>
		/// <returns></returns>
		public static int SortingCompare(Segment source1, Segment target1, Segment source2, Segment target2, TranslationSegmentStatus status1, TranslationSegmentStatus status2, DocumentSortingOptions sortingOptions)
		{
			switch (sortingOptions)
			{
				case DocumentSortingOptions.NoSorting:
					throw new InvalidOperationException("SortingCompare called for NoSorting mode");
				case DocumentSortingOptions.AlphabeticBySource_Descending:
					// Descending orders swap the operands. Ties on length, match rate or
					// repetition fall back to source text, except that target-length descending
					// also breaks ties on source text.
					return source2.Text.CompareTo(source1.Text);
				case DocumentSortingOptions.AlphabeticByTarget_Descending:
					return target2.Text.CompareTo(target1.Text);								
				case DocumentSortingOptions.SourceTextLength_Descending:
					int diff = source2.Text.Length.CompareTo(source1.Text.Length);
					if (diff == 0)
						return source2.Text.CompareTo(source1.Text);
					else
						return diff;
				case DocumentSortingOptions.TargetTextLength_Descending:
					diff = target2.Text.Length.CompareTo(target1.Text.Length);
					if (diff == 0)
						return source2.Text.CompareTo(source1.Text);
					else
						return diff;								
				case DocumentSortingOptions.MatchRate_Descending:
					diff = status2.CompareMatchrateTo(status1);
					if (diff == 0)
						return source2.Text.CompareTo(source1.Text);
					else
						return diff;								
				case DocumentSortingOptions.Frequency_Descending:
					// A segment that is not marked as a repetition counts as occurring once.
					int rep1 = 1, rep2 = 1;
					if (status1.Repetition)
						rep1 = status1.RepetitionInfo.Count;
					if (status2.Repetition)
						rep2 = status2.RepetitionInfo.Count;
					diff = rep2.CompareTo(rep1);
					if (diff == 0)
						return source2.Text.CompareTo(source1.Text);
					else
						return diff;								
				case DocumentSortingOptions.AlphabeticBySource_Ascending:
					return source1.Text.CompareTo(source2.Text);
				case DocumentSortingOptions.AlphabeticByTarget_Ascending:
					return target1.Text.CompareTo(target2.Text);
				case DocumentSortingOptions.SourceTextLength_Ascending:
					diff = source1.Text.Length.CompareTo(source2.Text.Length);
					if (diff == 0)
						return source1.Text.CompareTo(source2.Text);
					else
						return diff;
				case DocumentSortingOptions.TargetTextLength_Ascending:
					diff = target1.Text.Length.CompareTo(target2.Text.Length);
					if (diff == 0)
						return source1.Text.CompareTo(source2.Text);
					else
						return diff;								
				case DocumentSortingOptions.MatchRate_Ascending:
					diff = status1.CompareMatchrateTo(status2);
					if (diff == 0)
						return source1.Text.CompareTo(source2.Text);
					else
						return diff;								
				case DocumentSortingOptions.Frequency_Ascending:
					rep1 = 1; rep2 = 1;
					if (status1.Repetition)
						rep1 = status1.RepetitionInfo.Count;
					if (status2.Repetition)
						rep2 = status2.RepetitionInfo.Count;
					diff = rep1.CompareTo(rep2);
					if (diff == 0)
						return source1.Text.CompareTo(source2.Text);
					else
						return diff;								
				default:
					return 0;
			}
		}

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// ISortPredicate implementation for TranslationDocument
		/// </summary>
		internal class DocSortPredicate : ISortPredicate
		{
			public DocumentSortingOptions SortingOptions;

			public DocSortPredicate(DocumentSortingOptions sortingOptions)
			{
				this.SortingOptions = sortingOptions;
			}

			#region ISortPredicate Members

			public int Compare(TranslationRowData rX, TranslationRowData rY)
			{
				//we need the ascending regardless of the SortingOption
				return -TranslationDocument.SortingCompare(
					rX.SourceSegment, rX.TargetSegment, 
					rY.SourceSegment, rY.TargetSegment, 
					rX.Status, rY.Status, this.SortingOptions);
			}

			#endregion
		}
#endif

		/// <summary>
		/// True if document has already been checked for repetitions for sorting by repetition
		/// </summary>
		internal bool RepdetectInfoForDynamicSortPresent = false;

		public RepDetectDelegate RepDetectMe;

		private void detectRepsForSorting()
		{
			if (!this.RepdetectInfoForDynamicSortPresent)
				RepDetectMe(this);
			this.RepdetectInfoForDynamicSortPresent = true;
		}

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Use this to re-sort a collection. Use this after the user changes the sorting of documents.
		/// </summary>
		/// <param name="sortingOptions"></param>
		/// <returns></returns>
		internal int reSort(DocumentSortingOptions sortingOptions, int currentRowOriginalIX)
		{
			using (CursorChanger cc = new CursorChanger(Cursors.WaitCursor))
			{
				int ix;
				SaveDocument(false);
				if (sortingOptions == DocumentSortingOptions.NoSorting)
					ix = Accessor.UnSort(currentRowOriginalIX);
				else
				{
					// Repetition sorting needs repetition info. It is detected once per document
					// and requires RepDetectMe to be set.
					if (sortingOptions == DocumentSortingOptions.RepetitionCountAscending || sortingOptions == DocumentSortingOptions.RepetitionCountDescending)
						detectRepsForSorting();
					ix = Accessor.Sort((ISortPredicate)new DocSortPredicate(sortingOptions), currentRowOriginalIX);
				}
				updateDisplayName();
				return ix;
			}
		}
#endif

		#endregion

		public MemoryStream SerializeDataToMemory()
		{
			data.PrepareSerializationIntoStream();			

            if (data.ResxFilterConfig != null)
            {
                // Rewraps the ResX configuration in the nested serializable subtype before
                // serialization.
                data.ResxFilterConfig = new ResXFilterConfiguration(data.ResxFilterConfig);
            }

            // Serialized as the nested subtype, which must keep the old serialization shape.
            TranslationDocument.TranslationDocData dataForRemote = new TranslationDocData(data);	            
            return SerializationHelper.SerializeToMemory(dataForRemote);
		}

		public void DeserializeDataFromMemory(MemoryStream ms)
		{
			Data = (RentaZo.Translation.TranslationDocument.TranslationDocData)SerializationHelper.DeserializeFromMemory(ms);			
			data.OnDeserialized();
		}

#if TRANSLATIONDOCUMENT_REPEATS
		public bool SourceSegmentMatchById(TranslationDocument td)
		{
			if (accessor.IsFilteredSorted || td.Accessor.IsFilteredSorted)
				throw new InvalidOperationException("Cannot use SourceSegmentMatchById when document's accessor is filtered or sorted");
			if (accessor.RowCount != td.Accessor.RowCount)
				throw new InvalidOperationException("Cannot use SourceSegmentMatchById if segment number is different");

			for (int i = 0; i < accessor.RowCount; i++)
			{
				if (accessor.GetSourceId(i) != td.Accessor.GetSourceId(i))
					return false;
			}
			return true;
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Copies target and status from the other document for every row whose source id appears
		/// there, then refreshes that row's QA info. Rows with no matching id are left as they are.
		/// Returns how many rows were updated. Both accessors must be unfiltered and unsorted,
		/// because positions are read as raw row indexes.
		/// </summary>
		public int UpdateBySourceGuid(TranslationDocument td, RentaZoVersion creatorToolVersion)
		{
			if (accessor.IsFilteredSorted || td.Accessor.IsFilteredSorted)
				throw new InvalidOperationException("Cannot use UpdateBySourceGuid when document's accessor is filtered or sorted");

			int updatedCount = 0;
			// Starts at -1 so that the first increment lands on row 0 of the other document.
			int otherIndex = -1;
			for (int i = 0; i < accessor.RowCount; i++)
			{
				Guid sourceId = accessor.GetSourceId(i);
				// continue searching in the other document right after the last match
				for (int j = 0; j < td.Accessor.RowCount; j++)
				{
					// Wraps around the other document's rows, so each search starts right after
					// the previous match. When both documents keep the same order, every lookup
					// succeeds on the first try; in the worst case one source row costs a full
					// pass over the other document. If the other document has no rows, the modulo
					// divides by zero, but that line only runs when the inner loop's bound is
					// above zero.
					otherIndex = (otherIndex + 1) % td.Accessor.RowCount;
					if (td.Accessor.GetSourceId(otherIndex) == sourceId)
					{
						accessor.SetTarget(i, td.Accessor.GetTarget(otherIndex));
						accessor.SetStatus(i, td.Accessor.GetStatus(otherIndex));
						RefreshErrorsForRowFast(i, false, false);
						updatedCount++;
						break;
					}
				}
			}
			return updatedCount;
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public bool SourceSegmentMatchByContent(TranslationDocument td)
		{
			if (accessor.IsFilteredSorted || td.Accessor.IsFilteredSorted)
				throw new InvalidOperationException("Cannot use SourceSegmentMatchByContent when document's accessor is filtered or sorted");
			if (accessor.RowCount != td.Accessor.RowCount)
				throw new InvalidOperationException("Cannot use SourceSegmentMatchByContent if segment number is different");

			for (int i = 0; i < accessor.RowCount; i++)
			{
				if (!Segment.EqualWithOptions(accessor.GetSource(i), td.Accessor.GetSource(i), true, true, true, true))
					return false;
			}
			return true;
		}
#endif

		public void UpdateBySourceContent(TranslationDocument td)
		{
			if (accessor.IsFilteredSorted || td.DataAccessor.IsFilteredSorted)
				throw new InvalidOperationException("Cannot use UpdateBySourceContent when document's accessor is filtered or sorted");
			if (accessor.RowCount != td.DataAccessor.RowCount)
				throw new InvalidOperationException("Cannot update document by source content if the number of segments don't match");

			ClearFindReplaceWarnings();
			for (int i = 0; i < accessor.RowCount; i++)
			{
				Segment ownTarget = accessor.GetTarget(i);
				Segment otherTarget = td.DataAccessor.GetTarget(i);
				if (!Segment.EqualWithOptions(ownTarget, otherTarget, true, true, true, true))
				{
					// Keeps this row's following-object flag, because the incoming target comes
					// from another document.
					otherTarget.HasFollowingObject = ownTarget.HasFollowingObject;
					accessor.SetTarget(i, otherTarget);
					accessor.SetTranslationStateNotConfirmed(i, TranslationState.Edited);
					// Flags each changed target with a find/replace warning, so updated rows can
					// be found later. Previous marks are cleared beforehand.
					SegmentInfo mark = new SegmentInfo { GeneratorId = 4, Code = 6, ProblemName = "FindReplace.SegmentUpdatedText", Ignore = false, SegmentId = accessor.GetSourceId(i), TranslationDocId = this.DocumentGuid };
					accessor.AddFindReplaceMark(i, mark);
				}
			}
		}

		
		[Serializable]
		public class TranslationDocData : RentaZo.Translation.TranslationDocData  // Note: must hold onto old serialization version!
		{
			public TranslationDocData(RentaZo.Translation.TranslationDocData translationDocData)
			{
				target = translationDocData._target;
				source = translationDocData._source;
				translationStatusCollection = translationDocData._translationStatusCollection;
				repetitionInsideDoc = translationDocData.repetitionInsideDoc;
				originalDocPath = translationDocData.originalDocPath;
                filterConfiguration = translationDocData.XmlFilterConfig;
                commonConfiguration = translationDocData.commonConfiguration;
				resxConfiguration = translationDocData.ResxFilterConfig;
                StringIDContext = translationDocData.StringIDContext;
				viewInfo = translationDocData.viewInfo;

				NoSplitJoin = translationDocData.NoSplitJoin;

                LastModifiedInServerDB = translationDocData.LastModifiedInServerDB;
				LastImportedTime = translationDocData.LastImportedTime;

				ErrorTrace = translationDocData.ErrorTrace;
			}			
		}				

		[Serializable]
		private class ResXFilterConfiguration : RentaZo.Translation.ResXFilterConfiguration
		{
			public ResXFilterConfiguration(RentaZo.Translation.ResXFilterConfiguration orig)
			{
				// A null original leaves every field at its default.
				if (orig == null)
					return;
				diffResxContent = orig.diffResxContent;
				editableFields = orig.editableFields;
				fullResxContent = orig.fullResxContent;
				incrementalExport = orig.incrementalExport;
				isCompressed = orig.isCompressed;
			}
		}

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Marks the whole document for saving
		/// </summary>
		public void SetFullSaveNeeded()
		{
			data.fullSaveNeeded = true;
		}
#endif

		#region Undo/Redo setup and maintenance
#if TRANSLATIONDOCUMENT_REPEATS
		public void OpenFullUndoCopy()
		{
			accessor.OpenFullCopy();
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public void CloseFullUndoCopyIfOpen(string undoRedoMessage)
		{
			if (accessor.HasFullUndoCopy)
				accessor.CloseFullCopy(undoRedoMessage);
		}
#endif

		#endregion

		#region Synchronizing modification transactions across events

		/// <summary>
		/// Starts modification of the document.
		/// Use the accessor to first create full copy with all changes since the last save; if there's a filter on, the undoable stuff will be 
		/// filter aware. Also, this way the undoable elements will be saved to the translation database only in the end, after the whole transaction
		/// is done.
		/// </summary>
		public bool InsideModifTransaction
		{
			get { return data.InsideModifTransaction; }
			// Every set to true enters the per-document critical section, and every set to false
			// leaves it. Sets must therefore stay paired, whatever the flag's value was before.
			set
			{

					if (value)
					{
						DocumentLockTable.EnterCriticalSection(this.DocumentGuid);
                        data.InsideModifTransaction = true;
					}
					else
					{
						DocumentLockTable.LeaveCriticalSection(this.DocumentGuid);
						if (data.InsideModifTransaction)
						{
							data.InsideModifTransaction = false;
						}
					}
			}
		}

        // called from TranslationDocClosers
        internal void clearModifTransactionFlag()
        {
            // Clears the flag without leaving the critical section, unlike the property setter.
            this.data.InsideModifTransaction = false;
        }
		#endregion

		#region IDocument Members

#if TRANSLATIONDOCUMENT_REPEATS
		public override bool OnNewDocument(string name)
		{
			base.Name = name;
			return true;
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public override string GetTargetLanguageCode()
		{
			return TargetLangCode;
		}
#endif

		public void SetKeyDataForDocument(Guid documentGuid, string targetLangCode)
		{
			TargetLangCode = targetLangCode;
			DocumentGuid = documentGuid;
		}

		private void assertKeyDataIsSet()
		{
			if (string.IsNullOrEmpty(this.Name))
				throw new Exception("Name is not set.");
			if (string.IsNullOrEmpty(TargetLangCode))
				throw new Exception("TargetLangCode is not set.");
			if (DocumentGuid == Guid.Empty)
				throw new Exception("DocumentGuid is not set.");
		}

#if TRANSLATIONDOCUMENT_REPEATS
		public override bool OnSaveDocument(string filePath)
		{
			// Each of these early exits reports success without writing anything: an open
			// transaction, a save already in progress (re-entrancy from control events), or source
			// editing still active.
			if (data.InsideModifTransaction)
				return true;
			if (this.isSaving)
				return true;
			if (this.DocumentControl != null && this.DocumentControl.EditSourceMode)
				return true;

			assertKeyDataIsSet();
			this.isSaving = true;
			try
			{
				if (this.DocumentControl != null && !this.DocumentControl.IsDisposed)
					this.DocumentControl.FlushAllEditedData();
				try
				{
					// The first save fixes FullPath. Any later save to a different path is
					// refused, because the rows are stored under this document's directory.
					if (this.FullPath == null)
					{
						this.FullPath = filePath;
					}
					else if (this.FullPath != filePath)
					{
						throw new Exception("Path argument for saving is different from remembered FullPath");
					}
					using (CursorChanger cc = new CursorChanger(Cursors.WaitCursor))
					{
                    
						if (data.fullSaveNeeded || (data.commonConfiguration != null && data.commonConfiguration.NeedsFullSave))
						{
							string docFullPath = Path.GetDirectoryName(filePath);
							// Writes only when the project database open in this directory is the
							// current connection. Otherwise the save is skipped silently but still
							// counts as success.
							if (Translation2SQLCeSerialiser.IsThisTheOpenConnection(docFullPath))
							{
								SaveResult sr = Translation2SQLCeSerialiser.Save(ref data, docFullPath, name);
								processSaveResult(sr);
							}
						}
						else
						{
							string docDirectory = Path.GetDirectoryName(filePath);
							if (Translation2SQLCeSerialiser.IsThisTheOpenConnection(docDirectory))
							{
								this.SaveDocument(false);
							}
						}

						if (accessor != null)
							accessor.ClearDirtyBounds();

					}

				}
				catch (Exception ex)
				{
					string im = (string)RentaZoResourceManager.Instance.GetString("Translation.TranslationDocument.OnSaveDocument");
					RentazoAppException maex = new RentazoAppException(im, ex);
					ExceptionHandler.Instance.Process(maex);
					return false;
				}
			}
			finally
			{
				// Cleared in finally, so a failed save cannot leave the document stuck in "saving"
				// and ignoring later saves.
				isSaving = false;
			}
			return true;
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        void processSaveResult(SaveResult sr)
        {
			// When the function dumper holds an error, its list is shown and processing goes on. A
			// health-check error stops the rest, including the saved event and the preview
			// refresh.
			if (FunctionDumper.HasError)
			{
				FunctionDumper.ShowFuncList();
			} else
			if (sr.HealthCheckError)
				return;

			if (OnDocumentSaved != null)
				OnDocumentSaved();
            if (GlobalServiceManager.Instance.BaseServices.Application.CurrentProject != null)
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshGCategories.ProjectProperties, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid);
			if (this.DocumentControl != null)
            {
				if (sr.RefreshTranslationGrid)
					this.DocumentControl.ForceUpdateView();
				// A save covering rows 0..FullRowCount-1 refreshes the whole preview. Any other
				// range refreshes only that many rows, for example rows 4..9 give a count of 6.
				if (sr.firstModifiedRow == 0 && sr.lastModifiedRow == this._data.FullRowCount - 1)
					try
					{
						// Marshalled to the UI thread. Failures such as a disposed control are
						// swallowed, so that a preview refresh cannot fail the save.
						this.DocumentControl.BeginInvoke(this.fillPreviewSegmentsDelegate);
					}
					catch { }
				else
					try
					{
						this.DocumentControl.BeginInvoke(this.fillPreviewSegmentRangeDelegate, new object[] { sr.firstModifiedRow, sr.lastModifiedRow - sr.firstModifiedRow + 1 });
					}
					catch { }
            }
			if (sr.DocumentServerReport != null)
			{
				if (sr.DocumentServerReport.updateResult == DocUpdateResult.Failed)
				{
					MessageBoxEx.ShowInvoke(parentForm, RentaZoResourceManager.Instance.GetString("Translation2SQL.OnlineServer.Error"), AppDefines.AppName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				if (sr.DocumentServerReport.updateResult == DocUpdateResult.DocumentRemovedOnServer)
				{
					MessageBoxEx.ShowInvoke(parentForm, RentaZoResourceManager.Instance.GetString("Translation2SQL.OnlineServer.DocumentRemovedOnServer"), AppDefines.AppName,
						 MessageBoxButtons.OK, MessageBoxIcon.Error);
					// close  document
					if (DocumentControl != null)
						DocumentControl.EmergencyClose = true;
					// The handler must be attached: raising with no subscriber throws. The
					// argument true asks for the document to be closed.
					ProjectUpdateRequested(this, true);
				}
				if (sr.DocumentServerReport.updateResult == DocUpdateResult.DocumentAssignmentRoleChanged)
				{
					MessageBoxEx.ShowInvoke(parentForm, RentaZoResourceManager.Instance.GetString("Translation2SQL.OnlineServer.DocumentAssignmentRoleIsChangedOnServer"), AppDefines.AppName,
						 MessageBoxButtons.OK, MessageBoxIcon.Error);
					ProjectUpdateRequested(this, true);					
				}
				if (sr.DocumentServerReport.updateResult == DocUpdateResult.CannotAcceptEntries)
				{
					string msg = null;
					if (sr.DocumentServerReport.numOfCommitedSegments == 0)
						msg = RentaZoResourceManager.Instance.GetString("Translation2SQL.OnlineServer.AllChangesRejected");
					else
						msg = RentaZoResourceManager.Instance.GetString("Translation2SQL.OnlineServer.SomeChangesRejected");
					MessageBoxEx.ShowInvoke(parentForm, msg, AppDefines.AppName,
						 MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
        }
#endif
		#region Open document - initializing todd from saved file

#if TRANSLATIONDOCUMENT_REPEATS
		public override void OnOpenDocument(object openParam)
		{
			if (openParam == null)
			{
				throw new ArgumentNullException();
			}			
			TranslationDocumentOpenParam tdop = openParam as TranslationDocumentOpenParam;
			if (tdop == null)
			{
				throw new ArgumentException("TranslationDocument.OnOpenDocument expects TranslationDocumentOpenParam");
			}

			string realName = tdop.FilePath;

			string ext = Path.GetExtension(realName);
			name = Path.GetFileNameWithoutExtension(realName);
			// The file name is expected to look like name.lang.ext. The inner extension, without
			// its dot, is the target language code. Example: "doc.de.ext" gives tlc "de", name
			// "doc", and FullPath drops the language part. With no inner extension, Substring(1)
			// throws.
			string tlc = Path.GetExtension(name).Substring(1);
			name = Path.GetFileNameWithoutExtension(name);
			string directory = Path.GetDirectoryName(realName);
			FullPath = directory + @"\" + name + ext;

			if (tdop.DocumentInfo.DocumentGuid == Guid.Empty)
				throw new Exception("Valid GUID is expected.");

			Data = Translation2SQLCeSerialiser.Load(directory, tdop.DocumentInfo.DocumentGuid, name, tlc);

			// Checked after loading, so a database row that belongs to another document is
			// rejected before anything else is built on it.
			if (this.DocumentGuid != tdop.DocumentInfo.DocumentGuid)
				throw new InvalidOperationException("Document GUID from info doesn't match serialized value from DB");
			
			data.FillSegmentGuidsIfNeeded();
			data.AddHealthCheckInfoOnOpen();
			// The repetition table is rebuilt only when the loaded data has none.
			if (RepetitionInsideDoc == null)
				this.CreateHashesAndHashtableOnImport();

			corpusLookupProvider = tdop.CorpusLookupProvider;
		}
#endif
		public void SetDocStatusInfoForRows()
		{
			data.FillDocStatusInfo();
		}

		#endregion

		#region Closing document

		/// <summary>
		/// Used at project closing
		/// </summary>
		public void OnCloseInProject()
		{
			// have to kill off document data
			if (data != null) 
			{
				data.DocumentStatusChange -= new TranslationDocData.OnDocumentStatusChange(data_DocumentStatusChange);
			}
			this.accessor = null;
			this.data = null;
		}
#if TRANSLATIONDOCUMENT_REPEATS
		public override void OnCloseDocument()
		{
            // The catch returns early, and errors are reported only when the close is not an
            // emergency close.
            try
            {
                //we need this for reloading
                if (accessor.IsFilteredSorted)
                    accessor.DropFilter(-1);
                if (accessor.MaintainUndoRedo)
                    accessor.MaintainUndoRedo = false;
            }
            catch (Exception ex)
            {
                // During an emergency close, for example after the server removed the document,
                // errors while closing are not reported.
                if (this.DocumentControl == null || !this.DocumentControl.EmergencyClose)
                {
                    ExceptionHandler.Instance.Process(ex);
                }
                return;
            }
        }
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public override void OnCleanup(string workingDirectory)
		{
			TranslationDocument.CleanUp(workingDirectory, this.name, data.TargetLangCode, false);
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public void OnCleanup(string workingDirectory, bool hasDuplicateInOtherLanguages)
		{
			CleanUp(workingDirectory, this.name, data.TargetLangCode, hasDuplicateInOtherLanguages);
		}
#endif
#if TRANSLATIONDOCUMENT_REPEATS
		public static void CleanUp(string workingDirectory, string name, string targetLangIsoCode, bool hasDuplicateInOtherLanguages)
		{
			try
			{
				if (!hasDuplicateInOtherLanguages)
				{
					string localStorageFile = workingDirectory + @"\" + name;
					// Deletes every file in the working directory whose name without its extension
					// equals the document name, plus the matching .preview folder. This is skipped
					// when another language still uses the same files.
					foreach (string file in Directory.GetFiles(workingDirectory))
					{
						if (Path.GetFileNameWithoutExtension(file) == name)
						{
							// The attributes are reset first, because File.Delete throws on
							// read-only files.
							File.SetAttributes(file, FileAttributes.Normal);
							File.Delete(file);
						}
					}
					localStorageFile += ".preview";
					if (Directory.Exists(localStorageFile))
						Directory.Delete(localStorageFile, true);
				}
				if (Translation2SQLCeSerialiser.IsThisTheOpenConnection(workingDirectory))
				{
					Translation2SQLCeSerialiser.RemoveDocument(workingDirectory, name, targetLangIsoCode);
				}
			}
			catch (Exception ex)
			{
				string im = (string)RentaZoResourceManager.Instance.GetString("Translation.TranslationDocument.OnCleanup");
				RentazoAppException maex = new RentazoAppException(im, ex);
				ExceptionHandler.Instance.Process(maex);
			}
		}
#endif

		#endregion

		#endregion
		public void AddHealthCheckInfoOnImport()
		{
			data.AddHealthCheckInfoOnImport();		
		}

		#region Splitting and joining

        public virtual void BeforeImportFinished()
        {
            data.InitializeFromSourceAfterImport();
        }

		/// <summary>
		/// Only need to call this if the reimported doc is not sent to the remote server
		/// </summary>
		public virtual void AfterImportFinished()
		{
            data.NormalizeAfterImport();

            // A target that holds only a single tag, next to a source that holds only tags, is
            // replaced by a copy of the source, so the tag set matches.
            for (int i = 0; i < data._source.Count; i++)
            {
                if (data._source[i].ContainsOnlyTags() && data._target[i].ContainsOnlyTags())
                {
                    if (data._target[i].Tags.Count == 1)
                        data._target[i] = data._source[i].Clone();
                }
            }

            // The accessor is rebuilt after normalization, because the collections it pointed to
            // may have been replaced.
            data.EnforceInvariantsAfterImport();
			CreateHashesAndHashtableOnImport();
			accessor = data.GetAccessor();
            UpdateStatusPercent();
		}		

		/// <summary>
		/// This ensures that the accessor points to the current source/target/status collection
		/// </summary>
		public void ResetAccessor()
		{
			accessor = data.GetAccessor();
		}

		public void PostProcessAfterBilingualImport(RentaZoVersion creatorToolVersion, bool isXliff)
		{
			data.CreatorVersion = creatorToolVersion;
			data.PerformDataMigration();
			if (isXliff)
				data.NormalizeAfterImport();
			data.AddHealthCheckInfoOnImport();
			data.FixFilteredPropertyForIAtts();
			UpdateStatusPercent();
		}

		public void ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType addrType)
		{
			data.ConvertTextHolderAddressing(addrType);
		}

		public void CreateHashesAndHashtableOnImport()
		{
			CreateHashesAndHashtableOnImport(false);
		}

		public void CreateHashesAndHashtableOnImport(bool useExistingSegmentHash)
		{
			// Rebuilt from scratch, so stale indexes from an earlier import cannot remain. When
			// useExistingSegmentHash is true, the stored hashes are reused instead of being
			// recomputed.
			RepetitionInsideDoc = new SegmentHashTable();
			for (int i = 0; i < data.FullRowCount; i++)
			{
				if (!useExistingSegmentHash)
					data.SetSourceHash(i, true, true);
				RepetitionInsideDoc.AddNewIndex(data.GetSourceHash(i), i);
			}
		}

		#endregion                

		#region AutoSuggests and AutoPropagations

#if TRANSLATIONDOCUMENT_REPEATS
		public bool AutoPropagate(int[] index, bool isInvokedFromBgThread)
		{
            if (!UserApplicationData.Instance.AutoPropagationAllow)
                return false;

            int[] temp = new int[0];
			if (documentControl != null)
				temp = this.DocumentControl.GetSelectedRowIndexes();

			bool retVal = false;
			MessageChanger mc = null;
			// In the foreground, the propagate message changer blocks a second edit transaction on
			// the same database connection until propagation has finished.
			if (!isInvokedFromBgThread && documentControl != null)
			{
				//We are currently in a edit transaction with mc locked. Block another edit transaction on the same CE connection!!
				mc = this.DocumentControl.GetMessageChangerPropagate();
			}
			try
			{
				//perform propagation
				retVal = AutoPropagateController.ExecuteAutoPropagate(this, index, temp);

			}
			finally
			{
				if (mc != null)
					mc.Dispose();
			}
			return retVal;
		}
#endif

		#endregion

		#region Quality Assurance
#if TRANSLATIONDOCUMENT_REPEATS
		public void RefreshAllErrorsFast(bool onlyErrors)
		{
			for (int i = 0; i != accessor.RowCount; i++)
				RefreshErrorsForRowFast(i, false, onlyErrors);
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public void RefreshErrorsForRowFast(int gridRowNum, bool workFromView, bool onlyErrors)
		{
			TranslationRowData rd;
			// With workFromView, the segments are read from the grid's unflushed edit state rather
			// than from the stored row.
			if (!workFromView)
			{
				rd = accessor.GetRow(gridRowNum);
			}
			else
			{
				rd = new TranslationRowData();
				rd.SourceSegment = this.DocumentControl.getSourceFromView(gridRowNum);
				rd.TargetSegment = this.DocumentControl.getTargetFromView(gridRowNum);
				rd.Status = accessor.GetStatus(gridRowNum);
			}
			QAEnvironment environment = new QAEnvironment(TranslationEnv.LanguagePair, this.FilterConfigUsedDuringImport, this.TranslationEnv.QAConfigurationManager.Config, this.CpDetector, this.TranslationEnv.NonTranslatableManager, this.TranslationEnv.VeldeViklationManager);
			SegmentInfoService.Instance.HandleTranslationSegmentChanged(
				rd.SourceSegment, rd.TargetSegment, rd.Status,
				this.name, this.DocumentGuid,
				environment, true, onlyErrors);
			accessor.SetErrors(gridRowNum, rd.Status.Errors);
			accessor.SetWarnings(gridRowNum, rd.Status.Warnings);
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// This method does re-evaluation of error information related to a row in the case of updating one row of the view.
		/// It triggers checking only if translation state is "<NoTranslation> or "Translated".
		/// </summary>
		/// <param name="gridRowNum"></param>
		public void RefreshErrorsForRow(int gridRowNum)
		{
			TranslationRowData rd = accessor.GetRow(gridRowNum);
			QAEnvironment environment = new QAEnvironment(TranslationEnv.LanguagePair, this.FilterConfigUsedDuringImport, this.TranslationEnv.QAConfigurationManager.Config, this.CpDetector, this.TranslationEnv.NonTranslatableManager, this.TranslationEnv.VeldeViklationManager);
			SegmentInfoService.Instance.HandleTranslationSegmentChanged(rd.SourceSegment, rd.TargetSegment, rd.Status,
				this.name, this.DocumentGuid,
				environment, false, false);
			accessor.SetErrors(gridRowNum, rd.Status.Errors);
			accessor.SetWarnings(gridRowNum, rd.Status.Warnings);
		}
#endif
		#endregion

		public void SetInProgressWorkflowStatus()
		{
		}
		
		public void UpdateLockedSegmentCount()
		{
			raiseLockedSegmentCountChanged();
		}	

		private void raiseLockedSegmentCountChanged()
		{
			int newLockedSegments = data.SegsLocked;

            if (LockedSegmentCountChanged != null)
				LockedSegmentCountChanged(newLockedSegments);
		}

		public void UpdateStatusPercent()
		{
			raiseStatusPercentChanged();
		}
		
		private void raiseStatusPercentChanged()
		{
			int completedSegments = data.SegsConfirmed + data.SegsProofread;
			int proofreadSegments = data.SegsProofread;
			int allSegments = data.FullRowCount;
			
			// An empty document counts as 100% complete. Example: 30 confirmed plus 10 proofread
			// out of 80 gives 50%, with 12.5% proofread.
			double percent = (allSegments == 0) ? 100 : ((double)completedSegments/(double)allSegments)*100;
			double proofPercent = (allSegments == 0) ? 100 : ((double)proofreadSegments/(double)allSegments)*100;

            if (StatusPercentChanged != null)
            {
                StatusPercentChanged(percent, proofPercent, allSegments, completedSegments, proofreadSegments, data.SegsLocked, data.LastModifiedInLocalDB);
            }
		}

		public void UpdateDocumentStatus()
		{
			raiseDocumentStatusChanged();
		}
		
		private void raiseDocumentStatusChanged()
		{
			int completedSegments = data.SegsConfirmed + data.SegsProofread;
			int proofreadSegments = data.SegsProofread;
			int allSegments = data.FullRowCount;

			double percent = (allSegments == 0) ? 100 : ((double)completedSegments/(double)allSegments)*100;
			double proofPercent = (allSegments == 0) ? 100 : ((double)proofreadSegments/(double)allSegments)*100;

			// The older status byte (RentaZo.Common.DocumentStatus names only Clean) holds the document work states of
			// Bridarix's CrossMachineSync.DocumentStatus (in progress, translated, proofread), as DocumentStatusToString reads them.
			DocumentStatus newDocStatus;

			// Proofread takes priority over confirmed, since proofread segments also count toward
			// completion.
			if (proofPercent == 100)
				newDocStatus = (DocumentStatus)Bridarix.Utils.CrossMachineSync.DocumentStatus.ProofreadingFinished;
			else if (percent == 100)
				newDocStatus = (DocumentStatus)Bridarix.Utils.CrossMachineSync.DocumentStatus.TranslationFinished;
			else
				newDocStatus = (DocumentStatus)Bridarix.Utils.CrossMachineSync.DocumentStatus.TranslationInProgress;

			DocumentStatus oldDocStatus = data.DocumentStatus;
			data.DocumentStatus = newDocStatus;

			if (DocumentStatusChanged != null)
			{
				DocumentStatusChanged(newDocStatus, oldDocStatus);
			}
		}

		private void data_DocumentStatusChange(DocumentStatus status, DocumentStatus oldValue)
		{
			ChangeDocumentStatus(status, oldValue);
		}

		internal void ChangeDocumentStatus(DocumentStatus docStatus, DocumentStatus oldValue)
		{
			if (DocumentStatusChanged != null)
			{
				DocumentStatusChanged(docStatus, oldValue);
			}
		}

		private void docStatusInfo_DocumentStatusInfoChanged(object sender, EventArgs e)
		{
			if (DocumentControl != null)
				this.DocumentControl.UpdateView();
		}

		#region Copy source to target
#if TRANSLATIONDOCUMENT_REPEATS
		internal void CopySourceToTarget(int index)
		{			
			// this should be done from the translation control, because we need to check for current selection, selections, etc.
			// we access elements directly here without calling for a row, for performance reasons.
			Segment source = accessor.GetSource(index);
			accessor.SetTarget(index, source);
			accessor.SetTranslationStateNotConfirmed(index, TranslationState.Translated);
			RefreshErrorsForRowFast(index, false, false);
            if (documentControl != null)
            {
                this.DocumentControl.UpdateView();
            }
			SaveDocument(true);
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		internal void CopySourceToTarget(int start, int length)
		{			
			// this should be done from the translation control, because we need to check for current selection, selections, etc.
			// we access elements directly here without calling for a row, for performance reasons.
			for (int index = start; index != start+length ; index++)
			{
				Segment source = accessor.GetSource(index);
				accessor.SetTarget(index, source);
				accessor.SetTranslationStateNotConfirmed(index, TranslationState.Translated);
				RefreshErrorsForRowFast(index, false, false);
			}
			if (documentControl != null)
			{
				this.DocumentControl.UpdateView();
			}
			SaveDocument(true);
		}
#endif
		#endregion

		#region Removing tags from seleted target segments

#if TRANSLATIONDOCUMENT_REPEATS
		internal void RemoveAllTags(int start, int length)
		{
			for (int index = start; index != start + length; index++)
			{
				Segment target = accessor.GetTarget(index);
				target.ResetTags();
				accessor.SetTarget(index, target);
				accessor.SetTranslationStateNotConfirmed(index, TranslationState.Translated);
				RefreshErrorsForRowFast(index, false, false);
			}
			if (documentControl != null)
			{
				this.DocumentControl.UpdateView();
			}
			SaveDocument(true);
		}
#endif

		#endregion

#if TRANSLATIONDOCUMENT_REPEATS
		/// <summary>
		/// Confirms segment with given index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns>true if call succeded.</returns>
		public bool ConfirmEntry(int index, bool execAutoPropagate, bool clearDocumentSyncWarnings)
		{
			// The user's role at the time of confirmation decides whether the row is confirmed as
			// proofread.
			accessor.SetTranslationStateConfirmed(index, DocumentStatusInfo.UserIsProofreader ? true : false,
				DocumentStatusInfo.UserRole, DocumentStatusInfo.UserName, false, clearDocumentSyncWarnings);

			bool hasAutoPropagated = false;
			if (execAutoPropagate)
			{
				hasAutoPropagated = AutoPropagate(new int[] { index }, false);
			}
			return hasAutoPropagated;
		}
#endif

		/// <summary>
		/// I need the isSaving flag to prevent the multiple firing of source control events
		/// </summary>
		private bool isSaving = false;

#if TRANSLATIONDOCUMENT_REPEATS
		public void SaveDocument(bool onlyAccessorDirtyRows)
		{
			// Saving is deferred while a modification transaction is open. The transaction's
			// changes are written once it ends.
			if (data.InsideModifTransaction)
				return;
			Cursor save = Cursor.Current;
			// A pending full save writes the whole document, whatever onlyAccessorDirtyRows says.
			// Otherwise only the dirty row range is written.
			if (data.fullSaveNeeded)
			{				
				data.CheckTargetSegmentHealth();
				if (data.FullRowCount > 100)
					save = Cursors.WaitCursor;
				using (CursorChanger cc = new CursorChanger(save))
				using (MessageChanger mc = this.DocumentControl != null ? this.DocumentControl.GetMessageChangerSave() : null)
				{
					SaveResult result = Translation2SQLCeSerialiser.Save(ref data, Path.GetDirectoryName(this.FullPath), this.name);
					processSaveResult(result);
				}
				if (accessor != null)
					accessor.ClearDirtyBounds();
			}
			else
			{
				if (data.FullRowCount == 0)
					return;
				int firstdirty, lastdirty;
				if (onlyAccessorDirtyRows)
				{
					firstdirty = accessor.FirstDirtyRow;
					lastdirty = accessor.LastDirtyRow;
				}
				else
				{
					firstdirty = 0;
					lastdirty = data.FullRowCount - 1;
					// Shrinks [0, FullRowCount-1] from both ends down to the outermost dirty rows.
					// If no row is dirty, both bounds meet on one clean row, and the check below
					// catches that case.
					for (; firstdirty < lastdirty && !data.IsRowDirty(firstdirty); firstdirty++)
					{
					}
					for (; lastdirty > firstdirty && !data.IsRowDirty(lastdirty); lastdirty--)
					{
					}
				}
				// A dirty-row bound of -1 from the accessor means there is nothing to save.
				if (firstdirty == -1)
					return;
				// A single-row range is saved only if that row really is dirty. The scans above
				// stop on meeting, so the row they meet on may be clean.
				if (firstdirty == lastdirty && !data.IsRowDirty(lastdirty))
					return;
				// Inclusive count. For example, rows 3..7 give 5.
				int numdirties = lastdirty - firstdirty + 1;
                // Only larger saves switch to the wait cursor. Small saves keep the current cursor
                // to avoid flicker.
                if (numdirties > 100)
					save = Cursors.WaitCursor;
				using (CursorChanger cc = new CursorChanger(save))
				using (MessageChanger mc = this.DocumentControl != null ? this.DocumentControl.GetMessageChangerSave() : null)
				{
					data.CheckTargetSegmentHealth(firstdirty, lastdirty);
					SaveResult result = Translation2SQLCeSerialiser.SaveRows(ref data, Path.GetDirectoryName(this.FullPath), this.name, firstdirty, numdirties, numdirties, firstdirty);
					processSaveResult(result);
				}
				if (accessor != null)
					accessor.ClearDirtyBounds();
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		internal void SaveDocumentRangeWithOverwrite(int firstrow, int lastrow, int overwrittenEntries)
		{
			if (data.InsideModifTransaction)
				return;
			SaveResult sr;
			using (CursorChanger cc = new CursorChanger(Cursors.WaitCursor))
			using (MessageChanger mc = this.DocumentControl != null ? this.DocumentControl.GetMessageChangerSave() : null)
			{
				if (data.fullSaveNeeded)
				{			
					data.CheckTargetSegmentHealth();					
					sr = Translation2SQLCeSerialiser.Save(ref data, Path.GetDirectoryName(this.FullPath), this.name);
				}
				else
				{
					data.CheckTargetSegmentHealth(firstrow, lastrow);
					sr = Translation2SQLCeSerialiser.SaveRows(ref data, Path.GetDirectoryName(this.FullPath), this.name, firstrow, lastrow - firstrow + 1, overwrittenEntries, firstrow);
				}
			}
			processSaveResult(sr);
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public int SegmentsCompleted
		{
			get
			{
				if (data._translationStatusCollection == null)
					return 0;

				return this.Accessor.SegsConfirmed + this.Accessor.SegsProofread;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public int SegmentsProofread
		{
			get
			{
				if (data._translationStatusCollection == null)
					return 0;

				return this.Accessor.SegsProofread;
			}
		}
#endif
        
#if TRANSLATIONDOCUMENT_REPEATS
		public bool CanDeliverDocument
		{
			get
			{
				// iterate over all segments
				for (int i = 0; i < accessor.RowCount; i++)
				{
					// Locked rows are ignored. Every other row must be confirmed before the
					// document can be delivered.
					if (!accessor.GetLocked(i)
						&& (accessor.GetRow(i).Status.TranslationState != TranslationState.Confirmed))
					{
						return false;
					}
				}
                
				// all segments are confirmed -> also ok
				return true;
			}
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public bool CanDeliverDocumentWhenUserIsProofreader
		{
			get
			{
				// iterate over all segments
				for (int i = 0; i < accessor.RowCount; i++)
				{
					if (!accessor.GetLocked(i))
					{
						if ((!accessor.GetProofRead(i)) ||
							(accessor.GetRow(i).Status.TranslationState != TranslationState.Confirmed))
						{
							return false;
						}
					}
				}

				// all segments are confirmed -> also ok
				return true;
			}
		}
#endif
		

		private int currentSegmentIndex = 0;
		public int CurrentSegmentIndex
		{
			get {
					return currentSegmentIndex;
			}
			set {
					currentSegmentIndex = value;
					if (CurrentSegmentChanged != null)
						CurrentSegmentChanged(currentSegmentIndex);
		}
		}
		
#if TRANSLATIONDOCUMENT_REPEATS
		protected TranslationControl DocumentControl
		{
			get { return (TranslationControl)documentControl; }
		}
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        /// <summary>
        /// Finds the regions where the segments of the document and the given source segment guids diverge because of splitting or joining
        /// </summary>
        /// <param name="guidsOfOtherSourceSegmentCollection"></param>
        /// <returns></returns>
        public List<SplitJoinRegion> FindSplitJoinedRegions(System.Collections.Generic.List<Guid> guidsOfOtherSourceSegmentCollection)
        {
            // Maps each local source id to its row. If an id appears twice, the later row wins.
            Dictionary<Guid, int> localSegmentGuids = new Dictionary<Guid, int>();
            for (int i = 0; i < this.FullRowCount; i++)
            {
                localSegmentGuids[Accessor.GetSourceId(i)] = i;
            }

            int receivedOffset = 0, localOffset = 0;
            List<SplitJoinRegion> newSplitJoinInfo = new List<SplitJoinRegion>();
            // Walks both id lists in step. Equal ids advance both offsets. On a mismatch, the
            // received list is scanned forward to the next id that also exists locally, and the
            // gap is recorded as one region. Example: local A B C, received A X Y C. The mismatch
            // is at received offset 1, and C is local row 2. The region recorded is local 1..1 and
            // received 1..2, and both walks then resume at C.
            do
            {
                // The loop body runs before the condition is checked, so an empty received list or
                // an empty document would index out of range on the first pass.
                if (guidsOfOtherSourceSegmentCollection[receivedOffset] == Accessor.GetSourceId(localOffset))
                {
                    receivedOffset++;
                    localOffset++;
                    continue;
                }
                // start of split or join:
                bool success = false;
                int receivedOffsetStart = receivedOffset;
                for (; receivedOffset < guidsOfOtherSourceSegmentCollection.Count; receivedOffset++)
                {
                    Guid receivedSegmentGuid = guidsOfOtherSourceSegmentCollection[receivedOffset];
                    if (localSegmentGuids.ContainsKey(receivedSegmentGuid))
                    {
                        newSplitJoinInfo.Add(new SplitJoinRegion()
                        {
                            LocalDocument = new Range() { First = localOffset, Last = localSegmentGuids[receivedSegmentGuid] - 1 },
                            ReceivedSegments = new Range() { First = receivedOffsetStart, Last = receivedOffset - 1 }
                        });
                        receivedOffsetStart = receivedOffset;
                        localOffset = localSegmentGuids[receivedSegmentGuid];
                        success = true;
                        break;
                    }
                }
                // No later received id exists locally, so everything that remains on both sides
                // becomes one final region running to the end of each list.
                if (!success)	//local document is alone after divergence
                {
                    newSplitJoinInfo.Add(new SplitJoinRegion()
                    {
                        LocalDocument = new Range() { First = localOffset, Last = FullRowCount - 1 },
                        ReceivedSegments = new Range() { First = receivedOffsetStart, Last = guidsOfOtherSourceSegmentCollection.Count - 1 }
                    });
                    break;
                }
            } while (receivedOffset < guidsOfOtherSourceSegmentCollection.Count && localOffset < data.FullRowCount);
            return newSplitJoinInfo;
        }
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        [Serializable]
        public struct SplitJoinRegion
        {
            public Range LocalDocument;
            public Range ReceivedSegments;
        }
#endif

#if TRANSLATIONDOCUMENT_REPEATS
		public void FlushControlAndSave()
		{
			if (DocumentControl != null)
				this.DocumentControl.FlushAndSave();
		}
#endif

        /// <summary>
        /// Seeing if there is any segment part in the row with the given idx.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="segPartID"></param>
        /// <returns></returns>
        public bool HasSegmentPart(int row, int segPartID)
        {
            return this.DataAccessor.HasSegmentPart(row, segPartID);
        }

        public List<int> GetSegmentPartIdxList(int row)
        {
            return this.DataAccessor.GetSegmentPartIdxList(row);
        }

        public List<int> GetSegmentPartIndexesForPreview(int origRowIdx)
        {
            return this.DataAccessor.GetSegmentPartIndexesForPreview(origRowIdx);
        }

#if TRANSLATIONDOCUMENT_REPEATS
        /// <summary>
        /// True if document is aligned right to left
        /// </summary>
        public bool SourceRTL
        {
            get { return LangInfo.Instance.RTLLanguages.Contains(TranslationEnv.LanguagePair.Source.ShortName); }
        }
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        /// <summary>
        /// True if document is aligned right to left
        /// </summary>
        public bool TargetRTL
        {
            get { return LangInfo.Instance.RTLLanguages.Contains(TranslationEnv.LanguagePair.Target.ShortName); }
        }
#endif

		/// <summary>
		/// Default value for the option to align highlight to the upper part of segment. (Not yet user selectable)
		/// </summary>
		public bool AlignHighLightToTheTop
		{
            get 
            {
                return (CommonConfiguration == null || (!(CommonConfiguration is XmlFilterConfiguration_v2)));
            }
		}

        public bool RawHTMLmode
        {
            get 
            {
                return (CommonConfiguration != null) && (CommonConfiguration.Name == "html" || CommonConfiguration.Name == "html-40");
            }
        }

        public bool ShowITagsInPreview
        {
            get 
            {
                return CommonConfiguration == null || CommonConfiguration.ShowITagsInPreview;
            }
        }

#if TRANSLATIONDOCUMENT_REPEATS
        public IITagPreviewInformationProvider ITagPreviewInformationProvider(string path)
        {
            if (FilterConfigUsedDuringImport != null && FilterConfigUsedDuringImport.GetInlineTagPreviewInformationProviderFilter() != null)
            {
                DocumentConverterFactory factory = new DocumentConverterFactory();
                IDocumentConverter converter = factory.GetConverterByFilterName(FilterConfigUsedDuringImport.GetInlineTagPreviewInformationProviderFilter());
                if (converter is DocumentConverterBase)
                    return (converter as DocumentConverterBase).GetITagPreviewInfoProvider(path);
                else
                    return null;
            }
            else
                return null;
        }
#endif

#if TRANSLATIONDOCUMENT_REPEATS
        public int RowCount
        {
            get 
            {
                return this.Accessor.RowCount;
            }
        }
#endif
        public Segment _source(int i)
        {
            return this._data._source[i];
        }
        public Segment _target(int i)
        {
            return this._data._target[i];
        }
        public int SegmentCount
        {
            get
            {
                return this._data._source.Count;
            }
        }

        SimpleDelegate fillPreviewSegmentsDelegate;
        SimpleDelegateIntIntParam fillPreviewSegmentRangeDelegate;

        public void SetFillPreviewDelegates(SimpleDelegate sd, SimpleDelegateIntIntParam sdii)
        {
            this.fillPreviewSegmentsDelegate = sd;
            this.fillPreviewSegmentRangeDelegate = sdii;
        }

		public delegate void MBDSaveEventHandler(string path, TranslationDocument doc);
		public delegate void OnCurrentSegmentChanged(int currentSegmentIndex);
		public delegate void OnLockedSegmentCountChanged(int newCount);
		public delegate void OnStatusPercentChanged(double newPercent, double newProofreadPercent, int allSegmentCount, int completedSegmentCount, int proofreadSegmentCount, int lockedSegmentCount, TimeStamp docLastChangedTS);
		public delegate void ProjectUpdateReqestedDelegate(TranslationDocument doc, bool closeDocReqested);
		public delegate void RepDetectDelegate(TranslationDocument tdoc);
		public delegate void SaveEventHandler();
	}
}
