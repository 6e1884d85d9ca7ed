/*
 * Runs a find/replace session across several documents. Actualize stores the search options and
 * the start and limit positions, and ends any document a previous session left open. Each FindNext
 * call then searches the current document from just after the last hit. When that document has no
 * more hits, FindNext may wrap once to its top, then moves on to the next document in the list.
 * Documents come either as open searchable documents or as project document infos, which are
 * opened on demand and closed again when done. Replace works on the document FindNext left
 * current, and hits and replacements can be collected as warnings in a bindable list.
 */
#region

#region

using System;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Termbase.GUI;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using RentaZo.Translation;
using RentaZo.Termbase;
using RentaZo.TranslationEnvironment;
using RentaZo.Application;
using RentaZo.QAInterfaces;
using RentaZo.QA;
using RentaZo.QA.GUI;

using RentaZo.Common.Data;
using Bridarix.Utils.GUI;
using Bridarix.Utils.Delegates;
using System.Collections.Generic;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.LogicAndData.FindReplace;

#endregion

#endregion

namespace RentaZo.Project
{
    /// <summary>
    /// A Find and replace segment, megtalált szó, vagy replace próba lista.
    /// </summary>
    public partial class FindReplaceController
    {
        #region Private variables
        /// <summary>
        /// Type of current find operation (Match case option)
        /// </summary>
        private bool prevMatchCase, prevWholeWords, prevWrapAround;

        /// <summary>
        /// Type of current find operation (searchin on target/source)
        /// </summary>
        private int prevSourceTarget;

        /// <summary>
        /// Already-open documents to search. When this is non-null it takes precedence over
        /// actualDocInfos, both when choosing the next document and when reporting the document
        /// count.
        /// </summary>
        private ISearchable[] actualISearchableDocuments;
        /// <summary>
        /// Project document infos searched when actualISearchableDocuments is null. An info whose
        /// Document is null is opened by getNextISearchable.
        /// </summary>
        private ProjectTranslationDocumentInfo[] actualDocInfos;
        /// <summary>
        /// Set when getNextISearchable had to open the document itself. finishedActualISearchable
        /// then closes that document again and clears the info's Document.
        /// </summary>
        private bool needToCloseActualTrdoc = false;
        /// <summary>
        /// Index into whichever list is active. FindNext advances it when the current document
        /// yields no more hits.
        /// </summary>
        private int actualDocumentIndex;

        /// <summary>
        /// fromPosition is where the next search resumes, and it moves past each hit. limitPosition
        /// is an upper bound, used only in its own document and only while wrapping or when the
        /// caller gave an explicit limit.
        /// </summary>
        private DocFindPosition fromPosition, limitPosition;

        /// <summary>
        /// Null between documents, so the next FindNext fetches and starts the document at
        /// actualDocumentIndex.
        /// </summary>
        private ISearchable currentlySearched;

        /// <summary>
        /// True once the current document has been restarted from its top. It prevents a second
        /// wrap and switches on the limit position.
        /// </summary>
        private bool wrappingAround;

        /// <summary>
        /// True when the caller supplied a limit, so the limit applies even before wrapping.
        /// Without one, the limit equals the start, so it only stops the wrapped pass at the
        /// original start.
        /// </summary>
        private bool alwaysForwardLimitPosition;

        /// <summary>
        /// When the document's search began at its very start, wrapping would only repeat the same
        /// ground, so FindNext skips the wrap.
        /// </summary>
        private bool actualDocumentStartedFromBeginning;

        /// <summary>
        /// A find/replace figyelmeztetések listája.
        /// </summary>
        private SortableBindingList<SegmentCheckDisplayInfo> frWarnings;

        #endregion

        #region Constructor, Properties

        /// <summary>
        /// Raised on each hit with the total document count, the 1-based document number, the
        /// segment count and the 1-based row. The last argument is true only for a single find,
        /// that is, neither replace-all nor mark-all.
        /// </summary>
        public event FindReplaceCurrentPositionChangedDeleagte CurrentSearchPositionChanged = null;

        #endregion


        #region public Member functions

