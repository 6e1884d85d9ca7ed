/*
 * Replaces exceptions with byte-array wrappers for data contract transport. Any Exception type is
 * declared as ExceptionReplacement, and outgoing exceptions are serialized into one with the
 * compatibility binder. Incoming wrappers are deserialized back with the same binder.
 */
using System;
using System.IO;
using System.ServiceModel;
using Bridarix.Utils;
using RentaZo.Security.Model.WCF;
using RentaZo.Security.WCF.DataContractSurrogateExt;

namespace RentaZo.Security.WCF
{
	internal class ExceptionSerializationHandler : RentaZo.Security.WCF.DataContractSurrogateExt.ISerializationHandler
	{
		public bool GetDataContractType(Type type, out Type returnType)
		{
			// Exception and every subclass map to the wrapper; other types are left to later
			// handlers.
			if (type == typeof(System.Exception) ||
				type.IsSubclassOf(typeof(System.Exception)))
			{
				returnType = typeof (ExceptionReplacement);
				return true;
			}
			else
			{
				returnType = null;
				return false;
			}
		}

		public bool GetDeserializedObject(object obj, Type targetType, out object deserializedObject)
		{
			ExceptionReplacement exReplacement = obj as ExceptionReplacement;
			if (exReplacement != null)
			{
				MemoryStream stream = new MemoryStream(exReplacement.SerializedException);
				deserializedObject = SerializationHelper.DeserializeFromMemory(
					stream, CompatibilitySerializationBinder.Instance);
				return true;
			}
			deserializedObject = null;
			return false;
		}

		public bool GetObjectToSerialize(object obj, Type targetType, out object serializedObject)
		{
			System.Exception ex = obj as System.Exception;
			if (ex != null)
			{
				System.ServiceModel.FaultException fx = ex as System.ServiceModel.FaultException;
				if (fx != null)
				{
					// A FaultException is flattened into a plain Exception whose message is its
					// full ToString text, so the text is kept but the fault type is not.
					ex = new Exception(ex.ToString());
				}


				ExceptionReplacement ret = new ExceptionReplacement(
					SerializationHelper.SerializeToMemory(ex,
						CompatibilitySerializationBinder.Instance).GetBuffer());
				serializedObject = ret;
				return true;
			}
			serializedObject = null;
			return false;
		}
	}
}
