using RentaZo.Security;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling
{
	/// <summary>
	/// Various constants used for session handling purposes.
	/// </summary>
	public static class SessionHandlingConstants
	{
		/// <summary>
		/// Parameter name of <see cref="IsChildServerEndpointName"/>.
		/// </summary>
		public const string IsChildServerEndpointName = "IsChildServerEndpoint";

		/// <summary>
		/// Parameter name of <see cref="ChildServerConnectionManagerName"/>.
		/// </summary>
		public const string ChildServerConnectionManagerName = "ChildServerConnectionManager";
	}
}
