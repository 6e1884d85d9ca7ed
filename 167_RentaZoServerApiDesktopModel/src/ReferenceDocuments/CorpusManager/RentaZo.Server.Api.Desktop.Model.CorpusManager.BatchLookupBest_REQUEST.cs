/*
 * Protobuf request record pairing a session identifier with batch lookup parameters that are
 * already serialized into bytes.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	[ProtoContract]
	[Serializable]
	public partial record BatchLookupBest_REQUEST(
		[property: ProtoMember(1), Description(""/*tooltip for sessionId*/)] string sessionId/*tag=1*/,
		[property: ProtoMember(2), Description(""/*tooltip for batchLookupParamsBytes*/)] byte[] batchLookupParamsBytes/*tag=2*/
	)
	{
		/// <summary>
		/// Serializers need this to create an empty instance before filling it; both properties
		/// stay null until they are populated.
		/// </summary>
		public BatchLookupBest_REQUEST() : this(null!, null!)
		{
		}
	}
}
