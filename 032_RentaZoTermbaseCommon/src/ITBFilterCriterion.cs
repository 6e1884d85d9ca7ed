namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// ITBFilterCriterion describes things that are elements of filters, such as the actual Data in 'Data Is Empty', for example Int32Vector
    /// can be the criterion at 'Data=1,60'. Also, note filters are contexts, so in other contexts there can be other criteria.
    /// For example, 'TB Name=Testcase', the 'Testcase' string is a character vector, not an Int32Vector, or 'Citation::creationDate='
    /// the 'Citation::creationDate' operands denote a third metadata with type Int32.
    /// The criteria closely connect the conditions. In the context 'Data', Int32Vector has IS_IN_INTERVAL='1,50'.IS_IN_INTERVAL is obtained from the vector.
    /// </summary>
    public interface ITBFilterCriterion
    {
        /// <summary>
        /// Post-deserialize phase: we can alter our internal data with the help of the definitions: for example, if the definition is
        /// 'Int32' then the integer has to be converted to the target integer type, whether it's sbyte, long, or any other. This is so important,
        /// because the objects are remote, so whatever precise numeric type was serialized may change during the communication.
        /// </summary>
        /// <param name="metaDefinitions">The deserialized meta definitions. No ITBFilterConditions are available at this point.</param>
        void PostDeserialize(TBMetaDefinitionData metaDefinitions);
    }
}
