using System;
using System.ComponentModel;
using ProtoBuf;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.Security
{
	[ProtoContract]
	[Serializable]
	public partial record SspiEstablishSession_REQUEST(
		[property: ProtoMember(1), Description(@"previously gotten from SspiBeginSession()"/*tooltip for sspiSessionId*/)] System.Guid sspiSessionId/*tag=1, previously gotten from SspiBeginSession() */,
		[property: ProtoMember(2), Description(@"as byte data which are returned by the function GetNextClientToken() (api call, security level, not desktop)"/*tooltip for clientToken*/)] byte[] clientToken/*tag=2, as byte data which are returned by the function GetNextClientToken() (api call, security level, not desktop) */,
		[property: ProtoMember(3), Description(@"client login parameters"/*tooltip for loginInfo*/)] RentaZo.Security.Client.Login.SsoClientLoginInfo loginInfo/*tag=3, client login parameters */
	)
	{
		/// <summary>
		/// Parameterless constructor for the serializer to fill in. The session id starts as
		/// Guid.Empty and the token and login info start as null despite their non-nullable types,
		/// so they hold values only after deserialization or explicit construction.
		/// </summary>
		public SspiEstablishSession_REQUEST() : this(default, null!, null!)
		{
		}
	}
}
