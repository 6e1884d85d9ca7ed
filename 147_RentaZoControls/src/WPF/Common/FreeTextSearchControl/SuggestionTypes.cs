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
        // SearchBoxControl's name for a property (field) suggestion, which gets a colon after it (never saved).
        Field = Property,
    }
}
