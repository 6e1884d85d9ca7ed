/*
 * Internal contract with a single method that returns a serialization SurrogateSelector for common
 * encodings.
 */
using System.Runtime.Serialization;

namespace RentaZo.DocConverterFramework.Sdk.SerializationSurrogating
{
    interface IEncodingSurrogateSelectorCreator
    {
        SurrogateSelector CreateCommonEncodingsSurrogateSelector();
    }
}
