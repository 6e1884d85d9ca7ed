/*
 * A QA provider serves spelling and grammar checks for one language. Spelling goes to a
 * SpellingController built in the constructor, and grammar goes to the shared grammar checker on
 * an STA thread. The flag for ignoring non-translatables is stored both here and on the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.GrammarChecker;
using RentaZo.TranslationEnvironment.NonTranslatable;

namespace RentaZo.Translation.SpellingGrammar
{
    public class SpellingGrammarForQAProvider: ISpellingGrammarForQAProvider, IDisposable
    {
        private string languageCode;
        private bool spellingIgnoreNonTranslatables;
        private SpellingController spellingController;

        public string LanguageCode => languageCode;
        public bool SpellingIgnoreNonTranslatables => spellingIgnoreNonTranslatables;
        /// <summary>
        /// The provider is ready only when the controller's initialization reported Success.
        /// </summary>
        public bool IsReadyForUsage => spellingController.InitResult == InitResult.Success;

        public SpellingGrammarForQAProvider(string langISOCode, ProjectResourceRegistry projectIgnoreLists, NonTranslationManager nonTranslationManager,
            bool spellingIgnoreNonTranslatables, SpellingMemory spellingMemory)
        {
            this.languageCode = langISOCode;
            this.spellingIgnoreNonTranslatables = spellingIgnoreNonTranslatables;
            spellingController = new SpellingController(langISOCode, projectIgnoreLists, nonTranslationManager, spellingIgnoreNonTranslatables, spellingMemory);
        }

        /// <summary>
        /// This starts no initialization; it only reports whether the controller already succeeded.
        /// </summary>
        public bool TryEnsureInitialized()
        {
            return IsReadyForUsage;
        }

        public void SetSpellingIgnoreNonTranslatables(bool spellingIgnoreNonTranslatables)
        {
            this.spellingIgnoreNonTranslatables = spellingIgnoreNonTranslatables;
            // The local flag and the controller's QA flag are set together, so
            // SpellingIgnoreNonTranslatables reports what the controller uses.
            spellingController.IgnoreNonTranslatablesQA = spellingIgnoreNonTranslatables;
        }

        public PlainTextGrammaticalError[] CheckGrammar(string text)
        {
            PlainTextGrammaticalErrorCollection errors = GCManager.Instance.CheckGrammarOnSTAThread(text, languageCode);
            // When the checker returns no collection, the caller gets null instead of an empty
            // array.
            return errors?.ToArray();
        }

        public AnalyzedSegment.Word[] NormalizeWords(Segment segment) => spellingController.NormalizeWords(segment);

        public List<string> GetSuggestions(string word, int maxSuggestions = int.MaxValue) => spellingController.GetSuggestionsForQA(word, maxSuggestions);

        public bool IsWordCorrect(string word) => spellingController.IsWordCorrect(word);

        /// <summary>
        /// Disposing shuts down the controller's engine; the provider is not meant for use
        /// afterwards.
        /// </summary>
        public void Dispose() => spellingController.UnInitializeEngine(true, false);
    }
}
