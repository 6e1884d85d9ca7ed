/*
 * Spelling and grammar checks are queued and run on a background thread, one instance per
 * language, and results are shared between requests with the same text. Each request is added to a
 * FIFO list. It is also registered in per-text queues, so a text checked once answers every
 * pending request for it. The worker drains the list, computes or reuses each result and passes it
 * to the request's sender. Entries whose result shows an error stay cached after their queue
 * empties; error-free ones are dropped. One lock on the request list guards all three collections,
 * and SetDisposed ends the worker loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.GrammarChecker;
using System.Windows.Forms;
using static RentaZo.Translation.ActiveSpellingProvider;
using RentaZo.Common.Interfaces;
using RentaZo.TranslationEnvironment.NonTranslatable;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.ResFx;

namespace RentaZo.Translation.SpellingGrammar
{
    public class SpellingGrammarCache
    {
        private Dictionary<string, GrammarQueueOfSame> grammarDictionary;
        private Dictionary<string, SpellingQueueOfSame> spellingDictionary;
        private List<DataToCheck> availableChecks;
        private SpellingController spellingController;
        private string languageCode;
        /// <summary>
        /// This stores the stack traces already logged, so a repeating failure in the worker is
        /// written to the log once. Only the worker thread uses it.
        /// </summary>
        private HashSet<string> storedErrors = new HashSet<string>();
        private bool disposed = false;

        /// <summary>
        /// The worker checks this flag between passes; once it is set the loop exits and the thread
        /// ends.
        /// </summary>
        public void SetDisposed() => disposed = true;

        public SpellingGrammarCache(string langCode, SpellingController spellingController)
        {
            grammarDictionary = new Dictionary<string, GrammarQueueOfSame>();
            spellingDictionary = new Dictionary<string, SpellingQueueOfSame>();
            availableChecks = new List<DataToCheck>();
            this.languageCode = langCode;
            this.spellingController = spellingController;

            // This is a background thread, so it does not keep the process alive, and it runs
            // until SetDisposed is called.
            Thread closeAndSaveThread = new Thread(workerThread);
            closeAndSaveThread.Name = "ActiveSpellingProvider [" + langCode + "]";
            closeAndSaveThread.IsBackground = true;
            closeAndSaveThread.Start();
        }

        public void AddDataToCache(DataToCheck data)
        {
            lock (availableChecks)
            {
                if (data.GrammarItem != null)
                {
                    // The U+FFFC object replacement character is removed before the text is used
                    // as a key. The stored item then matches the key used later by
                    // getGrammarResult.
                    data.GrammarItem.ItemText = data.GrammarItem.ItemText.Replace('\uFFFC'.ToString(), string.Empty);
                    if (!grammarDictionary.ContainsKey(data.GrammarItem.ItemText))
                    {
                        GrammarQueueOfSame grammarQueue = new GrammarQueueOfSame(data.GrammarItem.ItemText);
                        grammarDictionary.Add(data.GrammarItem.ItemText, grammarQueue);
                    }
                    grammarDictionary[data.GrammarItem.ItemText].AddNewItem(data);
                }
                if (data.Items.Length > 0)
                {
                    foreach (SpellingItem item in data.Items)
                    {
                        if (!spellingDictionary.ContainsKey(item.ItemText))
                        {
                            SpellingQueueOfSame spellingQueue = new SpellingQueueOfSame(item.ItemText);
                            spellingDictionary.Add(item.ItemText, spellingQueue);
                        }
                        // Every spelling item is queued under its own text, so two requests
                        // containing "teh" share one queue and one check.
                        spellingDictionary[item.ItemText].AddNewItem(item, data);
                    }
                }
                // Requests are appended here and taken from index 0 by doChecking, so they are
                // processed in arrival order.
                availableChecks.Add(data);
            }
        }

        /// <summary>
        /// Removing the entry drops both its cached result and its pending items, so the word is
        /// checked again next time it is requested.
        /// </summary>
        public void RemoveWordFromSpellingCache(string word)
        {
            lock (availableChecks)
                spellingDictionary.Remove(word);
        }

        public void ClearSpellingCache()
        {
            lock (availableChecks)
                spellingDictionary.Clear();
        }

        private void workerThread()
        {
            while (true)
            {
                if (disposed)
                {
                    break;
                }

                try
                {
                    // An exception from one pass is logged and the loop continues, so the worker
                    // keeps running after a failure.
                    doChecking();
                }
                catch (Exception ex)
                {
                    if (!storedErrors.Contains(ex.StackTrace))
                    {
                        this.storedErrors.Add(ex.StackTrace);
                        Log.WriteError("Error in spell checker working thread", ex);
                    }
                }
            }
        }

        private void doChecking()
        {
            while (true)
            {
                DataToCheck item;
                // Each request is taken under the lock, but it is checked and delivered after the
                // lock is released for that step.
                lock (availableChecks)
                {
                    if (availableChecks.Count == 0)
                        break;
                    item = availableChecks[0];
                    availableChecks.RemoveAt(0);
                }
                GrammarResult grammarResult = getGrammarResult(item.GrammarItem);
                SpellingResult[] spellingResult = getSpellingResult(item.Items);
                item.Sender.ResultsReady(spellingResult, grammarResult);
            }
            // The sleep runs only after the list is empty, so an idle worker polls about ten times
            // a second.
            Thread.Sleep(100);
        }

        private SpellingResult[] getSpellingResult(SpellingItem[] spellingItems)
        {
            SpellingResult[] results = new SpellingResult[spellingItems.Length];
            for (int i = 0; i < spellingItems.Length; ++i)
            {
                SpellingItem sItem = spellingItems[i];
                lock (availableChecks)
                {
                    // An item whose text is no longer in the dictionary gets no result, and its
                    // slot in the returned array stays null.
                    if (spellingDictionary.ContainsKey(sItem.ItemText))
                    {
                        // The result is computed once per distinct text, inside the lock; later
                        // items with the same text reuse it.
                        if (spellingDictionary[sItem.ItemText].Result == null)
                            spellingDictionary[sItem.ItemText].Result = doSpellCheckingOfItem(sItem);

                        results[i] = new SpellingResult(sItem.ItemID, spellingDictionary[sItem.ItemText].Result.SpellingError);
                        spellingDictionary[sItem.ItemText].RemoveItem(sItem.ItemID);
                        // The entry is dropped only when no items wait and the word is correct.
                        // For example, after two "teh" items are served, the entry stays with
                        // SpellingError true and answers later requests without a new check.
                        if (!spellingDictionary[sItem.ItemText].HasItems && !spellingDictionary[sItem.ItemText].Result.SpellingError)
                            spellingDictionary.Remove(sItem.ItemText);
                    }
                }
            }
            return results;
        }

        private GrammarResult getGrammarResult(GrammarItem grammarItem)
        {
            GrammarResult result = null;
            if (grammarItem != null)
            {
                GrammarQueueOfSame grammarQueue;
                lock (availableChecks)
                    grammarQueue = grammarDictionary[grammarItem.ItemText];
                // The grammar check runs outside the lock, so AddDataToCache is not blocked while
                // it works.
                if (grammarQueue.Result == null)
                    grammarQueue.Result = doGrammarCheckOfItem(grammarItem);

                lock (availableChecks)
                {
                    result = new GrammarResult(grammarItem.ItemID, grammarDictionary[grammarItem.ItemText].Result.CheckedContent, grammarDictionary[grammarItem.ItemText].Result.Errors);
                    grammarDictionary[grammarItem.ItemText].RemoveItem(grammarItem.ItemID);
                    // As with spelling, a text whose grammar result has errors stays cached after
                    // its last pending item is served.
                    if (!grammarDictionary[grammarItem.ItemText].HasItems && grammarDictionary[grammarItem.ItemText].Result.Errors.Length == 0)
                        grammarDictionary.Remove(grammarItem.ItemText);
                }
            }
            return result;
        }

        private SpellingResult doSpellCheckingOfItem(SpellingItem item)
        {
            bool isCorrect = spellingController.IsWordCorrect(item.ItemText);
            // The spelling result stores an error flag, so a correct word is stored as false.
            return new SpellingResult(item.ItemID, !isCorrect);
        }

        private GrammarResult doGrammarCheckOfItem(GrammarItem grammarItem)
        {
            GrammarResult result = null;
            if (grammarItem != null)
            {
                // Grammar is checked on an STA thread, and each reported error is reduced to its
                // start and length.
                PlainTextGrammaticalErrorCollection errors = GCManager.Instance.CheckGrammarOnSTAThread(grammarItem.ItemText, this.languageCode);
                GrammarErrorRange[] gravs = errors.Select(s => new GrammarErrorRange(s.Start, s.Length)).ToArray();
                result = new GrammarResult(grammarItem.ItemID, grammarItem.ItemText, gravs);
            }
            return result;
        }
    }
}
