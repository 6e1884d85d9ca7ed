using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// A special polymorphic value editor that works on multiple TB-side metadata definition instances.
    /// </summary>
    public interface ITBPolymorphicMultiEditor : ITBPolymorphicEditor
    {
        /// <summary>
        /// Holds several values at once, while the inherited Value holds a single one.
        /// </summary>
        List<TBPolymorphicValue> Values { get; set; }
    }
}
