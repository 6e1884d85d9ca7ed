/*
 * Holds shared string constants: one capability name and five context kinds, each equal to its
 * field name.
 */
namespace RentaZo.MTInterfaces
{
    public static class Capabilities
    {
        public static readonly string AGT = "AGT";
    }

    /// <summary>
    /// These are static readonly rather than const, so they cannot be used as switch case labels.
    /// </summary>
    public static class ContextKinds
    {
        public static readonly string TranslationPair = "TranslationPair";
        public static readonly string Terminology = "Terminology";
        public static readonly string TextFlowContext = "TextFlowContext";
        public static readonly string MetaInfo = "MetaInfo";
        public static readonly string ForbiddenTerm = "ForbiddenTerm";
    }
}
