/*
 * Carries the raw search text that is given to the parse.
 */
namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    public class FreeTextSearchParams
    {
        public string SearchExpression { get; set; }

        public FreeTextSearchParams(string searchExpression)
        {
            SearchExpression = searchExpression;
        }
    }
}
