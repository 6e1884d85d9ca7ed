/*
 * Holds one export file extension that cannot be changed; Clone makes a shallow copy, and
 * serialization stores the extension under the name "ExportExtension".
 */
using System;
using System.Runtime.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
	[Serializable]
	public class ExportExtensionChangeAspect : ICloneable, ISerializable
	{
		public readonly string ExportExtension;
		public ExportExtensionChangeAspect(string exportExtension)
		{
			this.ExportExtension = exportExtension;
		}

		#region ICloneable Members
		public object Clone()
		{
			return this.MemberwiseClone();
		}
		#endregion

		#region ISerializable Members
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ExportExtension", this.ExportExtension);
		}

		/// <summary>
		/// Reads the same key that GetObjectData writes, so renaming it in one place breaks
		/// deserialization.
		/// </summary>
		public ExportExtensionChangeAspect(SerializationInfo info, StreamingContext context)
		{
			this.ExportExtension = (string)info.GetValue("ExportExtension", typeof(string));
		}
		#endregion
	}

}
