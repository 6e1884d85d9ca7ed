/*
 * Walks the rows of a translation document one at a time, grammar-checks each row's target text
 * and hands back the next error to show. It wraps around the document and stops when it reaches
 * the row where the search began. FindNextError keeps its place between calls in activeIndex, the
 * cached errors of the current row and a per-row skip counter, so repeated calls step through the
 * errors of one row before moving on. setToTheNextRow is the only place that moves the search
 * forward: it clears the cache and the counter and raises SegmentChanged with the new position.
 */
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TranslationEnvironment.GrammarChecker;
using System;
using System.Linq;

namespace RentaZo.Translation
{
    public class ActiveGrammarProvider
    {
        private TranslationDocument tdoc;
        /// <summary>
        /// Position of the row being checked. It is read as a filtered and sorted position when the
        /// accessor has a filter or sort, and as a plain row index otherwise.
        /// </summary>
        private int activeIndex = 0;
        /// <summary>
        /// Errors found in the current row, kept so that a skip can move to the next error without
        /// checking the grammar again; null forces a fresh check.
        /// </summary>
        private GrammaticalErrorCollection currentRowErrors = null;

        /// <summary>
        /// Index into currentRowErrors of the error to return next; it is reset to 0 whenever the
        /// row changes.
        /// </summary>
        private int currentSegmentGrammarErrorSkipCounter = 0;
        public int CurrentSegmentGrammarErrorSkipCounter
        {
            get
            {
                return currentSegmentGrammarErrorSkipCounter;
            }
        }

        /// <summary>
        /// Holds -1 until the first search, which records its start row here; the wrap-around stop
        /// compares against this value.
        /// </summary>
        private int segmentNrWhereGrammarCheckingStarted = -1;
        /// <summary>
        /// Set once the search has left a row, so that being at the start row on the very first
        /// pass does not end the search at once.
        /// </summary>
        private bool wasSetToTheNextRow = false;

        public TranslationDocument TranslationDocument
        {
            get { return tdoc; }
            set { tdoc = value; }
        }

        public ActiveGrammarProvider(TranslationDocument tdoc)
        {
            this.tdoc = tdoc;
        }

        public event Action<int> SegmentChanged;

        /// <summary>
        /// Returns the next grammar error at or after the current position, or null when the
        /// document is empty or every row back to the start has been passed. With grammarIsSkiped
        /// true, the cached errors are reused and the counter moves one on. For a row with three
        /// errors, the first call returns error 0 and skipped calls return 1 and 2. The next skip
        /// makes the counter 3, which equals the count, so the search moves to the next row.
        /// activeSegmentPosition is read only on the first call.
        /// </summary>
        public GrammaticalError FindNextError(bool grammarIsSkiped = false, int activeSegmentPosition = 0)
        {
            if (tdoc == null || tdoc.Accessor.Rows.Count == 0)
            {
                return null;
            }

            if (segmentNrWhereGrammarCheckingStarted == -1)
            {
                segmentNrWhereGrammarCheckingStarted = activeSegmentPosition;
                activeIndex = activeSegmentPosition;
            }

            do
            {
                if (wasSetToTheNextRow && activeIndex == segmentNrWhereGrammarCheckingStarted)
                {
                    // we have checked the whole file, so return null
                    return null;
                }

                RentaZo.CoreStructures.TranslationRow actualRow = null;
                if (tdoc.Accessor.IsFilteredSorted)
                {
                    actualRow = tdoc.Accessor.GetRowByFilterSortIndex(activeIndex);
                }
                else
                {
                    actualRow = tdoc.Accessor.Rows[activeIndex];
                }


                // Locked rows are passed over unless the project allows checking them.
                if (actualRow.Decoration.Locked)
                {
                    if (!tdoc.Accessor.ProjectContext.SpellcheckLockedRows)
                    {

                        setToTheNextRow();
                        continue;
                    }
                }
                if (actualRow.Decoration.GrammarIgnoreOnce)
                {
                    setToTheNextRow();
                    continue;
                }
                // A normal call always checks the grammar again; a skip does so only when nothing
                // is cached yet.
                if (!grammarIsSkiped || currentRowErrors == null)
                {
                    currentRowErrors = GCManager.Instance.CheckGrammar(actualRow.Target, tdoc.TargetLangCode);
                }

                if (currentRowErrors == null || currentRowErrors.Count <= 0)
                {
                    setToTheNextRow();
                    continue;
                }

                GrammaticalError error = null;
                if (grammarIsSkiped)
                {
                    currentSegmentGrammarErrorSkipCounter++;
                    grammarIsSkiped = false;
                }


                if (currentSegmentGrammarErrorSkipCounter >= currentRowErrors.Count)
                {
                    setToTheNextRow();
                    grammarIsSkiped = false;
                    continue;
                }

                error = currentRowErrors[currentSegmentGrammarErrorSkipCounter];
                // A null entry at the counter falls back to the row's first error.
                if (error == null)
                {
                    error = currentRowErrors[0];
                }

                // An error the row marks as ignore-once is passed over. If it was the row's last
                // error, the search moves to the next row; otherwise the counter moves one on and
                // the same row is tried again with the cached list.
                if (wasTheActualErrorAlreadyIgnored(error))
                {
                    if (currentSegmentGrammarErrorSkipCounter == currentRowErrors.Count - 1)
                    {
                        setToTheNextRow();
                        continue;
                    }
                    currentSegmentGrammarErrorSkipCounter++;
                    continue;
                }
                // Records the row position on the error so the caller can go to it.
                error.ActiveSegmentPosition = activeIndex;
                return error;
            } while (!(activeIndex == segmentNrWhereGrammarCheckingStarted && wasSetToTheNextRow));

            // we have checked the whole file, so return null
            return null;
        }

        /// <summary>
        /// Finds the row's stored grammar error with the same start and length as the given one and
        /// reports its IgnoreOnce flag. The first entry with a matching range decides; no match, or
        /// no stored list, means the error was not ignored.
        /// </summary>
        private bool wasTheActualErrorAlreadyIgnored(GrammaticalError actualGrammarError)
        {
            // Looks the row up the same way as the search, by filtered and sorted position when a
            // filter or sort is applied.
            RentaZo.CoreStructures.TranslationRow row = null;
            if (this.TranslationDocument.Accessor.IsFilteredSorted)
            {
                row = this.TranslationDocument.Accessor.GetRowByFilterSortIndex(activeIndex);
            }
            else
            {
                row = this.TranslationDocument.Accessor.Rows[activeIndex];
            }
            GrammarErrorWithIgnoreOnce[] ignosreOncesArray = row.Decoration.GrammarErrors;
            if (ignosreOncesArray == null)
            {
                return false;
            }
            foreach (GrammarErrorWithIgnoreOnce item in ignosreOncesArray)
            {
                if (item.Start == actualGrammarError.Range.Start && item.Length == actualGrammarError.Range.Length)
                {
                    if (item.IgnoreOnce)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves to the next row and wraps to 0 after the last one. With 10 rows, index 9 becomes
        /// 10 and then 0, and SegmentChanged receives 1, since it is passed the position plus one.
        /// </summary>
        private void setToTheNextRow()
        {
            this.wasSetToTheNextRow = true;
            activeIndex++;
            currentRowErrors = null;
            currentSegmentGrammarErrorSkipCounter = 0;
            if (activeIndex >= tdoc.Accessor.RowCount)
            {
                activeIndex = 0;
            }
            if (SegmentChanged != null)
            {
                SegmentChanged.Invoke(activeIndex + 1);
            }
        }
    }
}
