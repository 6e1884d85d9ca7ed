/*
 * Implements ISerializationHandler with all three methods declining. Each sets its out value to
 * null and returns false, so this handler never substitutes a type or an object.
 */
using RentaZo.Security.WCF.DataContractSurrogateExt;
using System;

namespace RentaZo.Security.WCF
{
    internal class KeyboardShortcutDataSerializationHandler : ISerializationHandler
    {
        public bool GetDataContractType(Type type, out Type returnType)
        {
            returnType = null;
            return false;
        }

        public bool GetDeserializedObject(object obj, Type targetType, out object deserializedObject)
        {
            deserializedObject = null;
            return false;
        }

        public bool GetObjectToSerialize(object obj, Type targetType, out object serializedObject)
        {
            serializedObject = null;
            return false;
        }
    }
}
