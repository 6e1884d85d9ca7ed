/*
 * Serializable pair of read-only Sid values, MqUserSid and LtUserSid, fixed at construction.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Security;

namespace RentaZo.Networking.Common.Security
{
	[Serializable]
	public class UserPair
	{
		public readonly Sid MqUserSid;
		public readonly Sid LtUserSid;

		public UserPair(Sid mqUserSid, Sid ltUserSid)
		{
			MqUserSid = mqUserSid;
			LtUserSid = ltUserSid;
		}
	}
}
