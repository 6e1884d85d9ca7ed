/*
 * Upgrades a binary-serialized translation data file in place. Migrate reads the file through
 * BinderTranslation, which maps the stored type name onto TranslationDocData_V1, converts the
 * result, writes it back to the same path and keeps it in Data.
 */
using System;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Translation
{
	public class Migrater
	{
		public TranslationDocData Data;

		public void Migrate(string filePath)
		{
			TranslationDocData_V1 v1Data = (TranslationDocData_V1)SerializationHelper.DeserializeBinary(typeof(TranslationDocData_V1), filePath, new BinderTranslation());

			Data = v1Data.Convert();

			SerializationHelper.SerializeBinary(Data, filePath);
		}
	}

	public class BinderTranslation : BinderCommon
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			switch (typeName)
			{
                // This is the only type name remapped; every other name goes to BinderCommon
                // unchanged.
                case "RentaZo.Translation.TranslationDocument+TranslationDocData":
					typeName = "RentaZo.Translation.TranslationDocData_V1";
					break;
				default:
					return base.BindToType(assemblyName, typeName);
			}
            // The "type, assembly" form lets Type.GetType find the type inside the assembly the
            // stream names.
            return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
		}
	}

	[Serializable]
	public struct TranslationDocData_V1
	{
		public SegmentCollection_V1 target;
		public SegmentCollection_V1 source;
        public TranslationStatusCollection translationStatusCollection;
		public string originalDocPath;

		/// <summary>
		/// Converts both segment collections, carries over the path and the status collection as
		/// they are, and leaves repetitionInsideDoc and commonConfiguration null.
		/// </summary>
		public TranslationDocData Convert()
		{
			TranslationDocData d = new TranslationDocData();
			d.originalDocPath = originalDocPath;
			d.source = source.Convert();
			d.target = target.Convert();
			d.translationStatusCollection = this.translationStatusCollection;
			d.repetitionInsideDoc = null;
			d.commonConfiguration = null;
			return d;
		}

	}
}
