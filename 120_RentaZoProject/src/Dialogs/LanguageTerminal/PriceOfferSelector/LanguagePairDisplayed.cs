using System;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, the price offer view models, the LT project
    /// tracking view model and the suggest combo box helpers.) A language pair of the online service as a list
    /// shows it: its id and two languages. A pair without languages is the list's "new language pair" entry.
    /// Two pairs are equal when their id and language codes are.
    /// </summary>
    public class LanguagePairDisplayed : IEquatable<LanguagePairDisplayed>
    {
        public LanguagePairDisplayed(Guid id, Language sourceLanguage, Language targetLanguage)
        {
            Id = id;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
        }

        public Guid Id { get; private set; }

        public Language SourceLanguage { get; private set; }

        public Language TargetLanguage { get; private set; }

        public bool IsNew
        {
            get { return SourceLanguage == null || TargetLanguage == null; }
        }

        public string DisplayName
        {
            get
            {
                if (IsNew)
                    return RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LanguagePairDisplayed.NewLanguagePair");
                return SourceLanguage.DisplayName + " > " + TargetLanguage.DisplayName;
            }
        }

        public bool Equals(LanguagePairDisplayed other)
        {
            if (other == null)
                return false;
            return Id == other.Id && langCode(SourceLanguage) == langCode(other.SourceLanguage)
                && langCode(TargetLanguage) == langCode(other.TargetLanguage);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LanguagePairDisplayed);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ (langCode(SourceLanguage) ?? "").GetHashCode() ^ (langCode(TargetLanguage) ?? "").GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }

        private static string langCode(Language language)
        {
            return language != null ? language.LangCode : null;
        }
    }
}
