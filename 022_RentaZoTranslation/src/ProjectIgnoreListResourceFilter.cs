/*
 * Matches ignore-list resources against a project's target language code. IsMatch accepts only
 * ResourceInfoWithLang and throws ArgumentException for any other type. A null or empty project
 * language matches every resource.
 */
using RentaZo.Common.ResFx;
using RentaZo.Languages;

namespace RentaZo.Translation
{
    public class ProjectIgnoreListResourceFilter : ResourceFilterInfo
    {
        private readonly string selectedProjectTargetLanguage;

        public ProjectIgnoreListResourceFilter(string selectedProjectTargetLanguage)
        {
            this.selectedProjectTargetLanguage = selectedProjectTargetLanguage;
        }

        public override bool IsMatch(ResourceInfo resourceInfo)
        {
            var resourceInfoWithLang = resourceInfo as ResourceInfoWithLang;
            // The type check runs before the empty-language shortcut, so a wrong type throws even
            // when no language is set.
            if (resourceInfoWithLang == null)
            {
                throw new System.ArgumentException("The resourceInfo must be ResourceInfoWithLang.");
            }

            if (string.IsNullOrEmpty(selectedProjectTargetLanguage))
            {
                // unspecified language => everything fits
                return true;
            }

            string majorProjectLang = Language.GetMajorLang(selectedProjectTargetLanguage);
            string majorResLang     = Language.GetMajorLang(resourceInfoWithLang.LanguageCode);

            // A code counts as a root language when GetMajorLang returns it unchanged. If either
            // the project code or the resource code is a root, Language.Similar decides the match;
            // if both are variants, the two codes must be identical.
            bool rootLanguageFit = (majorProjectLang == selectedProjectTargetLanguage) || (majorResLang == resourceInfoWithLang.LanguageCode);
            if (rootLanguageFit)
            {
                // one of the languages is a root language: similar languages fit
                return Language.Similar(selectedProjectTargetLanguage, resourceInfoWithLang.LanguageCode);
            }
            else
            {
                // both are variants: strictly equal
                return selectedProjectTargetLanguage == resourceInfoWithLang.LanguageCode;
            }
        }
    }
}
