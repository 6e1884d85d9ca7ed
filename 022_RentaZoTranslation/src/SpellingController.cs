/*
 * Walks the target segments of a translation document looking for misspelled words and keeps the
 * current position in shared fields: the active row, the active word index, and the row and word
 * where checking began. FindNextError repeatedly calls GetNextWordBatch when the engine is an
 * MSWordSpeller, or GetNextWord for any other engine, until a wrong word is found that spelling
 * memory cannot auto-correct or the walk ends. In wrap-around mode the walk continues from row 0
 * after the last row, and the restarted flag and first positions decide when the start point has
 * been reached again. ReplaceWord edits the document and shifts the cached spelling and grammar
 * error ranges of that row. The constructor taking an ignore-list registry, a non-translatable
 * manager and a spelling memory has no document and serves single-word checks such as
 * IsWordCorrect and GetSuggestionsForQA, backed by bounded caches that only that constructor
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils;
using RentaZo.Controls;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using RentaZo.Common.Interfaces;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.SpellCheck;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Controls.EditBox;
using System.Threading.Tasks;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Translation.SpellingGrammar;
using RentaZo.Common;
using RentaZo.Translation.SpellingGrammar.Spelling;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation {
	public class SpellingController {

		/// <summary>
		/// Handlers receive a one-based row number, activeSegmentPos + 1, except in
		/// checkReachEndInNoWrapMode, which passes activeSegmentPos itself when it equals RowCount.
		/// The event is raised without a null check, so the document-walking methods expect a
		/// subscriber.
		/// </summary>
		public delegate void SegmentChangedDelegate(int index);
		public event SegmentChangedDelegate segmentChanged;

		// Not more than 2K characters in each batch
		private const int batchSize = 2000;
		/// <summary>
		/// Text of the word last stepped onto; FindNextError reports it and AutoCorrect looks it up
		/// in spelling memory.
		/// </summary>
		private string activeWord;
		/// <summary>
		/// Plain-text range of activeWord inside activeSegment, the range that ReplaceWord
		/// rewrites.
		/// </summary>
		private IntRange activeWordRange;
		/// <summary>
		/// Index into the NormalizeWords array of the active row; -1 means "before the first word",
		/// because each step increments it before reading.
		/// </summary>
		private int activeWordPos;
		private int activeSegmentPos;
		/// <summary>
		/// Row at which GetNextWord last raised segmentChanged, used to throttle notifications; -1
		/// until the first report.
		/// </summary>
		private int prevActiveSegmentPos;

		public string ActiveWord {
			get { return activeWord; }
		}

		/// <summary>
		/// Position where checking began. Wrap-around ends when the walk returns to firstSegmentPos
		/// and firstWordPos after restarting; firstWordPos -1 means checking started before the
		/// first word of that row.
		/// </summary>
		private int firstSegmentPos, firstWordPos, firstCharPos;

		/// <summary>
		/// When true, passing the last row continues at row 0. checkReachEndInNoWrapMode also turns
		/// it on when the user agrees to start over.
		/// </summary>
		public bool IsInWrapAroundMode { get; set; }

		// Interval: a notification will be sent for each 100 segments
		private const int segmentDiff = 100;
		/// <summary>
		/// Row and word index of the first word put into the current batch, so FindReturnedError
		/// can map an error offset in the batch text back to a document word.
		/// </summary>
		private int batchFirstSegmentPos, batchFirstWordPos;
		private List<string> suggestions;

		private ISpellingHostControl translationControl;
		private TranslationDocument translationDocument;
		private RentaZo.Common.Interfaces.InitResult initResult;
		/// <summary>
		/// Replaced on each CreateAsyncTaskForFindNextError call, after the previous source is
		/// cancelled.
		/// </summary>
		private CancellationTokenSource findNextErrorTokenSource = null;
		public CancellationTokenSource FindNextErrorTokenSource {
			get { return findNextErrorTokenSource; }
		}

		public RentaZo.Common.Interfaces.InitResult InitResult {
			get { return initResult; }
		}

		/// <summary>
		/// when all segments are locked, we can't initialize those positions correctly, so
		/// we need a flag to indicate that the logic could run correctly.
		/// </summary>
		private bool allSegmentLocked = false;

		/// <summary>
		/// parameter that indicates if we have restarted to continue spell checking
		/// from the first language entity (word in this case)
		/// this is a special mode of spell checking, normally we shouldn't restart in
		/// the normal case, but in this case we need to check from the 1st entity after
		/// we arrived the last entity.
		/// </summary>
		private bool restarted = false;
		/// <summary>
		/// parameter that indicates if auto correction has done for some texts (words),
		/// so the document will be saved before spell check close.
		/// </summary>
		private bool autoCorrectHasDone = false;

		/// <summary>
		/// Uses the as-you-type checker setting for the target language; for MSWord it reuses the
		/// control's engine instance instead of creating one. Start positions are not initialized
		/// here, so they stay at zero until InitializeStartPosition runs.
		/// </summary>
		public SpellingController(TranslationControl translationControl) {

			this.translationDocument = translationControl.Document;
			this.language = new RentaZo.Languages.Language(this.translationDocument.TargetLangCode);
			this.translationControl = translationControl;

			// Initialize the ignore list controller
			__ignoreListController = new IgnoreListController(translationDocument.ProjectIgnoreLists, language, this.translationDocument.TranslationEnv.SpellingMemory);
			// Settings are keyed by two-letter codes while Language holds a three-letter code.
			var isoCode2 = RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(language.LangCode);

			switch (SpellSettingsController.Instance.GetAsYoutTypeSpellChecker(isoCode2))
			{
				case SpellChecker.MSWord:
					this.spellCheckEngine = translationControl.MSWordSpellCheckEngine;
					break;
				case SpellChecker.Hunspell:
					this.spellCheckEngine = new HunspellSpeller();
					break;
			}
			initResult = spellCheckEngine.Initialize(language.LangCode);
			// On failure the ignore list controller is disposed and the engine uninitialized;
			// callers read InitResult to decide whether to go on.
			if (initResult != InitResult.Success) {
				// Un-init
				__ignoreListController.Dispose();
				spellCheckEngine.UnInitialize(true);
			}

			IsInWrapAroundMode = translationDocument.Accessor.ProjectContext.SpellcheckWrapAround;
		}
		/// <summary>
		/// Creates no engine; InitializeEngine must run before any checking.
		/// </summary>
		public SpellingController(string langISOCode, TranslationDocument translationDocument,
			ISpellingHostControl translationControl, ProjectResourceRegistry projectIgnoreLists)
		{
			this.language = new RentaZo.Languages.Language(langISOCode);
			this.translationControl = translationControl;
			this.translationDocument = translationDocument;
			__ignoreListController = new IgnoreListController(projectIgnoreLists, language, this.translationDocument.TranslationEnv.SpellingMemory);
			// 177's older on-the-fly provider (no view) checks words only: it has no start position
			if (translationControl != null)
				this.InitializeStartPosition();
			this.IsInWrapAroundMode = this.translationDocument.Accessor.ProjectContext.SpellcheckWrapAround;
		}

		/// <summary>
		/// Finds the first row at or after the active row that may be checked, meaning the project
		/// checks locked rows or the row is unlocked. If none is found, it searches rows 0 up to
		/// the active row. Example: with 5 rows, active row 3, rows 3 and 4 locked and row 1
		/// unlocked, the start row becomes 1. If no row qualifies, allSegmentLocked is set and the
		/// stepping methods return EndOfText at once.
		/// </summary>
		public void InitializeStartPosition()
		{
			int curRowIdx = translationControl.ActiveRowNum;
			for (; curRowIdx < translationDocument.Accessor.RowCount; curRowIdx++)
			{
				if (translationDocument.Accessor.ProjectContext.SpellcheckLockedRows || !translationDocument.Accessor[curRowIdx].Decoration.Locked)
				{
					break;
				}
			}
			if (curRowIdx == translationDocument.Accessor.RowCount)
			{
				curRowIdx = 0;
				for (; curRowIdx < translationControl.ActiveRowNum; curRowIdx++)
				{
					if (this.translationDocument.Accessor.ProjectContext.SpellcheckLockedRows || !this.translationDocument.Accessor[curRowIdx].Decoration.Locked)
					{
						break;
					}
				}
				if (curRowIdx == translationControl.ActiveRowNum)
				{
					this.allSegmentLocked = true;
				}
				else
				{
					this.allSegmentLocked = false;
				}
			}
			else
			{
				this.allSegmentLocked = false;
			}
			if (!allSegmentLocked)
			{
				activeSegmentPos = curRowIdx;
				firstSegmentPos = activeSegmentPos;
				prevActiveSegmentPos = -1;
				// The control's selection start is converted into a position inside the segment by
				// SegmentPos.
				int cursorPos = this.translationControl.ActiveTargetCell.SelStart;

				int wordPos = this.translationControl.ActiveTargetCell.SegmentPos(cursorPos);

				// Find words in active translation, find first word where cursor is
				activeSegment = this.translationDocument.Accessor[activeSegmentPos].Target;
				AnalyzedSegment.Word[] words = NormalizeWords(activeSegment);
				activeWordPos = -1;
				// activeWordPos becomes the index before the word that contains or follows the
				// cursor, so the next step's increment lands on that word. Example: words at 0–4
				// and 6–10 with the cursor at 7 give activeWordPos 0, and word 1 is checked next.
				// A cursor at 0, or past the last word, leaves -1.
				if (wordPos > 0)
				{
					for (int i = 0; i < words.Length; i++)
					{
						AnalyzedSegment.Word word = words[i];
						// If word end is after cursor, this is the word
						if (wordPos <= word.Start + word.Length)
						{
							activeWordPos = i - 1;
							break;
						}
					}
				}
				// Cleared because the stepping methods reload the active segment from the
				// document.
				activeSegment = null;

				firstCharPos = wordPos;
				firstWordPos = activeWordPos;

				this.restarted = false;
			}
		}

		/// <summary>
		/// Has no document or host control, so only single-word operations apply. The two caches
		/// exist only when this constructor is used, and setting ignoreNonTranslatablesByQA makes
		/// shouldIgnoreWord use nonTranslatableManager.
		/// </summary>
		public SpellingController(string langISOCode,											  // Language code for spelling
			ProjectResourceRegistry projectIgnoreLists,				// ignored words stored in project
			INonTranslationManager nonTranslatableManager,			// non translatabble patterns
			bool ignoreNonTranslatablesByQA,						// use nontranslatables when check sppelling in qa process
			SpellingMemory spellingMemory							// autocorrect entries stored in QA
			) {
			this.language = new RentaZo.Languages.Language(langISOCode);
			__ignoreListController = new IgnoreListController(projectIgnoreLists, language, spellingMemory);
			this.nonTranslationManagerForQA = nonTranslatableManager;
			this.ignoreNonTranslatablesByQA = ignoreNonTranslatablesByQA;
			qaEngineResultCache = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>(StringComparer.Ordinal);
			qaSuggestionCache = new System.Collections.Concurrent.ConcurrentDictionary<(string, int), List<string>>();

			var isoCode2 = RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(langISOCode);
			// Unlike the control constructor, this uses the general checker setting and always
			// creates a new MSWordSpeller for MSWord.
			switch (SpellSettingsController.Instance.GetSpellChecker(isoCode2))
			{
				case SpellChecker.MSWord:
					this.spellCheckEngine = new MSWordSpeller();
					break;
				case SpellChecker.Hunspell:
					this.spellCheckEngine = new HunspellSpeller();
					break;
			}
			initResult = spellCheckEngine.Initialize(langISOCode);

			if (initResult != InitResult.Success) {
				// Un-init
				__ignoreListController.Dispose();
				spellCheckEngine.UnInitialize(true);
			}
		}

		public int FirstSegmentPosition {
			get { return firstSegmentPos; }
		}

		public int ActiveSegmentPosition {
			get { return activeSegmentPos; }
		}

		public int FirstWordPosition {
			get { return firstWordPos; }
		}

		public int FirstCharPosition {
			get { return firstCharPos; }
		}

		public bool IsWrappedAround { get; private set; }

		/// <summary>
		/// Picks the engine from the general checker setting; for MSWord it takes the shared
		/// SpellCheckingManager instance. The result is stored in InitResult and also returned.
		/// </summary>
		public RentaZo.Common.Interfaces.InitResult InitializeEngine()
		{
			var isoCode2 = RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(language.LangCode);

			switch (SpellSettingsController.Instance.GetSpellChecker(isoCode2))
			{
				case SpellChecker.MSWord:
					this.spellCheckEngine = SpellCheckingManager.Instance.MSWordSpellCheckEngine;
					break;
				case SpellChecker.Hunspell:
					this.spellCheckEngine = new HunspellSpeller();
					break;
			}
			initResult = spellCheckEngine.Initialize(language.LangCode);
			return initResult;
		}

		/// <summary>
		/// The ignore list controller is always disposed; the IgnoreListController getter recreates
		/// it lazily. In dialog mode an MSWordSpeller engine is left initialized when the
		/// as-you-type checker is also MSWord.
		/// </summary>
		public void UnInitializeEngine(bool disposing, bool isDialog = false)
		{
			// Un-init
			if (__ignoreListController != null)
			{
				__ignoreListController.Dispose();
				__ignoreListController = null;
			}
			var isoCode2 = RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(language.LangCode);
			var asYouTypeSpellChecker = SpellSettingsController.Instance.GetAsYoutTypeSpellChecker(isoCode2);
			if (isDialog)
			{
				if (spellCheckEngine is MSWordSpeller)
				{
					if (asYouTypeSpellChecker == SpellChecker.MSWord)
					{
						return;
					}

				}
			}
			if (this.spellCheckEngine != null) {
				this.spellCheckEngine.UnInitialize(disposing);
			}
		}
		/// <summary>
		/// Returns the engine's suggestions from its most recent check, so it depends on the order
		/// of calls.
		/// </summary>
		public List<string> GetSuggestions()
		{
			return spellCheckEngine.GetSuggestions();
		}

		/// <summary>
		/// Cancelling the previous source first makes an earlier search return null at its next
		/// cancellation check. FindNextError runs on a thread-pool task, which is why UI work
		/// inside it goes through SyncInvoke or MessageBox.
		/// </summary>
		public async Task<SpellingError> CreateAsyncTaskForFindNextError() {
			if (findNextErrorTokenSource != null) {
				findNextErrorTokenSource.Cancel();
			}
			findNextErrorTokenSource = new CancellationTokenSource();
			SpellingError ret = await Task.Factory.StartNew(
				() => {
					return FindNextError(findNextErrorTokenSource.Token); 
				}, findNextErrorTokenSource.Token);
			return ret;
		}

		/// <summary>
		/// MSWordSpeller engines check a whole batch of words in one call; other engines check one
		/// word per step. The loop goes on while words are correct or auto-corrected and stops on
		/// an uncorrectable wrong word, at end of text, or on cancellation.
		/// </summary>
		public SpellingError FindNextError(CancellationToken ct) {
			bool batchMode = false;
			if (spellCheckEngine is MSWordSpeller) {
				batchMode = true;
			}

			SpellingState state = SpellingState.EndOfText;
			while (true) {
				try {
					if (ct.IsCancellationRequested) {
						return null;
					}
					if (batchMode) {
						state = GetNextWordBatch(ct);
					} else {
						state = GetNextWord();
					}
				} catch (COMException e) {
					// For this COM error code the user is asked; OK reinitializes the engine and
					// retries the same step, and Cancel ends the search. Any other COM error
					// propagates.
					if (e.ErrorCode == -2146822868) {
						if (MessageBox.Show(Form.ActiveForm, RentaZoResourceManager.Instance.GetString("MSWordSpeller.SpellCheckDictionaryError.Text"),
							RentaZoResourceManager.Instance.GetString("MSWordSpeller.SpellCheckDictionaryError.Caption"),
							MessageBoxButtons.OKCancel,
							MessageBoxIcon.Exclamation) == DialogResult.OK) {
							spellCheckEngine.UnInitialize(false);
							spellCheckEngine.Initialize(language.LangCode);
							continue;
						} else {
							return null;
						}
					} else {
						throw;
					}
				}
				// End of text saves any auto-corrections first, so edits made during the search
				// are not lost when null is returned.
				if (state == SpellingState.EndOfText) {
					SaveDocumentIfNeeded();
					return null;
				} else if (state == SpellingState.Wrong) {
					// A corrected word continues the search; only a word without an auto-correct
					// entry, or one in a locked row, ends it.
					if (!AutoCorrect()) {
						break;
					}
				}
			}
			SaveDocumentIfNeeded();

			if (state == SpellingState.Wrong) {
				// Suggestions come from the engine's last check and are stored in the suggestions
				// field and in the returned error.
				suggestions = spellCheckEngine.GetSuggestions();
				var ret = new SpellingError(activeWord, activeSegment, activeWordRange, activeSegmentPos, suggestions);
				return ret;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Looks activeWord up in the document's spelling memory and replaces it only in unlocked
		/// rows. A locked row returns false, so the word is reported as an error instead. A
		/// successful replacement marks the document for saving.
		/// </summary>
		private bool AutoCorrect() {
			string autoCorrect = translationDocument.TranslationEnv.SpellingMemory.GetAutoCorrect(activeWord);
			if (autoCorrect != null) {
				if (!translationDocument.Accessor.Rows[activeSegmentPos].Decoration.Locked) {
					ReplaceWord(activeSegmentPos, activeWordRange, autoCorrect);
					autoCorrectHasDone = true;
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}

		/// <summary>
		/// Cached error ranges are shifted first, using wordRange measured in the text before
		/// replacement. The plain-text range is then mapped to the change-tracked text and replaced
		/// on the target side. In grammar mode the grammar errors are recomputed afterwards from
		/// the edited text.
		/// </summary>
		public void ReplaceWord(int segmentIdx, IntRange wordRange, String correction, bool isGrammarMode = false) {
			rebuildRowDecorationSpellGrammarErrorsAccordingTocorrection(segmentIdx, wordRange, correction, isGrammarMode);
			Segment target = translationDocument.Accessor[segmentIdx].Target;
			var searchResult = new DocumentEditPosition() {
				Row = segmentIdx,
				Range = target.FinalPlainTextRange2ChangeTrackedRange(wordRange),
				Side = 2
			};
			translationDocument.Replace(searchResult, new ReplaceOptions(correction, true, true, false, false, false, false, false, "", false, true), null);
			if (isGrammarMode) {
				readjustGrammarRangesAfterCorrectionInGrammarMode(segmentIdx);
			}
		}

		/// <summary>
		/// Re-runs the grammar checker on the edited target text. It keeps only the non-grammar
		/// entries of the cached list, appends every fresh grammar error as a grammar entry, and
		/// writes the result as both the row's spelling errors and its grammar errors.
		/// </summary>
		private void readjustGrammarRangesAfterCorrectionInGrammarMode(int segmentIdx) {
			var grammarErrors = RentaZo.TranslationEnvironment.GrammarChecker.GCManager.Instance.CheckGrammar(translationDocument.Accessor[segmentIdx].Target.FinalPlainText, translationDocument.TargetLangCode);
			var spellingErrors = translationDocument.Accessor.Rows[segmentIdx].Decoration.SpellingErrors;
			List<CachedSpellingError> allErrorsList = spellingErrors?.Where(error => !error.IsGrammar).ToList();
			if (allErrorsList == null) {
				allErrorsList = new List<CachedSpellingError>();
			}

			//only add the extra grammar error which LT need manuel addition in Word API. it is not for LT default behavior.
			if (grammarErrors.Count > 0) {
				foreach (var error in grammarErrors) {
					allErrorsList.Add(new CachedSpellingError(error.Start, error.Length, true));
				}
			}
			translationDocument.Accessor.SetSpellingErrors(segmentIdx, allErrorsList);
			translationDocument.Accessor.SetGrammarErrors(segmentIdx, GrammarErrorWithIgnoreOnce.CreateGrammarErrorWithIgnoreOnceFromCachedSpellingErrorList(allErrorsList));
		}

		/// <summary>
		/// lengthDiff is old length minus new length, so it is positive when the correction is
		/// shorter. Example: replacing "an" (2) with "a" (1) gives 1, and an error at 10 after a
		/// word at 5 moves to 9. Nothing is written when the row has no cached list.
		/// </summary>
		private void rebuildRowDecorationSpellGrammarErrorsAccordingTocorrection(int segmentIdx, IntRange wordRange, string correction, bool isGrammarMode) {
			var correctedSpellingErrorsList = new List<CachedSpellingError>();
			int lengthDiff = wordRange.Length - correction.Length;
			if (translationDocument.Accessor.Rows[segmentIdx].Decoration.SpellingErrors != null) {
				foreach (var error in translationDocument.Accessor.Rows[segmentIdx].Decoration.SpellingErrors) {
						if (!isGrammarMode) {
							adjustSpellingErrorRangesInSpellMode(correctedSpellingErrorsList, error, wordRange, correction, lengthDiff);
						} else {
							adjustSpellingErrorRangesInGrammarMode(correctedSpellingErrorsList, error, wordRange, correction, lengthDiff);
						}
				}
				translationDocument.Accessor.SetSpellingErrors(segmentIdx, correctedSpellingErrorsList);
			}
		}

		/// <summary>
		/// Grammar entries that do not start at the replaced word are kept and shifted back by
		/// lengthDiff when they lie after it. Any other entry is dropped unless it is longer than
		/// the word; then its start moves past the correction and its length shrinks by lengthDiff.
		/// Example: entry 5/10, word 5/2, correction "a" gives 6/9.
		/// </summary>
		private void adjustSpellingErrorRangesInGrammarMode(List<CachedSpellingError> correctedSpellingErrorsList, CachedSpellingError error, IntRange wordRange, String correction, int lengthDiff) {
			if (error.IsGrammar && error.Start != wordRange.Start) {
				correctedSpellingErrorsList.Add(new CachedSpellingError(error.Start > wordRange.Start ? error.Start - lengthDiff : error.Start, error.Length, error.IsGrammar));
			} else {
				if (error.Length > wordRange.Length) { // means grmmar error ends at the end of correction.
					correctedSpellingErrorsList.Add(new CachedSpellingError(error.Start + correction.Length, error.Length - lengthDiff, error.IsGrammar));
				}
			}
		}

		/// <summary>
		/// Entries that are grammar errors or start elsewhere are kept. A grammar entry covering
		/// the whole word keeps its start and changes length by lengthDiff; the others shift by
		/// lengthDiff when after the word. Example: entry at 20, 3-letter word at 5 replaced by 5
		/// letters, lengthDiff -2, new start 22. The entry for the word itself survives, with the
		/// correction's length, only if IsWordCorrect still rejects the correction.
		/// </summary>
		private void adjustSpellingErrorRangesInSpellMode(List<CachedSpellingError> correctedSpellingErrorsList, CachedSpellingError error, IntRange wordRange, String correction, int lengthDiff) {
			if (error.IsGrammar || error.Start != wordRange.Start) {
				if (error.IsGrammar && error.Start <= wordRange.Start && error.Start + error.Length > wordRange.End) {//if grammar error,such as an+vowel becomes a+vowel, grammar gap is 2(an==>a), grammar error is from start to end of vowel.
					correctedSpellingErrorsList.Add(new CachedSpellingError(error.Start, error.Length - lengthDiff, error.IsGrammar));
				} else {
					correctedSpellingErrorsList.Add(new CachedSpellingError(error.Start > wordRange.Start ? error.Start - lengthDiff : error.Start, error.Length, error.IsGrammar));
				}
			} else {
				if (!IsWordCorrect(correction)) {
					correctedSpellingErrorsList.Add(new CachedSpellingError(error.Start, correction.Length, error.IsGrammar));
				}
			}
		}

		/// <summary>
		/// Saves only after an auto-correction and refreshes the view through SyncInvoke, because
		/// this can run on the search task. translationControl must therefore be a Control here.
		/// The flag is reset so the next search does not save again.
		/// </summary>
		private void SaveDocumentIfNeeded()
		{
			if (autoCorrectHasDone)
			{
				translationDocument.SaveDocument(null);
				InvokeHelper.SyncInvoke((Control)translationControl, new Action(() =>
				{
					translationControl.UpdateView();
				}));
				autoCorrectHasDone = false;
			}
		}
		/// <summary>
		/// Collects non-ignored words, one per line, from consecutive checkable rows until about
		/// batchSize characters, then checks the whole text with one CheckNextWordInDialogMode
		/// call. segmentSizes gets one entry per row visited, including locked or empty rows with
		/// 0, and counts each word as its length plus one. wrapAroundReached also serves as the
		/// stop flag for a full batch and for the end of a non-wrapping document.
		/// </summary>
		private SpellingState GetNextWordBatch(CancellationToken ct) {
			if (allSegmentLocked)
			{
				return SpellingState.EndOfText;
			}
			if (translationDocument.Accessor.RowCount == 0) {
				return SpellingState.EndOfText;
			}

			List<int> segmentSizes = new List<int>();
			StringBuilder sb = new StringBuilder();
			bool firstWord = true;
			bool wrapAroundReached = false;
			int charCount = 0;
			int segmentLengthUnreported = 0;

			batchFirstWordPos = 0;
			// -1 means no start position was set, so the walk begins at row 0, word 0.
			if (activeSegmentPos == -1 && translationDocument.Accessor.RowCount != 0) {
				firstSegmentPos = firstWordPos = activeSegmentPos = 0;
			}
			batchFirstSegmentPos = activeSegmentPos;
			if (activeSegmentPos != translationDocument.Accessor.RowCount) {
				segmentChanged(activeSegmentPos + 1);
			}

			while (activeSegmentPos < translationDocument.Accessor.RowCount) {
				if (!translationDocument.Accessor[activeSegmentPos].Decoration.Locked || translationDocument.Accessor.ProjectContext.SpellcheckLockedRows) {
					activeSegment = translationDocument.Accessor[activeSegmentPos].Target;
					AnalyzedSegment.Word[] words = NormalizeWords(activeSegment);
					// After restarting, an empty starting row means the walk has come back to its
					// start.
					if (words.Length == 0 && IsInWrapAroundMode && activeSegmentPos == firstSegmentPos && restarted) {
						IsWrappedAround = true;
						wrapAroundReached = true;
						if (charCount == 0) {
							return SpellingState.EndOfText;
						}
					}
					while (activeWordPos < words.Length - 1) {
						// Back at the starting word after restarting: the batch stops, and if
						// nothing was collected the whole check is finished.
						if (IsInWrapAroundMode && activeSegmentPos != -1 && activeSegmentPos == firstSegmentPos && activeWordPos == firstWordPos && restarted) {
							IsWrappedAround = true;
							wrapAroundReached = true;
							if (charCount == 0) {
								return SpellingState.EndOfText;
							}
							break;
						}
						activeWordPos++;
						activeWordRange = IntRange.CreateFromStartLength(words[activeWordPos].Start, words[activeWordPos].Length);
						activeWord = activeSegment.FinalPlainText.Substring(activeWordRange);
						if (!shouldIgnoreWord(activeWord)) {
							if (firstWord) {
								batchFirstWordPos = activeWordPos;
								firstWord = false;
							}

							sb.AppendLine(activeWord);
							charCount += activeWord.Length + 1;
							segmentLengthUnreported += activeWord.Length + 1;
						}

						// The batch is cut once it reaches batchSize, but only after at least one
						// row is recorded, and not when the only recorded row contributed nothing.
						// activeWordPos stays on the last collected word, so the next batch
						// continues after it.
						if (charCount >= batchSize && segmentSizes.Count != 0) {
							if (segmentSizes.Count != 1 || segmentSizes[0] != 0) {
								wrapAroundReached = true;
								break;
							}
						}
					}
				}
				segmentSizes.Add(segmentLengthUnreported);
				segmentLengthUnreported = 0;
				if (wrapAroundReached) {
					break;
				}
				// Moving past the last row either restarts at row 0 with restarted set, or ends
				// the batch when not wrapping.
				if (activeSegmentPos < translationDocument.Accessor.RowCount) {
					activeSegmentPos++;
					if (activeSegmentPos == translationDocument.Accessor.RowCount) {
						if (IsInWrapAroundMode) {
							this.restarted = true;
							activeSegmentPos = 0;
						} else {
							wrapAroundReached = true;
							break;
						}
					}
					activeWordPos = -1;
				}
			}
			SpellingState spellCheckState;
			string toCheck = sb.ToString();
			// Nothing left to check: the user is asked whether to start over. Continuing forces
			// wrap mode and a restart from row 0, and returns Correct so FindNextError loops into
			// a new batch.
			if (toCheck.Length == 0) {
				if (this.checkReachEndInNoWrapMode()) {
					return SpellingState.EndOfText;
				}
				IsInWrapAroundMode = true;
				this.restarted = true;
				activeSegmentPos = 0;
				activeWordPos = -1;
				return SpellingState.Correct;
			}
			try
			{
				var msWordSpeller = spellCheckEngine as MSWordSpeller;
				if (msWordSpeller == null)
				{
					return SpellingState.EndOfText;
				}
				if (msWordSpeller.CheckNextWordInDialogMode(toCheck))
				{
					spellCheckState = SpellingState.Correct;
				}
				else
				{
					FindReturnedError(segmentSizes);
					spellCheckState = SpellingState.Wrong;
				}
			} catch (NullReferenceException) {
				if (ct.IsCancellationRequested) {
					return SpellingState.EndOfText;
				}
				throw;
			}
			return spellCheckState;
		}

		/// <summary>
		/// SpellingErrorPos is a character offset into the batch text. Whole row sizes are
		/// subtracted until the row containing the offset is reached. That row's words are then
		/// walked again, from batchFirstWordPos for the first row, skipping ignored words exactly
		/// as the batch was built, until the word spanning the offset is found. The row index is
		/// taken modulo RowCount because a batch can wrap from the last row to row 0.
		/// </summary>
		private void FindReturnedError(List<int> segmentSizes) {
			var msWordSpeller = spellCheckEngine as MSWordSpeller;
			if (msWordSpeller == null)
			{
				return;
			}
			int errorPos = msWordSpeller.SpellingErrorPos;
			int segIdx = 0;
			int wordPos = 0;
			int segCharCount = 0;
			int wordIdx = -1;
			string foundWord = "";

			// Example: segmentSizes [6, 10] and offset 10. Row 0 ends at 6, so row 1 is searched.
			// "abc" spans 6–8 and moves the count to 10. "defgh" starting at 10 covers the offset
			// and is the error word.
			while (segCharCount <= errorPos) {
				if (segCharCount + segmentSizes[segIdx] <= errorPos ) {
					segCharCount += segmentSizes[segIdx];
					segIdx++;
				} else {
					Segment segment = translationDocument.Accessor[(batchFirstSegmentPos + segIdx) % translationDocument.Accessor.RowCount].Target;
					AnalyzedSegment.Word[] words = NormalizeWords(segment);
					if (segIdx == 0) {
						wordIdx = batchFirstWordPos - 1;
					} else {
						wordIdx = -1;
					}
					while (true) {
						wordIdx++;
						wordPos = words[wordIdx].Start;
						int length = words[wordIdx].Length;
						foundWord = segment.FinalView.PlainText.Substring(wordPos, length);
						bool isErrorWord = (segCharCount + foundWord.Length > errorPos);
						if (!shouldIgnoreWord(foundWord)) {
							if (isErrorWord) {
								break;
							}
							segCharCount += foundWord.Length + 1;
						}
						if (segCharCount <= errorPos) {
							continue;
						} else {
							// Found error word
							break;
						}
					}
					break;
				}
			}
			// The error word becomes the active position, so the next batch starts right after it.
			activeWord = foundWord;
			activeWordPos = wordIdx;
			activeWordRange = IntRange.CreateFromStartLength(wordPos, foundWord.Length);
			activeSegmentPos = (batchFirstSegmentPos + segIdx) % translationDocument.Accessor.RowCount;
			activeSegment = translationDocument.Accessor[activeSegmentPos].Target;
			segmentChanged(activeSegmentPos + 1);
		}

		/// <summary>
		/// Advances one word, moving to the next checkable row with words when the current row is
		/// exhausted. It checks wrap-around completion and end of document along the way and
		/// returns Correct, Wrong or EndOfText for that single word.
		/// </summary>
		private SpellingState GetNextWord() {
			if (allSegmentLocked)
			{
				return SpellingState.EndOfText;
			}
			if (activeSegmentPos == -1) {
				if (translationDocument.Accessor.RowCount == 0) {
					return SpellingState.EndOfText;
				} 
				firstSegmentPos = firstWordPos = 0;
				activeSegment = translationDocument.Accessor[0].Target;
				activeSegmentPos = 0;
				AnalyzedSegment.Word[] words = NormalizeWords(activeSegment);
				if (words.Length == 0) {
					return SpellingState.EndOfText;
				} 
				activeWord = activeSegment.FinalPlainText.Substring(words[0].Start, words[0].Length);
				activeWordPos = 0;
				activeWordRange = IntRange.CreateFromStartLength(words[0].Start, activeWord.Length);
				if (shouldIgnoreWord(activeWord)) {
					return SpellingState.Correct;
				}
				if (spellCheckEngine.CheckNextWord(activeWord)) {
					return SpellingState.Correct; 
				}
				return SpellingState.Wrong;
			} else {
				// After restarting, reaching the exact starting word ends a wrap-around run.
				if (IsInWrapAroundMode && activeSegmentPos != -1 && activeWordPos != -1 && activeSegmentPos == firstSegmentPos && activeWordPos == firstWordPos && restarted) {
					this.IsWrappedAround = true;
					segmentChanged(activeSegmentPos + 1);
					return SpellingState.EndOfText;
				}
					

				// Notifies every segmentDiff rows, or when the position has moved back past the
				// last report after a wrap.
				if (((activeSegmentPos - prevActiveSegmentPos) >= segmentDiff)|| (prevActiveSegmentPos > activeSegmentPos)) {
					prevActiveSegmentPos = activeSegmentPos;
					segmentChanged(activeSegmentPos + 1);
				}
				activeSegment = translationDocument.Accessor[activeSegmentPos].Target;
				AnalyzedSegment.Word[] words = NormalizeWords(activeSegment);
				if (activeWordPos < words.Length - 1) {
					activeWordPos++;
					activeWord = activeSegment.FinalPlainText.Substring(words[activeWordPos].Start, words[activeWordPos].Length);
					activeWordRange = IntRange.CreateFromStartLength(words[activeWordPos].Start, words[activeWordPos].Length);
					if (shouldIgnoreWord(activeWord)) {
						return SpellingState.Correct;
					}
					if (spellCheckEngine.CheckNextWord(activeWord)) {
						return SpellingState.Correct; 
					} else {
						return SpellingState.Wrong;
					}
				} else {
					// end of words in segment, get next segment

					if (IsInWrapAroundMode) {
						// Wrap-around ends at a row boundary when the check started at row 0 and
						// this is the last row, when this is the row just before the start row, or
						// when this is the starting position after restarting.
						if (firstSegmentPos == 0 && activeSegmentPos == translationDocument.Accessor.RowCount - 1 ||
							( firstSegmentPos - 1 == activeSegmentPos && activeWordPos == 0) ||
							(firstSegmentPos == activeSegmentPos && activeWordPos == firstWordPos && restarted)) {
							// last word of last segment
							IsWrappedAround = true;
							segmentChanged(activeSegmentPos + 1);
							return SpellingState.EndOfText;
						}
					}

					checkReachEndInNoWrapMode();
					if (!IsInWrapAroundMode && activeSegmentPos == translationDocument.Accessor.RowCount) {
						return SpellingState.EndOfText;
					}

					// Advances to the next row that has words. Locked rows are skipped unless the
					// project checks locked rows. Passing the end either restarts at row 0 or ends
					// the check.
					while (true) {
						activeSegmentPos++;
						if (checkReachEndInNoWrapMode()) {
							return SpellingState.EndOfText;
						}
						if (IsInWrapAroundMode && activeSegmentPos == translationDocument.Accessor.RowCount) {
							this.restarted = true;
							activeSegmentPos = 0;
						}
						while (!translationDocument.Accessor.ProjectContext.SpellcheckLockedRows && activeSegmentPos < translationDocument.Accessor.RowCount && translationDocument.Accessor[activeSegmentPos].Decoration.Locked) {
							activeSegmentPos++;
						}
						// Locked rows ran to the end while the start was not row 0: restart at 0
						// and skip locked rows before the start row.
						if (!translationDocument.Accessor.ProjectContext.SpellcheckLockedRows && IsInWrapAroundMode && activeSegmentPos == translationDocument.Accessor.RowCount && firstSegmentPos != 0) {
							activeSegmentPos = 0;
							this.restarted = true;
							while (activeSegmentPos < firstSegmentPos && translationDocument.Accessor[activeSegmentPos].Decoration.Locked) {
								activeSegmentPos++;
							}
						}
						if (!IsInWrapAroundMode && activeSegmentPos == translationDocument.Accessor.RowCount) {
							return SpellingState.EndOfText;
						}
						if (IsInWrapAroundMode) {
							// A check that began before the first word of its row ends when it
							// returns to that row.
							if ((firstSegmentPos == 0 && firstWordPos == -1 && activeSegmentPos == translationDocument.Accessor.RowCount) ||
								(activeSegmentPos == firstSegmentPos && firstWordPos == -1)) {
								this.IsWrappedAround = true;
								segmentChanged(activeSegmentPos + 1);
								return SpellingState.EndOfText;
							}
						}
						activeSegment = translationDocument.Accessor[activeSegmentPos].Target;
						words = NormalizeWords(activeSegment);
						if (words.Length != 0) {
							break;
						}
					}

					words = NormalizeWords(activeSegment);
					activeWordPos = 0;
					activeWord = activeSegment.FinalPlainText.Substring(words[0].Start, words[0].Length);
					activeWordRange = IntRange.CreateFromStartLength(words[0].Start, words[0].Length);
					if (shouldIgnoreWord(activeWord)) {
						return SpellingState.Correct;
					}
					if (spellCheckEngine.CheckNextWord(activeWord)) {
						return SpellingState.Correct; 
					} else {
						return SpellingState.Wrong;
					}
				}
			}
		}


		/// <summary>
		/// Acts only when not wrapping and the position is past the last row. Yes turns wrap mode
		/// on and returns false, so the caller keeps going; No returns true, meaning stop.
		/// </summary>
		bool checkReachEndInNoWrapMode() {
			if (!IsInWrapAroundMode && activeSegmentPos == translationDocument.Accessor.RowCount) {
				segmentChanged(activeSegmentPos);
				string title = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
				StringBuilder msg = new StringBuilder();
				msg.AppendLine(RentaZoResourceManager.Instance.GetString("Spelling.NoErrors"));
				msg.Append(RentaZoResourceManager.Instance.GetString("Spelling.StartFromBeginning"));
				if (DialogResult.Yes == MessageBox.Show(msg.ToString(), title, MessageBoxButtons.YesNo, MessageBoxIcon.Question)) {
					// Start from the beginning
					IsInWrapAroundMode = true;
					return false;
				} else {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Accepts the word when the ignore list matches its trimmed form, its form without
		/// trailing punctuation, or the trimmed form plus a period when trimming found punctuation.
		/// Otherwise the untrimmed word goes to the engine.
		/// </summary>
		public bool IsWordCorrect(String word) {
			string trimmedWord;
			bool punctuation = false;
			WordTrimmer.GetTrimmedWord(word, out trimmedWord, out punctuation);
			if (shouldIgnoreWord(trimmedWord) || shouldIgnoreWord(trimTrailingPunct(word)))
			{
				return true;
			}
			if(punctuation && shouldIgnoreWord(trimmedWord + "."))
			{
				return true;
			}
			if (checkWordWithEngine(word))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Without the QA cache every call goes to the engine. With it, results are cached per
		/// exact word, and the whole cache is cleared once it holds qaCacheMaxEntries entries.
		/// </summary>
		bool checkWordWithEngine(string word)
		{
			if (qaEngineResultCache == null)
			{
				return spellCheckEngine.CheckNextWord(word);
			}
			if (qaEngineResultCache.TryGetValue(word, out var cachedResult))
			{
				return cachedResult;
			}
			bool ret = spellCheckEngine.CheckNextWord(word);
			if (qaEngineResultCache.Count >= qaCacheMaxEntries)
			{
				qaEngineResultCache.Clear();
			}
			qaEngineResultCache[word] = ret;
			return ret;
		}
		/// <summary>
		/// Strips trailing punctuation only: "word?!" gives "word", and a string made only of
		/// punctuation gives "".
		/// </summary>
		string trimTrailingPunct(string s) {
			int i = s.Length;
			while (i > 0 && Char.IsPunctuation(s[i - 1])) {
				i--;
			}
			return s.Substring(0, i);
		}
		/// <summary>
		/// HunspellSpeller gets the word unchanged. For MSWordSpeller the word is trimmed,
		/// unlimited suggestions are requested, and the split-off prefix and suffix are put back
		/// around each suggestion. Any other engine yields null.
		/// </summary>
		public List<string> GetSuggestions(string word) {
			if (spellCheckEngine is HunspellSpeller)
			{
				var hunspeller = spellCheckEngine as HunspellSpeller;
				if (hunspeller == null)
				{
					return null;
				}
				return hunspeller.GetSuggestions(word);
			}
			else
			{
				var msWord = spellCheckEngine as MSWordSpeller;
				if (msWord == null)
				{
					return null;
				}
				string trimmedWord = null;
				string wordPre, wordPost;
				bool punct;
				WordTrimmer.TrimWord(word, out trimmedWord, out wordPre, out wordPost, out punct);
				msWord.CheckNextWordFillSuggestions(trimmedWord, int.MaxValue);

				return msWord.GetSuggestions().Select(s => wordPre + s + wordPost).ToList();
			}
		}

		/// <summary>
		/// Returns spell checker suggestions limited to maxSuggestions.
		/// </summary>
		/// <param name="word">The word to check.</param>
		/// <param name="maxSuggestions">Maximum suggestions to return (e.g., 8).</param>
		/// <returns>
		/// Null if the word is correct; empty list if incorrect with no suggestions;
		/// otherwise up to maxSuggestions suggestions (reconstructed with pre/post punctuation).
		/// </returns>
		public List<string> GetSuggestionsForQA(string word, int maxSuggestions) {
			// Cached lists are stored and returned as copies, so a caller changing its list does
			// not change the cache; a null result is cached as well.
			if (qaSuggestionCache == null) {
				return getSuggestionsLimited(word, maxSuggestions);
			}
			var cacheKey = (word, maxSuggestions);
			if (qaSuggestionCache.TryGetValue(cacheKey, out var cachedSuggestions)) {
				return cachedSuggestions == null ? null : new List<string>(cachedSuggestions);
			}
			var suggestions = getSuggestionsLimited(word, maxSuggestions);
			if (qaSuggestionCache.Count >= qaCacheMaxEntries) {
				qaSuggestionCache.Clear();
			}
			qaSuggestionCache[cacheKey] = suggestions == null ? null : new List<string>(suggestions);
			return suggestions;
		}

		/// <summary>
		/// HunspellSpeller results are cut to maxSuggestions, with a negative limit taken as zero.
		/// MSWordSpeller receives the limit directly, and its suggestions get the trimmed prefix
		/// and suffix back.
		/// </summary>
		private List<string> getSuggestionsLimited(string word, int maxSuggestions) {
			if (spellCheckEngine is HunspellSpeller) {
				var hunspeller = spellCheckEngine as HunspellSpeller;
				if (hunspeller == null)
					return null;
				var all = hunspeller.GetSuggestions(word);
				if (all != null && all.Count > maxSuggestions)
					return all.Take(Math.Max(maxSuggestions, 0)).ToList();
				return all;
			} else {
				var msWord = spellCheckEngine as MSWordSpeller;
				if (msWord == null)
					return null;
				WordTrimmer.TrimWord(word, out var trimmedWord, out var wordPre, out var wordPost, out var punct);
				bool isCorrect = msWord.CheckNextWordFillSuggestions(trimmedWord, maxSuggestions);
				if (isCorrect)
					return new List<string>();
				return msWord.GetSuggestions().Select(s => wordPre + s + wordPost).ToList();
			}
		}

		public void AddWordToDefaultIgnoreList(string word)
		{
			// Goes through the getter, so the controller is recreated if disposed and its
			// resources refreshed first.
			this.IgnoreListController.AddWordToDefaultIgnoreList(word);
		}

		/// <summary>
		/// Every word index and offset in this class refers to this array, so batch building,
		/// FindReturnedError and the stepping methods must use the same normalization.
		/// </summary>
		public RentaZo.CoreStructures.AnalyzedSegment.Word[] NormalizeWords(Segment segment) {
			return WordNormalizer.NormalizeWords(AnalyzedSegment.BuildWords(segment.FinalView));
		}

		/// <summary>
		/// The ignore list is checked first. Then, if enabled, the word is looked up as a one-word
		/// segment among the non-translatables, and any hit ignores it. When
		/// ignoreNonTranslatablesByQA is set, it decides and nonTranslationManagerForQA is used;
		/// otherwise the user setting and the document's manager apply.
		/// </summary>
		bool shouldIgnoreWord(string word)
		{
			if (IgnoreListController.ShouldIgnore(word))
			{
				return true;
			}

			bool useQAYNim = ignoreNonTranslatablesByQA.HasValue;
			if (!useQAYNim && UserApplicationData.Instance.SpellingIgnoreNonTranslatables || useQAYNim && ignoreNonTranslatablesByQA.Value) {
				var firstSegment = new SegmentBuilder();
				firstSegment.AppendString(word, null);
				var lookupOptions = new NonVeldeVikLookUpOptions(false, RentaZo.Languages.LanguageData.IsCCJK(this.language), true, null);
				INonTranslationManager manager;
				manager = useQAYNim ? this.nonTranslationManagerForQA : this.translationDocument.TranslationEnv.NonTranslatableManager;
				NonTranslatableHit[] nonTranslHits = manager.Lookup(firstSegment.ToSegment(), out _, lookupOptions);
				if (nonTranslHits.Any()) {
					return true;
				}
			}
			return false;
		}

		public IgnoreListController IgnoreListController
		{
			// Recreates a disposed controller from the document's ignore lists and spelling
			// memory, which needs translationDocument, and refreshes its resources on every
			// access.
			get {
				if (__ignoreListController == null)
				{
					__ignoreListController = new IgnoreListController(this.translationDocument.ProjectIgnoreLists, this.language, this.translationDocument.TranslationEnv.SpellingMemory);
				}
				__ignoreListController.RefreshResources();
				return __ignoreListController;
			}
		}

		/// <summary>
		/// Setting a value switches shouldIgnoreWord to the QA branch, which uses
		/// nonTranslationManagerForQA.
		/// </summary>
		public bool IgnoreNonTranslatablesQA
		{
			set { this.ignoreNonTranslatablesByQA = value; }
		}

		#region State
		private IgnoreListController __ignoreListController = null;
		private bool? ignoreNonTranslatablesByQA = null;
		private INonTranslationManager nonTranslationManagerForQA = null;
		private Segment activeSegment;
		private RentaZo.Languages.Language language;

		/// <summary>
		/// Chosen by a constructor or InitializeEngine; used for every word check and suggestion
		/// request.
		/// </summary>
		private ISpeller spellCheckEngine;

		/// <summary>
		/// Caches word spell-check results to avoid double COM round-trips when
		/// the same word is checked repeatedly.
		/// </summary>
		private readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> qaEngineResultCache;
		/// <summary>
		/// Caches result of GetSuggestionsForQA by (word, maxSuggestions) to avoid repeated COM calls
		/// when the same misspelled word is analyzed and bulk replace iterates over multiple
		/// occurrences. Cache entries hold defensive lists.
		/// </summary>
		private readonly System.Collections.Concurrent.ConcurrentDictionary<(string Word, int MaxSuggestions), List<string>> qaSuggestionCache;
		/// <summary>
		/// Reaching this count clears the whole cache instead of evicting single entries.
		/// </summary>
		private const int qaCacheMaxEntries = 100000;
		#endregion
	}
}
