namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Classes that implement this editor work on a polymorphic value and can modify / parse / parametrize it for any kind of TB metadata definition.
    /// </summary>
    public interface ITBPolymorphicEditor
    {
        /// <summary>
        /// For example, if this editor is changed by IsEmpty, DataOperatorChanged, RelativeIntervalChanged, EnumValueChanged, and
        /// FilterVectorChanged (all of the last three are just operator changes) events, and later DataChanged event, this value will reflect the new state.
        /// Also, this value can be assigned to from the outside.
        /// </summary>
        TBPolymorphicValue Value { get; set; }
    }
}
