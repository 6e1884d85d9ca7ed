namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Classes implementing this interface can work as filter conditions in the TB filters, such as 'String value equals X', or such.
    /// The corresponding subject class defines which conditions are available if this condition happens to work there as a filter condition.
    /// </summary>
    public interface ITBFilterCondition
    {
        /// <summary>
        /// This may be different from the operator, for example 'Is empty' and 'Is not empty' may use the same comparison operator, but invert the result.
        /// This property performs the implementing instance's editor logic.
        /// </summary>
        /// <value>
        /// The editor.
        /// </value>
        ITBFilterConditionEditor Editor { get; }

        /// <summary>
        /// After everything is deserialized, all the ITBFilterCondition objects that are embedded in ITBFilterSubject objects are post-deserialized,
        /// thereby they can export their results into the subjects in which they are present. For example,
        /// a digit condition passes its values as decimals to the subject the condition belongs to.
        /// </summary>
        /// <param name="subject">The filter subject.</param>
        void PostDeserialize(ITBFilterSubject subject);
    }
}
