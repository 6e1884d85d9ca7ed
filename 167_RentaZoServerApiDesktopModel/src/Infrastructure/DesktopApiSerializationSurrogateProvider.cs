/*
 * Lets a data-contract serializer carry exceptions. Any Exception-derived type is swapped for
 * ExceptionDto, whose bytes hold the exception written by SerializationHelper. On the way back, an
 * ExceptionDto is replaced by the object read from those bytes. Every other type and value passes
 * through unchanged.
 */
using System;
using System.Runtime.Serialization;
using System.IO;

namespace RentaZo.Server.Api.Desktop.Model.Infrastructure
{
    public class DesktopApiSerializationSurrogateProvider : ISerializationSurrogateProvider
    {
        public Type GetSurrogateType(Type type)
        {
            // Subclasses match too, so a derived exception type also maps to ExceptionDto.
            if (typeof(Exception).IsAssignableFrom(type))
            {
                return typeof(ExceptionDto);
            }
            else
            {
                return type;
            }
        }

        public object GetObjectToSerialize(object obj, Type targetType)
        {
            if (obj == null)
            {
                return null;
            }

            Exception ex = obj as Exception;

            if (ex != null)
            {
                return new ExceptionDto()
                {
                    SerializedException = Bridarix.Utils.SerializationHelper.SerializeToMemory(obj, null, null).GetBuffer()
                };
            }

            return obj;
        }

        public object GetDeserializedObject(object obj, Type targetType)
        {
            if (obj == null)
            {
                return null;
            }

            var exceptionDto = obj as ExceptionDto;

            if (exceptionDto != null)
            {
                // The result's runtime type comes from the stored bytes, not from targetType.
                return Bridarix.Utils.SerializationHelper.DeserializeFromMemory(new MemoryStream(exceptionDto.SerializedException), null, null);
            }

            return obj;
        }
    }
}
