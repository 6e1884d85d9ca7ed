/*
 * A read-only view of one metadata definition: its value template, filter conditions and editors,
 * with Accept passing it to a visitor for handling by concrete type.
 */
using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Interface for the individual (read-only) metadata definitions.
    /// </summary>
    public interface ITBMetaDefinition
    {
        TBPolymorphicValue ValueTemplate { get; }
        List<TBFilterCondition> PossibleConditions { get; }
        ITBMetaDefinitionEditor DefinitionEditor { get; }
        ITBPolymorphicEditor SingleValueEditor { get; }
        ITBPolymorphicMultiEditor MultipleValuesEditor { get; }
        bool PreferMultiEditor { get; }
        void Accept(ITBMetaDefinitionVisitor visitor);
    }
}
