/*
 * Protobuf contract describing a corpus's settings and state: descriptive metadata, location,
 * indexing configuration and schedule, publication and access flags, identifiers, languages and a
 * permission value. Every property is init-only, so an instance is filled once by the serializer
 * or an object initializer. The 28 members take tags 1 to 28 in declaration order, and these tags
 * define the wire format.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
	[ProtoContract]
	public class CorpusInfoDto
	{
		#region Properties (28)

		[ProtoMember(1)]
		public string Client { get; init; }

		[ProtoMember(2)]
		public int DataVersion { get; init; }

		[ProtoMember(3)]
		public string Description { get; init; }

		[ProtoMember(4)]
		public string Domain { get; init; }

		[ProtoMember(5)]
		public bool EnableIndexing { get; init; }

		[ProtoMember(6)]
		public bool EnablePriorityIndexing { get; init; }

		[ProtoMember(7)]
		public string FullPath { get; init; }

		[ProtoMember(8)]
		public bool HasIncorrectVerison { get; init; }

		[ProtoMember(9)]
		public int IndexedEntryCount { get; init; }

		[ProtoMember(10)]
		public DateTime IndexingNextScheduleTime { get; init; }

		[ProtoMember(11)]
		public bool IndexOnlyIfProjectOrPublished { get; init; }

		/// <summary>
		/// A nested contract type whose own tags are encoded inside this field.
		/// </summary>
		[ProtoMember(12)]
		public UpdateFrequencyDto IndexUpdateFrequency { get; init; }

		[ProtoMember(13)]
		public bool IsPublished { get; init; }

		[ProtoMember(14)]
		public DateTime LastModified { get; init; }

		[ProtoMember(15)]
		public DateTime LastUsed { get; init; }

		[ProtoMember(16)]
		public Guid MasterResourceGuid { get; init; }

		[ProtoMember(17)]
		public string Name { get; init; }

		[ProtoMember(18)]
		public string Project { get; init; }

		[ProtoMember(19)]
		public bool ReadOnly { get; init; }

		/// <summary>
		/// A Guid, so it is Guid.Empty when unset.
		/// </summary>
		[ProtoMember(20)]
		public Guid RestrictedProjectId { get; init; }

		[ProtoMember(21)]
		public bool ScheduledIndexUpdate { get; init; }

		[ProtoMember(22)]
		public string ServerURL { get; init; }

		[ProtoMember(23)]
		public string Subject { get; init; }

		[ProtoMember(24)]
		public bool SuspendIndexingUntilNextScheduleEvent { get; init; }

		[ProtoMember(25)]
		public Guid Guid { get; init; }

		[ProtoMember(26)]
		public bool IsValid { get; init; }

		[ProtoMember(27)]
		public string[] Languages { get; init; }

		/// <summary>
		/// Carried as a raw int; this type gives it no meaning.
		/// </summary>
		[ProtoMember(28)]
		public int Permission { get; init; } 
		#endregion Properties
	}
}
