/*
 * Protobuf message for the changing state of a document: its name, current segment position, major
 * and minor version numbers, four time stamps, synchronization, dirty and pending-change flags,
 * export path and change-tracking settings. Fields use tags 1 to 15. A new member needs a new,
 * unused tag, because protobuf-net identifies fields only by number.
 */
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class DocumentDynamicInfoDto
	{
		[ProtoMember(1)]
		public string DocumentName { get; init; }

		[ProtoMember(2)]
		public bool NoSplitJoin { get; init; }

		[ProtoMember(3)]
		public int CurrentSegmentIndex{ get; init; }

		[ProtoMember(4)]
		public bool SynchronizationInProgress { get; init; }

		[ProtoMember(5)]
		public int MajorVersion { get; init; }

		[ProtoMember(6)]
		public int MinorVersion { get; init; }

		[ProtoMember(7)]
		public TimeStampDto LastSaved { get; init; }
		[ProtoMember(8)]
		public TimeStampDto LastSplitJoin { get; init; }
		[ProtoMember(9)]
		public TimeStampDto ServerLastSplitJoinTimeStamp { get; init; }
		[ProtoMember(10)]
		public TimeStampDto LQAModelLastChangedTimeStamp { get; init; }

		[ProtoMember(11)]
		public bool Dirty { get; init; }

		[ProtoMember(12)]
		public bool LocalCopyHasPendingChanges { get; init; }
		[ProtoMember(13)]
		public bool IsQuickSynchPossible { get; init; }

		[ProtoMember(14)]
		public string ExportPath { get; init; }

		/// <summary>
		/// Nested message whose dictionary maps ushort keys to change-tracking enabled states.
		/// </summary>
		[ProtoMember(15)]
		public ChangeTrackingDocumentSettingsDto ChangeTrackingEnabledStates { get; init; }
	}
}
