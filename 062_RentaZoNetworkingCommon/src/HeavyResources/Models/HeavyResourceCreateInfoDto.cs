/*
 * Base protobuf contract for creating a heavy resource. It carries the directory, name, author,
 * description, client and project ids, default domain and subject, and a read-only flag.
 */
using RentaZo.Networking.Common.HeavyResources.Muse.Models;
using RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Models
{
	[ProtoContract]
	[ProtoInclude(101, typeof(TmCreateInfoDto))]
	[ProtoInclude(102, typeof(MuseCreateInfoDto))]
	public class HeavyResourceCreateInfoDto
	{
		#region Properties (9)

		[ProtoMember(1)]
		public string Directory { get; set; }

		[ProtoMember(2)]
		public string Name { get; set; }

		[ProtoMember(3)]
		public string AuthorInfo { get; set; }

		[ProtoMember(4)]
		public string Description { get; set; }

		[ProtoMember(5)]
		public string ClientID { get; set; }

		[ProtoMember(6)]
		public string ProjectID { get; set; }

		[ProtoMember(7)]
		public string DefaultDomain { get; set; }

		[ProtoMember(8)]
		public string DefaultSubject { get; set; }

		[ProtoMember(9)]
		public bool IsReadOnly { get; set; } 
		#endregion Properties
	}
}
