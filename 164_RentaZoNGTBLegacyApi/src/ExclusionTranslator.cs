/*
 * Runs a factory and rethrows session exclusion or read-only failures as their termbase exception
 * types, so callers see one error family.
 */
using RentaZo.NGTB.Sessions;
using Termbase = RentaZo.Termbase.Common;
namespace RentaZo.NGTB.LegacyApi
{
    internal static class ExclusionTranslator
    {
        public const int DeleteOpenCode = 13;
        public static T Run<T>(System.Func<T> factory, int exclusionCode = -1)
        {
            // Other exceptions pass through unchanged; the read-only case always reports -1 and
            // ignores exclusionCode.
            try { return factory(); }
            catch (SessionExclusionException ex) { throw new Termbase.Common.TBExclusionException(ex.Message, exclusionCode); }
            catch (ReadOnlyException ex) { throw new Termbase.Common.TBReadOnlyException(ex.Message, -1); }
        }
    }
}
