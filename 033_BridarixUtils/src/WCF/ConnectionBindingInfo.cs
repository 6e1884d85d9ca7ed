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
		// Buffered or streamed messages (170's WcfClientHelper passes it through ChannelManager)
		public readonly System.ServiceModel.TransferMode TransferMode;

		public ConnectionBindingInfo(BindingProtocol bindingProtocol, bool useReliableSession,
			System.ServiceModel.TransferMode transferMode = System.ServiceModel.TransferMode.Buffered)
		{
			BindingProtocol = bindingProtocol;
			UseReliableSession = useReliableSession;
			TransferMode = transferMode;
		}

		public bool Equals(ConnectionBindingInfo other)
		{
			return (object)other != null && BindingProtocol == other.BindingProtocol && UseReliableSession == other.UseReliableSession && TransferMode == other.TransferMode;
		}

		public override bool Equals(object obj) => Equals(obj as ConnectionBindingInfo);

		public override int GetHashCode() => ((((int)BindingProtocol * 2) + (UseReliableSession ? 1 : 0)) * 4) + (int)TransferMode;

		public static bool operator ==(ConnectionBindingInfo a, ConnectionBindingInfo b) => (object)a == null ? (object)b == null : a.Equals(b);

		public static bool operator !=(ConnectionBindingInfo a, ConnectionBindingInfo b) => !(a == b);
	}
}
