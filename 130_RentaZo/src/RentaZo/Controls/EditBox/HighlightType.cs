namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// The edit box's highlight kinds for comments, one per comment category that is highlighted
    /// (written from its caller, 147's EditBoxAppearanceOptions, which maps comment categories to these and back).
    /// </summary>
    public enum HighlightType
    {
        ProductOwnerComment,
        TranslatorComment,
        ProjectMessage,
        AutoQAComment
    }
}
