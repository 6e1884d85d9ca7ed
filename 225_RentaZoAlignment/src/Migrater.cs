using System;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.SqlClient;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Alignment
{
    public class Migrater
    {
		/// <summary>
		/// Reads the file as the old layout and then writes the converted data back to the same
		/// path, so the file is replaced in place; reading must finish before the rewrite starts.
		/// </summary>
		public static void Migrate(string filePath)
		{
			// deserialize with binder for the AlignmentDocData_V1 type
			// to make sure that the deserialized object is really
			// the old aligned doc format
			AlignmentDocData_V1 alignmentDocData_v1 =
				(AlignmentDocData_V1)SerializationHelper.DeserializeBinary(
				typeof(AlignmentDocData_V1), filePath,
				new BinderAlignment());

			SerializationHelper.SerializeBinary(
			   alignmentDocData_v1.Convert(), filePath);	
		}
	}

	public class BinderAlignment : BinderCommon
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			switch (typeName)
			{
				// The nested AlignmentDocData name found in old files is redirected to
				// AlignmentDocData_V1, so the stream loads into the V1 struct.
				case "RentaZo.Alignment.AlignmentDocument+AlignmentDocData":
					typeName = "RentaZo.Alignment.AlignmentDocData_V1";
					break;

				default:
					// Every other type name is resolved by the base binder.
					return base.BindToType(assemblyName, typeName);
			}

			// The redirected name is joined with the stream's assembly name to form an
			// assembly-qualified name.
			return Type.GetType(string.Format("{0}, {1}",
				typeName, assemblyName));
		}
	}

	[Serializable]
	public struct AlignmentDocData_V1
	{
		public SegmentCollection_V1 source;
		public SegmentCollection_V1 target;
		public AlignmentLinkCollection links;
		public string originalSourceDocPath;
		public string originalTargetDocPath;

		/// <summary>
		/// Both segment collections are converted; links and both paths are assigned unchanged.
		/// </summary>
		public AlignmentDocument.AlignmentDocData Convert()
		{
			return new AlignmentDocument.AlignmentDocData
			{
				source = source.Convert(),
				target = target.Convert(),
				links = links,
				originalSourceDocPath = originalSourceDocPath,
				originalTargetDocPath = originalTargetDocPath,
			};
		}
	}
}
