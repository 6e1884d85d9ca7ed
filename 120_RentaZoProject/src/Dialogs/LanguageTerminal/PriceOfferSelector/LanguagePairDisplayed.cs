using System;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, the price offer view models, the LT project
    /// tracking view model and the suggest combo box helpers.) A language pair of the online service as a list
    /// shows it: its id and two languages. A pair without languages is the list's "new language pair" entry.
    /// Two pairs are equal when their id and language codes are. A pair made with isNew (the LT project tracking
    /// view model's pair of the project that the service does not know yet) is new too; its id is set once the
    /// service knows it.
    /// </summary>
    public class LanguagePairDisplayed : IEquatable<LanguagePairDisplayed>
    {
        public LanguagePairDisplayed(Guid id, Language sourceLanguage, Language targetLanguage, bool isNew = false)
        {
            Id = id;
            this.isNew = isNew;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
        }

        private readonly bool isNew;

        public Guid Id { get; set; }

        public Language SourceLanguage { get; private set; }

        public Language TargetLanguage { get; private set; }

        public bool IsNew
        {
            get { return isNew || SourceLanguage == null || TargetLanguage == null; }
        }

        public string DisplayName
        {
            get
            {
                if (SourceLanguage == null || TargetLanguage == null)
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
