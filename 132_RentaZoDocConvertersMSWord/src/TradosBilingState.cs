/*
 * Declares seven bilingual states, used for a TradosRTFRule's current and change state.
 */
namespace RentaZo.DocConverters.MSWord
{
    public enum TradosBilingState
    {
        none,
        source,
        target,
        embedded,
        last,
        dontchangeOrIrrevalant,
        NOTembedded
    }
}
