/*
 * Protobuf response record that returns the RETURN byte array together with an SsoLoginResult,
 * tagged 1 and 2 on the wire.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Security
{
	[ProtoContract]
	[Serializable]
	public partial record SspiEstablishSession_RESPONSE(
		[property: ProtoMember(1), Description(""/*tooltip for RETURN*/)] byte[] RETURN/*tag=1*/,
		[property: ProtoMember(2), Description(""/*tooltip for result*/)] RentaZo.Security.Client.Login.SsoLoginResult result/*tag=2*/
	)
	{
		/// <summary>
		/// Deserializer entry point; both members are null until they are read.
		/// </summary>
		public SspiEstablishSession_RESPONSE() : this(null!, null!)
		{
		}
	}
}
