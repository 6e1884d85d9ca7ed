/*
 * Holds the settings for a pretranslation and statistics run: match acceptance, confirm and lock
 * choices, snapshot flags, and whether MT and AIQE are used. Number-recognizer settings sit in
 * private fields that only the Set methods fill, and their public properties accept nothing but
 * null, which clears them. The MT plugin and AIQE provider lookups match a language pair's source
 * and target codes against the selected pair lists. The target-language AIQE lookup falls back to
 * a list holding only None, so GetFirstSelectedAIQEForTargetLanguage always has an element to
 * return.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AIQE;
using RentaZo.TranslationEnvironment.Common.MT;

#endregion

namespace RentaZo.Project
{
    /// <summary>
    /// Stores pre-translation options.
    /// </summary>
    public class PreTranslateOptions : IPreTranslateAndStatisticsSettings
    {
        public PreTranslateAcceptance Acceptance;
        public ExpectedFinalTranslationState FinalTranslationState = ExpectedFinalTranslationState.Preedited;
        public bool PerformStatistics;
        public bool PerformStatisticsWithMt;
        public int GoodMatchRate = 80;
        public bool OnlyUnambiguousMatches;
        public FragAssSettings FragmentAssemblySettings;
        /// <summary>
        /// Per-language number settings, null until SetNumberSettingsForLang first creates the
        /// list; that method is the only place entries are added, and it keeps at most one entry
        /// per language code.
        /// </summary>
        List<ImmersiveNumberSettings> numberRecognizerSettings;
        ImmersiveNumberSettings sourceDefaultNumberSettings;
        public bool AutoSplitJoin;
        public int MaxNumberOfSegmentsToJoin;
        public int MinMatchImprovement;
        public int MinSegmentLength;
		
		public StateToConfirmAndLock ConfirmLockPretranslated;
		public bool ConfirmLockUnambiguousMatchesOnly;
		public bool LockPretranslated;
        public int MatchThreshold = -1;
        public MTInsertedMatchConfirmLockOptions MTInsertedMatchConfirmLockOptions;

        public PreTransFilter ResourceFilter = new PreTransFilter();

        public bool CreateSnapShotBeforePretranslate = false;
        public string NoteToSnapShotBeforePretranslate;

        public bool CreateSnapShotAfterPretranslate = false;
        public string NoteToSnapShotAfterPretranslate;

        public bool UseMT = false;

        public bool UseAIQE = false;

        public List<ImmersiveNumberSettings> NumberRecognizerSettings
        {
            get { return numberRecognizerSettings;  }
            set 
            { 
                // Only clearing is allowed here, so every entry in the list has passed the checks
                // in SetNumberSettingsForLang.
                if(value != null)
                    throw new ArgumentException("Value can only be null. Otherwise use SetNumberSettingsForLang!");
                numberRecognizerSettings = null;
            }
        }

        /// <summary>
        /// Retrieves the number settings for some language.
        /// </summary>
        /// <param name="langCode">The requested language.</param>
        /// <returns>The requested number settings.</returns>
        /// <exception cref="ArgumentNullException">Thrown if langCode is null.</exception>
        /// <exception cref="InvalidOperationException">Thrown if numberRecognizerSettings is null, or there aren't settings for the language.</exception>
        public ImmersiveNumberSettings GetNumberSettingsForLang(string langCode)
        {
            if (langCode == null)
                throw new ArgumentNullException("langCode");

            if (numberRecognizerSettings == null)
                throw new InvalidOperationException("There are no number settings, which should mean fragment assembly is not enabled! Don't call this method.");

            // Language codes are compared with string ==, so the match is exact and
            // case-sensitive: settings saved for "de" are not found for "DE".
            ImmersiveNumberSettings retVal = numberRecognizerSettings.Find(delegate(ImmersiveNumberSettings x) { return x.LanguageCode == langCode; });
            if (retVal == null)
                throw new InvalidOperationException("Parameters do not contain number settings for " + langCode);

            return retVal;
        }

        /// <summary>
        /// Use this method to save the target language's number settings.
        /// </summary>
        /// <param name="stgs">The settings to save.</param>
        /// <exception cref="ArgumentNullException">Thrown if stgs is null.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the object was constructed with PretranslateOptions(null)</exception>
        /// <exception cref="ArgumentException">Thrown if stgs does not have a language code.</exception>
        public void SetNumberSettingsForLang(ImmersiveNumberSettings stgs)
        {
            if (stgs == null)
                throw new ArgumentNullException("stgs");

            if (stgs.LanguageCode == null)
                throw new ArgumentException("Number settings object must not have null for language code.");

            // A missing list is only created when fragment assembly settings exist; once the list
            // exists, later calls succeed even if FragmentAssemblySettings has become null.
            if (numberRecognizerSettings == null && FragmentAssemblySettings == null)
                throw new InvalidOperationException("There are no number settings, which should mean fragment assembly is not enabled! Don't call this method.");

            if (numberRecognizerSettings == null)
                numberRecognizerSettings = new List<ImmersiveNumberSettings>();

            // An existing entry for the same language is removed before the new one is appended,
            // so replacing settings moves that language to the end of the list.
            ImmersiveNumberSettings found = numberRecognizerSettings.Find(delegate(ImmersiveNumberSettings x) { return x.LanguageCode == stgs.LanguageCode; });
            if (found != null)
                numberRecognizerSettings.Remove(found);

            numberRecognizerSettings.Add(stgs);
        }

        public ImmersiveNumberSettings SourceDefaultNumberSettings
        {
            get { return sourceDefaultNumberSettings; }
            set
            {
                // As with NumberRecognizerSettings, the setter only clears; a non-null value must
                // go through SetDefaultNumberSettingsForSource, which accepts any non-null
                // settings whatever their language code.
                if (value != null)
                    throw new ArgumentException("Value can only be null. Otherwise use SetDefaultNumberSettingsForSource!");
                sourceDefaultNumberSettings = null;
            }
        }

        /// <summary>
        /// Use this method to save the source language's default number settings.
        /// </summary>
        /// <param name="stgs">The default numberer settings to save</param>
        /// <exception cref="ArgumentException">Thrown if stgs is null</exception>
        public void SetDefaultNumberSettingsForSource(ImmersiveNumberSettings stgs)
        {
            if (stgs == null)
                throw new ArgumentNullException("The settings cannot be null.");
            sourceDefaultNumberSettings = stgs;
        }

        public List<SelectedMTLanguagePluginPair> SelectedMTPlugins { set; get; }
        public bool IsAIQEConfigured { set; get; }
        public Dictionary<string, AIQEProviders> AIQEProviders { set; get; }

        public string SelectedMTPluginId(Common.LanguagePair currentLanguagePair)
        {
            // Returns null when SelectedMTPlugins is null or no entry matches both codes;
            // SingleOrDefault throws InvalidOperationException if two entries match the same pair.
            // Codes are compared with case-sensitive string Equals.
            return SelectedMTPlugins?.SingleOrDefault(s => s.SourceLangCode.Equals(currentLanguagePair.Source.LangCode) && s.TargetLangCode.Equals(currentLanguagePair.Target.LangCode))?.SelectedPluginId;
        }
        public List<string> GetSelectedMTPluginIdList(Common.LanguagePair currentLanguagePair)
        {
            // Prefers the entry's PreTranslationPluginIdList; if that is null, a non-null
            // SelectedPluginId is wrapped in a one-item list. For example, an entry with a null
            // list and SelectedPluginId "p1" yields ["p1"], and with both null the result is null.
            // The matching entry is looked up twice, so the same duplicate-entry exception
            // applies.
            return SelectedMTPlugins?.SingleOrDefault(s => s.SourceLangCode.Equals(currentLanguagePair.Source.LangCode) && s.TargetLangCode.Equals(currentLanguagePair.Target.LangCode))?.PreTranslationPluginIdList
                ?? (SelectedMTPlugins?.SingleOrDefault(s => s.SourceLangCode.Equals(currentLanguagePair.Source.LangCode) && s.TargetLangCode.Equals(currentLanguagePair.Target.LangCode))?.SelectedPluginId is string single
                ? new List<string> { single } 
                : null);
        }

        public List<SelectedMTLanguageAIQEPair> SelectedLanguageAIQEPairs { set; get; }

        public List<AIQEProviders> GetSelectedAIQEForCurrentLanguagePair(Common.LanguagePair currentLanguagePair)
        {
            // Uses FirstOrDefault, so duplicate entries for a pair do not throw and the earliest
            // one wins; null comes back when nothing matches or the list is null.
            return SelectedLanguageAIQEPairs?.FirstOrDefault(
                s => s.SourceLangCode.Equals(currentLanguagePair.Source.LangCode) &&
                     s.TargetLangCode.Equals(currentLanguagePair.Target.LangCode)
            )?.AIQEProviderList;
        }

        public List<AIQEProviders> GetSelectedAIQEForTargetLanguage(string targetLanguage)
        {
            // Any failure, including no list, no entry for the target language or a null or empty
            // provider list, yields a list holding only None, so callers always get at least
            // one element.
            try
            {
                // Only the target code is matched, so the first entry with that target is used
                // whatever its source language. First throws when nothing matches, and a null
                // SelectedLanguageAIQEPairs makes the property access throw; both end in the catch
                // below.
                var providers = (SelectedLanguageAIQEPairs?.First(
                    s => s.TargetLangCode.Equals(targetLanguage)
                )).AIQEProviderList;
                return providers != null && providers.Count > 0
                    ? providers
                    : new List<AIQEProviders> { Common.AIQEProviders.None };
            }
            catch (Exception)
            {
                return new List<AIQEProviders> { Common.AIQEProviders.None };
            }
        }

        public AIQEProviders GetFirstSelectedAIQEForTargetLanguage(string targetLanguage)
        {
            // First cannot throw here because GetSelectedAIQEForTargetLanguage returns a non-empty
            // list on every path.
            return GetSelectedAIQEForTargetLanguage(targetLanguage).First();
        }
    }
}
