/*
 * A background task queries Word's automation interface for the languages it knows and for those
 * with proofing tools installed. StartInit launches that task. The task waits, then runs the
 * private constructor once, which fills two static dictionaries that the instance exposes
 * read-only. Instance must not be read before StartInit, and it blocks until the task finishes.
 * Each Word language's ID is matched to a .NET culture by LCID, with a few fixed remappings, and
 * recorded with its names and active dictionaries. When Word cannot be started over COM, APIError
 * is set and the dictionaries stay unset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.Translation.SpellingGrammar.Spelling
{
    public sealed class WordProofingLanguageChecker
    {
        private static WordProofingLanguageChecker instance;
        private static IDictionary<string, WordProofingLanguages> languagesWithProofingInstalled;
        private static IDictionary<int, WordProofingLanguages> allWordLanguages;
        private static Task InitTask;

        /// <summary>
        /// This returns a read-only wrapper over the static dictionary, keyed by Word language ID.
        /// It is null if initialization never reached Word, for example when Word's automation is
        /// not available.
        /// </summary>
        public IDictionary<int, WordProofingLanguages> AllWordLanguages
        {
            get
            {
                if (allWordLanguages != null)
                {
                    return new ReadOnlyDictionary<int, WordProofingLanguages>(allWordLanguages);
                }
                return null;
            }
        }

        /// <summary>
        /// This is keyed by culture name and holds only languages with an active spelling or
        /// grammar dictionary. It is null if Word could not be started.
        /// </summary>
        public IDictionary<string, WordProofingLanguages> LanguagesWithProofingInstalled
        {
            get
            {
                if (languagesWithProofingInstalled != null)
                {
                    return new ReadOnlyDictionary<string, WordProofingLanguages>(languagesWithProofingInstalled);
                }
                return null;
            }
        }


        /// <summary>
        /// Set when Word's automation interface is not available.
        /// </summary>
        public bool APIError { get; private set; }

        /// <summary>
        /// Waits for the initialization started by StartInit to complete.
        /// </summary>
        public static WordProofingLanguageChecker Instance
        {
            // This throws if StartInit was never called. Otherwise it waits for the init task,
            // which includes its sleep, and then returns the single instance.
            get
            {
                if (InitTask == null)
                {
                    throw new Exception("WordProofingLanguageChecker not initialized, please call StartInit.");
                }
                if (!InitTask.IsCompleted) Task.WaitAll(InitTask);
                return instance;
            }
        }

        public static void StartInit()
        {
            // Each call replaces InitTask with a new task, but initialize returns early once an
            // instance exists.
            InitTask = Task.Run(() => initialize());
        }

        private static void initialize()
        {
            // A second run after the instance exists does nothing, so the dictionaries are built
            // once.
            if (instance != null) return;

            //We want to avoid checking this at the same time the project loading is happening.
            Thread.Sleep(30000);

            instance = new WordProofingLanguageChecker();
        }

        /// <summary>
        /// The LCID-to-culture map built first is what every Word language ID is looked up in.
        /// </summary>
        private WordProofingLanguageChecker()
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            CultureInfo hungarianNeutral = new CultureInfo(1034, false);
            Dictionary<int, CultureInfo> cultureInfos = new Dictionary<int, CultureInfo>();
            foreach (CultureInfo c in cultures)
            {
                // Several .NET cultures can share an LCID; only the first one met is kept, and
                // later duplicates are skipped.
                if (!cultureInfos.ContainsKey(c.LCID))
                {
                    cultureInfos.Add(c.LCID, c);
                }
            }
            cultureInfos.Add(hungarianNeutral.LCID, hungarianNeutral);

            Word.ApplicationClass wordApp = null;
            try
            {
                wordApp = new Word.ApplicationClass();

                languagesWithProofingInstalled = new Dictionary<string, WordProofingLanguages>();
                allWordLanguages = new Dictionary<int, WordProofingLanguages>();
                int id = 0;

                foreach (Word.Language wordLang in wordApp.Languages)
                {
                    id = (int)wordLang.ID;
                    
                    if (cultureInfos.ContainsKey(id))
                    {
                        // For this ID the culture name comes from CompareInfo.Name rather than the
                        // culture's Name, which the other IDs use.
                        if (id == 1034)
                        {
                            allWordLanguages.Add(id, new WordProofingLanguages(id,
                                wordLang.NameLocal, cultureInfos[id].CompareInfo.Name, 
                                cultureInfos[id].ThreeLetterISOLanguageName,
                                cultureInfos[id].TwoLetterISOLanguageName,
                                cultureInfos[id].Parent?.Name,
                                wordLang.ActiveSpellingDictionary, wordLang.ActiveGrammarDictionary));
                        }
                        else
                        {
                            allWordLanguages.Add(id, new WordProofingLanguages(id, 
                                wordLang.NameLocal, cultureInfos[id].Name, 
                                cultureInfos[id].ThreeLetterISOLanguageName,
                                cultureInfos[id].TwoLetterISOLanguageName,
                                cultureInfos[id].Parent?.Name,
                                wordLang.ActiveSpellingDictionary, wordLang.ActiveGrammarDictionary));
                        }
                    }
                    else
                    {
                        // Word IDs with no culture of the same LCID are mapped here to a culture
                        // stored under another LCID. Any other unmatched ID gets no entry in
                        // allWordLanguages and so can never be counted as installed.
                        switch (id)
                        {
                            case 2074:
                                allWordLanguages.Add(id, new WordProofingLanguages(id,
                                wordLang.NameLocal, cultureInfos[28698].Name,
                                cultureInfos[28698].ThreeLetterISOLanguageName,
                                cultureInfos[28698].TwoLetterISOLanguageName,
                                cultureInfos[28698].Parent?.Name,
                                wordLang.ActiveSpellingDictionary, wordLang.ActiveGrammarDictionary));
                                break;
                            case 3098:
                                allWordLanguages.Add(id, new WordProofingLanguages(id,
                                wordLang.NameLocal, cultureInfos[27674].Name,
                                cultureInfos[27674].ThreeLetterISOLanguageName,
                                cultureInfos[27674].TwoLetterISOLanguageName,
                                cultureInfos[27674].Parent?.Name,
                                wordLang.ActiveSpellingDictionary, wordLang.ActiveGrammarDictionary));
                                break;
                        }
                    }

                    if (wordLang.ActiveGrammarDictionary != null || wordLang.ActiveSpellingDictionary != null)
                    {
                        // Both guards are needed. ID 1024 is excluded explicitly, and languages
                        // skipped above have no record to copy names from. Entries are keyed by
                        // the culture name taken from the allWordLanguages record.
                        if (id != 1024 && allWordLanguages.ContainsKey(id))
                        {
                            languagesWithProofingInstalled.Add(allWordLanguages[id].CultureName,
                                new WordProofingLanguages(id, wordLang.NameLocal,
                                    allWordLanguages[id].CultureName,
                                    allWordLanguages[id].ThreeLetterIsoLangName,
                                    allWordLanguages[id].TwoLetterIsoLangName,
                                    allWordLanguages[id].Parent,
                                    wordLang.ActiveSpellingDictionary,
                                    wordLang.ActiveGrammarDictionary));
                        }
                    }
                    // Each language COM object is released during the loop so Word holds no
                    // outstanding references when it is told to quit.
                    ReleaseObject(wordLang);
                }

                //Now we have all languages that have proofing tools installed!
                ReleaseObject(wordApp.Languages);
                object saveChanges = null;
                object originalFormat = null;
                object routeDocument = null;
                // Word is closed with null arguments on the normal path. wordApp is then nulled so
                // the finally block does not quit it a second time.
                wordApp.Quit(ref saveChanges, ref originalFormat, ref routeDocument);
                ReleaseObject(wordApp);
                wordApp = null;
            }
            catch(Exception ex)
            {
                //-2147221164 , interop is not registered, -2147467262, The interface is unknown.
                if (ex.HResult == -2147221164 || ex.HResult == -2147467262)
                    APIError = true;
            }
            finally
            {
                // This is reached only when an exception came after Word started; Word is then
                // quit without saving and released.
                if (wordApp != null)
                {
                    object doNotSave = System.Type.Missing;
                    wordApp.Quit(ref doNotSave, ref doNotSave, ref doNotSave);
                    ReleaseObject(wordApp);
                }
            }
        }

        /// <summary>
        /// Null objects are skipped, and any failure while releasing is ignored, so cleanup never
        /// throws.
        /// </summary>
        private void ReleaseObject(object o)
        {
            try
            {
                if (o != null)
                {
                    Marshal.ReleaseComObject(o);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Holds an immutable snapshot of one Word language. WdLangID is the same numeric ID cast
        /// to Word's enum. The dictionary fields hold the objects Word returned, which are null
        /// where no dictionary is active.
        /// </summary>
        public class WordProofingLanguages
        {
            public readonly int LangID;
            public readonly string LocalName;
            public readonly string CultureName;
            public readonly string ThreeLetterIsoLangName;
            public readonly string TwoLetterIsoLangName;
            public readonly string Parent;
            public readonly Word.WdLanguageID WdLangID;
            public readonly object SpellingDictionary;
            public readonly object GrammarDictionary;

            public WordProofingLanguages(int id, string localName, string cultureName,
                string threeLetterIso, string twoLetterIso,
                string parent, object spellingDictionary, object grammarDictionary
                )
            {
                this.LangID = id;
                this.LocalName = localName;
                this.CultureName = cultureName;
                this.ThreeLetterIsoLangName = threeLetterIso;
                this.TwoLetterIsoLangName = twoLetterIso;
                this.Parent = parent;
                this.WdLangID = (Word.WdLanguageID)id;
                this.SpellingDictionary = spellingDictionary;
                this.GrammarDictionary = grammarDictionary;
            }
        }
    }
}