        /// <summary>
        /// Állapotot nullázza. 
        /// </summary>
        public void Actualize(ISearchable[] docs, DocumentEditPosition fromPosition, DocumentEditPosition limitPosition,
            int st, bool matchCase, bool wholeWords, bool wrapAround)
        {
            // These options are reused by every findInDocument call until the next Actualize.
            this.prevMatchCase = matchCase;
            this.prevWholeWords = wholeWords;
            this.prevWrapAround = wrapAround;
            this.prevSourceTarget = st;

            // The session always restarts at the first document of the given list.
            this.actualISearchableDocuments = docs;
            this.actualDocumentIndex = 0;

            // Both positions carry document index 0, so they only affect the first document. Later
            // documents are searched from start to end, because findInDocument receives them only
            // while the indexes match.
            this.fromPosition = new DocFindPosition(0, fromPosition);
            // With no limit given, the limit is the start position itself, so a wrapped pass stops
            // where the search began.
            this.limitPosition = new DocFindPosition(0, limitPosition ?? fromPosition);
            this.alwaysForwardLimitPosition = limitPosition != null;

            // Each session gets a new list object. Earlier warnings are dropped from
            // FindReplaceWarnings, although holders of the old list still keep it.
            this.frWarnings = new SortableBindingList<SegmentCheckDisplayInfo>();

            // Ends whatever document a previous session left current, saving it and closing its
            // undo copy, before this session starts.
            Finished();

            // When the active window holds a searchable document, its control's active row is
            // saved before searching begins.
            if (RentaZoApp.Instance.WindowManager.ActiveDocument is ISearchable)
            {
                (RentaZoApp.Instance.WindowManager.ActiveDocument.DocumentControl as IComplexSearchable).SaveActiveRow();
            }
        }

        /// <summary>
        /// Állapotot nullázza. 
        /// </summary>
        public void Actualize(ProjectTranslationDocumentInfo[] docs, DocumentEditPosition fromPosition, DocumentEditPosition limitPosition,
            int st, bool matchCase, bool wholeWords, bool wrapAround)
        {
            // Reuses the common setup with an empty array and then switches the source to the
            // infos. The order matters: the other overload leaves actualISearchableDocuments set,
            // and that list would take precedence over the infos.
            this.Actualize(new ISearchable[0], fromPosition, limitPosition, st, matchCase, wholeWords, wrapAround);
            this.actualISearchableDocuments = null;
            this.actualDocInfos = docs;
        }

        /// <summary>
        /// Állapotot nullázza, majd megkeresi a következő találatot.
        /// </summary>
        /// <param name="text">Szöveg</param>
        /// <param name="replaceAll">true-val undo listák nyitása/zárása</param>
        /// <param name="markAll">Minden találatot megjelöl.</param>
        /// <returns></returns>
        public DocumentEditPosition FindNext(string text, bool replaceAll, bool markAll,
            ISearchable[] docs, DocumentEditPosition fromPosition, DocumentEditPosition limitPosition,
            int st, bool matchCase, bool wholeWords, bool wrapAround, bool addWarningForMatch)
        {
            // Starts a new session and immediately looks for its first hit.
            this.Actualize(docs, fromPosition, limitPosition, st, matchCase, wholeWords, wrapAround);
            return this.FindNext(text, replaceAll, markAll, addWarningForMatch);
        }

