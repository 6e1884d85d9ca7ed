using System.Xml.Serialization;
using Bridarix.Utils.Net;

namespace Bridarix.Utils.WCF.Server
{
	/// <summary>
	/// One configured server endpoint; the subclasses say which protocol it serves. Serialized
	/// with the server settings.
	/// </summary>
	public abstract class Endpoint
	{
		public bool Enabled;
		public string BaseAddress;
		public IpFilterConfig IpFilterConfig;

		[XmlIgnore]
		public abstract BindingProtocol Protocol { get; }

		public abstract string GetProtocolScheme();

		public abstract string GetDescription();
	}
}
