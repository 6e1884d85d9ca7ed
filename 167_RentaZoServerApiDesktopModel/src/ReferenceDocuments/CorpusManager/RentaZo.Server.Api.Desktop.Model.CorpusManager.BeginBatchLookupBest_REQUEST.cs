/*
 * Protobuf request record carrying an array of corpus lookup server descriptions and a batch
 * lookup reason. Tags 1 and 2 fix the wire layout, so renumbering them breaks compatibility with
 * existing peers.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Model;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	[ProtoContract]
	[Serializable]
	public partial record BeginBatchLookupBest_REQUEST(
		[property: ProtoMember(1), Description(""/*tooltip for lookupServerInfos*/)] RentaZo.ReferenceDocuments.Common.CorpusLookupServerInfo[] lookupServerInfos/*tag=1*/,
		[property: ProtoMember(2), Description(""/*tooltip for reason*/)] RentaZo.ReferenceDocuments.CorpusManager.CorpusBatchLookupReason reason/*tag=2*/
	)
	{
		/// <summary>
		/// Parameterless form for deserializers; the array starts null and the reason starts at its
		/// enum default.
		/// </summary>
		public BeginBatchLookupBest_REQUEST() : this(null!, default)
		{
		}
	}
}
