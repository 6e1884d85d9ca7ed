using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Subject is for example 'Data', 'Brand', or anything that can be present in a TB, either as a fixed metadata or a general TB entry property, be it like
    /// 'TB Name', or 'Citation::creationDate', or 'Brand', or anything. Wherever there can be terms, there can be Subjects, whether defined via metadata or not.
    /// An example of this is a text filter: 'Source Language::Text' denotes a piece of text in the sub-entry element that has 'en' as its language ID.
    /// A subject has possible conditions (for example, an int-interval filter subject might have IS_EMPTY and IS_IN_INTERVAL defined.)
    /// </summary>
    public interface ITBFilterSubject
    {
        /// <summary>
        /// Gets the possible conditions. The conditions will only appear in the filter if the user adds the Subject to the filter, or if it was
        /// required by the metadata.
        /// </summary>
        List<TBFilterCondition> PossibleConditions { get; }

        /// <summary>
        /// Post-deserialize phase: we can alter our internal data with the help of the definitions: for example, if the definition is
        /// 'Int32' then the integer has to be converted to the target integer type, whether it's sbyte, long, or any other. This is so important,
        /// because the objects are remote, so whatever precise numeric type was serialized may change during the communication.
        /// </summary>
        /// <param name="metaDefinitions">The deserialized meta definitions. No ITBFilterConditions are available at this point.</param>
        void PostDeserialize(TBMetaDefinitionData metaDefinitions);

        /// <summary>
        /// Gets the single-value editor.
        /// </summary>
        /// <value>
        /// The single value editor.
        /// </value>
        ITBPolymorphicEditor SingleValueEditor { get; }

        /// <summary>
        /// Gets the multiple-values editor.
        /// </summary>
        /// <value>
        /// The multiple values editor.
        /// </value>
        ITBPolymorphicMultiEditor MultipleValuesEditor { get; }
    }
}