        /// <summary>
        /// Continues the current session and returns the next hit, or null when no document has any
        /// more. It recurses once to wrap the current document and once per step to the next
        /// document, so the recursion depth grows with the number of documents.
        /// </summary>
        public DocumentEditPosition FindNext(string text, bool replaceAll, bool markAll, bool addWarningForMatch)
        {
            // 1. Megkeressük, melyik kell kereséshez. 
            if (currentlySearched == null)
            {
                // In replace-all mode, fetching the document also opens a full undo copy.
                // finishedActualISearchable closes it under the replace-all undo message.
                currentlySearched = this.getNextISearchable(actualDocumentIndex, replaceAll);
                if (currentlySearched != null)
                {
                    // 1.1 ha újrdokumentum.
                    currentlySearched.StartSearch(replaceAll, markAll);
                    // Every newly started document begins unwrapped.
                    wrappingAround = false;
                }
                if (this.fromPosition == null)
                {
                    return null;
                }
                // Worked example: a start at row 5, char 3 of document 0 gives false, so a miss
                // there wraps to the top. In document 1, DocumentIndex 0 differs from 1, which
                // gives true, so there is no wrap.
                this.actualDocumentStartedFromBeginning = this.fromPosition.DocumentIndex != this.actualDocumentIndex ||
                    this.fromPosition.PositionInsideDocument == null ||
                    (this.fromPosition.PositionInsideDocument.Row == 0 &&
                     this.fromPosition.PositionInsideDocument.CharPos == 0);
            }
            // The active list has no document at this index, so the session has nothing more to
            // search.
            if (currentlySearched == null)
            {
                return null;
            }

            // An exact type match, so subclasses are not covered. The replace-all flag is set only
            // for the duration of this search and is reset right after it.
            if (currentlySearched.GetType() == typeof(TMDirectEditDocument))
            {
                (currentlySearched as TMDirectEditDocument).ReplaceAll = replaceAll;
            }

            // 2. Keresés elkezdése.
            DocumentEditPosition foundPosition = null;

            using (new CursorChanger(Cursors.WaitCursor))
            {
                // The start is passed only when it belongs to this document; otherwise the search
                // begins at the top. The limit is passed only while wrapping or when an explicit
                // limit exists, and only in its own document.
                foundPosition = findInDocument(currentlySearched,
                    text,
                    fromPosition.DocumentIndex == this.actualDocumentIndex ? fromPosition.PositionInsideDocument : null,
                    (wrappingAround || alwaysForwardLimitPosition) && limitPosition.DocumentIndex == this.actualDocumentIndex
                    ? limitPosition.PositionInsideDocument : null);
            }

            if (currentlySearched == null)
            {
                return null;
            }

            if (currentlySearched.GetType() == typeof(TMDirectEditDocument))
            {
                (currentlySearched as TMDirectEditDocument).ReplaceAll = false;
            }

            // 3. Ha van eredmény, megtaláltuk.
            if (foundPosition != null)
            {
                needToCloseActualTrdoc = false;
                // 3.1 Warning hozzáadása  
                if (addWarningForMatch)
                {
                    // Side 1 is the source side. Source hits get warning type 1 and target hits
                    // get type 2.
                    bool srcSide = foundPosition.Side == 1;
                    int warningTypeId = srcSide ? 1 : 2;
                    string warningTypeDisplay = srcSide ? RentaZoResourceManager.Instance.GetString("FindReplace.WarningText.001") : RentaZoResourceManager.Instance.GetString("FindReplace.WarningText.002");

                    // The segment ties the warning to it by hash code and supplies the segment
                    // text, with tags, for display.
                    RentaZo.CoreStructures.Segment	sgm= currentlySearched.GetSegmentAtPosition(foundPosition);
                    SegmentCheckInfo warning = new SegmentCheckInfo(
                        ErrorWarningProviderID.FindAndReplace, warningTypeId, 0x1FFFFFFF,
										warningTypeDisplay, warningTypeDisplay, "", null, true, srcSide,
                                        foundPosition.CharPos, text.Length, 
                                        sgm.GetHashCode(),
                                        null, false);
                    // The last argument is true only for a single find. The returned id links the
                    // display entry to the warning added inside the document.
                    Guid checkId = currentlySearched.MatchAddWarning(foundPosition, warning, !markAll && !replaceAll);

                    SegmentCheckDisplayInfo checkDisplayInfo = new SegmentCheckDisplayInfo(warning, checkId,
                        currentlySearched.DisplayName, currentlySearched.FullPath, currentlySearched.DocumentGuid,
                        foundPosition.Row, SegmentCheckDisplayInfo.SegmentCheckType.FindReplace, false);
                    checkDisplayInfo.FoundIn = srcSide ? FindWhereScope.Source : FindWhereScope.Target;
					checkDisplayInfo.SegmentText = sgm.TextWithTags();

                    // A language code is filled in only for translation documents in a project
                    // with more than one target language, so the list can tell which language a
                    // hit came from.
                    if (currentlySearched is TranslationDocument)
                    {
                        ProjectDocument project = RentaZoApp.Instance.CurrentProject;
                        if (project != null && project.ProjectInfo.CoreInfo.TargetLangCodes.Count > 1)
                        {
                            checkDisplayInfo.DocLangCode = (currentlySearched as TranslationDocument).TargetLangCode;
                        }
                    }// if
					
                    frWarnings.Add(checkDisplayInfo);
                }// if

                if (CurrentSearchPositionChanged != null)
                {
                    // The document total comes from whichever list is active.
                    CurrentSearchPositionChanged(this.actualISearchableDocuments != null ? this.actualISearchableDocuments.Length : this.actualDocInfos.Length , this.actualDocumentIndex + 1,
                        currentlySearched.SearchSegmentCount, foundPosition.Row + 1, !replaceAll && !markAll);
                }

                // The resume position moves to just past the hit. For example, "cat" found at row
                // 2, char 4 makes the next search start at row 2, char 7. Cloning keeps this edit
                // from altering the returned foundPosition.
                this.fromPosition.DocumentIndex = this.actualDocumentIndex;
                this.fromPosition.PositionInsideDocument = foundPosition.Clone() as DocumentEditPosition;
                this.fromPosition.PositionInsideDocument.CharPos = this.fromPosition.PositionInsideDocument.CharPos + text.Length;

                return foundPosition;
            }

            // 4. Ha nincs eredmény és kell, körbefordulunk.
            if (!wrappingAround && prevWrapAround && !this.actualDocumentStartedFromBeginning)
            {
                wrappingAround = true;
                this.fromPosition.PositionInsideDocument = null;
                return this.FindNext(text, replaceAll, markAll, addWarningForMatch);
            }

            // The document is exhausted. Finishing it clears currentlySearched, so the recursive
            // call below fetches the next document.
            finishedActualISearchable();

            // 5. Ha van még, lép dokumentumra.
            if ((this.actualISearchableDocuments != null && this.actualISearchableDocuments.Length > this.actualDocumentIndex + 1) ||
                (this.actualDocInfos != null && this.actualDocInfos.Length > this.actualDocumentIndex + 1))
            {
                // After the index advances, fromPosition no longer matches it, so the next
                // document is searched from its beginning.
                this.actualDocumentIndex++;
                return this.FindNext(text, replaceAll, markAll, addWarningForMatch);
            }
            // Null here means no hit remains in this document or in any later one.
            return null;
        }

