namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    /// <summary>
    /// What a suggestion completes in the search expression.
    /// </summary>
    public enum SuggestionTypes
    {
        Property,
        LogicalOperator,
        FilterOperator,
        Value,
        String,
    }
}
