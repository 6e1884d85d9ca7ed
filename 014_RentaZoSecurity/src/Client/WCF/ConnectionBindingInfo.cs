/*
 * Immutable value object pairing a binding protocol with a reliable-session flag, where equality
 * and hashing both depend on the two fields so instances with the same settings compare and hash
 * alike.
 */
using System;

namespace RentaZo.Security.Client.WCF
{
	internal class ConnectionBindingInfo : IEquatable<ConnectionBindingInfo>
	{
		public readonly BindingProtocol BindingProtocol;
		public readonly bool UseReliableSession;

		public ConnectionBindingInfo(BindingProtocol bindingProtocol, bool useReliableSession)
		{
			this.BindingProtocol = bindingProtocol;
			this.UseReliableSession = useReliableSession;
		}

		public bool Equals(ConnectionBindingInfo other)
		{
			return this.BindingProtocol == other.BindingProtocol && this.UseReliableSession == other.UseReliableSession;
		}

		public static bool operator ==(ConnectionBindingInfo a, ConnectionBindingInfo b)
		{
			// The casts to object avoid calling this operator again, so two nulls compare equal
			// and a single null compares unequal.
			if ((object)a == null || (object)b == null) return object.Equals(a, b);

			return a.Equals(b);
		}

		public static bool operator !=(ConnectionBindingInfo a, ConnectionBindingInfo b)
		{
			if (a == null || b == null) return !object.Equals(a, b);

			return !a.Equals(b);
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			ConnectionBindingInfo cbi = obj as ConnectionBindingInfo;

			if (cbi == null) return false;

			return Equals(cbi);
		}

		public override int GetHashCode()
		{
			// XOR of both field hashes, so equal field pairs always give equal hash codes, as
			// Equals requires.
			return this.BindingProtocol.GetHashCode() ^ this.UseReliableSession.GetHashCode();
		}
	}
}
