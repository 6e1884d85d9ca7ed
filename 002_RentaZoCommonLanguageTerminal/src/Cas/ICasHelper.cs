/*
 * Ticket and token operations used in sequence: get a TGT, then a service ticket, then validate it
 * or exchange it for a JWT.
 */
namespace RentaZo.Common.LanguageTerminal.Cas
{
    public interface ICasHelper
    {
        string GetTgt(string casUrl, string userName, string password);

        string GetSt(string casUrl, string tgt, string serviceUrl);

        string ValidateST(string casValidateUrl, string st, string serviceUrl);

        string GetJWT(string serviceUrl, string st);
    }
}
