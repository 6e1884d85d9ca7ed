/*
 * Declares three hooks that map a type or object to a replacement through an out parameter, each
 * also returning a bool.
 */
using System;

namespace RentaZo.Security.WCF.DataContractSurrogateExt
{
    public interface ISerializationHandler
    {
        bool GetDataContractType(Type type, out Type returnType);
        bool GetDeserializedObject(object obj, Type targetType, out object deserializedObject);
        bool GetObjectToSerialize(object obj, Type targetType, out object serializedObject);
    }
}
