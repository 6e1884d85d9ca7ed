/*
 * Keeps serialization handlers in registration order, and each surrogate step asks them in turn.
 * The first handler that reports a match supplies the result; when none matches, the input passes
 * through unchanged.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Security.WCF.DataContractSurrogateExt
{
	internal class DataContractSurrogateChain
	{
		readonly List<ISerializationHandler> handlers = new List<ISerializationHandler>();

		public void AddHandler(ISerializationHandler handler)
		{
			this.handlers.Add(handler);
		}

		public Type GetDataContractType(Type type)
		{
			foreach (var handler in this.handlers)
			{
				Type newType;

				if (handler.GetDataContractType(type, out newType))
					return newType;
			}

			// E.g. with only the exception handler registered, typeof(string) matches nothing and
			// comes back as is.
			return type;
		}

		public object GetDeserializedObject(object obj, Type targetType)
		{
			foreach (var handler in this.handlers)
			{
				object newObj;

				if (handler.GetDeserializedObject(obj, targetType, out newObj))
					return newObj;
			}

			return obj;
		}

		public object GetObjectToSerialize(object obj, Type targetType)
		{
			foreach (var handler in this.handlers)
			{
				object newObj;

				if (handler.GetObjectToSerialize(obj, targetType, out newObj))
					return newObj;
			}

			return obj;
		}
	}
}
