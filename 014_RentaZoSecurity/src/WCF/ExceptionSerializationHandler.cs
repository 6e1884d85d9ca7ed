/*
 * Swaps exceptions for ExceptionReplacement wrappers during data-contract serialization and
 * restores them afterwards. Every Exception type is mapped to ExceptionReplacement. An outgoing
 * exception is serialized to bytes with CompatibilitySerializationBinder, and an incoming wrapper
 * is deserialized back with the same binder.
 */
using System;
using System.IO;
using System.ServiceModel;
using RentaZo.Security.Model.WCF;
using Bridarix.Utils;
using RentaZo.Security.WCF.DataContractSurrogateExt;

namespace RentaZo.Security.WCF
{
	internal class ExceptionSerializationHandler : ISerializationHandler
	{
		#region ISerializationHandler Members

		public bool GetDataContractType(Type type, out Type returnType)
		{
			// Covers Exception itself and every subclass; any other type gets a null out value and
			// false.
			if (type == typeof(Exception) || type.IsSubclassOf(typeof(Exception)))
			{
                returnType = typeof(ExceptionReplacement);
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
			ExceptionReplacement exceptionReplacement = obj as ExceptionReplacement;
			if (exceptionReplacement != null)
			{
                ExceptionReplacement er = exceptionReplacement;
				deserializedObject = SerializationHelper.DeserializeFromMemory(
                    new MemoryStream(er.SerializedException),
					CompatibilitySerializationBinder.Instance
					);
				return true;
			}
			else
			{
				deserializedObject = null;
				return false;
			}
		}

		public bool GetObjectToSerialize(object obj, Type targetType, out object serializedObject)
		{
			Exception e = obj as Exception;
			if(e != null)
			{
				// A FaultException is replaced by a plain Exception carrying its ToString text, so
				// for faults only that text is serialized.
				if (e is FaultException)
					e = new Exception(e.ToString());

				ExceptionReplacement exceptionReplacement = new ExceptionReplacement(
					SerializationHelper.SerializeToMemory(
						e,
						CompatibilitySerializationBinder.Instance
					).GetBuffer()
				);
				serializedObject = exceptionReplacement;
				return true;
			}
			else
			{
				serializedObject = null;
				return false;
			}
		}

		#endregion


	}
}
