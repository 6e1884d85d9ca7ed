using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums
{
	/// <summary>
	/// Report types.
	/// </summary>
	[DataContract]
	public enum ReportType
	{
		/// <summary>
		/// No explicit values: numbers follow declaration order, so new types must go before
		/// Unknown only if every client is updated together.
		/// </summary>
		[EnumMember]
		Progress,
		[EnumMember]
		Analysis,
		[EnumMember]
		PostTranslation,
		[EnumMember]
		EditDistance,
		[EnumMember]
		EditingTime,
		[EnumMember]
		ReviewerChange,
		[EnumMember]
		ChangeTrack,
		/// <summary>
		/// The unknown report type. This may contain reports with new types
		/// that are not supported by the older version of the client.
		/// </summary>
		[EnumMember]
		Unknown
	}
}
