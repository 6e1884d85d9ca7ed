/*
 * Enumerates AIQEProviders choices as distinct bit values, with None as zero.
 */
namespace RentaZo.TranslationEnvironment.MT.Legacy
{
    public enum AIQEProviders
    {
        None = 0x00,
        Taus = 0x01,
        ModelFront = 0x02
    }
}
