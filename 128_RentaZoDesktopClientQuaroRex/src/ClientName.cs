namespace RentaZo.Desktop.Client.QuaroRex
{
	/// <summary>
	/// Client names for API clients.
	/// </summary>
	public static class ClientName
	{
		/// <summary>
		/// Json api client name.
		/// </summary>
		public const string DesktopJsonApi = nameof(DesktopJsonApi);

		/// <summary>
		/// Proto api client name.
		/// </summary>
		public const string DesktopProtoApi = nameof(DesktopProtoApi);

		/// <summary>
		/// Data contract (.net core protocol) api client name.
		/// </summary>
		public const string DesktopDataContractApi = nameof(DesktopDataContractApi);
	}
}
