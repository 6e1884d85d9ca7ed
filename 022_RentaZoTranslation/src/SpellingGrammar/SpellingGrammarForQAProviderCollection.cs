/*
 * One process-wide collection keeps a single QA provider per language string, creating each on
 * first request and disposing all of them together. The lazy accessor defers creation until the
 * value is first read.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.NonTranslatable;

namespace RentaZo.Translation.SpellingGrammar
{
    public class SpellingGrammarForQAProviderCollection: IDisposable
    {
        private Dictionary<string, SpellingGrammarForQAProvider> providers;
        private static SpellingGrammarForQAProviderCollection instance;

        public static SpellingGrammarForQAProviderCollection Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SpellingGrammarForQAProviderCollection();
                }

                return instance;
            }
        }

        private SpellingGrammarForQAProviderCollection()
        {
            providers = new Dictionary<string, SpellingGrammarForQAProvider>();
        }

        public SpellingGrammarForQAProvider GetOrCreateProvider(string language,
            ProjectResourceRegistry projectIgnoreLists, NonTranslationManager nonTranslationManager, bool spellingIgnoreNonTranslatables,
            SpellingMemory spellingMemory)
        {
            // Only the first request for a language builds the provider, so the ignore lists,
            // manager and memory passed in later calls are not used.
            if (!providers.ContainsKey(language))
            {
                providers.Add(language, new SpellingGrammarForQAProvider(language, projectIgnoreLists, nonTranslationManager, spellingIgnoreNonTranslatables, spellingMemory));
            }
            else
            {
                // For an existing provider, only the ignore-non-translatables flag is brought in
                // line with the caller's value.
                if (providers[language].SpellingIgnoreNonTranslatables != spellingIgnoreNonTranslatables)
                {
                    providers[language].SetSpellingIgnoreNonTranslatables(spellingIgnoreNonTranslatables);
                }
            }

            return providers[language];
        }

        public Lazy<ISpellingGrammarForQAProvider> LazyGetProvider(string language,
            ProjectResourceRegistry projectIgnoreLists, NonTranslationManager nonTranslationManager, bool spellingIgnoreNonTranslatables,
            SpellingMemory spellingMemory)
        {
            // The provider is created or looked up only when Value is first read, and it goes
            // through the singleton, not through this object.
            return new Lazy<ISpellingGrammarForQAProvider>(() => 
                Instance.GetOrCreateProvider(language, projectIgnoreLists, nonTranslationManager, spellingIgnoreNonTranslatables, spellingMemory));
        }

        /// <summary>
        /// Every provider is disposed and then removed. The singleton itself stays, so a later
        /// request creates new providers.
        /// </summary>
        public void Dispose()
        {
            foreach (string key in providers.Keys)
            {
                providers[key].Dispose();
            }

            providers.Clear();
        }
    }
}
