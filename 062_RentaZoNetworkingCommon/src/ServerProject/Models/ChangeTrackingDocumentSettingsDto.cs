/*
 * Protobuf message holding a single map from ushort keys to ChangeTrackingEnabledStatesDto values,
 * under field tag 1.
 */
using RentaZo.CoreStructures;
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class ChangeTrackingDocumentSettingsDto
	{
		[ProtoMember(1)]
		public Dictionary<ushort, ChangeTrackingEnabledStatesDto> Settings { get; init; }
	}
}
