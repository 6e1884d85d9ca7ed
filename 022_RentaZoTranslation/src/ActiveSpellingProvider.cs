using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common.Interfaces;
using RentaZo.Controls.EditBox;
using RentaZo.Translation.SpellingGrammar;
using RentaZo.TranslationEnvironment.GrammarChecker;
using Bridarix.Utils;

namespace RentaZo.Translation
{
    /// <summary>
    /// Connects one TranslationControl and translation grid with one rentaZo SpellingController, and exports its ISpellingService
    /// functionality to the grid.
    /// </summary>
    public class ActiveSpellingProvider : IDisposable, IEditSpellingProvider
    {
        private SpellingController spellingController;
        private string langCode;
        private bool spellingControllerInitializeError;
        private SpellingGrammarCache spellingGrammarCache;
        private readonly object disposeLock = new object();
        private bool disposed;

        public bool Initialized
        {
            get { return spellingController != null; }
        }

        public bool InitializeFailed
        {
            get { return this.spellingControllerInitializeError; }
        }

        /// <summary>
        /// The controller is built on a background task, so the constructor returns at once.
        /// Initialized stays false until that task succeeds, and InitializeFailed turns true when
        /// it fails; callers poll these two flags.
        /// </summary>
        public ActiveSpellingProvider(TranslationControl translationControl)
        {
            this.langCode = translationControl.Document.TargetLangCode;
            Task.Factory.StartNew(() =>
            {
                SpellingController sc = new SpellingController(translationControl);
                if (sc.InitResult != InitResult.Success)
                {
                    this.spellingControllerInitializeError = true;
                    Log.WriteWarning("Failed to create ActiveSpellingProvider for " + langCode);
                    return;
                }
                // The controller is published before the cache is created, so Initialized can
                // already read true while the cache is still null. The null-conditional cache
                // calls below skip work in that window.
                lock (this.disposeLock)
                {
                    if (this.disposed)
                    {
                        sc.UnInitializeEngine(true, false);
                        return;
                    }
                    this.spellingController = sc;
                    this.spellingGrammarCache = new SpellingGrammarCache(this.langCode, this.spellingController);
                }
            });
        }


        /// <summary>
        /// Bundles one check request so it can be queued in the cache as a single item.
        /// </summary>
        public class DataToCheck
        {
            public IEditSpellingSink Sender;
            public SpellingItem[] Items;
            public GrammarItem GrammarItem;
            public DataToCheck(IEditSpellingSink sender, SpellingItem[] items, GrammarItem grammarItem)
            {
                Sender = sender;
                Items = items;
                GrammarItem = grammarItem;
            }
        }

        /// <summary>
        /// Checks the item spelling and triggers a re-evaluation (RefreshStyles)
        /// of the word where it was found. Takes the element of words <B>Parts</B>
        /// and checks the spelling of the words in it
        /// </summary>
        /// <param name="sender">Requsster.</param>
        /// <param name="item">Spelling Item to check.</param>
        /// <param name="grammarItem"></param>
        public void Analyze(IEditSpellingSink sender, SpellingItem item, GrammarItem grammarItem)
        {
            // Once initialization has failed, every request is dropped.
            if (this.spellingControllerInitializeError) return;
            SpellingItem[] items = new SpellingItem[] { item };
            Analyze(sender, items, grammarItem);
        }


        private readonly AutoResetEvent dataEvent = new AutoResetEvent(false);

        /// <summary>
        /// Checks the item spelling and triggers a re-evaluation (RefreshStyles)
        /// of the word where it was found. Takes the element of words <B>Parts</B>
        /// and checks the spelling of the words in it
        /// </summary>
        /// <param name="sender">Requsster.</param>
        public void Analyze(IEditSpellingSink sender, SpellingItem[] items, GrammarItem grammarItem)
        {
            if (this.spellingControllerInitializeError)
                return;

            DataToCheck dtc = new DataToCheck(sender, items, grammarItem);
            this.spellingGrammarCache?.AddDataToCache(dtc);
            // The data is queued before the event is set, so anything woken by the event finds it.
            this.dataEvent.Set();
        }

        public void Dispose()
        {
            // The cache is marked disposed and the event is set before the engine is shut down, so
            // anything waiting on the event is released.
            lock (this.disposeLock)
            {
                this.disposed = true;
            }
            this.spellingGrammarCache?.SetDisposed();
            this.dataEvent.Set();
            if (this.spellingController != null)
                this.spellingController.UnInitializeEngine(true, false);
        }

        public async Task<bool> HasGrammar()
        {
            if (this.spellingControllerInitializeError)
                return false;
            // Grammar is reported only when checking as you type is on and at least one engine
            // covers the target language.
            if (!GCManager.Instance.CheckGrammarAsYouType)
                return false;
            bool haveEngines = await GCManager.Instance.IsAnyEngineAvailableForLanguageAsync(this.langCode).ConfigureAwait(true);
            return haveEngines;
        }

        /// <summary>
        /// One shared instance is returned after a failed init, so callers must not modify it.
        /// </summary>
        private static readonly List<string> emptyList = new List<string>();

        public List<string> GetSuggestions(string word)
        {
            if (this.spellingControllerInitializeError)
                return emptyList;
            return this.spellingController.GetSuggestions(word);
        }

        /// <summary>
        /// Removes the specified word from the spelling data cache and docview provider cache.
        /// </summary>
        /// <param name="word">The word to remove from the cache.</param>
        public void RemoveDataFromSpellingCache(string word)
            => this.spellingGrammarCache?.RemoveWordFromSpellingCache(word);

        /// <summary>
        /// Clears the spelling data cache.
        /// </summary>
        public void ClearSpellingCache() => this.spellingGrammarCache?.ClearSpellingCache();
    }
}
