using System;

namespace RentaZo.Security.WCF.DataContractSurrogateExt
{
    /// <summary>
    /// Handler for specializing serialization of specific types of data.
    /// </summary>
    public interface ISerializationHandler
    {
        /// <summary>
        /// Gets the targeted object and its target type, and determines whether it can be serialized in
        /// a specialized, non-standard way. If yes, <paramref name="serializedObject" />
        /// is set to a type safe for serialization.
        /// </summary>
        /// <param name="obj">The object whose type and content to check</param>
        /// <param name="targetType">The formal type to which the check's result is related</param>
        /// <param name="serializedObject">The serialization-safe object that encapsulates state of
        /// the initial object.</param>
        /// <returns>True if the object needs specialized serialization, false if it can be handled
        /// by standard serialization techniques</returns>
        bool GetObjectToSerialize(object obj, Type targetType, out object serializedObject);

        /// <summary>
        /// Gets a type that is encapsulated by a type in the DTO set.
        /// </summary>
        /// <returns>True if returnType contains the encapsulating type, False if the <paramref name="type" />
        /// can be serialized by standard serialization techniques.</returns>
        bool GetDataContractType(Type type, out Type returnType);

        /// <summary>
        /// Gets an encapsulated object which has been serialized safely, and
        /// return the original instance that it encapsulates.
        /// </summary>
        /// <param name="obj">The object to deserialize</param>
        /// <param name="targetType">Formal type of the object</param>
        /// <param name="deserializedObject">The deserialized object, or the original if
        /// the object will be deserialized using standard tehcniques</param>
        /// <returns>
        /// True if <paramref name="deserializedObject" /> holds the deserialized object, of false
        /// if <paramref name="deserializedObject" /> holds the same value as <paramref name="obj" />,
        /// that can be handled by standard deserialization techniques; in this case, the caller
        /// must deal this object.
        /// </returns>
        bool GetDeserializedObject(object obj, Type targetType, out object deserializedObject);
    }
}
