namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// This is the return enumeration for all XmlTokenReaction calls made. Framework expects all possible cases and will handle it as defined in this enumeration.
    /// </summary>
    public enum XmlResponse
    {
        /// <summary>
        /// The External Callback expects Framework to check the XML tag being in XmlFilterConfiguration_v2 lists (like <literal>&lt;base:preserve></literal> or <literal>&lt;base:ignore></literal>
        /// </summary>
        Interesting_CallMeBack,
        
        /// <summary>
        /// The External Callback expects all the process that Interesting_CallMeBack asks plus on XML based applications a copy of the XmlTextReader to complete its operation.
        /// </summary>
        Interesting_CopyAndCallMeBack,
        
        /// <summary>
        /// The External Callback<see cref="RentaZo.DocConverters.OpenXML.Common.IOpenXMLConverter.ReactOnXmlToken"/>  expects framework to continue with next token after the current on read.
        /// </summary>
        UnInteresting_StepOver,
        
        /// <summary>
        /// The External Callback<see cref="RentaZo.DocConverters.OpenXML.Common.IOpenXMLConverter.ReactOnXmlToken"/>  expects framework to continue with next token after the current on read but still honoring XmlFilterConfiguration_v2.
        /// </summary>
        UnInteresting_StepInto,
        
        /// <summary>
        /// The External Callback<see cref="RentaZo.DocConverters.OpenXML.Common.IOpenXMLConverter.ReactOnXmlToken"/>  expects framework to continue with next token after the current on read but still honoring XmlFilterConfiguration_v2 and remove all attributes defined in IOpenXMLConverter.ClearAttributes on that node.
        /// </summary>
        UnInteresting_StepInto_ClearAttributes,
        
        /// <summary>
        /// The External Callback<see cref="RentaZo.DocConverters.OpenXML.Common.IOpenXMLConverter.ReactOnXmlToken"/> expects framework to continue with next token after the current one without doing any tranlation and also cleaning attributes.
        /// </summary>
        UnInteresting_SkipWholeTag,
        
        /// <summary>
        /// The External Callback<see cref="RentaZo.DocConverters.OpenXML.Common.IOpenXMLConverter.ReactOnXmlToken"/> expects framework to continue with next token after the current on read tag completely deleted.
        /// </summary>
        UnInteresting_RemoveToken

    }
}
