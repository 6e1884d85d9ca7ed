using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.CodeDom;
using Bridarix.Utils;

namespace RentaZo.Security.WCF
{
    public class DataContractSurrogate : IDataContractSurrogate
    {
        /// <summary>
        /// All Exceptions are serialized as ExceptionReplacement.
        /// 
        /// This assumes that SerializationHelper.SerializeToMemory()
        /// puts a SerializableExceptionHolder in the stream,
        /// and rentaZo.exe is patched (UnpatchSerializationBinder()).
        /// 
        /// See: NOTE-TOWCF-1, WcfCommunicationProtocol.PreparingWcfOperation()
        /// </summary>
        public Type GetDataContractType(Type type)
        {
            if (type == typeof(Exception) || type.IsSubclassOf(typeof(Exception)))
            {
                return typeof(ExceptionReplacement);
            }
            return type;
        }

        /// <summary>
        /// All Exceptions are serialized as ExceptionReplacement.
        /// 
        /// This assumes that SerializationHelper.SerializeToMemory()
        /// puts a SerializableExceptionHolder in the stream,
        /// and rentaZo.exe is patched (UnpatchSerializationBinder()).
        /// 
        /// See: NOTE-TOWCF-1, WcfCommunicationProtocol.PreparingWcfOperation()
        /// </summary>
        public object GetDeserializedObject(object obj, Type targetType)
        {
            var excReplacement = obj as ExceptionReplacement;
            if (excReplacement != null)
            {
                var replacement = excReplacement;
                var memStream = new System.IO.MemoryStream(replacement.SerializedException);
                var exception = SerializationHelper.DeserializeFromMemory(memStream, null);
                return exception;
            }
            return obj;
        }

        /// <summary>
        /// All Exceptions are serialized as ExceptionReplacement.
        /// 
        /// This assumes that SerializationHelper.SerializeToMemory()
        /// puts a SerializableExceptionHolder in the stream,
        /// and rentaZo.exe is patched (UnpatchSerializationBinder()).
        /// 
        /// See: NOTE-TOWCF-1, WcfCommunicationProtocol.PreparingWcfOperation()
        /// </summary>
        public object GetObjectToSerialize(object obj, Type targetType)
        {
            if (obj is Exception)
            {
                var exception = (Exception)obj;
                var replacement = new ExceptionReplacement(SerializationHelper.SerializeToMemory(exception).GetBuffer());
                return replacement;
            }
            return obj;
        }

        #region not used
        public void GetKnownCustomDataTypes(Collection<Type> customDataTypes)
        {
            throw new NotSupportedException("unused");
        }

        public object GetCustomDataToExport(Type clrType, Type dataContractType)
        {
            throw new NotSupportedException("unused");
        }

        public object GetCustomDataToExport(MemberInfo memberInfo, Type dataContractType)
        {
            throw new NotSupportedException("unused");
        }

        public Type GetReferencedTypeOnImport(string typeName, string typeNamespace, object customData)
        {
            throw new NotSupportedException("unused");
        }

        public CodeTypeDeclaration ProcessImportedType(CodeTypeDeclaration typeDeclaration, CodeCompileUnit compileUnit)
        {
            throw new NotSupportedException("unused");
        }
        #endregion
    }
}
