/*
 * Holds constant namespace URI strings for the bilingual XLIFF format and its alignment, bilingual
 * and monolingual reference-document variants.
 */
namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
    public class MQXliffNamespaceURIs
    {
        public const string MQBilingXliffNSURI = "MQXliff";
        public const string AlignmentRefDocXliffNSURI = "MQXliff-AlignmentRefDoc";
        public const string BilingRefDocXliffNSURI = "MQXliff-BiLingRefDoc";
        public const string MonolingRefDocXliffNSURI = "MQXliff-MonoLingRefDoc";
    }
}
