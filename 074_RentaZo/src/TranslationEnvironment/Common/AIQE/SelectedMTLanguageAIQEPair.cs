/*
 * Serializable, construction-only pairing of a source and target language code with AIQE
 * providers; the single-provider constructor wraps its argument in a new one-element list.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.AIQE
{
    [Serializable]
    public class SelectedMTLanguageAIQEPair
    {
        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show through
        /// AIQEProviderList.
        /// </summary>
        public SelectedMTLanguageAIQEPair(string sourceLangCode, string targetLangCode, List<AIQEProviders> aiqeProviderList)
        {
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            AIQEProviderList = aiqeProviderList;
        }

        public SelectedMTLanguageAIQEPair(string sourceLangCode, string targetLangCode, AIQEProviders aiqeProvider)
        {
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            AIQEProviderList = new List<AIQEProviders> { aiqeProvider };
        }

        public string SourceLangCode { get; private set; }

        public string TargetLangCode { get; private set; }

        public List<AIQEProviders> AIQEProviderList { get; private set; }
    }
}
