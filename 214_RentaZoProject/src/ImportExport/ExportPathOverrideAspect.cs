using System;
using System.Runtime.Serialization;

namespace RentaZo.Project.ImportExport
{
	/// <summary>
	/// An aspect that override the export path of a document.
	/// </summary>
    [Serializable]
	public class ExportPathOverrideAspect : ICloneable, ISerializable
	{
		/// <summary>
		/// The export path for the document
		/// </summary>
		public readonly string ExportPath;

		/// <summary>
		/// Whether the language code should be placed before the file name extension
		/// </summary>
		public readonly bool AddLanguageCode;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="exportPath"></param>
		/// <param name="addLanguageCode"></param>
		public ExportPathOverrideAspect(string exportPath, bool addLanguageCode)
		{
			this.ExportPath = exportPath;
			this.AddLanguageCode = addLanguageCode;
		}

		#region ICloneable Members

		public object Clone()
		{
			// A shallow copy is enough because both fields are readonly and of immutable types.
			return this.MemberwiseClone();
		}

		#endregion

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the ones read in the deserialization constructor, or
			// existing serialized data cannot be loaded.
			info.AddValue("ExportPath", this.ExportPath);
            info.AddValue("AddLanguageCode", this.AddLanguageCode);
		}

		public ExportPathOverrideAspect(SerializationInfo info, StreamingContext context)
		{
            this.ExportPath = (string)info.GetValue("ExportPath", typeof(string));
            this.AddLanguageCode = (bool)info.GetValue("AddLanguageCode", typeof(bool));
		}
		#endregion


	}
}
