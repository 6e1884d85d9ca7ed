/*
 * Pairs an eTranslation domain code with the description shown for it.
 */
namespace RentaZo.ETranslationMT
{
    public class ETranslationMTDomain
    {
        public string DomainCode;

        public string DomainDescription;

    }
}
