using System;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// The interface for the actual values. Values are usually immutable: even if the operators are changed, the objects will be re-created,
    /// because the underlying value types are immutable themselves, and this is aligned throughout the flow of the polymorphic value objects.
    /// </summary>
    public interface ITBPolymorphicValue
    {
        /// <summary>
        /// Settable despite values usually being immutable; callers that share an instance should
        /// use Clone first.
        /// </summary>
        object ValueAsObject { get; set; }
        /// <summary>
        /// Returns false on unparsable input instead of throwing; the provider controls
        /// culture-specific formats such as decimal separators.
        /// </summary>
        bool TryParse(string s, IFormatProvider provider);
        TBPolymorphicValue Clone();
    }
}
