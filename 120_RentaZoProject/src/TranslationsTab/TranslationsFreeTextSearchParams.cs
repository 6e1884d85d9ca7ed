/*
 * Search parameters for the translations tab: the base search expression plus a PathIsToggled flag
 * fixed at construction.
 */
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project.TranslationsTab
{
    public class TranslationsFreeTextSearchParams : FreeTextSearchParams
    {
        public readonly bool PathIsToggled;

        public TranslationsFreeTextSearchParams(string searchExpression, bool pathIsToggled) : base(searchExpression)
        {
            this.PathIsToggled = pathIsToggled;
        }
    }
}