        /// <summary>
        /// Replaces lenght characters at pos in the document the last FindNext made current. It
        /// throws if there is no such document or if that document cannot replace. It returns false
        /// when the document throws ReplaceFailedException, and in that case no warning is added
        /// and the resume position is left unchanged.
        /// </summary>
        public bool Replace(DocumentEditPosition pos, int lenght, string newvalue, bool dontSpoilFormatting, bool matchCase, bool addWarning,
            bool askIfFormattingProblem, bool saveAndUpdateUI)
        {
            if (currentlySearched == null)
            { throw new InvalidOperationException("Replace can be invoked only after a successful FindNext."); }
            if (!(currentlySearched is IReplaceable))
            { throw new InvalidOperationException("Cannot replace in current document."); }

            bool formattProblem = false;
            IReplaceable doc = currentlySearched as IReplaceable;
            bool wasReplace = false;
            try
            {
                // The replace of the current documents takes the replaced length on the position
                // and its options in one record.
                pos.Length = lenght;
                // Passes the new text, case matching, formatting preservation, the user setting on
                // replacing in source segments, the formatting-problem prompt and the save/refresh
                // flag; the other options are fixed.
                SegmentReplaceResult replaceResult = doc.Replace(pos, new ReplaceOptions(newvalue, matchCase, dontSpoilFormatting, false, false, false,
                    UserApplicationData.Instance.AllowReplacementsInSourceSegments, false, "", askIfFormattingProblem, saveAndUpdateUI), null);
                wasReplace = replaceResult.Succeeded;
                formattProblem = replaceResult.FormattingSpoiled;
            }
            catch (ReplaceFailedException)
            { return false; }

            if (addWarning)
            {
                // Warning type 3 marks a clean replacement, 4 a replacement that spoiled
                // formatting, and 5 a failed replacement.
                int warningType = 0;
                string warningText = "";
                if (wasReplace && !formattProblem)
                {
                    warningType = 3;
                    warningText = RentaZoResourceManager.Instance.GetString("FindReplace.WarningText.003");
                }
                else if (wasReplace && formattProblem == true)
                {
                    warningType = 4;
                    warningText = RentaZoResourceManager.Instance.GetString("FindReplace.WarningText.004");
                }
                else
                {
                    warningType = 5;
                    warningText = RentaZoResourceManager.Instance.GetString("FindReplace.WarningText.005");
                }

                RentaZo.CoreStructures.Segment	sgm= doc.GetSegmentAtPosition(pos);

                SegmentCheckInfo warning = new SegmentCheckInfo(
                        ErrorWarningProviderID.FindAndReplace, warningType, 0x1FFFFFFF,
                        warningText, warningText, "", null, true, pos.Side == 1,
                        pos.CharPos, lenght, 
                        sgm.GetHashCode(), null, false);
                // Unlike a find warning, this entry has no linked check id and is typed as
                // Warning.
                SegmentCheckDisplayInfo checkDisplayInfo = new SegmentCheckDisplayInfo(warning, Guid.Empty,
                    currentlySearched.DisplayName, currentlySearched.FullPath, currentlySearched.DocumentGuid,
                    pos.Row, SegmentCheckDisplayInfo.SegmentCheckType.Warning, false);
                
				checkDisplayInfo.FoundIn = pos.Side == 1 ? FindWhereScope.Source : FindWhereScope.Target;
				checkDisplayInfo.SegmentText = sgm.TextWithTags();

                if (currentlySearched is TranslationDocument)
                {
                    ProjectDocument project = RentaZoApp.Instance.CurrentProject;
                    if (project != null && project.ProjectInfo.CoreInfo.TargetLangCodes.Count > 1)
                    {
                        checkDisplayInfo.DocLangCode = (currentlySearched as TranslationDocument).TargetLangCode;
                    }
                }// if

                // saveAndUpdateUI decides whether the document saves and refreshes when the
                // warning is added.
                currentlySearched.MatchAddWarning(pos, warning, saveAndUpdateUI);

                this.frWarnings.Add(checkDisplayInfo);
            }

            // Keeps the resume position in step with the edit. For example, "cat" found at char 4
            // left the resume position at char 7; replacing it with "tiger" gives 7 + 5 - 3 = 9,
            // just after the new text.
            if (fromPosition != null)
                fromPosition.PositionInsideDocument.CharPos = fromPosition.PositionInsideDocument.CharPos + newvalue.Length - lenght;
            return wasReplace;
        }
        #endregion


