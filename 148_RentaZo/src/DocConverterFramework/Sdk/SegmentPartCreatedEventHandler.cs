namespace RentaZo.DocConverterFramework.Sdk{
    /// <summary>
    /// Method will be called to handle creation of a single segment part during the document opening.
    /// </summary>
    /// <param name="segmentPartNumber">The 1-based index of the segment part</param>
    /// <param name="segmentPartLength">Length of the just created segment part</param>
    /// <param name="segmentPartEndOffset">
    /// Character index (0-based, like in String.IndexOf)
    /// where the segment part ended
    /// </param>     
    /// <param name="comment">Comment field</param>
    /// <param name="context">Context field</param>
    /// <param name="maxLengthChars">Maximum length allowed for this segment</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "This is for Aspose C#, where int is just an alias for Int32.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "This is for Aspose.")]
    public delegate void SegmentPartCreatedEventHandler(int segmentPartNumber, int segmentPartLength, 
        int segmentPartEndOffset, ref string comment, ref string context, ref int maxLengthChars);    
}
