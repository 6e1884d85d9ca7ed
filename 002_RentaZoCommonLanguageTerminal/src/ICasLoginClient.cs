/*
 * Contract with two calls: Login returns a CasLoginResult, and GetST returns a GetSTResult.
 */
namespace RentaZo.Common.LanguageTerminal
{
    public interface ICasLoginClient
    {
        GetSTResult GetST();

        CasLoginResult Login();
    }
}
