/*
 * Wraps a string-keyed dictionary of arbitrary values that are read back through a type-checked
 * TryGetValue. It supports binary serialization by storing the dictionary under the "data" key,
 * which the serialization constructor reads back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	///     Simple aspect container class that can hold an import custom data.
	/// </summary>
	[Serializable]
	public class ImportCustomDataHolderAspect : ICloneable, ISerializable
	{
		#region --- Constructors---

		public ImportCustomDataHolderAspect(string key, object value)
		{
			data = new Dictionary<string, object>{{key, value}};
		}

		public ImportCustomDataHolderAspect(IDictionary<string, object> data)
		{
			this.data = new Dictionary<string, object>(data);
		}

		public ImportCustomDataHolderAspect(SerializationInfo info, StreamingContext context)
		{
			data = (Dictionary<string, object>)info.GetValue("data", typeof(Dictionary<string, object>));
		}

		#endregion

		#region --- Public methods ---

		public bool TryGetValue<T>(string key, out T value)
		{
			// A missing key, a value of another type or a stored null each return false and set
			// value to default(T).
			if (data.TryGetValue(key, out object retVal) && retVal is T)
			{
				value = (T)retVal;
				return true;
			}

			value = default;
			return false;
		}

		#endregion

		#region --- Private fields ---

		private readonly Dictionary<string, object> data = new Dictionary<string, object>();

		#endregion

		#region --- Implementation methods ---

		public object Clone()
		{
			// MemberwiseClone copies only the reference to data, so the clone and the original
			// share one dictionary.
			return MemberwiseClone();
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("data", data);
		}

		#endregion
	}
}