        #region Private Member Functions

        /// <summary>
        /// Finds the next hit in one document with the search of the current documents
        /// (FindNextExecuter): side code 1 searches the source, 2 the target, 0 both; the hit comes
        /// back as a grid position whose Length is the hit's length; null when there is none.
        /// </summary>
        private DocumentEditPosition findInDocument(ISearchable doc, string text, DocumentEditPosition from, DocumentEditPosition limit)
        {
            List<FindWhereScope> findWhere = new List<FindWhereScope>();
            if (prevSourceTarget != 2)
                findWhere.Add(FindWhereScope.Source);
            if (prevSourceTarget != 1)
                findWhere.Add(FindWhereScope.Target);
            // The document converts grid positions into find positions for the start and the upper
            // limit. A null start or limit leaves that bound open.
            FindSettings settings = new FindSettings
            {
                CaseSensitive = prevMatchCase,
                MatchType = prevWholeWords ? FindMatchType.OnlyWholeWords : FindMatchType.Anything,
                FindWhere = findWhere,
                StartPosition = from != null ? doc.GridPositionToFindPosition(from) : null,
                UpperLimit = limit != null ? doc.GridPositionToFindPosition(limit) : null
            };
            // A new executor is created on every call, so only the settings carry state between
            // searches.
            FindResult result = new FindNextExecuter(doc).FindNext(text, settings);
            if (result == null || result.IsNotFound)
                return null;
            // Updated only on a hit. After a miss it still holds the previous hit.
            LastFindResult = result;
            DocumentEditPosition found = doc.FindPositionToGridPosition(result.Range.StartPosition);
            // The returned position carries the hit's length, taken from the result's character
            // range.
            found.Length = result.Range.CharRange.Length;
            return found;
        }

