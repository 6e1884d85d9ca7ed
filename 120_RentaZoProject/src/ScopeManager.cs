using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.Translation;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Controls;
using Bridarix.Utils;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
	/// <summary>
	/// Enumerates and open/close translation documents when using the scope iterator.
	/// </summary>
	internal class ScopeManager : IScopeManager, IDisposable, IEnumerable<IScopeItem>, IEnumerable<ScopeManager.ScopeItem>
	{
		private bool includeLockedRows = true;

		public string ActiveTargetLang => actDoc?.TargetLangCode;

		#region Document selection related members and property

		/// <summary>
		/// Iteration of scope.
		/// </summary>
		private Scope scope;

		internal class ManualScopeDefinition
		{
			public Scope Scope;
			public List<string> LanguageCodes;
			public IDocumentInfo[] DocumentInfos;
			public int SegmStartIndex;
			public int SegmEndIndex;
			public int[] SegmIndexesForSelectionScope;
		}

		/// <summary>
		/// List of language codes specified in the options. Null if not specified.
		/// </summary>
		private List<string> myLangcodes;

		/// <summary>
		/// The project the scope belongs to.
		/// </summary>
		private IProjectDocument projectDoc;

		/// <summary>
		/// Informations of the documents to iterate over.
		/// </summary>
		private IDocumentInfo[] docInfos;

		/// <summary>
		/// Current target language in scope.
		/// </summary>
		private string currentTargetLanguage;

		/// <summary>
		/// Total number of source characters in the scope.
		/// </summary>
		public int NumberOfCharactersIncurrentScope { get; private set; }

		/// <summary>
		/// Target languages of the documents in the scope.
		/// </summary>
		public List<string> TargetLanguagesInCurrentScope { get; private set; } = new List<string>();
		
		/// <summary>
		/// Virtual document number processed by the scope.
		/// </summary>
		public int NumberOfDocuments => docInfos.Length;

		/// <summary>
		/// Actual text information of the document number processed by the scope.
		/// </summary>
		public IDocumentInfo[] DocumentInfos => docInfos;

		/// <summary>
		/// Current target language in scope.
		/// </summary>
		public string CurrentTargetLanguage => currentTargetLanguage;

		/// <summary>
		/// Gets a copy of the list of target languages.
		/// </summary>
		/// <returns>List of strings.</returns>
		public string[] TargetLanguages
		{
			get
			{
				// One entry per document info, so a language can appear more than once.
				var retVal = new string[docInfos.Length];
				for (int i = 0; i < docInfos.Length; i++)
				{
					retVal[i] = docInfos[i].TargetLangCode;
				}
				return retVal;
			}
		}

		/// <summary>
		/// Number of segments to process in the current document, or -1 if there is no current document.
		/// </summary>
		public int NumberOfSegmentsInActualDocument
		{
			get
			{
				if (actDoc == null)
				{
					return -1;
				}

				if (scope == Scope.FromCursor)
				{
					// A cursor on row 5 of a 20-row document gives 15, rows 5 to 19.
					return actDoc.Accessor.RowCount - (segmStartIndex + 1);
				}

				if (scope == Scope.Selection)
				{
					// Spans the first to the last selected row inclusive: {3,4,7} gives 5,
					// although only 3 rows are selected.
					return segmEndIndex + 1 - (segmStartIndex + 1);
				}

				return actDoc.Accessor.RowCount;
			}
		}

		/// <summary>
		/// Name of the current document, or an empty string if there is no current document.
		/// </summary>
		public string NameOfDocument => actDoc != null ? actDoc.Name : string.Empty;

		/// <summary>
		/// Index of the first segment to process in the current document, or -1 if there is no current document.
		/// </summary>
		public int StartSegmentIndex => actDoc == null ? -1 : segmStartIndex + 1;

		/// <summary>
		/// Index of the last segment to process in the current document, or -1 if there is no current document.
		/// </summary>
		public int EndSegmentIndex => actDoc == null ? -1 : segmEndIndex;

		/// <summary>
		/// Number of segments in the whole scope.
		/// </summary>
		public int NumberOfSegmentsInScope
		{
			get
			{
				if (scope == Scope.FromCursor)
				{
					return docInfos[0].ProgressInfo.SegmentsAll - (segmStartIndex + 1);
				}

				if (scope == Scope.Selection)
				{
					return segmEndIndex + 1 - (segmStartIndex + 1);
				}

				int count = 0;
				foreach (var docInfo in docInfos)
				{
					count += docInfo.ProgressInfo.SegmentsAll;
				}
				return count;
			}
		}

		/// <summary>
		/// Names of the documents in the scope, prefixed with their language pair.
		/// </summary>
		public string[] NamesOfDocuments
		{
			get
			{
				var retVal = new string[docInfos.Length];
				for (int i = 0; i < docInfos.Length; i++)
				{
					// Source en and target de give "[en-de]" followed by the display name.
					retVal[i] = "[" + projectDoc.SourceLangCode + "-" + docInfos[i].TargetLangCode + "]" + docInfos[i].DisplayName;
				}
				return retVal;
			}
		}

		/// <summary>
		/// Guids of the documents in the scope.
		/// </summary>
		public Guid[] GuidsOfDocuments => docInfos.Select(di => di.DocumentGuid).ToArray();

		/// <summary>
		/// Gets the description of the current scope.
		/// </summary>
		/// <returns><see cref="ManualScopeDefinition"/> object describing the scope.</returns>
		public ManualScopeDefinition GetScopeDefinition()
		{
			// Captures the current range and selection indexes. The arrays are shared with this
			// manager, not copied.
			return new ManualScopeDefinition
			{
				DocumentInfos = docInfos,
				LanguageCodes = myLangcodes,
				Scope = scope,
				SegmEndIndex = segmEndIndex,
				SegmIndexesForSelectionScope = segmIndexesForSelectionScope,
				SegmStartIndex = segmStartIndex
			};
		}
		#endregion

		#region Related to keeping documents open
		/// <summary>
		/// Indicates that the documents should be kept open after iteration over scope is done.
		/// </summary>
		private readonly bool keepDocumentsOpen;

		/// <summary>
		/// Temporarily stores documents that should be closed after scope operation.
		/// </summary>
		private List<ProjectTranslationDocumentInfo> docsToClose = new List<ProjectTranslationDocumentInfo>();

		/// <summary>
		/// Temporarily stores documents that should get undo snapshot opened if it's created during scope operation.
		/// </summary>
		private List<ProjectTranslationDocumentInfo> docsWithOpenFullCopy = new List<ProjectTranslationDocumentInfo>();

		/// <summary>
		/// Documents whose closing is delayed until the scope manager is disposed.
		/// </summary>
		private Dictionary<TranslationDocument, ProjectTranslationDocumentInfo> UnclosedDocuments = new Dictionary<TranslationDocument, ProjectTranslationDocumentInfo>();
		#endregion

		#region Callbacks for events of the scope
		public delegate void TranslationDocumentProcessingDelegate(TranslationDocument document, int segmentIndexes, IDocumentInfo documentInfo);

		internal delegate bool TargetLanguageChangingDelegate(LanguagePair newLangPair);

		internal delegate void TargetLanguageChangedDelegate(TranslationDocument transDoc, LanguagePair newLangPair);

		private TranslationDocumentProcessingDelegate TranslationDocumentStartedCallback;
		private TranslationDocumentProcessingDelegate TranslationDocumentBeforeCloseCallback;
		internal TargetLanguageChangedDelegate TargetLanguageChangedCallback;
		#endregion

		#region Current document and segment references
		/// <summary>
		/// The document currently processed.
		/// </summary>
		private TranslationDocument actDoc;

		/// <summary>
		/// Index of current document in the virtual list of documents to iterate over.
		/// </summary>
		private int docIndex = -1;

		/// <summary>
		/// The last docIndex value while a segment (first segment included) was still read.
		/// </summary>
		private int lastSegmIndex;

		/// <summary>
		/// Index of array containing current segment.
		/// </summary>
		private int segmIndex = -1;

		private int segmStartIndex = -1;
		private int segmEndIndex = -1;

		/// <summary>
		/// The last segmEndIndex value.
		/// </summary>
		private int lastSegmEndIndex;

		/// <summary>
		/// Segment inside a document of an interleaved document called the scope manager on to perform some operation.
		/// </summary>
		private int[] segmIndexesForSelectionScope;

		/// <summary>
		/// The last segmIndexesForSelectionScope value.
		/// </summary>
		private int[] lastSegmIndexesForSelectionScope;
		#endregion

		#region Undo and redo

		private bool suppressUndo;
		private bool clearUndoLists;
		private bool isReadOnlyScope;
		private string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.GenericScoped");

		#endregion

		#region Version control

		private bool createSnapShotBeforeOperation;
		private MinorVersionCreateParams paramsToSnapShotBeforeOperation;
		private bool createSnapShotAfterOperation;
		private MinorVersionCreateParams paramsToSnapShotAfterOperation;
		/// <summary>
		/// Counts failures of both the before and the after versions. Only InitScopeVersioning
		/// resets it.
		/// </summary>
		public int numberOFUnsuccessfullVersionCreations = 0;

		#endregion
		/// <summary>
		/// Only the public Scope constructor sets this; the other constructors leave it false.
		/// </summary>
		private readonly bool DelayDocumentClosingOfEveryDocumentToTheEndOfScope;

		#region Constructor and class initialization

		/// <summary>
		/// Initializes ScopeManager.
		/// </summary>
		/// <param name="sc">Scope to use for assigning iteration scope.</param>
		/// <param name="options">Options for scope.</param>
		/// <param name="delayDocumentClosingOfEveryDocumentToTheEndOfScope">If true, documents opened by this ScopeManager will only be closed
		/// when the ScopeManager is disposed. This is very useful when you have to dispose the ScopeManager after it runs, performing further
		/// post-processing steps after document saving or closing is a problem (e.g. because the underlying engines might prevent these).</param>
		public ScopeManager(
			Scope sc,
			ScopeManagerOptions options,
			bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false)
			: this(sc, null, null, options)
		{
			// Assigned after the chained constructor has run. It is read only when documents
			// close, so the order does not matter.
			this.DelayDocumentClosingOfEveryDocumentToTheEndOfScope = delayDocumentClosingOfEveryDocumentToTheEndOfScope;
		}

		/// <summary>
		/// Initializes ScopeManager.
		/// </summary>
		/// <param name="scope"><see cref="ManualScopeDefinition"/> object describing scope via member variables.</param>
		/// <param name="options">Options for scope.</param>
		public ScopeManager(ManualScopeDefinition scope, ScopeManagerOptions options)
			: this(Scope.List, null, scope, options)
		{
		}

		/// <summary>
		/// Initializes ScopeManager.
		/// </summary>
		/// <param name="tdd">Document informations of the documents in the <see cref="Translation.TranslationDocument"/> scope to run scope manager on.</param>
		/// <param name="options">Options for scope.</param>
		public ScopeManager(IDocumentInfo[] tdd, ScopeManagerOptions options, bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false)
			: this(Scope.SpecifiedDocuments, tdd, null, options)
		{
			this.DelayDocumentClosingOfEveryDocumentToTheEndOfScope = delayDocumentClosingOfEveryDocumentToTheEndOfScope;
		}

		/// <summary>
		/// Initializes ScopeManager.
		/// </summary>
		/// <param name="sc">Scope to use for assigning iteration scope.</param>
		/// <param name="tdd">Document informations of the documents in the <see cref="Translation.TranslationDocument"/> scope to run scope manager on, or null if other scope types are used.</param>
		/// <param name="scopeDescription"><see cref="ManualScopeDefinition"/> object describing scope via member variables, or null if the <see cref="Scope"/> paremeter is present.</param>
		/// <param name="options">Options for scope.</param>
		private ScopeManager(
			Scope sc,
			IDocumentInfo[] tdd,
			ManualScopeDefinition scopeDescription,
			ScopeManagerOptions options)
		{
			// Basic input validation
			if (sc == Scope.TM)
				throw new ArgumentException("Can not use ScopeManager with TM scope.", nameof(sc));

			if (options.ProjectDoc == null)
				throw new ArgumentNullException(nameof(projectDoc));

			if ((sc == Scope.ActiveDocument || sc == Scope.FromCursor || sc == Scope.Selection) &&
				!(ClientApplication.Instance.WindowManager.ActiveDocument is TranslationDocument))
				throw new ArgumentException("ActiveDocument/FromCursor/Selection scope can be used only with active translation document.", nameof(sc));

			// These helpers dereference the active document, so the type check above must run
			// first.
			if (sc == Scope.Selection && GetSelectedRowsOfActiveDocumentSafe() == null)
				throw new ArgumentException("Selection scope can be used only with active selection in the translation document.", nameof(sc));

			if (sc == Scope.FromCursor && GetActiveRowIndexOfActiveDocumentSafe() == -1)
				throw new ArgumentException("FromCursor scope can be used only with the cursor in the translation document.", nameof(sc));

			if (sc == Scope.SelectedDocuments && (!(ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument) || GetSelectedTranslationDocumentsOfPMSafe() == null))
				throw new ArgumentException("SelectedDocuments scope can be used only with selected translation documents in the Project Manager.", nameof(sc));

			if (sc == Scope.SelectedNamedViews && (!(ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument) || GetSelectedViewsOfPMSafe() == null))
				throw new ArgumentException("SelectedDocuments scope can be used only with selected views in the Project Manager.", nameof(sc));

			if (sc == Scope.SpecifiedDocuments && (tdd == null || tdd.Length == 0))
				throw new ArgumentNullException(nameof(tdd));

			// Setup members and properties
			undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.GenericScoped");
			this.suppressUndo = false;
			this.clearUndoLists = false;
			this.projectDoc = options.ProjectDoc;
			this.currentTargetLanguage = null;

			this.keepDocumentsOpen = options.KeepDocumentsOpen;
			this.includeLockedRows = options.IncludeLockedRows;

			this.scope = sc;
			this.TranslationDocumentBeforeCloseCallback = options.DocBeforeClose;
			this.TranslationDocumentStartedCallback = options.DocProcessingStarted;
			this.isReadOnlyScope = options.IsReadOnlyScope;

			// Handle docInfos according to scope type
			if (scopeDescription != null)
			{
				this.docInfos = scopeDescription.DocumentInfos;
				this.myLangcodes = scopeDescription.LanguageCodes;
				this.scope = scopeDescription.Scope;
				// Don't sort scopeDescription.DocumentInfos, we copy it from another enumerator
				this.segmEndIndex = this.lastSegmEndIndex = scopeDescription.SegmEndIndex;
				this.segmIndexesForSelectionScope = this.lastSegmIndexesForSelectionScope = scopeDescription.SegmIndexesForSelectionScope;
				this.segmStartIndex = this.segmIndex = this.lastSegmIndex = scopeDescription.SegmStartIndex;
				// This early return skips the sort, so NumberOfCharactersIncurrentScope stays 0
				// and TargetLanguagesInCurrentScope stays empty.
				return;
			}
			else if (sc == Scope.SpecifiedDocuments)
			{
				this.docInfos = tdd;
				// Array.Sort sorts in place, so the caller's tdd array is reordered as well.
				this.sortDocInfos(docInfos);
				this.segmStartIndex = this.segmIndex = this.lastSegmIndex = -1;
				this.segmEndIndex = this.lastSegmEndIndex = -1;
				// segmIndexesForSelectionScope is always null, so the blocks below will work property
				this.lastSegmIndexesForSelectionScope = null;
			}
			else
			{
				if (sc == Scope.Project)
				{
					ProjectTranslationDocumentInfo[] temp = new ProjectTranslationDocumentInfo[projectDoc.TranslationInfos.Count];

					for (int i = 0; i < projectDoc.TranslationInfos.Count; i++)
					{
						temp[i] = projectDoc.TranslationInfos[i];
					}

					this.docInfos = temp;
				}

				// Get the language codes for which the operation is necessary
				else if (sc == Scope.ProjectForSelectedLanguages)
				{
					if (options.LanguageCodes == null)
					{
						if (projectDoc.CurrentTargetLang == null)
						{
							myLangcodes = projectDoc.TargetLangCodes;
						}
						else
						{
							myLangcodes = new List<string>(new string[] { projectDoc.CurrentTargetLang.LangCode });
						}
					}
					else
					{
						myLangcodes = options.LanguageCodes;
					}

					if (myLangcodes == null || myLangcodes.Count == 0)
					{
						// With no language codes the scope is empty. Positions keep their
						// defaults, the character count stays zero and the first enumeration step
						// returns nothing.
						this.docInfos = new ProjectTranslationDocumentInfo[0];
						var msg = RentaZoResourceManager.Instance.GetString("ScopeManager.NoLanguageSelectedinProjectScopeWarning");
						var caption = AppDefines.AppName;
						MessageBoxEx.ShowFromUIThread(msg, caption,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}

					ProjectTranslationDocumentInfoCollection selectedTInfos = new ProjectTranslationDocumentInfoCollection();

					for (int i = 0; i < projectDoc.TranslationInfos.Count; i++)
					{
						if (myLangcodes.Contains(projectDoc.TranslationInfos[i].TargetLangCode))
						{
							selectedTInfos.Add(projectDoc.TranslationInfos[i]);
						}
					}

					ProjectTranslationDocumentInfo[] temp = new ProjectTranslationDocumentInfo[selectedTInfos.Count];

					for (int i = 0; i < selectedTInfos.Count; i++)
					{
						temp[i] = selectedTInfos[i];
					}

					this.docInfos = temp;
				}

				else if (sc == Scope.ProjectViews)
				{
					ProjectTranslationDocumentInfo[] temp = new ProjectTranslationDocumentInfo[projectDoc.ViewInfos.Count];

					for (int i = 0; i < projectDoc.ViewInfos.Count; i++)
					{
						temp[i] = projectDoc.ViewInfos[i];
					}

					this.docInfos = temp;
				}

				// Get the actually selected documents in the project
				else if (sc == Scope.SelectedDocuments)
				{
					this.docInfos = GetSelectedTranslationDocumentsOfPMSafe();
				}
				else if (sc == Scope.SelectedNamedViews)
				{
					this.docInfos = GetSelectedViewsOfPMSafe();
				}
				// Get the opened documents from the list in the project manager
				else if (sc == Scope.OpennedDocuments)
				{
					var openedDocuments = new List<IDocumentInfo>();
					foreach (ProjectTranslationDocumentInfo info in this.projectDoc.TranslationInfos)
					{
						if (info.Document != null && info.Document.DocumentControl != null)
						{
							openedDocuments.Add(info);
						}
					}
					this.docInfos = new ProjectTranslationDocumentInfo[openedDocuments.Count];
					openedDocuments.CopyTo(this.docInfos);
				}
				else if (sc == Scope.OpennedViews)
				{
					var openedDocuments = new List<IDocumentInfo>();
					foreach (ProjectTranslationDocumentInfo info in projectDoc.ViewInfos)
					{
						if (info.Document != null && info.Document.DocumentControl != null)
						{
							openedDocuments.Add(info);
						}
					}
					this.docInfos = new ProjectTranslationDocumentInfo[openedDocuments.Count];
					openedDocuments.CopyTo(this.docInfos);
				}
				else
				{
					// ActiveDocument, Selection scope, FromCursor scopes
					this.docInfos = new ProjectTranslationDocumentInfo[] {
					projectDoc.GetTranslationDocumentOrViewInfo(
						((TranslationDocument)ClientApplication.Instance.WindowManager.ActiveDocument).DocumentGuid) };
				}
			}

			this.sortDocInfos(docInfos);

			this.segmIndexesForSelectionScope = null;
			if (sc == Scope.FromCursor)
			{
				// Positions are kept one before the first row because getNextItems increments
				// before reading. A cursor on row 5 gives segmStartIndex 4.
				this.segmStartIndex = this.segmIndex = this.GetActiveRowIndexOfActiveDocumentSafe() - 1;
			}
			else if (sc == Scope.Selection)
			{
				var selectedRows = GetSelectedRowsOfActiveDocumentSafe();

				// The selected indexes must be ascending: the first gives the start and the last
				// gives the inclusive end. Rows {3,4,7} give segmStartIndex 2 and segmEndIndex 7.
				this.segmStartIndex = this.segmIndex = selectedRows[0] - 1;
				this.segmIndexesForSelectionScope = selectedRows;
			}
			else
			{
				this.segmStartIndex = this.segmIndex = -1;
			}

			// Saved so Restart can return to the starting positions.
			this.lastSegmIndex = segmIndex;
			this.lastSegmIndexesForSelectionScope = segmIndexesForSelectionScope;

			if (sc == Scope.Selection)
			{
				var selectedRows = GetSelectedRowsOfActiveDocumentSafe();

				this.segmEndIndex = selectedRows[selectedRows.Length - 1];
			}
			else
			{
				this.segmEndIndex = -1;
			}

			this.lastSegmEndIndex = segmEndIndex;

			if (sc == Scope.FromCursor || sc == Scope.Selection)
			{
				// These scopes hold only the active document, so its characters are summed row by
				// row over the range instead of taken from document totals.
				NumberOfCharactersIncurrentScope = this.getNumberOfCharactersForScope();
				TargetLanguagesInCurrentScope.Add(docInfos[0].TargetLangCode);
				return;
			}

			var alreadyCalculatedDoc = new HashSet<Guid>();
			// Full documents sort ahead of divisions, and LINQ orderby is stable, so the remaining
			// order is kept. This way a document's guid is recorded before its divisions are seen,
			// and a division of an already counted document adds neither characters nor a
			// language. Divisions do not record their own guid.
			foreach (var dInfo in
				from d in docInfos
				orderby d is ProjectTranslationDocumentInfo ? 0 : 1
				select d)
			{
				if (dInfo is DivisionForScopeOperations)
				{
					var divInfo = dInfo as DivisionForScopeOperations;

					// For whole divisions (not just a segment range), do not add the characters number for the same guid twice 
					if (!alreadyCalculatedDoc.Contains(divInfo.DocumentGuid))
					{
						if (!TargetLanguagesInCurrentScope.Contains(dInfo.TargetLangCode))
						{
							TargetLanguagesInCurrentScope.Add(dInfo.TargetLangCode);
						}

						NumberOfCharactersIncurrentScope += dInfo.ProgressInfo.CharsAll;
					}
				}
				else
				{
					if (!TargetLanguagesInCurrentScope.Contains(dInfo.TargetLangCode))
					{
						TargetLanguagesInCurrentScope.Add(dInfo.TargetLangCode);
					}

					NumberOfCharactersIncurrentScope += dInfo.ProgressInfo.CharsAll;
					alreadyCalculatedDoc.Add(dInfo.DocumentGuid);
				}
			}
		}

		/// <summary>
		/// Sorts the document infos. Target language is primary sort key, then 
		/// source file path is the sort key if both infos are ProjectTranslationDocumentInfos,
		/// then the names are the sort keys in the rest of the comparisons.
		/// </summary>
		/// <param name="docInfos">The document informations to sort.</param>
		private void sortDocInfos(IDocumentInfo[] docInfos)
		{
			// Sort the document infos such if the source document appears multiple times
			// in a project (to different target languages), then they must appear in sort ordered
			// by the target language. See mtm#818 SA-786
			Array.Sort(docInfos, (IDocumentInfo a, IDocumentInfo b) =>
			{
				if (a.TargetLangCode != b.TargetLangCode)
				{
					return a.TargetLangCode.CompareTo(b.TargetLangCode);
				}

				if (a is ProjectTranslationDocumentInfo && b is ProjectTranslationDocumentInfo)
				{
					if (a.SourceFilePath == null || b.SourceFilePath == null || a.SourceFilePath == b.SourceFilePath)
					{
						return a.DisplayName.CompareTo(b.DisplayName);
					}
					else
					{
						return a.SourceFilePath.CompareTo(b.SourceFilePath);
					}
				}

				// See mtm#5452 SA-1334
				if (a is DivisionForScopeOperations && b is DivisionForScopeOperations)
				{
					var aName = DivisionForScopeOperations.GetDocumentName(a as DivisionForScopeOperations);
					var bName = DivisionForScopeOperations.GetDocumentName(b as DivisionForScopeOperations);

					if (aName == bName)
					{
						return a.FirstRowIndex.CompareTo(b.FirstRowIndex);
					}
					else
					{
						return aName.CompareTo(bName);
					}
				}

				return a.DisplayName.CompareTo(b.DisplayName);
			});
		}

		/// <summary>
		/// SyncInvoke runs the read on the control's thread. Returns null when the active control
		/// is not an ISearchableControl, and the constructor treats that as no selection.
		/// </summary>
		private int[] GetSelectedRowsOfActiveDocumentSafe()
		{
			int[] result = null;
			DocumentControl activeControl = ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl;
			if (activeControl is ISearchableControl)
			{
				activeControl.SyncInvoke(() =>
				{
					result = ((ISearchableControl)activeControl).GetSelectedRowIndexes();
				});
			}
			return result;
		}

		/// <summary>
		/// Returns -1 when the active control is not an ISearchableControl, and the constructor
		/// treats that as no cursor.
		/// </summary>
		private int GetActiveRowIndexOfActiveDocumentSafe()
		{
			int result = -1;
			DocumentControl activeControl = ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl;
			if (activeControl is ISearchableControl)
			{
				activeControl.SyncInvoke(() =>
				{
					result = ((ISearchableControl)activeControl).ActiveRowIndex;
				});
			}
			return result;
		}

		private IDocumentInfo[] GetSelectedTranslationDocumentsOfPMSafe()
		{
			IDocumentInfo[] result = null;
			
			if (ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument)
			{
				if (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl != null)
				{
					ProjectControl pcontrol = (ProjectControl)ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl;
					pcontrol.SyncInvoke(() =>
					{
						result = (pcontrol).GetSelectedDocumentsAndDivisions();
					});
				}
			}
			return result;
		}

		private ProjectTranslationDocumentInfo[] GetSelectedViewsOfPMSafe()
		{
			ProjectTranslationDocumentInfo[] result = null;

			if (ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument)
			{
				if (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl != null)
				{
					ProjectControl pcontrol = (ProjectControl)ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl;
					pcontrol.SyncInvoke(() =>
					{
						result = (pcontrol).GetSelectedNamedViews();
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Sums every row in the range. A selection of rows {3,4,7} sums rows 3 to 7, so unselected
		/// rows 5 and 6 are included.
		/// </summary>
		private int getNumberOfCharactersForScope()
		{
			TranslationDocument doc = (TranslationDocument)ClientApplication.Instance.WindowManager.ActiveDocument;
			int numberOfSegments = 0;
			if (this.scope == Scope.FromCursor)
			{
				numberOfSegments = doc.Accessor.RowCount - (this.segmStartIndex + 1);
			}

			if (this.scope == Scope.Selection)
			{
				numberOfSegments = this.segmEndIndex + 1 - (this.segmStartIndex + 1);
			}
			int start = this.segmStartIndex + 1;
			int numberOfChars = 0;
			for (int i = start; i < (start + numberOfSegments); i++)
			{
				numberOfChars += doc.Accessor[i].Decoration.SourceCharCount;
			}
			return numberOfChars;
		}
		#endregion

		#region Public methods and properties

		/// <summary>
		/// Inits the version management for the scope.
		/// </summary>
		/// <param name="createVersionBefore">if set to <c>true</c> [create minor version before].</param>
		/// <param name="createVersionAfter">if set to <c>true</c> [create minor version after].</param>
		/// <param name="paramsToVersionBefore">The minor version params to version before.</param>
		/// <param name="paramsToVersionAfter">The minor version params to version after.</param>
		public void InitScopeVersioning(bool createVersionBefore, bool createVersionAfter, MinorVersionCreateParams paramsToVersionBefore, MinorVersionCreateParams paramsToVersionAfter = null)
		{
			this.numberOFUnsuccessfullVersionCreations = 0;
			this.createSnapShotBeforeOperation = createVersionBefore;
			this.paramsToSnapShotBeforeOperation = paramsToVersionBefore;
			this.createSnapShotAfterOperation = createVersionAfter;
			this.paramsToSnapShotAfterOperation = paramsToVersionAfter;
		}

		public bool AllVersionsCreated
		{
			get { return this.numberOFUnsuccessfullVersionCreations == 0; }
		}

		/// <summary>
		/// Restarts the scope manager.
		/// </summary>
		public void Restart()
		{
			currentTargetLanguage = null;
			docIndex = -1;
			actDoc = null;
			// Rewinds to the positions captured in the constructor, so the next enumeration starts
			// again from the first entry. The version failure count is not reset.
			segmStartIndex = segmIndex = lastSegmIndex;
			segmEndIndex = lastSegmEndIndex;
			segmIndexesForSelectionScope = lastSegmIndexesForSelectionScope;
		}

		public string UndoMessage
		{
			set { undoMessage = value; }
		}

		/// <summary>
		/// Makes sure that scope manager does not prepare for undo operation and
		/// it does not tell undo lists in document that an undo operation is finished.
		/// </summary>
		/// <param name="clearUndoLists">Indicates if undo and redo lists should be cleared after each cell modification.</param>
		public void SuppressUndo(bool clearUndoLists)
		{
			// The flag is read whenever a document starts or closes, so set it before enumeration
			// begins.
			suppressUndo = true;
			this.clearUndoLists = clearUndoLists;
		}

		/// <summary>
		/// Artificially increases segment end pointer.
		/// Call this when a new segment is inserted.
		/// </summary>
		public void InsertItemAfterCurrent()
		{
			// Shifts selected indexes after the current row by one and adds the new row so it is
			// visited. At current row 3, the selection {2,3,6} becomes {2,3,7,4}.
			this.segmEndIndex++;
			if (this.segmIndexesForSelectionScope != null)
			{
				List<int> indexes = new List<int>(this.segmIndexesForSelectionScope.Length + 1);
				foreach (var index in this.segmIndexesForSelectionScope)
				{
					indexes.Add(index > this.segmIndex ? index + 1 : index);
				}
				indexes.Add(this.segmIndex + 1);

				this.segmIndexesForSelectionScope = new int[indexes.Count];
				indexes.CopyTo(this.segmIndexesForSelectionScope);
			}
		}

		/// <summary>
		/// Artificially decreases segment end pointer.
		/// Call this when a new segment is deleted.
		/// </summary>
		public void RemoveItemAfterCurrent()
		{
			// Shrinks the inclusive range by one for a row removed right after the current one.
			this.segmEndIndex--;
			if (this.segmIndexesForSelectionScope != null)
			{
				List<int> indexes = new List<int>(this.segmIndexesForSelectionScope.Length);
				foreach (var index in this.segmIndexesForSelectionScope)
				{
					if (index != this.segmIndex + 1)
					{
						indexes.Add(index > this.segmIndex ? index - 1 : index);
					}
				}

				this.segmIndexesForSelectionScope = new int[indexes.Count];
				indexes.CopyTo(this.segmIndexesForSelectionScope);
			}
		}
		#endregion

		#region Represents one item in the scope
		/// <summary>
		/// Properties read the document by RowIndex on every access, so after rows are inserted or
		/// removed they reflect whatever row now holds that index.
		/// </summary>
		internal class ScopeItem : IScopeItem
		{
			public readonly TranslationDocument TranslationDocument;			
			public int RowIndex { get; private set; }
			public Segment SourceSegment => TranslationDocument[RowIndex].Source;
			public Segment TargetSegment => TranslationDocument[RowIndex].Target;
			public RowMeta Meta => TranslationDocument[RowIndex].Meta;
			public RowDecoration Decoration => TranslationDocument[RowIndex].Decoration;
			public Guid RowID => Meta.RowID;
			public IDocumentInfo DocumentInfo { get; private set; }
			public IDocumentSliceInfo SliceInfo => TranslationDocument.Accessor.GetSliceInfoForRow(RowID);

			public ScopeItem(TranslationDocument document, int indexOfSegment, IDocumentInfo docInfo)
			{

				this.TranslationDocument = document;
				this.RowIndex = indexOfSegment;
				this.DocumentInfo = docInfo;
			}
		}
		#endregion

		#region Represents one batch of the scope
		internal class ScopeItemBatch : IScopeItemBatch
		{
			public readonly TranslationDocument TranslationDocument;
			public IDocumentInfo DocumentInfo { get;  private set;  }
			public IEnumerable<ScopeItem> ScopeItems { get; private set; }
			IEnumerable<IScopeItem> IScopeItemBatch.ScopeItems => this.ScopeItems;

			public ScopeItemBatch(TranslationDocument document, IEnumerable<ScopeItem> scopeItems, IDocumentInfo docInfo)
			{
                this.TranslationDocument = document;
                this.ScopeItems = scopeItems;
                this.DocumentInfo = docInfo;
            }            
        }
		#endregion

		#region Iterator interface implementation

		/// <summary>
		/// Enumerates the items of the scope one by one.
		/// </summary>
		/// <returns>Enumerator of the <see cref="ScopeItem"/> objects in the scope.</returns>
		public IEnumerator<ScopeItem> GetEnumerator()
		{
            ScopeItemBatch nextBatch = null;
			// With a batch size of 1 every batch holds exactly one item, which Single relies on.
			while ((nextBatch = getNextItems(1)) != null)
			{
				yield return nextBatch.ScopeItems.Single();
			}
		}

        public IEnumerable<ScopeItemBatch> GetEnumeratorForBatch(int batchSize)
        {
            ScopeItemBatch nextBatch = null;
            while ((nextBatch = getNextItems(batchSize)) != null)
            {
                yield return nextBatch;
            }
        }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
			GetEnumerator();
		System.Collections.Generic.IEnumerator<IScopeItem> System.Collections.Generic.IEnumerable<IScopeItem>.GetEnumerator() =>
			GetEnumerator();
		IEnumerable<IScopeItemBatch> IScopeManager.GetEnumeratorForBatch(int batchSize) =>
			this.GetEnumeratorForBatch(batchSize);


		/// <summary>
		/// Pulls up to maxCount rows from the current document, opening and closing documents as it
		/// goes. A batch never spans two documents: if the current document runs out while items
		/// are already collected, the partial batch is returned and the document is closed on the
		/// next call. All position state lives in fields, so only one enumeration can run at a
		/// time, and a second one continues where the first stopped unless Restart is called.
		/// </summary>
		private ScopeItemBatch getNextItems(int maxCount)
		{
			if (disposed)
			{
				throw new ObjectDisposedException("disposed");
			}


		    // A negative maxCount makes the List constructor throw ArgumentOutOfRangeException.
		    var scopeItemBatch = new List<ScopeItem>(maxCount);

            do
            {
                // See if we have to close the document-based operation in the actual document
                if (actDoc != null && segmIndex + 1 > segmEndIndex)
				{
					// Do not close the document if we aren't really finished with it yet.
					// This happens in batch-oriented segment iteration, where this function can
					// be called multiple times for the same document, and we can thus not switch to another document.
					if (scopeItemBatch.Count > 0)
					    break;

                    if (TranslationDocumentBeforeCloseCallback != null)
                    {
                        // The before-close callback always receives null as document info.
                        TranslationDocumentBeforeCloseCallback(this.actDoc, segmEndIndex + 1 - (segmStartIndex + 1), null);
                    }

                    if (ClientApplication.Instance.WindowManager.ActiveDocument == actDoc)
                    {
                        ((TranslationDocument)actDoc).DocumentControl.
                             SyncInvoke(() =>
                               {
                                   ((MainWindowCommandControl)this.actDoc.DocumentControl).UpdateView();
                               });

                    }

					// docIndex has not advanced yet, so docInfos[docIndex] is still the entry
					// being closed.
					ProjectTranslationDocumentInfo infoOfUnderlyingDocument = 
						projectDoc.GetTranslationDocumentOrViewInfo(docInfos[docIndex].DocumentGuid);

					// The after-operation version is taken while the document is still open,
					// before it is saved and possibly closed below.
					if (createSnapShotAfterOperation)
					{
						if (!projectDoc.VersionController.CreateMinor(infoOfUnderlyingDocument.DocumentInfo, this.paramsToSnapShotAfterOperation))
							this.numberOFUnsuccessfullVersionCreations++;
					}

					// Do not close the document if user has opened it since we started iteration.

					CloseOrCollectForDelayedCloseDocumentInScope(infoOfUnderlyingDocument);

					// Clearing actDoc makes the block below move on to the next entry in this same
					// pass.
					actDoc = null;
				}

				// Get new actDoc if we don't have one
				if (actDoc == null)
				{
					// The scope is over
					if (docIndex + 1 >= docInfos.Length)
					{
						if (scopeItemBatch.Any())
						    break;
						return null;
					}

					docIndex++;

					ProjectTranslationDocumentInfo infoOfUnderlyingDocument = 
						projectDoc.GetTranslationDocumentOrViewInfo(docInfos[docIndex].DocumentGuid);

					// Open the document
					if (infoOfUnderlyingDocument.Document == null)
					{
						actDoc = this.projectDoc.OpenTranslationDocument(infoOfUnderlyingDocument, false);
						if (actDoc == null)
						{
							throw new System.ApplicationException("Failed to open document or view.");
						}
						infoOfUnderlyingDocument.Document = actDoc;

						docsToClose.Add(infoOfUnderlyingDocument);
					}
					// A document this scope opened and kept open for a restarted pass (QA's batch pass) has no control and
					// no filter of the user's.
					else if (docsToClose.Contains(infoOfUnderlyingDocument))
					{
						actDoc = infoOfUnderlyingDocument.Document;
					}
					else
					{
						actDoc = infoOfUnderlyingDocument.Document;
						// just to be sure all changes are written to database
						if (!isReadOnlyScope)
						{
							actDoc.DocumentControl.SyncInvoke(() =>
							{
								projectDoc.SaveDocument(actDoc);
							});
						}

						// ActiveDocument, FromCursor, Selection and the AllOpened scopes keep the
						// user's filter and sorting; the other scopes clear them.
						if (this.scope == Scope.Project || this.scope == Scope.ProjectForSelectedLanguages ||
							this.scope == Scope.SelectedDocuments || this.scope == Scope.SelectedNamedViews ||
							this.scope == Scope.SpecifiedDocuments || this.scope == Scope.ActiveDocumentUnfiltered)
						{
							actDoc.DocumentControl.SyncInvoke(() =>
							{
								((TranslationControl)actDoc.DocumentControl).ResetFilterAndSorting();
							});
						}
					}

					// Fires for the first document and on every language change. Because
					// sortDocInfos groups entries by target language, a sorted scope fires once
					// per language.
					if (currentTargetLanguage == null || currentTargetLanguage != actDoc.TranslationEnv.LanguagePair.Target.LangCode)
					{
						currentTargetLanguage = actDoc.TranslationEnv.LanguagePair.Target.LangCode;
						if (this.TargetLanguageChangedCallback != null)
						{
							this.TargetLanguageChangedCallback(actDoc, actDoc.TranslationEnv.LanguagePair);
						}
					}

					// Selection keeps the end taken from the selection and FromCursor keeps its
					// start at the cursor. Otherwise the range comes from the entry: FirstRowIndex
					// 0 and LastRowIndex 9 give segmStartIndex -1 and segmEndIndex 9.
					if (scope != Scope.Selection)
					{
						segmEndIndex = docInfos[docIndex].LastRowIndex;
					}

					if (scope != Scope.FromCursor && scope != Scope.Selection)
					{
						segmStartIndex = segmIndex = docInfos[docIndex].FirstRowIndex - 1;
					}

					// Prepare for undo operation if it is not suppressed
					if (!suppressUndo)
					{
						if (!actDoc.Accessor.HasFullUndoCopy)
						{
							actDoc.Accessor.OpenFullCopy();
						}

						// Tracked so Dispose can close, with the failed-operation message, the
						// copies of documents whose iteration never finished.
						if (!docsWithOpenFullCopy.Contains(infoOfUnderlyingDocument))
						{
							docsWithOpenFullCopy.Add(infoOfUnderlyingDocument);
						}
					}

					// Clear undo/redo lists if it is needed
					if (this.clearUndoLists)
					{
						actDoc.Accessor.ClearUndoRedoLists();
					}

					if (createSnapShotBeforeOperation)
					{
						if (!projectDoc.VersionController.CreateMinor(infoOfUnderlyingDocument.DocumentInfo, this.paramsToSnapShotBeforeOperation))
							this.numberOFUnsuccessfullVersionCreations++;
					}

					// Call call-back for the operation
					if (this.TranslationDocumentStartedCallback != null)
					{
						// segmIndex still equals segmStartIndex here, so this is the number of
						// rows in the range, locked or unselected rows included: rows 0 to 9 give
						// 10.
						TranslationDocumentStartedCallback(actDoc, segmEndIndex + 1 - (segmIndex + 1), docInfos[docIndex]);
					}
				}

				/* Go to next valid segment. */
                segmIndex++;

				/* See if the current document is already depleted (i.e.,
				 * loaded and fully iterated over). */
				if (this.segmIndex > this.actDoc.Accessor.RowCount - 1)
					continue;

				// Membership is tested with Array.IndexOf, so the order of
				// segmIndexesForSelectionScope does not matter; InsertItemAfterCurrent appends out
				// of order.
				bool isIncludedInScopeManagerOperation =
						this.segmIndexesForSelectionScope == null ||
						Array.IndexOf(this.segmIndexesForSelectionScope, this.segmIndex) != -1;

				/* If it is, then add the segment the returned list, if
				   locked rows are included, or the row at hand is not locked. */
				if (isIncludedInScopeManagerOperation)
				{
					// An excluded locked row still advances segmIndex, so it is skipped, not
					// retried.
					if (includeLockedRows || !actDoc.Accessor[segmIndex].Decoration.Locked)
					{
						scopeItemBatch.Add(new ScopeItem(
							actDoc,
							segmIndex,
							docInfos[docIndex]));
					}
				}
            } while (scopeItemBatch.Count < maxCount);

            // With maxCount of at least 1 the list is not empty here, because the early exits
            // break only when items exist.
            return new ScopeItemBatch(scopeItemBatch.First().TranslationDocument, scopeItemBatch, scopeItemBatch.First().DocumentInfo);
		}

		/// <summary>
		/// Universal function to close documents in the end of the scope, or collect them for delayed closing
		/// which will happen if this ScopeManager is disposed.
		/// </summary>
		/// <param name="docInfoOfUnderlyingDocument">The info of the document to close later.</param>
		private void CloseOrCollectForDelayedCloseDocumentInScope(ProjectTranslationDocumentInfo docInfoOfUnderlyingDocument)
		{
			if (this.DelayDocumentClosingOfEveryDocumentToTheEndOfScope)
			{
				// Keyed by document, so a document reached through several entries is closed only
				// once.
				if (!this.UnclosedDocuments.ContainsKey(actDoc))
				{
					UnclosedDocuments.Add(actDoc, docInfoOfUnderlyingDocument);
				}
			}
			else
			{
				CloseDocumentAndUndoRedo(docInfoOfUnderlyingDocument);
            }
		}
		
		/// <summary>
		/// Closes the documents whose closing was delayed to the end of the scope.
		/// </summary>
		private void CloseAllUnclosedScopeDocuments()
		{
			foreach (var kv in UnclosedDocuments)
			{
				// CloseDocumentAndUndoRedo acts on actDoc, so actDoc is pointed at each delayed
				// document in turn and cleared afterwards.
				actDoc = kv.Key;
				CloseDocumentAndUndoRedo(kv.Value);
			}
			UnclosedDocuments.Clear();
			actDoc = null;
		}

		/// <summary>
		/// Closes the document and undo/redo performed in it.
		/// </summary>
		/// <param name="docInfoOfUnderlyingDocument">The document info to close.</param>
		private void CloseDocumentAndUndoRedo(ProjectTranslationDocumentInfo docInfoOfUnderlyingDocument)
		{
			// Closing undo snapshot
			if (!suppressUndo)
			{
				// Close if there is one open.
				if (actDoc.Accessor.HasFullUndoCopy)
				{
					actDoc.Accessor.CloseFullCopy(undoMessage);
				}

				docsWithOpenFullCopy.Remove(docInfoOfUnderlyingDocument);
			}

			// Clear undo/redo lists if it is needed
			if (this.clearUndoLists)
			{
				actDoc.Accessor.ClearUndoRedoLists();
			}

			this.saveDocument(actDoc);

			// Close document if it has to (we opened it)
			if (!keepDocumentsOpen && this.docInfos.Count(
				otherDoc => otherDoc.DocumentGuid == actDoc.DocumentGuid) == 1 && this.docsToClose.Contains(docInfoOfUnderlyingDocument))
			{
				projectDoc.CloseDocument(actDoc);
				this.docsToClose.Remove(docInfoOfUnderlyingDocument);
			}
        }
        
        #endregion

		private void saveDocument(Document doc)
		{
			// A read-only scope never saves.
			if (isReadOnlyScope)
			{
				return;
			}

			projectDoc.SaveDocument(doc);
		}

		public delegate void SaveDocumentFunc(TranslationDocument doc);

		#region Disposability
		public void Dispose()
		{
			dispose(true);
		}
		#endregion

		#region Disposable pattern implementation
		private void dispose(bool disposing)
		{
			if (!disposed && disposing)
			{
                // Delayed documents go first, so their undo copies close with the normal message
                // and leave docsWithOpenFullCopy. What remains in that list belongs to documents
                // whose iteration did not finish.
                CloseAllUnclosedScopeDocuments();

                foreach (var docInfo in this.docsWithOpenFullCopy.Where(x => x.Document != null))
				{
					if (docInfo.Document.Accessor.MaintainUndoRedo && docInfo.Document.Accessor.HasFullUndoCopy)
					{
						docInfo.Document.Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString(
															"UndoMessage.FailedOperation"));
					}
				}

				// The documents still in the list should be closed.
				foreach (var docToClose in this.docsToClose.Where(x => x.Document != null))
				{
					saveDocument(docToClose.Document);
					projectDoc.CloseDocument(docToClose.Document);
				}
			}
			// Set even when disposing is false. Once it is true, getNextItems throws
			// ObjectDisposedException and a second Dispose does nothing.
			disposed = true;
		}

		private bool disposed = false;
		#endregion
	}
}
