/*
 * Immutable pair of a login's Tgt and JWT; Tgt is null when the login started from an ST.
 */
namespace RentaZo.Common.LanguageTerminal
{
   public class CasLoginResult
   {
      public readonly string Tgt;
      public readonly string JWT;

      public CasLoginResult(string tgt, string jwt)
      {
         Tgt = tgt;
         JWT = jwt;
      }
   }
}
