namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Pairs with ITBFilterCondition.Editor; setting Condition replaces the whole condition
    /// including its data field.
    /// </summary>
    public interface ITBFilterConditionEditor
    {
        /// <summary>
        /// Initializes a full TB filter condition including the ITBFilterCondition's data field.
        /// </summary>
        TBFilterCondition Condition { get; set; }
    }
}
