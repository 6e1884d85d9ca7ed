using System;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// Protocol and reliable-session choice of a connection. Compares and hashes by value, so it
	/// can key the binding and channel caches.
	/// </summary>
	public class ConnectionBindingInfo : IEquatable<ConnectionBindingInfo>
	{
		public readonly BindingProtocol BindingProtocol;
		public readonly bool UseReliableSession;

		public ConnectionBindingInfo(BindingProtocol bindingProtocol, bool useReliableSession)
		{
			BindingProtocol = bindingProtocol;
			UseReliableSession = useReliableSession;
		}

		public bool Equals(ConnectionBindingInfo other)
		{
			return (object)other != null && BindingProtocol == other.BindingProtocol && UseReliableSession == other.UseReliableSession;
		}

		public override bool Equals(object obj) => Equals(obj as ConnectionBindingInfo);

		public override int GetHashCode() => ((int)BindingProtocol * 2) + (UseReliableSession ? 1 : 0);

		public static bool operator ==(ConnectionBindingInfo a, ConnectionBindingInfo b) => (object)a == null ? (object)b == null : a.Equals(b);

		public static bool operator !=(ConnectionBindingInfo a, ConnectionBindingInfo b) => !(a == b);
	}
}
