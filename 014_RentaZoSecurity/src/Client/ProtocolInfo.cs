/*
 * Wraps one binding protocol as a serializable value whose Equals, GetHashCode, == and != all
 * compare only the protocol. Separate instances with the same protocol are therefore equal.
 */
using System;
using RentaZo.Security.Client.WCF;

namespace RentaZo.Security.Client
{
	[Serializable]
	public class ProtocolInfo
	{
		public readonly BindingProtocol Protocol;

		public ProtocolInfo(BindingProtocol protocol)
		{
			Protocol = protocol;
		}
		public bool Equals(ProtocolInfo other)
		{
			return Protocol == other.Protocol;
		}
		public static bool operator ==(ProtocolInfo a, ProtocolInfo b)
		{
			// Casting to object keeps this check from re-entering the operator. Two nulls compare
			// equal, while one null compares unequal.
			if (((object)a == null) || ((object)b == null))
			{
				return Object.Equals(a, b);
			}

			return a.Equals(b);
		}
		public static bool operator !=(ProtocolInfo a, ProtocolInfo b)
		{
			if ((a == null) || (b == null))
			{
				return !Object.Equals(a, b);
			}

			return !(a.Equals(b));
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			ProtocolInfo protocolInfo = obj as ProtocolInfo;
			if ((object)protocolInfo == null)
				return false;

			return Equals(protocolInfo);
		}

		public override int GetHashCode()
		{
			return this.Protocol.GetHashCode();
		}
	}
}
