/*
 * Returns a new RentazoWSClientEx on each call, so each caller gets its own channel factory. The
 * flag chooses the per-client cookie inspector over the shared one.
 */
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LTService;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTServiceProvider
    {
        public static RentazoWSClientEx GetEVService(bool useInstanceCookieManagement = false)
        {
            RentazoWSClientEx c = new RentazoWSClientEx(useInstanceCookieManagement);
            return c;
        }
    }
}
