namespace RentaZo.Desktop.Client.QuaroRex
{
	/// <summary>
	/// Enum representing possible serialization methods.
	/// </summary>
	public enum ApiClientType
	{
		/// <summary>
		/// Serialization based on Google protobuf. Default and preferred one.
		/// </summary>
		Protobuf,

		/// <summary>
		/// Json serialization.
		/// </summary>
		Json,

		/// <summary>
		/// .NET Core implementation of the WCF protocol.
		/// </summary>
		DataContract
	}
}
