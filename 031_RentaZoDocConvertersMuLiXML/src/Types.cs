/*
 * Declares the shared vocabulary of the converter. This covers enums for how a tag is handled, for
 * the parser's states and for how an entity is represented, a parameterless event delegate, and
 * the special tag and attribute names. It also covers the entity group names and an interface
 * through which a taglist update reads and sets its progress and checks for cancellation.
 */
namespace RentaZo.DocConverters.MuLiXML
{
    public enum TagHandlingMode
    {
        Structural,
        Inline,
        StructuralNonTrans,
        InlineNonTrans,
    }



    public enum ParserState
    {
        Base,
        StructuralNonTrans,
        InlineNonTrans,
        InlineNonTransEnded,
        InlineNonTransClosed,
        Finished,
    }

    public delegate void SimpleEventHandler();

    public enum EntityRepresentationType
    {
        Character,
        InlineTag
    }



    public static class SpecialTagNames
    {
        /// <summary>
        /// All three special tag names share the mq: prefix.
        /// </summary>
        public const string Entity = "mq:ch";
        public const string InlineNonTrans = "mq:nt";
        public const string PI = "mq:pi";
    }

    public static class SpecialAttributeNames
    {
        /// <summary>
        /// EntityVal and InlineNonTransVal are both val, so the entity tag and the inline NonTrans
        /// tag carry their value in an attribute of the same name.
        /// </summary>
        public const string EntityVal = "val";
        public const string InlineNonTransVal = "val";
        public const string PIName = "name";
        public const string PIValue = "value";
        public const string PIInstruction = "instruction";
    }

    public enum XmlEntityGroups
    {
        XMLPredefined,
        HTMLSymbol,
        HTMLSpecial,
        HTMLLatin1,
        ISOAMSAAddedMathSymbols_Arrows,
        ISOAMSBAddedMathSymbols_BinaryOperators,
        ISOAMSCAddedMathSymbols_Delimiters,
        ISOAMSNAddedMathSymbols_NegatedRelations,
        ISOAMSOAddedMathSymbols_Ordinary,
        ISOAMSRAddedMathSymbols_Relations,
        ISOTECHGeneralTechnical,
        ISOPUBPublishing,
        ISODIADiacriticalMarcs,
        ISONUMNumericAndLineDrawing,
        MMLALIASMathMLAliases,
        MMLEXTRAMathMLAdditions
    }

    public interface IMuLiXMLTaglistUpdateProcessFormController
    {
        long GetCurrentProgress();
        void SetCurrentProgress(long value);
        bool IsCancelling();
    }
}
