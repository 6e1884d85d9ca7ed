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
        UnInteresting_RemoveToken,

        // The codes below are the DOCX converter's (its ReactOnXmlToken and TableStyleManager).
        /// <summary>The token is copied unchanged.</summary>
        Unhandled,
        /// <summary>The converter read the element (and wrote what replaces it); nothing is copied.</summary>
        ElementRemovalHandled,
        /// <summary>A table or row property group starts; the token is copied.</summary>
        StartSubGroup,
        /// <summary>The converter takes the token (HandleInterestingContent reads it into the trans-unit or
        /// writes what replaces it); it is not copied.</summary>
        Ignored,
        /// <summary>The element is dropped with its children.</summary>
        RemoveElement,
        /// <summary>The converter read the format element and wrote it back; nothing is copied.</summary>
        FormatData,
        /// <summary>The token is copied without the attributes named in IOpenXMLConverter.ClearAttributes.</summary>
        RemovedAttribuites,
        /// <summary>The element is copied with its children, which reach no callback.</summary>
        IgnoredWithChildren,
        /// <summary>The tag is taken out of the pass: copied with its children, which reach no callback (the comments
        /// wrapper when comments are not imported: not offered for translation, kept for the export).</summary>
        RemovedTag

    }
}
