/*
 * Base contract for minor-version details with no fields of its own; the ProtoInclude list maps
 * each subtype to a number so protobuf-net can write and restore the concrete type behind a base
 * reference.
 */
using RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo
{
	/// <summary>
	/// The include numbers are part of the serialized data, so renumbering or reusing one would
	/// make stored or in-flight payloads deserialize as a different subtype.
	/// </summary>
	[ProtoContract]
	[ProtoInclude( 1, typeof( MinorVersionDetailsBilingExportDto ))]
	[ProtoInclude( 2, typeof( MinorVersionDetailsBilingualUpdateDto ))]
	[ProtoInclude( 3, typeof( MinorVersionDetailsClonedDto ))]
	[ProtoInclude( 4, typeof( MinorVersionDetailsDeliveryDto ))]
	[ProtoInclude( 5, typeof( MinorVersionDetailsHandoffDto ))]
	[ProtoInclude( 6, typeof( MinorVersionDetailsImportDto ))]
	[ProtoInclude( 7, typeof( MinorVersionDetailsMTFinishedDto ))]
	[ProtoInclude( 8, typeof( MinorVersionDetailsPreTranslateDto ))]
	[ProtoInclude( 9, typeof( MinorVersionDetailsServerDeliveryDto ))]
	[ProtoInclude( 10, typeof( RevertMinorVersionDetailDto ))]
	[ProtoInclude( 11, typeof( MinorVersionDetailsMonolingualUpdateDto ))]
	public class MinorVersionDetailsBaseDto
	{
	}
}
