/*
 * Immutable pair of a JWT string and the Tgt it came with.
 */
namespace RentaZo.Common.LanguageTerminal
{
   public class JWTStoreWithTgt
   {
      public readonly string JWT;
      public readonly string Tgt;

      public JWTStoreWithTgt(string jwt, string tgt)
      {
         JWT = jwt;
         Tgt = tgt;
      }
   }
}