        /// <summary>
        /// Returns the document at index from the active list, or null when the index is past its
        /// end. In replace-all mode it prepares undo copies: for translation documents it also
        /// suppresses undo-list notifications, which finishedActualISearchable turns back on. Infos
        /// whose document is not yet open get it opened here and marked for closing; no undo copy
        /// is opened for them.
        /// </summary>
        private ISearchable getNextISearchable(int index, bool allOperation)
        {
            if (this.actualISearchableDocuments != null)
            {
                needToCloseActualTrdoc = false;
                if (this.actualISearchableDocuments.Length > index)
                {
                    ISearchable searched = this.actualISearchableDocuments[index];

                    // Translation and mono-lingual documents are prepared only in replace-all
                    // mode, and only when their control has the expected type.
                    if (searched is TranslationDocument && allOperation == true)
                    {
                        TranslationControl tc = (searched as TranslationDocument).DocumentControl as TranslationControl;
                        if (tc != null)
                        {
                            tc.UndoListNotificationsSuppressed = true;
                            (searched as TranslationDocument).OpenFullUndoCopy();
                        }
                    }
                    else if (searched is MonoLingDocument && allOperation == true)
                    {
                        MonoLingDocumentControl mlc = (searched as MonoLingDocument).DocumentControl as MonoLingDocumentControl;
                        if (mlc != null)
                        {
                            (searched as MonoLingDocument).OpenFullUndoCopy();
                        }
                    }
                    else if (searched is BiLingDocument)
                    {
                        if (allOperation)
                        {
                            BiLingDocumentControl blc = (searched as BiLingDocument).DocumentControl as BiLingDocumentControl;

                            if (blc != null)
                            {
                                (searched as BiLingDocument).OpenFullUndoCopy();
                            }
                        }
                    }
                    return searched;
                }
                else
                {
                    return null;
                }
            }
            else if (this.actualDocInfos != null)
            {
                // The index is past the end of the info list, so there is no next document.
                if (this.actualDocInfos.Length <= index)
                {
                    return null;
                }

                if (this.actualDocInfos[index].Document != null)
                {
                    needToCloseActualTrdoc = false;
                    ISearchable searched = this.actualDocInfos[index].Document;

                    if (searched is TranslationDocument)
                    {
                        if (allOperation == true)
                        {
                            TranslationControl ttc = (searched as TranslationDocument).DocumentControl as TranslationControl;
                            if (ttc != null)
                            {
                                ttc.UndoListNotificationsSuppressed = true;
                                (searched as TranslationDocument).OpenFullUndoCopy();
                            }
                        }
                    }

                    return searched;
                }
                else
                {
                    needToCloseActualTrdoc = true;
                    // The document is opened through the current project and stored back into the
                    // info, so finishedActualISearchable closes that same instance.
                    this.actualDocInfos[index].Document = RentaZoApp.Instance.CurrentProject.OpenTranslationDocument(this.actualDocInfos[index]);
                    return this.actualDocInfos[index].Document;
                }
            }
            return null;
        }

