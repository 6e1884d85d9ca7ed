/*
 * Before each parse, lets the QualifiedNameP property be free-searched only when the path toggle
 * is on, then uses the default parsing for server translation documents.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Common.FreeTextSearchLogic;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls.EditBox;

using RentaZo.Common;


namespace RentaZo.Project.TranslationsTab.Online.ViewModel
{
    internal class ServerTranslationSearchAnalysisCoordinator : DefaultAnalysisCoordinator<ServerTranslationDocViewModel>
    {
        public override FreeTextSearchParseResult<ServerTranslationDocViewModel> GetParseResult(FreeTextSearchParams searchParams)
        {
            TranslationsFreeTextSearchParams parseParams = searchParams as TranslationsFreeTextSearchParams;
            Property pathProperty = base.GlobalScope.GetElement<Property>("QualifiedNameP");
            // The change is made on the global scope's property object, so it lasts until the next
            // call.
            pathProperty.FreeSearchable = parseParams.PathIsToggled;
            return base.GetParseResult(searchParams);
        }
    }
}
