/*
 * Runs spelling checks on a background thread. The constructor builds a SpellingController and
 * starts the worker only if it initializes. Analyze queues each batch with its sink under a lock
 * and signals an event. The worker wakes on that signal or after 100 ms, drains the whole queue,
 * checks every word and reports the flags back to the sink. Dispose sets a flag under the same
 * lock; the worker then drops any drained batches, uninitializes the engine and closes the event.
 */
using System;
using System.Collections.Generic;
using RentaZo.Controls.EditBox;
using System.Threading;
using RentaZo.Common;

using Log = Bridarix.Utils.Log;
namespace RentaZo.Translation.Legacy
{
    public class ActiveSpellingProvider : IDisposable, IEditSpellingProvider
    {
        /// <summary>
        /// Keeps a batch together with the sink that asked for it, so the results go back to that
        /// requester.
        /// </summary>
        private class DataToCheck
        {
            public IEditSpellingSink Sender;
            public SpellingItem[] Items;

            public DataToCheck(IEditSpellingSink sender, SpellingItem[] items)
            {
                Sender = sender;
                Items = items;
            }
        }

        private bool disposed;
        /// <summary>
        /// Is false when the controller did not initialize; in that case no worker thread is
        /// started.
        /// </summary>
        public bool SpellingControllerSuccessfullyInitialized { get {return spellingControllerSuccessfullyInitialized;} }

        private bool spellingControllerSuccessfullyInitialized;
        private SpellingController spellingController;

        /// <summary>
        /// Auto-reset, so several Set calls before a wait wake the worker only once. That is enough
        /// because each wake drains the whole queue.
        /// </summary>
        private AutoResetEvent dataEvent = new AutoResetEvent(false);
        /// <summary>
        /// Also serves as the lock guarding disposed and the closing of dataEvent.
        /// </summary>
        private List<DataToCheck> checkQueue = new List<DataToCheck>();


        public ActiveSpellingProvider(string langCode, TranslationDocument tdoc)
        {
            var sc = new SpellingController(langCode, tdoc, null, tdoc.ProjectIgnoreLists);
            // On failure this returns early, leaving spellingController null and starting no
            // thread.
            if (sc.InitResult != RentaZo.Common.Interfaces.InitResult.Success)
            {
                spellingControllerSuccessfullyInitialized = false;
                return;
            }
            spellingControllerSuccessfullyInitialized = true;
            spellingController = sc;

            var worker = new Thread(workerThread);
            worker.Name = "ActiveSpellingProvider [" + langCode + "]";
            // As a background thread, it does not keep the process alive if Dispose is never
            // called.
            worker.IsBackground = true;
            worker.Start();
        }

        public void Dispose()
        {
            // Setting the flag and then the event lets the worker wake, see the flag and exit; the
            // worker uninitializes the engine itself once it has stopped checking.
            lock (checkQueue)
            {
                if (disposed)
                    return;
                disposed = true;
                dataEvent.Set();
                // With no controller there is no worker to close the event, so Dispose closes it
                // here.
                if (spellingController == null)
                    dataEvent.Close();
            }
        }

        public void Analyze(IEditSpellingSink sender, SpellingItem item, GrammarItem grammarItem = null)
        {
            // The single item becomes a one-element batch; grammarItem is not passed on.
            Analyze(sender, new SpellingItem[] { item });
        }

        public void Analyze(IEditSpellingSink sender, SpellingItem[] items, GrammarItem grammarItem = null)
        {
            var data = new DataToCheck(sender, items);
            lock (checkQueue)
            {
                // The worker closes the event once disposed, so nothing is queued after that.
                if (disposed)
                    return;
                checkQueue.Add(data);
                dataEvent.Set();
            }
        }


        public System.Threading.Tasks.Task<bool> HasGrammar() => System.Threading.Tasks.Task.FromResult(false); // the older provider checks spelling only

        private void doCheck(DataToCheck dataToCheck)
        {
            // One result per item, in the same order as the items.
            var result = new SpellingResult[dataToCheck.Items.Length];
            for (int i = 0; i != dataToCheck.Items.Length; i++)
            {
                var item = dataToCheck.Items[i];
                bool correct = spellingController.IsWordCorrect(item.ItemText);
                // Passes the negation of IsWordCorrect, so the flag is set for the words the
                // controller rejects.
                result[i] = new SpellingResult(dataToCheck.Items[i].ItemID, !correct);
            }
            // This runs on the worker thread, not the thread that called Analyze.
            dataToCheck.Sender.ResultsReady(result, null);
        }

        private void workerThread()
        {
            while (true)
            {
                // The 100 ms timeout means the worker also wakes without a signal; either way it
                // goes on to drain the queue.
                dataEvent.WaitOne(100, false);
                var dataToCheck = new List<DataToCheck>();

                lock (checkQueue)
                {
                    // Takes entries in the order they were queued and empties the shared list.
                    while (checkQueue.Count > 0)
                    {
                        dataToCheck.Add(checkQueue[0]);
                        checkQueue.RemoveAt(0);
                    }
                }

                // Read after draining, so batches taken in this pass are discarded unchecked.
                if (disposed)
                {
                    spellingController.UnInitializeEngine(true);
                    // Closing under the lock means Analyze, which tests disposed under the same
                    // lock, never calls Set on a closed handle.
                    lock (checkQueue)
                        dataEvent.Close();
                    return;
                }

                // An exception stops the rest of this drained list, but the loop keeps running for
                // later batches.
                try
                {
                    foreach (var dtc in dataToCheck)
                    {
                        doCheck(dtc);
                        Thread.Sleep(50);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteError("Error in spell checker working thread", ex);
                }
            }
        }
    }
}