        private void finishedActualISearchable()
        {
            // Without an open project nothing is saved or closed, and the current document is
            // cleared.
            if (RentaZoApp.Instance.CurrentProject == null)
            {
                needToCloseActualTrdoc = false;
                currentlySearched = null;
                return;
            }

            // Every kind of document is told the operation ended before any type-specific saving.
            currentlySearched.EndOfFindReplaceOperation();

            if (currentlySearched is TranslationDocument)
            {
                TranslationDocument tdoc = currentlySearched as TranslationDocument;
                // A translation document is saved, has its undo copy closed and is refreshed only
                // when its Accessor is set.
                if (tdoc.Accessor != null)
                {
                    RentaZoApp.Instance.CurrentProject.SaveDocument(tdoc);
                    TranslationControl tc = tdoc.DocumentControl as TranslationControl;

                    string undoString = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ReplaceAll");
                    // The undo copy opened for replace-all is closed under the replace-all undo
                    // message.
                    tdoc.CloseFullUndoCopyIfOpen(undoString);
                    if (tc != null)
                    {
                        tc.UndoListNotificationsSuppressed = false;
                        // Invoke runs the view update on the control's own thread.
                        tc.Invoke(new SimpleDelegate(tc.UpdateView));
                    }

                    // Closes only documents that getNextISearchable opened, and clears the info so
                    // a later session reopens them.
                    if (needToCloseActualTrdoc)
                    {
                        RentaZoApp.Instance.CurrentProject.CloseDocument(this.actualDocInfos[this.actualDocumentIndex].Document);
                        this.actualDocInfos[this.actualDocumentIndex].Document = null;
                    }
                }
            }
            else if (currentlySearched is MonoLingDocument)
            {
                MonoLingDocument mdoc = currentlySearched as MonoLingDocument;
                MonoLingDocumentControl mc = mdoc.DocumentControl as MonoLingDocumentControl;
                if (mc != null)
                {

                    string undoString = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ReplaceAll");
                    // The undo copy is closed before the document is saved.
                    mdoc.CloseFullUndoCopyIfOpen(undoString, false, -1, -1);
                    RentaZoApp.Instance.CurrentProject.SaveDocument(mdoc);

                    if (mc != null)
                    {
                        mc.Invoke(new SimpleDelegate(mc.UpdateView));
                        mc.Invoke(new SimpleDelegate(mc.UpdateHightlight));
                    }

                    if (needToCloseActualTrdoc)
                    {
                        RentaZoApp.Instance.CurrentProject.CloseDocument(this.actualDocInfos[this.actualDocumentIndex].Document);
                        this.actualDocInfos[this.actualDocumentIndex].Document = null;
                    }
                }
            }
            else if (currentlySearched is BiLingDocument)
            {
                BiLingDocument adoc = currentlySearched as BiLingDocument;
                BiLingDocumentControl ac = adoc.DocumentControl as BiLingDocumentControl;
                if (ac != null)
                {
                    string undoString = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ReplaceAll");
                    adoc.CloseFullUndoCopyIfOpen(undoString, false, -1, -1);
                    RentaZoApp.Instance.CurrentProject.SaveDocument(adoc);

                    if (ac != null)
                    {
                        ac.Invoke(new SimpleDelegate(ac.UpdateView));
                        ac.Invoke(new SimpleDelegate(ac.UpdateHightlight));
                    }

                    if (needToCloseActualTrdoc)
                    {
                        RentaZoApp.Instance.CurrentProject.CloseDocument(this.actualDocInfos[this.actualDocumentIndex].Document);
                        this.actualDocInfos[this.actualDocumentIndex].Document = null;
                    }
                }
            }
            // This check is a separate if rather than part of the else-if chain above, so it is
            // evaluated on its own.
            if (currentlySearched is AlignmentDocument)
            {
                AlignmentDocument adoc = currentlySearched as AlignmentDocument;
                AlignmentControlEx ac = adoc.DocumentControl as AlignmentControlEx;
                if (ac != null)
                {
                    // Alignment documents save through their own OnSaveDocument rather than
                    // through the project.
                    adoc.OnSaveDocument(null);

                    if (ac != null)
                    {
                        ac.Invoke(new SimpleDelegate(ac.UpdateView));
                    }

                    if (needToCloseActualTrdoc)
                    {
                        RentaZoApp.Instance.CurrentProject.CloseDocument(this.actualDocInfos[this.actualDocumentIndex].Document);
                        this.actualDocInfos[this.actualDocumentIndex].Document = null;
                    }
                }
            }
            // Cleared for every document type, so the next FindNext starts a fresh document.
            needToCloseActualTrdoc = false;
            currentlySearched = null;
        }

        #endregion


        #region properties

        public ISearchable CurrentlySearched
        {
            get
            {
                return currentlySearched;
            }
        }

        /// <summary>
        /// The last hit FindNext found, as the documents' ShowMatch takes it.
        /// </summary>
        public FindResult LastFindResult { get; private set; }

        /// <summary>
        /// Each Actualize replaces this list, so read it after the session whose warnings are
        /// wanted.
        /// </summary>
        public SortableBindingList<SegmentCheckDisplayInfo> FindReplaceWarnings
        {
            get
            {
                return frWarnings;
            }
        }
        #endregion

        #region Public Member Functions
        /// <summary>
        /// Ends the current document's part of the operation; it has no effect when no document is
        /// current.
        /// </summary>
        public void Finished()
        {
            if (currentlySearched != null)
            {
                finishedActualISearchable();
            }
        }

        #endregion
        #region private internal class

        /// <summary>
        /// Pairs a position with the index of the document it belongs to. A null position means the
        /// document's start.
        /// </summary>
        private class DocFindPosition
        {
            public int DocumentIndex;
            public DocumentEditPosition PositionInsideDocument;
            public DocFindPosition(int docIndex, DocumentEditPosition posInsodeDoc)
            {
                DocumentIndex = docIndex;
                PositionInsideDocument = posInsodeDoc;
            }

        }

        #endregion

        /// <summary>
        /// Signature of CurrentSearchPositionChanged. Document and segment numbers are 1-based, and
        /// forceUpdate is true only for a single find.
        /// </summary>
        public delegate void FindReplaceCurrentPositionChangedDeleagte(int allDoc, int currentDoc, int allSegm, int currentSegm, bool forceUpdate);
    }// class
}// namespace
