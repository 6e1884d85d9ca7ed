/*
 * Pairs a JWT string with a Tgt string; both are readonly, so they are fixed at construction.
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
