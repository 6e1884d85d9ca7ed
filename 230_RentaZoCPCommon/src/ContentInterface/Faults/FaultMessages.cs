namespace RentaZo.CP.Common.ContentInterface.Faults
{
	/// <summary>
	/// These are the fault messages used in the content provider framework.
	/// </summary>
	public static class FaultMessages
	{
		/// <summary>
		/// Activation fault.
		/// </summary>
		public const string NotActivatedFault = "Your current edition does not permit you to use the function.";

		/// <summary>
		/// Invalid auth ID.
		/// </summary>
		public const string InvalidAuthId = "The Auth Id is invalid.";

		/// <summary>
		/// Connection not found.
		/// </summary>
		public const string ConnectionNotFound = "The connection was not found, it probably has been deleted.";

		/// <summary>
		/// Connector not found.
		/// </summary>
		public const string ConnectorNotFound = "The connector was not found.";

		/// <summary>
		/// Project disconnected.
		/// </summary>
		public const string ProjectDisconnected = "The project is disconnected, content exchange is not possible.";

		/// <summary>
		/// Content not found.
		/// </summary>
		public const string ContentNotFound = "The content was not found.";

		/// <summary>
		/// Content not included.
		/// </summary>
		public const string ContentIsNotIncluded = "The content is not included.";

		/// <summary>
		/// Filter configuration not found.
		/// </summary>
		public const string FilterConfigNotFound = "The filter configuration was not found.";

		/// <summary>
		/// Connector fault.
		/// </summary>
		public const string ConnectorFault = "ConnectorFault";

		/// <summary>
		/// General error.
		/// </summary>
		public const string General = "General";
	}
}
