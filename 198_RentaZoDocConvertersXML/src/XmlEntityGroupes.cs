/*
 * Names sixteen entity groups: the XML predefined entities, the HTML symbol, special and Latin-1
 * sets, the ISO added-math, technical, publishing, diacritical and numeric sets, and the MathML
 * aliases and additions.
 */
namespace RentaZo.DocConverters.XML
{
    public enum XmlEntityGroupes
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
}
